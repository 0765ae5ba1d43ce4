using System.Collections.Generic;

namespace SellaTor.WHSAddIns.Common
{
    /// <summary>
    /// Shell special-folder identifiers used to open the built-in folder commands.
    /// </summary>
    internal static class CSIDL
    {
        /// <summary>
        /// List of the CSIDL_Values
        /// </summary>
        public enum CSIDLValues
        {
            /// <summary>
            /// Undefined
            /// </summary>
            CSIDL_UNDEFINED = 0xffff,
            /// <summary>
            /// <para>The virtual folder representing the Windows desktop.</para>
            /// </summary>
            CSIDL_DESKTOP = 0x0000,
            /// <summary>
            /// <para>The virtual folder representing the Internet.</para>
            /// </summary>
            CSIDL_INTERNET = 0x0001,
            /// <summary>
            /// <para>The file system directory that contains the user's program groups (which are themselves file system directories).</para>
            /// </summary>
            CSIDL_PROGRAMS = 0x0002,
            /// <summary>
            /// <para>The virtual folder representing Control Panel.</para>
            /// </summary>
            CSIDL_CONTROLS = 0x0003,
            /// <summary>
            /// <para>The virtual folder representing the Printers folder.</para>
            /// </summary>
            CSIDL_PRINTERS = 0x0004,
            /// <summary>
            /// <para>The file system directory that serves as a common repository for documents.</para>
            /// </summary>
            CSIDL_PERSONAL = 0x0005,
            /// <summary>
            /// <para>The file system directory that serves as a common repository for the user's favorite items.</para>
            /// </summary>
            CSIDL_FAVORITES = 0x0006,
            /// <summary>
            /// <para>The file system directory that corresponds to the user's Startup program group. The system starts these programs whenever any user logs onto Windows NT or starts Windows 95.</para>
            /// </summary>
            CSIDL_STARTUP = 0x0007,
            /// <summary>
            /// <para>The file system directory that contains the user's most recently used documents.</para>
            /// </summary>
            CSIDL_RECENT = 0x0008,
            /// <summary>
            /// <para>The file system directory that contains Send To menu items.</para>
            /// </summary>
            CSIDL_SENDTO = 0x0009,
            /// <summary>
            /// <para>The virtual folder containing the objects in the user's Recycle Bin.</para>
            /// </summary>
            CSIDL_BITBUCKET = 0x000a,
            /// <summary>
            /// <para>The file system directory that contains Start menu items.</para>
            /// </summary>
            CSIDL_STARTMENU = 0x000b,
            /// <summary>
            /// <para>The file system directory used to physically store a user's common repository of documents.</para>
            /// </summary>
            CSIDL_MYDOCUMENTS = 0x000c,
            /// <summary>
            /// <para>The file system directory that serves as a common repository for music.</para>
            /// </summary>
            CSIDL_MYMUSIC = 0x000d,
            /// <summary>
            /// <para>The file system directory that serves as a common repository for video files.</para>
            /// </summary>
            CSIDL_MYVIDEO = 0x000e,
            /// <summary>
            /// <para>The file system directory used to physically store file objects on the desktop.</para>
            /// </summary>
            CSIDL_DIRECTORY = 0x0010,
            /// <summary>
            /// <para>My Computer icon, which provides access to Computer.</para>
            /// </summary>
            CSIDL_DRIVES = 0x0011,
            /// <summary>
            /// <para>The virtual folder representing Network Neighborhood, the root of the network namespace hierarchy.</para>
            /// </summary>
            CSIDL_NETWORK = 0x0012,
            /// <summary>
            /// <para>A file system directory containing the link objects that may exist in the Network Neighborhood virtual folder.</para>
            /// </summary>
            CSIDL_NETHOOD = 0x0013,
            /// <summary>
            /// <para>A virtual folder containing fonts.</para>
            /// </summary>
            CSIDL_FONTS = 0x0014,
            /// <summary>
            /// <para>The file system directory that serves as a common repository for document templates.</para>
            /// </summary>
            CSIDL_TEMPLATES = 0x0015,
            /// <summary>
            /// <para>The file system directory that contains the programs and folders that appear on the Start menu for all users.</para>
            /// </summary>
            CSIDL_COMMON_STARTMENU = 0x0016,
            /// <summary>
            /// <para>The file system directory that contains the directories for the common program groups that appear on the Start menu for all users.</para>
            /// </summary>
            CSIDL_COMMON_PROGRAMS = 0x0017,//  All Users\Start Menu\Programs
            /// <summary>
            /// <para>The file system directory that contains the programs that appear in the Startup folder for all users.</para>
            /// </summary>
            CSIDL_COMMON_STARTUP = 0x0018,
            /// <summary>
            /// <para>The file system directory that contains files and folders that appear on the desktop for all users.</para>
            /// </summary>
            CSIDL_COMMON_DESKTOPDIRECTORY = 0x0019,
            /// <summary>
            /// <para>The file system directory that serves as a common repository for application-specific data. A typical path is C:\Documents and Settings\username\Application Data. This CSIDL is supported by Windows 95/98 and Windows NT 4.0 and later.</para>
            /// </summary>
            CSIDL_APPDATA = 0x001a,
            /// <summary>
            /// <para>The file system directory that contains the link objects that can exist in the Printers virtual folder.</para>
            /// </summary>
            CSIDL_PRINTHOOD = 0x001b,
            /// <summary>
            /// <para>The file system directory that serves as a data repository for local (nonroaming) applications.</para>
            /// </summary>
            CSIDL_LOCAL_APPDATA = 0x001c,
            /// <summary>
            /// <para>The file system directory that corresponds to the user's nonlocalized Startup program group.</para>
            /// </summary>
            CSIDL_ALTSTARTUP = 0x001d,
            /// <summary>
            /// <para>The file system directory that corresponds to the nonlocalized Startup program group for all users.</para>
            /// </summary>
            CSIDL_COMMON_ALTSTARTUP = 0x001e,
            /// <summary>
            /// <para>The file system directory that serves as a common repository for all users' favorite items.</para>
            /// </summary>
            CSIDL_COMMON_FAVORITES = 0x001f,
            /// <summary>
            /// <para>The file system directory that serves as a common repository for temporary Internet files.</para>
            /// </summary>
            CSIDL_INTERNET_CACHE = 0x0020,
            /// <summary>
            /// <para>The file system directory that serves as a common repository for Internet cookies.</para>
            /// </summary>
            CSIDL_COOKIES = 0x0021,
            /// <summary>
            /// <para>The file system directory that serves as a common repository for Internet history items.</para>
            /// </summary>
            CSIDL_HISTORY = 0x0022,
            /// <summary>
            /// <para>The file system directory that contains application data for all users. A typical path is C:\Documents and Settings\All Users\Application Data. This CSIDL is supported by Windows NT4 and later.</para>
            /// </summary>
            CSIDL_COMMON_APPDATA = 0x0023,
            CSIDL_WINDOWS = 0x0024,
            CSIDL_SYSTEM = 0x0025,
            CSIDL_PROGRAM_FILES = 0x0026,
            CSIDL_MYPICTURES = 0x0027,
            CSIDL_PROFILE = 0x0028,
            CSIDL_SYSTEMX86 = 0x0029,
            CSIDL_PROGRAM_FILESX86 = 0x002a,
            CSIDL_PROGRAM_FILES_COMMON = 0x002b,
            CSIDL_PROGRAM_FILES_COMMONX86 = 0x002c,
            CSIDL_COMMON_TEMPLATES = 0x002d,
            CSIDL_COMMON_DOCUMENTS = 0x002e,
            CSIDL_COMMON_ADMINTOOLS = 0x002f,
            CSIDL_ADMINTOOLS = 0x0030,
            CSIDL_CONNECTIONS = 0x0031,
            CSIDL_COMMON_MUSIC = 0x0035,
            CSIDL_COMMON_PICTURES = 0x0036,
            CSIDL_COMMON_VIDEO = 0x0037,
            CSIDL_RESOURCES = 0x0038,
            CSIDL_RESOURCES_LOCALIZED = 0x0039,
            CSIDL_COMMON_OEM_LINKS = 0x003a,
            CSIDL_CDBURN_AREA = 0x003b,
            CSIDL_COMPUTERSNEARME = 0x003d,

            /// <summary>
            /// Values from here on are flags meant to be combined with a folder ID; they are not
            /// folders by themselves.
            /// </summary>
            CSIDL_FLAG_PER_USER_INIT = 0x0800,
            CSIDL_FLAG_NO_ALIAS = 0x1000,
            CSIDL_FLAG_DONT_VERIFY = 0x4000,
            CSIDL_FLAG_CREATE = 0x8000,
            /// <summary>
            /// The upper byte holds the flags and the low byte the folder; for example
            /// CSIDL_FLAG_CREATE | CSIDL_PERSONAL is 0x8005, and masking with 0xFF00 leaves 0x8000.
            /// </summary>
            CSIDL_FLAG_MASK = 0xFF00,
        }
    }
}
