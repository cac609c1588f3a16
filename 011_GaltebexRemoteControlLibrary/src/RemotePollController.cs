/*
 * Runs a polled radio-modem link over a serial port. A sync frame is built from settings and the
 * site list and written out, then a BackgroundWorker listens in timed slots for replies from
 * remote sites. Each complete reply is handed back through ReportProgress and decoded there, and
 * its Decoded handler either updates RemotePolledSites or collects bearings in delayedBearingList.
 * When the worker ends without cancellation, the collected bearings are replayed slot by slot as
 * events, and RemoteSyncTimer is armed for the rest of syncInterval before SyncTimerTick is
 * raised. RemotePolledSites must be set, as EnableRemotePolling does, before either PollAndCollect
 * overload runs, and StopPollandCollect waits on pollingEvent before it closes and disposes the
 * port.
 */
namespace Galtebex.RemoteControlLibrary
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Forms;

    using Galtebex.ControlPointLibrary;
    using Galtebex.SerialLibrary;
    using Galtebex.Utilities;
    using Galtebex.NetworkMessaging;
    using Galtebex.CRC;
    using Galtebex.GPSTime;
    using Galtebex.GeoConversion;

    using RemoteControlLibrary.Properties;


    public class RemotePollController
    {
        //*********************************
        //* Attributes
        //*********************************
        private System.Windows.Forms.Timer RemoteSyncTimer;
        /// <summary>
        /// Milliseconds between the starts of two sync cycles. It is recomputed at the start of
        /// each PollAndCollect, then used to time the next tick and to scale bearing ages.
        /// </summary>
        private int syncInterval;
        /// <summary>
        /// Set from the last character of an MPT port name, so "MPT3" gives 3. It stays -1 until
        /// such a name is assigned.
        /// </summary>
        private int mptPortNumber = -1;
        /// <summary>
        /// GPS time at which the current cycle's sync frame was written. The worker measures every
        /// slot window from it, and the completion handler subtracts it to time the next tick.
        /// </summary>
        private DateTime syncStartTime;
        /// <summary>
        /// Shared by the writers and the worker. The worker holds a lock on this object for its
        /// whole listening run, and the Port setter takes the same lock while the worker is busy.
        /// </summary>
        private DopComSerial COMPort;
        /// <summary>
        /// True while the timeout question box is open, so further timeouts are ignored rather than
        /// stacked as more dialogs.
        /// </summary>
        private bool waitingForUserResponse;

        #region Public Fields

        /// <summary>
        /// The sites being polled. Their count sizes each sync frame and the worker's slot count,
        /// and decoded registrations add to it.
        /// </summary>
        public SiteList<RadioModemSite> RemotePolledSites;

        public BackgroundWorker RemotePollWorker;

        #endregion

        /// <summary>
        /// Unsignaled while DoWork runs and signaled again at its end. Because it starts signaled,
        /// a wait on it before any poll returns at once.
        /// </summary>
        private ManualResetEvent pollingEvent;
        /// <summary>
        /// Counts PollAndCollect calls; the count is passed to the worker as its times value.
        /// </summary>
        private int TimesCalled;
        /// <summary>
        /// Collects the bearings reported by remote sites during one cycle and is replayed per time
        /// slot when the worker completes. Each PollAndCollect replaces it.
        /// </summary>
        private RemoteBearingList delayedBearingList;

        private MobileTextForm mobileTextForm;

        /// <summary>
        /// Set once a port name containing "MPT" is assigned. While it is set, neither the Port
        /// setter nor EnableRemotePolling opens the serial port.
        /// </summary>
        private bool usingMPT;
        /// <summary>
        /// First-in, first-out queue of texts entered in the mobile text form, waiting for
        /// SendMobileTextMessage.
        /// </summary>
        private Queue<MobileTextMessage> mobileMessages;

        //*********************************
        //* Events
        //*********************************

        public event EventHandler<DelayedBearingUpdateTimeArgs> DelayedBearingUpdated;

        /// <summary>
        /// Raised for each RemoteDataMessage after DecodeMessage has run on it.
        /// </summary>
        public event EventHandler<RadioModemMessageArgs> RadioModemMessageReceived;

        /// <summary>
        /// Raised once per uncancelled cycle, after every delayed-bearing slot has been replayed.
        /// </summary>
        public event EventHandler DelayedBearingUpdateComplete;

        /// <summary>
        /// Raised just before a sync frame is written to the port.
        /// </summary>
        public event EventHandler RemotePollTransmitting;

        /// <summary>
        /// Raised when the sync timer fires while the port is open. This class does not start the
        /// next cycle itself, so the next cycle depends on a handler of this event or on another
        /// caller.
        /// </summary>
        public event EventHandler SyncTimerTick;

        //*********************************
        //* Delegates
        //*********************************
        public delegate void MobileFreqChangeRequestHandler(object sender, RemoteFreqChangeRequestArgs e);
        /// <summary>
        /// Raised when a mobile reports a negative frequency; the absolute value is passed as the
        /// requested frequency.
        /// </summary>
        public event MobileFreqChangeRequestHandler MobileRequestsFreqChange;

        //*********************************
        //* Constructors
        //*********************************

        public RemotePollController(string port)
        {
            // A WinForms timer ticks through the message loop of the thread that owns it, so
            // SyncTimerTick handlers run on that thread.
            RemoteSyncTimer = new System.Windows.Forms.Timer();
            RemoteSyncTimer.Tick += new EventHandler(RemoteSyncTimer_Tick);

            syncInterval = OptionsDialog.RadioModemPollingInterval;

            // Fixed link settings are 9600 baud, no parity, 8 data bits, one stop bit and no
            // handshake. The 50 ms read timeout makes blocking reads return often, so the
            // listening loops can check the clock and cancellation.
            COMPort = new DopComSerial(port, 9600, Parity.None, 8, StopBits.One);
            COMPort.ComPort.Handshake = Handshake.None;
            COMPort.ComPort.ReadTimeout = 50;

            RemotePollWorker = new BackgroundWorker();
            RemotePollWorker.WorkerReportsProgress = true;
            RemotePollWorker.WorkerSupportsCancellation = true;
            // ProgressChanged and RunWorkerCompleted run on the starting thread when it has a
            // WinForms synchronization context. Site-list and form updates therefore happen there,
            // while DoWork only reads the port.
            RemotePollWorker.DoWork += new DoWorkEventHandler(RemotePollWorker_DoWork);
            RemotePollWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RemotePollWorker_RunWorkerCompleted);
            RemotePollWorker.ProgressChanged += new ProgressChangedEventHandler(RemotePollWorker_ProgressChanged);

            pollingEvent = new ManualResetEvent(true);

            // The form is created hidden; its SendText event feeds mobileMessages.
            mobileTextForm = new MobileTextForm();

            mobileTextForm.SendText += new EventHandler(mobileTextForm_SendText);
            mobileTextForm.Hide();

            mobileMessages = new Queue<MobileTextMessage>();
            TimesCalled = 0;
        }

        //*********************************
        //* Properties
        //*********************************

        private int RemoteSyncInterval
        {
            get { return syncInterval; }
            set { syncInterval = value; }
        }

        /// <summary>
        /// Assigning a new name reconfigures the port. An MPT name switches to MPT mode and leaves
        /// the port closed. A serial name is applied, and the port is reopened only if it was open
        /// before.
        /// </summary>
        private string Port
        {
            get
            {
                return COMPort.PortName;
            }

            set
            {
                // An equal name does nothing, so re-applying the same setting keeps an open port
                // open.
                if (COMPort.PortName != value)
                {
                    // The user may be using an MPT interface instead of a serial radio modem.
                    if (value.Contains("MPT"))
                    {
                        usingMPT = true;
                        // The digit comes from the character code, so "MPT7" yields 7. A last
                        // character that is not a digit gives a value outside 0 to 9.
                        mptPortNumber = value[value.Length - 1] - '0';
                    }

                    // While the worker is listening it holds the COMPort lock, so this waits for
                    // its run to end before closing the port.
                    if (RemotePollWorker.IsBusy)
                    {
                        lock (COMPort)
                        {
                            COMPort.ComPort.Close();
                            if (!usingMPT)
                            {
                                COMPort.PortName = value;
                                COMPort.ComPort.Open();
                            }
                        }
                    }
                    else if (COMPort.ComPort.IsOpen)
                    {
                        COMPort.ComPort.Close();
                        if (!usingMPT)
                        {
                            COMPort.PortName = value;
                            COMPort.ComPort.Open();
                        }
                    }
                    else if (!usingMPT)
                    {
                        COMPort.PortName = value;
                    }
                }
            }
        }

        //*********************************
        //* Public Methods
        //*********************************

        public void ShowMobileText()
        {
            mobileTextForm.Show();
        }

        /// <summary>
        /// Applies the configured port, opens it unless it is an MPT interface, and stores the
        /// sites. If any of these steps throws, a message is shown, false is returned, and pSites
        /// is not stored.
        /// </summary>
        public bool EnableRemotePolling( SiteList<RadioModemSite> pSites )
        {
            try
            {
                Port = OptionsDialog.RadioModemCOMPort;
                // If it's an MPT polling interface we don't want to open it until
                // there's data to be transmitted.
                if (!usingMPT)
                {
                    COMPort.ComPort.Open();
                }

                RemotePolledSites = pSites;
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to open " + COMPort.PortName + ".\nCheck to see if it being used elsewhere.", "COM Port Error");
                return false;
            }
        }

        //*********************************
        //* Event Handlers
        //*********************************

        private void RemoteSyncTimer_Tick(object sender, EventArgs e)
        {
            // The timer fires once per arming: it is stopped at once and rearmed only by
            // RunWorkerCompleted. A tick that comes after the port is closed raises nothing.
            RemoteSyncTimer.Stop();
            if (COMPort.ComPort.IsOpen && SyncTimerTick != null)
            {
                SyncTimerTick(this, new EventArgs());
            }
        }

        /// <summary>
        /// Sends the short sync frame, then starts the worker to listen for replies. The frame
        /// holds 5 header bytes, one ID per site, 4 frequency bytes, one slot-time byte, one
        /// interval byte, 2 CRC bytes and the end byte, which makes Count + 14.
        /// </summary>
        public void PollAndCollect()
        {
            // Adjust the sync interval based upon previous bearings.
            // The bearing turnaround time is assumed to be number of sites * slot time.
            // The sync interval never gets shorter than 1 second.
            // If these bearings are on the same frequency or harmonics, the configured polling interval is used.
            double dNfreq = OptionsDialog.NetworkFrequency;
            double dRMfreq = OptionsDialog.RadioModemFrequency;

            // Example: a 150 MHz network with a 160 MHz modem lies between half and double, so the
            // configured interval is kept. With the two frequencies further apart, 3 sites, 200 ms
            // slots and 500 ms sync time give max(1000, 4 * 200 + 500) = 1300 ms.
            if ((dNfreq > 0.5 * dRMfreq) && (dNfreq < 2.0 * dRMfreq))
            {
                syncInterval = OptionsDialog.RadioModemPollingInterval;
            }
            else
            {
                syncInterval =
                    Math.Max(1000, (RemotePolledSites.Count + 1) * OptionsDialog.RadioModemSlotTime + OptionsDialog.SystemSyncTime);
            }

            // Frequency in hertz, so 146.52 MHz becomes 146520000; the cast drops any fraction.
            UInt32 freq = (UInt32)(OptionsDialog.NetworkFrequency * 1000000.0);
            byte[] txBuffer = new byte[RemotePolledSites.Count + 14];
            int i = -1;
            txBuffer[++i] = 2;
            txBuffer[++i] = 5;
            if (Encryptor.EncryptionEnabled)
            {
                txBuffer[++i] = (byte)RemoteMessageId.SYNC_MSG_ENCRYPTED;
            }
            else
            {
                txBuffer[++i] = (byte)RemoteMessageId.SYNC_MSG;
            }
            // Counts the bytes from the site count through the interval byte: the count, the IDs,
            // 4 frequency bytes and 2 timing bytes.
            txBuffer[++i] = (byte)(RemotePolledSites.Count + 7);
            // Only the low 8 bits of the site count are kept.
            txBuffer[++i] = (byte)(RemotePolledSites.Count & 0xff);
            foreach (RadioModemSite site in RemotePolledSites)
            {
                // Each ID is truncated to one byte and written in list order.
                txBuffer[++i] = (byte)site.RemoteID;
            }
            ++i;
            COMConversions.UInt32ToByteArray(freq, txBuffer, ref i);
            // Written at i itself, not ++i. The Count + 14 size holds only if the conversion
            // leaves i on the index after the frequency bytes. Slot time goes in 10 ms units, so
            // 200 ms becomes 20.
            txBuffer[i] = (byte)((OptionsDialog.RadioModemSlotTime / 10) & 0xff);
            // Whole seconds, truncated, so 1300 ms becomes 1.
            txBuffer[++i] = (byte)(syncInterval / 1000);

            // The CRC starts at offset 4, the site count byte, with the current index as its end
            // argument. It is appended low byte first, followed by the end byte.
            UInt32 crc = CRCCalculator.CalcCRC(txBuffer, 4, (uint)i);

            txBuffer[++i] = (byte)(crc & 0xff);
            txBuffer[++i] = (byte)((crc >> 8) & 0xff);
            txBuffer[++i] = 0x03;

            if (RemotePollTransmitting != null)
            {
                RemotePollTransmitting(this, new EventArgs());
            }

            WriteSyncFrame(txBuffer);
            delayedBearingList = new RemoteBearingList(syncStartTime);  //copy old data before setting new syncStartTime
            // Taken after the write, so the slot windows are measured from the end of transmission
            // on the GPS clock.
            syncStartTime = GPSTimeSynchronizer.Now;

            // Build background process data
            RemotePollWorkerData workerData = new RemotePollWorkerData(syncStartTime);
            // One slot per polled site plus one more.
            workerData.numberOfSlots = RemotePolledSites.Count + 1;
            workerData.slotTime = OptionsDialog.RadioModemSlotTime;
            workerData.times = ++TimesCalled;

            // Start background process
            RemotePollWorker.RunWorkerAsync(workerData);
        }

        /// <summary>
        /// Builds the same sync header, then adds a record for each fixed site (position, optional
        /// GPS time, recent bearings) and for each remote site (ID, position, heading, latest
        /// bearing). The buffer grows with Array.Resize as each record is added. The length byte is
        /// written last, once the size is known.
        /// </summary>
        public void PollAndCollect( SiteList<LocalSite> fixedSites )
        {
            // Adjust the sync interval based upon previous bearings.
            // The bearing turnaround time is assumed to be number of sites * slot time.
            // The sync interval never gets shorter than 1 second.
            // If these bearings are on the same frequency or harmonics, the configured polling interval is used.
            double dNfreq = OptionsDialog.NetworkFrequency;
            double dRMfreq = OptionsDialog.RadioModemFrequency;

            if ((dNfreq > 0.5*dRMfreq) && (dNfreq < 2.0*dRMfreq))
            {
                syncInterval = OptionsDialog.RadioModemPollingInterval;
            }
            else
            {
                syncInterval =
                    Math.Max(1000, (RemotePolledSites.Count + 1) * OptionsDialog.RadioModemSlotTime + OptionsDialog.SystemSyncTime);
            }

            UInt32 freq = (UInt32)(OptionsDialog.NetworkFrequency * 1000000.0);
            // One byte more than the short frame, for the fixed-site count. Index 3 is overwritten
            // at the end with the real length.
            byte[] txBuffer = new byte[RemotePolledSites.Count + 15];
            int i = -1;
            txBuffer[++i] = 2;
            txBuffer[++i] = 5;

            if (Encryptor.EncryptionEnabled)
            {
                txBuffer[++i] = (byte) RemoteMessageId.SYNC_MSG_ENCRYPTED;
            }
            else
            {
                txBuffer[++i] = (byte)RemoteMessageId.SYNC_MSG;
            }
            
            txBuffer[++i] = (byte)(RemotePolledSites.Count + 7);
            txBuffer[++i] = (byte)(RemotePolledSites.Count & 0xff);

            foreach (RadioModemSite site in RemotePolledSites)
            {
                txBuffer[++i] = (byte)site.RemoteID;
            }
            ++i;

            COMConversions.UInt32ToByteArray(freq, txBuffer, ref i);
            txBuffer[i] = (byte)((OptionsDialog.RadioModemSlotTime / 10) & 0xff);
            txBuffer[++i] = (byte)(syncInterval/1000);
            // The fixed-site count is truncated to one byte.
            txBuffer[++i] = (byte)fixedSites.Count;

            // The message will include information for the fixed sites,
            // in case there are mobile stations that are out of range.

            // First add the fixed site records.
            foreach (LocalSite site in fixedSites)
            {
                // Six bytes for latitude and longitude.
                Array.Resize(ref txBuffer, txBuffer.Length + 6);
                // Write the latitude in three bytes.
                double lat = site.location.latitude.Value;
                Int32 iLat;
                if (lat >= 0.0)
                {
                    // The magnitude is scaled by 46603 and truncated, and bit 23 marks a negative
                    // value. So 1.0 becomes 46603 and -1.0 becomes 46603 | 0x800000 = 8435211.
                    // Only the low 24 bits are written, least significant first.
                    iLat = (Int32)(lat * 46603.0);
                }
                else
                {
                    iLat = (Int32)(-lat * 46603.0);
                    iLat |= 0x00800000;
                }
                txBuffer[++i] = (byte)(iLat & 0xff);
                txBuffer[++i] = (byte)((iLat >> 8) & 0xff);
                txBuffer[++i] = (byte)((iLat >> 16) & 0xff);
                // Write the longitude in three bytes.
                double lon = site.location.longitude.Value;
                Int32 iLon;
                if (lon >= 0.0)
                {
                    iLon = (Int32)(lon * 46603.0);
                }
                else
                {
                    iLon = (Int32)(-lon * 46603.0);
                    iLon |= 0x00800000;
                }
                txBuffer[++i] = (byte)(iLon & 0xff);
                txBuffer[++i] = (byte)((iLon >> 8) & 0xff);
                txBuffer[++i] = (byte)((iLon >> 16) & 0xff);

                // Write GPS time
                if (GPSTimeSynchronizer.GpsConnected)
                {
                    // Adds a 0xFF marker and the eight bytes of syncStartTime.ToBinary, least
                    // significant first. At this point syncStartTime still holds the previous
                    // cycle's start, because it is updated only after the write.
                    Array.Resize(ref txBuffer, txBuffer.Length + 9);
                    txBuffer[++i] = 0xFF;

                    Int64 binaryTime = syncStartTime.ToBinary();
                    txBuffer[++i] = (byte)(binaryTime & 0x0ff);
                    txBuffer[++i] = (byte)((binaryTime >> 8) & 0x0ff);
                    txBuffer[++i] = (byte)((binaryTime >> 16) & 0x0ff);
                    txBuffer[++i] = (byte)((binaryTime >> 24) & 0x0ff);
                    txBuffer[++i] = (byte)((binaryTime >> 32) & 0x0ff);
                    txBuffer[++i] = (byte)((binaryTime >> 40) & 0x0ff);
                    txBuffer[++i] = (byte)((binaryTime >> 48) & 0x0ff);
                    txBuffer[++i] = (byte)((binaryTime >> 56) & 0x0ff);
                }

                // Write bearings until we have all bearings prior to the sync time
                DateTime loopTime = syncStartTime;
                int bearingIndex = 0;
                foreach (Bearing bearing in site.SiteBearingList)
                {
                    if (bearing.time > loopTime)
                    {
                        ++bearingIndex;
                    }
                    else
                    {
                        break;
                    }
                }

                List<Bearing> writeList = new List<Bearing>();
                
                // Copies those entries in reverse order, so a newest-first list yields writeList
                // ordered oldest to newest.
                while (--bearingIndex >= 0)
                {
                    writeList.Add(site.SiteBearingList[bearingIndex]);
                }

                // Three bytes per bearing plus one count byte.
                Array.Resize(ref txBuffer, txBuffer.Length + (3 * writeList.Count) + 1);

                txBuffer[++i] = (byte)(writeList.Count & 0xff);

                // The first time slot is zero

                bearingIndex = 0;
                // Each bearing gets the index of the first SystemSyncTime step whose end is not
                // before the bearing's time. With 500 ms steps, bearings 200 ms and 700 ms after
                // the sync start get slots 0 and 1.
                loopTime += TimeSpan.FromMilliseconds(OptionsDialog.SystemSyncTime);

                while (writeList.Count > 0)
                {
                    Bearing writeBearing = writeList[0];

                    if (writeBearing.time <= loopTime)
                    {
                        int bearingS;

                        writeList.Remove(writeBearing);
                        bearingS = writeBearing.Value;
                        // The S-meter reading is shifted above bit 9, over the bearing value.
                        // Bearing 270 with reading 5 gives 270 | 2560 = 2830, written as 0x0E then
                        // 0x0B.
                        bearingS |= (writeBearing.SMeterReading << 9);
                        txBuffer[++i] = (byte)(bearingS & 0xff);
                        txBuffer[++i] = (byte)((bearingS >> 8) & 0xff);
                        // Slot indexes above 255 wrap around.
                        txBuffer[++i] = (byte)(bearingIndex & 0xff);
                    }
                    else
                    {
                        loopTime += TimeSpan.FromMilliseconds(OptionsDialog.SystemSyncTime);
                        ++bearingIndex;
                    }
                }
            }

            // Count byte for the remote-site records that follow.
            Array.Resize(ref txBuffer, txBuffer.Length + 1);
            txBuffer[++i] = (byte)RemotePolledSites.Count;

            // Now add the remote site records
            foreach (RadioModemSite site in RemotePolledSites)
            {
                // Nine bytes per remote site: the ID, three latitude bytes, three longitude bytes
                // and two heading bytes. Three more follow for the bearing.
                Array.Resize(ref txBuffer, txBuffer.Length + 9);
                txBuffer[++i] = (byte)site.RemoteID;
                
                double lat = site.location.latitude.Value;
                Int32 iLat;
                if (lat >= 0.0)
                {
                    iLat = (Int32)(lat * 46603.0);
                }
                else
                {
                    iLat = (Int32)(-lat * 46603.0);
                    iLat |= 0x00800000;
                }
                txBuffer[++i] = (byte)(iLat & 0xff);
                txBuffer[++i] = (byte)((iLat >> 8) & 0xff);
                txBuffer[++i] = (byte)((iLat >> 16) & 0xff);

                double lon = site.location.longitude.Value;
                Int32 iLon;
                if (lon >= 0.0)
                {
                    iLon = (Int32)(lon * 46603.0);
                }
                else
                {
                    iLon = (Int32)(-lon * 46603.0);
                    iLon |= 0x00800000;
                }
                txBuffer[++i] = (byte)(iLon & 0xff);
                txBuffer[++i] = (byte)((iLon >> 8) & 0xff);
                txBuffer[++i] = (byte)((iLon >> 16) & 0xff);

                // Add the heading data
                txBuffer[++i] = (byte)(site.Heading & 0xff);
                txBuffer[++i] = (byte)((site.Heading >> 8) & 0xff);

                // Add the bearing data
                Bearing bearing = site.bearing;
                if (bearing != null)
                {
                    Array.Resize(ref txBuffer, txBuffer.Length + 3);
                    int bearingS = bearing.Value;
                    bearingS |= (bearing.SMeterReading << 9);
                    txBuffer[++i] = (byte)bearingS;
                    txBuffer[++i] = (byte)(bearingS >> 8);
                    // Age in whole sync intervals, capped at 255: 4000 ms with a 1300 ms interval
                    // gives 3.
                    int bearingAge = (int)Math.Min((bearing.BearingAge.TotalMilliseconds / syncInterval), 255.0);
                    txBuffer[++i] = (byte)bearingAge;
                }
                else
                {
                    Array.Resize(ref txBuffer, txBuffer.Length + 3);
                    // Three 0xFF bytes mark a site that has no bearing.
                    txBuffer[++i] = 0xff;
                    txBuffer[++i] = 0xff;
                    txBuffer[++i] = 0xff;
                }
            }

            UInt32 crc = CRCCalculator.CalcCRC(txBuffer, 4, (uint)i);

            txBuffer[++i] = (byte)(crc & 0xff);
            txBuffer[++i] = (byte)((crc >> 8) & 0xff);
            txBuffer[++i] = 0x03;

            // Now that the size of the data message is determined, we can populate the length in the remote message
            txBuffer[3] = (byte)(i - 6);

            if (RemotePollTransmitting != null)
            {
                RemotePollTransmitting(this, new EventArgs());
            }

            WriteSyncFrame(txBuffer);

            delayedBearingList = new RemoteBearingList(syncStartTime);  //copy old data before setting new syncStartTime
            syncStartTime = GPSTimeSynchronizer.Now;

            // Build background process data
            RemotePollWorkerData workerData = new RemotePollWorkerData(syncStartTime);
            workerData.numberOfSlots = RemotePolledSites.Count + 1;
            workerData.slotTime = OptionsDialog.RadioModemSlotTime;
            workerData.times = ++TimesCalled;

            // Start background process
            RemotePollWorker.RunWorkerAsync(workerData);
        }

        /// <summary>
        /// Cancels the worker and waits for pollingEvent, then hides the text form, stops the
        /// timer, and closes and disposes the port. With stopping true, the form's buttons are also
        /// removed.
        /// </summary>
        public void StopPollandCollect(bool stopping)
        {
            if (RemotePollWorker.IsBusy)
            {
                RemotePollWorker.CancelAsync();
                // Cancellation is checked only while a header is being scanned for. This wait can
                // therefore last until the message being read completes or the work time runs out.
                pollingEvent.WaitOne();
            }

            mobileTextForm.Hide();

            if (stopping)
            {
                mobileTextForm.RemoveButtons();
            }

            RemoteSyncTimer.Stop();
            COMPort.ComPort.Close();
            COMPort.Dispose();
        }

        /// <summary>
        /// Listens for replies for slot time × slots + 150 ms after the sync start; 200 ms slots
        /// and 4 slots give 950 ms. Each pass waits for a header within its window, reads the body
        /// byte by byte, and reports a complete message.
        /// </summary>
        private void RemotePollWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker backgroundWorker = sender as BackgroundWorker;
            RemotePollWorkerData workerData = (RemotePollWorkerData)e.Argument;

            int workTime = workerData.slotTime * workerData.numberOfSlots;
            workTime += 150;

            // Reset before the lock is taken and Set after it is released, so StopPollandCollect's
            // wait covers the whole listening run.
            pollingEvent.Reset();

            lock (COMPort)
            {
                RemoteMessage message = null;
                int slotNo = 0;

                while (((GPSTimeSynchronizer.Now - workerData.syncStartTime).TotalMilliseconds < workTime))
                {
                    // The header window for pass n ends slotTime × (n + 1) + 150 ms after the sync
                    // start, so 350, 550 and 750 ms for 200 ms slots. slotNo counts passes, so a
                    // message finished early does not skip ahead to its real slot.
                    message = ProcessCOMDataForRemoteMessage(workerData.syncStartTime, (workerData.slotTime + workerData.slotTime * slotNo) + 150, backgroundWorker, e);
                    if (e.Cancel)
                    {
                        break;
                    }

                    if (message != null)
                    {
                        RemoteMessage.RcvStatus recvParseResult = 0;
                        do
                        {
                            try
                            {
                                // Reading continues until AddByteToRcvBuffer reports something
                                // other than RECEIVING or the work time is over. A read timeout
                                // logs the exception and tries again with the status unchanged.
                                byte rcvChar = (byte)COMPort.ReadByte();
                                recvParseResult = message.AddByteToRcvBuffer(rcvChar);
                            }
                            catch (TimeoutException)
                            {
                                DataLogger.WriteErrorMesage("Exception", "RemotePollController", "RemotePollWorker_DoWork"); 
                            }
                            if (recvParseResult != RemoteMessage.RcvStatus.RECEIVING)
                            {
                                break;
                            }
                        } 
                        while (((GPSTimeSynchronizer.Now - workerData.syncStartTime).TotalMilliseconds < workTime));

                        if (recvParseResult == RemoteMessage.RcvStatus.COMPLETE)
                        {
                            COMPort.TerminateReadByte();
                            // The message itself is passed as the state, so each progress report
                            // decodes its own message even if a newer one arrives first.
                            backgroundWorker.ReportProgress(0, message);
                        }
                    }
                    ++slotNo;
                }
            }
            pollingEvent.Set();
        }

        /// <summary>
        /// Scans the port one byte at a time for a header: 2, then 6, then an ID that
        /// MakeRemoteMessage accepts, then a length used to size the receive buffer. Any other byte
        /// sends the scan back to waiting for 2, so a 2 arriving as the second byte is dropped
        /// rather than taken as a new start. Returns null if the window ends or cancellation is
        /// requested first; e.Cancel tells the caller which happened.
        /// </summary>
        private RemoteMessage ProcessCOMDataForRemoteMessage(DateTime t0, int tMax, BackgroundWorker bw, DoWorkEventArgs e)
        {
            bool bDone = false;
            RemoteMessage rcvMsg = null;
            int msgStatus = 0;
            int[] header = new int[4] { 0, 0, 0, 0 };
            int dataLength;
            Int32 msgId;

            while (!bDone && ((GPSTimeSynchronizer.Now - t0).TotalMilliseconds) < tMax)
            {
                try
                {
                    e.Cancel = bw.CancellationPending;
                    if (e.Cancel)
                    {
                        break;
                    }

                    header[msgStatus] = COMPort.ReadByte();
                    switch (msgStatus)
                    {
                        case 0:
                            if (header[0] == 2)
                            {
                                msgStatus = 1;
                            }
                            break;
                        
                        case 1:
                            if (header[1] == 6)
                            {
                                msgStatus = 2;
                            }
                            else msgStatus = 0;
                            break;

                        case 2:
                            msgId = header[2];
                            rcvMsg = MakeRemoteMessage(msgId);
                            if (rcvMsg != null)
                            {
                                msgStatus = 3;
                            }
                            else msgStatus = 0;
                            break;

                        case 3:
                            dataLength = header[3];
                            rcvMsg.MakeReceiveBuffer(dataLength);
                            bDone = true;
                            break;
                    }
                }
                catch (TimeoutException)
                {
                    // A timeout only logs the exception, and the loop re-checks the window and
                    // cancellation.
                    DataLogger.WriteErrorMesage("Exception", "RemotePollController", "ProcessCOMDataForRemoteMessage"); 
                }
                
            }
            return rcvMsg;
        }

        /// <summary>
        /// Both PollAndCollect overloads send their finished frame here: encrypted when encryption
        /// is enabled, else as it is.
        /// </summary>
        private void WriteSyncFrame(byte[] txBuffer)
        {
            if (Encryptor.EncryptionEnabled)
            {
                // The encrypted output's own length is used, because it need not match the plain
                // frame's length.
                var encryptedData = STEncryptor.Encrypt(txBuffer);

                COMPort.Write(encryptedData, 0, encryptedData.Length);
            }
            else
            {
                COMPort.Write(txBuffer, 0, txBuffer.Length);
            }
        }

        /// <summary>
        /// Maps a header ID to a new message object and wires its Decoded event to the matching
        /// site-list update. 21 and 22 give the same types as the register and data IDs. Any other
        /// ID yields null, which restarts the header scan.
        /// </summary>
        private RemoteMessage MakeRemoteMessage( int msgId )
        {
            RemoteMessage message;
            switch (msgId)
            {
                case (int)RemoteMessage.RemoteMessageID.RemRegister:
                {
                    message = new RemoteRegisterMessage();
                    message.Decoded += new EventHandler(UpdateSiteListForNewRegistration);
                    break;
                }
                case (int)RemoteMessage.RemoteMessageID.RemData:
                {
                    message = new RemoteDataMessage();
                    message.Decoded += new EventHandler(UpdateSiteListForRemoteData);
                    break;
                }
                // Check the case where data source is the MPT interface
                case 21:
                {
                    message = new RemoteRegisterMessage();
                    message.Decoded += new EventHandler(UpdateSiteListForNewRegistration);
                    break;
                }
                case 22:
                {
                    message = new RemoteDataMessage();
                    message.Decoded += new EventHandler(UpdateSiteListForRemoteData);
                    break;
                }
                default:
                {
                    message = null;
                    break;
                }
            }

            return message;
        }

        /// <summary>
        /// Runs when a registration message is decoded. A RemoteID already in the list is ignored,
        /// so repeated registrations add no duplicates. A new site is added only when the remote's
        /// major and minor versions both equal the configured ones; otherwise the user is told and
        /// nothing is stored.
        /// </summary>
        private void UpdateSiteListForNewRegistration( object sender, EventArgs e )
        {
            RemoteRegisterMessage regMessage = sender as RemoteRegisterMessage;
            foreach (RadioModemSite site in RemotePolledSites)
            {
                if (site.RemoteID == regMessage.RemoteID)
                {
                    return;
                }
            }
            if (Settings.Default.DopRemoteMajorVersion == regMessage.MajorVersion && Settings.Default.DopRemoteMinorVersion == regMessage.MinorVersion) 
            {
                // Add a remote site for this user
                RadioModemSite newSite = new RadioModemSite();
                // Subscribed before the site joins the list, so its timeouts reach site_TimedOut.
                newSite.TimedOut += this.site_TimedOut;
                RemotePolledSites.Add(newSite);
                newSite.RemoteID = regMessage.RemoteID;
                newSite.Heading = regMessage.Heading;
                newSite.location = regMessage.Location;
                mobileTextForm.NewMobileSite(regMessage.RemoteID);
            }
            else
            {
                MessageBox.Show("The version of Galtebex Remote running on Mobile " + regMessage.RemoteID + "\nis not compatible with this version of SignalTrack.");
            }
        }

        /// <summary>
        /// Asks whether to drop a site that timed out. A yes removes it from RemotePolledSites and
        /// disposes it.
        /// </summary>
        private void site_TimedOut(object sender, EventArgs e)
        {
            RadioModemSite site = sender as RadioModemSite;
            // MessageBox.Show is modal but keeps pumping messages, so other timeouts can arrive
            // while it is open; this flag makes them return at once.
            if (!waitingForUserResponse)
            {
                waitingForUserResponse = true;
                if (MessageBox.Show(site.Name + " has not responded for " + site.TimeOutInterval + " seconds. Would you like to remove this site?", "Site Timeout", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    RemotePolledSites.Remove(site);
                    site.Dispose();
                }
                waitingForUserResponse = false;
            }
        }

        /// <summary>
        /// Runs when a data message is decoded. Its bearings go into the current delayedBearingList
        /// with the raw frequency, and a sync time later than DateTime.MinValue replaces the list's
        /// SyncTime. The first site with the same RemoteID then takes the heading, location and
        /// frequency, so an unknown ID adds bearings but updates no site.
        /// </summary>
        private void UpdateSiteListForRemoteData( object sender, EventArgs e )
        {
            RemoteDataMessage dataMessage = sender as RemoteDataMessage;
            if (dataMessage.RemoteBearingData != null)
            {
                delayedBearingList.Add(dataMessage.RemoteID, dataMessage.RemoteBearingData, dataMessage.Frequency);
            }
            if (dataMessage.syncStartTime > DateTime.MinValue)
            {
                delayedBearingList.SyncTime = dataMessage.syncStartTime;
            }
            foreach (RadioModemSite site in RemotePolledSites)
            {
                if (site.RemoteID == dataMessage.RemoteID)
                {
                    site.Heading = dataMessage.Heading;
                    site.location = dataMessage.Location;
                    // A negative frequency is a change request: -146.52 stores 146.52 and raises
                    // MobileRequestsFreqChange with that value.
                    site.Frequency = Math.Abs(dataMessage.Frequency);
                    if (dataMessage.Frequency < 0.0 && MobileRequestsFreqChange != null)
                    {
                        MobileRequestsFreqChange(site,new RemoteFreqChangeRequestArgs(site.Frequency));
                    }
                    break;
                }
            }
            // Any received text is shown, and the form is brought to view.
            if (dataMessage.textMessage != null)
            {
                mobileTextForm.SetReceivedMessage(dataMessage.RemoteID, dataMessage.textMessage);
                mobileTextForm.Show();
            }
        }

        /// <summary>
        /// Runs once per ReportProgress with the message that was passed. Decoding happens here,
        /// off the worker thread, so the Decoded handlers that change the site list and the form
        /// run on this thread too.
        /// </summary>
        private void RemotePollWorker_ProgressChanged( object sender, ProgressChangedEventArgs e )
        {
            RemoteMessage message = (RemoteMessage)e.UserState;
            message.DecodeMessage();
            if (this.RadioModemMessageReceived != null && message is RemoteDataMessage)
            {
                this.RadioModemMessageReceived(this, new RadioModemMessageArgs(message as RemoteDataMessage));
            }
        }

        /// <summary>
        /// After an uncancelled run, replays every slot from 0 to maxTimeSlot, raises
        /// DelayedBearingUpdateComplete, and arms the timer for the rest of syncInterval. A
        /// cancelled run does none of this, so polling stops there.
        /// </summary>
        private void RemotePollWorker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            if (!e.Cancelled)
            {
                if (delayedBearingList.Count > 0)
                {
                    for (int slot = 0; slot <= delayedBearingList.maxTimeSlot; slot++)
                    {
                        SetSiteDelayedBearingForTimeSlot(slot);
                    }
                }

                if (this.DelayedBearingUpdateComplete != null)
                {
                    DelayedBearingUpdateComplete(this, new EventArgs());
                }

                // Example: a 1300 ms interval with 1000 ms already gone leaves 300 ms. After 1400
                // ms the result is -100, and the 10 ms floor applies because a Timer interval must
                // be positive.
                int nextInterval = syncInterval - (int)(GPSTimeSynchronizer.Now - syncStartTime).TotalMilliseconds;
                nextInterval = Math.Max(10, nextInterval);

                RemoteSyncTimer.Interval = nextInterval;
                RemoteSyncTimer.Start();
            }
        }
        /// <summary>
        /// For one slot, reads each collected entry's bearing and gives it, with its frequency, to
        /// the site with the same RemoteID. The bearing is stamped SyncTime + (slot + 1) ×
        /// SystemSyncTime, so slot 0 with 500 ms steps is stamped 500 ms after SyncTime. The event
        /// is raised once for the slot, and only if some site matched.
        /// </summary>
        private void SetSiteDelayedBearingForTimeSlot(int slot)
        {
            int siteId;
            double freq;
            bool IsAnyBearingUpdated = false;

            DateTime bearingTime = delayedBearingList.SyncTime.AddMilliseconds((slot + 1) * OptionsDialog.SystemSyncTime);
           
            for (int n = 0; n < delayedBearingList.Count; n++)
            {
                RemoteBearingDataStruct bs = delayedBearingList.GetBearingFromTimeSlotForSite(slot, n, out siteId, out freq);
                foreach (RadioModemSite site in RemotePolledSites)
                {
                    if (site.RemoteID == siteId)
                    {
                        site.Frequency = freq;
                        BearingUpdate bu = new BearingUpdate(bs.bearing, bs.sMeter, bearingTime);
                        site.bearingValue = bu;
                        IsAnyBearingUpdated = true;
                        break;
                    }
                }
            }
            if (this.DelayedBearingUpdated != null && IsAnyBearingUpdated)
            {
                this.DelayedBearingUpdated(this, new DelayedBearingUpdateTimeArgs(bearingTime, slot));
            }
        }

        /// <summary>
        /// Empty text is ignored. Anything else is queued with the chosen mobile for
        /// SendMobileTextMessage.
        /// </summary>
        void mobileTextForm_SendText(object sender, EventArgs e)
        {
            if (mobileTextForm.TextToSend.Length > 0)
            {
                mobileMessages.Enqueue(new MobileTextMessage(mobileTextForm.MobileToSendDataTo, mobileTextForm.TextToSend));
            }
        }

        /// <summary>
        /// Sends at most one queued text per call, oldest first. It is written straight to the
        /// port, without the encryption step that sync frames go through.
        /// </summary>
        public void SendMobileTextMessage()
        {
            if (mobileMessages.Count > 0)
            {
                MobileTextMessage mobileMessage = mobileMessages.Dequeue();
                NCSToMobileTextMessage msgClass = new NCSToMobileTextMessage();
                byte[] msgBuffer = msgClass.BuildTransmitMessssage(mobileMessage.mobileID, mobileMessage.message);
                COMPort.Write(msgBuffer, 0, msgBuffer.Length);
            }
        }
        /// <summary>
        /// Values for the message-type byte at offset 2 of outgoing frames. The two sync values are
        /// chosen by whether encryption is enabled.
        /// </summary>
        public enum RemoteMessageId
        {
            SYNC_MSG = 1,
            POS_DATA_MSG = 2,
            SYNC_MSG_ENCRYPTED = 3,
            TEXT_MSG = 14,
            TEXT_MSG_ENCRYPTED = 15,
        }
    }
}
