/*
 * Draws a beacon on the map as a circle with a bold "B" centred in it. The circle is filled when
 * the site is enabled and only outlined when it is disabled. The beacon is built enabled, visible
 * and movable, 5 pixels larger each way than the base site size, with status BEACON. It also
 * supplies an eight-point outline around its circle and stores its own frequency.
 */
using System.Drawing;

namespace Galtebex.ControlPointLibrary
{
    public class BeaconSite : Site
    {
        double frequency;

        public BeaconSite()
            : base()
        {
            Enabled = true;
            visible = true;
            IsMovable = true;

            // Grows the inherited default size by 5 pixels in width and height, so a beacon is
            // drawn larger than a plain site.
            size = new Size(size.Width + 5, size.Height + 5);

            Status = SiteStatus.BEACON;
        }

        public override void PaintSite(System.Drawing.Graphics graphics, System.Drawing.Point pLoc)
        {
            if (visible)
            {

                // Centres the bounding box on pLoc by moving the top-left corner back by half the
                // size in each direction.
                Rectangle tRect = new Rectangle(pLoc - new Size(size.Width / 2, size.Height / 2), size);
                Brush tBrush;
                Pen tPen;

                /* Paint the icon */
                if (enabled)
                {
                    tBrush = new SolidBrush(color);
                    graphics.FillEllipse(tBrush, tRect);
                    tBrush.Dispose();
                }
                else
                {
                    tPen = new Pen(color, 2);
                    graphics.DrawEllipse(tPen, tRect);
                    tPen.Dispose();
                }

                // Highlight the icon
                Pen selectionPen;
                Font tFont;
                SizeF tSize;
                // The selection ring is 1 pixel smaller on each side and shifted 1 pixel up and
                // left. Its colour is the RGB complement of the site colour: each channel is
                // bit-inverted and masked to 8 bits, so R 0x30 becomes 0xCF.
                if (selected)
                {
                    tRect.Inflate(-1, -1);
                    tRect.Offset(-1, -1);
                    selectionPen = new Pen(Color.FromArgb(~color.R & 0xff, ~color.G & 0xff, 
                        ~color.B & 0xff), 2);
                    graphics.DrawEllipse(selectionPen, tRect);
                    selectionPen.Dispose();
                }

                /* Paint the label */
                if (enabled)
                    tBrush = new SolidBrush(Color.FromArgb(~color.R & 0xff, ~color.G & 0xff, ~color.B & 0xff));
                else
                    tBrush = new SolidBrush(color);
                tFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
                // The "B" is measured with the same font so it can be centred on pLoc, then nudged
                // 1 pixel right and down.
                tSize = graphics.MeasureString("B", tFont);
                graphics.DrawString("B", tFont, tBrush, new PointF(pLoc.X - tSize.Width / 2 + 1,
                    pLoc.Y - tSize.Height / 2 + 1));
                tBrush.Dispose();
            }
        }

        /// <summary>
        /// Returns an octagon around the circle, starting at the top and stepping 45 degrees
        /// clockwise in screen coordinates. o is r times roughly cos 45°: a 20-pixel-wide site
        /// gives r = 10 and o ≈ 7.07.
        /// </summary>
        public override PointF[] GetIndicatorVertices(int x, int y, float scale)
        {
            float lx = x;
            float ly = y;
            float r = size.Width / 2f;
            float o = r * 0.707f;
            PointF[] verts = new PointF[8];
            verts[0] = new PointF(lx, y - r);
            verts[1] = new PointF(lx + o, ly - o);
            verts[2] = new PointF(lx + r, ly);
            verts[3] = new PointF(lx + o, ly + o);
            verts[4] = new PointF(lx, y + r);
            verts[5] = new PointF(lx - o, ly + o);
            verts[6] = new PointF(lx - r, ly);
            verts[7] = new PointF(lx - o, ly - o);

            return verts;
        }

        /// <summary>
        /// Reads and writes the frequency field directly, with no validation or side effects.
        /// </summary>
        public override double Frequency
        {
            get
            {
                return frequency;
            }
            set
            {
                frequency = value;
            }
        }
    }
}
