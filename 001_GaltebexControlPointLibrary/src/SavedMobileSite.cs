/*
 * Holds a frozen copy of a mobile site at one moment. Each constructor copies frequency, standard
 * deviation, heading and any bearing from a LocalMobileSite or MPTMobileSite, names the copy after
 * the source's colour index, marks it SAVED and fixes it in place. PaintSite draws it on the map
 * as an arrow along the saved heading, and GetIndicatorVertices computes the same arrow around a
 * given centre and scale. An optional status-bar label, created by SetStatusLabel, shows the saved
 * bearing and S-meter reading. That label follows the site's colour, bearing removal, end of data
 * collection and disposal.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Galtebex.Utilities;
using System.Drawing.Drawing2D;

namespace Galtebex.ControlPointLibrary
{
    public class SavedMobileSite:Site
    {
        private double heading;
        public double Heading
        {
            get
            {
                return heading;
            }
        }

        public SavedMobileSite(LocalMobileSite mSite):base((Site)mSite)
        {
            frequency = mSite.Frequency;
            visible = true;
            // ColorIndex is zero-based, so index 0 is named "Saved Location 1".
            this.Name = "Saved Location " + (mSite.ColorIndex + 1).ToString();
            enabled = true;
            stdDev = mSite.StdDev;
            // A negative bearing means none and is not copied; a north bearing of 0 is kept.
            if (mSite.bearingValue.bearing >= 0)
            {
                bearingValue = mSite.bearingValue;
            }
            heading = mSite.Heading;

            Status = SiteStatus.SAVED;

            // Saved sites cannot be dragged on the map.
            fIsMovable = false;
        }

        public SavedMobileSite(MPTMobileSite mSite):base((Site)mSite)
        {
            frequency = mSite.Frequency;
            visible = true;
            Name = "Saved Location " + (mSite.ColorIndex + 1).ToString();
            enabled = true;
            stdDev = mSite.StdDev;
            if (mSite.bearingValue.bearing >= 0)
            {
                bearingValue = mSite.bearingValue;
            }
            heading = mSite.Heading;

            Status = SiteStatus.SAVED;

            fIsMovable = false;
        }

        public override void PaintSite(Graphics graphics, Point pLoc)
        {
            if (visible)
            {
                GraphicsPath myGraphicsPath = new GraphicsPath();
                Point[] siteArrow = new Point[4]; // four points: one for the hypotenuse of the arrow, 3 for the arrow itself
                fSize.Width = OptionsDialog.MobileSiteSize;
                fSize.Height = OptionsDialog.MobileSiteSize;


                // Points are in screen coordinates with Y pointing down, so heading 0 points up
                // and headings turn clockwise. Example with heading 0, size.Width 20 and pLoc
                // (100,100): tip (100,90), left base (107,107), inner notch (100,105), right base
                // (93,107), because 10 times sin 135° truncates to 7.
                siteArrow[0] = new Point(pLoc.X + (int)(size.Width / 2.0 * Math.Sin(heading * Math.PI / 180.0)),          // arrow tip on hypotenuse
                                            pLoc.Y - (int)(size.Width / 2.0 * Math.Cos(heading * Math.PI / 180.0)));
                siteArrow[1] = new Point(pLoc.X + (int)(size.Width / 2.0 * Math.Sin((heading + 135.0) * Math.PI / 180.0)),  // bottom left point of arrow triangle
                                            pLoc.Y - (int)(size.Width / 2.0 * Math.Cos((heading + 135.0) * Math.PI / 180.0)));
                siteArrow[2] = new Point(pLoc.X - (int)(size.Width / 4.0 * Math.Sin(heading * Math.PI / 180.0)),          // center (inner) point of arrow triangle
                                            pLoc.Y + (int)(size.Width / 4.0 * Math.Cos(heading * Math.PI / 180.0)));
                siteArrow[3] = new Point(pLoc.X + (int)(size.Width / 2.0 * Math.Sin((heading + 225.0) * Math.PI / 180.0)),   // bottom right point of arrow
                                            pLoc.Y - (int)(size.Width / 2.0 * Math.Cos((heading + 225.0) * Math.PI / 180.0)));
                myGraphicsPath.AddLines(siteArrow);
                if (enabled)
                {
                    Brush b;
                    b = new SolidBrush(color);
                    graphics.FillPath(b, myGraphicsPath);

                    if (selected)
                    {
                        // ~channel & 0xFF equals 255 minus the channel, so a red site (255,0,0) is
                        // outlined in (0,255,255).
                        Pen p = new Pen(Color.FromArgb(~color.R & 0xFF, ~color.G & 0xFF, ~color.B & 0xFF), 2);
                        // DrawLines with four points draws three segments, so the extra line from
                        // the right base back to the tip closes the outline.
                        graphics.DrawLines(p, siteArrow);
                        graphics.DrawLine(p, siteArrow[3], siteArrow[0]);
                    }
                }
                else
                {
                    // A disabled site is drawn as an unfilled outline in its own colour.
                    Pen p = new Pen(color, 2);
                    graphics.DrawLines(p, siteArrow);
                    graphics.DrawLine(p, siteArrow[3], siteArrow[0]);
                }

                myGraphicsPath.Dispose();
            }
        }

        public override PointF[] GetIndicatorVertices(int x, int y, float scale)
        {
            // The indicator is two thirds of the map size, using integer division: 20 gives 13.
            fSize.Width = OptionsDialog.MobileSiteSize * 2 / 3;
            fSize.Height = OptionsDialog.MobileSiteSize * 2 / 3;

            PointF[] siteArrow = new PointF[4]; // four points: one for the hypotenuse of the arrow, 3 for the arrow itself

            // The arrow is first built pointing along +X around the origin, then rotated and moved
            // to (x, y) below.
            siteArrow[0] = new PointF((scale * size.Width / 2.0F), 0);          // arrow tip on hypotenuse
            siteArrow[1] = new PointF(-(scale * size.Width / 2.0F), (scale * size.Height / 2.0F));  // bottom left point of arrow triangle
            siteArrow[2] = new PointF(-(scale * size.Width / 4.0F), 0);          // center (inner) point of arrow triangle
            siteArrow[3] = new PointF(-(scale * size.Width / 2.0F), -(scale * size.Height / 2.0F));   // bottom right point of arrow

            // Rotating by 90 minus heading with this matrix points the arrow up for heading 0: the
            // tip (w/2, 0) becomes (x, y - w/2). Heading 90 leaves it pointing right, which
            // matches the clockwise convention in PaintSite.
            double radians = (90.0 - heading) * Math.PI / 180.0;
            for (int i = 0; i < 4; i++)
            {
                float x1 = siteArrow[i].X;
                float y1 = siteArrow[i].Y;
                siteArrow[i].X = (float)(Math.Cos(radians) * x1 + Math.Sin(radians) * y1 + x);
                siteArrow[i].Y = (float)(-Math.Sin(radians) * x1 + Math.Cos(radians) * y1 + y);
            }
            return siteArrow;
        }

        public override void RemoveAllBearingsYoungerThan(DateTime t)
        {
            // Bearings are kept while playback mode is on.
            if (!Playback.InPlaybackMode)
            {
                base.RemoveAllBearingsYoungerThan(t);
            }
        }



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

        /// <summary>
        /// Field set from the source site in each constructor and returned by Frequency.
        /// </summary>
        protected double frequency;

        /// <summary>
        /// Stays null until SetStatusLabel first runs. Every member here that uses it checks for
        /// null.
        /// </summary>
        public ToolStripStatusLabel statusLabel;

        public override void Dispose()
        {
            if (statusLabel != null)
            {
                statusLabel.Dispose();
            }
            base.Dispose();
        }

        public override Color color
        {
            get
            {
                return base.color;
            }
            set
            {
                base.color = value;
                if (statusLabel != null)
                {
                    statusLabel.BackColor = value;
                    // The text colour is the inverse of the background, so it contrasts with any
                    // site colour.
                    statusLabel.ForeColor = Color.FromArgb(~color.R & 0xFF, ~color.G & 0xFF, ~color.B & 0xFF);
                }
            }
        }

        public override void EndBearingDataCollection()
        {
            if (statusLabel != null)
            {
                statusLabel.Visible = false;
            }
            base.EndBearingDataCollection();
        }

        public void SetStatusLabel(StatusStrip statusStrip)
        {
            // The label is created and added to a strip only once. Later calls, even with a
            // different strip, only update the existing label.
            if (statusLabel == null)
            {
                statusLabel               = new ToolStripStatusLabel();
                statusLabel.BackColor     = color;
                statusLabel.ForeColor     = Color.FromArgb(~color.R & 0xFF, ~color.G & 0xFF, ~color.B & 0xFF);
                statusLabel.TextAlign     = ContentAlignment.MiddleCenter;
                statusLabel.AutoSize      = true;
                statusLabel.ToolTipText   = Name;
                statusLabel.Visible       = false;
                statusLabel.BorderStyle   = Border3DStyle.Sunken;
                statusLabel.BorderSides   = ToolStripStatusLabelBorderSides.All;
                statusStrip.Items.Add(statusLabel);
            }
            if (bearingValue.bearing >= 0)
            {
                statusLabel.Visible = true;
                // Bearing 45 with S-meter 7 gives " 45 S7 ".
                statusLabel.Text    = " " + bearingValue.bearing + " " + "S" + bearingValue.sMeter + " ";
            }
            else
            {
                // A negative bearing means there is no bearing, so the label is hidden.
                statusLabel.Visible = false;
            }
        }

        public override void RemoveBearings()
        {
            base.RemoveBearings();
            if (statusLabel != null)
            {
                statusLabel.Text = "";
                statusLabel.Visible = false;
            }
        }
    }
}
