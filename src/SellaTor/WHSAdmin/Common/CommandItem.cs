/*
 * Represents the entries of a console toolbar. CustomShellLinks makes sure a links folder exists
 * and lists the .lnk and .url files in it as ShellLink objects sorted by name. CommandItem sets
 * its Kind once, in a constructor, from one of three sources: a special-folder CSIDL, an
 * executable string (with a "shell:" prefix check), or a ShellLink. Kind then decides where the
 * icon comes from, which tooltip the toolbar button gets, which items may hold a browser, and how
 * Clone rebuilds the item. Captions come from the shell folder title, from a resource looked up by
 * file name, or from the link, and fall back to an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SellaTor.WHSAddIns.Common;
using SellaTor.WHSAddIns.Controls;
using Microsoft.Win32;
using Shell32;

namespace SellaTor.WHSAdmin.Common
{
    class CustomShellLinks
    {
        public CustomShellLinks()
        {
            // CreateDirectory does nothing if the folder already exists. Building this object
            // first means EnumerateShellLinks asks the shell for a folder that is present.
            System.IO.Directory.CreateDirectory(Folder);
        }

        public static string Folder
        {
            get
            {
                return Properties.Resources.CustomLinksFolder;
            }
        }

        /// <summary>
        /// A ShellLink for each .lnk and .url file in Folder, read through the shell, in name order.
        /// </summary>
        public List<ShellLink> EnumerateShellLinks()
        {
            List<ShellLink> links = new List<ShellLink>();
            // Items the shell does not report as links are skipped, even if their extension
            // matches.
            foreach (FolderItem item in new Shell().NameSpace(Folder).Items())
            {
                // The extension is lowercased, so "App.LNK" matches just like "app.lnk".
                string extension = Path.GetExtension(item.Path).ToLowerInvariant();
                if (item.IsLink && (extension == ".lnk" || extension == ".url"))
                    links.Add(new ShellLink(item.Path, (IShellLinkDual)item.GetLink));
            }
            // The sort is culture-aware and ignores case, so "alpha", "Beta" and "gamma" stay in
            // that order instead of uppercase names coming first.
            links.Sort((a, b) => String.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
            return links;
        }
    }


    /// <summary>
    /// Kind is set only in the constructors, and each public member switches on it. ID is copied by
    /// the Guid overloads or set by callers.
    /// </summary>
    internal class CommandItem : ICloneable
    {
        private WebBrowserExt m_Browser = null;
        private string m_executable = string.Empty;
        private string m_URL = string.Empty;
        private string m_folder = string.Empty;
        private string m_caption = string.Empty;
        private CSIDL.CSIDLValues m_csidl = CSIDL.CSIDLValues.CSIDL_UNDEFINED;
        private ShellLink m_shellink = null;

        public enum CommandItemKind
        {
            /// <summary>
            /// Numbering starts at 1, so an item whose constructor failed before assigning Kind
            /// keeps the value 0, which none of the named kinds uses.
            /// </summary>
            ShellBrowser = 1,
            EmbeddedShellWindows,
            ExecutableRunner,
            ExecutableRunnerCustom,
            URLLink,
            FolderLink
        }

        /// <summary>
        /// create a "content item" for a special folder CSIDL (and a specific GUID)
        /// </summary>
        public CommandItem(CSIDL.CSIDLValues csidl, Guid ID) : this (csidl)
        {
            this.ID = ID;
        }

        /// <summary>
        /// create a "content item" for a special folder CSIDL
        /// </summary>
        public CommandItem(CSIDL.CSIDLValues csidl)
        {
            // CSIDL_UNDEFINED is rejected because that value is how the rest of the class marks an
            // item as not being a special folder.
            if (csidl != CSIDL.CSIDLValues.CSIDL_UNDEFINED)
            {
                m_csidl = csidl;
                Kind = CommandItemKind.ShellBrowser;
                try
                {
                    // Caption is the shell display title of the special folder. If the lookup
                    // fails, it keeps its initial empty string.
                    Caption = new Shell32.Shell().NameSpace(csidl).Title;
                }
                catch
                {
                }
            }
            else
            {
                throw new ArgumentException("csidl");
            }
        }

        /// <summary>
        /// create a "content item" for an executable (and a specific GUID)
        /// </summary>
        public CommandItem(string executable, Guid ID) : this(executable)
        {
            this.ID = ID;
        }

        /// <summary>
        /// create a "content item" for an executable
        /// </summary>
        public CommandItem(string executable)
        {
            NewExecutableCommandItem(executable, null);
        }

        /// <summary>
        /// create a "content item" for an executable to be launched for a shelllink
        /// </summary>
        public CommandItem(string executable, ShellLink shellink)
        {
            NewExecutableCommandItem(executable, shellink);
        }

        /// <summary>
        /// create a "content item" for an executable
        /// </summary>
        private void NewExecutableCommandItem(string executable, ShellLink shellink)
        {
            m_executable = executable;
            // Executable items never carry a CSIDL, which is what Icon and the csidl property test
            // for.
            m_csidl = CSIDL.CSIDLValues.CSIDL_UNDEFINED;
            if (shellink != null)
            {
                m_shellink = shellink;
                Caption = m_shellink.Name;
                // URL and Folder are filled only for the matching link type and stay empty
                // otherwise.
                m_URL = shellink.IsURLLink ? shellink.URL : string.Empty;
                m_folder = shellink.IsFolderLink ? shellink.Folder : string.Empty;
                // The URL test comes first, so a link that reports both URL and folder becomes a
                // URLLink.
                if (shellink.IsURLLink)
                {
                    Kind = CommandItemKind.URLLink;
                }
                else if (shellink.IsFolderLink)
                {
                    Kind = CommandItemKind.FolderLink;
                }
                else
                {
                    Kind = CommandItemKind.ExecutableRunnerCustom;
                }
            }
            else
            {
                try
                {
                    // The check ignores case, so "Shell:Downloads" becomes EmbeddedShellWindows. A
                    // null executable throws here, is caught, and leaves Kind unassigned and
                    // Caption empty.
                    if (Executable.StartsWith("shell:", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Kind = CommandItemKind.EmbeddedShellWindows;
                    }
                    else
                    {
                        Kind = CommandItemKind.ExecutableRunner;
                    }
                    // The resource key is "caption_" plus the lowercased file name, made into a
                    // valid identifier. For example, "C:\Tools\App.exe" uses "caption_app.exe"
                    // passed through MakeValidResourceIdentifier. A missing resource gives null,
                    // which the next step handles.
                    Caption = (string)Properties.Resources.ResourceManager.GetObject(Properties.Resources.MakeValidResourceIdentifier("caption_" + ExecutableFile.ToLowerInvariant()), Properties.Resources.Culture);
                }
                catch
                {
                }
            }
            // This guarantees a non-null Caption on this path, even when the link name or the
            // resource lookup yields null.
            if (Caption == null)
            {
                Caption = String.Empty;
            }
        }

        public Guid ID { get; set; }

        public CommandItem.CommandItemKind Kind { get; private set; }

        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }

        /// <summary>
        /// get the icon of content item
        /// </summary>
        public Image Icon
        {
            get
            {
                // The icon is rebuilt on every access, and any failure is turned into null rather
                // than an exception.
                switch (Kind)
                {
                    case CommandItemKind.ShellBrowser:
                        try
                        {
                            var icname = string.Empty;
                            if (csidl != CSIDL.CSIDLValues.CSIDL_UNDEFINED)
                            {
                                // The key is "csidl" plus the numeric value, so a CSIDL of 5 looks
                                // up the resource "csidl5".
                                icname = "csidl" + ((int)csidl).ToString();
                            }
                            else
                            {
                                icname = Executable;
                            }
                            // A missing resource makes GetObject return null, the ToBitmap call
                            // then throws, and the catch returns null.
                            return ((Icon)Properties.Resources.ResourceManager.GetObject(icname, Properties.Resources.Culture)).ToBitmap();
                        }
                        catch
                        {
                            return null;
                        }

                    case CommandItemKind.EmbeddedShellWindows:
                    case CommandItemKind.ExecutableRunner:
                        try
                        {
                            // This uses the same key scheme as the caption lookup, with the prefix
                            // "icon_" instead of "caption_".
                            return ((Icon)Properties.Resources.ResourceManager.GetObject(Properties.Resources.MakeValidResourceIdentifier("icon_" + ExecutableFile.ToLowerInvariant()), Properties.Resources.Culture)).ToBitmap();
                        }
                        catch
                        {
                            return null;
                        }

                    case CommandItemKind.ExecutableRunnerCustom:
                    case CommandItemKind.URLLink:
                    case CommandItemKind.FolderLink:
                        try
                        {
                            return m_shellink.Icon.ToBitmap();
                        }
                        catch
                        {
                            // A failure here leaves the switch and reaches the final return null.
                            break;
                        }
                }
                // This line is also reached when Kind was never assigned.
                return null;
            }
        }

        /// <summary>
        /// CSIDL of content item (CSIDL_UNDEFINED if none CSIDL content)
        /// </summary>
        public CSIDL.CSIDLValues csidl
        {
            get
            {
                return m_csidl;
            }
        }

        /// <summary>
        /// path of content item (or embedded Windows command)
        /// or executable path (empty if is CSIDL)
        /// "executable file" is the executable file without path
        /// "command window" is both executable file and arguments
        /// </summary>
        public string Executable
        {
            get
            {
                return m_executable;
            }
        }

        /// <summary>
        /// executable file without path
        /// </summary>
        public string ExecutableFile
        {
            get
            {
                // A "shell:" command is returned whole, because it is not a file path. It is also
                // the key used for the resource lookups.
                if ((string.IsNullOrEmpty(Executable)) || (Kind == CommandItemKind.EmbeddedShellWindows))
                {
                    return Executable;
                }
                // FileInfo.Name takes only the last path segment, so "C:\Tools\app.exe" gives
                // "app.exe".
                return new FileInfo(Executable).Name;
            }
        }

        public string Folder
        {
            get
            {
                return m_folder;
            }
        }

        public string URL
        {
            get
            {
                return m_URL;
            }
        }

        /// <summary>
        /// Create a WHS toolbar button from this content item
        /// </summary>
        public ConsoleToolBarButtonExt ToConsoleToolBarButton()
        {
            ConsoleToolBarButtonExt c = new ConsoleToolBarButtonExt();
            c.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            c.Image = Icon;
            // The "&" prefix is the Windows Forms access-key marker, so it makes the first caption
            // character the button's access key.
            c.Text = "&" + Caption;
            // Custom and folder links show their description only when it is non-empty, URL links
            // show their URL, and all other kinds get no tooltip.
            switch (Kind)
            {
                case CommandItemKind.ExecutableRunnerCustom:
                case CommandItemKind.FolderLink:
                    if (!string.IsNullOrEmpty(m_shellink.Description))
                    {
                        c.ToolTipText = m_shellink.Description;
                    }
                    break;
                case CommandItemKind.URLLink:
                    c.ToolTipText = m_shellink.URL;
                    break;
            }
            return c;
        }

        /// <summary>
        /// the browser control associated with the content item (or null)
        /// set only for CommandItemKind.ShellBrowser, CommandItemKind.EmbeddedShellWindows,
        /// CommandItemKind.URLLink and CommandItemKind.FolderLink CommandItems
        /// </summary>
        public WebBrowserExt Browser
        {
            get
            {
                return (m_Browser);
            }
            set
            {
                // Executable runner kinds, and an item with an unassigned Kind, cannot hold a
                // browser. Assigning one throws.
                if ((Kind == CommandItemKind.ShellBrowser) || (Kind == CommandItemKind.EmbeddedShellWindows) || (Kind == CommandItemKind.URLLink) || Kind == CommandItemKind.FolderLink)
                {
                    m_Browser = value;
                }
                else
                {
                    throw new ApplicationException();
                }
            }
        }

        /// <summary>
        /// create a copy of this content item
        /// </summary>
        public object Clone()
        {
            // Clone runs the constructors again, so Kind, URL and Folder are worked out afresh.
            // The browser is not copied, and link items share the same ShellLink instance.
            CommandItem c = null;
            switch (Kind)
            {
                case CommandItemKind.ShellBrowser:
                    c = new CommandItem(csidl, ID);
                    break;
                case CommandItemKind.EmbeddedShellWindows:
                case CommandItemKind.ExecutableRunner:
                    c = new CommandItem(Executable, ID);
                    break;
                case CommandItemKind.ExecutableRunnerCustom:
                case CommandItemKind.URLLink:
                case CommandItemKind.FolderLink:
                    // No constructor takes both a ShellLink and an ID, so the ID is copied
                    // separately on the next line.
                    c = new CommandItem(Executable, m_shellink);
                    c.ID = ID;
                    break;
            }
            // c stays null when Kind was never assigned, and Clone then returns null.
            if (c != null)
            {
                // The caption is copied last, so it replaces whatever the rebuilt item looked up
                // for itself.
                c.Caption = Caption;
            }
            return c;
        }
    }
}
