/*
 * Declares COM interop types for the shell's internet shortcut object. IUniformResourceLocatorW is
 * the interface, and InternetShortcut ties it to the InternetShortcutClass coclass so that new
 * InternetShortcut() creates the COM object. The struct and flag enums are the argument types for
 * SetUrl and InvokeCommand.
 */
using System;
using System.Runtime.InteropServices;

namespace SellaTor.WHSAddIns.Common
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("CABB0DA0-DA57-11CF-9974-0020AFD79762")]
    internal interface IUniformResourceLocatorW
    {
        /// <summary>
        /// Methods of an IUnknown-based interface are called by vtable slot in declaration order,
        /// so these three must not be reordered or have members inserted before them.
        /// </summary>
        void SetUrl([In, MarshalAs(UnmanagedType.LPWStr)]String pcszURL, [In]IURL_SETURL_FLAGS dwInFlags);
        int GetUrl();
        void InvokeCommand([In] ref URLINVOKECOMMANDINFO purlici);
    }
    /// <summary>
    /// The coclass interface of InternetShortcutClass, as a type library import writes it: new
    /// InternetShortcut() creates the shell's internet shortcut object.
    /// </summary>
    [ComImport]
    [Guid("CABB0DA0-DA57-11CF-9974-0020AFD79762")]
    [CoClass(typeof(InternetShortcutClass))]
    internal interface InternetShortcut : IUniformResourceLocatorW
    {
    }
    [ComImport]
    [Guid("FBF23B40-E3F0-101B-8488-00AA003E56F8")]
    [TypeLibType(2)]
    [ClassInterface(ClassInterfaceType.None)]
    internal class InternetShortcutClass : InternetShortcut, IUniformResourceLocatorW
    {
        public extern virtual void SetUrl([In, MarshalAs(UnmanagedType.LPWStr)]String pcszURL, [In]IURL_SETURL_FLAGS dwInFlags);
        public extern virtual int GetUrl();
        public extern virtual void InvokeCommand([In] ref URLINVOKECOMMANDINFO purlici);
    }
    /// <summary>
    /// Fields are laid out in declared order with 4-byte packing to match the native structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct URLINVOKECOMMANDINFO 
    {
        public Int32 dwcbSize;
        public IURL_INVOKECOMMAND_FLAGS dwFlags;
        public Int32 hwndParent;
        public Int32 pcszVerb;
    }
    [Flags]
    internal enum IURL_INVOKECOMMAND_FLAGS
    {
        IURL_INVOKECOMMAND_FL_ALLOW_UI = 1,
        IURL_INVOKECOMMAND_FL_USE_DEFAULT_VERB = 2,
    }
    [Flags]
    internal enum IURL_SETURL_FLAGS
    {
        IURL_SETURL_FL_GUESS_PROTOCOL = 0x0001,
        IURL_SETURL_FL_USE_DEFAULT_PROTOCOL = 0x0002,
    }
}
