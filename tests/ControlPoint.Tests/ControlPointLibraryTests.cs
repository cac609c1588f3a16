/*
 * Tests the control-point library through its public types: fixing and averaging bearings,
 * converting map pixels, writing KML, decoding serial and MPT frames, building receiver commands,
 * timing out commands and round-tripping the remote slave message. Two small helpers build
 * bearings from sites whose lines cross at a known point, so the expected positions can be checked
 * to six places. Several tests change static state on OptionsDialog, GoogleEarth and Encryptor.
 * Most of these load options into a fresh mission folder first, and flags are put back in finally
 * blocks. The shared xUnit collection keeps these tests from running alongside the other classes
 * that touch the same statics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Galtebex.ControlPointLibrary;
using Galtebex.CRC;
using Galtebex.GeoConversion;
using Galtebex.GPSTime;
using Galtebex.NetworkMessaging;
using Galtebex.Utilities;
using Xunit;

namespace ControlPoint.Tests
{
    /// <summary>
    /// Tests in one named xUnit collection run one at a time, which these need because
    /// OptionsDialog and the other statics they set are process-wide.
    /// </summary>
    [Collection("OptionsDialog")]
    public class ControlPointLibraryTests
    {
        /// <summary>A bearing as a site at (lat, lon) with a standard deviation of 2 degrees reports it.</summary>
        private static Bearing MakeBearing(double lat, double lon, int value)
        {
            Bearing b = new Bearing();
            b.Value = value;
            b.stdDev = 2.0;
            // This start location is the only position a bearing carries here, so PositionEstimate
            // must fix from these points.
            b.Display.startLocation = new GeographicalLocation(lat, lon);
            return b;
        }

        /// <summary>Three bearings that cross at (40 + d, -100 + d).</summary>
        private static List<Bearing> CrossingBearings(double d)
        {
            // Each line passes through the crossing. The site at latitude 40 looking due east (90)
            // runs along latitude 40 to longitude -100. The site at longitude -100 looking north
            // (0) runs up to latitude 40. The site south-west of the crossing looks at 45 straight
            // toward it. Shifting every site by d moves the crossing by d.
            return new List<Bearing>
            {
                MakeBearing(40.0 + d, -100.1 + d, 90),
                MakeBearing(39.9 + d, -100.0 + d, 0),
                MakeBearing(39.9 + d, -100.1 + d, 45),
            };
        }

        [Fact]
        public void CrossingBearingsGiveAnEstimateAtTheirCrossingAndParallelOnesNone()
        {
            PositionEstimate pe = new PositionEstimate(CrossingBearings(0), DateTime.Now);

            Assert.True(pe.EstimateGood);
            Assert.Equal(40.0, pe.EstimatedLocation.latitude.Value, 6);
            Assert.Equal(-100.0, pe.EstimatedLocation.longitude.Value, 6);
            // The error ellipse axes must be positive yet below 0.05, since all three lines meet
            // at one point with 2 degree spreads.
            Assert.True(pe.Ellipse.a > 0 && pe.Ellipse.a < 0.05);
            Assert.True(pe.Ellipse.b > 0 && pe.Ellipse.b < 0.05);
            Assert.True(pe.Ellipse.cep > 0);

            // Two bearings pointing due north from different longitudes never meet, so the
            // estimate must not be marked good.
            List<Bearing> parallel = new List<Bearing> { MakeBearing(40.0, -100.1, 0), MakeBearing(40.0, -100.0, 0) };
            Assert.False(new PositionEstimate(parallel, DateTime.Now).EstimateGood);
        }

        [Fact]
        public void BearingOlderThanAllInTheListIsKeptAsTheOldest()
        {
            BearingList list = new BearingList();
            Bearing newer = MakeBearing(40.0, -100.0, 90), older = MakeBearing(40.0, -100.0, 80);
            newer.time = DateTime.Now;
            older.time = newer.time.AddSeconds(-1);
            // The older bearing is added last, yet the list must still report it as Oldest, so
            // arrival order is not taken as age.
            list.Add(newer);
            list.Add(older);

            Assert.Equal(2, list.Count);
            Assert.Same(newer, list.MostRecent);
            Assert.Same(older, list.Oldest);
        }

        [Fact]
        public void AverageIsTakenOverThreeOverlappingEarlierEstimates()
        {
            PositionEstimateList list = new PositionEstimateList();
            DateTime t = DateTime.Now;
            for (int i = 0; i < 3; i++)
            {
                // This gives crossings at latitudes 40.000, 40.001 and 40.002 and longitudes
                // -100.000, -99.999 and -99.998, one second apart.
                list.Add(new PositionEstimate(CrossingBearings(0.001 * i), t.AddSeconds(i)));
            }
            // Three estimates do not yet give an average.
            Assert.Null(list.AverageLocation);

            list.Add(new PositionEstimate(CrossingBearings(0.003), t.AddSeconds(3)));

            // The average is over the three earlier estimates, not the new one: (40.000 + 40.001 +
            // 40.002) / 3 = 40.001, and likewise -99.999 for longitude. Including 40.003 would
            // give 40.0015, which fails at five places.
            Assert.Equal(40.001, list.AverageLocation.latitude.Value, 5);
            Assert.Equal(-99.999, list.AverageLocation.longitude.Value, 5);
        }

        [Fact]
        public void MapFileCornersConvertLocationsToPixelsAndBack()
        {
            // A fresh mission folder and freshly loaded options keep settings left by other tests
            // out, and the Google Earth folder is pointed inside it too.
            string dir = UtilitiesTests.NewMission();
            OptionsDialog.LoadOptions();
            GoogleEarth.GoogleEarthFileFolder = Path.Combine(dir, "GoogleEarth");
            string mapFile = Path.Combine(dir, "map.bmp");
            // A blank 200 by 100 bitmap becomes the map image whose pixel grid the assertions
            // below use.
            using (Bitmap bmp = new Bitmap(200, 100))
            {
                bmp.Save(mapFile, ImageFormat.Bmp);
            }
            // The corner coordinates are appended as doubles after the image data, where NewMap
            // finds them.
            using (BinaryWriter bw = new BinaryWriter(File.Open(mapFile, FileMode.Append)))
            {
                // left, bottom, right, top, then the 8 bytes the reader skips
                bw.Write(-101.0);
                bw.Write(40.0);
                bw.Write(-99.0);
                bw.Write(41.0);
                bw.Write(0L);
            }

            using (Panel panel = new Panel())
            using (DopMapBox map = new DopMapBox())
            {
                panel.Size = new Size(300, 200);
                panel.Controls.Add(map);
                map.Panel = panel;
                map.DopData = new DopDataContainer();
                Assert.True(map.NewMap(mapFile));

                // The map spans 2 degrees of longitude over 200 pixels and 1 degree of latitude
                // over 100 pixels. Longitude -100.0 is therefore (1/2) × 200 = 100 pixels from the
                // left edge, and latitude 40.5 is (0.5/1) × 100 = 50 pixels down from the top.
                Assert.Equal(new Point(100, 50), map.ConvertToPoint(new GeographicalLocation(40.5, -100.0)));
                // ConvertToLocation is static, so it uses the scale of the last map loaded. An x
                // of 50 gives -101 + 50 × 0.01 = -100.5, and a y of 25 gives 41 - 25 × 0.01 =
                // 40.75.
                GeographicalLocation loc = DopMapBox.ConvertToLocation(50, 25);
                Assert.Equal(40.75, loc.latitude.Value, 6);
                Assert.Equal(-100.5, loc.longitude.Value, 6);
            }
        }

        [Fact]
        public void GoogleEarthKmlHoldsTheSiteAndItsBearingLine()
        {
            string dir = UtilitiesTests.NewMission();
            OptionsDialog.LoadOptions();
            GoogleEarth.GoogleEarthFileFolder = Path.Combine(dir, "GoogleEarth");
            DopMapGoogle google = new DopMapGoogle();
            google.NewMission();

            VirtualSite site = new VirtualSite();
            site.Name = "Hilltop";
            site.location = new GeographicalLocation(40.25, -100.5);
            Assert.True(google.AddSite(site));

            Bearing b = MakeBearing(40.25, -100.5, 90);
            b.Display.endLocation = new GeographicalLocation(40.25, -100.25);
            b.Display.color = Color.Red;
            // Bearings are drawn between PrepareForDataLoad and UpdateAfterDataLoad, and the KML
            // file is read only after the second call.
            google.PrepareForDataLoad();
            google.DisplayBearingList(new List<Bearing> { b });
            google.UpdateAfterDataLoad();

            string kml = File.ReadAllText(GoogleEarth.GoogleEarthDataFilename);
            Assert.Contains("Hilltop", kml);
            // KML writes coordinates longitude first, so the site at (40.25, -100.5) appears as
            // -100.5,40.25.
            Assert.Contains("-100.5,40.25", kml);
            Assert.Contains("LineString", kml);
            // The bearing's end point must appear in the line string as well.
            Assert.Contains("-100.25,40.25", kml);
        }

        [Fact]
        public void DFPollReplyDecodesToItsBearingAndSMeter()
        {
            // The poll for address 1 puts the single-DF request code between the two leading 0xFE
            // bytes and the trailing 0xFD, with the address ahead of 0xE0.
            SerialPollingCommand poll = new SerialPollingCommand(1);
            Assert.Equal(new byte[] { 0xFE, 0xFE, 0x01, 0xE0, (byte)DirectionFinder.DFCommands.SINGLEDFREQP, 0xFD }, poll.txCmd);

            // The reply opens with a stray 0x00 before the frame start. The bytes 0x02 and 0x75,
            // read as digits, give bearing 275, and 0x07 gives S-meter 7.
            byte[] reply = { 0x00, 0xFE, 0xFE, 0xE0, 0x01, (byte)DirectionFinder.DFCommands.SINGLEDFREQP, 0x02, 0x75, 0x07, 0x01, 0xFD };
            LocalDirectConnectedSite.LocalSerialData data = new LocalDirectConnectedSite.LocalSerialData(0);
            Array.Copy(reply, data.buffer, reply.Length);
            data.nBytesRead = reply.Length;
            byte[] frame = null;
            SiteDataDecoderSerial decoder = new SiteDataDecoderSerial();
            // MessageComplete hands over the accumulated buffer, and index is the position of the
            // last byte, so the frame is index + 1 bytes long.
            decoder.MessageComplete += delegate (object sender, MessageCompleteEventArgs e)
            {
                frame = new byte[e.SerialData.index + 1];
                Array.Copy(e.SerialData.accBuf, frame, frame.Length);
            };
            // The event fires during ProcessSerialData, so frame is filled before Decode runs.
            decoder.ProcessSerialData(ref data);

            Assert.True(poll.Decode(frame));
            Assert.True(poll.valid);
            Assert.Equal(275, poll.bearing);
            Assert.Equal(7u, poll.sMeter);
        }

        [Fact]
        public void MPTFrameIsTakenOnlyWithItsCRC()
        {
            // The CRC covers a length byte, a zero byte and the payload. The frame sent is 0x02,
            // the length, a zero, the payload, the CRC low byte then high byte, and 0x03, which
            // makes 5 + 6 = 11 bytes here.
            byte[] payload = { 0x00, 0x00, (byte)'1', (byte)'2', (byte)'3' };
            byte[] crcData = new byte[payload.Length + 2];
            crcData[0] = (byte)payload.Length;
            Array.Copy(payload, 0, crcData, 2, payload.Length);
            uint crc = CRCCalculator.CalcCRC(crcData);
            byte[] frame = new byte[payload.Length + 6];
            frame[0] = 0x02;
            frame[1] = (byte)payload.Length;
            Array.Copy(payload, 0, frame, 3, payload.Length);
            frame[frame.Length - 3] = (byte)(crc & 0xFF);
            frame[frame.Length - 2] = (byte)(crc >> 8);
            frame[frame.Length - 1] = 0x03;

            int messages = 0;
            SiteDataDecoderMPT decoder = new SiteDataDecoderMPT();
            decoder.MessageComplete += delegate { messages++; };
            LocalDirectConnectedSite.LocalSerialData data = new LocalDirectConnectedSite.LocalSerialData(0);
            Array.Copy(frame, data.buffer, frame.Length);
            data.nBytesRead = frame.Length;
            decoder.ProcessSerialData(ref data);
            Assert.Equal(1, messages);

            // Flipping one bit of the CRC low byte and feeding the same bytes again must raise no
            // second message.
            data.buffer[frame.Length - 3] ^= 0x01;
            decoder.ProcessSerialData(ref data);
            Assert.Equal(1, messages);
        }

        [Fact]
        public void MPTMemoryReadOfARefusedOrEmptyChannelSaysSo()
        {
            // A reply with 0xFA where data would be is read as a refusal.
            SerialRXGetMPTMemoryCommand refused = new SerialRXGetMPTMemoryCommand(1, 5, Receiver.RXTYPE.ICOM, SerialRXAORVersionCommand.AORRXVersion.AR5000);
            Assert.True(refused.Decode(new byte[] { 0x17, 0x00, 0xFE, 0xFE, 0xE0, 0x4A, 0xFA, 0xFD }));
            Assert.True(refused.NotOk);

            SerialRXGetMPTMemoryCommand empty = new SerialRXGetMPTMemoryCommand(1, 5, Receiver.RXTYPE.ICOM, SerialRXAORVersionCommand.AORRXVersion.AR5000);
            // A reply with 0xFF just before the closing 0xFD marks the channel as empty rather
            // than refused.
            Assert.True(empty.Decode(new byte[] { 0x17, 0x00, 0xFE, 0xFE, 0xE0, 0x4A, 0x1A, 0x01, 0x01, 0x00, 0x05, 0xFF, 0xFD }));
            Assert.True(empty.Empty);
            Assert.False(empty.NotOk);
        }

        [Fact]
        public void CompassCalibrationTakesOnlyAWholeHeadingSample()
        {
            SerialCalCompassCommand cal = new SerialCalCompassCommand(1);
            // Without the closing carriage return the sample is partial and is not taken. With it,
            // the text between $ and the return becomes NextPos.
            Assert.False(cal.Decode(Encoding.ASCII.GetBytes("$12")));
            Assert.True(cal.Decode(Encoding.ASCII.GetBytes("$123.4\r")));
            Assert.Equal("123.4", cal.NextPos);
        }

        [Fact]
        public void SiteOfAChangedTypeThatGoesDownWhileCollectingShowsDown()
        {
            // Sound is turned on through its private static field and collection is marked
            // running, the conditions the test name describes. Both settings are shared, so
            // finally puts them back.
            FieldInfo sound = typeof(OptionsDialog).GetField("playSoundEnabled", BindingFlags.NonPublic | BindingFlags.Static);
            sound.SetValue(null, true);
            OptionsDialog.DataCollectionRunning = true;
            try
            {
                // As the site editor makes it when a site's type is changed.
                LocalTCPSite site = new LocalTCPSite(new LocalSite());
                StatusStrip strip = new StatusStrip();
                site.SetStatusLabel(strip);
                // The status moves from DISCONNECTED to DOWN while collecting, and the first item
                // on the strip must then read DOWN.
                site.Status = Site.SiteStatus.DISCONNECTED;
                site.Status = Site.SiteStatus.DOWN;
                Assert.Equal("DOWN", strip.Items[0].Text);
                site.Status = Site.SiteStatus.DISCONNECTED;
            }
            finally
            {
                sound.SetValue(null, false);
                OptionsDialog.DataCollectionRunning = false;
            }
        }

        [Fact]
        public void PictureBoxClearedWithNullKeepsItsSize()
        {
            DopPictureBox box = new DopPictureBox();
            box.Image = new Bitmap(30, 20);
            // Setting the image to null must leave the box at the 30 by 20 size the bitmap gave
            // it.
            box.Image = null;
            Assert.Equal(new Size(30, 20), box.Size);
        }

        [Fact]
        public void ReceiverSetFrequencyCommandCarriesTheFrequencyInBCD()
        {
            ReceiverICOM rx = new ReceiverICOM(null);
            rx.Address = 0x4A;
            rx.Frequency = 146.52;

            // 146.52 is 146,520,000 when written in hertz. Its decimal digits, taken in pairs from
            // the low end, are 00, 00, 52, 46 and 01, each pair one BCD byte, and they follow the
            // 0x05 byte.
            Assert.Equal(new byte[] { 0xFE, 0xFE, 0x4A, 0xE0, 0x05, 0x00, 0x00, 0x52, 0x46, 0x01, 0xFD }, rx.FreqSetCommand.txCmd);
        }

        /// <summary>A direct-connected site whose commands only wait for their replies.</summary>
        private class WaitingSite : LocalDirectConnectedSite
        {
            /// <summary>
            /// The command goes into CommandList without being sent, so it can only wait for a
            /// reply and its timeout is what ends it.
            /// </summary>
            public void Wait(SerialCommand cmd)
            {
                CommandList.Add(new CommandData(cmd));
            }
        }

        [Fact]
        public void UnansweredCommandTimesOutOnce()
        {
            UtilitiesTests.NewMission();
            OptionsDialog.LoadOptions();
            WaitingSite site = new WaitingSite();
            SerialPlainJaneCommand cmd = new SerialPlainJaneCommand((uint)DirectionFinder.DFCommands.RESET, 1);
            // A 50 ms timeout fits about twelve times into the 600 ms wait, so a timer that kept
            // firing would count more than once.
            cmd.timeOut = 50;
            int timeOuts = 0;
            cmd.CommandTimedOut += delegate { timeOuts++; };
            site.Wait(cmd);

            DateTime end = DateTime.Now.AddMilliseconds(600);
            // DoEvents runs this thread's message loop so timers tied to it can tick, and the
            // sleep keeps the loop from spinning.
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }

            Assert.True(cmd.TimedOut);
            Assert.Equal(1, timeOuts);
        }

        /// <summary>
        /// The test runs once with an empty key and once with a 16-character key, and the message
        /// must round-trip under either setting.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("0123456789ABCDEF")]
        public void RemoteSlaveDataMessageEncodesAndDecodesBack(string key)
        {
            UtilitiesTests.NewMission();
            OptionsDialog.LoadOptions();
            // The key and the collection flag are static, and finally puts both back.
            Encryptor.EncryptionKey = key;
            OptionsDialog.DataCollectionRunning = true;
            try
            {
                LocalSite slave = new LocalSite();
                // The slave is built as a sending site would be: a receiver type, a name, a
                // location and a bearing stamped with GPS-synchronized time. It is then encoded at
                // the network frequency.
                slave.SetReceiver(Receiver.RXTYPE.OTHER);
                slave.Name = "Hilltop";
                slave.location = new GeographicalLocation(-33.5, 151.25);
                Bearing b = new Bearing();
                b.Value = 123;
                b.SMeterReading = 5;
                b.time = GPSTimeSynchronizer.Now;
                slave.bearing = b;
                byte[] frame = new RemoteSlaveDataMessage().BuildTransmitMessage(slave, OptionsDialog.NetworkFrequency);

                // The receiving site is made with null connection arguments and port 0, so
                // ProcessReceivedBytes alone fills its name, location and bearing from the frame.
                RemoteUDPSite ncs = new RemoteUDPSite(null, null, "127.0.0.1", 0);
                ncs.ProcessReceivedBytes(frame);

                Assert.Equal("Hilltop", ncs.Name);
                Assert.Equal(-33.5, ncs.location.latitude.Value, 4);
                Assert.Equal(151.25, ncs.location.longitude.Value, 4);
                // The heading reads -1 on the receiving side; the slave was never given one.
                Assert.Equal(-1, ncs.Heading);
                Assert.Equal(123, ncs.bearing.Value);
                Assert.Equal(5, ncs.bearing.SMeterReading);
            }
            finally
            {
                Encryptor.EncryptionKey = "";
                OptionsDialog.DataCollectionRunning = false;
            }
        }
    }
}
