/*
 * A Button subclass that paints its whole face itself. It draws a vertical AliceBlue-to-SteelBlue
 * gradient with a navy border, then the Image centred and moved by an offset, and then the text
 * centred on top. The shape and style properties only store their value and repaint, because
 * OnPaint never reads them. Base painting is not called.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Galtebex.ZenmeLia
{
    /// <summary>
    /// Shapes and colour styles of MyXPButton.
    /// </summary>
    public class emunType
    {
        /// <summary>
        /// Each enum has one member, the default the button starts with.
        /// </summary>
        public enum BtnShape { Rectangle }
        public enum XPStyle { Blue }
    }

    /// <summary>
    /// A button painted in the blue XP style: a light-to-blue gradient face with a dark blue
    /// border, the image centred and moved by AdjustImageLocation, and the text centred.
    /// </summary>
    public class MyXPButton : Button
    {
        private Point adjustImageLocation = new Point(0, 0);
        private emunType.BtnShape btnShape = emunType.BtnShape.Rectangle;
        private emunType.XPStyle btnStyle = emunType.XPStyle.Blue;

        public Point AdjustImageLocation
        {
            get { return adjustImageLocation; }
            set { adjustImageLocation = value; Invalidate(); }
        }

        public emunType.BtnShape BtnShape
        {
            get { return btnShape; }
            set { btnShape = value; Invalidate(); }
        }

        public emunType.XPStyle BtnStyle
        {
            get { return btnStyle; }
            set { btnStyle = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // One less than the size so the border's right and bottom lines fall inside the
            // control; a zero-sized button paints nothing.
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            if (r.Width <= 0 || r.Height <= 0)
                return;
            using (LinearGradientBrush b = new LinearGradientBrush(r, Color.AliceBlue, Color.SteelBlue, LinearGradientMode.Vertical))
                pe.Graphics.FillRectangle(b, r);
            pe.Graphics.DrawRectangle(Pens.Navy, r);

            if (Image != null)
            {
                // Centred, then offset: a 16x16 image on a 75x23 button with offset (-20, 0) lands
                // at x = 59/2 - 20 = 9 and y = 7/2 = 3.
                int x = (Width - Image.Width) / 2 + adjustImageLocation.X;
                int y = (Height - Image.Height) / 2 + adjustImageLocation.Y;
                pe.Graphics.DrawImage(Image, x, y, Image.Width, Image.Height);
            }
            // Drawn last, so the text lies over the image, centred in the border rectangle.
            TextRenderer.DrawText(pe.Graphics, Text, Font, r, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
