/*
 * Drives the add-in's main tab at the console's 982×565 size, with a RecordingConsoleServices in
 * place of the console. It checks the toolbar and status strip layout, which buttons open inside
 * the tab and in which browser, and how the custom links folder becomes buttons and is read again.
 * It also checks that Customize, Minimize and Shut down reach the console, its window and the
 * shutdown dialog. Private controls are looked up by their field names, so renaming a field of the
 * tab breaks these tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.HomeServer.Controls;
using Microsoft.HomeServer.HomeServerConsoleTab.WHSAdmin;
using SellaTor.WHSAddIns.Common;
using SellaTor.WHSAddIns.Controls;
using SellaTor.WHSAdmin.Common;
using Xunit;
using static SellaTor.WHSAdmin.Tests.TestEnvironment;

namespace SellaTor.WHSAdmin.Tests
{
    public class MainTabTests
    {
        /// <summary>
        /// Records the settings pages the tab asks the console to open; the Customize test reads
        /// these back.
        /// </summary>
        private readonly RecordingConsoleServices services = new RecordingConsoleServices();
        private readonly string settingsFolder = NewSettingsFolder();

        private MainTabUserControl NewTab()
        {
            return new MainTabUserControl(982, 565, this.services);
        }

        [Fact]
        public void MainTabLoadsWithToolbarAndStatusStrip()
        {
            HomeServerTabExtender extender = new HomeServerTabExtender(982, 565, this.services);
            MainTabUserControl tab = Assert.IsType<MainTabUserControl>(extender.TabControl);
            // TabControl must return the same control on every call, not build a new tab each
            // time.
            Assert.Same(tab, extender.TabControl);
            Assert.Equal(Properties.Resources.TabText, extender.TabText);
            Assert.NotNull(extender.TabImage);
            Assert.Equal(new Guid(Properties.Resources.AddInGUID), extender.SettingsGuid);

            string[] names = ToolBar(tab).Items.Cast<ToolStripItem>().Select(i => i.Name).ToArray();
            // The expected layout is Back and Forward at 0 and 1, the 14 built-in commands at 2 to
            // 15, the custom separator at 16 (2 + 14), custom links from 17 on, and Customize
            // last.
            Assert.Equal(new[] { "btnBack", "btnForward" }, names.Take(2));
            // The separator's Name is the resource ID in lower case.
            Assert.Equal(Properties.Resources.CustomSeperatorID.ToLower(), names[16]);
            Assert.Equal("btnCustomize", names.Last());
            Assert.Equal(Properties.Resources.btnCustomizeCaption + "…", ToolBar(tab).Items["btnCustomize"].Text);
            ToolStripItem[] builtIns = ToolBar(tab).Items.Cast<ToolStripItem>().Skip(2).Take(14).ToArray();
            Assert.All(builtIns, b => Assert.NotNull(b.Image));
            // Built-in captions carry an & accelerator, as in &Control Panel, so a length above
            // one rules out a caption that is empty apart from that sign.
            Assert.All(builtIns, b => Assert.True(b.Text.Length > 1));
            Assert.Contains(builtIns, b => b.Text == "&Control Panel");
            Assert.Contains(builtIns, b => b.Text == "&Registry Editor");

            StatusStrip status = Field<StatusStrip>(tab, "statusStrip");
            // Index 3 must be a hosted control and index 4 the Minimize label.
            Assert.Equal(5, status.Items.Count);
            Assert.IsType<ToolStripControlHost>(status.Items[3]);
            Assert.Equal(Properties.Resources.Minimize, status.Items[4].Text);
        }

        [Fact]
        public void ShellFolderOpensInTheTabAndShowsItsTitle()
        {
            MainTabUserControl tab = NewTab();
            ToolStripButton controlPanel = Button(tab, "Control Panel");
            Click(tab, controlPanel);

            // The clicked button is checked to mark the page shown in the tab, and the other
            // folder buttons stay unchecked.
            Assert.True(controlPanel.Checked);
            Assert.False(Button(tab, "Printers").Checked);
            Assert.Equal("Control Panel", Field<ToolStripStatusLabel>(tab, "slLocation").Text);
            WebBrowserExt browser = ((CommandItem)controlPanel.Tag).Browser;
            Assert.Equal("Control Panel", browser.Folder.Title);
            // The browser is reached through the CommandItem in the button's Tag and must sit in
            // pnlBackground.
            Assert.Contains(browser, Field<Panel>(tab, "pnlBackground").Controls.Cast<Control>());
        }

        [Fact]
        public void EmbeddedShellWindowOpensInItsOwnBrowserInTheTab()
        {
            MainTabUserControl tab = NewTab();
            ToolStripButton search = Button(tab, "Desktop Search");
            Click(tab, search);

            Assert.True(search.Checked);
            WebBrowserExt browser = ((CommandItem)search.Tag).Browser;
            Assert.True(browser.Visible);
            Assert.Contains(browser, Field<Panel>(tab, "pnlBackground").Controls.Cast<Control>());
        }

        [Fact]
        public void ProgramThatCannotStartShowsCouldntLaunch()
        {
            MainTabUserControl tab = NewTab();
            ToolStripButton cmd = Button(tab, "Command Prompt");

            // MessageBoxTextOf returns the text of the message box shown during the click. cmd.exe
            // can't start here, so the couldn't-launch message with the program's name is
            // expected, and the button stays unchecked.
            string text = MessageBoxTextOf(() => Click(tab, cmd));

            Assert.Equal(String.Format(Properties.Resources.msgCouldntLaunch, "cmd.exe"), text);
            Assert.False(cmd.Checked);
        }

        [Fact]
        public void CustomLinksBecomeButtonsAfterTheSeparator()
        {
            string links = Properties.Resources.CustomLinksFolder;
            // The test creates the custom links folder and its files before building the tab,
            // which must read them when it is constructed.
            Directory.CreateDirectory(links);
            File.WriteAllText(Path.Combine(links, "News.url"), "[InternetShortcut]\r\nURL=http://news.example/\r\n");
            File.WriteAllText(Path.Combine(links, "Mail.url"), "[InternetShortcut]\r\nURL=http://mail.example/\r\n");
            WriteShellLink(Path.Combine(links, "Docs.lnk"), this.settingsFolder, "Shared documents");
            WriteShellLink(Path.Combine(links, "Tool.lnk"), "/usr/bin/tool-that-is-not-there", "A tool");
            // A file that is neither .url nor .lnk must not become a button.
            File.WriteAllText(Path.Combine(links, "notes.txt"), "not a link");

            MainTabUserControl tab = NewTab();
            ToolStripItem[] custom = ToolBar(tab).Items.Cast<ToolStripItem>().Skip(17).ToArray();
            // Buttons follow the files sorted by name, with the name minus its extension after an
            // &. After them come an item with empty text and then Customize, and notes.txt is
            // absent.
            Assert.Equal(new[] { "&Docs", "&Mail", "&News", "&Tool", "", Properties.Resources.btnCustomizeCaption + "…" }, custom.Select(b => b.Text));
            // A .lnk button shows the link's description as its tooltip, and a .url button shows
            // its URL.
            Assert.Equal(new[] { "Shared documents", "http://mail.example/", "http://news.example/", "A tool" }, custom.Take(4).Select(b => b.ToolTipText));
            // Tool.lnk's target doesn't exist, so it becomes ExecutableRunnerCustom rather than a
            // folder link.
            Assert.Equal("FolderLink URLLink URLLink ExecutableRunnerCustom", String.Join(" ", custom.Take(4).Select(b => ((CommandItem)b.Tag).Kind)));

            // URLs share one browser; a folder gets its own.
            Click(tab, custom[1]);
            Click(tab, custom[2]);
            Click(tab, custom[0]);
            Assert.Same(((CommandItem)custom[1].Tag).Browser, ((CommandItem)custom[2].Tag).Browser);
            Assert.NotSame(((CommandItem)custom[1].Tag).Browser, ((CommandItem)custom[0].Tag).Browser);
            Assert.True(((ToolStripButton)custom[0]).Checked);

            // Opening the overflow drop-down reads the folder again; a link that stays keeps its browser.
            WebBrowserExt docs = ((CommandItem)custom[0].Tag).Browser;
            // Mail is removed and Wiki added between the two reads, so the reread must both drop a
            // button and add one.
            File.Delete(Path.Combine(links, "Mail.url"));
            File.WriteAllText(Path.Combine(links, "Wiki.url"), "[InternetShortcut]\r\nURL=http://wiki.example/\r\n");
            ToolBar(tab).OverflowButton.ShowDropDown();
            ToolBar(tab).OverflowButton.HideDropDown();
            // After the reread Mail is gone and Wiki sorts in last, with the links still starting
            // at index 17.
            Assert.Equal(new[] { "&Docs", "&News", "&Tool", "&Wiki" }, ToolBar(tab).Items.Cast<ToolStripItem>().Skip(17).Take(4).Select(b => b.Text));
            Click(tab, ToolBar(tab).Items[17]);
            Assert.Same(docs, ((CommandItem)ToolBar(tab).Items[17].Tag).Browser);
        }

        [Fact]
        public void CustomizeOpensTheAddInsSettings()
        {
            MainTabUserControl tab = NewTab();
            Click(tab, ToolBar(tab).Items["btnCustomize"]);
            // Exactly one settings request is expected, and it carries the add-in's own GUID.
            Assert.Equal(new[] { new Guid(Properties.Resources.AddInGUID) }, this.services.OpenedSettings);
        }

        [Fact]
        public void MinimizeMinimisesTheConsoleWindow()
        {
            using (Form console = new Form())
            {
                MainTabUserControl tab = NewTab();
                // Xvfb has no window manager to iconify a shown window: the state is read unshown.
                console.Controls.Add(tab);
                Field<ToolStripStatusLabel>(tab, "slMinimize").PerformClick();
                // The tab is expected to minimise the form that holds it, which here is its direct
                // parent.
                Assert.Equal(FormWindowState.Minimized, console.WindowState);
            }
        }

        [Fact]
        public void ShutdownDialogGetsLogOffBesideCancel()
        {
            MainTabUserControl tab = NewTab();
            ToolStripControlHost host = Field<ToolStripControlHost>(tab, "m_ShutDownButton");
            // The Shut down button is a QButton, the first child of the hosted control.
            QButton shutdown = (QButton)host.Control.Controls[0];

            // FormOpenedBy captures the form named ShutdownDialog that the click opens.
            Form dialog = FormOpenedBy(() => shutdown.PerformClick(), "ShutdownDialog");

            // shtdwnPanel is a private static field of ShutdownDialog, so it is read through
            // reflection with a null target.
            Panel panel = (Panel)typeof(ShutdownDialog).GetField("shtdwnPanel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            QButton cancel = Field<QButton>(dialog, "btnCancel");
            // Last takes the most recently added button with the Log Off text, in case the panel
            // holds more than one.
            QButton logOff = panel.Controls.OfType<QButton>().Last(b => b.Text == Properties.Resources.LogOff);
            Assert.Equal(cancel.Top, logOff.Top);
            // Log Off mirrors Cancel: its gap from the panel's left edge equals Cancel's gap from
            // the right edge. With a panel 400 wide and Cancel 80 wide at Left 300, Log Off's Left
            // is 400 - 80 - 300 = 20.
            Assert.Equal(panel.Width - cancel.Width - cancel.Left, logOff.Left);
        }
    }
}
