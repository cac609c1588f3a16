/*
 * Draws two kinds of network-monitored sites as filled shapes on a map and supplies the vertices
 * of their indicator outlines. NCSSite is an upward-pointing triangle whose bearing is shown only
 * for a hold time: every bearing assignment restarts a Windows Forms timer, and its tick stops the
 * timer and calls RemoveBearings. NCSMobileSite adds a heading: a negative heading draws a
 * diamond, otherwise an arrowhead whose tip points along the heading, with 0 pointing up the
 * screen and values growing clockwise. Changing the heading raises SiteHeadingChanged, and the
 * RemoteID setter picks the site name from the heading at that moment.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;

namespace Galtebex.ControlPointLibrary
{
    public class NCSSite : NetworkMonitoredSite
    {
        public int SlaveID
        {
            get { return slaveID; }
            set { slaveID = value; }
        }

        /// <summary>
        /// Starts at -1 and is only stored and returned in this class.
        /// </summary>
        private int slaveID = -1;

        /// <summary>
        /// Created in the constructor, restarted by the bearing setter and stopped by its own tick,
        /// so it fires once per hold period.
        /// </summary>
        private Timer displayTimer = null;

        public NCSSite()
        {
            fSize.Height = 15;
            fSize.Width = 15;
            this.Status = SiteStatus.CONNECTED;
            displayTimer = new Timer();

            // A zero or negative BearingHoldTime falls back to 100 ms; a 2.5 s hold gives an
            // Interval of 2500. The option is read once, so later changes to it don't reach an
            // existing site.
            if (Utilities.OptionsDialog.BearingHoldTime > TimeSpan.FromSeconds(0.0))
                displayTimer.Interval = (int) Utilities.OptionsDialog.BearingHoldTime.TotalMilliseconds;
            else
                displayTimer.Interval = 100;
        
            displayTimer.Tick += new EventHandler(displayTimer_Tick);
        
        
        }

        /// <summary>
        /// Stopping first makes the timer one-shot, so it stays idle until the next bearing
        /// arrives.
        /// </summary>
        void displayTimer_Tick(object sender, EventArgs e)
        {
            displayTimer.Stop();
            RemoveBearings();
        }

        public override Bearing bearing
        {
            get
            {
                return base.bearing;
            }
            set
            {
                // Stop then Start restarts the countdown, so a steady stream of bearings stays
                // visible and is removed only after a full hold period with no new bearing.
                displayTimer.Stop();
                displayTimer.Start();
                base.bearing = value;
            }
        }
        public override void PaintSite(Graphics graphics, Point pLoc)
        {
            if (visible)
            {
                // Square of the site size centred on pLoc; for a 15x15 size the integer halving
                // gives an offset of 7, so the square runs from pLoc-7 to pLoc+8.
                Rectangle rect = new Rectangle(pLoc - new Size(size.Width / 2, size.Height / 2), size);

                if (enabled)
                {
                    Brush b = new SolidBrush(color);
                    Point[] pts = new Point[3];
                    // Bottom-right, bottom-left, then top-centre gives a triangle pointing up.
                    pts[0] = new Point(rect.Right, rect.Bottom);
                    pts[1] = new Point(rect.Left, rect.Bottom);
                    pts[2] = new Point((rect.Left + rect.Right) / 2, rect.Top);

                    graphics.FillPolygon(b, pts);

                    b.Dispose();
                }

            }
        }
        public override PointF[] GetIndicatorVertices(int x, int y, float scale)
        {
            // Gives the same up-pointing triangle as PaintSite, positioned around (x, y) with the
            // corner offset by half the scaled size.
            Rectangle rect = new Rectangle(new Point(x - (int)(scale * size.Width / 2), y - (int)(scale * size.Height) / 2), size);
            PointF[] pts = new PointF[3];

            pts[0] = new PointF(rect.Right, rect.Bottom);
            pts[1] = new PointF(rect.Left, rect.Bottom);
            pts[2] = new PointF((rect.Left + rect.Right) / 2, rect.Top);
            return pts;

        }

    }


    public class NCSMobileSite : NCSSite
    {
        private int heading;

        public event EventHandler SiteHeadingChanged;

        public int Heading
        {
            get { return heading; }
            set { 
                // Setting an equal value does nothing; only a real change raises
                // SiteHeadingChanged.
                if(heading != value)
                {
                    heading = value;
                    if (SiteHeadingChanged != null)
                        SiteHeadingChanged(this, new EventArgs());
                }
            }
        }

        public NCSMobileSite()
            : base()
        {
            color = Color.Red;
            enabled = true;
            stdDev = 5;

        }
        private int remoteID;

        public int RemoteID
        {
            get { return remoteID; }
            set { remoteID = value;
            // The prefix depends on heading at the moment RemoteID is set, and a later heading
            // change does not rename the site. With the default heading of 0, RemoteID 7 gives
            // "Mobile 7"; with heading -1 it gives "Remote 7".
            if (heading < 0)
                Name = "Remote " + value.ToString();
            else
                Name = "Mobile " + value.ToString();
            }
        }
        

        /// <summary>
        /// Draws without checking visible or enabled, unlike NCSSite.PaintSite.
        /// </summary>
        public override void PaintSite(Graphics graphics, Point pLoc)
        {

            GraphicsPath sitePath = new GraphicsPath();
            Point[] pts = new Point[4];
            // A negative heading gives a 15x15 diamond with vertices above, right of, below and
            // left of pLoc.
            if (heading < 0)
            {
                fSize.Width = 15;
                fSize.Height = 15;
                pts[0] = new Point(pLoc.X, pLoc.Y - size.Height/2);
                pts[1] = new Point(pLoc.X + size.Width/2, pLoc.Y);
                pts[2] = new Point(pLoc.X, pLoc.Y + size.Height/2);
                pts[3] = new Point(pLoc.X - size.Width /2, pLoc.Y);
            }
            else
            {
                fSize.Width = 22;
                fSize.Height = 22;
                // Arrowhead on a circle of radius size.Width/2: the tip is at heading and the
                // wings at heading+135 and heading+225, with a back notch at radius size.Width/4
                // opposite the tip. Sin gives x and minus cos gives y, so with width 22 and
                // heading 90 the tip lands at (pLoc.X+11, pLoc.Y).
                pts[0] = new Point(pLoc.X + (int)((size.Width / 2) * Math.Sin((heading) * Math.PI / 180)), pLoc.Y - (int)((size.Width / 2) * Math.Cos((heading) * Math.PI / 180)));
                pts[1] = new Point(pLoc.X + (int)((size.Width / 2) * Math.Sin((heading + 135) * Math.PI / 180)), pLoc.Y - (int)((size.Width / 2) * Math.Cos((heading + 135) * Math.PI / 180)));
                pts[2] = new Point(pLoc.X - (int)((size.Width / 4) * Math.Sin((heading) * Math.PI / 180)), pLoc.Y + (int)((size.Width / 4) * Math.Cos((heading) * Math.PI / 180)));
                pts[3] = new Point(pLoc.X + (int)((size.Width / 2) * Math.Sin((heading + 225) * Math.PI / 180)), pLoc.Y - (int)((size.Width / 2) * Math.Cos((heading + 225) * Math.PI / 180)));
            }
            
            sitePath.AddLines(pts);

            Brush gBrush = new SolidBrush(color);
            graphics.FillPath(gBrush, sitePath);

            sitePath.Dispose();

        }

        public override PointF[] GetIndicatorVertices(int x, int y, float scale)
        {

            // Integer arithmetic, so a MobileSiteSize of 30 and one of 31 both give 20.
            fSize.Width = Utilities.OptionsDialog.MobileSiteSize*2/3;
            fSize.Height = Utilities.OptionsDialog.MobileSiteSize * 2/ 3;

            //rotate the image so the tip is pointed towards "heading"
            PointF[] pts = new PointF[4];
            // Arrowhead in local coordinates pointing along +x: tip, one back wing, a notch a
            // quarter width behind the centre, then the other back wing.
            pts[0] = new PointF(scale * size.Width / 2, 0);
            pts[1] = new PointF(-scale * size.Width / 2, scale * size.Height / 2);
            pts[2] = new PointF(-scale * size.Width / 4, 0);
            pts[3] = new PointF(-scale * size.Width / 2, -scale * size.Height / 2);
        


            //rotate counterclockwise (positive heading will be clockwise)
            double theta = (90 - heading) * Math.PI / 180;
            // Rotates each point by theta, then moves it to (x, y). For heading 0, theta is 90
            // degrees and the tip (w/2, 0) maps to (x, y - w/2), pointing up as in PaintSite;
            // heading 90 gives theta 0 and leaves the tip on the right.
            for (int i = 0; i < pts.Length; i++)
            {
                double xPrime = pts[i].X;
                double yPrime = pts[i].Y;

                pts[i].X = (float)((Math.Cos(theta) * xPrime) +
                                       (Math.Sin(theta) * yPrime) + x);
                pts[i].Y = (float)((-Math.Sin(theta) * xPrime) +
                                       (Math.Cos(theta) * yPrime) + y);

            }

            return pts;
        }
    }
}
