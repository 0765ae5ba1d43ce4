// Stand-in for the console SDK's controls (Microsoft.HomeServer.Controls): toolbar, buttons, links, header line, message box and bubble.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.HomeServer.Controls
{
    /// <summary>The console's toolbar.</summary>
    public class ConsoleToolBar : ToolStrip
    {
        public ConsoleToolBar()
        {
            // As on Windows, a click in the overflow drop-down is the toolbar's ItemClicked (Mono
            // reports it to the drop-down only).
            this.OverflowButton.DropDown.ItemClicked += (sender, e) => this.OnItemClicked(e);
        }
    }

    /// <summary>A button of the console's toolbar.</summary>
    public class ConsoleToolBarButton : ToolStripButton
    {
        public ConsoleToolBarButton(string text)
            : base(text)
        {
        }
    }

    /// <summary>The images a QButton shows in each of its states.</summary>
    public class QButtonImgSet
    {
        public Image qButtonDisabled;
        public Image qButtonFocused;
        public Image qButtonHovered;
        public Image qButtonPressed;
        public Image qButtonResting;
    }

    /// <summary>A button that, given a QButtonImgSet, shows the image of its state instead of a frame.</summary>
    public class QButton : Button
    {
        private QButtonImgSet images;
        private bool hovered;
        private bool pressed;

        public QButton()
            : this(null, null)
        {
        }

        public QButton(string text)
            : this(text, null)
        {
        }

        public QButton(string text, QButtonImgSet images)
        {
            this.Text = text;
            this.images = images;
            if (images != null)
            {
                this.FlatStyle = FlatStyle.Flat;
                this.FlatAppearance.BorderSize = 0;
                this.FlatAppearance.MouseOverBackColor = Color.Transparent;
                this.FlatAppearance.MouseDownBackColor = Color.Transparent;
                this.BackColor = Color.Transparent;
                this.UpdateImage();
            }
        }

        private void UpdateImage()
        {
            if (images == null)
            {
                return;
            }
            this.Image = !Enabled ? images.qButtonDisabled : pressed ? images.qButtonPressed : hovered ? images.qButtonHovered
                : Focused ? images.qButtonFocused : images.qButtonResting;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hovered = true;
            UpdateImage();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hovered = false;
            UpdateImage();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed = true;
            UpdateImage();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            UpdateImage();
            base.OnMouseUp(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            UpdateImage();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            UpdateImage();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            UpdateImage();
            base.OnEnabledChanged(e);
        }
    }

    /// <summary>A link label whose links carry their URL as LinkData and open it when clicked.</summary>
    public class LocalBrowserLink : LinkLabel
    {
        public void AddLinkArea(int start, int length, string url)
        {
            this.Links.Add(start, length, url);
        }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            try
            {
                Process.Start((string)e.Link.LinkData);
            }
            catch
            {
            }
        }
    }

    /// <summary>A small picture (Controls[0]) and a LocalBrowserLink (Controls[1]) that shows text linked to url.</summary>
    public class HtmlLinkPanel : Panel
    {
        public HtmlLinkPanel(string text, string url)
        {
            LocalBrowserLink link = new LocalBrowserLink();
            link.AutoSize = true;
            link.Location = new Point(20, 4);
            link.Text = text;
            link.Links.Clear();
            link.AddLinkArea(0, text.Length, url);
            this.Controls.Add(new PictureBox { Bounds = new Rectangle(0, 3, 16, 16) });
            this.Controls.Add(link);
        }
    }

    /// <summary>A header text over a thin line.</summary>
    public class LineBox : Panel
    {
        public Label Header = new Label();

        public LineBox()
        {
            this.Header.Dock = DockStyle.Fill;
            this.Header.TextAlign = ContentAlignment.MiddleLeft;
            this.Controls.Add(this.Header);
            this.Controls.Add(new Panel { Dock = DockStyle.Bottom, Height = 1, BackColor = SystemColors.ControlDark });
        }
    }

    /// <summary>The console's message box.</summary>
    public static class QMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }

    /// <summary>A balloon tip pointing at a control.</summary>
    public class MessageBubble
    {
        private ToolTip tip = new ToolTip { IsBalloon = true };
        private Control control;

        public void Show(Control control, ToolTipIcon icon, string title, string text, int x, int y)
        {
            this.control = control;
            tip.ToolTipIcon = icon;
            tip.ToolTipTitle = title;
            tip.Show(text, control, x, y);
        }

        public void Hide()
        {
            if (control != null)
            {
                tip.Hide(control);
            }
        }
    }
}
