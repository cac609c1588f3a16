using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Galtebex.Utilities;
using Galtebex.NetworkMessaging;
using Galtebex.NetworkMonitoring;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// This class derives from the LocalCOMSite class. It provides data and methods to manager COM port operations physically
    /// done using a COM port. The site derived from this type of site can represent any site using a serial COM port.
    /// </summary>
    public class LocalMobileSite : LocalCOMSite
    {
        // mobile site color attributes
        private int colorIndex;

        protected double heading;
        protected double speed;
        protected double altitude;

        public event EventHandler HeadingChanged;

        public int ColorIndex
        {
            get { return colorIndex; }
        }

        /// <summary>
        /// Gets or sets the heading of the mobile site in degrees. A new value triggers a HeadingChanged event.
        /// </summary>
        public double Heading
        {
            get { return heading; }
            set
            {
                // Equal values are ignored so neither listeners nor network monitoring get
                // duplicate updates.
                if (heading != value)
                {
                    heading = value;
                    if (HeadingChanged != null)
                    {
                        HeadingChanged(this, new EventArgs());
                    }
                    if (OptionsDialog.NetworkMonitoringEnabled)
                    {
                        // The heading is cut to whole degrees for the monitoring message, so 271.8
                        // is sent as 271.
                        byte[] msg = NetworkMessages.MakeHeadingMessage(this.Name, (int)value, this.siteNum);
                        DFNetworkMonitor.SendNetworkMonitoringMessage(msg);
                    }
                }
            }
        }

        // Constructors
        public LocalMobileSite(Form parent)
            : base(parent)
        {
            InitializeMobileSite();
        }
        public LocalMobileSite(Form parent, string port)
            : base(parent, port)
        {
            InitializeMobileSite();
        }

        // Copy constructor: creates a mobile site from the content of an existing local site.
        public LocalMobileSite(LocalSite cSite, Form parent)
            : base(cSite, parent)
        {
            InitializeMobileSite();
        }

        /// <summary>
        /// Handle initialization of mobile sites from all constructors
        /// </summary>
        protected virtual void InitializeMobileSite()
        {
            // Initialize heading to an out of bounds value since we have no data
            heading = -1;

            // Mobile sites start hidden with address 0 and cannot be dragged on the map.
            visible = false;
            df.dfAddress = 0;
            colorIndex = 0;
            this.fIsMovable = false;

            fSize = new Size(OptionsDialog.MobileSiteSize, OptionsDialog.MobileSiteSize);
            stdDev = 5;
        }

        // The IncrementColor method advances the color index and MobileSiteColor in a cyclical manner
        // using the options dialog property OptionsDialog.MobileSiteColors.
        public void IncrementColor()
        {
            // Color index wraps at MaxMobileSites; with 4 the order is 1,2,3,0,1,... and
            // MobileSiteColors needs at least that many entries.
            if (++colorIndex == OptionsDialog.MaxMobileSites)
            {
                colorIndex = 0;
            }
            color = OptionsDialog.MobileSiteColors[colorIndex];
        }

        public override void PaintSite(Graphics graphics, Point pLoc)
        {
            if (visible)
            {
                GraphicsPath path = new GraphicsPath();
                Point[] vertices = new Point[4];

                // Size is re-read from options on every paint, so a changed setting shows on the
                // next redraw.
                fSize.Width = OptionsDialog.MobileSiteSize;
                fSize.Height = OptionsDialog.MobileSiteSize;

                // Calculate each of the vertices using the heading as the angle variable and size.Width as the length
                // to the closer vertices. The farthest vertice is modified by a factor of 2.
                vertices[0] = new Point(pLoc.X + (int)(size.Width / 2.0 * Math.Sin(heading * Math.PI / 180)), pLoc.Y - (int)(size.Width / 2.0 * Math.Cos(heading * Math.PI / 180)));
                // The nose is at the heading, the wings at heading+135 and heading+225, and the
                // tail notch sits a quarter width behind the center, which makes an arrowhead
                // pointing along the heading. For example, heading 0 at width 20 puts the nose 10
                // pixels straight up (screen Y grows downward).
                vertices[1] = new Point(pLoc.X + (int)(size.Width / 2.0 * Math.Sin((heading + 135) * Math.PI / 180)), pLoc.Y - (int)(size.Width / 2.0 * Math.Cos((heading + 135) * Math.PI / 180)));
                vertices[2] = new Point(pLoc.X - (int)(size.Width / 4.0 * Math.Sin(heading * Math.PI / 180)), pLoc.Y + (int)(size.Width / 4.0 * Math.Cos(heading * Math.PI / 180)));
                vertices[3] = new Point(pLoc.X + (int)(size.Width / 2.0 * Math.Sin((heading + 225) * Math.PI / 180)), pLoc.Y - (int)(size.Width / 2.0 * Math.Cos((heading + 225) * Math.PI / 180)));

                // Draw the figure
                path.AddLines(vertices);
                if (enabled)
                {
                    Brush brush = new SolidBrush(color);
                    graphics.FillPath(brush, path);
                }
                else
                {
                    // A disabled site is drawn as an outline: DrawLines leaves the shape open, so
                    // the last edge is closed by hand.
                    Pen pen = new Pen(color, 2);
                    graphics.DrawLines(pen, vertices);
                    graphics.DrawLine(pen, vertices[3], vertices[0]);
                }

                path.Dispose();
            }
        }

        public override PointF[] GetIndicatorVertices(int x, int y, float scale)
        {
            // The indicator is two thirds of the map symbol size, and integer division rounds
            // down: size 16 gives 10.
            fSize.Width = OptionsDialog.MobileSiteSize * 2 / 3;
            fSize.Height = OptionsDialog.MobileSiteSize * 2 / 3;
            PointF[] vertices = new PointF[4];

            vertices[0] = new PointF(scale * (float)size.Width / 2, 0);
            vertices[1] = new PointF(-scale * (float)size.Width / 2, scale * (float)size.Height / 2);
            vertices[2] = new PointF(-scale * (float)size.Width / 4, 0);
            vertices[3] = new PointF(-scale * (float)size.Width / 2, -scale * (float)size.Height / 2);

            // The compass heading is turned into a screen angle; heading 0 (north) gives 90
            // degrees, which points the +X nose upward after the rotation below.
            double winTrigTheta = (90 - heading) * Math.PI / 180;
            for (int i = 0; i < vertices.Length; i++)
            {
                double tmpX = vertices[i].X, tmpY = vertices[i].Y;
                // Rotate each point about the origin and then move it to (x, y); Y is negated
                // because screen Y points down.
                vertices[i].X = (float)(Math.Cos(winTrigTheta) * tmpX + Math.Sin(winTrigTheta) * tmpY + x);
                vertices[i].Y = (float)(-Math.Sin(winTrigTheta) * tmpX + Math.Cos(winTrigTheta) * tmpY + y);
            }

            return vertices;
        }
    }
}
