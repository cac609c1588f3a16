using System;
using System.Globalization;
using System.Text;

namespace Galtebex.GeoConversion
{
    /// <summary>
    /// Conversions between WGS84 latitude/longitude and MGRS text, through UTM (Transverse
    /// Mercator, Krueger series to third order in n). Only the UTM latitudes (80S to 84N) are
    /// handled; the polar (UPS) areas are not.
    /// </summary>
    public static class MGRS
    {
        private const double a = 6378137.0;
        private const double f = 1.0 / 298.257223563;
        private const double k0 = 0.9996;
        private const double falseEasting = 500000.0;
        private const double southFalseNorthing = 10000000.0;

        private const string bandLetters = "CDEFGHJKLMNPQRSTUVWX";
        private const string rowLetters = "ABCDEFGHJKLMNPQRSTUV";
        private static readonly string[] columnLetters = { "ABCDEFGH", "JKLMNPQR", "STUVWXYZ" };

        private static readonly double n = f / (2.0 - f);
        private static readonly double A = a / (1.0 + n) * (1.0 + n * n / 4.0 + n * n * n * n / 64.0);
        private static readonly double[] alpha = { n / 2.0 - 2.0 / 3.0 * n * n + 5.0 / 16.0 * n * n * n, 13.0 / 48.0 * n * n - 3.0 / 5.0 * n * n * n, 61.0 / 240.0 * n * n * n };
        private static readonly double[] beta = { n / 2.0 - 2.0 / 3.0 * n * n + 37.0 / 96.0 * n * n * n, 1.0 / 48.0 * n * n + 1.0 / 15.0 * n * n * n, 17.0 / 480.0 * n * n * n };
        private static readonly double[] delta = { 2.0 * n - 2.0 / 3.0 * n * n - 2.0 * n * n * n, 7.0 / 3.0 * n * n - 8.0 / 5.0 * n * n * n, 56.0 / 15.0 * n * n * n };

        /// <summary>
        /// Parses an MGRS reference (zone, band, 100 km square and 0 to 5 digits each of easting
        /// and northing; spaces and lower case allowed) to the south-west corner of the square it
        /// names. Returns 0 on success, 1 when the text is not a whole reference.
        /// </summary>
        /// <param name="latitude">latitude in radians</param>
        /// <param name="longitude">longitude in radians</param>
        public static int Convert_MGRS_To_Geodetic(string mgrs, out double latitude, out double longitude)
        {
            latitude = 0;
            longitude = 0;
            string s = (mgrs ?? "").Replace(" ", "").ToUpperInvariant();
            int i = 0;
            while (i < s.Length && i < 2 && char.IsDigit(s[i]))
            {
                i++;
            }
            int digits = s.Length - i - 3;
            if (i == 0 || digits < 0 || digits > 10 || digits % 2 != 0)
            {
                return 1;
            }
            int zone = int.Parse(s.Substring(0, i), CultureInfo.InvariantCulture);
            int band = bandLetters.IndexOf(s[i]);
            int column = columnLetters[(zone + 2) % 3].IndexOf(s[i + 1]);
            int row = rowLetters.IndexOf(s[i + 2]);
            if (zone < 1 || zone > 60 || band < 0 || column < 0 || row < 0)
            {
                return 1;
            }
            double easting = (column + 1) * 100000.0;
            double northing = ((row - (zone % 2 == 0 ? 5 : 0) + 20) % 20) * 100000.0;
            if (digits > 0)
            {
                string e = s.Substring(i + 3, digits / 2);
                string nn = s.Substring(i + 3 + digits / 2);
                double scale = Math.Pow(10, 5 - digits / 2);
                int ev, nv;
                if (!int.TryParse(e, NumberStyles.None, CultureInfo.InvariantCulture, out ev) ||
                    !int.TryParse(nn, NumberStyles.None, CultureInfo.InvariantCulture, out nv))
                {
                    return 1;
                }
                easting += ev * scale;
                northing += nv * scale;
            }

            // The row letters repeat every 2000 km; the band's southern edge picks the cycle.
            double bandSouth = -80.0 + band * 8.0;
            bool south = bandSouth < 0;
            double edgeE, edgeN;
            ToUTM(bandSouth * Math.PI / 180.0, 0, south, out edgeE, out edgeN);
            while (northing < edgeN - 100000.0)
            {
                northing += 2000000.0;
            }

            double lon0 = (zone * 6 - 183) * Math.PI / 180.0;
            double xi = (northing - (south ? southFalseNorthing : 0)) / (k0 * A);
            double eta = (easting - falseEasting) / (k0 * A);
            double xi1 = xi, eta1 = eta;
            for (int j = 1; j <= 3; j++)
            {
                xi1 -= beta[j - 1] * Math.Sin(2 * j * xi) * Math.Cosh(2 * j * eta);
                eta1 -= beta[j - 1] * Math.Cos(2 * j * xi) * Math.Sinh(2 * j * eta);
            }
            double chi = Math.Asin(Math.Sin(xi1) / Math.Cosh(eta1));
            latitude = chi;
            for (int j = 1; j <= 3; j++)
            {
                latitude += delta[j - 1] * Math.Sin(2 * j * chi);
            }
            longitude = lon0 + Math.Atan2(Math.Sinh(eta1), Math.Cos(xi1));
            return 0;
        }

