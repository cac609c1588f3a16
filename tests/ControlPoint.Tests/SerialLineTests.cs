/*
 * Checks the serial layer on a Unix-style host. One test feeds port names into the shared list
 * that OptionsDialog keeps. The other drives a DopComSerial over a socat pseudo-terminal pair and
 * checks that bytes written at the far end reach its DataReceived handler.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Galtebex.SerialLibrary;
using Galtebex.Utilities;
using Xunit;

namespace ControlPoint.Tests
{
    /// <summary>
    /// Tests in the "OptionsDialog" collection share static OptionsDialog state, so xUnit runs them
    /// one after another instead of in parallel.
    /// </summary>
    [Collection("OptionsDialog")]
    public class SerialLineTests
    {
        [Fact]
        public void FreedPortListTakesMonoPortNamesButNotNone()
        {
            OptionsDialog.AddCOMPort("/dev/ttyUSB0");
            OptionsDialog.AddCOMPort("NONE");
            try
            {
                Assert.Contains("/dev/ttyUSB0", OptionsDialog.AvailableCOMPorts);
                Assert.DoesNotContain("NONE", OptionsDialog.AvailableCOMPorts);
            }
            finally
            {
                // Only the real name needs removing, since "NONE" was never accepted; this puts
                // the shared list back as it was.
                OptionsDialog.RemoveCOMPort("/dev/ttyUSB0");
            }
        }

        /// <summary>
        /// Opens one end of a socat pty pair (the test run has libSerialLine.so preloaded, see
        /// test.runsettings) and writes at the other end.
        /// </summary>
        [Fact]
        public void ReaderHandsBytesWrittenAtTheOtherEndToTheSubscribedHandler()
        {
            string dir = Path.Combine(Path.GetTempPath(), "serialline-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Process socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + dir + "/a pty,raw,echo=0,link=" + dir + "/b") { UseShellExecute = false });
            try
            {
                // Waits up to 50 × 100 ms for socat to create both links before opening one of
                // them.
                for (int i = 0; i < 50 && !(File.Exists(dir + "/a") && File.Exists(dir + "/b")); i++)
                    Thread.Sleep(100);
                DopComSerial com = new DopComSerial(dir + "/a", 2400, Parity.None, 8, StopBits.One);
                MemoryStream got = new MemoryStream();
                // Starts as Eof, so the final Chars assertion shows that the handler really set
                // it.
                SerialData kind = SerialData.Eof;
                com.DataReceived += delegate(object sender, SerialDataReceivedEventArgs e)
                {
                    kind = e.EventType;
                    byte[] buf = new byte[com.ComPort.BytesToRead];
                    // The handler may run on a thread other than the test's, so writes to the
                    // stream are locked.
                    lock (got) got.Write(buf, 0, com.ComPort.Read(buf, 0, buf.Length));
                };
                com.ComPort.Open();
                using (FileStream other = new FileStream(dir + "/b", FileMode.Open, FileAccess.Write))
                    other.Write(new byte[] { 0xF0, 0x03, 0x31, 0x32, 0x33 }, 0, 5);
                for (int i = 0; i < 50 && got.Length < 5; i++)
                    Thread.Sleep(100);
                com.ComPort.Close();

                Assert.Equal(new byte[] { 0xF0, 0x03, 0x31, 0x32, 0x33 }, got.ToArray());
                Assert.Equal(SerialData.Chars, kind);
            }
            finally
            {
                // socat is stopped and waited for before the folder holding its links is deleted.
                socat.Kill();
                socat.WaitForExit();
                Directory.Delete(dir, true);
            }
        }
    }
}
