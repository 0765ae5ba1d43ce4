/*
 * Second page of the add-URL wizard. When its work starts, it saves the wizard's URLLink to
 * TargetFile through IPersistFile and then reports the result. Every button starts disabled, and
 * StartRealWork calls OnNext directly. OnNext either turns Cancel into an enabled Done button and
 * marks the task complete, or shows the failure text and enables Back so the user can return to
 * page 1. While the page is visible, the wizard is kept from closing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SellaTor.WHSAdmin;
using Microsoft.HomeServer.Controls;
using SellaTor.WHSAddIns.Common;
using SellaTor.WHSAdmin.Wizards;


namespace SellaTor.WHSAdmin.Wizards
{
    internal class AddURLWizardPage2 : WizardPage
    {
        private WizardPageFieldLabel m_lblSuccess;
        private WizardPageFieldLabel m_lblFinish;
        private WizardPageStatePictureBox m_successIcon;

        private AddURLWizard m_wizard;

        /// <summary>
        /// Stays false until a save succeeds; once true, StartRealWork does nothing more and OnNext
        /// shows the success state.
        /// </summary>
        private bool URLLinkCreated
        {
            get;
            set;
        }

        #region CTOR

        public AddURLWizardPage2(Wizard parentWizard, object currentSubject, object currentParameter)
        {
            if (parentWizard == null)
            {
                throw new ArgumentNullException("parentWizard");
            }
            ParentWizard = parentWizard;
            m_wizard = parentWizard as AddURLWizard;
            if (m_wizard == null)
            {
                throw new ArgumentNullException("parentWizard");
            }
            CurrentSubject = currentSubject;
            CurrentParameter1 = currentParameter;

            this.TitleText = SellaTor.WHSAdmin.Properties.Resources.wiz_p2_Title;
            this.TitleHeight = 20; //+1 for LineBox
            this.HorizMargins = 40; //from the border to actual panel, for both left/and right ;
            this.OkButtonName = CommonSettings.WizardStandardButtonNameFinish;
            this.CancelButtonName = CommonSettings.WizardStandardButtonNameCancel;
            this.BackButtonName = CommonSettings.WizardStandardButtonNameBack;
            this.LeftBottomLabel = CommonSettings.WizardDialogStepXofY(2, 2);
            this.Name = this.GetType().Name;
            this.VisibleChanged += new EventHandler(AddURLWizardPage2_VisibleChanged);

            Init();
            
            //buttons
            CancelButtonEnabled = false;
            BackButtonEnabled = false;
            BackButtonVisible = true;
            OkButtonEnabled = false;
            OkButtonhook(new EventHandler(OnNext));
            BackButtonhook(new EventHandler(OnBack));

            //add controls to the panel
            int paneltop, elementHeight;
            Panel regionPanel = new Panel();
            
            paneltop = 20;
            // The panel is added before its controls, and the label widths below are read from
            // regionPanel.Width after this call.
            PlaceControlIntoWizardPage(regionPanel);
            
            elementHeight = 20;
            m_successIcon = new WizardPageStatePictureBox();
            m_successIcon.Visible = false;
            // A height of 0 leaves paneltop unchanged, so the "creating" label sits on the icon's
            // row, to its right.
            WizardPage.PlaceControlOnPanel(m_successIcon, regionPanel, ref paneltop, 0);
            Microsoft.HomeServer.Controls.WizardPageFieldLabel lbl = new Microsoft.HomeServer.Controls.WizardPageFieldLabel(SellaTor.WHSAdmin.Properties.Resources.wiz_p2_Creating);
            lbl.Height = elementHeight;
            lbl.Left = this.m_successIcon.Left + this.m_successIcon.Width;
            lbl.Width = regionPanel.Width - lbl.Left;
            WizardPage.PlaceControlOnPanel(lbl, regionPanel, ref paneltop, elementHeight);

            m_lblSuccess = new Microsoft.HomeServer.Controls.WizardPageFieldLabel();
            m_lblSuccess.Size = new Size(regionPanel.Width, 3 * elementHeight);
            // Leaves one empty row before each result label; the success label takes three rows,
            // 60 pixels when elementHeight is 20.
            paneltop += elementHeight;
            WizardPage.PlaceControlOnPanel(m_lblSuccess, regionPanel, ref paneltop, 3 * elementHeight);

            m_lblFinish = new Microsoft.HomeServer.Controls.WizardPageFieldLabel();
            m_lblFinish.Size = new Size(m_lblSuccess.Width, elementHeight);
            paneltop += elementHeight;
            WizardPage.PlaceControlOnPanel(m_lblFinish, regionPanel, ref paneltop, elementHeight);

        }
        #endregion

        void AddURLWizardPage2_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                this.Focus();
                //hold wizard open and prevent closure  if user clicks 'x' in titlebar
                this.ParentWizard.PreventClose = true;
            }
            else
            {
                //allow wizard to close
                this.ParentWizard.PreventClose = false;
            }

            // Each show or hide hides the icon and both result labels again; only StartRealWork
            // and OnNext make them visible.
            if (m_successIcon != null)
            {
                this.m_successIcon.Visible = false;
            }
            if (m_lblSuccess != null)
            {
                this.m_lblSuccess.Visible = false;
            }
            if (m_lblFinish != null)
            {
                this.m_lblFinish.Visible = false;
            }
        }


        private void OnNext(object obj, EventArgs e)
        {
            // Called from StartRealWork once the save has been tried; it is also hooked to OK,
            // which this page keeps disabled.
            if (URLLinkCreated)
            {
                this.CancelButtonName = CommonSettings.WizardStandardButtonNameDone;
                this.wizardControlButtonCancel.Text = CommonSettings.WizardStandardButtonNameDone;
                // Done closes the wizard with an OK result, and making it the form's AcceptButton
                // lets Enter do the same.
                this.wizardControlButtonCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.BackButtonVisible = false;
                this.OkButtonVisible = false;
                this.CancelButtonEnabled = true;
                this.wizardControlButtonCancel.Focus();
                this.m_lblSuccess.Text = String.Format(SellaTor.WHSAdmin.Properties.Resources.wiz_p2_Success, SellaTor.WHSAdmin.Properties.Resources.TabText);
                this.m_lblSuccess.Visible = true;
                this.m_lblFinish.Text = string.Format(SellaTor.WHSAdmin.Properties.Resources.wiz_p2_Finish, CommonSettings.WizardStandardButtonNameDoneAlphaOnly);
                this.m_lblFinish.Visible = true;
                ((Form)this.ParentWizard).AcceptButton = this.wizardControlButtonCancel;
                this.wizardControlBarLabel.Text = this.wizardControlBarLabel.Name = CommonSettings.WizardDialogStepXofY(2, 2);
                this.ParentWizard.PreventClose = false;
                this.ParentWizard.TaskCompleted = true;

            }
            else
            {
                // On failure the failure text goes into the success label and the Back button is
                // offered.
                ShowBack();
            }

        }
        private void OnBack(object obj, EventArgs e)
        {
            // Back leads to page 1 so the URL or name can be changed; URLLinkCreated is still
            // false, so if this page's work runs again, the save is tried again.
            this.ParentWizard.SetCurrentPanel(typeof(AddURLWizardPage1));
        }
        private void ShowBack()
        {
            this.BackButtonName = CommonSettings.WizardStandardButtonNameBack;
            this.BackButtonVisible = true;
            this.BackButtonEnabled = true;
            this.CancelButtonEnabled = true;
            this.m_lblSuccess.Text = SellaTor.WHSAdmin.Properties.Resources.wiz_p2_Failure;
            this.m_lblSuccess.Visible = true;
            this.wizardControlButtonBack.Focus();
            ((Form)this.ParentWizard).AcceptButton = this.wizardControlButtonBack;
            this.ParentWizard.PreventClose = false;
        }

        #region StartRealWork

        private delegate void InvokeDelegate();
        
        public override void StartRealWork()
        {
            if (!this.URLLinkCreated)
            {
                try
                {
                    ((System.Runtime.InteropServices.ComTypes.IPersistFile)m_wizard.URLLink).Save(m_wizard.TargetFile.FullName, false);
                    // Reached only when Save returns without throwing; passing false writes the
                    // file without making it the object's current file.
                    this.URLLinkCreated = true;
                }
                catch { }
                // Save exceptions are swallowed above and show up only as the failure icon and
                // failure text.
                this.m_successIcon.Image = URLLinkCreated ? CommonSettings.TaskSuccess16 : CommonSettings.TaskFailure16;
                this.m_successIcon.Visible = true;
                this.OnNext(null, EventArgs.Empty);
            }
        }

        #endregion StartRealWork
    }
}
