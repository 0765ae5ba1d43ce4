// Stand-in for the console SDK's wizard frame (Microsoft.HomeServer.Controls): Wizard, WizardPage, its field controls and CommonSettings.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.HomeServer.Controls
{
    /// <summary>A dialog that shows one page at a time; the pages are created from their types by Run.</summary>
    public class Wizard : Form
    {
        private Type[] pageTypes;

        /// <summary>While true, the wizard can't be closed by its title bar.</summary>
        public bool PreventClose { get; set; }

        public bool TaskCompleted { get; set; }

        public Icon WizardIcon
        {
            get { return this.Icon; }
            set { this.Icon = value; }
        }

        protected void Init()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        public void SetTypes(Type[] pageTypes)
        {
            this.pageTypes = pageTypes;
        }

        /// <summary>Creates every page as (wizard, subject, parameter), shows the first and runs the dialog.</summary>
        public DialogResult Run()
        {
            foreach (Type type in pageTypes)
            {
                this.Controls.Add((Control)Activator.CreateInstance(type, new object[] { this, null, null }));
            }
            SetCurrentPanel(pageTypes[0]);
            return ShowDialog();
        }

        /// <summary>Shows the page of that type, hides the others and lets the page start its work.</summary>
        public void SetCurrentPanel(Type pageType)
        {
            WizardPage current = null;
            foreach (Control page in this.Controls)
            {
                page.Visible = page.GetType() == pageType;
                if (page.GetType() == pageType)
                {
                    current = (WizardPage)page;
                }
            }
            current.StartRealWork();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (PreventClose)
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }
    }

    /// <summary>
    /// A wizard page: a title over a line, the content panel, and a bottom bar with the step label
    /// and Back, Next and Cancel. Pages set the texts, call Init, then fill the content.
    /// </summary>
    public class WizardPage : UserControl
    {
        protected Button wizardControlButtonCancel;
        protected Button wizardControlButtonBack;
        protected Label wizardControlBarLabel;

        public Wizard ParentWizard { get; set; }
        public object CurrentSubject { get; set; }
        public object CurrentParameter1 { get; set; }
        public string TitleText { get; set; }
        public int TitleHeight { get; set; }
        public int HorizMargins { get; set; }
        public string OkButtonName { get; set; }
        public string BackButtonName { get; set; }
        public string CancelButtonName { get; set; }
        public string LeftBottomLabel { get; set; }
        public bool IsAtError { get; set; }
        public Button OkButton { get; private set; }

        public bool OkButtonEnabled
        {
            get { return OkButton.Enabled; }
            set { OkButton.Enabled = value; }
        }

        public bool BackButtonEnabled
        {
            get { return wizardControlButtonBack.Enabled; }
            set { wizardControlButtonBack.Enabled = value; }
        }

        public bool CancelButtonEnabled
        {
            get { return wizardControlButtonCancel.Enabled; }
            set { wizardControlButtonCancel.Enabled = value; }
        }

        public bool OkButtonVisible
        {
            get { return OkButton.Visible; }
            set { OkButton.Visible = value; }
        }

        public bool BackButtonVisible
        {
            get { return wizardControlButtonBack.Visible; }
            set { wizardControlButtonBack.Visible = value; }
        }

        public void Init()
        {
            this.Size = ParentWizard.ClientSize;
            this.Dock = DockStyle.Fill;
            this.Padding = new Padding(HorizMargins, 10, HorizMargins, 0);

            LineBox title = new LineBox { Dock = DockStyle.Top, Height = TitleHeight + 1 };
            title.Header.Text = TitleText;
            title.Header.Font = new Font(this.Font, FontStyle.Bold);
            this.Controls.Add(title);

            Panel bar = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            this.Controls.Add(bar);
            wizardControlBarLabel = new Label { Text = LeftBottomLabel, AutoSize = true, Location = new Point(0, 13) };
            bar.Controls.Add(wizardControlBarLabel);
            wizardControlButtonBack = AddBarButton(bar, BackButtonName, 3);
            OkButton = AddBarButton(bar, OkButtonName, 2);
            wizardControlButtonCancel = AddBarButton(bar, CancelButtonName, 1);
            wizardControlButtonCancel.DialogResult = DialogResult.Cancel;
        }

        private static Button AddBarButton(Panel bar, string text, int placeFromRight)
        {
            Button button = new Button { Text = text, Size = new Size(80, 25), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            button.Location = new Point(bar.Width - placeFromRight * 86 + 6, 8);
            bar.Controls.Add(button);
            return button;
        }

        public void OkButtonhook(EventHandler handler)
        {
            OkButton.Click += handler;
        }

        public void BackButtonhook(EventHandler handler)
        {
            wizardControlButtonBack.Click += handler;
        }

        /// <summary>Adds c to p at top and moves top down by height.</summary>
        public static void PlaceControlOnPanel(Control c, Panel p, ref int top, int height)
        {
            c.Top = top;
            p.Controls.Add(c);
            top += height;
        }

        public static void PlaceSpacing(ref int top, int spacing)
        {
            top += spacing;
        }

        /// <summary>Fills the page between the title and the bottom bar with the panel.</summary>
        public void PlaceControlIntoWizardPage(Panel panel)
        {
            panel.Dock = DockStyle.Fill;
            this.Controls.Add(panel);
            panel.BringToFront();
        }

        /// <summary>Called each time the page is shown.</summary>
        public virtual void StartRealWork()
        {
        }
    }

    public class WizardPageTextBox : TextBox
    {
        public WizardPageTextBox(string text)
        {
            this.Text = text;
        }
    }

    public class WizardPageFieldLabel : Label
    {
        public WizardPageFieldLabel()
        {
        }

        public WizardPageFieldLabel(string text)
        {
            this.Text = text;
        }
    }

    /// <summary>The icon of a page's state (information, success, failure).</summary>
    public class WizardPageStatePictureBox : PictureBox
    {
        public WizardPageStatePictureBox()
        {
            this.Size = new Size(24, 24);
            this.SizeMode = PictureBoxSizeMode.CenterImage;
        }
    }

    /// <summary>The console's standard wizard sizes, button texts and state images.</summary>
    public static class CommonSettings
    {
        public const int BigWizardStdWidth = 520;
        public const int BigWizardStdHeight = 420;
        public const string WizardStandardButtonNameFinish = "&Finish";
        public const string WizardStandardButtonNameBack = "< &Back";
        public const string WizardStandardButtonNameCancel = "Cancel";
        public const string WizardStandardButtonNameDone = "&Done";
        public const string WizardStandardButtonNameDoneAlphaOnly = "Done";
        public static readonly Image InformationImage24x24 = new Bitmap(24, 24);
        public static readonly Image TaskSuccess16 = new Bitmap(16, 16);
        public static readonly Image TaskFailure16 = new Bitmap(16, 16);

        public static string WizardDialogStepXofY(int x, int y)
        {
            return string.Format("Step {0} of {1}", x, y);
        }
    }
}
