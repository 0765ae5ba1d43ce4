/*
 * Wraps a shell link object obtained from Shell32 together with the path of the .lnk or .url file
 * it was loaded from, and forwards every IShellLinkDual member to the wrapped object. The
 * constructor works out the display name, whether it is a URL link and, for URL files, the target
 * string, all once from the file path. Folder and IsFolderLink instead query the file system on
 * each read. Icon reads the icon shown for the link file itself.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Shell32;


namespace SellaTor.WHSAddIns.Common
{
    class ShellLink : IShellLinkDual
    {
        string m_lnkfilepath = string.Empty;
        
        bool m_bIsURLLink;
        string m_sURL = string.Empty;

        string m_name = string.Empty;
        IShellLinkDual m_shelllink;

        public ShellLink(string lnkfilepath, IShellLinkDual shelllink)
        {
            m_lnkfilepath = lnkfilepath;
            m_shelllink = shelllink;
            FileInfo fi = new FileInfo(lnkfilepath);
            
            // Name is the file name minus its extension, so "News.url" gives "News".
            m_name = fi.Name.Substring(0, fi.Name.Length - fi.Extension.Length);
            // The test ignores case and looks at how the extension ends, so ".URL" and ".url" both
            // mark a URL link.
            m_bIsURLLink = (fi.Extension.ToLowerInvariant().EndsWith("url"));
            // URL is a snapshot taken here: assigning Path later changes the wrapped link but not
            // the URL property.
            if(m_bIsURLLink) m_sURL = shelllink.Path;
        }

        public string Folder
        {
            get
            {
                string folder = string.Empty;
                try
                {
                    // URL links never report a folder. For the others, the target counts only when
                    // a directory exists at that path, and any exception from an unusable path
                    // leaves the result empty.
                    if (!this.IsURLLink)
                    {
                        DirectoryInfo di = new DirectoryInfo(this.m_shelllink.Path);
                        if (di.Exists) folder = this.m_shelllink.Path;
                    }
                }
                catch
                {
                }
                return folder;
            }
        }

        public Icon Icon
        {
            // The icon is taken from the link file's own path, not from the link's target.
            get { return Icon.ExtractAssociatedIcon(this.m_lnkfilepath); }
        }
        public bool IsFolderLink
        {
            // Re-evaluates Folder, so each call checks the disk again.
            get { return (!String.IsNullOrEmpty(Folder)); }
        }
        public bool IsURLLink
        {
            get { return this.m_bIsURLLink ;}
        }
        public string LnkFilepath
        {
            get { return this.m_lnkfilepath; }
        }
        public string Name
        {
            get { return this.m_name; }
        }
        public string URL
        {
            get { return this.m_sURL; }
        }





        public string Arguments
        {
            get
            {
                return this.m_shelllink.Arguments;
            }
            set
            {
                this.m_shelllink.Arguments = value;
            }
        }

        public string Description
        {
            get
            {
                return this.m_shelllink.Description;
            }
            set
            {
                this.m_shelllink.Description = value;
            }
        }

        public int GetIconLocation(out string pbs)
        {
            return this.m_shelllink.GetIconLocation(out pbs);
        }

        public int Hotkey
        {
            get
            {
                return this.m_shelllink.Hotkey;
            }
            set
            {
                this.m_shelllink.Hotkey = value;
            }
        }
        public string Path
        {
            get
            {
                return this.m_shelllink.Path;
            }
            set
            {
                this.m_shelllink.Path = value;
            }
        }
        public void Resolve(int fFlags)
        {
            this.m_shelllink.Resolve(fFlags);
        }
        public void Save(object vWhere)
        {
            this.m_shelllink.Save(vWhere);
        }
        public void SetIconLocation(string bs, int iIcon)
        {
            this.m_shelllink.SetIconLocation(bs, iIcon);
        }
        public int ShowCommand
        {
            get
            {
                return this.m_shelllink.ShowCommand;
            }
            set
            {
                this.m_shelllink.ShowCommand = value;
            }
        }
        public string WorkingDirectory
        {
            get
            {
                return this.m_shelllink.WorkingDirectory;
            }
            set
            {
                this.m_shelllink.WorkingDirectory = value;
            }
        }
    }
}
