/*
 * Two-page wizard that holds an internet shortcut and its target location. Callers must set an
 * existing TargetDirectory before calling Run.
 */
using System;
using System.IO;
using Microsoft.HomeServer.Controls;
using System.Windows.Forms;
using SellaTor.WHSAdmin.Common;
using SellaTor.WHSAdmin.Wizards;
using SellaTor.WHSAdmin.Properties;
using SellaTor.WHSAddIns.Common;
using Microsoft.HomeServer.HomeServerConsole;

namespace SellaTor.WHSAdmin.Wizards {
	internal class AddURLWizard : Wizard {
		public AddURLWizard() {
			this.Text = Resources.wiz_Title;
			this.Width = (int)CommonSettings.BigWizardStdWidth;
			this.Height = (int)CommonSettings.BigWizardStdHeight;
			this.WizardIcon = Resources.AddURLWizardIcon;
			// Init runs after the title, size and icon are set, and before the page types are
			// registered.
			base.Init();

			this.URLLink = new InternetShortcutClass();
			this.SetTypes(new Type[] { typeof(AddURLWizardPage1), typeof(AddURLWizardPage2) });
		}

		public InternetShortcut URLLink { get; set; }
		public DirectoryInfo TargetDirectory { get; set; }
		public FileInfo TargetFile { get; set; }

		public DialogResult Run() {
			// A null directory throws NullReferenceException and a missing one throws
			// InvalidOperationException, both before base.Run is reached.
			if (TargetDirectory == null) throw new NullReferenceException();
			if (!TargetDirectory.Exists) throw new InvalidOperationException();
			return base.Run();
		}
	}
}
