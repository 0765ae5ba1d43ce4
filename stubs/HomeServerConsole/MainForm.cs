// Stand-in for the Windows Home Server Console's main window (HomeServerConsole.exe): it does the host's part
// and no more: loads the tab add-ins beside it, shows their tabs and opens their settings pages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.HomeServer.Extensibility;

namespace Microsoft.HomeServer.HomeServerConsole
{
    public class MainForm : Form, IConsoleServices
    {
        private readonly TabControl tabs = new TabControl();
        private readonly List<Type> settingsTypes = new List<Type>();

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            // As the .NET Framework does on Windows, an add-in's unhandled error is shown and the console goes on.
            Application.ThreadException += (sender, e) => MessageBox.Show(e.Exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            Application.Run(new MainForm());
        }

        public MainForm()
        {
            this.Text = "Windows Home Server Console";
            this.ClientSize = new Size(990, 600);
            this.tabs.Dock = DockStyle.Fill;
            this.tabs.ImageList = new ImageList();
            this.Controls.Add(this.tabs);

            // Like the console, every HomeServerConsoleTab.*.dll beside it is an add-in.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "HomeServerConsoleTab.*.dll"))
            {
                foreach (Type type in Assembly.LoadFrom(file).GetExportedTypes())
                {
                    if (typeof(ISettingsExtender).IsAssignableFrom(type))
                        this.settingsTypes.Add(type);
                    else if (typeof(IConsoleTab).IsAssignableFrom(type))
                        this.AddTab((IConsoleTab)this.CreateExtender(type));
                }
            }
        }

        private ITabExtender CreateExtender(Type type)
        {
            Size size = this.tabs.DisplayRectangle.Size;
            return (ITabExtender)Activator.CreateInstance(type, size.Width, size.Height, (IConsoleServices)this);
        }

        private void AddTab(IConsoleTab tab)
        {
            Control control = tab.TabControl;
            this.tabs.ImageList.Images.Add(tab.TabImage);
            TabPage page = new TabPage(tab.TabText);
            page.ImageIndex = this.tabs.ImageList.Images.Count - 1;
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            this.tabs.TabPages.Add(page);
            tab.Prepare();
        }

        /// <summary>
        /// The settings dialog: a page for every settings extender, the one with settingsGuid
        /// selected; OK commits every page.
        /// </summary>
        public void OpenSettings(Guid settingsGuid)
        {
            using (Form dialog = new Form())
            {
                TabControl pages = new TabControl();
                pages.Dock = DockStyle.Fill;
                List<ISettingsExtender> extenders = new List<ISettingsExtender>();
                foreach (Type type in this.settingsTypes)
                {
                    ISettingsExtender extender = (ISettingsExtender)this.CreateExtender(type);
                    TabPage page = new TabPage(extender.TabText);
                    extender.TabControl.Dock = DockStyle.Fill;
                    page.Controls.Add(extender.TabControl);
                    pages.TabPages.Add(page);
                    extender.Prepare();
                    extenders.Add(extender);
                    if (extender.SettingsGuid == settingsGuid)
                        pages.SelectedTab = page;
                }

                Button ok = new Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                Button cancel = new Button();
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.Dock = DockStyle.Bottom;
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.Height = 34;
                buttons.Controls.AddRange(new Control[] { cancel, ok });

                dialog.Text = "Settings";
                dialog.ClientSize = new Size(640, 480);
                dialog.Controls.Add(pages);
                dialog.Controls.Add(buttons);
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    foreach (ISettingsExtender extender in extenders)
                        extender.Commit();
                }
            }
        }
    }
}
