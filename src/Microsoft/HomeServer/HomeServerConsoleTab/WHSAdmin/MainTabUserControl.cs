/*
 * Builds a console tab whose toolbar holds back and forward buttons, the built-in command buttons
 * that the user settings make visible, a named separator, buttons for custom shell links and a
 * customize button. A toolbar click either shows the item's content in an embedded browser inside
 * pnlBackground or starts the item's executable as a process. All browsers except the shared URL
 * browser are thrown away whenever the toolbar is rebuilt, and m_activeBrowser drives the back and
 * forward buttons and the location label. The status strip shows the location, an uptime refreshed
 * every minute, a shutdown button and a minimize link. A background worker checks for updates once
 * a day and, if notifications are enabled, shows a banner the user can close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.HomeServer.Controls;
using Microsoft.HomeServer.Extensibility;
using System.Runtime.InteropServices;
using System.Drawing;

using static SellaTor.WHSAddIns.Common.CSIDL;
using SellaTor.WHSAddIns.Common;
using SellaTor.WHSAddIns.Controls;
using SellaTor.WHSAdmin.Common;

using Properties = SellaTor.WHSAdmin.Properties;
using Resources = SellaTor.WHSAdmin.Properties.Resources;

namespace Microsoft.HomeServer.HomeServerConsoleTab.WHSAdmin
{
	/// <summary>
	/// A settings-change event from ChangeNotifier rebuilds the whole toolbar, and that rebuild
	/// disposes the page browsers that are open.
	/// </summary>
	public class MainTabUserControl : UserControl
	{
		#region designer

		/// <summary>Required designer variable.</summary>
		private System.ComponentModel.IContainer components;

		private Microsoft.HomeServer.Controls.ConsoleToolBar tb;
		private System.Windows.Forms.Panel pnlBackground;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel slSpring;
		private System.Windows.Forms.ToolStripStatusLabel slUptime;
		private System.Windows.Forms.ToolStripStatusLabel slLocation;
		private System.Windows.Forms.ToolStripStatusLabel slMinimize;
		private System.ComponentModel.BackgroundWorker bwUpdateCheck;
		private System.Windows.Forms.Panel pnlUpdate;
		private System.Windows.Forms.TableLayoutPanel tblLayout;
		private System.Windows.Forms.Button btnUpdateClose;
		private HtmlLinkPanelExt lnkUpdate;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// The timers are created with components as their container, so they are disposed here
			// with it.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// ChangeNotifier.Instance keeps a reference to this handler, so without unsubscribing,
			// a disposed control would stay alive and keep rebuilding its toolbar on every
			// settings change.
			if (disposing)
				ChangeNotifier.Instance.Changed -= new EventHandler(this.SettingsChangeNotifier_SettingsChanged);
			base.Dispose(disposing);
		}

		/// <summary>
		/// tblLayout fills the space between the toolbar and the status strip: row 0 auto-sizes to
		/// the update banner and row 1 gives all remaining height to pnlBackground, where the
		/// browsers are added.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainTabUserControl));
			this.tb = new Microsoft.HomeServer.Controls.ConsoleToolBar();
			this.pnlBackground = new System.Windows.Forms.Panel();
			this.pnlUpdate = new System.Windows.Forms.Panel();
			this.btnUpdateClose = new System.Windows.Forms.Button();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.slLocation = new System.Windows.Forms.ToolStripStatusLabel();
			this.slSpring = new System.Windows.Forms.ToolStripStatusLabel();
			this.slUptime = new System.Windows.Forms.ToolStripStatusLabel();
			this.slMinimize = new System.Windows.Forms.ToolStripStatusLabel();
			this.bwUpdateCheck = new System.ComponentModel.BackgroundWorker();
			this.tblLayout = new System.Windows.Forms.TableLayoutPanel();
			this.lnkUpdate = new HtmlLinkPanelExt();
			this.pnlUpdate.SuspendLayout();
			this.statusStrip.SuspendLayout();
			this.tblLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// tb
			// 
			this.tb.AutoSize = false;
			this.tb.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tb.BackgroundImage")));
			this.tb.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.tb.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tb.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.tb.Location = new System.Drawing.Point(0, 0);
			this.tb.Name = "tb";
			this.tb.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.tb.Size = new System.Drawing.Size(982, 31);
			this.tb.TabIndex = 0;
			this.tb.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tb_ItemClicked);
			// 
			// pnlBackground
			// 
			this.pnlBackground.BackColor = System.Drawing.SystemColors.Window;
			this.pnlBackground.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlBackground.Location = new System.Drawing.Point(0, 21);
			this.pnlBackground.Margin = new System.Windows.Forms.Padding(0);
			this.pnlBackground.Name = "pnlBackground";
			this.pnlBackground.Size = new System.Drawing.Size(982, 487);
			this.pnlBackground.TabIndex = 1;
			// 
			// pnlUpdate
			// 
			this.pnlUpdate.BackColor = System.Drawing.SystemColors.Info;
			this.pnlUpdate.Controls.Add(this.btnUpdateClose);
			this.pnlUpdate.Controls.Add(this.lnkUpdate);
			this.pnlUpdate.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlUpdate.Location = new System.Drawing.Point(0, 0);
			this.pnlUpdate.Margin = new System.Windows.Forms.Padding(0);
			this.pnlUpdate.Name = "pnlUpdate";
			this.pnlUpdate.Size = new System.Drawing.Size(982, 21);
			this.pnlUpdate.TabIndex = 0;
			this.pnlUpdate.Visible = false;
			// 
			// btnUpdateClose
			// 
			this.btnUpdateClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.btnUpdateClose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnUpdateClose.BackColor = System.Drawing.Color.Transparent;
			this.btnUpdateClose.FlatAppearance.BorderSize = 0;
			this.btnUpdateClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.btnUpdateClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.btnUpdateClose.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnUpdateClose.Font = new System.Drawing.Font("Marlett", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
			this.btnUpdateClose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.btnUpdateClose.Location = new System.Drawing.Point(959, 1);
			this.btnUpdateClose.MaximumSize = new System.Drawing.Size(360, 21);
			this.btnUpdateClose.MinimumSize = new System.Drawing.Size(20, 19);
			this.btnUpdateClose.Name = "btnUpdateClose";
			this.btnUpdateClose.Size = new System.Drawing.Size(20, 19);
			this.btnUpdateClose.TabIndex = 1;
			this.btnUpdateClose.Text = "r";
			this.btnUpdateClose.UseVisualStyleBackColor = false;
			this.btnUpdateClose.Click += new System.EventHandler(this.btnUpdateClose_Click);
			// 
			// statusStrip
			// 
			this.statusStrip.AutoSize = false;
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.slLocation,
				this.slSpring,
				this.slUptime,
				this.slMinimize});
			this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.statusStrip.Location = new System.Drawing.Point(0, 539);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.statusStrip.ShowItemToolTips = true;
			this.statusStrip.Size = new System.Drawing.Size(982, 26);
			this.statusStrip.SizingGrip = false;
			this.statusStrip.TabIndex = 2;
			this.statusStrip.Text = "statusStrip";
			// 
			// slLocation
			// 
			this.slLocation.AutoSize = false;
			this.slLocation.AutoToolTip = true;
			this.slLocation.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.slLocation.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
			this.slLocation.Name = "slLocation";
			this.slLocation.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.slLocation.Size = new System.Drawing.Size(610, 21);
			this.slLocation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// slSpring
			// 
			this.slSpring.Name = "slSpring";
			this.slSpring.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.slSpring.Size = new System.Drawing.Size(0, 21);
			this.slSpring.Spring = true;
			// 
			// slUptime
			// 
			this.slUptime.AutoToolTip = true;
			this.slUptime.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.slUptime.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
			this.slUptime.Name = "slUptime";
			this.slUptime.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.slUptime.Size = new System.Drawing.Size(4, 21);
			// 
			// slMinimize
			// 
			this.slMinimize.IsLink = true;
			this.slMinimize.Name = "slMinimize";
			this.slMinimize.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.slMinimize.Size = new System.Drawing.Size(46, 21);
			this.slMinimize.Text = "Minimize";
			this.slMinimize.Click += new System.EventHandler(this.slMinimize_Click);
			// 
			// bwUpdateCheck
			// 
			this.bwUpdateCheck.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwUpdateCheck_DoWork);
			this.bwUpdateCheck.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwUpdateCheck_RunWorkerCompleted);
			// 
			// tblLayout
			// 
			this.tblLayout.ColumnCount = 1;
			this.tblLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblLayout.Controls.Add(this.pnlBackground, 0, 1);
			this.tblLayout.Controls.Add(this.pnlUpdate, 0, 0);
			this.tblLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tblLayout.Location = new System.Drawing.Point(0, 31);
			this.tblLayout.Margin = new System.Windows.Forms.Padding(0);
			this.tblLayout.Name = "tblLayout";
			this.tblLayout.RowCount = 2;
			this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblLayout.Size = new System.Drawing.Size(982, 508);
			this.tblLayout.TabIndex = 0;
			// 
			// lnkUpdate
			// 
			this.lnkUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lnkUpdate.Location = new System.Drawing.Point(3, -1);
			this.lnkUpdate.Margin = new System.Windows.Forms.Padding(0);
			this.lnkUpdate.Name = "lnkUpdate";
			this.lnkUpdate.Size = new System.Drawing.Size(946, 23);
			this.lnkUpdate.TabIndex = 2;
			this.lnkUpdate.Text = " ";
			this.lnkUpdate.Url = "";
			// 
			// MainTabUserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tblLayout);
			this.Controls.Add(this.tb);
			this.Controls.Add(this.statusStrip);
			this.Name = "MainTabUserControl";
			this.Size = new System.Drawing.Size(982, 565);
			this.pnlUpdate.ResumeLayout(false);
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.tblLayout.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region private fields

		///<summary>Cached boot up time of the OS.</summary>
		private Nullable<DateTime> m_LastBootUpTime;

		///<summary>Original height of the pnlUpdate panel.</summary>
		private int m_pnlUpdateOriginalHeight;

		///<summary>Power Off button instance.</summary>
		private System.Windows.Forms.ToolStripControlHost m_ShutDownButton;

		/// <summary>Shared WebBrowser control for all URLs.</summary>
		private WebBrowserExt m_URLBrowser;

		/// <summary>Shell browser for other user controls.</summary>
		private WebBrowserExt m_activeBrowser;

		/// <summary>WHSConsoleServices instance</summary>
		private IConsoleServices m_consoleServices;

		/// <summary>Timer refreshing the uptime display.</summary>
		private System.Windows.Forms.Timer m_tmrUptime;

		/// <summary>Timer triggering the update check.</summary>
		private System.Windows.Forms.Timer m_tmrUpdate;
		#endregion

		#region constructors

		/// <summary>
		/// Initializes a new instance of the MainTabUserControl class.
		/// </summary>
		public MainTabUserControl()
			: base()
		{
			// The designer code shown never creates components, so it is created here for the
			// timers to be added to.
			InitializeComponent();

			if (this.components == null)
				this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Initializes a new instance of the MainTabUserControl class.
		/// </summary>
		/// <param name="width">Width</param>
		/// <param name="height">Height</param>
		/// <param name="consoleServices">WHSConsoleServices instance</param>
		public MainTabUserControl(int width, int height, IConsoleServices consoleServices)
			: this()
		{
			this.Width = width;
			this.Height = height;
			m_consoleServices = consoleServices;

			// The designer height is saved and the banner collapsed to zero, so the auto-sized row
			// takes no space until an update is found.
			m_pnlUpdateOriginalHeight = this.pnlUpdate.Height;
			this.pnlUpdate.Height = 0;

			// Clicking the update link also runs the close handler, so the banner hides once the
			// user follows it.
			this.lnkUpdate.LinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.btnUpdateClose_Click);
			this.statusStrip.Renderer = new ToolStripProfessionalRendererExt();

			// Before the overflow menu opens, the custom buttons are rebuilt and the overflow
			// items are sized to one width.
			this.tb.OverflowButton.DropDownOpening += new EventHandler(this.OverflowButton_DropDownOpening);
			ChangeNotifier.Instance.Changed += new EventHandler(this.SettingsChangeNotifier_SettingsChanged);

			// Create Power Off button at right:
			this.m_ShutDownButton = global::SellaTor.WHSAddIns.Controls.Controls.CreateShutdownButton();
			this.m_ShutDownButton.Overflow = ToolStripItemOverflow.Never;
			this.m_ShutDownButton.Alignment = ToolStripItemAlignment.Right;
			this.m_ShutDownButton.Visible = true;

			// Removing slMinimize and adding it again puts it after the shutdown button in the
			// item order.
			this.statusStrip.Items.Remove(this.slMinimize);
			this.statusStrip.Items.AddRange(new ToolStripItem[] {
				this.m_ShutDownButton, this.slMinimize, });

			((QButton)this.m_ShutDownButton.Control.Controls[0]).Click += new EventHandler(this.ShutdownButton_Click);

			this.slMinimize.Text = Properties.Resources.Minimize;
			this.slMinimize.Alignment = ToolStripItemAlignment.Right;

			// The toolbar must exist before the timers start, because the navigation handlers look
			// up btnBack and btnForward by name.
			this.InitToolBarItems();

			//*** Begin of timer setup ***
			m_tmrUptime = new Timer(this.components);
			// 60000 ms is one minute, which matches the minute resolution of the uptime text.
			m_tmrUptime.Interval = 60000;
			m_tmrUptime.Tick += new EventHandler(this.tmrUptime_Tick);
			// Calling the handler directly fills the label now instead of after the first minute.
			this.tmrUptime_Tick(m_tmrUptime, EventArgs.Empty);
			m_tmrUptime.Enabled = true;	// Always check the time
			m_tmrUptime.Start();

			m_tmrUpdate = new Timer(this.components);
			// 86400000 ms = 24 × 60 × 60 × 1000, one day.
			m_tmrUpdate.Interval = 86400000; //check for updates once in a day
			m_tmrUpdate.Tick += new EventHandler(this.m_tmrUpdate_Tick);
			// Calling the handler directly runs a first check at construction.
			this.m_tmrUpdate_Tick(m_tmrUpdate, EventArgs.Empty);
			m_tmrUpdate.Enabled = true;
			m_tmrUpdate.Start();
			//*** End of timer setup ***

			//*** Needed in order to set correct language war Tooltip for Power Off-Button ***
			new ShutdownDialogEx();
		}
		#endregion

		private void m_tmrUpdate_Tick(object sender, EventArgs e)
		{
			// RunWorkerAsync throws if the worker is still running, so a tick that comes during a
			// slow check is skipped.
			if (!this.bwUpdateCheck.IsBusy) this.bwUpdateCheck.RunWorkerAsync();
		}

		private void SettingsChangeNotifier_SettingsChanged(object sender, EventArgs e)
		{
			this.InitToolBarItems();
		}

		/// <summary>
		/// Rebuilds the toolbar from scratch: back and forward buttons, the visible built-in items
		/// in settings order, the named separator, and then the custom items through
		/// RepopulateCustomToolBarItems, which depends on that separator.
		/// </summary>
		private void InitToolBarItems()
		{
			List<CommandItem> coll = new List<CommandItem>();
			UserSettings sets = Resources.ReadSettings();

			List<BuiltInCommandItemSetting> list = sets.BuiltInCommandItemSettings;
			foreach (BuiltInCommandItemSetting setting in list)
			{
				// Entries that are hidden, or whose ID BuiltInCommandItems does not know, are
				// skipped without error.
				if (setting.Visible &&
					BuiltInCommandItems.Instance.Contains(setting.ID))
				{
					coll.Add(BuiltInCommandItems.Instance[setting.ID]);
				}
			}

			this.tb.SuspendLayout();
			// Clearing removes the custom buttons too, so the items that held page browsers are
			// gone and their browsers are disposed next.
			this.tb.Items.Clear();

			this.DisposeBrowsers();

			ConsoleToolBarButtonExt btnBack = new ConsoleToolBarButtonExt();
			ConsoleToolBarButtonExt btnForward = new ConsoleToolBarButtonExt();

			// Back and Forward Buttons:
			btnBack.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnBack.Image = global::SellaTor.WHSAdmin.Properties.Resources.NavBack;
			btnBack.ImageTransparentColor = System.Drawing.Color.Magenta;
			btnBack.Name = "btnBack";
			// Both stay disabled until a browser reports that it has history.
			btnBack.Enabled = false;
			btnBack.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
			btnBack.Size = new System.Drawing.Size(40, 28);
			btnBack.Text = global::SellaTor.WHSAdmin.Properties.Resources.btnBackCaption;

			btnForward.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnForward.Image = global::SellaTor.WHSAdmin.Properties.Resources.NavForward;
			btnForward.ImageTransparentColor = System.Drawing.Color.Magenta;
			btnForward.Name = "btnForward";
			btnForward.Enabled = false;
			btnForward.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
			btnForward.Size = new System.Drawing.Size(40, 28);
			btnForward.Text = global::SellaTor.WHSAdmin.Properties.Resources.btnForwardCaption;

			this.tb.Items.AddRange(new ToolStripItem[] {
				btnBack, btnForward});

			// Built-In toolbar buttons from settings:
			ConsoleToolBarButtonExt tbtn;
			foreach (CommandItem builtInItem in coll)
			{
				tbtn = builtInItem.ToConsoleToolBarButton();
				// The Tag carries the CommandItem; tb_ItemClicked uses a non-null Tag to tell
				// command buttons from back, forward and customize.
				tbtn.Tag = builtInItem;

				tb.Items.Add(tbtn);
			}

			// Toolbar seperator:
			ToolStripSeparator seperator = new ToolStripSeparator();
			// The name marks the boundary that RepopulateCustomToolBarItems deletes back to; it is
			// lowercased because that loop compares lowercased names.
			seperator.Name = Resources.CustomSeperatorID.ToLower();

			this.tb.Items.Add(seperator);

			this.tb.ResumeLayout();
			this.tb.PerformLayout();

			// Custom toolbar buttons:
			this.RepopulateCustomToolBarItems();

			// After DisposeBrowsers the active browser is the shared URL browser, whose state is
			// shown again here.
			if (this.m_activeBrowser != null)
				this.WebBrowserExt_Navigated(this.m_activeBrowser, new WebBrowserNavigatedEventArgs(null));
		}

		/// <summary>
		/// Collects first and removes afterwards, because removing from pnlBackground.Controls
		/// while enumerating it would break the loop.
		/// </summary>
		private void DisposeBrowsers()
		{
			// Remove and dispose controls:
			List<WebBrowserExt> disposeList = new List<WebBrowserExt>();
			foreach (Control ctrl in this.pnlBackground.Controls)
			{
				WebBrowserExt browser = ctrl as WebBrowserExt;
				if (this.m_URLBrowser != null && browser == this.m_URLBrowser)
					browser = null;

				if (browser != null)
					disposeList.Add(browser);
			}

			foreach (WebBrowserExt browser in disposeList)
			{
				this.pnlBackground.Controls.Remove(browser);
				browser.Dispose();
			}
			disposeList.Clear();

			// m_activeBrowser may become null here if no URL link has been opened yet.
			this.m_activeBrowser = this.m_URLBrowser;
		}

		private void ShutdownButton_Click(object sender, EventArgs e)
		{
			ShutdownDialog dlg = new ShutdownDialog();
			dlg.Show();
		}
		#region custom buttons

		#region reload custom buttons

		private void RepopulateCustomToolBarItems()
		{
			this.tb.SuspendLayout();

			// Delete old custom buttons, keeping the items that hold a browser so that the
			// recreated buttons of the same links take it over:
			Dictionary<string, CommandItem> oldItems = new Dictionary<string, CommandItem>();
			CommandItem item;
			// Deletes items from the end until it reaches the named separator, so that separator
			// must exist. For example, [back, fwd, A, sep, C, D, unnamed sep, customize] loses
			// customize, the unnamed separator, D and C.
			while (this.tb.Items[this.tb.Items.Count - 1].Name.ToLower() != Resources.CustomSeperatorID.ToLower())
			{
				item = this.tb.Items[this.tb.Items.Count - 1].Tag as CommandItem;
				// Only items that hold a browser are remembered, keyed by their Executable.
				if (item != null && item.Browser != null)
					oldItems[item.Executable] = item;
				this.tb.Items.Remove(this.tb.Items[this.tb.Items.Count - 1]);
			}

			// Recreate custom buttons:
			CustomShellLinks items = new CustomShellLinks();
			ConsoleToolBarButtonExt tbtn;
			CommandItem oldItem;
			foreach (ShellLink link in items.EnumerateShellLinks())
			{
				item = new CommandItem(link.LnkFilepath, link);
				// The old browser is reused only when the key matches this link's path and the
				// kind is unchanged, so an open page survives the rebuild.
				if (oldItems.TryGetValue(link.LnkFilepath, out oldItem) && oldItem.Kind == item.Kind)
					item.Browser = oldItem.Browser;
				tbtn = item.ToConsoleToolBarButton();
				tbtn.Tag = item;
				tb.Items.Add(tbtn);
			}

			ConsoleToolBarButtonExt btnCustomize = new ConsoleToolBarButtonExt();
			btnCustomize.Name = "btnCustomize";
			btnCustomize.Text = Resources.btnCustomizeCaption + "…";

			this.tb.Items.AddRange(new ToolStripItem[] {
				new ToolStripSeparator(),
				btnCustomize});
			this.tb.ResumeLayout();
			this.tb.PerformLayout();

			// The overflow drop-down is laid out again so that it reflects the new item set.
			this.tb.OverflowButton.DropDown.PerformLayout();
		}
		#endregion

		private void OverflowButton_DropDownOpening(object sender, EventArgs e)
		{
			// Determine button width:
			RepopulateCustomToolBarItems();

			foreach (ToolStripItem obj in this.tb.Items)
			{
				obj.AutoSize = true;
			}
			this.tb.PerformLayout();

			// Only overflowed items are measured. For example, widths 80, 120 and 95 give 120 for
			// each of them. When no item overflows, the -1 is never assigned.
			int maxWdth = -1;
			foreach (ToolStripItem tsi in this.tb.Items)
				if (tsi.Placement == ToolStripItemPlacement.Overflow)
					maxWdth = Math.Max(maxWdth, tsi.Width);

			foreach (ToolStripItem tsi in this.tb.Items)
				if (tsi.Placement == ToolStripItemPlacement.Overflow)
				{
					tsi.BackColor = System.Drawing.Color.FromArgb(11, 27, 66);
					tsi.AutoSize = false;
					tsi.Width = maxWdth;
					tsi.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
				}
				else
				{
					tsi.BackColor = System.Drawing.Color.Transparent;
					tsi.AutoSize = true;
				}
		}

		#region toolbar item clicked
		private void tb_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			bool shiftKey = (Control.ModifierKeys & Keys.Shift) > 0;

			ConsoleToolBarButtonExt ctbe = e.ClickedItem as ConsoleToolBarButtonExt;
			if (ctbe != null && ctbe.Tag != null)
			{
				CommandItem item = (CommandItem)ctbe.Tag;
				// Shift makes URL and folder links fall through to the launch branch; a
				// Shift-click on a FolderLink without a CSIDL starts item.Executable as a process.
				if (item.csidl != CSIDLValues.CSIDL_UNDEFINED ||
					item.Kind == CommandItem.CommandItemKind.EmbeddedShellWindows ||
					(!shiftKey && (item.Kind == CommandItem.CommandItemKind.URLLink ||
					item.Kind == CommandItem.CommandItemKind.FolderLink)))
				{
					if (item.Kind == CommandItem.CommandItemKind.URLLink)
					{
						// Every URL link shares one browser, which is created lazily on the first
						// URL click.
						if (this.m_URLBrowser == null)
							this.m_URLBrowser = this.CreateNewBrowser();
						item.Browser = this.m_URLBrowser;
					}

					// Other kinds get their own browser, which stays on the item until the next
					// toolbar rebuild.
					if (item.Browser == null)
						item.Browser = this.CreateNewBrowser();

					// Set toogle button state:
					ConsoleToolBarButtonExt ctbe2;
					// Checks only the clicked button, so the toolbar acts like a group of radio
					// buttons.
					foreach (ToolStripItem toggleCandidate in this.tb.Items)
					{
						ctbe2 = toggleCandidate as ConsoleToolBarButtonExt;
						if (ctbe2 == null)
							continue;

						if (ctbe2 != e.ClickedItem)
							ctbe2.Checked = false;
						else
							ctbe2.Checked = true;
					}

					// Reset state of back and forward buttons:
					this.tb.Items["btnBack"].Enabled = false;
					this.tb.Items["btnForward"].Enabled = false;

					// Navigation:
					this.m_activeBrowser = item.Browser;
					this.m_activeBrowser.Visible = true;

					try
					{
						if (item.Kind == CommandItem.CommandItemKind.URLLink)
							this.m_activeBrowser.Navigate(item.URL);
						else if (item.Kind == CommandItem.CommandItemKind.FolderLink)
							this.m_activeBrowser.Navigate(item.Folder);
						else if (item.Kind == CommandItem.CommandItemKind.EmbeddedShellWindows)
							this.m_activeBrowser.Navigate(item.Executable);
						else
							this.m_activeBrowser.Navigate2CSIDL(item.csidl);
					}
					catch
					{
						// A failure is shown as a message only for browser version 8 or higher;
						// for older versions the exception propagates.
						if (this.m_activeBrowser.Version >= new Version(8, 0, 0, 0))
						{
							string text = String.Format(Properties.Resources.msgIE8Error, Resources.TabText);
							QMessageBox.Show(text, Resources.TabText, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						else
							throw;
					}

					// Wait a moment until loaded:
					int start = Math.Abs(Environment.TickCount);

					// Spins on the UI thread without pumping messages, capped at about 2000 ms.
					// Math.Abs keeps the difference positive after Environment.TickCount wraps to
					// negative values.
					while (this.m_activeBrowser.IsBusy &&
						Math.Abs(Math.Abs(Environment.TickCount) - start) < 2000)
					{
					}

					// Refreshes the location and the back and forward buttons now, without waiting
					// for the Navigated event.
					this.WebBrowserExt_Navigated(this.m_activeBrowser,
						new WebBrowserNavigatedEventArgs(null));
					// Fix display bug in overflow menu;
					// there is the bug most of the time,
					// sometimes it does not trigger it.
					this.m_activeBrowser.BringToFront();
				}
				else if (!String.IsNullOrEmpty(item.Executable))
				{
					try
					{
						Process proc = new Process();
						proc.StartInfo.FileName = item.Executable;
						proc.Start();
					}
					catch
					{
						// A failed launch shows a message instead of propagating the exception.
						string text = String.Format(Properties.Resources.msgCouldntLaunch, item.Executable);
						QMessageBox.Show(text, Resources.TabText, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			else
			{
				// Open settings? :
				if (e.ClickedItem == this.tb.Items["btnCustomize"])
				{
					// Items without a Tag are btnCustomize, btnBack or btnForward; customize opens
					// the settings page for the add-in's GUID.
					this.m_consoleServices.OpenSettings(new Guid(Resources.AddInGUID));
				}
				else if (this.m_activeBrowser != null)
				{
					// Back button? :
					if (e.ClickedItem == this.tb.Items["btnBack"])
					{
						// Back and forward act only when there is an active browser.
						this.m_activeBrowser.GoBack();
					}
					// Forward button? :
					else if (e.ClickedItem == this.tb.Items["btnForward"])
					{
						this.m_activeBrowser.GoForward();
					}
				}
			}
		}
		#endregion		
		#endregion

		#region shell window browsing
		/// <summary>
		/// Each browser is docked to fill pnlBackground, so several browsers stack there, and
		/// tb_ItemClicked brings the active one to the front.
		/// </summary>
		private WebBrowserExt CreateNewBrowser()
		{
			WebBrowserExt browser = new WebBrowserExt();

			browser.SuspendLayout();
			browser.Dock = System.Windows.Forms.DockStyle.Fill;
			browser.Location = new System.Drawing.Point(0, 31);
			this.pnlBackground.Controls.Add(browser);

			browser.PerformLayout();

			browser.CanGoBackChanged += new EventHandler(this.WebBrowserExt_CanGoBackChanged);
			browser.CanGoForwardChanged += new EventHandler(this.WebBrowserExt_CanGoForwardChanged);
			browser.Navigated += new WebBrowserNavigatedEventHandler(this.WebBrowserExt_Navigated);
			return browser;
		}

		/// <summary>
		/// The CanGo handlers are called directly so that the buttons stay correct even if the
		/// change events do not fire.
		/// </summary>
		private void WebBrowserExt_Navigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			// Fix status changed event...
			this.WebBrowserExt_CanGoForwardChanged(sender, e);
			this.WebBrowserExt_CanGoBackChanged(sender, e);

			// Determine location:
			string loc = String.Empty;
			try
			{
				Uri uri = ((WebBrowserExt)sender).Url;

				if (uri != null)
				{
					if (uri.IsFile)
					{
						// File URIs whose local path starts with "/::" are not shown; in that case
						// the folder title is used below.
						if (!uri.LocalPath.StartsWith("/::",
						StringComparison.InvariantCultureIgnoreCase))
							loc = uri.LocalPath;
					}
					else
						loc = uri.OriginalString;
				}

				if (String.IsNullOrEmpty(loc) && ((WebBrowserExt)sender).Folder != null)
					loc = ((WebBrowserExt)sender).Folder.Title;
			}
			catch
			{ }
			finally
			{
				// Runs even when the lookup throws, so the label is then cleared or shows whatever
				// was found before the failure.
				this.slLocation.Text = loc;
			}
		}

		private void WebBrowserExt_CanGoForwardChanged(object sender, EventArgs e)
		{
			((ConsoleToolBarButtonExt)this.tb.Items["btnForward"]).Enabled =
				((WebBrowserExt)sender).CanGoForward;
		}

		private void WebBrowserExt_CanGoBackChanged(object sender, EventArgs e)
		{
			((ConsoleToolBarButtonExt)this.tb.Items["btnBack"]).Enabled =
				((WebBrowserExt)sender).CanGoBack;
		}
		#endregion

		#region uptime
		private void tmrUptime_Tick(object sender, EventArgs e)
		{
			try
			{
				// A failed read leaves the value null, so the next tick tries again; once read,
				// the value is cached.
				if (!this.m_LastBootUpTime.HasValue)
					this.m_LastBootUpTime = WMIOperatingSystem.Instance.LastBootUpTime;

				if (this.m_LastBootUpTime.HasValue)
				{
					// For a boot 2 days, 3 hours and 5 minutes ago, the text is Uptime, then
					// "2"+Days, "3"+Hours, a space and "5"+Minutes. Days are omitted when ts.Days
					// is 0.
					TimeSpan ts = DateTime.Now.Subtract(this.m_LastBootUpTime.Value);
					string days = String.Empty;
					if (ts.Days != 0)
						days = ts.Days + Properties.Resources.Days;

					string hours = ts.Hours + Properties.Resources.Hours;
					string mins = ts.Minutes + Properties.Resources.Minutes;

					slUptime.Text = String.Format(
						Properties.Resources.Uptime + "{0}{1} {2}",
						days, hours, mins);
				}
			}
			catch
			{ }
		}

		private void slMinimize_Click(object sender, System.EventArgs e)
		{
			// Minimizes the whole form that contains this tab.
			this.FindForm().WindowState = System.Windows.Forms.FormWindowState.Minimized;
		}
		#endregion

		/// <summary>
		/// Runs on the worker thread; Result is set only when an update is available, and
		/// exceptions are swallowed so that Result stays null.
		/// </summary>
		private void bwUpdateCheck_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				UpdateCheck chk = new UpdateCheck();
				if (chk.CheckAvailability())
					e.Result = chk;
			}
			catch
			{ }
		}

		private void bwUpdateCheck_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Settings are read at completion, so turning off notifications suppresses a banner
			// even for a check that is already running.
			UserSettings settings = Resources.ReadSettings();
			if (!settings.UpdateNotification)
				return;

			UpdateCheck chk = e.Result as UpdateCheck;
			// A banner needs both a version and an info URL; otherwise nothing is shown.
			if (chk != null && chk.AvailableVersion != null && !String.IsNullOrEmpty(chk.InfoURL))
			{
				try
				{
					this.lnkUpdate.Text = String.Format(
							Properties.Resources.UpdateAvailable,
							chk.AvailableVersion.ToString(),
							Resources.TabText);
					this.lnkUpdate.Url = chk.InfoURL;
					this.pnlUpdate.Visible = true;
					// Restores the height that the constructor collapsed to zero.
					this.pnlUpdate.Height = this.m_pnlUpdateOriginalHeight;
				}
				catch
				{
				}
			}
		}

		private void btnUpdateClose_Click(object sender, EventArgs e)
		{
			// Only hides the banner; the next daily check shows it again if the update is still
			// available.
			this.pnlUpdate.Visible = false;
		}
	}
}
