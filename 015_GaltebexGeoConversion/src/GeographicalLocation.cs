using System;

namespace Galtebex.GeoConversion
{
    /// <summary>
    /// A position on WGS84 as a latitude and a longitude.
    /// </summary>
    [Serializable]
    public class GeographicalLocation
    {
        public enum LocationFormat { DECIMAL_DEGREES, DECIMAL_MINUTES, MGRS, FOUR_PARAM_MGRS };

        public Latitude latitude;
        public Longitude longitude;

        /// <summary>
        /// Longitude in degrees, the map's x axis.
        /// </summary>
        public double X
        {
            get { return longitude.Value; }
        }

        public GeographicalLocation() : this(0.0, 0.0) { }

        public GeographicalLocation(double lat, double lon) : this(new Latitude(lat), new Longitude(lon)) { }

        public GeographicalLocation(Latitude lat, Longitude lon)
        {
            latitude = lat;
            longitude = lon;
        }

        /// <summary>
        /// MGRS text is given to 1 m (5 digits).
        /// </summary>
        public string ToString(LocationFormat format)
        {
            return ToString(format, 5);
        }

        /// <summary>
        /// precision is the number of MGRS digits for each of easting and northing (0 to 5).
        /// MGRS is compact ("18SUJ2348006470"); FOUR_PARAM_MGRS puts spaces between zone and band,
        /// square, easting and northing ("18S UJ 23480 06470").
        /// </summary>
        public string ToString(LocationFormat format, int precision)
        {
            switch (format)
            {
                case LocationFormat.MGRS:
                    return MGRS.Convert_Geodetic_To_MGRS(latitude.Value, longitude.Value, precision, "");
                case LocationFormat.FOUR_PARAM_MGRS:
                    return MGRS.Convert_Geodetic_To_MGRS(latitude.Value, longitude.Value, precision, " ");
                case LocationFormat.DECIMAL_MINUTES:
                    return latitude.ToString(Angle.AngleFormat.DECIMAL_MINUTES) + ", " + longitude.ToString(Angle.AngleFormat.DECIMAL_MINUTES);
                default:
                    return latitude.ToString(Angle.AngleFormat.DECIMAL_DEGREES) + ", " + longitude.ToString(Angle.AngleFormat.DECIMAL_DEGREES);
            }
        }
    }
}
