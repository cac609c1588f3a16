/*
 * Tracks a mobile site from the frames that MPTSite passes in. The first byte of each frame
 * selects either a relative bearing report or an NMEA sentence: GGA for position, VTG for GPS
 * track and speed, or HDM for compass heading. GPS and compass headings are stored apart and
 * merged by Heading, which drives both the painted arrow and the turn of relative bearings into
 * absolute ones. Events announce each parsed sentence, and an open MobileDataDisplay window is
 * refreshed. Compass calibration is a loop of commands to the port learned from the last HDM
 * frame, advanced by CalCompassDlg callbacks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO.Ports;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using Galtebex.NetworkMonitoring;
using Galtebex.GeoConversion;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
    public class MPTMobileSite : MPTSite
    {
        /// <summary>
        /// Each heading holds -1 until its source reports, so a value of 0 or more means that
        /// source (or the Heading setter) has supplied one.
        /// </summary>
        private double gpsHeading = -1;
        private double compassHeading = -1;

        public event System.EventHandler CompassMessageReceived;
        public event System.EventHandler GPSVTGMessageReceived;
        public event System.EventHandler ReceiverMessageReceived;
        public event System.EventHandler LocationChanged;
        public event System.EventHandler HeadingChanged;

        public delegate void SiteOffFrequencyEventHandler(object sender, MobileFreqChangeEventArgs e);
        public event SiteOffFrequencyEventHandler MobileSiteOffFrequency;

        /// <summary>
        /// Taken from the GGA altitude field and passed to the declination calculation when a
        /// compass sentence arrives.
        /// </summary>
        private double altitude;

        /// <summary>
        /// Copied from byte 2 of the last HDM frame; calibration commands use it as their target
        /// and overwrite their first byte with it.
        /// </summary>
        private byte compassPort;
        private CalCompassDlg calCompassDlg;

        private double speed;

        /// <summary>
        /// Always kept in 0 .. MaxMobileSites-1 by IncrementColor, so it can index
        /// MobileSiteColors.
        /// </summary>
        private int colorIndex;

        private MobileDataDisplay mobileDataDisplay;

        public double Heading
        {
            // With a compass, GPS track is trusted only above speed 4.0 and the compass is used
            // otherwise; without one, GPS is used and may still be -1. Example: compass 90, GPS
            // 100, speed 3 gives 90; speed 5 gives 100.
            get
            {
                if (compassHeading >= 0)
                {
                    if (speed > 4.0)
                        return gpsHeading;
                    else
                        return compassHeading;
                }
                else
                {
                    return gpsHeading;
                }
            }
            set
            {
                // Setting forces both sources to the same value, so -1 clears the heading
                // whichever source is in use.
                compassHeading = value;
                gpsHeading = value;
            }
        }

        public double Speed
        {
            get { return speed; }
        }

        public int ColorIndex
        {
            get { return colorIndex; }
        }

        public void IncrementColor()
        {
            // Pre-increments and wraps to 0. With MaxMobileSites 4, index 3 becomes 0, not 4.
            if(++colorIndex == OptionsDialog.MaxMobileSites)
                colorIndex = 0;

            color = OptionsDialog.MobileSiteColors[colorIndex];
        }

        public override void PaintSite(Graphics graphics, Point pLoc)
        {
            // Nothing is drawn until some heading exists, since the arrow's direction depends on
            // it.
            if (visible && Heading >= 0)
            {
                GraphicsPath path = new GraphicsPath();
                Point[] endPoints = new Point[4];

                fSize.Width = OptionsDialog.MobileSiteSize;
                fSize.Height = OptionsDialog.MobileSiteSize;

                // Arrow tip, half the size out along the heading. Screen Y grows downward, so
                // cosine is subtracted. Heading 0 with width 20 puts the tip 10 pixels straight
                // above pLoc.
                endPoints[0] = new Point(pLoc.X + (int)(size.Width / 2.0 * Math.Sin(Heading * Math.PI / 180)),
                                         pLoc.Y - (int)(size.Width / 2.0 * Math.Cos(Heading * Math.PI / 180)));
                // Rear corners lie at heading +135 and +225 degrees. With heading 0 and width 20
                // this one lands at about (+7, +7) from the centre.
                endPoints[1] = new Point(pLoc.X + (int)(size.Width / 2.0 * Math.Sin((Heading + 135) * Math.PI / 180)),
                                         pLoc.Y - (int)(size.Width / 2.0 * Math.Cos((Heading + 135) * Math.PI / 180)));
                // The notch sits a quarter size behind the centre, which gives the arrowhead its
                // swept-back shape.
                endPoints[2] = new Point(pLoc.X - (int)(size.Width / 4.0 * Math.Sin(Heading * Math.PI / 180)),
                                         pLoc.Y + (int)(size.Width / 4.0 * Math.Cos(Heading * Math.PI / 180)));
                endPoints[3] = new Point(pLoc.X + (int)(size.Width / 2.0 * Math.Sin((Heading + 225) * Math.PI / 180)),
                                         pLoc.Y - (int)(size.Width / 2.0 * Math.Cos((Heading + 225) * Math.PI / 180)));

                path.AddLines(endPoints);

                if (enabled)
                {
                    Brush brush = new SolidBrush(color);
                    graphics.FillPath(brush, path);
                }
                else
                {
                    Pen pen = new Pen(color, 2);

                    // DrawLines leaves the shape open, so the last-to-first segment is added to
                    // close the outline of a disabled site.
                    graphics.DrawLines(pen, endPoints);
                    graphics.DrawLine(pen, endPoints[3], endPoints[0]);
                }

                path.Dispose();
            }
        }

        public void ShowMobileDataDisplay()
        {
            // Only one window is kept. The FormClosed handler clears the field so the next call
            // opens a fresh one.
            if (mobileDataDisplay == null)
            {
                mobileDataDisplay = new MobileDataDisplay();
                mobileDataDisplay.FormClosed += new FormClosedEventHandler(mobileDataDisplay_FormClosed);
                mobileDataDisplay.Show();
            }
            
        }

        private void mobileDataDisplay_FormClosed(object sender, FormClosedEventArgs e)
        {
            mobileDataDisplay = null;
        }

        protected override void GetDataFromUndecodedMessage(MessageCompleteEventArgs e)
        {
            // Byte 0 of the accumulated frame selects the format: 0x00 is a bearing report, 0x26
            // wraps an NMEA sentence, and anything else is ignored.
            switch (e.SerialData.accBuf[0])
            {
                case 0x00:
                    // Comma-separated ASCII from byte 2: field 0 is the bearing relative to the
                    // vehicle, field 1 is a raw S-meter count.
                    string message = Encoding.ASCII.GetString(e.SerialData.accBuf, 2, serialData.index - 2);
                    string[] components = message.Split(new char[] { ',' });
                    double bearing;

                    bearing = double.Parse(components[0], CultureInfo.InvariantCulture);

                    // Bearings of 360 or more are discarded without updating the display or
                    // bearingValue.
                    if (bearing < 360)
                    {
                        if (mobileDataDisplay != null)
                            mobileDataDisplay.Bearing = (int)Math.Round(bearing, MidpointRounding.AwayFromZero);
                        // A relative bearing only becomes absolute once a heading is known; until
                        // then just the display shows it.
                        if (Heading >= 0)
                        {
                            // Example: relative 300 with heading 90 gives 390, wrapped to 30.
                            double tempBearing = bearing + Heading;
                            if (tempBearing >= 360) tempBearing = tempBearing - 360;

                            SendRXGetFrequencyCmd(false);

                            int tempSMeter = int.Parse(components[1]);
                            // The raw count is divided by 16, rounded half away from zero, then
                            // clamped to 0..9. Example: 150/16 = 9.375 gives 9; 200/16 = 12.5
                            // rounds to 13 and is clamped to 9.
                            int sValue = (int)Math.Round((double)tempSMeter / 16, MidpointRounding.AwayFromZero);

                            if (sValue > 9) sValue = 9;
                            if (sValue < 0) sValue = 0;

                            bearingValue = new BearingUpdate((int)Math.Round(tempBearing, MidpointRounding.AwayFromZero),
                                                       sValue);
                        }
                    }
                    break;
                case 0x26:
                    {
                        // NMEA text starts at byte 3, so field 0 is the talker and sentence ID
                        // without any leading '$'.
                        string nmeaMessage = Encoding.ASCII.GetString(e.SerialData.accBuf, 3, serialData.index - 3);
                        string[] messageBlocks = nmeaMessage.Split(new char[] { ',' });

                        switch (messageBlocks[0])
                        {
                            case "GPGGA":
                                // An exception from a short or malformed sentence is swallowed by
                                // the catch below. Fields assigned before the failing step keep
                                // their new values.
                                try
                                {
                                    int ldIndex;
                                    string degrees, minutes;
                                    double lat, lon;

                                    // Latitude is ddmm.mmmm: the degrees are the digits before the
                                    // last two ahead of the point. Example: "4807.038" gives 48 +
                                    // 7.038/60 = 48.1173.
                                    ldIndex = messageBlocks[2].IndexOf('.');
                                    degrees = messageBlocks[2].Remove(ldIndex - 2);
                                    minutes = messageBlocks[2].Remove(0, 2);
                                    lat = double.Parse(degrees, CultureInfo.InvariantCulture) + double.Parse(minutes, CultureInfo.InvariantCulture) / 60;

                                    if (messageBlocks[3] == "S")
                                        lat = -lat;

                                    ldIndex = messageBlocks[4].IndexOf('.');
                                    degrees = messageBlocks[4].Remove(ldIndex - 2);
                                    // Longitude has three degree digits, so "01131.000" splits
                                    // into "011" and "31.000", giving 11.5167.
                                    minutes = messageBlocks[4].Remove(0, 3);
                                    lon = double.Parse(degrees, CultureInfo.InvariantCulture) + double.Parse(minutes, CultureInfo.InvariantCulture) / 60;

                                    if (messageBlocks[5] == "W")
                                        lon = -lon;

                                    location = new GeographicalLocation(lat, lon);
                                    // GGA field 9 is antenna altitude; the declination model reads
                                    // it.
                                    altitude = double.Parse(messageBlocks[9], CultureInfo.InvariantCulture);

                                    if (mobileDataDisplay != null)
                                        mobileDataDisplay.GeoLocation = location;

                                    if (LocationChanged != null)
                                        LocationChanged(this, new EventArgs());
                                }
                                catch (Exception) { }
                                break;
                            case "GPVTG":
                                try
                                {
                                    // VTG field 1 is true track and field 7 is the speed value
                                    // compared against the thresholds below.
                                    gpsHeading = double.Parse(messageBlocks[1], CultureInfo.InvariantCulture);
                                    speed = double.Parse(messageBlocks[7], CultureInfo.InvariantCulture);
                                    if (mobileDataDisplay != null)
                                    {
                                        mobileDataDisplay.GPSHeading = gpsHeading;
                                        mobileDataDisplay.Speed = speed;
                                    }

                                    if (GPSVTGMessageReceived != null)
                                        GPSVTGMessageReceived(this, new EventArgs());
                                    // GPS raises HeadingChanged when there is no compass and speed
                                    // exceeds 1.0, or at any speed above 4.0. This matches when
                                    // the Heading getter would return the GPS value.
                                    if ((compassHeading == -1 && speed > 1.0) ||
                                         speed > 4.0)
                                        if (HeadingChanged != null)
                                            HeadingChanged(this, new EventArgs());
                                }
                                catch (Exception) { }
                                break;
                            case "HCHDM":
                                try
                                {
                                    compassPort = e.SerialData.accBuf[2];
                                    compassHeading = double.Parse(messageBlocks[1], CultureInfo.InvariantCulture);
                                    // Declination is computed in degrees from the model file in
                                    // the startup folder using the last GGA position. It is only
                                    // shown on the display; compassHeading stays magnetic.
                                    double declination = 180 / Math.PI * LocalActiveMobileSite.CalcDeclination(altitude, location.latitude.Value,
                                                            location.longitude.Value,
                                                            Application.StartupPath + @"\WMM.COF");

                                    if (mobileDataDisplay != null)
                                    {
                                        mobileDataDisplay.Compass = compassHeading;
                                        mobileDataDisplay.Declination = declination;
                                    }

                                    if (CompassMessageReceived != null)
                                        CompassMessageReceived(this, new EventArgs());
                                    // Below speed 4.0 the compass is the active source, so only
                                    // then does a compass update announce a heading change.
                                    if (speed < 4.0)
                                        if (HeadingChanged != null)
                                            HeadingChanged(this, new EventArgs());
                                }
                                catch (Exception) { }
                                break;

                        }
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void RXGetFrequencyReceived(object sender, System.EventArgs e)
        {
            // While blockGetFreq is set, frequency replies are ignored entirely: no base handling
            // and no events.
            if (!blockGetFreq)
            {
                base.RXGetFrequencyReceived(sender, e);

                if (ReceiverMessageReceived != null)
                    ReceiverMessageReceived(this, new EventArgs());
                // The off-frequency event carries the receiver's current frequency so listeners
                // can react to the change.
                if (!SiteOnFrequency)
                {
                    if (MobileSiteOffFrequency != null)
                        MobileSiteOffFrequency(this, new MobileFreqChangeEventArgs(rx.Frequency));
                }
            }
        }

        public void CalibrateCompass()
        {
            SerialMPTCommand cmd;

            // Calibration needs a compass that has reported, because compassPort is only known
            // after an HDM sentence.
            if (compassHeading >= 0)
            {
                cmd = new SerialMPTCalCompassCommand(compassPort);
                // Each step is a single command. A reply advances the dialog, and the dialog's
                // Continue calls this method again for the next step.
                cmd.CommandReceived += new SerialCommand.CommandEventHandler(calCmd_CommandReceived);
                cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(calCmd_CommandTimedOut);
                cmd.timeOut = 2000;
                SendCommand(cmd);
            }
        }
              
        private void calCmd_CommandTimedOut(object sender, EventArgs e)
        {
            // On timeout a fixed sequence is sent as command 38 with its first byte replaced by
            // compassPort, then the dialog is closed; that close triggers
            // calCompassDlg_FormClosed.
            byte[] buf = new byte[] { (byte)'$', (byte)'=', (byte)'c', (byte)'e',
                                      (byte)'z', 0x0d };

            buf[0] = compassPort;
                
            SendCommand(new SerialMPTCommand((ushort)38, buf));
            if (calCompassDlg != null)
                calCompassDlg.Close();

            MessageBox.Show("Compass did not respond to " + (sender as SerialMPTCommand).Name +
                            " command.\r\n Compass calibration terminated",
                            "Compass Calibration Error");
        }

        private void calCmd_CommandReceived(object sender, EventArgs e)
        {
            SerialMPTCalCompassCommand cmd = sender as SerialMPTCalCompassCommand;

            // The dialog is created on the first reply and reused for the remaining steps until it
            // is closed.
            if (calCompassDlg == null)
            {
                calCompassDlg = new CalCompassDlg();
                calCompassDlg.Continue += new EventHandler(calCompassDlg_Continue);
                calCompassDlg.FormClosed += new FormClosedEventHandler(calCompassDlg_FormClosed);
                calCompassDlg.Abort += new EventHandler(calCompassDlg_Abort);
                calCompassDlg.Show();
            }

            // A NextPos of "Done" ends the loop with the scores; any other value is shown as the
            // next position to turn to.
            if (cmd.NextPos == "Done")
            {
                calCompassDlg.NoiseScore = cmd.NoiseScore;
                calCompassDlg.MagneticEnvironment = cmd.MagEnvironment;
                calCompassDlg.CalibrationComplete();
            }
            else
            {
                calCompassDlg.Heading = cmd.NextPos;
            }
        }

        private void calCompassDlg_Abort(object sender, EventArgs e)
        {
            byte[] buf = new byte[] { (byte)'$', (byte)'=', (byte)'c', (byte)'e',
                                      (byte)'z', 0x0d };

            // The same byte sequence as the timeout path, addressed to the compass port, without
            // closing the dialog.
            buf[0] = compassPort;

            SendCommand(new SerialMPTCommand((ushort)38, buf));
        }

        private void calCompassDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing the dialog, by the user or the timeout path, sends a different sequence to
            // the compass. Clearing the field lets a later calibration open a new dialog.
            byte[] buf = new byte[] { (byte)'$', (byte)'s', 0x0d };

            buf[0] = compassPort;

            SendCommand(new SerialMPTCommand((ushort)38, buf));
            calCompassDlg = null;
        }

        private void calCompassDlg_Continue(object sender, EventArgs e)
        {
            CalibrateCompass();
        }
    }
}
