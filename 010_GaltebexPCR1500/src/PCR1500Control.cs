/*
 * Finds a radio receiver on a serial port, configures it and then keeps polling its S-meter on a
 * BackgroundWorker thread until cancelled. The setting properties update static fields and, while
 * the worker runs, queue command strings under cmdLock for the worker thread to write. The worker
 * either probes every openable port or reuses the saved port name, sends the setup commands, and
 * then alternates between draining the queue and parsing replies. When it ends, the reason stored
 * in e.Result decides whether to show a retry dialog or rescan from scratch. StartPCRMonitoring
 * must run first, since it creates the queue, and StopPCRMonitoring saves the settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.IO.Ports;

namespace Galtebex.PCR1500
{
    public static class PCR1500Control
    {
        /// <summary>
        /// Returned through e.Result by the worker and read only by pcrMonitor_RunWorkerCompleted
        /// to choose a dialog, a rescan or nothing.
        /// </summary>
        private enum PCRMonitorStoppedReason
        {
            NORMAL,
            NO_PORT_AVAILABLE,
            RX_NOT_FOUND,
            RX_NOT_RESPONDING,
            RX_NOT_WHERE_IT_WAS
        }

        /// <summary>
        /// Replaced on every StartMonitor call; the finished worker is disposed in its completed
        /// handler.
        /// </summary>
        private static BackgroundWorker pcrMonitor = null;
        /// <summary>
        /// Empty means the worker scans all ports; after a successful scan it holds the port that
        /// answered, and StopPCRMonitoring saves it.
        /// </summary>
        private static string pcrCOMPortName = string.Empty;
        private static int squelchSetting = 20;
        private static int volumeSetting = 20;
        private static bool rfAttenuator = false;
        /// <summary>
        /// In MHz; commands send it in Hz as ten digits, e.g. 162.550 becomes "0162550000" because
        /// the custom format zero-pads and rounds to a whole number.
        /// </summary>
        private static double frequency = 162.550;
        private static bool pcrFound = false;
        /// <summary>
        /// Set from the probe reply: "H101" makes this true, which makes SetupTheReceiver start
        /// with "G300" instead of "H101".
        /// </summary>
        private static bool pcrOn = false;

        /// <summary>
        /// Written by the worker thread and read by callers on other threads; it keeps the last
        /// value parsed and is not reset between runs.
        /// </summary>
        private static int sMeterReading = 0;
        public static int SMeterReading
        {
            get { return sMeterReading; }
        }

        public static int VolumeSetting
        {
            get { return volumeSetting; }
            set
            {
                // The field always changes; the command is queued only while a worker runs,
                // otherwise SetupTheReceiver sends the stored value on the next start.
                volumeSetting = value;
                if (pcrMonitor != null && pcrMonitor.IsBusy)
                {
                    // "X2" gives two uppercase hex digits for 0–255, e.g. 20 becomes "14"; larger
                    // values produce more digits.
                    string volSetting = volumeSetting.ToString("X2");
                    lock (cmdLock)
                    {
                        cmdQueue.Enqueue("J40" + volSetting);
                    }
                }
            }
        }

        public static int SquelchSetting
        {
            get { return squelchSetting; }
            set
            {
                squelchSetting = value;
                if (pcrMonitor != null && pcrMonitor.IsBusy)
                {
                    lock (cmdLock)
                    {
                        cmdQueue.Enqueue("J41" + squelchSetting.ToString("X2"));
                    }
                }
            }
        }

        public static double Frequency
        {
            get { return frequency; }
            set
            {
                frequency = value;
                if (pcrMonitor != null && pcrMonitor.IsBusy)
                {
                    string freqString = (frequency * 1000000).ToString("0000000000");
                    lock (cmdLock)
                    {
                        // The ten-digit Hz string is followed by a fixed "050200" suffix, the same
                        // suffix SetupTheReceiver uses.
                        cmdQueue.Enqueue("K0" + freqString + "050200");
                    }
                }
            }
        }

        public static bool RfAttenuator
        {
            get { return rfAttenuator; }
            set { rfAttenuator = value; }
        }

        public static string PcrCOMPort
        {
            get { return pcrCOMPortName; }
            set { pcrCOMPortName = value; }
        }

        public static bool PcrFound
        {
            get { return pcrFound; }
        }

        public static bool PcrOn
        {
            get { return pcrOn; }
        }

        /// <summary>
        /// Loads port, volume and squelch from saved settings but not frequency; the fresh queue
        /// discards any commands still pending from a previous run.
        /// </summary>
        public static void StartPCRMonitoring()
        {
            pcrCOMPortName = Galtebex.PCR1500.Properties.Settings.Default.DefaultCOMPort;
            volumeSetting = Galtebex.PCR1500.Properties.Settings.Default.VolumeSetting;
            squelchSetting = Galtebex.PCR1500.Properties.Settings.Default.SquelchSetting;
            cmdQueue = new Queue<string>();
            StartMonitor();
        }

        /// <summary>
        /// Also called from the completed handler to retry or rescan, so each run gets a new worker
        /// with cancellation enabled.
        /// </summary>
        private static void StartMonitor()
        {
            //Start the thread
            pcrMonitor = new BackgroundWorker();
            pcrMonitor.WorkerSupportsCancellation = true;
            pcrMonitor.DoWork += new DoWorkEventHandler(pcrMonitor_DoWork);
            pcrMonitor.RunWorkerCompleted += new RunWorkerCompletedEventHandler(pcrMonitor_RunWorkerCompleted);
            pcrMonitor.RunWorkerAsync();
        }

        private static Queue<string> cmdQueue = null;
        private static readonly object cmdLock = new object();
        private static void pcrMonitor_DoWork(object sender, DoWorkEventArgs e)
        {
            //First need to find the PCR1500
            pcrFound = false;
            pcrOn = false;

            // 38400 baud, 8 data bits, no parity, one stop bit and no handshake are used for both
            // probing and normal operation.
            SerialPort pcrCOMPort = new SerialPort();
            pcrCOMPort.BaudRate = 38400;
            pcrCOMPort.Parity = Parity.None;
            pcrCOMPort.StopBits = StopBits.One;
            pcrCOMPort.DataBits = 8;
            pcrCOMPort.Handshake = Handshake.None;

            // An empty name makes the worker scan every port; a saved name is tried alone, and
            // failure there ends the run as RX_NOT_WHERE_IT_WAS.
            if (pcrCOMPortName == string.Empty)
            {
                //PCR Port has never been found, need to scan
                string[] cmdPortNames = SerialPort.GetPortNames();
                List<string> portsToScan = new List<string>();
                foreach (var nextPort in cmdPortNames)
                {
                    // A port that throws on Open, for example because it is in use, is silently
                    // left out of the scan list.
                    try
                    {
                        pcrCOMPort.PortName = nextPort;
                        pcrCOMPort.Open();
                        portsToScan.Add(nextPort);
                        pcrCOMPort.Close();
                    }
                    catch (Exception ex)
                    {
                        // do nothing
                    }
                }
                if (portsToScan.Count == 0)
                {
                    e.Result = PCRMonitorStoppedReason.NO_PORT_AVAILABLE;
                    return;
                }
                // CheckPortForPCRMessages leaves the port open, so on a match the loop breaks with
                // the port still open for setup; otherwise it is closed before the next name.
                foreach (var scanPort in portsToScan)
                {
                    pcrCOMPort.PortName = scanPort;
                    CheckPortForPCRMessages(pcrCOMPort);
                    if (pcrFound)
                    {
                        pcrCOMPortName = scanPort;
                        break;
                    }
                    pcrCOMPort.Close();
                }
            }
            else
            {
                pcrCOMPort.PortName = pcrCOMPortName;
                CheckPortForPCRMessages(pcrCOMPort);
                if (!pcrFound)
                {
                    e.Result = PCRMonitorStoppedReason.RX_NOT_WHERE_IT_WAS;
                    CloseComPort(pcrCOMPort);
                    return;
                }
            }

            if(pcrFound)
            {
                // Checking cancellation here lets a stop request during the scan skip setup;
                // e.Cancel also makes the completed handler see Cancelled and show no dialog.
                e.Cancel = pcrMonitor.CancellationPending;

                //At this point the pcr is found
                //Now send the startup configuration to the receiver.
                if (!e.Cancel)
                {
                    bool result = SetupTheReceiver(pcrCOMPort);
                    if (!result)
                    {
                        e.Result = PCRMonitorStoppedReason.RX_NOT_RESPONDING;
                        CloseComPort(pcrCOMPort);
                        return;
                    }
                }

                // start the S-Meter reading
                pcrCOMPort.WriteLine("G301");

                // Replies accumulate in this buffer from index idx; the whole array is decoded and
                // searched from its start on every read.
                byte[] fromPCR = new byte[1024];
                int idx = 0;
                while (!e.Cancel)
                {
                    // Queued setting changes go out from this thread only, so writes to the port
                    // never overlap the setup sequence. They are sent with WriteLine, like the
                    // setup commands.
                    lock (cmdLock)
                    {
                        // Draining the queue fully on each pass means every queued setting goes
                        // out before the next reply is parsed.
                        while (cmdQueue.Count > 0)
                        {
                            pcrCOMPort.WriteLine(cmdQueue.Dequeue());
                        }
                    }
                    if (pcrCOMPort.BytesToRead > 0)
                    {
                        int amount = pcrCOMPort.Read(fromPCR, idx, 1024 - idx);
                        idx += amount;
                        string info = System.Text.Encoding.ASCII.GetString(fromPCR);
                        int pos = info.IndexOf("I1");
                        if (pos >= 0)
                        {
                            // The two characters after "I1" are read as hex, e.g. "I17F" gives
                            // 127; after a successful parse idx returns to 0 so new bytes
                            // overwrite the buffer from the start.
                            string strMeter = info.Substring(pos + 2, 2);
                            // If the two characters are not hex, the error is ignored and idx
                            // stays put, so later bytes keep appending.
                            try
                            {
                                sMeterReading = Convert.ToInt32(strMeter, 16);
                                idx = 0;
                            }
                            catch (Exception ex)
                            { }
                        }
                        // Once the buffer is full, writing restarts at index 0 so Read always has
                        // room.
                        if (idx >= 1024)
                        {
                            idx = 0;
                        }
                    }
                    // The loop polls without sleeping and ends only when cancellation is
                    // requested.
                    e.Cancel = pcrMonitor.CancellationPending;
                }
            }
            else
            {
                // Reached when the scan tried every openable port and none answered the probe.
                e.Result = PCRMonitorStoppedReason.RX_NOT_FOUND;
            }
            // CloseComPort sends "H100" before closing, and does nothing if the port is already
            // closed.
            CloseComPort(pcrCOMPort);

            // Only a run stopped by cancellation reaches here with no reason set, and it is
            // reported as NORMAL.
            if (e.Result == null)
            {
                e.Result = PCRMonitorStoppedReason.NORMAL;
            }
        }

        /// <summary>
        /// The two command lists differ only in their first entry. Each command is written and must
        /// be acknowledged with "G000" within 0.3 s, and the first missing acknowledgement stops
        /// the sequence and returns false.
        /// </summary>
        private static bool SetupTheReceiver(SerialPort pcrCOMPort)
        {
            bool result = false;

            string[] cmdList;
            if (pcrOn)
            {
                cmdList = new string[]
                    {
                        "G300",
                        "J40" + volumeSetting.ToString("X2"),
                        "J41" + squelchSetting.ToString("X2"),
                        "K0" + (frequency * 1000000).ToString("0000000000") + "050200" ,
                    };
            }
            else
            {
                cmdList = new string[]
                    {
                        "H101",
                        "J40" + volumeSetting.ToString("X2"),
                        "J41" + squelchSetting.ToString("X2"),
                        "K0" + (frequency * 1000000).ToString("0000000000") + "050200" ,
                    };
            }
            foreach (var cmd in cmdList)
            {
                pcrCOMPort.WriteLine(cmd);
                result = CheckForOKResponse(pcrCOMPort);
                if (!result)
                {
                    break;
                }
            }

            return result;
        }

        private static void CloseComPort(SerialPort pcrCOMPort)
        {
            if (pcrCOMPort.IsOpen)
            {
                pcrCOMPort.WriteLine("H100");
                pcrCOMPort.Close();
            }
        }

        /// <summary>
        /// Polls for up to 0.3 s, collecting up to 256 bytes and looking for "G000" anywhere in
        /// them; it returns false on timeout.
        /// </summary>
        private static bool CheckForOKResponse(SerialPort pcrCOMPort)
        {
            bool result = false;
            TimeSpan timeout = TimeSpan.FromSeconds(0.3);
            DateTime startTime = DateTime.Now;

            byte[] fromPCR = new byte[256];
            int idx = 0;
            
            while (((DateTime.Now - startTime) < timeout)
                && (!result))
            {
                if (pcrCOMPort.BytesToRead > 0)
                {
                    int amount = pcrCOMPort.Read(fromPCR, idx, 256 - idx);
                    idx += amount;
                    string info = System.Text.Encoding.ASCII.GetString(fromPCR);
                    if (info.Contains("G000"))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Opens the port, waits 100 ms, sends "H1?" and waits up to 0.2 s for "H100" (found, off)
        /// or "H101" (found, on). The port stays open whether or not a reply arrives. If anything
        /// throws, "H100" is sent and the port closed when it is open.
        /// </summary>
        private static void CheckPortForPCRMessages(SerialPort pcrCOMPort)
        {
            try
            {
                TimeSpan timeout = TimeSpan.FromSeconds(0.2);
                pcrCOMPort.Open();
                Thread.Sleep(100);
                pcrCOMPort.WriteLine("H1?");

                DateTime startTime = DateTime.Now;

                byte[] fromPCR = new byte[256];
                int idx = 0;
                while ((DateTime.Now - startTime) < timeout)
                {
                    if (pcrCOMPort.BytesToRead > 0)
                    {
                        int amount = pcrCOMPort.Read(fromPCR, idx, 256 - idx);
                        idx += amount;
                        string info = System.Text.Encoding.ASCII.GetString(fromPCR);
                        if(info.Contains("H100"))
                        {
                            pcrFound = true;
                            pcrOn = false;
                            break;
                        }
                        else if (info.Contains("H101"))
                        {
                            pcrFound = true;
                            pcrOn = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (pcrCOMPort.IsOpen)
                {
                    pcrCOMPort.WriteLine("H100");
                    pcrCOMPort.Close();
                }
            }
        }

        /// <summary>
        /// Runs after DoWork returns. Retry restarts with the current port name, while
        /// RX_NOT_WHERE_IT_WAS clears the name so the next run scans without asking. Queued
        /// commands are then dropped and this worker disposed.
        /// </summary>
        private static void pcrMonitor_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled or failed run leaves e.Result unread and shows no dialog.
            if (!e.Cancelled && e.Error == null)
            {
                // The cast is safe here because DoWork sets a reason on every path that ends
                // without cancellation or error.
                PCRMonitorStoppedReason reason = (PCRMonitorStoppedReason)e.Result;
                switch (reason)
                {
                    case PCRMonitorStoppedReason.NORMAL:
                        // Do nothing
                        break;

                    case PCRMonitorStoppedReason.NO_PORT_AVAILABLE:
                        {
                            DialogResult result = MessageBox.Show(
                                "There are no ports available for the PCR1500 receiver\r\n" +
                                "Check to see if the receiver is turned on and connected to the computer\r\n" +
                                "When receiver is properly connected and turned on press Retry else press Cancel" ,
                                "PCR1500 Connection Error" , 
                                MessageBoxButtons.RetryCancel , 
                                MessageBoxIcon.Error);
                            if (result == DialogResult.Retry)
                            {
                                StartMonitor();
                            }
                        }
                        break;

                    case PCRMonitorStoppedReason.RX_NOT_FOUND:
                        {
                            DialogResult result = MessageBox.Show(
                                "Cannot find the PCR1500\r\n" +
                                "Check to see if the receiver is turned on and connected to the computer\r\n" +
                                "When receiver is properly connected and turned on press Retry else press Cancel" ,
                                "PCR1500 Connection Error" , 
                                MessageBoxButtons.RetryCancel ,
                                MessageBoxIcon.Error);
                            if (result == DialogResult.Retry)
                            {
                                StartMonitor();
                            }
                        }
                        break;

                    case PCRMonitorStoppedReason.RX_NOT_RESPONDING:
                        {
                            DialogResult result = MessageBox.Show(
                                "PCR1500 is not responding\r\n" +
                                "Check to see if the receiver is turned on and connected to the computer\r\n" +
                                "When receiver is properly connected and turned on press Retry else press Cancel" ,
                                "PCR1500 Connection Error" , 
                                MessageBoxButtons.RetryCancel , 
                                MessageBoxIcon.Error);
                            if (result == DialogResult.Retry)
                            {
                                StartMonitor();
                            }
                        }
                        break;

                    case PCRMonitorStoppedReason.RX_NOT_WHERE_IT_WAS:
                        // Clearing the saved port name forces the new run to scan every port
                        // instead of retrying the old one.
                        pcrCOMPortName = string.Empty;
                        StartMonitor();
                        break;
                }
            }
            lock (cmdLock)
            {
                cmdQueue.Clear();
            }
            (sender as BackgroundWorker).Dispose();
        }

        /// <summary>
        /// Requests cancellation, waits a fixed 100 ms without waiting for the worker to finish,
        /// then saves port, squelch and volume; frequency is not saved.
        /// </summary>
        public static void StopPCRMonitoring()
        {
            if (pcrMonitor != null)
            {
                if (pcrMonitor.IsBusy)
                {
                    pcrMonitor.CancelAsync();
                }
                System.Threading.Thread.Sleep(100);
            }
            Galtebex.PCR1500.Properties.Settings.Default.DefaultCOMPort = pcrCOMPortName;
            Galtebex.PCR1500.Properties.Settings.Default.SquelchSetting = squelchSetting;
            Galtebex.PCR1500.Properties.Settings.Default.VolumeSetting = volumeSetting;
            Galtebex.PCR1500.Properties.Settings.Default.Save();
        }
    }
}
