using System;
using System.Linq;
using System.Globalization;
using Galtebex.GeoConversion;
using Galtebex.GPSTime;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// NMEA GGA Message (GPS Date / Time and Latitude / Longitude values)
    /// </summary>
    public class SerialNMEAGGAMessage : SerialNMEAMessage
    {
        private DateTime time;

        // time when the latitude and longitude was valid
        public DateTime Time { get { return time; } }

        private Latitude latitude;
        public Latitude Latitude { get { return latitude; } }

        private Longitude longitude;
        public Longitude Longitude { get { return longitude; } }

        // M (meters)
        private double altitude;
        public double Altitude { get { return altitude; } }

        private int quality;

        public SerialNMEAGGAMessage() 
        {
            this.Name = "GPGGA";
        }

        public override bool Decode(byte[] buffer)
        {
            // GGA carries up to fifteen comma fields after the sentence name, so sixteen slots are
            // set before base.Decode fills them.
            this.msgFields = new string[16];
            if (base.Decode(buffer))
            {
                try
                {
                    //quality
                    quality = (byte)msgFields[6][0] - 0x30;
                    //quality 0 = no data
                    if (quality > 0)
                    {
                        // Each step returns false on an empty field, and the fields set before
                        // that step keep their new values.
                        if (!GetTime())
                            return false;

                        if (!GetLatitude())
                            return false;

                        if (!GetLongitude())
                            return false;

                        if (!GetAltitude())
                            return false;

                        return true;
                    }
                }
                catch (Exception) { return false; }
            }

            return false;
        }

        /// <summary>
        /// Extract Altitude
        /// </summary>
        /// <returns></returns>
        private bool GetAltitude()
        {
            if (msgFields[9].Length > 0)
            {
                altitude = Convert.ToDouble(msgFields[9], CultureInfo.InvariantCulture);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Configure the GPS clock to the NMEA sentence if GPS time is selected in Options in the Tools Menu.
        /// Otherwise use the date from GPS, and time from NMEA sentence
        /// </summary>
        /// <returns></returns>
        private bool GetTime()
        {
            if (msgFields[1].Length > 0)
            {
                // Extract the time from the format 113420, but we don't know how many fractions of a 
                // second.  It seems like it changes somewhat. Ignore anything after the decimal point for now.
                // Separate out time fields
                string second = msgFields[1].Substring(4, 2);
                string minute = msgFields[1].Substring(2, 2);
                string hour = msgFields[1].Substring(0, 2);

                Int32 h = Convert.ToInt32(hour);
                Int32 m = Convert.ToInt32(minute);
                Int32 s = Convert.ToInt32(second);
                
                // With GPS time enabled, the sentence time adjusts the synchronizer and the
                // corrected clock is taken; otherwise only the date comes from the synchronizer.
                if(Utilities.OptionsDialog.GpsTimeEnabled)
                {
                    Galtebex.GPSTime.GPSTimeSynchronizer.CalculateTimeDifference(h, m, s);
                    time = GPSTimeSynchronizer.Now;
                }
                else
                {
                    DateTime now = Galtebex.GPSTime.GPSTimeSynchronizer.Now;
                    time = new DateTime(now.Year, now.Month, now.Day, h, m, s);
                }
                   
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Extract Latitude
        /// </summary>
        /// <returns></returns>
        private bool GetLatitude()
        {
            if (msgFields[2].Length > 0)
            {
                // convert the degrees
                string sDegree = msgFields[2].Substring(0, 2);
                Double degree = Convert.ToDouble(sDegree);

                // convert the minutes
                string sMinutes = msgFields[2].Substring(2);
                degree += (Convert.ToDouble(sMinutes, CultureInfo.InvariantCulture)) / 60;

                // convert the N/S
                Latitude.LatDir dir;
                // Anything other than 'N', including an unexpected letter, is taken as south.
                if (msgFields[3][0] == 'N')
                    dir = Latitude.LatDir.NORTH;
                else
                    dir = Latitude.LatDir.SOUTH;

                // create the object
                latitude = new Latitude(dir, degree);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Extract Longiutde
        /// </summary>
        /// <returns></returns>
        private bool GetLongitude()
        {
            if (msgFields[4].Length > 0)
            {
                // convert the degrees
                string sDegree = msgFields[4].Substring(0, 3);
                Double degree = Convert.ToDouble(sDegree);

                // convert the minutes
                string sMinutes = msgFields[4].Substring(3);
                degree += (Convert.ToDouble(sMinutes, CultureInfo.InvariantCulture)) / 60;

                // convert the E/W
                Longitude.LongDir dir;
                // Anything other than 'E' is taken as west.
                if (msgFields[5][0] == 'E')
                    dir = Longitude.LongDir.EAST;
                else
                    dir = Longitude.LongDir.WEST;

                // create the object
                longitude = new Longitude(dir, degree);

                return true;
            }

            return false;
        }
    }
}
