/*
 * Builds the shutdown button for a tool strip. A QButton is given five state images loaded from
 * the manifest resources of ShutdownDialog's assembly and placed in a transparent Panel. That
 * Panel is wrapped in a ToolStripControlHost, which is returned. The button's size comes from
 * invariant-culture resource strings.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Microsoft.HomeServer.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace SellaTor.WHSAddIns.Controls
{
    internal static class Controls
    {
        public static ToolStripControlHost/*!*/ CreateShutdownButton()
        {
            ToolStripControlHost host = new ToolStripControlHost(new Panel());

            var assembly = typeof(ShutdownDialog).Assembly;

            var imgSet = new Microsoft.HomeServer.Controls.QButtonImgSet();
            imgSet.qButtonDisabled = new Bitmap(assembly.GetManifestResourceStream("shutdown_turnoff_disabled.png"));
            imgSet.qButtonFocused = new Bitmap(assembly.GetManifestResourceStream("shutdown_turnoff_focused.png"));
            imgSet.qButtonHovered = new Bitmap(assembly.GetManifestResourceStream("shutdown_turnoff_hovered.png"));
            imgSet.qButtonPressed = new Bitmap(assembly.GetManifestResourceStream("shutdown_turnoff_pressed.png"));
            imgSet.qButtonResting = new Bitmap(assembly.GetManifestResourceStream("shutdown_turnoff_resting.png"));
            var button = new QButton(null, imgSet);

            ResourceManager rm = new ResourceManager(assembly.GetName().Name + ".Properties.MyResources", assembly);

            ResourceSet rs = rm.GetResourceSet(CultureInfo.InvariantCulture, true, true);
            Int32 xcoord = 0;
            Int32 ycoord = 0;
            // Convert.ToInt32 returns 0 for a null string, so a missing resource entry gives a
            // zero-sized button rather than an exception.
            Int32 height = Convert.ToInt32(rs.GetString("ShtdwnDlgBtnHeight"));
            Int32 width = Convert.ToInt32(rs.GetString("ShtdwnDlgBtnWidth"));

            Panel pnl = (Panel)host.Control;
            button.SetBounds(xcoord + 5, ycoord, width, height);
            pnl.BackColor = Color.Transparent;
            pnl.AutoSize = false;
            // The panel is 10 pixels wider than the button, which sits at x = 5, leaving 5 pixels
            // on each side; for a width of 30 the panel is 40 wide and the button spans 5 to 35.
            pnl.SetBounds(xcoord, ycoord, width + 10, height);
            pnl.Margin = new Padding(0);
            pnl.Controls.Add(button);
            host.AutoSize = false;
            pnl.PerformLayout();

            return host;
        }
    }
}
