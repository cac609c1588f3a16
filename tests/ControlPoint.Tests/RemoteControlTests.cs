using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Galtebex.ControlPointLibrary;
using Galtebex.CRC;
using Galtebex.NetworkMessaging;
using Galtebex.RemoteControlLibrary;
using Galtebex.Utilities;
using Xunit;

namespace ControlPoint.Tests
{
    [Collection("OptionsDialog")]
    public class RemoteControlTests : IDisposable
    {
        // The version the remote software must have: the defaults of DopRemoteMajorVersion and
        // DopRemoteMinorVersion.
        const int Major = 1, Minor = 1;

        SiteList<RadioModemSite> sites = new SiteList<RadioModemSite>();
        RemotePollController c;

        public RemoteControlTests()
        {
            CRCCalculator.InitialzeCRC();
            OptionsDialog.LoadOptions();
            // An empty key is the options' setting for links without encryption.
            Encryptor.EncryptionKey = "";
            c = new RemotePollController("NONE");
            // What EnableRemotePolling hands on, without opening a port.
            c.RemotePolledSites = sites;
        }

        public void Dispose()
        {
            c.StopPollandCollect(true);
            foreach (RadioModemSite site in sites)
                site.Dispose();
            OptionsDialog.DataCollectionRunning = false;
            Encryptor.EncryptionKey = "";
        }

        static void AddCoord(List<byte> b, double deg)
        {
            int v = (int)(Math.Abs(deg) * 46603.0);
            if (deg < 0)
                v |= 0x800000;
            b.AddRange(new[] { (byte)v, (byte)(v >> 8), (byte)(v >> 16) });
        }

        static List<byte> Head(int id, int heading, double lat, double lon)
        {
            List<byte> b = new List<byte> { (byte)id, (byte)heading, (byte)(heading >> 8) };
            AddCoord(b, lat);
            AddCoord(b, lon);
            return b;
        }

        // A frame as a mobile sends it: STX, 6, message id, length, body, CRC (low byte first), ETX.
        static byte[] Frame(int msgId, List<byte> body)
        {
            List<byte> f = new List<byte> { 2, 6, (byte)msgId, (byte)body.Count };
            f.AddRange(body);
            uint crc = CRCCalculator.CalcCRC(f.ToArray(), 4, (uint)f.Count - 1);
            f.AddRange(new[] { (byte)crc, (byte)(crc >> 8), RemoteMessage.ETX });
            return f.ToArray();
        }

        // Hands a frame to the controller as its poll worker does: the message made for the id
        // takes the body byte by byte after the header, then is decoded as in ProgressChanged.
        void Receive(byte[] frame)
        {
            MethodInfo make = typeof(RemotePollController).GetMethod("MakeRemoteMessage", BindingFlags.NonPublic | BindingFlags.Instance);
            RemoteMessage msg = (RemoteMessage)make.Invoke(c, new object[] { (int)frame[2] });
            msg.MakeReceiveBuffer(frame[3]);
            RemoteMessage.RcvStatus status = RemoteMessage.RcvStatus.RECEIVING;
            for (int i = 4; i < frame.Length; i++)
                status = msg.AddByteToRcvBuffer(frame[i]);
            Assert.Equal(RemoteMessage.RcvStatus.COMPLETE, status);
            msg.DecodeMessage();
        }

        static List<byte> Registration(int id, int heading, double lat, double lon, int major, int minor)
        {
            List<byte> b = Head(id, heading, lat, lon);
            b.Add((byte)major);
            b.Add((byte)minor);
            return b;
        }

        [Fact]
        public void RegistrationWithMatchingVersionAddsTheMobileOnce()
        {
            Receive(Frame(16, Registration(7, 90, 40.5, -75.25, Major, Minor)));
            Receive(Frame(16, Registration(7, 180, 41.0, -76.0, Major, Minor)));

            Assert.Equal(1, sites.Count);
            RadioModemSite site = sites[0];
            Assert.Equal(7, site.RemoteID);
            Assert.Equal(90, site.Heading);
            Assert.Equal(40.5, site.location.latitude.Value, 4);
            Assert.Equal(-75.25, site.location.longitude.Value, 4);
        }

        [Fact]
        public void EncryptedRegistrationIsDecryptedWithTheOptionsKey()
        {
            // The options' default key, as LoadOptions leaves it.
            OptionsDialog.LoadOptions();
            Assert.True(Encryptor.EncryptionEnabled);

            Receive(STEncryptor.Encrypt(Frame(21, Registration(9, 45, -33.5, 151.25, Major, Minor))));

            Assert.Equal(1, sites.Count);
            Assert.Equal(9, sites[0].RemoteID);
            Assert.Equal(-33.5, sites[0].location.latitude.Value, 4);
        }

        [Fact]
        public void RegistrationWithOtherVersionAddsNone()
        {
            string shown = null;
            // Answers the incompatibility message box from inside its own modal loop.
            using (UtilitiesTests.AnswerModal(t => shown = t))
                Receive(Frame(16, Registration(8, 90, 40.5, -75.25, Major, Minor + 1)));

            Assert.NotNull(shown);
            Assert.Equal(0, sites.Count);
        }

        [Fact]
        public void DataBearingsAreSpreadOverTheirTimeSlots()
        {
            // The poll worker's completion comes back through this thread's message loop.
            SynchronizationContext before = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Receive(Frame(16, Registration(5, 90, 40.5, -75.25, Major, Minor)));
            OptionsDialog.NetworkFrequency = 150.0;
            OptionsDialog.DataCollectionRunning = true;
            List<DelayedBearingUpdateTimeArgs> updates = new List<DelayedBearingUpdateTimeArgs>();
            bool complete = false;
            c.DelayedBearingUpdated += (s, e) => updates.Add(e);
            c.DelayedBearingUpdateComplete += (s, e) => complete = true;

            // With no port open the worker reads nothing; the frame below stands for its reply.
            c.PollAndCollect();
            // A data frame from mobile 5 with the sync time it answers and bearings 100 in slot 0
            // and 120 in slot 2.
            DateTime sync = DateTime.Now.AddSeconds(-2);
            List<byte> data = Head(5, 95, 40.6, -75.3);
            data.AddRange(BitConverter.GetBytes(150000000));
            data.Add(0xFF);
            data.AddRange(BitConverter.GetBytes(sync.ToBinary()));
            data.Add(2);
            data.AddRange(new byte[] { 100, 3 << 1, 0, 120, 4 << 1, 2 });
            data.Add(0);
            Receive(Frame(17, data));
            for (int n = 0; n < 100 && !complete; n++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            SynchronizationContext.SetSynchronizationContext(before);

            Assert.True(complete);
            Assert.Equal(new[] { 0, 2 }, updates.ConvertAll(u => u.TimeSlot).ToArray());
            int syncTime = OptionsDialog.SystemSyncTime;
            Assert.Equal(sync.AddMilliseconds(syncTime), updates[0].UpdateTime);
            Assert.Equal(sync.AddMilliseconds(3 * syncTime), updates[1].UpdateTime);
            Bearing last = sites[0].bearing;
            Assert.Equal(120, last.Value);
            Assert.Equal(4, last.SMeterReading);
            Assert.Equal(updates[1].UpdateTime, last.time);
            Assert.Equal(95, sites[0].Heading);
        }
    }
}
