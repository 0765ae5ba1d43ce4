/*
 * First page of the two-step wizard that creates an Internet shortcut. It collects a URL and a
 * shortcut name and checks each as it is typed. The OK button, captioned Finish, is enabled only
 * when both pass. Each text box sets its own flag and then calls EnableNext, which combines the
 * two. On OK, the page writes the URL into the wizard's URLLink and the target .url file into
 * TargetFile, both shared with the second page, and then switches to that page, which does the
 * saving.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SellaTor.WHSAdmin;
using Microsoft.HomeServer.Controls;
using System.IO;
using SellaTor.WHSAddIns.Common;
using SellaTor.WHSAdmin.Wizards;
using Microsoft.WindowsServerSolutions.Common;


namespace SellaTor.WHSAdmin.Wizards
{
    //this is wizard page 1 of 2 in the add url wizard
    internal class AddURLWizardPage1 : WizardPage
    {
        private WizardPageTextBox txURL;
        private WizardPageTextBox txFileName;

        private HtmlLinkPanel htmlLnk;

        /// <summary>
        /// The parent cast to its concrete type, which gives access to the shared URLLink,
        /// TargetDirectory and TargetFile.
        /// </summary>
        private AddURLWizard m_wizard;

        /// <summary>
        /// Created on the first name error and reused afterwards; null until then.
        /// </summary>
        private MessageBubble m_bbFileName;
        private bool IsURLOK
        {
            get;
            set;
        }
        private bool IsFileNameOK
        {
            get;
            set;
        }

        #region CTOR

        public AddURLWizardPage1(Wizard parentWizard, object currentSubject, object currentParameter)
        {
            if (parentWizard == null)
            {
                throw new ArgumentNullException("parentWizard");
            }
            ParentWizard = parentWizard;
            m_wizard = parentWizard as AddURLWizard;
            // A parent that is not an AddURLWizard is rejected with the same exception as a null
            // one.
            if (m_wizard == null)
            {
                throw new ArgumentNullException("parentWizard");
            }
            CurrentSubject = currentSubject;
            CurrentParameter1 = currentParameter;

            this.TitleText = String.Format(SellaTor.WHSAdmin.Properties.Resources.wiz_p1_Title, SellaTor.WHSAdmin.Properties.Resources.TabText);
            this.TitleHeight = 20; //+1 for LineBox
            this.HorizMargins = 40; //from the border to actual panel, for both left/and right ;
            this.OkButtonName = CommonSettings.WizardStandardButtonNameFinish;
            this.BackButtonName = CommonSettings.WizardStandardButtonNameBack;
            this.CancelButtonName = CommonSettings.WizardStandardButtonNameCancel;
            this.LeftBottomLabel = CommonSettings.WizardDialogStepXofY(1, 2);
            this.Name = this.GetType().Name;

            Init();

            //buttons
            OkButtonEnabled = false;
            BackButtonEnabled = false;
            // Although the button is captioned Finish, OnNext only moves on to page 2.
            OkButtonhook(new EventHandler(OnNext));
            VisibleChanged += OnVisibleChanged;

            IsURLOK = false;
            IsFileNameOK = false;
            m_bbFileName = null;

            //add controls to the panel
            int paneltop;
            Panel regionPanel = new Panel();

            // paneltop is the running vertical position: each PlaceControlOnPanel call puts a
            // control there and moves the position down by the given height.
            paneltop = 20;

            WizardPageFieldLabel urllbl = new WizardPageFieldLabel(SellaTor.WHSAdmin.Properties.Resources.wiz_p1_URLLabel);
            urllbl.Left = 0;
            urllbl.Width = 410; //width probahbel = 2*PageInamter - Borders
            urllbl.Height = 20;
            WizardPage.PlaceControlOnPanel(urllbl, regionPanel, ref paneltop, urllbl.Height);

            txURL = new WizardPageTextBox(string.Empty);
            txURL.AutoCompleteSource = AutoCompleteSource.HistoryList;
            txURL.AutoCompleteMode = AutoCompleteMode.Suggest;
            txURL.Name = "URLTextBox";
            txURL.Height = urllbl.Height;
            txURL.Width = 410;
            txURL.Left = urllbl.Left;
            // The typed URL is capped at 2048 characters and the name below at 260.
            txURL.MaxLength = 2048;
            txURL.TextChanged += new System.EventHandler(txURL_TextChanged);
            WizardPage.PlaceControlOnPanel(txURL, regionPanel, ref paneltop, txURL.Height);

            // The preview link stays disabled until the URL box holds an absolute URL.
            htmlLnk = new HtmlLinkPanel(SellaTor.WHSAdmin.Properties.Resources.wiz_p1_URLPreview, string.Empty);
            //Height = 23, the min distance beteen the links
            htmlLnk.Enabled = false;
            htmlLnk.Name = "htmlLink";
            htmlLnk.Height = 23;
            WizardPage.PlaceControlOnPanel(htmlLnk, regionPanel, ref paneltop, htmlLnk.Height);

            WizardPage.PlaceSpacing(ref paneltop, 10);
            WizardPageFieldLabel lnknamelbl = new WizardPageFieldLabel(SellaTor.WHSAdmin.Properties.Resources.wiz_p1_ShortcutLabel);
            lnknamelbl.Left = urllbl.Left;
            lnknamelbl.Width = 410; //width probahbel = 2*PageInamter - Borders
            lnknamelbl.Height = 20;
            WizardPage.PlaceControlOnPanel(lnknamelbl, regionPanel, ref paneltop, lnknamelbl.Height);
            txFileName = new WizardPageTextBox(string.Empty);
            txFileName.Name = "LinknameTextBox";
            txFileName.Height = lnknamelbl.Height;
            txFileName.Width = 410;
            txFileName.Left = lnknamelbl.Left;
            txFileName.MaxLength = 260;
            txFileName.TextChanged += new System.EventHandler(txFileName_TextChanged);
            WizardPage.PlaceControlOnPanel(txFileName, regionPanel, ref paneltop, lnknamelbl.Height);

            //section with info icon and text
            WizardPage.PlaceSpacing(ref paneltop, 40);
            Microsoft.HomeServer.Controls.WizardPageStatePictureBox infobox = new WizardPageStatePictureBox();
            infobox.Image = CommonSettings.InformationImage24x24;
            infobox.Left = 0;
            WizardPage.PlaceControlOnPanel(infobox, regionPanel, ref paneltop, infobox.Height);
            // Placing the icon moved paneltop down by its height, so stepping back lines up the
            // hint's top with the icon's.
            paneltop -= infobox.Height; // start label at the same height as the icon;
            //need to have extern label, because using aoutosize for Wizardpage.LabelText turns off LineWrap
            System.Windows.Forms.Label hintlbl = new Label();
            hintlbl.Text = SellaTor.WHSAdmin.Properties.Resources.wiz_p1_Hint;
            hintlbl.AutoSize = true;
            hintlbl.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // The hint wraps within the row width minus the icon and a 10-pixel gap, and is capped
            // at four times the label's default height.
            hintlbl.MaximumSize = new Size(410 - infobox.Width - 10, 4 * hintlbl.Height);
            hintlbl.Left = infobox.Left + infobox.Width + 10;
            WizardPage.PlaceControlOnPanel(hintlbl, regionPanel, ref paneltop, hintlbl.Height);
            


            PlaceControlIntoWizardPage(regionPanel);

        }

        #endregion

        private void EnableNext()
        {
            // The enabled state is written only when it changes.
            bool IsOK = OkButtonEnabled;
            if (IsURLOK && IsFileNameOK)
            {
                if (!IsOK) OkButtonEnabled = true;
            }
            else
            {
                if(IsOK)OkButtonEnabled = false;
            }
        }

        private void txURL_TextChanged(object sender, EventArgs e)
        {
            Uri result = null;
            Uri.TryCreate(txURL.Text, UriKind.Absolute, out result);
            IsURLOK = result != null;
            htmlLnk.Enabled = IsURLOK;
            if(IsURLOK)
            {
                // The preview panel's link label sits at index 1 of its Controls; the whole
                // preview text becomes one link to the URL exactly as typed, untrimmed.
                LocalBrowserLink ll = (LocalBrowserLink)htmlLnk.Controls[1];
                ll.Links.Clear();
                ll.AddLinkArea(0, ll.Text.Length, result.OriginalString);
            }
            EnableNext();
        }

        private void txFileName_TextChanged(object sender, EventArgs e)
        {
            // The bubble from the previous keystroke is hidden first, so a corrected name shows no
            // stale error.
            if (m_bbFileName != null)
            {
                m_bbFileName.Hide();
            }
            IsFileNameOK = true;
            string inputName = txFileName.Text.Trim();
            // Input that is only whitespace counts as empty and disables Next without a bubble.
            if (inputName.Length == 0)
            {
                IsFileNameOK = false;
            }
            else if (inputName.IndexOfAny("\\/:*?\"<>|".ToCharArray()) >= 0)
            {
                // Characters that Windows file names cannot contain bring up the bubble, so "a/b"
                // is refused.
                m_bbFileName = m_bbFileName ?? new MessageBubble();
                m_bbFileName.Show(txFileName, System.Windows.Forms.ToolTipIcon.None, string.Empty, SellaTor.WHSAdmin.Properties.Resources.wiz_p1_InvalidCharacter, 0, 0);
                IsFileNameOK = false;
            }
            else if (GetSaveFile().Exists)
            {
                // A name whose .url file already exists in the target folder keeps Next disabled.
                m_bbFileName = m_bbFileName ?? new MessageBubble();
                m_bbFileName.Show(txFileName, System.Windows.Forms.ToolTipIcon.None, string.Empty, SellaTor.WHSAdmin.Properties.Resources.wiz_p1_NameExists, 0, 0);
                IsFileNameOK = false;
            }
            EnableNext();
        }

        private FileInfo GetSaveFile()
        {
            // Builds the path TargetDirectory\<trimmed name>.url, so "  News " gives News.url in
            // that folder; it is used both for the existence check and as the final target.
            return new FileInfo(Path.Combine(m_wizard.TargetDirectory.FullName, txFileName.Text.Trim() + ".url"));
        }

        private void OnNext(object obj, EventArgs e)
        {
            if (m_bbFileName != null)
            {
                m_bbFileName.Hide();
            }
            try
            {
                // SetUrl gets the trimmed text and is asked to guess a missing protocol. Any
                // exception from it or from the page switch leaves the user on this page with no
                // message.
                m_wizard.URLLink.SetUrl(txURL.Text.Trim(), IURL_SETURL_FLAGS.IURL_SETURL_FL_GUESS_PROTOCOL);
                // TargetFile must be set before switching, because page 2 saves to it when its
                // work starts.
                m_wizard.TargetFile = GetSaveFile();

                ParentWizard.SetCurrentPanel(typeof(AddURLWizardPage2));
            }
            catch
            {
            }
        }

        private void OnVisibleChanged(object obj, EventArgs e)
        {
            // Focusing OK when the page is shown with valid input lets Enter move on at once.
            if (this.Visible && this.OkButtonEnabled)
            {
                this.OkButton.Focus();
            }
        }

        #region StartRealWork

        public override void StartRealWork()
        {
            // Returning from an error disables OK and clears the error flag before the base work
            // runs.
            if (this.IsAtError)
            {
                this.OkButtonEnabled = false;
                this.IsAtError = false;
            }

            base.StartRealWork();
        }
        #endregion StartRealWork
    }
}
