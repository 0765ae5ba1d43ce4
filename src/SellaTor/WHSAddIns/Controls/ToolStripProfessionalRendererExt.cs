using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace SellaTor.WHSAddIns.Controls
{
    /// <summary>
    /// Inherited Renderer based on ToolstripProfessionalRenderer
    /// </summary>
    internal class ToolStripProfessionalRendererExt : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Renders the text for a item.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.ToolStripItemTextRenderEventArgs"></see> that contains the event data.</param>
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // Only labels get PathEllipsis, so long label text is shortened in the middle while
            // other items keep the default trimming.
            if (e.Item is ToolStripLabel)
            {
                e.TextFormat |= TextFormatFlags.PathEllipsis;
            }

            base.OnRenderItemText(e);
        }

        // *** HACK: Use the ForeColor for arrows, if the item is not disabled ***
        /// <summary>
        /// Raises the RenderArrow event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.ToolStripArrowRenderEventArgs"></see> that contains the event data.</param>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "ToolStripItem")]
        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // Disabled items keep the renderer's default arrow color, so they still look greyed
            // out.
            if (e.Item.Enabled)
            {
                // The arrow takes the item's ForeColor, so arrows follow custom text colors
                // instead of the color-table default.
                e.ArrowColor = e.Item.ForeColor;
            }
            base.OnRenderArrow(e);
        }

        /// <summary>
        /// Raises the RenderDropDownButtonBackground event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.ToolStripItemRenderEventArgs"></see> that contains the event data.</param>
        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // Unpressed buttons fall back to the base drawing; only the pressed state is painted
            // here.
            if (!e.Item.Pressed)
            {
                base.OnRenderDropDownButtonBackground(e);
                return;
            }
            Graphics g = e.Graphics;
            ToolStripItem item = e.Item;
            // Bounds are in item-local coordinates, starting at the origin with the item's size.
            Rectangle bounds = new Rectangle(Point.Empty, item.Size);
            // A zero width or height would make LinearGradientBrush throw, so the fill is skipped
            // and only the border is drawn.
            if ((bounds.Width != 0) && (bounds.Height != 0))
            {
                if (!ColorTable.UseSystemColors)
                {
                    using (Brush brush = new LinearGradientBrush(bounds, ColorTable.ButtonPressedGradientBegin, ColorTable.ButtonPressedGradientEnd, LinearGradientMode.Vertical))
                    {
                        g.FillRectangle(brush, bounds);
                    }
                }
                else
                {
                    using (Brush brush = new SolidBrush(ColorTable.ButtonPressedHighlight))
                    {
                        g.FillRectangle(brush, bounds);
                    }
                }
            }
            using (Pen pen = new Pen(ColorTable.ButtonPressedBorder))
            {
                // Width and height are reduced by 1 because DrawRectangle covers one pixel beyond
                // the given size; a 20x10 item gets a border from (0,0) to (19,9).
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }
    }
}
