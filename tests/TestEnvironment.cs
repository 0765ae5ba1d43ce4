using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.HomeServer.Extensibility;
using Microsoft.HomeServer.HomeServerConsoleTab.WHSAdmin;
using Xunit;

// WinForms under Mono keeps one thread's controls to that thread: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SellaTor.WHSAdmin.Tests
{
    /// <summary>What the tests share: a fresh settings folder, the user's clicks and what they show.</summary>
    internal static class TestEnvironment
    {
        /// <summary>
        /// Points the add-in's settings folder (application data, which Mono takes from
        /// XDG_CONFIG_HOME) at a new empty folder.
        /// </summary>
        public static string NewSettingsFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "whsadmin-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            return Properties.Resources.SettingsFolder;
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static ToolStrip ToolBar(MainTabUserControl tab)
        {
            return Field<ToolStrip>(tab, "tb");
        }

        /// <summary>The toolbar button with this caption (its text is "&amp;" and the caption).</summary>
        public static ToolStripButton Button(MainTabUserControl tab, string caption)
        {
            foreach (ToolStripItem item in ToolBar(tab).Items)
                if (item.Text == "&" + caption)
                    return (ToolStripButton)item;
            throw new KeyNotFoundException(caption);
        }

        /// <summary>Clicks a toolbar item the way the toolbar reports a click: ItemClicked.</summary>
        public static void Click(MainTabUserControl tab, ToolStripItem item)
        {
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(ToolBar(tab), new object[] { new ToolStripItemClickedEventArgs(item) });
        }

        /// <summary>Runs action and returns the form it opens (null for none), after closing it.</summary>
        public static Form FormOpenedBy(Action action, string typeName)
        {
            Form opened = null;
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType().Name == typeName)
                    {
                        timer.Stop();
                        opened = form;
                        form.Close();
                        return;
                    }
                }
            };
            timer.Start();
            action();
            for (int i = 0; i < 20 && opened == null; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            timer.Stop();
            return opened;
        }

        /// <summary>The text of the message box that action shows, which is closed.</summary>
        public static string MessageBoxTextOf(Action action)
        {
            Form box = FormOpenedBy(action, "MessageBoxForm");
            return box == null ? null : (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        /// <summary>
        /// Writes a shell link (.lnk, MS-SHLLINK) to a local path, with a description.
        /// </summary>
        public static void WriteShellLink(string file, string target, string description)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(0x4C);
            writer.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
            writer.Write(0x2 | 0x4 | 0x80);         // HasLinkInfo, HasName, IsUnicode
            writer.Write(new byte[76 - 24]);
            byte[] path = Encoding.Default.GetBytes(target + "\0");
            writer.Write(0x1C + 0x11 + path.Length + 1); // LinkInfoSize
            writer.Write(0x1C);                      // LinkInfoHeaderSize
            writer.Write(1);                         // VolumeIDAndLocalBasePath
            writer.Write(0x1C);                      // VolumeIDOffset
            writer.Write(0x1C + 0x11);               // LocalBasePathOffset
            writer.Write(0);                         // CommonNetworkRelativeLinkOffset
            writer.Write(0x1C + 0x11 + path.Length); // CommonPathSuffixOffset
            writer.Write(0x11);                      // VolumeID: size, drive type, serial, label offset, label
            writer.Write(3);
            writer.Write(0);
            writer.Write(0x10);
            writer.Write((byte)0);
            writer.Write(path);
            writer.Write((byte)0);
            writer.Write((short)description.Length);
            writer.Write(Encoding.Unicode.GetBytes(description));
            writer.Write(0);
            File.WriteAllBytes(file, stream.ToArray());
        }
    }

    /// <summary>The console's services as the add-in sees them: OpenSettings is recorded.</summary>
    internal class RecordingConsoleServices : IConsoleServices
    {
        public readonly List<Guid> OpenedSettings = new List<Guid>();

        public void OpenSettings(Guid settingsGuid)
        {
            this.OpenedSettings.Add(settingsGuid);
        }
    }
}