        /// <summary>
        /// MGRS text of a position in degrees, truncated to precision digits (0 to 5) each of easting
        /// and northing, the parts joined by separator. Empty outside 80S to 84N.
        /// </summary>
        internal static string Convert_Geodetic_To_MGRS(double latDeg, double lonDeg, int precision, string separator)
        {
            if (double.IsNaN(latDeg) || double.IsNaN(lonDeg) || latDeg < -80.0 || latDeg > 84.0)
            {
                return "";
            }
            precision = Math.Max(0, Math.Min(5, precision));
            lonDeg = lonDeg - 360.0 * Math.Floor((lonDeg + 180.0) / 360.0);
            int zone = Math.Min(60, (int)Math.Floor((lonDeg + 180.0) / 6.0) + 1);
            // The irregular zones of south-west Norway and of Svalbard.
            if (latDeg >= 56.0 && latDeg < 64.0 && lonDeg >= 3.0 && lonDeg < 12.0)
            {
                zone = 32;
            }
            else if (latDeg >= 72.0 && lonDeg >= 0.0 && lonDeg < 42.0)
            {
                zone = lonDeg < 9.0 ? 31 : lonDeg < 21.0 ? 33 : lonDeg < 33.0 ? 35 : 37;
            }
            int band = Math.Min(19, (int)Math.Floor((latDeg + 80.0) / 8.0));

            double easting, northing;
            ToUTM(latDeg * Math.PI / 180.0, (lonDeg - (zone * 6 - 183)) * Math.PI / 180.0, latDeg < 0, out easting, out northing);
            int e100k = Math.Max(1, Math.Min(8, (int)Math.Floor(easting / 100000.0)));
            int n100k = (int)Math.Floor(northing / 100000.0) % 20;

            StringBuilder sb = new StringBuilder();
            sb.Append(zone.ToString("00", CultureInfo.InvariantCulture)).Append(bandLetters[band]).Append(separator);
            sb.Append(columnLetters[(zone + 2) % 3][e100k - 1]).Append(rowLetters[(n100k + (zone % 2 == 0 ? 5 : 0)) % 20]);
            if (precision > 0)
            {
                double scale = Math.Pow(10, 5 - precision);
                string fmt = new string('0', precision);
                sb.Append(separator).Append(Math.Floor((easting % 100000.0) / scale).ToString(fmt, CultureInfo.InvariantCulture));
                sb.Append(separator).Append(Math.Floor((northing % 100000.0) / scale).ToString(fmt, CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// UTM easting and northing (m) of a latitude and a longitude from the central meridian,
        /// both in radians.
        /// </summary>
        private static void ToUTM(double lat, double dLon, bool south, out double easting, out double northing)
        {
            double c = 2.0 * Math.Sqrt(n) / (1.0 + n);
            double sinLat = Math.Sin(lat);
            double t = Math.Sinh(Atanh(sinLat) - c * Atanh(c * sinLat));
            double xi1 = Math.Atan2(t, Math.Cos(dLon));
            double eta1 = Atanh(Math.Sin(dLon) / Math.Sqrt(1.0 + t * t));
            double xi = xi1, eta = eta1;
            for (int j = 1; j <= 3; j++)
            {
                xi += alpha[j - 1] * Math.Sin(2 * j * xi1) * Math.Cosh(2 * j * eta1);
                eta += alpha[j - 1] * Math.Cos(2 * j * xi1) * Math.Sinh(2 * j * eta1);
            }
            easting = falseEasting + k0 * A * eta;
            northing = (south ? southFalseNorthing : 0) + k0 * A * xi;
        }

        private static double Atanh(double x)
        {
            return 0.5 * Math.Log((1.0 + x) / (1.0 - x));
        }
    }
}
