/*
 * Shows a remote unit whose name and spread depend on its heading. A heading above 360 makes it a
 * fixed "Remote" with stdDev 2; otherwise it is a "Mobile" with stdDev 5. Each location update
 * toggles UpdateColor between LightGray and Red, which is drawn as a small dot on the site. The
 * update also restarts the timeout timer when the configured remote timeout is positive.
 */
using System;
using System.Drawing;
using Galtebex.GeoConversion;

namespace Galtebex.ControlPointLibrary
{
    public class RadioModemSite : RemoteSite
    {
        /// <summary>
        /// Raised only for headings of 360 or less that differ from the stored heading.
        /// </summary>
        public event EventHandler SiteHeadingChanged;
        /// <summary>
        /// Raised with null event args on every set, including each toggle from a location update.
        /// </summary>
        public event EventHandler UpdateColorChanged;

        Color updateColor;
        public Color UpdateColor
        {
            get { return updateColor; }
            protected set
            {
                updateColor = value;
                if(UpdateColorChanged != null)
                    UpdateColorChanged(this, null);
            }
        }
        public RadioModemSite()
        {
            // Starts gray so the first location update turns the dot red.
            updateColor = Color.LightGray;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override int RemoteID
        {
            get
            {
                return base.RemoteID;
            }

            set
            {
                base.RemoteID = value;

                // Chooses the prefix from the sign of the current heading, unlike the Heading
                // setter, which tests for values above 360.
                if (Heading >= 0)
                {
                    Name = "Mobile " + value.ToString();
                }
                else
                {
                    Name = "Remote " + value.ToString();
                }
            }
        }
        public override GeographicalLocation location
        {
            get
            {
                return base.location;
            }

            set
            {
                // Stopping first and restarting after the update makes the timeout count from the
                // latest fix. With a timeout of 0 or less the timer stays stopped.
                timeOutTimer.Stop();
                if (UpdateColor == System.Drawing.Color.LightGray)
                    UpdateColor = Color.Red;
                else
                    UpdateColor = Color.LightGray;
                base.location = value;
                if(Utilities.OptionsDialog.RemoteTimeOut > 0)
                    timeOutTimer.Start();
            }
        }

        public override int Heading
        {
            get
            {
                return base.Heading;
            }

            set
            {
                bool headingChanged = false;
                // Heading 400 gives "Remote 7" with stdDev 2; heading 90 gives "Mobile 7" with
                // stdDev 5.
                if (value > 360)
                {
                    Name = "Remote " + RemoteID.ToString();
                    stdDev = 2;
                }
                else
                {
                    Name = "Mobile " + RemoteID.ToString();
                    // The event fires after base.Heading is updated, so handlers read the
                    // new heading.
                    headingChanged = value != heading;
                    stdDev = 5;
                }

                base.Heading = value;
                if (headingChanged && SiteHeadingChanged != null)
                    SiteHeadingChanged(this, new EventArgs());
            }
        }

        public override void PaintSite(System.Drawing.Graphics graphics, System.Drawing.Point pLoc)
        {
            base.PaintSite(graphics, pLoc);
            // Draws a 6 by 6 dot centred on pLoc over the base drawing, only for enabled sites.
            if (enabled)
                graphics.FillEllipse(new SolidBrush(updateColor),
                    new Rectangle(new Point(pLoc.X - 3, pLoc.Y - 3), new Size(6, 6)));
        }
    }
}
