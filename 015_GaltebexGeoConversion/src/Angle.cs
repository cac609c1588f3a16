using System;
using System.Globalization;

namespace Galtebex.GeoConversion
{
    /// <summary>
    /// An angle held as signed decimal degrees (south and west are negative).
    /// </summary>
    [Serializable]
    public class Angle
    {
        public enum AngleFormat { DECIMAL_DEGREES, DECIMAL_MINUTES, DecimalDegrees = DECIMAL_DEGREES };

        private double value;

        /// <summary>
        /// Signed decimal degrees.
        /// </summary>
        public double Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Whole degrees of the size of the angle; the sign is given by the direction.
        /// </summary>
        public int degrees
        {
            get { return (int)(TotalSeconds / 3600.0); }
        }

        /// <summary>
        /// Whole minutes of the size of the angle.
        /// </summary>
        public int minutes
        {
            get { return (int)((TotalSeconds - degrees * 3600.0) / 60.0); }
        }

        /// <summary>
        /// Seconds of the size of the angle.
        /// </summary>
        public double seconds
        {
            get { return TotalSeconds - degrees * 3600.0 - minutes * 60.0; }
        }

        // Rounded to a microsecond of arc, so that 10.1 gives 10 6' 0" rather than 10 5' 59.99999".
        private double TotalSeconds
        {
            get { return Math.Round(Math.Abs(value) * 3600.0, 6); }
        }

        public Angle(double deg)
        {
            value = deg;
        }

        /// <summary>
        /// Reads back the text that ToString(AngleFormat.DecimalDegrees) wrote; empty text gives 0.
        /// </summary>
        public Angle(string deg)
        {
            double.TryParse(deg, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// DECIMAL_DEGREES gives "-33.868800", DECIMAL_MINUTES gives "-33 52.1280".
        /// </summary>
        public string ToString(AngleFormat format)
        {
            if (format == AngleFormat.DECIMAL_MINUTES)
            {
                double min = Math.Round(Math.Abs(value) * 60.0, 4);
                int deg = (int)(min / 60.0);
                return (value < 0 ? "-" : "") + deg.ToString(CultureInfo.InvariantCulture) + " " +
                    (min - deg * 60.0).ToString("00.0000", CultureInfo.InvariantCulture);
            }
            return value.ToString("0.000000", CultureInfo.InvariantCulture);
        }
    }
}
