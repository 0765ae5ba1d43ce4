/*
 * Checks how a CommandItem gets its kind, caption, icon, URL and folder, either from a known
 * program or shell path or from a .url or .lnk file read through the Shell32 classes. It also
 * checks that Clone keeps the kind, CSIDL, ID and caption, that CSIDL_UNDEFINED is refused, and
 * that only items shown inside the tab accept a browser.
 */
using System;
using System.IO;
using SellaTor.WHSAddIns.Common;
using SellaTor.WHSAddIns.Controls;
using SellaTor.WHSAdmin.Common;
using Shell32;
using Xunit;
using static SellaTor.WHSAdmin.Tests.TestEnvironment;

namespace SellaTor.WHSAdmin.Tests
{
    public class CommandItemTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test writes its links into a folder
        /// of its own.
        /// </summary>
        private readonly string settingsFolder = NewSettingsFolder();

        /// <summary>
        /// Looks the file up by name among the folder's items and pairs its path with the item's
        /// link object. A name that is not found leaves item null, so the test fails with a
        /// NullReferenceException at item.Path.
        /// </summary>
        private ShellLink Link(string name)
        {
            FolderItem item = null;
            foreach (FolderItem candidate in new Shell().NameSpace(this.settingsFolder).Items())
                if (Path.GetFileName(candidate.Path) == name)
                    item = candidate;
            return new ShellLink(item.Path, (IShellLinkDual)item.GetLink);
        }

        [Fact]
        public void BuiltInProgramTakesItsCaptionAndIconFromTheResources()
        {
            CommandItem regedit = new CommandItem(@"regedit.exe");
            Assert.Equal(CommandItem.CommandItemKind.ExecutableRunner, regedit.Kind);
            Assert.Equal("Registry Editor", regedit.Caption);
            Assert.NotNull(regedit.Icon);

            CommandItem search = new CommandItem("shell:::{13E7F612-F261-4391-BEA2-39DF4F3FA311}");
            Assert.Equal(CommandItem.CommandItemKind.EmbeddedShellWindows, search.Kind);
            Assert.Equal("Desktop Search", search.Caption);

            // A program the add-in doesn't know gets an empty caption and no icon rather than an
            // exception.
            CommandItem unknown = new CommandItem("notepad.exe");
            Assert.Equal(String.Empty, unknown.Caption);
            Assert.Null(unknown.Icon);
        }

        [Fact]
        public void KindComesFromTheLink()
        {
            File.WriteAllText(Path.Combine(this.settingsFolder, "Site.url"), "[InternetShortcut]\r\nURL=http://site.example/\r\n");
            // The third argument is the link's description, left empty here. Here.lnk points at
            // the existing settings folder and Gone.lnk at a path that was never created.
            WriteShellLink(Path.Combine(this.settingsFolder, "Here.lnk"), this.settingsFolder, "");
            WriteShellLink(Path.Combine(this.settingsFolder, "Gone.lnk"), Path.Combine(this.settingsFolder, "gone"), "");

            CommandItem site = new CommandItem("Site.url", Link("Site.url"));
            Assert.Equal(CommandItem.CommandItemKind.URLLink, site.Kind);
            Assert.Equal("http://site.example/", site.URL);
            // The caption is the file name without its extension, so Site.url gives Site.
            Assert.Equal("Site", site.Caption);
            CommandItem here = new CommandItem("Here.lnk", Link("Here.lnk"));
            Assert.Equal(CommandItem.CommandItemKind.FolderLink, here.Kind);
            Assert.Equal(this.settingsFolder, here.Folder);
            // A link whose target folder doesn't exist is treated as a program to run, and its
            // Folder stays empty.
            CommandItem gone = new CommandItem("Gone.lnk", Link("Gone.lnk"));
            Assert.Equal(CommandItem.CommandItemKind.ExecutableRunnerCustom, gone.Kind);
            Assert.Equal(String.Empty, gone.Folder);
        }

        [Fact]
        public void CloneKeepsKindIdAndCaption()
        {
            Guid id = Guid.NewGuid();
            CommandItem printers = new CommandItem(CSIDL.CSIDLValues.CSIDL_PRINTERS, id);
            printers.Caption = "My printers";
            CommandItem copy = (CommandItem)printers.Clone();
            Assert.NotSame(printers, copy);
            Assert.Equal(CommandItem.CommandItemKind.ShellBrowser, copy.Kind);
            Assert.Equal(CSIDL.CSIDLValues.CSIDL_PRINTERS, copy.csidl);
            Assert.Equal(id, copy.ID);
            Assert.Equal("My printers", copy.Caption);
            File.WriteAllText(Path.Combine(this.settingsFolder, "Site.url"), "[InternetShortcut]\r\nURL=http://site.example/\r\n");
            CommandItem site = new CommandItem("Site.url", Link("Site.url"));
            // The ID is changed after construction, and the clone must carry that changed value.
            site.ID = id;
            Assert.Equal(id, ((CommandItem)site.Clone()).ID);
            // The constructor is expected to reject CSIDL_UNDEFINED with an ArgumentException.
            Assert.Throws<ArgumentException>(() => new CommandItem(CSIDL.CSIDLValues.CSIDL_UNDEFINED));
        }

        [Fact]
        public void OnlyItemsShownInTheTabTakeABrowser()
        {
            using (WebBrowserExt browser = new WebBrowserExt())
            {
                CommandItem folder = new CommandItem(CSIDL.CSIDLValues.CSIDL_CONTROLS);
                folder.Browser = browser;
                Assert.Same(browser, folder.Browser);
                // A program item such as cmd.exe is not shown in the tab, so setting its Browser
                // must throw an ApplicationException.
                Assert.Throws<ApplicationException>(() => new CommandItem("cmd.exe").Browser = browser);
            }
        }
    }
}
