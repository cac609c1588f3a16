/*
 * Drives the ControlPoint main window and its dialogs as a user or the program would, largely
 * through reflection on private fields, handlers and statics. MainWindowFixture builds one shown
 * Form1 for the MainWindowTests class. Its tests share that window, so they remove any sites they
 * add and restore OptionsDialog flags in finally blocks. Tests that wait on sockets, timers or
 * dialogs pump the message loop with Application.DoEvents and short sleeps, up to a bounded number
 * of tries. ControlPointTests covers the receiver window and stepping through a playback file
 * without using the shared window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Galtebex.ControlPoint;
using Galtebex.ControlPointLibrary;
using Galtebex.GeoConversion;
using Galtebex.Utilities;
using Galtebex.ZenmeLia;
using Audio;
using Xunit;

namespace ControlPoint.Tests
{
    /// <summary>
    /// The main window, made once as Main makes it and shown, for the tests that need it.
    /// </summary>
    public class MainWindowFixture : IDisposable
    {
        public Form1 Window;

        public MainWindowFixture()
        {
            // With the product ini in place the start is a later one, so no New Mission dialog opens.
            // Under the name Form1's own code asks for (its assembly's product), not the test host's.
            string ini = Application.UserAppDataPath + "\\" + typeof(Form1).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            // An existing file is left untouched, since only its presence matters.
            if (!File.Exists(ini))
                File.WriteAllText(ini, "");
            // Form1 gets no command-line arguments. It is shown and given one DoEvents so its
            // load-time work runs before any test.
            Window = new Form1(new string[0]);
            Window.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// Runs once after the last test of the class, closing and disposing the shared window.
        /// </summary>
        public void Dispose()
        {
            Window.Close();
            Window.Dispose();
        }
    }

    /// <summary>
    /// Shares the OptionsDialog collection so it never runs alongside the library tests that change
    /// the same statics.
    /// </summary>
    [Collection("OptionsDialog")]
    public class MainWindowTests : IClassFixture<MainWindowFixture>
    {
        private readonly Form1 window;

        /// <summary>
        /// xUnit passes the same fixture to every test in the class, so window is one instance for
        /// all of them.
        /// </summary>
        public MainWindowTests(MainWindowFixture fixture)
        {
            window = fixture.Window;
        }

        [Fact]
        public void MainWindowOpensWithItsMenusToolStripAndMapBox()
        {
            // Only items marked Available are compared, in menu order.
            Assert.Equal(new[] { "&File", "&View", "Maps", "&Analysis", "&Setup", "&Help" },
                window.MainMenuStrip.Items.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.Text));
            ToolStrip toolStrip = (ToolStrip)window.Controls["toolStrip1"];
            // The frequency box must sit at index 5 of the tool strip. The form must hold exactly
            // one Panel, with the map box as its first control.
            Assert.IsType<ToolStripNumericUpdown>(toolStrip.Items[5]);
            Panel mapPanel = window.Controls.OfType<Panel>().Single();
            Assert.IsType<DopMapBox>(mapPanel.Controls[0]);
        }

        [Fact]
        public void WorkingCopyOfAMissionNamedFromItsFolderStandsBesideIt()
        {
            // The mission name and working directory are saved first because the test changes
            // both, and the mission file holds just an options section.
            string dir = UtilitiesTests.NewMission(), cwd = Environment.CurrentDirectory, mission = OptionsDialog.MissionFileName;
            File.WriteAllText(Path.Combine(dir, "x.dop"), "[OPTIONS]\r\n");
            try
            {
                Environment.CurrentDirectory = dir;
                OptionsDialog.MissionFileName = "x.dop";
                // The private MakeTempMissionsFile is called with a name relative to the current
                // folder, and it must still put ~x.tmp beside x.dop.
                typeof(Form1).GetMethod("MakeTempMissionsFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, null);
                Assert.True(File.Exists(Path.Combine(dir, "~x.tmp")));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                OptionsDialog.MissionFileName = mission;
                // Clearing MissionFileChanged keeps later tests on the shared window from seeing
                // an unsaved mission.
                OptionsDialog.MissionFileChanged = false;
            }
        }

        [Fact]
        public void SaveAsUnderTheProposedNameKeepsTheNewWorkingCopy()
        {
            string dir = UtilitiesTests.NewMission(), mission = OptionsDialog.MissionFileName;
            File.WriteAllText(Path.Combine(dir, "x.dop"), "[SITES]\r\nNUMSITE=0\r\n");
            // call invokes a private Form1 instance method by name on the shared window and
            // returns its result.
            Func<string, object[], object> call = (name, args) => typeof(Form1)
                .GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, args);
            try
            {
                OptionsDialog.MissionFileName = Path.Combine(dir, "x.dop");
                call("MakeTempMissionsFile", null);
                SaveFileDialog save = (SaveFileDialog)typeof(Form1).GetField("saveMissionFileDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
                // The name the form proposes goes into the dialog, and its FileOk handler then
                // runs directly as if the user had accepted it. Both the working copy and the
                // mission file must still exist afterwards.
                save.FileName = (string)call("GetMissionFileName", null);
                call("saveMissionFileDialog_FileOk", new object[] { save, new CancelEventArgs() });
                Assert.True(File.Exists(Path.Combine(dir, "~x.tmp")));
                Assert.True(File.Exists(Path.Combine(dir, "x.dop")));
            }
            finally
            {
                OptionsDialog.MissionFileName = mission;
                OptionsDialog.MissionFileChanged = false;
            }
        }

        [Fact]
        public void UpKeyInTheFrequencyBoxRetunesAndTheProgramsOwnValueDoesNot()
        {
            ToolStripNumericUpdown box = (ToolStripNumericUpdown)typeof(Form1).GetField("FreqDisplay", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
            double before = OptionsDialog.NetworkFrequency;
            try
            {
                // Setting Value from code must leave NetworkFrequency alone.
                box.Value = (decimal)before + 0.0125M;
                Assert.Equal(before, OptionsDialog.NetworkFrequency);
                // Where the key comes under Mono: the box's text box.
                Control edit = box.UpdownControl.Controls.OfType<TextBox>().Single();
                // Releasing Up on the inner text box commits the box's value. The frequency
                // becomes before + 0.0125, the value already in the box, not a further step to
                // before + 0.025.
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(edit, new object[] { new KeyEventArgs(Keys.Up) });
                Assert.Equal(before + 0.0125, OptionsDialog.NetworkFrequency, 6);
            }
            finally
            {
                // The box and the option are both put back, and the changed flag is cleared.
                box.Value = (decimal)before;
                OptionsDialog.NetworkFrequency = before;
                OptionsDialog.MissionFileChanged = false;
            }
        }

        [Fact]
        public void NetworkMonitorListeningIsKeptWhenTheOptionsApplyAgain()
        {
            FieldInfo enabled = typeof(OptionsDialog).GetField("networkMonitoringEnabled", BindingFlags.NonPublic | BindingFlags.Static);
            FieldInfo monitor = typeof(Form1).GetField("networkMonitor", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo apply = typeof(Form1).GetMethod("CreateNetworkMonitorServer", BindingFlags.NonPublic | BindingFlags.Instance);
            // Monitoring is switched on through its private static flag before
            // CreateNetworkMonitorServer runs.
            enabled.SetValue(null, true);
            try
            {
                apply.Invoke(window, null);
                object listening = monitor.GetValue(window);
                // A second monitor could not take the port: "IP port 2103 is currently being used".
                apply.Invoke(window, null);
                // A second apply must keep the first monitor instead of making another.
                Assert.Same(listening, monitor.GetValue(window));
            }
            finally
            {
                enabled.SetValue(null, false);
                // With monitoring off, applying again must drop the monitor, which is checked
                // after cleanup.
                apply.Invoke(window, null);
            }
            Assert.Null(monitor.GetValue(window));
        }

        [Fact]
        public void NewSiteIsMadeOfTheKindItsTypeNames()
        {
            // A DDF6001 type on TCP must give a LocalTCPSite, and an MPT type on TCP an MPTSite.
            // Both are removed from the shared window afterwards.
            LocalSite tcpSite = window.MakeANewSite(new SiteType(SiteType.DFType.DDF6001, SiteType.ComType.TCP), "DF TCP");
            LocalSite mptSite = window.MakeANewSite(new SiteType(SiteType.DFType.MPT, SiteType.ComType.TCP), "MPT");
            try
            {
                Assert.IsType<LocalTCPSite>(tcpSite);
                Assert.IsType<MPTSite>(mptSite);
            }
            finally
            {
                window.RemoveLocalSite(tcpSite);
                window.RemoveLocalSite(mptSite);
            }
        }
        [Fact]
        public void SiteWithAMemoryBankReceiverJoinsTheControlSiteMenu()
        {
            // A site on a serial line: enabling it starts no connection whose events could race the test.
            LocalSite site = window.MakeANewSite(new SiteType(SiteType.DFType.DDF6001, SiteType.ComType.LOCALCOM), "Scanner");
            try
            {
                // Enabling the site and giving it an AOR5000 receiver must list it in the
                // control-site menu, ahead of the None entry.
                site.Enabled = true;
                site.SetReceiver(Receiver.RXTYPE.AOR5000);
                ToolStrip toolStrip = (ToolStrip)window.Controls["toolStrip1"];
                ToolStripDropDownButton rxMemory = (ToolStripDropDownButton)toolStrip.Items["rxMemoryDropDownButton"];
                ToolStripMenuItem controlSite = (ToolStripMenuItem)rxMemory.DropDownItems["controlSiteToolStripMenuItem"];
                Assert.Equal(new[] { "Scanner", "None" }, controlSite.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            }
            finally
            {
                window.RemoveLocalSite(site);
            }
        }

        [Fact]
        public void MapBuilderOpensAgainAfterOkAndAfterAnotherMission()
        {
            int opened = 0;
            // A Windows Forms timer ticks on the UI thread every 50 ms. Each tick marks every open
            // MapMenuBuilder OK and counts it, and setting DialogResult ends a form shown as a
            // dialog.
            Timer ok = new Timer();
            ok.Interval = 50;
            ok.Tick += delegate
            {
                foreach (MapMenuBuilder builder in Application.OpenForms.OfType<MapMenuBuilder>().ToList())
                {
                    opened++;
                    builder.DialogResult = DialogResult.OK;
                }
            };
            // The map builder is taken as the last entry of the Maps menu. It is looked up afresh
            // on each use, so a rebuilt menu would be seen.
            Func<ToolStripItem> mapBuilder = () => ((ToolStripMenuItem)window.MainMenuStrip.Items.Cast<ToolStripItem>()
                .Single(i => i.Text == "Maps")).DropDownItems.Cast<ToolStripItem>().Last();
            ok.Start();
            try
            {
                mapBuilder().PerformClick();
                mapBuilder().PerformClick();
                // Two clicks must open the builder twice.
                Assert.Equal(2, opened);

                string mission = Path.Combine(UtilitiesTests.NewMission(), "Other.dop");
                File.WriteAllText(mission, "[SITES]\r\nNUMSITE=0\r\n");
                OpenFileDialog open = (OpenFileDialog)typeof(Form1)
                    .GetField("openMissionFileDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
                open.FileName = mission;
                // The open-mission handler runs directly on a mission with no sites. Afterwards
                // the menu entry must not be disposed and must open the builder a third time.
                typeof(Form1).GetMethod("openMissonFileDialog_FileOk", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(window, new object[] { open, new CancelEventArgs() });
                Assert.False(mapBuilder().IsDisposed);
                mapBuilder().PerformClick();
                Assert.Equal(3, opened);
            }
            finally
            {
                // Disposing the timer stops it, so dialogs in later tests are not closed by it.
                ok.Dispose();
                OptionsDialog.MissionFileChanged = false;
            }
        }

        [Fact]
        public void AudioMonitorPlaysTheAudioOfItsCheckedSitesWhileMonitoring()
        {
            using (AudioMonitorForm monitor = new AudioMonitorForm())
            {
                MPTSite site = (MPTSite)window.MakeANewSite(new SiteType(SiteType.DFType.MPT, SiteType.ComType.TCP), "Audio");
                site.IpAddress = "127.0.0.1";
                monitor.AddSite(site);
                // Binding a UDP client to port 0 takes a free port from the system. The client is
                // closed so the monitor can listen on that port.
                UdpClient probe = new UdpClient(0);
                monitor.IPPort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
                probe.Close();
                UdpClient siteAudio = new UdpClient(0);
                // The private audio output is read so the bytes played can be counted.
                AudioOutput soundCard = (AudioOutput)typeof(AudioMonitorForm)
                    .GetField("audioOutput", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(monitor);
                monitor.StartAudioMonitoring();
                try
                {
                    IPEndPoint monitorPort = new IPEndPoint(IPAddress.Loopback, monitor.IPPort);
                    siteAudio.Send(new byte[160], 160, monitorPort);
                    // Waits up to 50 × 20 ms = 1 s for the 160 bytes to be played.
                    for (int i = 0; i < 50 && soundCard.BytesPlayed < 160; i++)
                        System.Threading.Thread.Sleep(20);
                    Assert.Equal(160, soundCard.BytesPlayed);

                    // Unchecking the site mutes it.
                    monitor.Controls.OfType<CheckedListBox>().Single().SetItemChecked(0, false);
                    siteAudio.Send(new byte[160], 160, monitorPort);
                    // After a fixed 200 ms wait the count must still be 160, so the second packet
                    // was not played.
                    System.Threading.Thread.Sleep(200);
                    Assert.Equal(160, soundCard.BytesPlayed);
                }
                finally
                {
                    monitor.StopAudioMonitoring();
                    siteAudio.Close();
                    window.RemoveLocalSite(site);
                }
            }
        }

        [Fact]
        public void AudioMonitorMenuAsksTheMPTSitesToSendToTheConfiguredPort()
        {
            // The configured port is set to 2190 through its private static field and restored in
            // finally.
            FieldInfo configured = typeof(OptionsDialog).GetField("audioMonitoringPort", BindingFlags.NonPublic | BindingFlags.Static);
            object before = configured.GetValue(null);
            configured.SetValue(null, 2190);
            // A listener on a free loopback port accepts the site's TCP connection.
            TcpListener unit = new TcpListener(IPAddress.Loopback, 0);
            unit.Start();
            MPTSite site = (MPTSite)window.MakeANewSite(new SiteType(SiteType.DFType.MPT, SiteType.ComType.TCP), "Listened");
            site.IpAddress = "127.0.0.1";
            site.IpPort = ((IPEndPoint)unit.LocalEndpoint).Port;
            // The site is given a receiver and audio monitoring, then enabled, which starts its
            // connection.
            site.SetReceiver(Receiver.RXTYPE.PCR1500);
            site.AudioMonitoringEnabled = true;
            site.Enabled = true;
            try
            {
                // Waits up to 500 × 10 ms = 5 s for the connection to be pending and the site to
                // be CONNECTED.
                for (int i = 0; i < 500 && !(unit.Pending() && site.Status == Site.SiteStatus.CONNECTED); i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                NetworkStream link = unit.AcceptTcpClient().GetStream();
                typeof(Form1).GetMethod("audioMonitorToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, EventArgs.Empty });
                // The start command (40) carries the port low byte first.
                List<byte> sent = new List<byte>();
                byte[] buffer = new byte[256];
                // 2190 is 8 × 256 + 142, so 142 then 8 is the port low byte first. The received
                // bytes are joined with commas and searched for 40, 0, 142, 8 for up to 3 s.
                for (int i = 0; i < 300 && !string.Join(",", sent).Contains(",40,0,142,8,"); i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                    if (link.DataAvailable)
                        sent.AddRange(buffer.Take(link.Read(buffer, 0, buffer.Length)));
                }
                Assert.Contains(",40,0,142,8,", string.Join(",", sent));
            }
            finally
            {
                // Any audio monitor window the menu opened is hidden before the site is removed.
                foreach (AudioMonitorForm monitor in Application.OpenForms.OfType<AudioMonitorForm>().ToList())
                    monitor.Hide();
                window.RemoveLocalSite(site);
                unit.Stop();
                configured.SetValue(null, before);
            }
        }

        [Fact]
        public void MobileMovingWhileRecordingIsRecordedUnderItsOwnSiteType()
        {
            // FileMode.CreateNew fails if the file exists, so a GUID makes the name unique.
            string file = Path.Combine(Path.GetTempPath(), "playback-" + Guid.NewGuid().ToString("N") + ".pck");
            DopDataContainer dopData = (DopDataContainer)typeof(Form1).GetField("dopData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
            ToolStripButton run = (ToolStripButton)typeof(Form1).GetField("runButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
            LocalActiveMobileSite mobile = new LocalActiveMobileSite(window);
            mobile.location = new GeographicalLocation(45.0, -75.8);
            // The mobile becomes the container's active mobile site, and recording is switched on
            // both in the options and on the run button.
            dopData.ActiveMobileSite = mobile;
            Assert.True(Playback.CreatePlaybackFile(file, FileMode.CreateNew, FileAccess.Write));
            OptionsDialog.PlayBackEnabled = run.Checked = true;
            try
            {
                // The private location handler runs directly and must log exactly one record typed
                // with LocalActiveMobileSite's full name.
                typeof(Form1).GetMethod("activeMobileSite_LocationChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { mobile, EventArgs.Empty });
                List<PlaybackRecord> records = (List<PlaybackRecord>)typeof(Playback).GetField("recordList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.Equal(typeof(LocalActiveMobileSite).FullName, records.Single().siteType);
            }
            finally
            {
                OptionsDialog.PlayBackEnabled = run.Checked = false;
                dopData.ActiveMobileSite = null;
                Playback.ClosePlaybackFile();
                File.Delete(file);
            }
        }
    }

    [Collection("OptionsDialog")]
    public class ControlPointTests
    {
        [Fact]
        public void ReceiverWindowSavesTheTunedFrequencyAsAChannelAndOnlyHidesOnClose()
        {
            // The window is used as a plain form, and Close must only hide it, since it stays
            // undisposed.
            using (ReceiverControl1 receiver = new ReceiverControl1())
            {
                Channel saved = null;
                // ChannelSaved passes a channel built from the displayed frequency and the name in
                // the text box.
                receiver.ChannelSaved += (s, e) => saved = e.channel;
                receiver.Show();
                receiver.FrequencyDisplay = 146.52;
                receiver.Controls.OfType<TextBox>().Single().Text = "Net A";
                receiver.Controls.OfType<Button>().Single(b => b.Text == "Save Channel").PerformClick();
                Assert.Equal("Net A", saved.Name);
                Assert.Equal(146.52, saved.Frequency);

                receiver.Close();
                Assert.False(receiver.IsDisposed);
                Assert.False(receiver.Visible);
            }
        }

        /// <summary>
        /// Builds a record for a plain LocalSite with only the time, name and bearing set.
        /// </summary>
        private static PlaybackRecord Record(string site, DateTime time, int bearing)
        {
            PlaybackRecord p = new PlaybackRecord();
            p.recordTime = time;
            p.siteType = "Galtebex.ControlPointLibrary.LocalSite";
            p.siteName = site;
            p.bearing = bearing;
            return p;
        }

        [Fact]
        public void PlaybackStepHandsOnTheRecordsOfTheNextTime()
        {
            string file = Path.Combine(Path.GetTempPath(), "playback-" + Guid.NewGuid().ToString("N") + ".pck");
            // A fixed start time makes the expected update times exact.
            DateTime start = new DateTime(2026, 3, 15, 14, 30, 5);
            Assert.True(Playback.CreatePlaybackFile(file, FileMode.CreateNew, FileAccess.Write));
            // An empty fixed-site header goes first. North and South follow at start, then North
            // again 5 s later.
            Playback.WritePlaybackFileHeader(new FixedSitePlaybackRecord[0]);
            Playback.LogPlaybackRecord(Record("North", start, 10));
            Playback.LogPlaybackRecord(Record("South", start, 20));
            Playback.LogPlaybackRecord(Record("North", start.AddSeconds(5), 30));
            Playback.ClosePlaybackFile();
            // The closed file is reopened for playback before the dialog is made.
            Assert.True(Playback.OpenPlaybackFilePlayback(file));
            try
            {
                using (PlaybackControlDlg dialog = new PlaybackControlDlg())
                {
                    List<PlaybackEventArg> updates = new List<PlaybackEventArg>();
                    dialog.PlaybackRecordUpdate += (s, e) => updates.Add(e);
                    dialog.Show();
                    Button step = dialog.Controls.OfType<Button>().Single(b => b.Text == "Step");
                    // Each Step click raises one update holding all records of the next time:
                    // first 10 and 20 at start, then 30 at start + 5 s.
                    step.PerformClick();
                    step.PerformClick();

                    Assert.Equal(start, updates[0].time);
                    Assert.Equal(new[] { 10, 20 }, updates[0].playBackRecords.Select(p => p.bearing));
                    Assert.Equal(start.AddSeconds(5), updates[1].time);
                    Assert.Equal(new[] { 30 }, updates[1].playBackRecords.Select(p => p.bearing));
                }
            }
            finally
            {
                // Playback is stopped before the temp file is deleted.
                Playback.StopPlayback();
                File.Delete(file);
            }
        }
    }
}
