/*
 * Checks how the add-in's settings are kept in Settings.xml inside the per-test settings folder.
 * The first read writes the defaults, a save is read back, and a damaged file gives the defaults.
 * Committing the settings page must change an already open tab's toolbar as well as what later
 * reads return. The last test runs the Add URL button up to the point where its wizard fails under
 * Mono.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.HomeServer.HomeServerConsoleTab.WHSAdmin;
using SellaTor.WHSAdmin.Common;
using Xunit;
using static SellaTor.WHSAdmin.Tests.TestEnvironment;

namespace SellaTor.WHSAdmin.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// ReadSettings is expected to use this folder, since the first test looks for Settings.xml
        /// in it.
        /// </summary>
        private readonly string settingsFolder = NewSettingsFolder();

        [Fact]
        public void FirstReadSavesTheDefaultsAndLaterReadsReturnThem()
        {
            UserSettings first = Properties.Resources.ReadSettings();
            Assert.True(File.Exists(Path.Combine(this.settingsFolder, "Settings.xml")));
            Assert.True(first.UpdateNotification);
            // The defaults list every built-in command in the same order, and all of them are
            // visible.
            Assert.Equal(BuiltInCommandItems.Instance.Select(c => c.ID), first.BuiltInCommandItemSettings.Select(s => s.ID));
            Assert.All(first.BuiltInCommandItemSettings, s => Assert.True(s.Visible));

            // Entry 3 is hidden, saved and read back, and the cert ID must survive the round trip
            // too.
            first.BuiltInCommandItemSettings[3].Visible = false;
            Properties.Resources.SaveSettings(first);
            UserSettings second = Properties.Resources.ReadSettings();
            Assert.Equal(first.UpdateCertID, second.UpdateCertID);
            Assert.Equal(first.BuiltInCommandItemSettings.Select(s => s.Visible), second.BuiltInCommandItemSettings.Select(s => s.Visible));
        }

        [Fact]
        public void UnreadableSettingsGiveTheDefaults()
        {
            // A truncated XML document stands for a file that can't be read.
            File.WriteAllText(Path.Combine(this.settingsFolder, "Settings.xml"), "<Settings><Version>x");
            UserSettings settings = Properties.Resources.ReadSettings();
            Assert.True(settings.UpdateNotification);
            // All 14 built-ins are visible in the defaults.
            Assert.Equal(14, settings.BuiltInCommandItemSettings.Count(s => s.Visible));
            // A second read must give the same UpdateCertID as the first, even though the file was
            // unreadable.
            Assert.Equal(settings.UpdateCertID, Properties.Resources.ReadSettings().UpdateCertID);
        }

        [Fact]
        public void CommitHidesAnUntickedCommandAtOnceAndAfterARestart()
        {
            // The tab is built before the commit, so the commit must reach a tab that is already
            // open.
            MainTabUserControl tab = new MainTabUserControl(982, 565, new RecordingConsoleServices());
            Guid id = Properties.Resources.ReadSettings().UpdateCertID;
            HomeServerSettingsExtender extender = new HomeServerSettingsExtender(640, 480, new RecordingConsoleServices());
            Control page = extender.TabControl;
            // Prepare runs before the list is read, as the settings dialog in the test console
            // also does after placing the page.
            extender.Prepare();
            CheckedListBox commands = Field<CheckedListBox>(page, "clbBuiltInCommands");
            // IndexOf compares with Equals, so the list's items must equal the plain caption,
            // without the & that the toolbar adds.
            int taskManager = commands.Items.IndexOf("Task Manager");
            Assert.True(commands.GetItemChecked(taskManager));
            commands.SetItemChecked(taskManager, false);
            Field<CheckBox>(page, "chkUpdateNotification").Checked = false;

            Assert.True(extender.Commit());

            Assert.DoesNotContain(ToolBar(tab).Items.Cast<ToolStripItem>(), b => b.Text == "&Task Manager");
            Assert.Contains(ToolBar(tab).Items.Cast<ToolStripItem>(), b => b.Text == "&Registry Editor");
            UserSettings saved = Properties.Resources.ReadSettings();
            Assert.False(saved.UpdateNotification);
            Assert.Equal(id, saved.UpdateCertID);
            // 13 of the 14 built-ins remain visible.
            Assert.Equal(13, saved.BuiltInCommandItemSettings.Count(s => s.Visible));
            // A tab built after the commit must not have the hidden command, so Button finds no
            // Task Manager and throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => Button(new MainTabUserControl(982, 565, new RecordingConsoleServices()), "Task Manager"));
        }

        [Fact]
        public void AddUrlRunsTheWizardOnTheCustomLinksFolder()
        {
            HomeServerSettingsExtender extender = new HomeServerSettingsExtender(640, 480, new RecordingConsoleServices());
            Control page = extender.TabControl;
            extender.Prepare();

            // The wizard's internet shortcut is a COM object: under Mono it stops at ole32.
            Exception error = Record.Exception(() => Field<Button>(page, "btnAddURL").PerformClick());
            Assert.Contains("ole32", error.Message);
            Assert.Contains("AddURLWizard..ctor", error.StackTrace);
            // The custom links folder must exist once the click is over, even though the wizard
            // failed.
            Assert.True(Directory.Exists(Properties.Resources.CustomLinksFolder));
        }
    }
}
