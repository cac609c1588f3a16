using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Galtebex.ZenmeLia
{
    /// <summary>
    /// Drawing helpers for the styled controls.
    /// </summary>
    public class DrawStyleHelper
    {
        /// <summary>
        /// Fills r with a pill (round ends across the short side, along the orientation) in
        /// colour c, shaded darker away from a white gloss on the upper or left half.
        /// </summary>
        public static void DrawAquaPill(Graphics g, RectangleF r, Color c, Orientation orientation)
        {
            if (r.Width <= 0 || r.Height <= 0)
                return;
            float d = Math.Min(r.Width, r.Height);
            using (GraphicsPath path = new GraphicsPath())
            {
                if (orientation == Orientation.Vertical)
                {
                    path.AddArc(r.X, r.Y, d, d, 180, 180);
                    path.AddArc(r.X, r.Bottom - d, d, d, 0, 180);
                }
                else
                {
                    path.AddArc(r.Right - d, r.Y, d, d, 270, 180);
                    path.AddArc(r.X, r.Y, d, d, 90, 180);
                }
                path.CloseFigure();

                LinearGradientMode mode = orientation == Orientation.Vertical ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
                Color dark = ControlPaint.Dark(c);
                using (LinearGradientBrush b = new LinearGradientBrush(r, c, dark, mode))
                    g.FillPath(b, path);

                RectangleF gloss = orientation == Orientation.Vertical
                    ? new RectangleF(r.X + r.Width / 6, r.Y + d / 8, r.Width / 3, r.Height - d / 4)
                    : new RectangleF(r.X + d / 8, r.Y + r.Height / 6, r.Width - d / 4, r.Height / 3);
                using (SolidBrush b = new SolidBrush(Color.FromArgb(110, Color.White)))
                    g.FillEllipse(b, gloss);
                using (Pen p = new Pen(dark))
                    g.DrawPath(p, path);
            }
        }
    }
}
