using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Galtebex.CRC;
using Galtebex.GeoConversion;
using Galtebex.NetworkMessaging;
using Galtebex.NetworkMonitoring;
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
            // Display servers and other tests' workers hold pool threads for good; the monitor's
            // client worker must not wait for the pool to grow.
            int workers, ports;
            ThreadPool.GetMinThreads(out workers, out ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 32), ports);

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

                    byte[] bearing = NetworkMessages.MakeBearingMessage("Site 1", 123, 9, new GeographicalLocation(51.5, -0.1), 145.5, 1);
                    DFNetworkMonitor.SendNetworkMonitoringMessage(bearing);
                    byte[] frame;
                    do
                    {
                        frame = ReadFrame(stream);
                    } while (frame[3] == 0x31);
                    Assert.Equal(bearing, frame);

                    // A monitoring station sends its text in clear: type 0x32, the text, the CRC.
                    byte[] body = new byte[] { 0x32 }.Concat(Encoding.ASCII.GetBytes("hello control")).ToArray();
                    uint crc = CRCCalculator.CalcCRC(body);
                    byte[] text = new byte[] { 0x02, (byte)body.Length, 0 }
                        .Concat(body).Concat(new byte[] { (byte)crc, (byte)(crc >> 8), 0x03 }).ToArray();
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

        /// <summary>
        /// Stands for the program's UI thread. Mono's forms context hands every post to the
        /// first thread that made a control in the process, which under a parallel test run
        /// may be another test's.
        /// </summary>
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
                Application.DoEvents();
                Action work;
                if (ui.Work.TryTake(out work, 10))
                {
                    // Forms made here (the client's text window) would otherwise put Mono's
                    // forms context in place of this one.
                    WindowsFormsSynchronizationContext.AutoInstall = false;
                    try
                    {
                        work();
                    }
                    finally
                    {
                        WindowsFormsSynchronizationContext.AutoInstall = true;
                    }
                }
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
