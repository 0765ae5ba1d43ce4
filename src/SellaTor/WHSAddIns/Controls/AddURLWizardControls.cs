/*
 * Small Windows Forms subclasses that adapt Home Server console controls for the designer and for
 * the add-URL wizard. The drop-down button takes its colours and size from resources in the
 * ConsoleToolBarButton assembly and swaps its text colour on hover. The image button, link panel
 * and line box each keep extra state (a disabled image, a URL carried across text changes, header
 * text) and push it into the base control's own members.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using Shell32;
using System.Management;

namespace SellaTor.WHSAddIns.Controls
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.MenuStrip | ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.ContextMenuStrip)]
    class ConsoleToolBarButtonExt : Microsoft.HomeServer.Controls.ConsoleToolBarButton
    {
        public ConsoleToolBarButtonExt()
            : this(string.Empty)
        {
        }
        public ConsoleToolBarButtonExt(string text)
            : base(text)
        {
        }
    }
    class ConsoleDropDownButton : ToolStripDropDownButton
    {
        private Color darkColor;
        private Color lightColor;
        public ConsoleDropDownButton()
            : this(string.Empty)
        {
        }
        public ConsoleDropDownButton(string text)
        {
            // The colours must be read before InitializeComponent, which assigns lightColor to
            // ForeColor; in the other order ForeColor would get the default empty colour.
            lightColor = System.Drawing.Color.FromArgb(Microsoft.WindowsServerSolutions.Common.ResourceDictionary.HexResource("ToolBarButtonLightColor", typeof(Microsoft.HomeServer.Controls.ConsoleToolBarButton).Assembly));
            darkColor = System.Drawing.Color.FromArgb(Microsoft.WindowsServerSolutions.Common.ResourceDictionary.HexResource("ToolBarButtonDarkColor", typeof(Microsoft.HomeServer.Controls.ConsoleToolBarButton).Assembly));

            InitializeComponent();

            // A null text skips the tooltip but is still assigned to Text below.
            if (text != null)
                this.ToolTipText = Microsoft.HomeServer.MiscUtils.StripMnemonicChar(text);

            this.Text = text;

            // Hovering shows darkColor, and leaving restores lightColor, the resting colour set in
            // InitializeComponent.
            this.MouseEnter += ConsoleToolBarButton_MouseEnter;
            this.MouseLeave += ConsoleToolBarButton_MouseLeave;
        }

        void ConsoleToolBarButton_MouseEnter(object sender, EventArgs e)
        {
            this.ForeColor = darkColor;
        }
        void ConsoleToolBarButton_MouseLeave(object sender, EventArgs e)
        {
            this.ForeColor = lightColor;
        }

        /// <summary>
        /// Width, height and the equal left and right padding all come from integer resources, so
        /// this button's size follows those resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.ForeColor = lightColor;

            this.Size = new System.Drawing.Size(Microsoft.WindowsServerSolutions.Common.ResourceDictionary.IntResource("BarButtonWidth", typeof(Microsoft.HomeServer.Controls.ConsoleToolBarButton).Assembly), Microsoft.WindowsServerSolutions.Common.ResourceDictionary.IntResource("BarButtonHeight", typeof(Microsoft.HomeServer.Controls.ConsoleToolBarButton).Assembly));
            int xMargin =  Microsoft.WindowsServerSolutions.Common.ResourceDictionary.IntResource("BarHorizontalMargin", typeof(Microsoft.HomeServer.Controls.ConsoleToolBarButton).Assembly);
            this.Padding = new System.Windows.Forms.Padding(xMargin, 0, xMargin, 0);
        }
    }

    class QButtonExt : Microsoft.HomeServer.Controls.QButton
    {
        private System.Drawing.Image _imageNormal { get; set; }
        private System.Drawing.Image _imageDisabled { get; set; }

        public Image ImageDisabled
        {
            get
            {
                return _imageDisabled;
            }
            set
            {
                _imageDisabled = value;
                // Repainting lets OnPaint pick up the new disabled image.
                Invalidate();
            }
        }

        public Image Image
        {
            get { return _imageNormal;  }
            set {
                _imageNormal = value;
                // Setting base.Image as well shows the new image without waiting for OnPaint to
                // run.
                base.Image = value; 
            }
        }
        /// <summary>
        /// The image is chosen again on every paint from Enabled; without a disabled image, the
        /// normal one is shown in both states.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            if (Enabled)
            {
                base.Image = _imageNormal;
            }
            else
            {
                base.Image = ImageDisabled ?? _imageNormal;
            }
            base.OnPaint(pevent);
        }
    }

    class HtmlLinkPanelExt : Microsoft.HomeServer.Controls.HtmlLinkPanel
    {
        private Microsoft.HomeServer.Controls.LocalBrowserLink m_linkLabel;

        public HtmlLinkPanelExt() : this(" ", " ")
        {
        }

        public HtmlLinkPanelExt(string text, string url) : base(text, url)
        {
            this.Height = 23;
            // Relies on the base constructor having put the link label at index 1 of Controls; any
            // other control there makes this cast throw.
            this.m_linkLabel = (Microsoft.HomeServer.Controls.LocalBrowserLink)this.Controls[1];
            // Links made by the base constructor are dropped, so the panel starts with no URL
            // until Url is set.
            this.LinkLabel.Links.Clear();
        }

        [Browsable(false)]
        public Microsoft.HomeServer.Controls.LocalBrowserLink LinkLabel
        {
            get { return this.m_linkLabel; }
        }

        [Browsable(true)]
        public override string Text
        {
            get
            {
                return this.LinkLabel.Text;
            }
            set
            {
                // The URL lives in the first link's data, which the clear below removes, so it is
                // saved first and reapplied over the new text: text "Home" with a link becomes
                // "Start" with the same URL over characters 0 to 5.
                string oldUrl = GetLink();
                this.LinkLabel.Links.Clear();
                this.LinkLabel.Text = value == null ? string.Empty : value;
                SetLink(oldUrl);
            }
        }
        [Category("Appearance")]
        [SettingsBindable(true)]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [Localizable(true)]
        public string Url { get { return GetLink(); } set { SetLink(value); } }


        private string GetLink()
        {
            string url = null;
            // Returns an empty string, never null, when there is no link or its data is null.
            LinkLabel.LinkCollection links = this.LinkLabel.Links;
            if (links != null && links.Count > 0)
            {
                if (links[0].LinkData != null)
                {
                    url = links[0].LinkData.ToString();
                }
            }
            return url == null ? string.Empty : url;
        }

        private void SetLink(string url)
        {
            this.LinkLabel.Links.Clear();
            // The link always spans the whole text; with empty text or an empty URL the label is
            // left with no link.
            if (this.LinkLabel.Text.Length > 0 && !string.IsNullOrEmpty(url))
                this.LinkLabel.AddLinkArea(0, this.LinkLabel.Text.Length, url);
        }

    }

    class LineBoxExt : Microsoft.HomeServer.Controls.LineBox
    {
        public LineBoxExt()
            : base()
        {
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Bindable(true), Localizable(true)]
        public override string Text
        {
            get
            {
                return Header.Text;
            }
            set
            {
                // Null is stored as an empty string.
                this.Header.Text = value == null ? string.Empty : value;
            }
        }
    }
}
