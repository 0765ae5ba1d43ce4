// Stand-in for the console's shutdown dialog (Microsoft.HomeServer.Controls.ShutdownDialog); there is no server here, so it only asks and cancels.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.HomeServer.Controls
{
    /// <summary>
    /// A dialog over a grey screen. Its panel and grey form are shared by every instance (add-ins
    /// add buttons to the panel); each instance puts its own Cancel button on the panel while shown.
    /// </summary>
    public class ShutdownDialog : Form
    {
        private static Panel shtdwnPanel;
        private static Form greyForm;
        private QButton btnCancel;

        public ShutdownDialog()
        {
            if (shtdwnPanel == null)
            {
                shtdwnPanel = new Panel { Bounds = new Rectangle(0, 0, 400, 110) };
                shtdwnPanel.Controls.Add(new Label { Text = "Shut down the home server?", Bounds = new Rectangle(20, 20, 360, 40) });
            }
            if (greyForm == null || greyForm.IsDisposed)
            {
                greyForm = new Form
                {
                    FormBorderStyle = FormBorderStyle.None,
                    BackColor = Color.Gray,
                    Opacity = 0.5,
                    ShowInTaskbar = false,
                    StartPosition = FormStartPosition.Manual,
                    Bounds = Screen.PrimaryScreen.Bounds
                };
            }
            btnCancel = new QButton("Cancel");
            btnCancel.Bounds = new Rectangle(300, 70, 80, 25);
            btnCancel.Click += (sender, e) => this.Close();
            this.CancelButton = btnCancel;
            this.Text = "Shut down";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = shtdwnPanel.Size;
        }

        public new void Show()
        {
            greyForm.Show();
            shtdwnPanel.Controls.Add(btnCancel);
            this.Controls.Add(shtdwnPanel);
            base.Show(greyForm);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            shtdwnPanel.Controls.Remove(btnCancel);
            this.Controls.Remove(shtdwnPanel);
            greyForm.Hide();
            base.OnFormClosed(e);
        }
    }
}
