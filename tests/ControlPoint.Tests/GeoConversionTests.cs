/*
 * Checks the geographic conversions. MGRS text made from a latitude and longitude must match
 * strings worked out beforehand and must parse back close to the start point. Incomplete MGRS text
 * must give an error code, not an exception. A southern latitude must be negative and must survive
 * a round trip through its text.
 */
using System;
using Galtebex.GeoConversion;
using Xunit;

namespace ControlPoint.Tests
{
    public class GeoConversionTests
    {
        // Expected texts worked out beforehand with GeographicLib's GeoConvert (WGS84, truncated).
        [Theory]
        [InlineData(38.8895, -77.0352, 5, "18SUJ2348606483")]
        [InlineData(38.8895, -77.0352, 1, "18SUJ20")]
        [InlineData(-33.8568, 151.2153, 5, "56HLH3490052288")]
        [InlineData(-33.8568, 151.2153, 1, "56HLH35")]
        public void MgrsTextIsRightAndParsesBackWithinPrecision(double lat, double lon, int precision, string expected)
        {
            GeographicalLocation loc = new GeographicalLocation(lat, lon);
            string text = loc.ToString(GeographicalLocation.LocationFormat.MGRS, precision);
            Assert.Equal(expected, text);

            double latRad, lonRad;
            Assert.Equal(0, MGRS.Convert_MGRS_To_Geodetic(text, out latRad, out lonRad));
            // With precision digits per axis the text is exact to 10^(5 − precision) m, so
            // precision 5 gives 1 m and precision 1 gives 10 km.
            double metres = Math.Pow(10, 5 - precision);
            // A degree of latitude is about 111320 m. For longitude that is scaled by cos(lat),
            // about 0.778 at 38.89°.
            Assert.InRange((latRad * 180 / Math.PI - lat) * 111320.0, -metres, metres);
            Assert.InRange((lonRad * 180 / Math.PI - lon) * 111320.0 * Math.Cos(lat * Math.PI / 180), -metres, metres);
        }

        [Fact]
        public void PartialMgrsTextIsRefusedWithoutException()
        {
            double lat, lon;
            // The texts are empty, cut short at each stage, carry an odd number of digits, use the
            // letter I, or give zone 61. Each must return a nonzero code.
            foreach (string partial in new[] { "", "1", "18S", "18SU", "18SUJ2", "18SUJ234", "18SIJ23", "61SUJ23" })
            {
                Assert.NotEqual(0, MGRS.Convert_MGRS_To_Geodetic(partial, out lat, out lon));
            }
        }

        [Fact]
        public void LatitudeStringRoundTripsAndSouthIsNegative()
        {
            Latitude south = new Latitude(Latitude.LatDir.SOUTH, 33.8568);
            Assert.Equal(-33.8568, south.Value);
            Assert.Equal(Latitude.LatDir.South, south.Direction);

            // Parses the decimal-degrees text the first latitude writes.
            Latitude back = new Latitude(south.ToString(Angle.AngleFormat.DecimalDegrees));
            Assert.Equal(-33.8568, back.Value, 6);
            Assert.Equal(33, back.degrees);
            Assert.Equal(51, back.minutes);
            // 0.8568° is 51.408′, so 51′ and 0.408 × 60 = 24.48″.
            Assert.Equal(24.48, back.seconds, 6);
            // Empty text reads as 0 and does not throw.
            Assert.Equal(0.0, new Latitude("").Value);
        }
    }
}
