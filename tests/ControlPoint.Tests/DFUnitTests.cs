/*
 * Runs the program's TCP, UDP and MPT sites against a DF unit process started under mono, and
 * checks bearings, S-meter readings, DF settings read back, a control site's frequency read,
 * memory upload into the grid, and the frames sent when a bank is scanned. Each test runs inside
 * InUi, which installs a queue-backed SynchronizationContext so that socket callbacks posted by
 * the sites wait in a queue. Pump drains that queue and the WinForms messages on the test thread
 * until a condition holds or ten seconds pass. StartUnit must come before a site is enabled.
 * Dispose kills the unit and turns data collection off.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Galtebex.ControlPoint;
using Galtebex.ControlPointLibrary;
using Galtebex.GeoConversion;
using Galtebex.SerialLibrary;
using Galtebex.Utilities;
using Xunit;

namespace ControlPoint.Tests
{
    /// <summary>
    /// The program's sites against the DF unit stand-in (stubs/DFUnit), which stands at the sites'
    /// positions and reports the true bearing to a transmitter at 45.2 N, 75.6 W.
    /// </summary>
    [Collection("OptionsDialog")]
    public class DFUnitTests : IDisposable
    {
        /// <summary>
        /// Ends in a space so that the site argument StartUnit appends stays a separate word on the
        /// command line.
        /// </summary>
        private const string Tx = "--tx 45.2,-75.6 ";
        // The sites' links log through the display server's queue, which exists once a server is built.
        private static readonly DataDisplayServer displayServer = new DataDisplayServer();
        /// <summary>
        /// Each InUi installs this context, and Pump takes the posted work from its queue on the
        /// test thread.
        /// </summary>
        private readonly QueueContext ui = new QueueContext();
        /// <summary>
        /// Stays null in tests that never call StartUnit, which is why Dispose checks it before
        /// killing.
        /// </summary>
        private Process unit;

        /// <summary>
        /// xUnit builds one instance per test, so every test starts from freshly loaded options and
        /// the same network frequency.
        /// </summary>
        public DFUnitTests()
        {
            OptionsDialog.LoadOptions();
            OptionsDialog.NetworkFrequency = 146.52;
        }

        public void Dispose()
        {
            // Collection is switched off so that the next test, which shares the static options,
            // starts with it off.
            OptionsDialog.DataCollectionRunning = false;
            if (unit != null)
                unit.Kill();
        }

        /// <summary>Starts the stand-in and waits until it serves.</summary>
        private void StartUnit(string args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DFUnit.exe");
            // The transmitter position comes first, then the site spec that tells the unit where
            // it stands and which address and port it serves.
            ProcessStartInfo start = new ProcessStartInfo("mono", exe + " " + Tx + args);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            unit = Process.Start(start);
            // Blocks until the unit writes its first line, which is taken as the sign that it is
            // listening; there is no timeout here.
            unit.StandardOutput.ReadLine();
            // The rest of the output is drained in the background so the unit never stalls on a
            // full pipe.
            unit.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>A TCP site at 45 N, 75.8 W with an ICOM receiver, connected to the stand-in.</summary>
        private LocalTCPSite ConnectedTcpSite(Receiver.RXTYPE rx = Receiver.RXTYPE.ICOM)
        {
            // The unit is started first so that it is already serving when the site tries to
            // connect.
            int port = FreePort();
            // The unit's position in the spec matches the site location set below, so both work
            // from the same geometry.
            StartUnit("tcp:45.0,-75.8:at=127.0.0.1:" + port);
            LocalTCPSite site = new LocalTCPSite();
            site.ServerPort = port;
            site.location = new GeographicalLocation(45.0, -75.8);
            site.SetReceiver(rx);
            site.Enabled = true;
            // Waits for both the link and the receiver's confirmation, so later commands reach a
            // receiver that has answered.
            Pump(() => site.Status == Site.SiteStatus.CONNECTED && site.rx.confirmed);
            return site;
        }

        [Fact]
        public void TcpSiteRunsWithTheBearingTheGeometryGives()
        {
            InUi(delegate
            {
                LocalTCPSite site = ConnectedTcpSite();
                OptionsDialog.DataCollectionRunning = true;
                site.StartBearingDataCollection();
                Pump(() => site.bearing != null);
                Assert.Equal(45, site.bearing.Value);
                Assert.Equal(7, site.bearing.SMeterReading);

                // Stop turns the unit's output off: no bearing comes after it.
                site.EndBearingDataCollection();
                // The stored bearing is cleared, so a bearing seen after the wait can only be one
                // that arrived after the stop.
                site.RemoveBearings();
                // Pump's condition here is time alone, so for 2.5 seconds it keeps running queued
                // socket work, and any bearing posted then would be stored.
                DateTime end = DateTime.Now.AddSeconds(2.5);
                Pump(() => DateTime.Now > end);
                Assert.Null(site.bearing);
                site.Dispose();
            });
        }

        [Fact]
        public void UdpSiteRunsWithTheBearingTheGeometryGives()
        {
            InUi(delegate
            {
                // A UDP socket is bound to port 0 for the same reason FreePort binds a TCP one: to
                // learn a free UDP port.
                UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
                int port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
                probe.Close();
                // The df=2 and rx=34 in the spec must match the site's dfAddress and
                // ReceiverAddress set below, or the site and unit address different devices.
                StartUnit("udp:45.1,-75.3:at=127.0.0.1:" + port + ":df=2:rx=34");
                LocalUDPSite site = new LocalUDPSite();
                site.ServerIPAddress = "127.0.0.1";
                site.ServerPort = port;
                site.df.dfAddress = 2;
                site.ReceiverAddress = 34;
                site.location = new GeographicalLocation(45.1, -75.3);
                site.SetReceiver(Receiver.RXTYPE.ICOM);
                site.Enabled = true;
                Pump(() => site.Status == Site.SiteStatus.CONNECTED && site.rx.confirmed);
                OptionsDialog.DataCollectionRunning = true;
                site.StartBearingDataCollection();
                Pump(() => site.bearing != null);
                Assert.Equal(288, site.bearing.Value);
                // The site is disabled before Dispose, as in the MPT test.
                site.Enabled = false;
                site.Dispose();
            });
        }

        [Fact]
        public void MptSiteRunsWithTheBearingAndSMeterTheUnitSends()
        {
            InUi(delegate
            {
                int port = FreePort();
                StartUnit("mpt:45.0,-75.8:at=127.0.0.1:" + port);
                MPTSite site = new MPTSite();
                site.IpPort = port;
                site.location = new GeographicalLocation(45.0, -75.8);
                site.SetReceiver(Receiver.RXTYPE.PCR1500);
                bool parameters = false;
                // For the MPT site, the first parameter update is what shows the link is up, in
                // place of the status check the other sites use.
                site.DFParameterUpdateReceived += delegate { parameters = true; };
                site.Enabled = true;
                Pump(() => parameters);

                // The settings reach the unit and are read back as they were set.
                site.SetDirectionFinderSweepRate(DirectionFinder.SweepRate.SWP2400);
                site.SetDFAttenuator(true);
                // Waits until the attenuator reads on; the sweep rate is asserted from the same
                // update.
                Pump(() => site.df.dfSettings.attenuatorOn);
                Assert.Equal(DirectionFinder.SweepRate.SWP2400, site.df.dfSettings.sweepRate);
                // Fresh settings wipe the values just read, so the asserts after REQPARAM can pass
                // only on the unit's new answer.
                site.df.dfSettings = new DirectionFinder.DFSettings();
                // The flag is reset so the wait below needs a new parameter update, not the one
                // already seen.
                parameters = false;
                site.SendDFCommand((uint)DirectionFinder.DFCommands.REQPARAM);
                Pump(() => parameters);
                Assert.Equal(DirectionFinder.SweepRate.SWP2400, site.df.dfSettings.sweepRate);
                Assert.True(site.df.dfSettings.attenuatorOn);

                OptionsDialog.DataCollectionRunning = true;
                site.StartBearingDataCollection();
                Pump(() => site.bearing != null);
                // Same site position as the TCP test, so the same bearing and S-meter are
                // expected.
                Assert.Equal(45, site.bearing.Value);
                Assert.Equal(7, site.bearing.SMeterReading);
                site.Enabled = false;
                site.Dispose();
            });
        }

        [Fact]
        public void DFSettingsReachTheUnitAndAreReadBack()
        {
            InUi(delegate
            {
                LocalTCPSite site = ConnectedTcpSite();
                bool panel = false, parameters = false;
                site.DFPanelUpdateReceived += delegate { panel = true; };
                site.DFParameterUpdateReceived += delegate { parameters = true; };
                // After Defaults the unit answers at its address again, and so does the site.
                site.SetDFToDefault();
                // After Defaults the DF address is 1.
                Assert.Equal(1u, site.df.dfAddress);
                site.SetDirectionFinderAverages(DirectionFinder.Averages.AVG10);
                site.SetDFAttenuator(true);
                site.SetDirectionFinderMode(DirectionFinder.Mode.PULSE);
                // Clearing the settings means every value asserted below must come back from the
                // unit.
                site.df.dfSettings = new DirectionFinder.DFSettings();

                // Both requests are sent, and the wait needs both the panel and the parameter
                // update.
                site.SendDFCommand((uint)DirectionFinder.DFCommands.AZRANGE);
                site.SendDFCommand((uint)DirectionFinder.DFCommands.REQPARAM);
                Pump(() => panel && parameters);
                Assert.Equal(DirectionFinder.Averages.AVG10, site.df.dfSettings.averages);
                // The sweep rate is never set in this test, so SWP1200 is the value left by
                // Defaults.
                Assert.Equal(DirectionFinder.SweepRate.SWP1200, site.df.dfSettings.sweepRate);
                Assert.True(site.df.dfSettings.attenuatorOn);
                Assert.Equal(DirectionFinder.Mode.PULSE, site.df.dfSettings.mode);
                site.Dispose();
            });
        }

        [Fact]
        public void ControlSiteReadsTheFrequencyItsReceiverWasSetTo()
        {
            InUi(delegate
            {
                LocalTCPSite site = ConnectedTcpSite();
                // The frequency read event is only checked with the site marked as the control
                // site.
                site.IsControlSite = true;
                site.SetRXFrequency(151.625);
                // The local value is zeroed so the assert passes only if 151.625 is read back from
                // the receiver.
                site.rx.Frequency = 0;
                bool read = false;
                site.ControlSiteFrequencyReceived += delegate { read = true; };
                site.SendRXGetFrequencyCmd();
                Pump(() => read);
                Assert.Equal(151.625, site.rx.Frequency);
                site.Dispose();
            });
        }

        [Fact]
        public void UploadedMemoriesShowInTheGridAtOnce()
        {
            InUi(delegate
            {
                // This test uses the AOR5000 receiver instead of the default ICOM.
                LocalTCPSite site = ConnectedTcpSite(Receiver.RXTYPE.AOR5000);
                bool stored = false;
                SerialRXSetMemoryCommand store = site.rx.SetMemoryCommand(0, 0, "NETA", 151.625);
                // The store must be acknowledged before the form opens, so the upload finds the
                // memory.
                store.CommandReceived += delegate { stored = true; };
                site.SendRXCommand(store);
                Pump(() => stored);
                using (RXChannelMemoryForm form = new RXChannelMemoryForm(site))
                {
                    form.Show();
                    // Controls are found by name with a recursive search, because they sit inside
                    // containers on the form.
                    DataGridView grid = (DataGridView)form.Controls.Find("memoryDataGridView", true)[0];
                    Button upload = (Button)form.Controls.Find("upLoadButton", true)[0];
                    upload.PerformClick();
                    // The upload is done when the grid holds one row for each channel of the bank.
                    Pump(() => grid.Rows.Count == site.rx.ChannelsPerBank);
                    // The DataGridView indexer is column then row, so column 0 holds the frequency
                    // and column 1 the name of the first channel.
                    Assert.Equal(151.625, grid[0, 0].Value);
                    Assert.Equal("NETA", grid[1, 0].Value);

                    // An edit in bank 1 leaves Download enabled back on bank 0, which has nothing to send.
                    ComboBox bank = (ComboBox)form.Controls.Find("bankNumberComboBox", true)[0];
                    bank.SelectedIndex = 1;
                    upload.PerformClick();
                    Pump(() => grid.Rows.Count == site.rx.ChannelsPerBank);
                    grid[0, 0].Value = 146.0;
                    bank.SelectedIndex = 0;
                    ((Button)form.Controls.Find("downloadBtn", true)[0]).PerformClick();
                }
                site.Dispose();
            });
        }

        /// <summary>The test holds the receiver's end of the link and reads what the program sends it.</summary>
        [Fact]
        public void ScanBankSetsTheBankFirstOnlyOnTheIcom()
        {
            // The fixture supplies the main window whose private scan handlers are called through
            // reflection.
            using (MainWindowFixture main = new MainWindowFixture())
            {
                // Invokes a private Form1 instance method by name with one argument; an exception
                // inside it comes back wrapped in TargetInvocationException.
                Action<string, object> call = (name, arg) => typeof(Form1)
                    .GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main.Window, new[] { arg });
                // The listener plays the receiver's end of the link, so the test sees the bytes
                // the program sends.
                TcpListener receiver = new TcpListener(IPAddress.Loopback, 0);
                receiver.Start();
                InUi(delegate
                {
                    LocalTCPSite site = new LocalTCPSite();
                    site.ServerPort = ((IPEndPoint)receiver.LocalEndpoint).Port;
                    site.SetReceiver(Receiver.RXTYPE.ICOM);
                    site.Enabled = true;
                    // Pending turns true once the site's connect attempt arrives, so the
                    // AcceptSocket below does not block.
                    Pump(() => receiver.Pending());
                    Socket link = receiver.AcceptSocket();
                    Pump(() => site.Status == Site.SiteStatus.CONNECTED);
                    // Every byte read is kept, so a frame split across reads is still found.
                    List<byte> sent = new List<byte>();
                    // Reads what is available, appends it, and returns the frame's character
                    // position in the hyphenated hex text, or -1; positions from the same text
                    // keep the order in which frames were sent.
                    Func<string, int> at = frame =>
                    {
                        // Receive is skipped when nothing is available, as it would block the test
                        // thread.
                        byte[] buffer = new byte[link.Available];
                        if (buffer.Length > 0)
                            sent.AddRange(buffer.Take(link.Receive(buffer)));
                        return BitConverter.ToString(sent.ToArray()).IndexOf(frame);
                    };
                    // Makes the site the window's control site, so the scan commands go out on
                    // this link.
                    call("SetControlSite", site);

                    // The ICOM's start command carries no bank: bank 2 is selected before it.
                    call("StartScanning", 2u);
                    Pump(() => at("FE-FE-4A-E0-0E-22-FD") >= 0);
                    // InRange(x, 0, start) holds only if the bank-select frame was found and comes
                    // no later than the start frame.
                    Assert.InRange(at("FE-FE-4A-E0-08-A0-02-FD"), 0, at("FE-FE-4A-E0-0E-22-FD"));

                    // The AOR's carries its bank (MS1), and it has no bank select.
                    site.SetReceiver(Receiver.RXTYPE.AOR5000);
                    call("StartScanning", 1u);
                    Pump(() => at("FE-FE-4A-E0-4D-53-31-0D-0A-FD") >= 0);
                    // The window is left with no control site before the site is disposed.
                    call("SetControlSite", null);
                    site.Dispose();
                    link.Close();
                });
                // The listener is stopped after InUi has restored the previous context.
                receiver.Stop();
            }
        }

        /// <summary>Runs body with the sockets reporting to this thread, as to the program's UI thread.</summary>
        private void InUi(Action body)
        {
            // The earlier context is put back even if body throws, so the test thread is not left
            // with the queue context.
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ui);
            try
            {
                body();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private void Pump(Func<bool> done)
        {
            // Ten seconds is the limit for any single wait.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                // DoEvents runs WinForms messages, such as form events, while waiting.
                Application.DoEvents();
                Action work;
                // Waits up to 10 ms for one posted callback and runs it on this thread, so
                // callbacks run one at a time between checks of done.
                if (ui.Work.TryTake(out work, 10))
                    work();
            }
        }

        /// <summary>Stands for the program's UI thread, where the sockets report.</summary>
        private class QueueContext : SynchronizationContext
        {
            /// <summary>
            /// Filled by Post and emptied only by Pump; work posted outside a Pump waits until the
            /// next one.
            /// </summary>
            public readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

            /// <summary>
            /// Only Post is queued; Send keeps the base behaviour and runs the callback at once on
            /// the calling thread.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                Work.Add(() => d(state));
            }
        }
    }
}
