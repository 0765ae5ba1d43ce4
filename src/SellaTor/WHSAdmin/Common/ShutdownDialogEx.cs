/*
 * Adds a Log Off button to the Home Server shutdown dialog by reading the dialog's non-public
 * fields through reflection. The click handler closes the grey overlay, ends the current session,
 * closes the console main form and calls the WMI shutdown method, in that order.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.HomeServer.Controls;
using Microsoft.HomeServer.HomeServerConsole;
using SellaTor.WHSAdmin.Properties;
using SellaTor.WHSAddIns.Common;

namespace SellaTor.WHSAdmin.Common
{
	internal class ShutdownDialogEx
	{
		Form m_greyForm = null;
		IntPtr WTS_CURRENT_SERVER_HANDLE = IntPtr.Zero;
		const int WTS_CURRENT_SESSION = -1;

		[DllImport("wtsapi32.dll", SetLastError = true)]
		static extern bool WTSLogoffSession(IntPtr hServer, int SessionId, bool bWait);

		public ShutdownDialogEx()
		{
			this.InitEnhancedShutdownDialog();
		}

		private void InitEnhancedShutdownDialog()
		{
			ShutdownDialog sd = new ShutdownDialog();
			try
			{
				// shtdwnPanel and greyForm are read as static fields, so the button goes onto the
				// panel held by the type rather than only by this local instance. Any failed
				// lookup or cast lands in the catch and leaves the dialog unchanged.
				Panel shutdownPanel = (Panel)sd.GetType().GetField("shtdwnPanel", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.GetField).GetValue(sd);
				m_greyForm = (Form)sd.GetType().GetField("greyForm", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.GetField).GetValue(sd);
				QButton btnCancel = (QButton)sd.GetType().GetField("btnCancel", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField).GetValue(sd);

				QButton btnLogoff = new QButton(Resources.LogOff);
				btnLogoff.Top = btnCancel.Top;
				// Mirrors Cancel's left margin on the right side: a panel 400 wide with Cancel 80
				// wide at left 20 gives 300, so Log Off ends 20 from the right edge.
				btnLogoff.Left = shutdownPanel.Width - btnCancel.Width - btnCancel.Left;
				btnLogoff.Click += new EventHandler(btnLogoff_Click);

				shutdownPanel.Controls.Add(btnLogoff);
			}
			catch
			{
			}
		}

		void btnLogoff_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_greyForm != null) m_greyForm.Close();
				// Passing false for bWait returns without waiting for the log-off to finish.
				WTSLogoffSession(WTS_CURRENT_SERVER_HANDLE, WTS_CURRENT_SESSION, false);
				Form mainForm = this.FindMainConsoleForm();
				if (mainForm != null) mainForm.Close();
				WMIOperatingSystem.Instance.Win32Shutdown(4, 0);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Matches on the full type name string and returns the first match, or null if no such
		/// form is open.
		/// </summary>
		private Form FindMainConsoleForm() {
			Form f = null;
			foreach (Form form in Application.OpenForms) {
				if (form.GetType().FullName == "Microsoft.HomeServer.HomeServerConsole.MainForm") {
					f = form;
					break;
				}
			}
			return f;
		}
	}
}
