using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Galtebex.GeoConversion;
using Galtebex.NetworkMessaging;
using Galtebex.NetworkMonitoring;
using Galtebex.Utilities;
using Xunit;

namespace ControlPoint.Tests
{
    public class NetworkMonitoringTests
    {
        [Fact]
        public void MonitorSendsClientRegistrationAndBearingAndShowsClientText()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // The monitor's events and workers report to the thread that made it, as to the
            // program's UI thread; Pump runs what they hand over.
            SynchronizationContext previous = SynchronizationContext.Current;
            QueueContext ui = new QueueContext();
            SynchronizationContext.SetSynchronizationContext(ui);
            DFNetworkMonitor monitor = new DFNetworkMonitor(port);
            BackgroundWorkerData client = null;
            monitor.NetworkMonitorConnected += delegate (object s, NetworkMonitorEventArgs e) { client = e.BWData; };
            try
            {
                using (TcpClient tcp = new TcpClient("127.0.0.1", port))
                {
                    NetworkStream stream = tcp.GetStream();
                    stream.ReadTimeout = 10000;
                    Pump(ui, () => client != null);

                    byte[] registration = ReadFrame(stream);
                    Assert.Equal(0x31, registration[3]);
                    RegistrationPacket rp = (RegistrationPacket)new BinaryFormatter().Deserialize(
                        new MemoryStream(registration, 4, registration.Length - 7));
                    Assert.Equal(OptionsDialog.SlaveName, rp.NetworkName);

                    byte[] bearing = NetworkMessages.MakeBearingMessage("Site 1", 123, 9, new GeographicalLocation(51.5, -0.1), 145.5, 1);
                    DFNetworkMonitor.SendNetworkMonitoringMessage(bearing);
                    byte[] frame;
                    do
                    {
                        frame = ReadFrame(stream);
                    } while (frame[3] == 0x31);
                    Assert.Equal(bearing, frame);

                    byte[] text = NetworkMessages.MakeTextMessage("hello control");
                    stream.Write(text, 0, text.Length);
                    TextBox received = (TextBox)client.TextForm.Controls.Find("receivedTextBox", true).Single();
                    Pump(ui, () => received.Text.Contains("hello control"));
                }
            }
            finally
            {
                monitor.Dispose();
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private class QueueContext : SynchronizationContext
        {
            public readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                Work.Add(() => d(state));
            }
        }

        private static void Pump(QueueContext ui, Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Action work;
                if (ui.Work.TryTake(out work, 10))
                    work();
            }
        }

        /// <summary>
        /// One frame: STX, length (low, high) counting the type byte, type, payload, CRC (2), ETX.
        /// </summary>
        private static byte[] ReadFrame(NetworkStream stream)
        {
            byte[] head = ReadBytes(stream, 3);
            Assert.Equal(0x02, head[0]);
            byte[] rest = ReadBytes(stream, (head[1] | head[2] << 8) + 3);
            Assert.Equal(0x03, rest[rest.Length - 1]);
            return head.Concat(rest).ToArray();
        }

        private static byte[] ReadBytes(NetworkStream stream, int count)
        {
            byte[] buf = new byte[count];
            for (int got = 0; got < count; )
            {
                int n = stream.Read(buf, got, count - got);
                Assert.True(n > 0, "connection closed");
                got += n;
            }
            return buf;
        }
    }
}
