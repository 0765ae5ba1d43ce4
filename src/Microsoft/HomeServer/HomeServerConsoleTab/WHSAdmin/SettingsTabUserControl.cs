using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Microsoft.HomeServer.Extensibility;
using SellaTor.WHSAddIns.Common;
using SellaTor.WHSAddIns.Controls;
using SellaTor.WHSAdmin.Common;
using SellaTor.WHSAdmin.Wizards;

using Resources = SellaTor.WHSAdmin.Properties.Resources;

namespace Microsoft.HomeServer.HomeServerConsoleTab.WHSAdmin
{
	/// <summary>
	/// The add-in's page in the console's settings: which built-in commands show, the Add URL
	/// wizard for custom commands, and update notification.
	/// </summary>
	public class SettingsTabUserControl : UserControl
	{
		#region designer

		private LineBoxExt lbBuiltInCommands;
		private System.Windows.Forms.CheckedListBox clbBuiltInCommands;
		private LineBoxExt lbCustomCommands;
		private QButtonExt btnAddURL;
		private LineBoxExt lbUpdates;
		private System.Windows.Forms.CheckBox chkUpdateNotification;

		private void InitializeComponent()
		{
			this.lbBuiltInCommands = new LineBoxExt();
			this.clbBuiltInCommands = new System.Windows.Forms.CheckedListBox();
			this.lbCustomCommands = new LineBoxExt();
			this.btnAddURL = new QButtonExt();
			this.lbUpdates = new LineBoxExt();
			this.chkUpdateNotification = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lbBuiltInCommands
			// 
			this.lbBuiltInCommands.Location = new System.Drawing.Point(10, 10);
			this.lbBuiltInCommands.Name = "lbBuiltInCommands";
			this.lbBuiltInCommands.Size = new System.Drawing.Size(400, 20);
			this.lbBuiltInCommands.Text = Resources.set_BuiltInCommands;
			// 
			// clbBuiltInCommands
			// 
			this.clbBuiltInCommands.CheckOnClick = true;
			this.clbBuiltInCommands.Location = new System.Drawing.Point(20, 35);
			this.clbBuiltInCommands.Name = "clbBuiltInCommands";
			this.clbBuiltInCommands.Size = new System.Drawing.Size(380, 214);
			this.clbBuiltInCommands.TabIndex = 0;
			// 
			// lbCustomCommands
			// 
			this.lbCustomCommands.Location = new System.Drawing.Point(10, 260);
			this.lbCustomCommands.Name = "lbCustomCommands";
			this.lbCustomCommands.Size = new System.Drawing.Size(400, 20);
			this.lbCustomCommands.Text = Resources.set_CustomCommands;
			// 
			// btnAddURL
			// 
			this.btnAddURL.Location = new System.Drawing.Point(20, 285);
			this.btnAddURL.Name = "btnAddURL";
			this.btnAddURL.Size = new System.Drawing.Size(120, 25);
			this.btnAddURL.TabIndex = 1;
			this.btnAddURL.Text = Resources.set_AddURL;
			this.btnAddURL.Click += new System.EventHandler(this.btnAddURL_Click);
			// 
			// lbUpdates
			// 
			this.lbUpdates.Location = new System.Drawing.Point(10, 320);
			this.lbUpdates.Name = "lbUpdates";
			this.lbUpdates.Size = new System.Drawing.Size(400, 20);
			this.lbUpdates.Text = Resources.set_Updates;
			// 
			// chkUpdateNotification
			// 
			this.chkUpdateNotification.AutoSize = true;
			this.chkUpdateNotification.Location = new System.Drawing.Point(20, 345);
			this.chkUpdateNotification.Name = "chkUpdateNotification";
			this.chkUpdateNotification.TabIndex = 2;
			this.chkUpdateNotification.Text = Resources.set_UpdateNotification;
			// 
			// SettingsTabUserControl
			// 
			this.Controls.Add(this.lbBuiltInCommands);
			this.Controls.Add(this.clbBuiltInCommands);
			this.Controls.Add(this.lbCustomCommands);
			this.Controls.Add(this.btnAddURL);
			this.Controls.Add(this.lbUpdates);
			this.Controls.Add(this.chkUpdateNotification);
			this.Name = "SettingsTabUserControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>The settings that Prepare read, which Commit writes back.</summary>
		private UserSettings m_settings;

		/// <summary>The setting of each line of clbBuiltInCommands, in the same order.</summary>
		private List<BuiltInCommandItemSetting> m_itemSettings = new List<BuiltInCommandItemSetting>();

		public SettingsTabUserControl(int width, int height, IConsoleServices consoleServices)
		{
			InitializeComponent();
			this.Width = width;
			this.Height = height;
		}

		/// <summary>
		/// Fills the page from the saved settings: the built-in commands in their order, checked
		/// where visible.
		/// </summary>
		public void Prepare()
		{
			this.m_settings = Resources.ReadSettings();
			this.m_itemSettings.Clear();
			this.clbBuiltInCommands.Items.Clear();
			foreach (BuiltInCommandItemSetting setting in this.m_settings.BuiltInCommandItemSettings)
			{
				if (BuiltInCommandItems.Instance.Contains(setting.ID))
				{
					this.m_itemSettings.Add(setting);
					this.clbBuiltInCommands.Items.Add(BuiltInCommandItems.Instance[setting.ID].Caption, setting.Visible);
				}
			}
			this.chkUpdateNotification.Checked = this.m_settings.UpdateNotification;
		}

		/// <summary>
		/// Writes the page into the settings, saves them and lets the main tab rebuild its toolbar.
		/// </summary>
		public bool Commit()
		{
			for (int i = 0; i < this.m_itemSettings.Count; i++)
				this.m_itemSettings[i].Visible = this.clbBuiltInCommands.GetItemChecked(i);
			this.m_settings.UpdateNotification = this.chkUpdateNotification.Checked;
			Resources.SaveSettings(this.m_settings);
			ChangeNotifier.Instance.Notify();
			return true;
		}

		private void btnAddURL_Click(object sender, EventArgs e)
		{
			new CustomShellLinks();
			using (AddURLWizard wizard = new AddURLWizard())
			{
				wizard.TargetDirectory = new DirectoryInfo(CustomShellLinks.Folder);
				// A new .url in the folder becomes a toolbar button once the toolbar is rebuilt.
				if (wizard.Run() == DialogResult.OK)
					ChangeNotifier.Instance.Notify();
			}
		}
	}
}
