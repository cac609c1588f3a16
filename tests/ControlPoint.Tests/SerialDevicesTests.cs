/*
 * Runs the program's serial-device code against a socat pseudo-terminal pair: each test instance
 * makes its own pair, gives the "a" link to the code under test as its port, and plays the device
 * through one stream on the "b" link. The tests feed framed NMEA text to a mobile DF unit, close a
 * port on dispose, answer a phone modem's commands, set up a PCR1500 receiver and read its
 * S-meter, drive the GPS time feed, and play a mobile or a slave on the radio-modem poller. Tests
 * that wait on the message loop call Pump and then assert, so a timeout shows up as a failed
 * assertion. The collection attribute keeps these tests from running alongside others that change
 * OptionsDialog's statics.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Galtebex.ControlPointLibrary;
using Galtebex.ControlPoint;
using Galtebex.CRC;
using Galtebex.GeoConversion;
using Galtebex.GPSTime;
using Galtebex.NetworkMessaging;
using Galtebex.PCR1500;
using Galtebex.RemoteControlLibrary;
using Galtebex.SerialLibrary;
using Galtebex.Utilities;
using Xunit;

namespace ControlPoint.Tests
{
    /// <summary>
    /// The serial devices' jobs: the program's code holds one end of a socat pty pair (the test run
    /// preloads the serial line stand-in), the test plays the device at the other end.
    /// </summary>
    [Collection("OptionsDialog")]
    public class SerialDevicesTests : IDisposable
    {
        // The ports log through the display server's queue, which exists once a server is built.
        private static readonly DataDisplayServer displayServer = new DataDisplayServer();
        /// <summary>
        /// A fresh directory for each class instance, and xUnit makes one instance per test, so
        /// each test gets its own pty links.
        /// </summary>
        string dir = Path.Combine(Path.GetTempPath(), "serialdevices-" + Guid.NewGuid().ToString("N"));
        Process socat;
        FileStream device;
        string Port { get { return dir + "/a"; } }

        public SerialDevicesTests()
        {
            Directory.CreateDirectory(dir);
            // socat joins two raw pseudo-terminals with echo off, so bytes written on one link
            // come out unchanged on the other; "a" is the program's end and "b" the device's.
            socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + dir + "/a pty,raw,echo=0,link=" + dir + "/b") { UseShellExecute = false });
            // socat makes the links a moment after it starts; this waits up to 50 × 100 ms = 5 s
            // for both, and the FileStream below throws if they are still missing.
            for (int i = 0; i < 50 && !(File.Exists(dir + "/a") && File.Exists(dir + "/b")); i++)
                Thread.Sleep(100);
            // A buffer size of 1 keeps the stream from holding back written bytes, so each Write
            // reaches the pty at once.
            device = new FileStream(dir + "/b", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            // Each test starts from the loaded options, because tests in this collection change
            // its statics.
            OptionsDialog.LoadOptions();
        }

        public void Dispose()
        {
            // Killing socat closes the pair; Read turns the resulting IOException into 0, which
            // ends the helper threads' read loops.
            socat.Kill();
            socat.WaitForExit();
            device.Dispose();
            Directory.Delete(dir, true);
        }

        void Write(byte[] b)
        {
            device.Write(b, 0, b.Length);
            device.Flush();
        }

        // 0 once the pair is gone.
        int Read(byte[] buf)
        {
            try { return device.Read(buf, 0, buf.Length); }
            catch (IOException) { return 0; }
        }

        /// <summary>
        /// Runs the Windows Forms message loop between checks, so posts to a
        /// WindowsFormsSynchronizationContext and invokes onto forms get handled; after 100 × 50 ms
        /// = 5 s it returns without failing, and the asserts that follow catch the timeout.
        /// </summary>
        static void Pump(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        // An NMEA line in the DDF6002's frames: port byte, length, at most 15 payload bytes.
        static byte[] Framed(byte port, string line)
        {
            // The line plus "*00\r\n" is cut into pieces of at most 15 bytes, each led by the port
            // byte and its own length: a 40-byte line becomes pieces of 15, 15 and 10 bytes, 46
            // bytes in all.
            List<byte> f = new List<byte>();
            byte[] b = Encoding.ASCII.GetBytes(line + "*00\r\n");
            for (int i = 0; i < b.Length; i += 15)
            {
                f.Add(port);
                f.Add((byte)Math.Min(15, b.Length - i));
                for (int j = i; j < Math.Min(i + 15, b.Length); j++)
                    f.Add(b[j]);
            }
            return f.ToArray();
        }

        /// <summary>Also on a locale whose decimal separator is a comma: the unit's text keeps its dots.</summary>
        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public void MobileUnitGivesPositionHeadingAndTrueBearing(string culture)
        {
            CultureInfo was = CultureInfo.CurrentCulture;
            // Sets the culture on this thread and as the default for threads made later, since the
            // site's port code may parse on threads of its own; under de-DE a current-culture
            // parse would not read "4030.0000" as 4030.
            Thread.CurrentThread.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(culture);
            Form parent = new Form();
            // Reading Handle creates the form's window handle, which calls marshalled onto the
            // form through Invoke or BeginInvoke need.
            IntPtr handle = parent.Handle;
            LocalActiveMobileSite site = new LocalActiveMobileSite(parent, "COM1");
            site.Port = Port;
            Assert.True(site.Connect());
            OptionsDialog.DataCollectionRunning = true;
            try
            {
                List<byte> data = new List<byte>();
                // The GPS sentences go on port byte 0xF3 and the bearing on 0xF0, all written in
                // one go, so the site has to sort the pieces by port and rejoin each line.
                data.AddRange(Framed(0xF3, "$GPGGA,120000.00,4030.0000,N,07515.0000,W,1,08,0.9,100.0,M,0.0,M,,"));
                data.AddRange(Framed(0xF3, "$GPVTG,045.0,T,045.0,M,16.2,N,30.0,K"));
                data.AddRange(Framed(0xF0, "$DFBRG,352,6,1"));
                Write(data.ToArray());
                // Waits for the bearing, sent after the GPS lines; 4030.0000 N is 40 degrees 30
                // minutes, 40.5, and 07515.0000 W gives -75.25.
                Pump(() => site.bearing != null);

                Assert.Equal(40.5, site.location.latitude.Value, 4);
                Assert.Equal(-75.25, site.location.longitude.Value, 4);
                // The heading is the $GPVTG true course, 045.0.
                Assert.Equal(45.0, site.Heading);
                // The unit's bearing is relative to the vehicle: 352 at heading 45 is 37 true.
                Assert.Equal(37, site.bearing.Value);
                Assert.Equal(6, site.bearing.SMeterReading);
            }
            finally
            {
                // The flag and the cultures are shared state, so they are put back here even when
                // an assert fails.
                OptionsDialog.DataCollectionRunning = false;
                site.Disconnect(true);
                site.Dispose();
                parent.Dispose();
                Thread.CurrentThread.CurrentCulture = was;
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        [Fact]
        public void SiteDisposedWhileConnectedClosesItsPort()
        {
            Form parent = new Form();
            IntPtr handle = parent.Handle;
            LocalCOMSite site = new LocalCOMSite(parent, "COM1");
            site.Port = Port;
            Assert.True(site.Connect());
            // Dispose runs on its own background thread so a Dispose that blocks while closing the
            // port fails the test after 5 s instead of hanging the run, and the stuck thread does
            // not keep the process alive.
            Thread dispose = new Thread(site.Dispose) { IsBackground = true };
            dispose.Start();
            Assert.True(dispose.Join(5000));
            parent.Dispose();
        }

        [Fact]
        public void SiteOnAPhoneModemDialsBeforeItsLinkAndHangsUpAfter()
        {
            Form parent = new Form();
            LocalModemSite site = new LocalModemSite(parent);
            site.Port = Port;
            site.PhoneNumber = "555-0100";
            site.ProgramOriginateStr = "ATZ";
            StringBuilder heard = new StringBuilder();
            // Plays the phone modem: records everything the site sends and answers each chunk
            // holding a carriage return with "CONNECT 2400" if it had a dial command and "OK"
            // otherwise, until the pair closes.
            Thread modem = new Thread(() =>
            {
                byte[] buf = new byte[64];
                for (int n; (n = Read(buf)) > 0; )
                {
                    string s = Encoding.ASCII.GetString(buf, 0, n);
                    lock (heard)
                        heard.Append(s);
                    // "+++" has no carriage return, so on its own it gets no answer; the "ATH\r"
                    // after it does.
                    if (s.Contains("\r"))
                        Write(Encoding.ASCII.GetBytes(s.Contains("ATD") ? "\r\nCONNECT 2400\r\n" : "\r\nOK\r\n"));
                }
            });
            modem.IsBackground = true;
            modem.Start();
            try
            {
                Assert.True(site.Connect());
                Assert.Equal(Site.SiteStatus.CONNECTED, site.Status);
                site.Disconnect(true);
                // Waits for the hang-up before comparing the whole exchange: the originate string,
                // the tone dial of the number, the escape, the hang-up.
                Pump(() => heard.ToString().EndsWith("ATH\r"));
                Assert.Equal("ATZ\rATDT555-0100\r+++ATH\r", heard.ToString());
            }
            finally
            {
                site.Dispose();
                parent.Dispose();
            }
        }

        [Fact]
        public void PCR1500IsSetUpTunedAndReportsItsSMeter()
        {
            // The port the receiver was last found on, and the volume, from the PCR1500's settings.
            System.Configuration.ApplicationSettingsBase settings = (System.Configuration.ApplicationSettingsBase)typeof(PCR1500Control).Assembly
                .GetType("Galtebex.PCR1500.Properties.Settings").GetProperty("Default").GetValue(null);
            // The receiver's control takes its port and volume from these settings; a volume of 20
            // is 0x14, the end of the J4014 line checked below.
            settings["DefaultCOMPort"] = Port;
            settings["VolumeSetting"] = 20;
            StringBuilder got = new StringBuilder();
            bool stop = false;
            Thread rx = new Thread(() =>
            {
                // The receiver: H100 (found, off) to H1?, G000 to each set-up line, the S-meter after G301.
                byte[] buf = new byte[256];
                string line = "";
                int n;
                // stop is only looked at between reads, so the thread can stay blocked in Read; as
                // a background thread it does not keep the process alive.
                while (!stop && (n = Read(buf)) > 0)
                {
                    string s = Encoding.ASCII.GetString(buf, 0, n);
                    lock (got) got.Append(s);
                    foreach (char ch in s)
                    {
                        // The control ends its lines with '\n' alone, as the expected text below
                        // shows, so each line is compared without a '\r'.
                        if (ch != '\n') { line += ch; continue; }
                        Write(Encoding.ASCII.GetBytes(line == "H1?" ? "H100\r\n" : line == "G301" ? "I1A0\r\n" : "G000\r\n"));
                        line = "";
                    }
                }
            }) { IsBackground = true };
            rx.Start();

            PCR1500Control.StartPCRMonitoring();
            // Waits up to 5 s for the reading that follows the G301 reply before changing volume
            // and frequency.
            for (int i = 0; i < 50 && PCR1500Control.SMeterReading != 0xA0; i++)
                Thread.Sleep(100);
            // 45 is 0x2D, the J402D line checked below.
            PCR1500Control.VolumeSetting = 45;
            PCR1500Control.Frequency = 146.52;
            // Gives the control half a second to send the new volume and frequency, then a further
            // pause after stopping so the last lines reach the receiver before its thread is told
            // to stop.
            Thread.Sleep(500);
            PCR1500Control.StopPCRMonitoring();
            Thread.Sleep(300);
            stop = true;

            Assert.True(PCR1500Control.PcrFound);
            Assert.Equal(0xA0, PCR1500Control.SMeterReading);
            string sent;
            lock (got) sent = got.ToString();
            Assert.Contains("H1?\nH101\nJ4014\n", sent);
            Assert.Contains("J402D", sent);
            // The K line holds 146520000, the 146.52 set above in hertz.
            Assert.Contains("K00146520000050200", sent);
        }

        [Fact]
        public void GPSTimeFollowsTheFeedAndIgnoresANoFixSentence()
        {
            // The synchronizer's port is a static; the finally clears it so later tests do not
            // find it set.
            GPSTimeSynchronizer.GpsCOMPort = Port;
            GPSTimeSynchronizer.Start(false);
            try
            {
                Thread.Sleep(300);
                // A fix timed an hour ahead of now, so a TimeDifference near -3600 s can only come
                // from the feed; the range allows 3 s for the time between building the sentence
                // and reading it.
                string ahead = DateTime.UtcNow.AddHours(1).ToString("HHmmss");
                Write(Encoding.ASCII.GetBytes("$GPGGA," + ahead + ".00,4030.0000,N,07515.0000,W,1,08,0.9,100.0,M,0.0,M,,*00\r\n"));
                Pump(() => GPSTimeSynchronizer.GpsConnected);
                Thread.Sleep(300);
                // Fix quality 0 and no position, carrying the current time: were it used, the
                // difference would fall near 0, so the range assert shows it was passed over.
                Write(Encoding.ASCII.GetBytes("$GPGGA," + DateTime.UtcNow.ToString("HHmmss") + ".00,,,,,0,00,,,M,,M,,*00\r\n"));
                Thread.Sleep(500);

                Assert.True(GPSTimeSynchronizer.GpsConnected);
                Assert.InRange(GPSTimeSynchronizer.TimeDifference.TotalSeconds, -3603, -3597);
            }
            finally
            {
                GPSTimeSynchronizer.Stop();
                // Waits up to 5 s for the synchronizer to stop running so the next test does not
                // find it still on a port.
                Pump(() => !GPSTimeSynchronizer.GpsTimeRunning);
                GPSTimeSynchronizer.GpsCOMPort = string.Empty;
            }
        }

        // The control station's radio-modem poller on this end of the pair, as Form1 makes it.
        static void WithPoller(Action<RemotePollController, SiteList<RadioModemSite>> job, string port)
        {
            CRCCalculator.InitialzeCRC();
            // The queue of the data display server the program makes at its start, which logs what is written.
            FieldInfo queue = typeof(DataDisplayServer).GetField("displayMessageQueue", BindingFlags.NonPublic | BindingFlags.Static);
            if (queue.GetValue(null) == null)
                queue.SetValue(null, new Queue<string>());
            // The poller's port comes from this private static of the options; it is swapped for
            // the test's port and restored in the finally.
            FieldInfo rmPort = typeof(OptionsDialog).GetField("radioModemCOMPort", BindingFlags.NonPublic | BindingFlags.Static);
            object oldPort = rmPort.GetValue(null);
            rmPort.SetValue(null, port);
            SynchronizationContext before = SynchronizationContext.Current;
            // The poll worker reports its progress and completion through this context, which
            // Pump's DoEvents drives.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            SiteList<RadioModemSite> sites = new SiteList<RadioModemSite>();
            RemotePollController c = new RemotePollController("COM1");
            try
            {
                // The job runs only once EnableRemotePolling has opened the port and taken the
                // site list.
                Assert.True(c.EnableRemotePolling(sites));
                job(c, sites);
            }
            finally
            {
                // Stopping the poll and disposing the sites run even when the job's asserts fail,
                // so the port is free for the next test.
                c.StopPollandCollect(true);
                foreach (RadioModemSite site in sites)
                    site.Dispose();
                SynchronizationContext.SetSynchronizationContext(before);
                rmPort.SetValue(null, oldPort);
            }
        }

        [Fact]
        public void MobileOnTheRadioModemRegistersAfterTheSync()
        {
            Encryptor.EncryptionKey = "";
            WithPoller((c, sites) =>
            {
                // Polls with no local sites; the first four bytes the device end reads are the
                // sync frame.
                c.PollAndCollect(new SiteList<LocalSite>());
                byte[] sync = new byte[4];
                for (int n = 0; n < 4; )
                    n += device.Read(sync, n, 4 - n);
                Assert.Equal(new byte[] { 2, 5, 1 }, new[] { sync[0], sync[1], sync[2] });

                // Mobile 9 at 40.5 N 75.25 W heading 90, software version 1.1.
                List<byte> f = new List<byte> { 2, 6, 16, 11, 9, 90, 0 };
                // The header above is STX 2, 6, message id 16 and body length 11: id 9, heading 90
                // in two bytes, three bytes for each coordinate and version 1.1 in two, 1 + 2 + 3
                // + 3 + 2 = 11. Each coordinate is scaled by 46603, with bit 0x800000 set when
                // negative.
                foreach (double deg in new[] { 40.5, -75.25 })
                {
                    int v = (int)(Math.Abs(deg) * 46603.0) | (deg < 0 ? 0x800000 : 0);
                    f.AddRange(new[] { (byte)v, (byte)(v >> 8), (byte)(v >> 16) });
                }
                f.AddRange(new byte[] { 1, 1 });
                // The CRC is taken from index 4, where the body starts, and goes out low byte
                // first, then ETX 3.
                uint crc = CRCCalculator.CalcCRC(f.ToArray(), 4, (uint)f.Count - 1);
                f.AddRange(new[] { (byte)crc, (byte)(crc >> 8), (byte)3 });
                Write(f.ToArray());
                Pump(() => sites.Count > 0);

                Assert.Equal(1, sites.Count);
                Assert.Equal(9, sites[0].RemoteID);
                Assert.Equal(90, sites[0].Heading);
                Assert.Equal(-75.25, sites[0].location.longitude.Value, 4);
            }, Port);
        }

        // A radio-modem slave on the other end of the pair, its one site with slave ID 5.
        SlaveRadioModemConnect RadioModemSlave(LocalTCPSite slaveSite)
        {
            // Slave ID 5 is the RemoteID the poller's site list shows once the slave has
            // registered.
            slaveSite.SlaveId = 5;
            SiteList<LocalSite> slaveSites = new SiteList<LocalSite>();
            slaveSites.Add(slaveSite);
            // The test's stream on "b" is closed so the slave can open that end itself; from here
            // on the test's Write and Read do not reach the pair.
            device.Dispose();
            SlaveRadioModemConnect slave = new SlaveRadioModemConnect(dir + "/b", slaveSites, null, null);
            Assert.True(slave.Connect());
            return slave;
        }

        [Fact]
        public void SlaveOnTheRadioModemReadsTheFixedSitesAndRegisters()
        {
            // The options' default key on both sides, as in a new mission.
            LocalTCPSite fixedSite = new LocalTCPSite(), slaveSite = new LocalTCPSite();
            // The fixed site's location is what the poller sends down; the slave site's location
            // is what the slave reports back in its registration.
            fixedSite.location = new GeographicalLocation(45.0, -75.8);
            slaveSite.location = new GeographicalLocation(45.1, -75.3);
            SlaveRadioModemConnect slave = RadioModemSlave(slaveSite);
            GeographicalLocation received = null;
            slave.SlaveNCSReceived += (o, e) => received = e.fixedSiteList[0].Location;
            try
            {
                WithPoller((c, sites) =>
                {
                    SiteList<LocalSite> fixedSites = new SiteList<LocalSite>();
                    fixedSites.Add(fixedSite);
                    // A sync, and another while the slave's registration has not come in its slot.
                    for (int i = 0; i < 3 && sites.Count == 0; i++)
                    {
                        // Each round polls once and waits for the worker to finish; up to three
                        // rounds run, stopping as soon as the registration has added a site.
                        c.PollAndCollect(fixedSites);
                        Pump(() => !c.RemotePollWorker.IsBusy);
                    }
                    Assert.Equal(45.0, received.latitude.Value, 4);
                    Assert.Equal(-75.8, received.longitude.Value, 4);
                    Assert.Equal(1, sites.Count);
                    Assert.Equal(5, sites[0].RemoteID);
                    Assert.Equal(-75.3, sites[0].location.longitude.Value, 4);
                }, Port);
            }
            finally
            {
                slave.Disconnect();
            }
        }

        [Fact]
        public void AllMobilesTextReachesASlaveOnTheRadioModem()
        {
            SlaveRadioModemConnect slave = RadioModemSlave(new LocalTCPSite());
            try
            {
                WithPoller((c, sites) =>
                {
                    // The text window is a private field of the controller, read by reflection;
                    // the test then fills the text box and picks all mobiles through the window's
                    // own controls.
                    Form form = (Form)typeof(RemotePollController).GetField("mobileTextForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
                    UtilitiesTests.Find<TextBox>(form, "sendTextBox").Text = "hold 151.25";
                    c.ShowMobileText();
                    UtilitiesTests.Find<Button>(form, "allMobilesButton").PerformClick();
                    form.Hide();
                    // A frame with an empty payload ahead of the text leaves the slave reading.
                    using (FileStream control = new FileStream(Port, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
                        control.Write(new byte[] { 2, 5, (byte)(Encryptor.EncryptionEnabled ? 15 : 14), 0 }, 0, 4);
                    // The frame written just above goes from the control end "a" to the slave
                    // ahead of the text this sends.
                    c.SendMobileTextMessage();
                    TextBox received = UtilitiesTests.Find<TextBox>(slave.TextMessageForm, "receivedTextBox");
                    Pump(() => received.Text.Length > 0);

                    // The slave's window shows the text followed by a line break.
                    Assert.Equal("hold 151.25" + Environment.NewLine, received.Text);
                }, Port);
            }
            finally
            {
                slave.Disconnect();
            }
        }

        [Fact]
        public void ReaderGoesOnWhenTheBufferFilledWhileItsHandlerWasHeld()
        {
            // Built with the port still closed; it is opened below, after the handler is attached.
            DopComSerial com = new DopComSerial(Port, 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
            int calls = 0;
            long got = 0;
            // Reads whatever is waiting; the first call sleeps 1.5 s, so the 10000 bytes written
            // below pile up while it is held.
            com.DataReceived += delegate
            {
                byte[] buf = new byte[com.ComPort.BytesToRead];
                got += com.ComPort.Read(buf, 0, buf.Length);
                // Held, as LocalCOMSite's handler is while the window it invokes shows a dialog.
                if (++calls == 1)
                    Thread.Sleep(1500);
            };
            com.ComPort.Open();
            new Thread(() => Write(new byte[10000])) { IsBackground = true }.Start();
            // Waits up to 5 s for all 10000 bytes, which only all arrive if DataReceived keeps
            // firing after the held call returns.
            for (int i = 0; i < 50 && got < 10000; i++)
                Thread.Sleep(100);
            com.ComPort.Close();

            Assert.Equal(10000, got);
        }
    }
}
