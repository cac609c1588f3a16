using System;
using System.Text;
using Galtebex.GPSTime;
using Xunit;

namespace ControlPoint.Tests
{
    public class GPSTimeTests
    {
        // Copies a chunk into the buffer where the serial read would put it, then hands it on.
        private static void Receive(byte[] buffer, ref int index, string chunk)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(chunk);
            Array.Copy(bytes, 0, buffer, index, bytes.Length);
            GPSTimeSynchronizer.ProcessGpsData(buffer, ref index, bytes.Length);
        }

        [Fact]
        public void GgaSentenceGivesTimeOffsetAndFix()
        {
            // A GPS clock one hour ahead of this PC, with fractional seconds as receivers send them.
            string time = DateTime.UtcNow.AddHours(1).ToString("HHmmss") + ".00";
            byte[] buffer = new byte[1024];
            int index = 0;

            try
            {
                Receive(buffer, ref index, "$GPGGA," + time + ",4807.038,N,011");
                Assert.NotEqual(0, index);
                Receive(buffer, ref index, "31.000,W,1,08,0.9,545.4,M,46.9,M,,*47\r\n");

                Assert.Equal(0, index);
                Assert.True(GPSTimeSynchronizer.GpsConnected);
                Assert.InRange(GPSTimeSynchronizer.TimeDifference.TotalSeconds, -3603, -3597);
                Assert.Equal(48.1173, GPSTimeSynchronizer.Location.latitude.Value, 4);
                Assert.Equal(-11.5167, GPSTimeSynchronizer.Location.longitude.Value, 4);

                // A move along one axis only still updates the fix.
                Receive(buffer, ref index, "$GPGGA," + time + ",4808.038,N,01131.000,W,1,08,0.9,545.4,M,46.9,M,,*47\r\n");
                Assert.Equal(48.1340, GPSTimeSynchronizer.Location.latitude.Value, 4);
            }
            finally
            {
                // Back to this PC's clock for the tests that read GPSTimeSynchronizer.Now.
                DateTime now = DateTime.UtcNow;
                GPSTimeSynchronizer.CalculateTimeDifference(now.Hour, now.Minute, now.Second);
            }
        }
    }
}
