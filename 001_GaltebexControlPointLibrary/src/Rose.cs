/*
 * Draws a borderless, always-on-top compass rose that shows a bearing relative to a mobile site's
 * heading. One of the two site properties, a LocalActiveMobileSite or an MPTMobileSite, is
 * attached; its bearing, enable-status and heading events drive repaints and visibility. A left
 * drag moves the form, or resizes it when the press lands in the bottom-right sizing square.
 * Location, size, brightness, transparency and centering are restored from OptionsDialog on Load
 * and written back on each change. Transparent mode paints the background in the trackbar's color,
 * which the constructor makes the TransparencyKey unless the form is configured for ESRI map use.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
    public partial class Rose : Form
    {
        /// <summary>
        /// Degrees clockwise from the site's heading; -1 means no bearing yet, and Paint then skips
        /// the arrow.
        /// </summary>
        int bearing;
        LocalActiveMobileSite mobileSite;
        MPTMobileSite mobileSiteMPT;
        /// <summary>
        /// Created once in the constructor and reused by both site setters, so the same delegates
        /// are added and later removed.
        /// </summary>
        Site.BearingChangedEventHandler BearingChangedHandler;
        EventHandler SiteEnableChangeEventHandler;
        EventHandler SiteHeadingChangeEventHandler;

        /// <summary>
        /// Client position of the last left press. During sizing it is reset on each move so deltas
        /// stay incremental. During moving it is left alone because the form follows the pointer.
        /// </summary>
        Point mouseDownPoint;
        /// <summary>
        /// 10x10 grip square at the bottom-right corner of the area left of the trackbar; kept
        /// current by CalculateSizingRect.
        /// </summary>
        System.Drawing.Rectangle sizingRectangle;
        /// <summary>
        /// True from a left press inside sizingRectangle until the left button is released.
        /// </summary>
        bool sizing;
        bool transparent;
        bool configuredForESRI;
        public bool ConfiguredForESRI { get { return configuredForESRI; } }

        /// <summary>
        /// Setting the bearing repaints the whole form; no range check is applied here.
        /// </summary>
        public int Bearing
        {
            get
            {
                return bearing;
            }

            set
            {
                bearing = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Reads and writes the shared OptionsDialog setting, not the menu check state that
        /// AdjustPosition tests.
        /// </summary>
        public bool CenterOnActiveSite
        {
            get
            {
                return OptionsDialog.CenterBearingDisplayOnSite;
            }
            set
            {
                OptionsDialog.CenterBearingDisplayOnSite = value;
            }
        }

        /// <summary>
        /// The designer starts the form at Opacity 0, and Load sets the real opacity. Outside ESRI
        /// mode, any pixel painted in the trackbar's back color becomes see-through.
        /// </summary>
        public Rose (bool useOnESRIMap)
        {
            InitializeComponent();

            bearing = -1;
            BearingChangedHandler = new Site.BearingChangedEventHandler(mobileSite_BearingChanged);
            SiteEnableChangeEventHandler = new EventHandler(mobileSite_SiteEnableStatusChanged);
            SiteHeadingChangeEventHandler = new EventHandler(mobileSite_HeadingChanged);
            configuredForESRI = useOnESRIMap;
            if (!configuredForESRI)
            {
                TransparencyKey = brightnessControl.BackColor;
            }
        }
        /// <summary>
        /// This hides rather than overrides the inherited Dispose, so it runs only through a
        /// Rose-typed reference. Clearing both sites detaches the event handlers before disposal.
        /// </summary>
        public void Dispose ()
        {
            MobileSite = null;
            MobileSiteMPT = null;
            base.Dispose();
        }

        /// <summary>
        /// The setter acts only on null-to-site and site-to-null transitions. Assigning a different
        /// site while one is attached is ignored, so assign null first. Assigning the same site
        /// twice never subscribes twice.
        /// </summary>
        public LocalActiveMobileSite MobileSite
        {
            get
            {
                return mobileSite;
            }

            set
            {
                if ((mobileSite == null) && (value != null))
                {
                    mobileSite = value;
                    mobileSite.BearingChanged += BearingChangedHandler;
                    mobileSite.SiteEnableStatusChanged += SiteEnableChangeEventHandler;
                    mobileSite.HeadingChanged += SiteHeadingChangeEventHandler;
                }
                else
                if ((mobileSite != null) && (value == null))
                {
                    mobileSite.BearingChanged -= BearingChangedHandler;
                    mobileSite.SiteEnableStatusChanged -= SiteEnableChangeEventHandler;
                    mobileSite.HeadingChanged -= SiteHeadingChangeEventHandler;
                    // Visible is left in it's prior state.
                    mobileSite = value;
                }
            }
        }


        /// <summary>
        /// Same attach and detach rules as MobileSite. When both are set, every handler and Paint
        /// use mobileSite.
        /// </summary>
        public MPTMobileSite MobileSiteMPT
        {
            get
            {
                return mobileSiteMPT;
            }

            set
            {
                if ((mobileSiteMPT == null) && (value != null))
                {
                    mobileSiteMPT = value;
                    mobileSiteMPT.BearingChanged += BearingChangedHandler;
                    mobileSiteMPT.SiteEnableStatusChanged += SiteEnableChangeEventHandler;
                    mobileSiteMPT.HeadingChanged += SiteHeadingChangeEventHandler;
                }
                else
                    if ((mobileSiteMPT != null) && (value == null))
                {
                    mobileSiteMPT.BearingChanged -= BearingChangedHandler;
                    mobileSiteMPT.SiteEnableStatusChanged -= SiteEnableChangeEventHandler;
                    mobileSiteMPT.HeadingChanged -= SiteHeadingChangeEventHandler;
                    // Visible is left in it's prior state.
                    mobileSiteMPT = value;
                }
            }
        }

        /// <summary>
        /// Repaints only the square around the circle center where the site symbol sits, with the
        /// same center math as Paint. Example: client 224x204 with the 28 px trackbar gives right
        /// 219, bottom 199, center 99 and x 97. A site 20 wide gives dimension 30 and rectangle
        /// (82,84,30,30).
        /// </summary>
        private void mobileSite_HeadingChanged(object sender, EventArgs e)
        {
            int x, right, bottom, center, dimension;
            Rectangle rc;

            right = ClientSize.Width - 5;
            bottom = ClientSize.Height - 5;

            center = bottom / 2;

            if (brightnessControl.Visible)
                x = (right - brightnessControl.Width) / 2 + 2;
            else
                x = right / 2 + 2;

            if ( mobileSite != null )
                dimension = mobileSite.size.Width + 10;
            else
                dimension = mobileSiteMPT.size.Width + 10;
            rc = new Rectangle(x - dimension / 2, center - dimension / 2, dimension, dimension);
            Invalidate(rc);
        }
        /// <summary>
        /// The form's visibility tracks the attached site's Enabled flag.
        /// </summary>
        private void mobileSite_SiteEnableStatusChanged(object sender, EventArgs e)
        {
            if (mobileSite != null)
                this.Visible = mobileSite.Enabled;
            else
                this.Visible = mobileSiteMPT.Enabled;
        }

        /// <summary>
        /// Converts an absolute bearing to one relative to the heading, wrapping a negative result
        /// once. Example: bearing 30 with heading 350 gives -320, then 40. Rounding is away from
        /// zero, so 359.5 becomes 360, which draws the same as 0.
        /// </summary>
        private void mobileSite_BearingChanged(object sender, BearingEvtArgs b)
        {
            double value;

            if ( mobileSite != null )
                value = b.bearing.Value - mobileSite.Heading;
            else
                value = b.bearing.Value - mobileSiteMPT.Heading;
            if (value < 0.0)
                value += 360.0;
            Bearing = (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The trackbar range 20..100 maps to Opacity 0.2..1.0, and the value is persisted.
        /// </summary>
        private void brightnessControl_Scroll(object sender, EventArgs e)
        {
            Opacity = brightnessControl.Value / 100.0;
            OptionsDialog.BearingDisplayBrightness = brightnessControl.Value;
        }

        /// <summary>
        /// Leaves a 5 px margin on the right and bottom. x is the horizontal center of the area
        /// left of the trackbar, and radius is the smaller half-dimension. Example: client 224x204
        /// with the trackbar visible gives x 97, circleCenter 99, and radius 97 because 191 &lt;
        /// 199.
        /// </summary>
        private void Rose_Paint ( object sender, PaintEventArgs e )
        {
            int x, right, bottom, circleCenter, dimension, radius;
            Brush brush;
            Pen pen;

            right = ClientSize.Width - 5;
            bottom = ClientSize.Height - 5;

            circleCenter = bottom / 2;

            if (brightnessControl.Visible )
            { 
                x = (right - brightnessControl.Width) / 2 + 2;
                radius = (right - brightnessControl.Width) < bottom ? x : circleCenter;
            }
            else
            {
                x = right / 2 + 2;
                radius = right < bottom ? x : circleCenter;
            }

            // Paint expects one of the two sites to be attached.
            if ( mobileSite != null )
                brush = new SolidBrush( mobileSite.color );
            else
                brush = new SolidBrush( mobileSiteMPT.color );

            pen = new Pen ( brush );
            pen.Width = 1.0F;

            if (CenterOnActiveSite)
            {
                // Draw the sites symbol in the center of the circle.
                if (mobileSite != null)
                    mobileSite.PaintSite(e.Graphics, new Point(x, circleCenter));
                else
                    mobileSiteMPT.PaintSite(e.Graphics, new Point(x, circleCenter));
            }
            else
            {
                // Fixed upward dart of size OptionsDialog.MobileSiteSize, with 0.707 as sin 45°.
                // Size 20 gives the points (x,c-10), (x+7,c+7), (x,c+5) and (x-7,c+7).
                GraphicsPath path;

                path = new GraphicsPath();
                Point[] vertices = new Point[4];
                double siteSize;

                siteSize = OptionsDialog.MobileSiteSize;
                vertices[0] = new Point(x, circleCenter - (int)(siteSize / 2.0));
                vertices[1] = new Point(x + (int)(0.707 * siteSize / 2.0), circleCenter + (int)(0.707 * siteSize / 2.0));
                vertices[2] = new Point(x, circleCenter + (int)(siteSize / 4.0));
                vertices[3] = new Point(x - (int)(0.707 * siteSize / 2.0), circleCenter + (int)(0.707 * siteSize / 2.0));
                path.AddLines(vertices);
                e.Graphics.FillPath(brush, path);
                path.Dispose();
            }

            // Draws 16 ticks every 22.5°, each 5 px long inward, clockwise from the top using sin
            // for x and -cos for y. Even ticks get labels 0, 45 … 315 at radius-15, centered by
            // their measured size.
            for (int i = 0; i < 16; ++i)
            {
                e.Graphics.DrawLine(pen,
                    (float)(x + radius * Math.Sin(i * Math.PI / 8.0)),
                    (float)(circleCenter - radius * Math.Cos(i * Math.PI / 8.0)),
                    (float)(x + (radius-5) * Math.Sin(i * Math.PI / 8.0)),
                    (float)(circleCenter - (radius-5) * Math.Cos(i * Math.PI / 8.0)));
                if (i % 2 == 0)
                {
                    string text = Convert.ToString((i/2) * 45);
                    Font font = new Font("Courrier", 8);
                    SizeF size = e.Graphics.MeasureString(text, font);
                    e.Graphics.DrawString(text, font, brush, new PointF(
                        (float)(x + (radius - 15) * Math.Sin(i * Math.PI / 8.0) - size.Width / 2.0F),
                        (float)(circleCenter - (radius - 15) * Math.Cos(i * Math.PI / 8.0) - size.Height / 2.0F)));
                }
            }

            e.Graphics.DrawEllipse(pen, new Rectangle(x - radius, circleCenter - radius, 2 * radius, 2 * radius));

            // The 2 px bearing line runs from the center to the rim.
            if (bearing > -1)
            {
                pen.Width = 2.0F;
                e.Graphics.DrawLine(pen, (float)x, (float)circleCenter, 
                    (float)(x + radius * Math.Sin(bearing * Math.PI / 180.0)),
                    (float)(circleCenter - radius * Math.Cos(bearing * Math.PI / 180.0)));

                // Draw arrowhead.
                GraphicsPath path;

                path = new GraphicsPath();
                Point[] vertices = new Point[4];
                // The tip point sits radius-9.5 from the center. The nose is 10.5 px beyond it
                // (radius+1), the wings are 10.5 px away at bearing+135 and +225, and the notch is
                // 5.25 px back. Example: bearing 0, x 97, center 99, radius 97 gives the points
                // (97,1), (104,18), (97,16) and (90,18).
                int arrowLength = 21;

                Point tip = new Point((int)(x + (radius - arrowLength / 2.0 + 1.0) * Math.Sin(bearing * Math.PI / 180.0)),
                    (int)(circleCenter - (radius - arrowLength / 2.0 + 1.0) * Math.Cos(bearing * Math.PI / 180.0)));

                vertices[0] = new Point(tip.X + (int)(arrowLength / 2.0 * Math.Sin(bearing * Math.PI / 180.0)), 
                    tip.Y - (int)(arrowLength / 2.0 * Math.Cos(bearing * Math.PI / 180.0)));
                vertices[1] = new Point(tip.X + (int)(arrowLength / 2.0 * Math.Sin((bearing + 135) * Math.PI / 180.0)), 
                    tip.Y - (int)(arrowLength / 2.0 * Math.Cos((bearing + 135) * Math.PI / 180.0)));
                vertices[2] = new Point(tip.X - (int)(arrowLength / 4.0 * Math.Sin(bearing * Math.PI / 180.0)),
                    tip.Y + (int)(arrowLength / 4.0 * Math.Cos(bearing * Math.PI / 180.0)));
                vertices[3] = new Point(tip.X + (int)(arrowLength / 2.0 * Math.Sin((bearing + 225) * Math.PI / 180.0)),
                    tip.Y - (int)(arrowLength / 2.0 * Math.Cos((bearing + 225) * Math.PI / 180.0)));

                path.AddLines(vertices);
                e.Graphics.FillPath(brush, path);
                path.Dispose();
            }

            // The grey diagonal across the sizing square serves as a resize grip and is drawn only
            // when the form is not transparent.
            if (!transparent)
            {
                e.Graphics.DrawLine ( Pens.Gray, new Point( sizingRectangle.Right, sizingRectangle.Top ),
                        new Point ( sizingRectangle.Left, sizingRectangle.Bottom ) );
            }

            brush.Dispose();
            pen.Dispose();
        }

        private void Rose_ClientSizeChanged ( object sender, System.EventArgs e )
        {
            Invalidate();
        }

        /// <summary>
        /// Toggles the trackbar. The sizing square is recomputed because the usable width changes
        /// by the trackbar's width.
        /// </summary>
        private void adjustBrightnessToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if ( brightnessControl.Visible )
            {
                adjustBrightnessToolStripMenuItem.Text = "Adjust Brightness";
                brightnessControl.Visible = false;
                CalculateSizingRect();
                Invalidate();
            }
            else
            {
                adjustBrightnessToolStripMenuItem.Text = "Hide Brightness Control";
                brightnessControl.Visible = true;
                // Transparent mode hides the trackbar, so showing it must leave transparent mode.
                Transparent = false;
                CalculateSizingRect();
                Invalidate();
            }
        }

        /// <summary>
        /// CheckOnClick has already toggled Checked, so the new state is what gets stored.
        /// </summary>
        private void centerOnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OptionsDialog.CenterBearingDisplayOnSite = centerOnToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Moves the form so the circle center lands on the screen point pLoc when centering is
        /// checked. The -1 and +3 offsets offset Paint's +2 and 5 px margin. Example: client
        /// 224x204 with the trackbar gives x 97 and center 102. With pLoc (500,400), Left is 403
        /// and Top is 301, which puts client point (97,99) on pLoc.
        /// </summary>
        public void AdjustPosition(Point pLoc)
        {
            if (centerOnToolStripMenuItem.Checked)
            {
                int x, right, bottom, center;
                right = ClientSize.Width;
                bottom = ClientSize.Height;

                center = bottom / 2;

                if (brightnessControl.Visible)
                    x = (right - brightnessControl.Width) / 2 - 1;
                else
                    x = right / 2 - 1;
                Left = pLoc.X - x;
                Top = pLoc.Y - center + 3;
                OptionsDialog.BearingDisplayLocation = new Point(Left, Top);
            }
        }

        /// <summary>
        /// Shifts the form by the given deltas and persists the new location.
        /// </summary>
        public void MoveRose ( int deltaX, int deltaY )
        {
            Left += deltaX;
            Top += deltaY;
            OptionsDialog.BearingDisplayLocation = new Point(Left, Top);
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Restores the display state first, since Transparent may hide the trackbar. Location and
        /// size come next, and CalculateSizingRect runs last because it depends on both.
        /// </summary>
        private void Rose_Load(object sender, EventArgs e)
        {
            if (configuredForESRI)
            {
                adjustBrightnessToolStripMenuItem.Visible = false;
                brightnessControl.Hide();
                Opacity = 1.0;
            }
            else
            {
                brightnessControl.Value = OptionsDialog.BearingDisplayBrightness;
                Opacity = brightnessControl.Value / 100.0;
                Transparent = OptionsDialog.BearingDisplayTransparent;
            }
            centerOnToolStripMenuItem.Checked = OptionsDialog.CenterBearingDisplayOnSite;
            Location = OptionsDialog.BearingDisplayLocation;
            Width = OptionsDialog.BearingDisplayWidth;
            Height = OptionsDialog.BearingDisplayHeight;

            CalculateSizingRect();
        }

        /// <summary>
        /// Invalidates the old and the new square so the grip line is not left behind. Example:
        /// client 224x204 with the trackbar gives a width of 196 and the square (186,194,10,10).
        /// </summary>
        private void CalculateSizingRect()
        {
            Rectangle r;

            Invalidate(sizingRectangle);
            r = ClientRectangle;
            if (brightnessControl.Visible)
                r.Width -= brightnessControl.Width;
            sizingRectangle = new Rectangle(r.Right - 10, r.Bottom - 10, 10, 10);
            Invalidate(sizingRectangle);
        }

        private void Rose_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mouseDownPoint = e.Location;
                if (sizingRectangle.Contains(e.Location))
                {
                    sizing = true;
                }
            }
        }

        /// <summary>
        /// While sizing, the pointer's client position moves with the growing edge, so
        /// mouseDownPoint is reset after each step. While moving, the form follows the pointer and
        /// the original press point stays valid.
        /// </summary>
        private void Rose_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (sizing)
                {
                    Width += e.X - mouseDownPoint.X;
                    Height += e.Y - mouseDownPoint.Y;
                    OptionsDialog.BearingDisplayHeight = Height;
                    OptionsDialog.BearingDisplayWidth = Width;
                    CalculateSizingRect();
                    mouseDownPoint = e.Location;
                }
                else
                {
                    MoveRose(e.X - mouseDownPoint.X, e.Y - mouseDownPoint.Y);
                }
            }
        }

        /// <summary>
        /// Ends sizing and applies any movement since the last move event. After a resize that
        /// remainder is measured from the last reset point.
        /// </summary>
        private void Rose_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                sizing = false;
                MoveRose(e.X - mouseDownPoint.X, e.Y - mouseDownPoint.Y);
            }
        }

        /// <summary>
        /// Releasing the trackbar at its minimum of 20 switches the form to transparent mode.
        /// </summary>
        private void brightnessControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (brightnessControl.Value == brightnessControl.Minimum)
            {
                Transparent = true;
            }
        }

        /// <summary>
        /// Setting true resets the trackbar to its maximum, hides it, paints the background in the
        /// key color and forces Opacity to 1. Setting false only restores the background color; it
        /// does not show the trackbar or change opacity. Both cases persist the flag.
        /// </summary>
        bool Transparent
        {
            get
            {
                return transparent;
            }
            set
            {
                transparent = value;
                if (value)
                {
                    brightnessControl.Value = brightnessControl.Maximum;
                    brightnessControl.Hide();
                    adjustBrightnessToolStripMenuItem.Text = "Adjust Brightness";
                    BackColor = brightnessControl.BackColor;
                    Opacity = 1.0;
                }
                else
                {
                    BackColor = System.Drawing.SystemColors.Control;
                }
                OptionsDialog.BearingDisplayTransparent = transparent;
            }
        }

    }


}
