// Stand-in for the Windows shell's automation library (Shell32): only the members the add-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Shell32
{
    public class Shell
    {
        // The shell's display names of the special folders (CSIDLs) the built-in commands use.
        static readonly Dictionary<int, string> SpecialFolderNames = new Dictionary<int, string>
        {
            { 3, "Control Panel" }, { 4, "Printers" }, { 10, "Recycle Bin" }, { 17, "Computer" },
            { 18, "Network" }, { 22, "Start Menu" }, { 47, "Administrative Tools" }, { 49, "Network Connections" }
        };

        public Folder NameSpace(object vDir)
        {
            string path = vDir as string;
            if (path != null)
            {
                return Directory.Exists(path) ? new Folder(new DirectoryInfo(path).Name, path) : null;
            }
            int csidl = Convert.ToInt32(vDir);
            string title;
            // A CSIDL missing from this table gives null in this stub, while the shell returns a
            // Folder for every special folder it defines.
            if (!SpecialFolderNames.TryGetValue(csidl, out title))
            {
                return null;
            }
            // Mono throws ArgumentException for values that Environment.SpecialFolder doesn't define.
            string dir = Enum.IsDefined(typeof(Environment.SpecialFolder), csidl) ? Environment.GetFolderPath((Environment.SpecialFolder)csidl) : null;
            // A virtual folder such as Control Panel gets an empty Self.Path here, where the shell
            // gives such a folder its parsing name instead.
            return new Folder(title, dir ?? string.Empty);
        }
    }

    public class Folder
    {
        internal Folder(string title, string dir)
        {
            Title = title;
            Self = new FolderItem(dir);
        }

        public string Title { get; }

        public FolderItem Self { get; }

        public FolderItems Items()
        {
            // Only files are listed, so subfolders never appear, and a folder with an empty
            // Self.Path lists nothing; the shell's Items also returns subfolders and the entries
            // of virtual folders.
            string[] files = Self.Path.Length > 0 && Directory.Exists(Self.Path) ? Directory.GetFiles(Self.Path) : new string[0];
            // The shell lists a folder sorted by name.
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            return new FolderItems(files.Select(f => new FolderItem(f)).ToList());
        }
    }

    public class FolderItems : IEnumerable<FolderItem>
    {
        readonly List<FolderItem> items;

        internal FolderItems(List<FolderItem> items)
        {
            this.items = items;
        }

        public IEnumerator<FolderItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class FolderItem
    {
        internal FolderItem(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public bool IsLink
        {
            get
            {
                string ext = System.IO.Path.GetExtension(Path).ToLowerInvariant();
                return ext == ".lnk" || ext == ".url";
            }
        }

        public object GetLink
        {
            get { return IsLink ? new ShellLinkObject(Path) : null; }
        }
    }

    public interface IShellLinkDual
    {
        string Path { get; set; }
        string Description { get; set; }
        string WorkingDirectory { get; set; }
        string Arguments { get; set; }
        int Hotkey { get; set; }
        int ShowCommand { get; set; }
        void Resolve(int fFlags);
        int GetIconLocation(out string pbs);
        void SetIconLocation(string bs, int iIcon);
        void Save(object vWhere);
    }

    // A link read from a .url file (internet shortcut) or a .lnk file (shell link binary format, MS-SHLLINK).
    public class ShellLinkObject : IShellLinkDual
    {
        readonly string file;
        string iconLocation = string.Empty;
        int iconIndex;

        internal ShellLinkObject(string file)
        {
            this.file = file;
            Path = Description = WorkingDirectory = Arguments = string.Empty;
            if (IsInternetShortcut)
            {
                bool inSection = false;
                foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()))
                {
                    if (line.StartsWith("["))
                    {
                        inSection = line.Equals("[InternetShortcut]", StringComparison.OrdinalIgnoreCase);
                    }
                    else if (inSection && line.StartsWith("URL=", StringComparison.OrdinalIgnoreCase))
                    {
                        Path = line.Substring(4);
                    }
                }
            }
            else
            {
                ReadShellLink(File.ReadAllBytes(file));
            }
        }

        bool IsInternetShortcut
        {
            get { return file.EndsWith(".url", StringComparison.OrdinalIgnoreCase); }
        }

        public string Path { get; set; }
        public string Description { get; set; }
        public string WorkingDirectory { get; set; }
        public string Arguments { get; set; }
        public int Hotkey { get; set; }
        public int ShowCommand { get; set; }

        public int GetIconLocation(out string pbs)
        {
            pbs = iconLocation;
            return iconIndex;
        }

        public void SetIconLocation(string bs, int iIcon)
        {
            iconLocation = bs;
            iconIndex = iIcon;
        }

        public void Resolve(int fFlags)
        {
            // Nothing to resolve in a stand-in: the link's target is taken as read from the file.
        }

        public void Save(object vWhere)
        {
            // Saving a .lnk throws here, unlike the shell's ShellLinkObject.Save, which writes
            // shell links as well as internet shortcuts.
            if (!IsInternetShortcut)
            {
                throw new NotSupportedException("this stand-in reads shell links only");
            }
            File.WriteAllText(vWhere as string ?? file, "[InternetShortcut]\r\nURL=" + Path + "\r\n");
        }

        void ReadShellLink(byte[] b)
        {
            // Header (76 bytes): LinkFlags at 0x14, IconIndex at 0x38, ShowCommand at 0x3C, HotKey at 0x40.
            int flags = BitConverter.ToInt32(b, 0x14);
            iconIndex = BitConverter.ToInt32(b, 0x38);
            ShowCommand = BitConverter.ToInt32(b, 0x3C);
            Hotkey = BitConverter.ToUInt16(b, 0x40);
            int pos = 0x4C;
            if ((flags & 0x1) != 0)
            {
                // HasLinkTargetIDList: a 2-byte IDListSize, then the list, skipped.
                pos += 2 + BitConverter.ToUInt16(b, pos);
            }
            if ((flags & 0x2) != 0)
            {
                // HasLinkInfo: LinkInfoFlags at +8, LocalBasePathOffset at +16, CommonPathSuffixOffset at +24.
                int infoFlags = BitConverter.ToInt32(b, pos + 8);
                string basePath = (infoFlags & 0x1) != 0 ? AnsiString(b, pos + BitConverter.ToInt32(b, pos + 16)) : string.Empty;
                Path = basePath + AnsiString(b, pos + BitConverter.ToInt32(b, pos + 24));
                pos += BitConverter.ToInt32(b, pos);
            }
            // StringData, each present when its flag (HasName 0x4 ... HasIconLocation 0x40) is set:
            // NAME_STRING, RELATIVE_PATH, WORKING_DIR, COMMAND_LINE_ARGUMENTS, ICON_LOCATION.
            Encoding encoding = (flags & 0x80) != 0 ? Encoding.Unicode : Encoding.Default;
            string[] strings = new string[5];
            for (int i = 0; i < strings.Length; i++)
            {
                strings[i] = string.Empty;
                if ((flags & (0x4 << i)) != 0)
                {
                    int length = BitConverter.ToUInt16(b, pos) * ((flags & 0x80) != 0 ? 2 : 1);
                    strings[i] = encoding.GetString(b, pos + 2, length);
                    pos += 2 + length;
                }
            }
            Description = strings[0];
            WorkingDirectory = strings[2];
            Arguments = strings[3];
            iconLocation = strings[4];
        }

        static string AnsiString(byte[] b, int start)
        {
            return Encoding.Default.GetString(b, start, Array.IndexOf(b, (byte)0, start) - start);
        }
    }
}
