/*
 * Tests the master–slave link from both ends. On the master side, Connect opens a SocketWrench
 * listener on a free loopback port and a TcpClient connects to it as the slave. The accept handler
 * wraps the connection in a RemoteTCPSite. Send writes frames built by the slave's own message
 * classes, and Pump runs whatever the socket and worker post to a queue context on this thread. On
 * the slave side, a SlaveDirectConnect subclass is fed master frames directly. Dispose closes what
 * a test opened, restores the context, and resets the static encryption, collection and logging
 * settings.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Galtebex.ControlPoint;
using Galtebex.ControlPointLibrary;
using Galtebex.GeoConversion;
using Galtebex.GPSTime;
using Galtebex.NetworkMessaging;
using Galtebex.SerialLibrary;
using Galtebex.Utilities;
using SocketTools;
using Xunit;

namespace ControlPoint.Tests
{
    /// <summary>
    /// A slave's TCP link to the master: the master's listening socket hands the connection to a
    /// RemoteTCPSite as Form1 does, and the slave's frames are built by the slave's own messages.
    /// </summary>
    [Collection("OptionsDialog")]
    public class RemoteSlaveTests : IDisposable
    {
        // The site's socket logs through the display server's queue, as in the program: the one
        // SocketTests makes, as a second server would replace its queue.
        static RemoteSlaveTests()
        {
            // RunClassConstructor runs a static constructor at most once, so this is harmless if
            // SocketTests has already started.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SocketTests).TypeHandle);
        }

        /// <summary>
        /// The test thread's context before Connect changes it; Dispose puts it back.
        /// </summary>
        readonly SynchronizationContext before = SynchronizationContext.Current;
        SocketWrench listener;
        /// <summary>
        /// Field initializers run before the constructor body, so the mission exists when
        /// LoadOptions reads it.
        /// </summary>
        readonly string dir = UtilitiesTests.NewMission();
        RemoteTCPSite site;
        TcpClient slave;

        public RemoteSlaveTests()
        {
            OptionsDialog.LoadOptions();
            // No encryption by default. The tests that encrypt set their own key.
            Encryptor.EncryptionKey = "";
        }

        public void Dispose()
        {
            if (site != null)
                site.Dispose();
            if (slave != null)
                slave.Close();
            if (listener != null)
                listener.Dispose();
            // These settings are static and shared with other tests in the collection, so each is
            // reset whatever the test changed.
            SynchronizationContext.SetSynchronizationContext(before);
            WindowsFormsSynchronizationContext.AutoInstall = true;
            Encryptor.EncryptionKey = "";
            OptionsDialog.DataCollectionRunning = false;
            OptionsDialog.LoggingEnabled = false;
        }

        /// <summary>
        /// Stands for the program's UI thread, as in NetworkMonitoringTests: Mono's forms context
        /// hands its posts to the first thread that made a control, which may be another test's.
        /// </summary>
        class QueueContext : SynchronizationContext
        {
            public readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
            /// <summary>
            /// Only Post is queued. Send keeps the base behaviour and runs the callback at once on
            /// the caller's thread.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { Work.Add(() => d(state)); }
        }

        readonly QueueContext ui = new QueueContext();

        /// <summary>
        /// Stops after 500 rounds, each waiting up to 10 ms for work. Callers assert afterwards, so
        /// a timeout shows as a failed assertion.
        /// </summary>
        void Pump(Func<bool> done)
        {
            Action work;
            for (int n = 0; n < 500 && !done(); n++)
            {
                Application.DoEvents();
                if (ui.Work.TryTake(out work, 10))
                    work();
            }
        }

        void Connect()
        {
            // The worker's decodes and the socket's events come back through Pump; forms made
            // meanwhile leave this context in place.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(ui);
            listener = new SocketWrench();
            // The accept event arrives through Pump, which is why Connect waits on site.
            listener.OnAccept += (s, e) => site = new RemoteTCPSite(null, e.Handle);
            // Port 0 lets the system choose a free port, and LocalPort then gives the chosen one.
            Assert.True(listener.Listen("127.0.0.1", 0), listener.LastErrorString);
            slave = new TcpClient("127.0.0.1", listener.LocalPort);
            Pump(() => site != null);
            Assert.NotNull(site);
        }

        static byte[] SiteData()
        {
            // Stays true for the rest of the test; Dispose clears it.
            OptionsDialog.DataCollectionRunning = true;
            LocalSite alpha = new LocalSite();
            alpha.SetReceiver(Receiver.RXTYPE.OTHER);
            alpha.Name = "Alpha";
            alpha.location = new GeographicalLocation(45.5, -122.5);
            Bearing b = new Bearing();
            b.Value = 270;
            b.SMeterReading = 5;
            b.time = GPSTimeSynchronizer.Now;
            alpha.bearing = b;
            // The frame carries the site's name, position and bearing.
            return new RemoteSlaveDataMessage().BuildTransmitMessage(alpha, OptionsDialog.NetworkFrequency);
        }

        void Send(params byte[][] frames)
        {
            // All frames go out in one write, so they can reach the site in one read and must be
            // split there.
            byte[] all = frames.SelectMany(f => f).ToArray();
            slave.GetStream().Write(all, 0, all.Length);
        }

        [Fact]
        public void SiteDataAndTextSentBackToBackAreBothDecoded()
        {
            Connect();
            // What the slave sends on connecting.
            Send(SiteData(), new RemoteFixedTextMessage().BuildTransmitMessage("Slave1", ""));
            // Waits until both frames show their effect, not just the first.
            Pump(() => site.Status == Site.SiteStatus.CONNECTED && site.Name == "Alpha");

            Assert.Equal("Alpha", site.Name);
            Assert.Equal(45.5, site.location.latitude.Value, 4);
            Assert.Equal(Site.SiteStatus.CONNECTED, site.Status);
        }

        [Fact]
        public void EncryptedFrequencyRequestCarriesTheSiteNameSent()
        {
            // Both building and reading the frame use this key.
            Encryptor.EncryptionKey = "0123456789ABCDEF";
            LocalSite alpha = new LocalSite();
            alpha.Name = "Alpha";
            byte[] frame = new RemoteSlaveFrequencyChangeRequestMessage().BuildTransmitMessage(alpha, 155.34);
            // ProcessReceivedBytes takes the frame straight from the test, without any socket
            // traffic.
            RemoteUDPSite master = new RemoteUDPSite(null, null, "127.0.0.1", 0);
            double asked = 0;
            master.RemoteRequestsFreqChange += (s, d) => asked = d.frequency;

            master.ProcessReceivedBytes(frame);

            // The master site takes the name carried in the request as its own.
            Assert.Equal("Alpha", master.Name);
            Assert.Equal(155.34, asked, 6);
        }

        /// <summary>The slave's side of the link, fed as its transports feed it.</summary>
        class Slave : SlaveDirectConnect
        {
            /// <summary>
            /// Receive calls the protected ProcessSerialData directly, with no port open.
            /// </summary>
            public Slave() : base(new SiteList<LocalSite>()) { }
            public void Receive(byte[] buf) { ProcessSerialData(buf); }
        }

        [Fact]
        public void SlaveShowsEncryptedTextFromTheMaster()
        {
            Encryptor.EncryptionKey = "0123456789ABCDEF";
            Slave link = new Slave();
            link.Receive(new NCSToSlaveTextMessage().BuildTransmitMessage("NCS", "hold 155.34"));
            // The text is read before the form is disposed. The received text ends with a newline.
            string shown = UtilitiesTests.Find<TextBox>(link.TextMessageForm, "receivedTextBox").Text;
            link.TextMessageForm.Dispose();

            Assert.Equal("hold 155.34" + Environment.NewLine, shown);
        }

        [Fact]
        public void SlaveTakesTheMastersEncryptedFixedSiteData()
        {
            Encryptor.EncryptionKey = "0123456789ABCDEF";
            LocalSite bravo = new LocalSite();
            bravo.SetReceiver(Receiver.RXTYPE.OTHER);
            bravo.Name = "Bravo";
            bravo.location = new GeographicalLocation(45.25, -75.5);
            Slave link = new Slave();
            NCSToSlaveFixedSiteDataMsg got = null;
            // The event's sender is the decoded message itself.
            link.NCSFixedSiteDataReceived += (s, e) => got = (NCSToSlaveFixedSiteDataMsg)s;
            link.Receive(new NCSToSlaveFixedSiteDataMsg().BuildTransmitMessage(bravo, 151.25));
            link.TextMessageForm.Dispose();

            Assert.Equal("Bravo", got.siteName);
            Assert.Equal(45.25, got.location.latitude.Value, 4);
            Assert.Equal(-75.5, got.location.longitude.Value, 4);
        }

        [Fact]
        public void StopAfterAFailedDialEndsTheSlaveLink()
        {
            // A new mission's slave port is NONE, so the dial fails. The warning is answered from
            // inside its modal loop.
            string shown = null;
            bool connected;
            // The modem variant is found by name and made through reflection, then used through
            // SlaveConnect.
            SlaveConnect link = (SlaveConnect)Activator.CreateInstance(
                typeof(SlaveConnect).Assembly.GetType("Galtebex.ControlPoint.SlaveDirectConnectModem"), new SiteList<LocalSite>());
            using (UtilitiesTests.AnswerModal(t => shown = t))
                connected = link.Connect();
            // Stop comes after the failed dial, and both calls must return for the checks to run.
            link.Disconnect();
            link.Dispose();

            Assert.False(connected);
            Assert.Equal("Modem Error", shown);
        }

        [Fact]
        public void TextReceivedAndSentIsLogged()
        {
            IniFile ini = OptionsDialog.CurrentIniFile;
            ini.Section = "OPTIONS";
            ini.SetVal("LOGFILEEN", true);
            ini.SetVal("LOGFILEFOLDER", Path.Combine(dir, "Log"));
            // Reloads so the logging settings just written take effect.
            OptionsDialog.LoadOptions();
            // LoadOptions sets a key again, so encryption is turned off after it.
            Encryptor.EncryptionKey = "";
            Connect();
            Send(new RemoteFixedTextMessage().BuildTransmitMessage("Slave1", "bearing steady"));
            Pump(() => site.Status == Site.SiteStatus.CONNECTED);
            // PerformClick only acts on a button that can be selected, so the form is shown first.
            site.TextMessageForm.Show();
            UtilitiesTests.Find<TextBox>(site.TextMessageForm, "sendTextBox").Text = "hold 155.34";
            UtilitiesTests.Find<Button>(site.TextMessageForm, "sendButton").PerformClick();
            site.TextMessageForm.Hide();
            // Closing the log writes it out before it is read.
            DataLogger.CloseTextMessageLogFile();

            // Exactly one .alg file may exist under the log folder, in any subfolder.
            string[] log = File.ReadAllLines(Directory.GetFiles(Path.Combine(dir, "Log"), "*.alg", SearchOption.AllDirectories).Single());
            Assert.Equal("Date\tTime\tType\tTo/From\tMessage", log[0]);
            // The received line comes before the sent one. Each ends with its type, the site name
            // and the text, separated by tabs.
            Assert.EndsWith("\tReceived\t" + site.Name + "\tbearing steady", log[1]);
            Assert.EndsWith("\tSent\t" + site.Name + "\thold 155.34", log[2]);
        }
    }
}
