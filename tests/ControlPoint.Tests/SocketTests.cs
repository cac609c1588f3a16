/*
 * Checks two network paths. Bytes written through a DopCom must show up as a logged text line at a
 * TCP viewer connected to the DataDisplayServer. A DopComSocket set to UDP must deliver a datagram
 * together with the sender's address and port.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Galtebex.SerialLibrary;
using SocketTools;
using Xunit;

namespace ControlPoint.Tests
{
    public class SocketTests
    {
        // DopCom logs through the display server's queue, which exists once a server is built.
        private static readonly DataDisplayServer displayServer = new DataDisplayServer();

        [Fact]
        public void DataDisplayServerSendsViewerTheLineLoggedForBytesWritten()
        {
            TcpClient viewer = new TcpClient();
            // Retries every 100 ms while the server may still be starting to listen; the
            // SocketException is rethrown once 52 tries have failed.
            for (int i = 0; !viewer.Connected; i++)
            {
                try { viewer.Connect("127.0.0.1", 22101); }
                catch (SocketException) { if (i > 50) throw; Thread.Sleep(100); }
            }
            using (viewer)
            {
                DopCom com = new DopCom();
                com.PortName = "COM7";
                // Only the first 2 of the 3 bytes are written, so the expected line holds 0A and
                // FF, each followed by a space, and no 01.
                com.Write(new byte[] { 0x0A, 0xFF, 0x01 }, 2);

                viewer.ReceiveTimeout = 5000;
                StringBuilder received = new StringBuilder();
                byte[] buf = new byte[1024];
                // TCP may split the line, so reading goes on until it is complete. A read of 0
                // bytes means the server closed, which fails with whatever has arrived. The 5 s
                // receive timeout ends the wait if nothing comes.
                while (!received.ToString().Contains("COM7,Sent,0A FF \r\n"))
                {
                    int n = viewer.GetStream().Read(buf, 0, buf.Length);
                    Assert.True(n > 0, received.ToString());
                    received.Append(Encoding.ASCII.GetString(buf, 0, n));
                }
            }
        }

        [Fact]
        public void DopComSocketCarriesUdpDatagramWithSenderAddress()
        {
            DopComSocket receiver = new DopComSocket();
            DopComSocket sender = new DopComSocket();
            receiver.Socket.Protocol = SocketWrench.SocketProtocol.PROTOCOL_UDP;
            sender.Socket.Protocol = SocketWrench.SocketProtocol.UDP;
            byte[] got = null;
            string fromAddress = "";
            int fromPort = 0;
            ManualResetEvent read = new ManualResetEvent(false);
            receiver.Socket.OnRead += delegate
            {
                byte[] buf = new byte[512];
                // The buffer is cut to the count ReadFrom returns before the event releases the
                // test thread.
                int n = receiver.ReadFrom(buf, ref fromAddress, ref fromPort);
                Array.Resize(ref buf, n);
                got = buf;
                read.Set();
            };
            try
            {
                // Binding to port 0 lets the system pick free ports, which are then read back
                // through LocalPort.
                Assert.True(receiver.Socket.Bind("127.0.0.1", 0), receiver.Socket.LastErrorString);
                Assert.True(sender.Socket.Bind("127.0.0.1", 0), sender.Socket.LastErrorString);

                byte[] data = { 0x02, 0x06, 0x10, 0x03 };
                Assert.Equal(4, sender.WriteTo(data, data.Length, "127.0.0.1", receiver.Socket.LocalPort));

                Assert.True(read.WaitOne(5000));
                Assert.Equal(data, got);
                Assert.Equal("127.0.0.1", fromAddress);
                Assert.Equal(sender.Socket.LocalPort, fromPort);
            }
            finally
            {
                receiver.Dispose();
                sender.Dispose();
            }
        }
    }
}
