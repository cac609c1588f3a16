/*
 * Exchanges framed messages with an NCS over a serial radio modem. comPort_DataReceived runs a
 * byte-by-byte state machine in msg that checks each frame's CRC and passes it to DecodeMessage,
 * which picks a handler by message ID. ProcessSyncMessage gives each local site a reply slot and
 * decodes the bearing data for network and mobile sites. It then raises SlaveNCSReceived and
 * writes one reply per slotted site, sleeping one slot time for each empty slot. Registered sites
 * send a SlaveDataMessage built from bearings binned by MakeBearingSendList, and the first
 * unregistered site sends a SlaveRegisterMessage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Galtebex.ControlPointLibrary;
using System.IO.Ports;
using Galtebex.SerialLibrary;
using Galtebex.CRC;
using Galtebex.GeoConversion;
using Galtebex.Utilities;
using System.Threading;
using Galtebex.NetworkMessaging;
using Galtebex.GPSTime;
using Galtebex.TextMessaging;

namespace Galtebex.ControlPoint
{
    /// <summary>
    /// slotTime and syncInterval start at 300 ms and 5000 ms and are replaced by the values in each
    /// sync frame.
    /// </summary>
    public class SlaveRadioModemConnect : SlaveConnect
    {
        /// <summary>
        /// Width in milliseconds of each bearing bin in MakeBearingSendList; with a 5000 ms sync
        /// interval this gives 10 bins.
        /// </summary>
        const int samplingTime = 500;
        /// <summary>
        /// Raised from ProcessSyncMessage on the thread that handles serial data, and only when at
        /// least one network or mobile site was decoded.
        /// </summary>
        public event SlaveNCSReceivedEventHandler SlaveNCSReceived;
        DopComSerial comPort;
        /// <summary>
        /// Milliseconds to wait for each empty reply slot; sync frames set it in 10 ms units.
        /// </summary>
        int slotTime;
        /// <summary>
        /// Length of one sync cycle in milliseconds; it sets the bearing window and scales the age
        /// of mobile bearings.
        /// </summary>
        int syncInterval;
        /// <summary>
        /// Slot counter for the reply loop, restarted at -1 on each sync so the first slot checked
        /// is 0.
        /// </summary>
        int nextSlotToUse;
        /// <summary>
        /// Frame parser state, kept across DataReceived calls so that a frame split over several
        /// events is still assembled.
        /// </summary>
        MessageStruct msg;
        System.Random rand;
        /// <summary>
        /// Enabled local sites in constructor order; the first entry is the one incoming text
        /// messages are matched against.
        /// </summary>
        protected List<SlaveSite> slaveSites;
        /// <summary>
        /// Outgoing text set by the form and carried by the next data reply, then cleared.
        /// </summary>
        private string textToSend;
        /// <summary>
        /// Held while SlaveNCSReceived is raised and while Disconnect closes the port, so the two
        /// never overlap.
        /// </summary>
        private Mutex stopMutex;
       
        

        public delegate void SlaveNCSReceivedEventHandler(object sender, SlaveRecveivedNCSDataEventArgs e);

        /// <summary>
        /// Sites join slaveSites in a fixed order: active mobile site, MPT site, then each enabled
        /// entry of siteList, leaving out null or disabled ones. The slot numbers set here don't
        /// survive the first sync, because ProcessSyncMessage resets every slot before any reply is
        /// sent.
        /// </summary>
        public SlaveRadioModemConnect(string comPortName, SiteList<LocalSite> siteList, LocalActiveMobileSite activeMobileSite, MPTSite mobileMPTSite):base()
        {
            // 9600 baud, no parity, 8 data bits, 1 stop bit; Connect opens the port later.
            comPort = new DopComSerial(comPortName, 9600, Parity.None, 8, StopBits.One);
            comPort.ComPort.Handshake = Handshake.None;
            comPort.DataReceived += new SerialDataReceivedEventHandler(comPort_DataReceived);
            this.slotTime = 300;
            this.syncInterval = 5000;
            msg = new MessageStruct();
            rand = new System.Random((int)System.DateTime.Now.Ticks);
            slaveSites = new List<SlaveSite>();
            if (activeMobileSite != null)
            {
                if (activeMobileSite.Enabled)
                {
                    SlaveSite SS = new SlaveSite(activeMobileSite);
                    SS.slotNumber = -1;
                    slaveSites.Add(SS);
                }
            }

            if (mobileMPTSite != null)
            {
                if (mobileMPTSite.Enabled)
                {
                    SlaveSite SS = new SlaveSite(mobileMPTSite);
                    SS.slotNumber = 1;  // MPT gets slot 1 for now.
                    slaveSites.Add(SS);
                }
            }
            foreach (LocalSite site in siteList)
            {
                if (site.Enabled)
                {
                    SlaveSite SS = new SlaveSite(site);
                    // "=- 1" parses as "= -1", so local sites start without a slot.
                    SS.slotNumber =- 1;
                    slaveSites.Add(SS);
                }
            }

            //add send text form readings
            textToSend = "";
            // Text typed on the form is only stored here; it goes out inside the next
            // SlaveDataMessage.
            textMessageForm.SendText+=new EventHandler(textMessageForm_SendText);
            stopMutex = new Mutex();
            

        }

        /// <summary>
        /// Replaces any text not yet sent, so only the latest entry goes out.
        /// </summary>
        private void textMessageForm_SendText(object sender, EventArgs e)
        {
            textToSend = textMessageForm.TextToSend;
        }

      

        /// <summary>
        /// Returns whether the port ended up open; a failed open shows a message box instead of
        /// throwing.
        /// </summary>
        public override bool Connect()
        {
            try
            {
                comPort.ComPort.Open();
            }
            catch (Exception )
            {
                System.Windows.Forms.MessageBox.Show("Unable to open port " + comPort.PortName + " \nCheck to see if it is being used by another application", "Serial Port Error");
            }
            return comPort.ComPort.IsOpen;
        }

        public override void Disconnect()
        {
            // Waits for any SlaveNCSReceived raise in progress before the port is closed and
            // disposed.
            stopMutex.WaitOne();
            comPort.ComPort.Close();
            comPort.Dispose();
            stopMutex.ReleaseMutex();
        }

        /// <summary>
        /// Drains every available byte and advances msg.state. State 0 waits for STX, 1 expects
        /// 0x05, 2 takes an ID that passes ValidateMessage, 3 reads the payload length and 4 fills
        /// the payload. States 5 and 6 take the CRC low and high bytes, and 7 expects ETX. A frame
        /// with L payload bytes is L + 7 bytes long, and any byte out of place sends the parser
        /// back to hunting for STX.
        /// </summary>
        void comPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (e.EventType == SerialData.Chars)
            {
                try
                {
                    while (comPort.ComPort.BytesToRead > 0)
                    {
                        int readByte = comPort.ReadByte();
                        uint calcCRC, msgCRC;
                        switch (msg.state)
                        {
                            case 0:
                                if (readByte == RemoteMessage.STX)
                                    msg.state = 1;
                                break;
                            case 1:
                                if (readByte == 0x05)
                                    msg.state = 2;
                                else
                                    msg.state = 0;
                                break;
                            case 2:
                                if (ValidateMessage(readByte))
                                {
                                    msg.msgID = (byte)readByte;
                                    msg.state = 3;
                                }
                                else
                                    msg.state = 0;
                                break;
                            case 3:
                                msg.msgLength = readByte;
                                // No message has an empty payload, so a zero length hunts for the next STX.
                                msg.state = msg.msgLength > 0 ? 4 : 0;
                                // Starts at -1 because case 4 pre-increments before writing, so
                                // the first payload byte lands at index 0.
                                msg.msgIndex = -1;
                                msg.msgBuf = new byte[msg.msgLength];
                                break;

                            case 4:
                                msg.msgBuf[++msg.msgIndex] = (byte)readByte;
                                // Example: with a length of 3 the payload fills indices 0, 1 and
                                // 2, and the state moves on after index 2.
                                if (msg.msgIndex + 1 == msg.msgLength)
                                    msg.state = 5;
                                break;

                            case 5:
                                msg.crcLo = (uint)readByte;
                                msg.state = 6;
                                break;

                            case 6:
                                msg.crcHi = (uint)readByte;
                                msg.state = 7;
                                break;
                            case 7:
                                if (readByte == RemoteMessage.ETX)
                                {
                                    comPort.TerminateReadByte();
                                    // The range 0 to msgLength-1 spans the whole payload, the same
                                    // first-and-last-index form outgoing frames pass. On a CRC
                                    // mismatch the frame is dropped without notice.
                                    calcCRC = CRCCalculator.CalcCRC(msg.msgBuf, 0, (uint)(msg.msgLength-1));
                                    msgCRC = (msg.crcHi << 8) | msg.crcLo;
                                    if (calcCRC == msgCRC)
                                        DecodeMessage();
                                }
                                // Reset whether or not ETX matched, so a bad terminator discards
                                // the frame.
                                msg.state = 0;
                                break;
                        }

                    }
                }
                catch (System.Exception)
                {
                    // An exception ends the read loop for this event and is only logged; msg.state
                    // keeps whatever value it had.
                    DataLogger.WriteErrorMesage("Exception","SlaveRadioModemConnect","comPort_DataReceived");
                }
            }

        }

        /// <summary>
        /// The accepted IDs depend on the encryption setting: 3 and 15 when it is on, and 1, 2 and
        /// 14 when it is off. A station therefore only parses frames sent in its own mode.
        /// </summary>
        bool ValidateMessage(int r)
        {
            if (Encryptor.EncryptionEnabled)
            {
                if (r == 3 || r == 15)
                    return true;
                else
                    return false;
            }
            else
            {
                if (r == 1 || r == 2 || r == 14)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Runs only for frames that passed the CRC. When encryption is on the payload goes through
        /// Encryptor.Decrypt first; if that throws, a message box is shown and the frame is
        /// dropped.
        /// </summary>
        void DecodeMessage()
        {
            if (Encryptor.EncryptionEnabled)
            {
                try
                {
                    Encryptor.Decrypt(msg.msgBuf);
                }
                catch (System.Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Unable to decrypt message.  Make sure all sites have encryption enabled\n and all have the same encryption key", "Decryption Error");
                    return;
                }
            }
            if (msg.msgID == 1 || msg.msgID == 3)  // Sync message, Sync message encrypted;
                ProcessSyncMessage();
            else if (msg.msgID == 2)                // Position data message;
                ProcessPositionDataMessage();
            else if (msg.msgID == 14 || msg.msgID == 15)   // Text message from NCS to mobile
                ProcessNCSToMobileTextMessage();
        }

        /// <summary>
        /// The payload is a station ID, a character count, then that many one-byte characters. Text
        /// is shown when the ID equals the first site's SlaveId or is 0. Each byte becomes one
        /// char, and the text goes to the form through BeginInvoke, which returns without waiting
        /// for the form.
        /// </summary>
        void ProcessNCSToMobileTextMessage()
        {
            //This is message for us??
            byte stationID = msg.msgBuf[0];  //First byte should be station ID
            //our text message should be station id = NCS station.SlaveID or 0 for all
            if (stationID == this.slaveSites[0].site.SlaveId || stationID == 0)
            {
                //Get the number of chars
                StringBuilder sb = new StringBuilder(msg.msgBuf[1]);
                // Example: payload 0, 2, 'h', 'i' is accepted by every station and yields "hi".
                for (int i = 0; i < msg.msgBuf[1]; i++)
                    sb.Append((char)msg.msgBuf[i + 2]);
                textMessageForm.BeginInvoke(textMessageForm.AddToReceiveTextDelegate, sb.ToString());
            }
        }

        /// <summary>
        /// Parses a sync frame, then sends this station's replies before returning. Byte 0 is the
        /// slot count N and bytes 1..N are slave IDs in slot order. N+1..N+4 hold the bearing
        /// frequency, N+5 the slot time in 10 ms units and N+6 the interval in seconds. The NCS
        /// site block starts at N+7, followed by the mobile block. Because the reply loop sleeps,
        /// no further serial bytes are parsed until every reply is written.
        /// </summary>
        void ProcessSyncMessage()
        {
            // Example with N = 3: frequency at bytes 4 to 7, slot time at 8 and interval at 9;
            // values 30 and 5 there give 300 ms and 5000 ms.
            this.BearingFrequency = COMConversions.ByteArrayToUINT32(msg.msgBuf, msg.msgBuf[0] + 1);
            slotTime = msg.msgBuf[msg.msgBuf[0] + 5] * 10;
            syncInterval = msg.msgBuf[msg.msgBuf[0] + 6] * 1000;
            // Start of the interval that just ended; NCS bearing offsets without their own
            // timestamp count from here.
            DateTime syncTime = GPSTime.GPSTimeSynchronizer.Now - TimeSpan.FromMilliseconds(syncInterval);
            int slotNum = -1;
            // Every site loses its slot and gets one back only if its SlaveId is in the list; if
            // an ID appears twice, the later slot wins. latestSyncTime becomes the end of the
            // bearing window for this cycle's reply.
            foreach (SlaveSite s in slaveSites)
            {
                s.registered = false;
                s.slotNumber = -1;
                s.latestSyncTime = GPSTimeSynchronizer.Now;
                slotNum = 0;
                for (; slotNum < msg.msgBuf[0]; slotNum++)
                {
                    if (msg.msgBuf[slotNum + 1] == s.site.SlaveId)
                    {
                        s.registered = true;
                        s.slotNumber = slotNum;
                    }
                }
            }
            //Check for anyone not in list
            foreach (SlaveSite s in slaveSites)
            {
                // After the scan slotNum equals N, the first slot past the listed ones. Only the
                // first unregistered site takes it, to send a register message; any others stay at
                // -1 and send nothing this cycle.
                if (s.registered == false)
                {
                    s.slotNumber = slotNum;
                    break;
                }
            }
            //Decode NCS message
            int decodeIndex = msg.msgBuf[0] + 7;
            //Get site Numbers
            int numOfSites = msg.msgBuf[decodeIndex];
            // Each NCS site entry has a 3-byte latitude and a 3-byte longitude, then an update
            // count. A 255 marker in the count adds an 8-byte timestamp and the real count, then 3
            // bytes follow per update.
            List<NCStoSlaveData> ncsToSlaveSites = new List<NCStoSlaveData>();
            List<DateTime> updateTimes = new List<DateTime>();
            if (numOfSites > 0)
            {
                for (; numOfSites > 0; numOfSites--)
                {
                    //New Site
                    NCStoSlaveData ncsSite = new NCStoSlaveData();
                    ncsToSlaveSites.Add(ncsSite);
                    // Sites are named by their position in this frame, so the numbering restarts
                    // at 1 on every sync.
                    ncsSite.Name = "Network Site " + ncsToSlaveSites.Count.ToString();
                    ncsSite.Frequency = BearingFrequency;
                    // Coordinates are 3 bytes, low byte first; bit 23 is the sign and the lower 23
                    // bits are degrees times 46603. Example: bytes 0B B6 80 give 0x80B60B, with
                    // bit 23 set and magnitude 46603, so -1.0.
                    Int32 data32 = msg.msgBuf[++decodeIndex];
                    Int32 data32_1 = data32 | (msg.msgBuf[++decodeIndex] << 8);
                    Int32 data32_2 = data32_1 | (msg.msgBuf[++decodeIndex] << 16);
                    double latitude;
                    if ((data32_2 & (1 << 23)) == 0)
                    {
                        latitude = data32_2 / 46603.0;
                    }
                    else
                    {
                        data32_2 &= ~(1 << 23);
                        latitude = -(data32_2 / 46603.0);
                    }
                    Int32 data32_3 = msg.msgBuf[++decodeIndex];
                    Int32 data32_4 = data32_3 | (msg.msgBuf[++decodeIndex] << 8);
                    Int32 data32_5 = data32_4 | (msg.msgBuf[++decodeIndex] << 16);
                    double longitude;
                    if ((data32_5 & (1 << 23)) == 0)
                    {
                        longitude = data32_5 / 46603.0;
                    }
                    else
                    {
                        data32_5 &= ~(1 << 23);
                        longitude = -(data32_5 / 46603.0);
                    }
                    ncsSite.Location = new GeographicalLocation(latitude, longitude);
                    int updates = msg.msgBuf[++decodeIndex];
                    DateTime updateTime = DateTime.MinValue;
                    // The timestamp is a DateTime.ToBinary value, low byte first.
                    if (updates == 255) //Set total updates to 255 then send the time as a 64 bit time
                    {
                        Int64 data64 = msg.msgBuf[++decodeIndex];
                        data64 |= (Int64)msg.msgBuf[++decodeIndex]<<8;
                        data64 |= (Int64)msg.msgBuf[++decodeIndex]<<16;
                        data64 |= (Int64)msg.msgBuf[++decodeIndex] << 24;
                        data64 |= (Int64)msg.msgBuf[++decodeIndex] << 32;
                        data64 |= (Int64)msg.msgBuf[++decodeIndex] << 40;
                        data64 |= (Int64)msg.msgBuf[++decodeIndex] << 48;
                        data64 |= (Int64)msg.msgBuf[++decodeIndex] << 56;
                        updateTime = DateTime.FromBinary(data64);
                        updates = msg.msgBuf[++decodeIndex];
                    }
                    // Each update is a bearing word and a one-byte time offset. Bits 0 to 8 of the
                    // word are the bearing (0 to 511) and bits 9 to 12 the S-meter value (0 to
                    // 15). The offset is multiplied by OptionsDialog.SystemSyncTime milliseconds
                    // and added to syncTime, or to the sent timestamp when there was one.
                    while (updates > 0)
                    {
                        // The loop stops early when the buffer is near its end, leaving the rest
                        // of the count unread.
                        if (decodeIndex + 2 < msg.msgBuf.Length)
                        {
                            BearingUpdate b = new BearingUpdate();
                            Int16 data16 = msg.msgBuf[++decodeIndex];
                            Int16 data16_1 = (Int16)(data16 | (msg.msgBuf[++decodeIndex] << 8));
                            b.bearing = data16_1 & 0x1ff;
                            b.sMeter = (data16_1 >> 9) & 0x0f;
                            Int16 updatetime = msg.msgBuf[++decodeIndex];
                            if (updateTime == DateTime.MinValue)
                            {
                                b.bearingTime = syncTime + TimeSpan.FromMilliseconds(updatetime * Utilities.OptionsDialog.SystemSyncTime);
                            }
                            else
                            {
                                b.bearingTime = updateTime + TimeSpan.FromMilliseconds(updatetime * Utilities.OptionsDialog.SystemSyncTime);
                            }
                            // updateTimes collects distinct bearing times across all sites for the
                            // event.
                            if (!updateTimes.Contains(b.bearingTime))
                                updateTimes.Add(b.bearingTime);
                            ncsSite.Bearing = b;
                            updates--;
                        }
                        else
                            break;
                    }
                }
            }
            //Mobile to Mobile sites
            int numOfMSites = msg.msgBuf[++decodeIndex];
            List<NCStoSlaveData> ncsMobToSlaveSites = new List<NCStoSlaveData>();
            if (numOfMSites > 0)
            {
                for (; numOfMSites > 0; numOfMSites--)
                {
                    // Each mobile entry is the slave ID, 3 bytes latitude, 3 bytes longitude, 2
                    // bytes heading, 2 bytes bearing word, and then one age byte.
                    Int32 SlaveID = msg.msgBuf[++decodeIndex];
                    Int32 Mdata32 = msg.msgBuf[++decodeIndex];
                    Int32 Mdata32_1 = Mdata32 | (msg.msgBuf[++decodeIndex] << 8);
                    Int32 Mdata32_2 = Mdata32_1 | (msg.msgBuf[++decodeIndex] << 16);
                    double latitude;
                    if ((Mdata32_2 & (1 << 23)) == 0)
                    {
                        latitude = Mdata32_2 / 46603.0;
                    }
                    else
                    {
                        Mdata32_2 &= ~(1 << 23);
                        latitude = -((double)Mdata32_2 / 46603.0);
                    }
                    Int32 Mdata32_3 = msg.msgBuf[++decodeIndex];
                    Int32 Mdata32_4 = Mdata32_3 | (msg.msgBuf[++decodeIndex] << 8);
                    Int32 Mdata32_5 = Mdata32_4 | (msg.msgBuf[++decodeIndex] << 16);
                    double longitude;
                    if ((Mdata32_5 & (1 << 23)) == 0)
                    {
                        longitude = Mdata32_5 / 46603.0;
                    }
                    else
                    {
                        Mdata32_5 &= ~(1 << 23);
                        longitude = -((double)Mdata32_5 / 46603.0);
                    }
                    Int32 MDataheading = msg.msgBuf[++decodeIndex];
                    Int32 MDataheading_1 = MDataheading | (msg.msgBuf[++decodeIndex] << 8);
                    NCStoSlaveData ncsSite = new NCStoSlaveData();
                    // Headings outside 0 to 359 leave Heading unset. One example is 0xFFFF, which
                    // is what a sender's heading of -1 becomes.
                    if (MDataheading_1 >= 0 && MDataheading_1 < 360)
                    {
                        ncsSite.Heading = MDataheading_1;
                    }
                    ncsSite.Location = new GeographicalLocation(latitude, longitude);
                    ncsSite.SlaveID = SlaveID;
                    ncsSite.Name = "Slave " + SlaveID.ToString();
                    ncsSite.Frequency = BearingFrequency;
                    ncsMobToSlaveSites.Add(ncsSite);

                    UInt16 data = msg.msgBuf[++decodeIndex];
                    Int32 data16_1 = data | (msg.msgBuf[++decodeIndex] << 8);
                    // 0xFFFF means this mobile has no bearing; a third 0xFF stands in its age byte.
                    if (data16_1 != 0xFFFF)
                    {
                        BearingUpdate b = new BearingUpdate();
                        b.bearing = data16_1 & 0x1ff;
                        b.sMeter = (data16_1 >> 9) & 0x0f;
                        // The age byte counts whole sync intervals; age 2 with a 5000 ms interval
                        // dates the bearing 10 s before now.
                        b.bearingTime = GPSTime.GPSTimeSynchronizer.Now - TimeSpan.FromMilliseconds(msg.msgBuf[++decodeIndex] * syncInterval);
                        ncsSite.Bearing = b;
                        // Added without the duplicate check used for NCS site times.
                        updateTimes.Add(b.bearingTime);
                    }
                    else
                        ++decodeIndex;
                }
            }
            if (SlaveNCSReceived != null)
                if (ncsToSlaveSites.Count > 0 || ncsMobToSlaveSites.Count > 0)
                {
                    // Sorted so listeners get update times in ascending order; the mutex keeps
                    // Disconnect waiting while handlers run.
                    updateTimes.Sort();
                    stopMutex.WaitOne();
                    SlaveNCSReceived(this, new SlaveRecveivedNCSDataEventArgs(ncsToSlaveSites, ncsMobToSlaveSites, updateTimes));
                    stopMutex.ReleaseMutex();
                }

            //Send reply
            nextSlotToUse = -1;
            // Each pass checks the next slot: a slot holding a site transmits at once, and an
            // empty slot sleeps slotTime. Example: a site alone in slot 2 waits 2 × 300 = 600 ms,
            // then sends. Clearing slotNumber after each send lets the loop end once every slotted
            // site has sent.
            while (!AllSlotsSent())
            {
                SlaveSite slot = GetSlaveSiteForSlot(++nextSlotToUse);
                if (slot != null)
                {
                    SlaveRegisterMessage cs = null;

                    if (slot.registered)
                    {
                        // With GPS connected the reply carries syncTime; otherwise
                        // DateTime.MinValue makes SlaveDataMessage leave the timestamp block out.
                        if (GPSTimeSynchronizer.GpsConnected == true)
                            cs = new SlaveDataMessage(slot.site, MakeBearingSendList(slot.latestSyncTime, slot.site), localFrequency,textToSend, syncTime);
                        else
                            cs = new SlaveDataMessage(slot.site, MakeBearingSendList(slot.latestSyncTime, slot.site), localFrequency, textToSend, DateTime.MinValue);
                        // Only the first registered site in slot order carries the text.
                        textToSend = "";
                        // The sign flips only after the message is built, so a negative
                        // localFrequency goes out in this reply alone; later replies carry its
                        // magnitude.
                        if (localFrequency < 0)
                            localFrequency = -localFrequency;
                       
                    }
                    else
                    {
                        cs = new SlaveRegisterMessage(slot.site);
                        // Staggers register messages by ID: (SlaveId - 1) % 6 ranges from 0 to 5,
                        // giving waits of 0 to 250 ms; SlaveId 8 waits 50 ms.
                        System.Threading.Thread.Sleep(50 * ((int)(slot.site.SlaveId - 1) % 6)); 
                    }

                    if (Encryptor.EncryptionEnabled)
                    {

                        // The encrypted form is the array STEncryptor returns, which is what gets
                        // written.
                        byte[] encryptedMsg = STEncryptor.Encrypt(cs.dataMsg);
                        comPort.Write(encryptedMsg);
                    }
                    else
                        comPort.Write(cs.dataMsg);
                    slot.slotNumber = -1;
                }
                else
                    System.Threading.Thread.Sleep(slotTime);
            }
        }

        /// <summary>
        /// Returns the first site holding slotNum, or null when the slot is empty.
        /// </summary>
        SlaveSite GetSlaveSiteForSlot(int slotNum)
        {
            foreach (SlaveSite s in slaveSites)
            {
                if (s.slotNumber == slotNum)
                    return s;
            }
            return null;
        }

        /// <summary>
        /// True when no site holds a slot, including when slaveSites is empty.
        /// </summary>
        bool AllSlotsSent()
        {
            foreach (SlaveSite s in slaveSites)
            {
                if (s.slotNumber >= 0)
                    return false;
            }
            return true;
        }

        void ProcessPositionDataMessage()
        {
        }

        /// <summary>
        /// Bins the bearings of site s from the syncInterval before Tmax into 500 ms slots. Bin k
        /// starts at Tmax - syncInterval + k × 500 ms and ends just before the next 500 ms
        /// boundary. With 5000 ms that gives bins 0 to 9, and bin 9 stops just short of Tmax. Each
        /// matching bearing becomes a BearingSend tagged with its bin.
        /// </summary>
        private List<BearingSend> MakeBearingSendList(DateTime Tmax, LocalSite s)
        {
            List<BearingSend> bsList = new List<BearingSend>();
            DateTime stime = Tmax - TimeSpan.FromMilliseconds(syncInterval);
            stime = stime + TimeSpan.FromMilliseconds(samplingTime);
            int slotCounter = 0;
            while (stime <= Tmax)
            {
                // An exception while scanning is logged, and the loop moves on to the next bin,
                // keeping entries already added.
                try
                {
                    
                        foreach (Bearing b in s.SiteBearingList)
                        {
                            if (b.time < stime && b.time >= stime - TimeSpan.FromMilliseconds(samplingTime))
                            {
                                BearingSend bs = new BearingSend(b.Value, b.SMeterReading, slotCounter);
                                bsList.Add(bs);
                            }
                        }
                }
                catch (Exception)
                {
                    DataLogger.WriteErrorMesage("Exception","SlaveRadioModemConnect","MakeBearingSendList");
                }
                stime = stime + TimeSpan.FromMilliseconds(samplingTime);
                ++slotCounter;
            }
            // Reversed so the newest bin comes first; each entry still keeps its bin number in
            // timeSlot.
            bsList.Reverse();
            return bsList;
        }

        /// <summary>
        /// Name of the current port, or null when no port object exists.
        /// </summary>
        string COMPort
        {
            get
            {
                if (comPort != null)
                    return comPort.PortName;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns false and does nothing when the name is unchanged. Otherwise it reopens under
        /// the new name and discards stale input. If opening fails it returns false and leaves the
        /// port named COM80.
        /// </summary>
        private bool SetCOMPort(string portName)
        {
            bool rtn = false;
            if (comPort.PortName != portName)
            {
                if (comPort.ComPort.IsOpen)
                    comPort.ComPort.Close();
                comPort.PortName = portName;
                try
                {
                    comPort.ComPort.Open();
                    comPort.ComPort.DiscardInBuffer();
                    rtn = true;
                }
                catch (Exception)
                {
                    rtn = false;
                    comPort.PortName = "COM80";
                }
            }
            return rtn;
        }
    }

    /// <summary>
    /// Per-site reply state rebuilt on every sync. slotNumber is -1 when the site has no slot this
    /// cycle, registered says whether its SlaveId was in the slot list, and latestSyncTime marks
    /// the end of its bearing window.
    /// </summary>
    public class SlaveSite
    {
        public LocalSite site;
        public int slotNumber;
        public bool registered;
        public DateTime latestSyncTime;
        public SlaveSite(LocalSite s)
        {
            this.site = s;
            registered = false;
        }
    }

    /// <summary>
    /// One bearing entry for a data reply; timeSlot is its MakeBearingSendList bin, with 0 as the
    /// oldest.
    /// </summary>
    public class BearingSend
    {
        public int bearing;
        public int sMeter;
        public int timeSlot;
        public BearingSend(int b, int s, int t)
        {
            bearing = b;
            sMeter = s;
            timeSlot = t;
        }
    }

    /// <summary>
    /// Builds an 18-byte register frame: STX, 0x06, type 0x10 and length 0x0B, then 11 payload
    /// bytes at indices 4 to 14. CRC low and high sit at 15 and 16, and ETX at 17. The payload is
    /// the ID's low byte, a 2-byte heading, 3-byte latitude and longitude, and two 0x01 bytes.
    /// </summary>
    public class SlaveRegisterMessage
    {
        public const byte STX = 0x02;
        public const byte ETX = 0x03;
        public const byte ENQ = 0x05;
        public const byte ACK = 0x06;
        public byte[] dataMsg;


        /// <summary>
        /// Coordinates use the same 3-byte form the sync decoder reads: degrees times 46603 in the
        /// low 23 bits, with bit 23 set for South or West.
        /// </summary>
        protected int latitude;
        protected int longitude;
        /// <summary>
        /// Rounded heading for an active mobile site, otherwise -1, which goes out as FF FF.
        /// </summary>
        protected int heading;
        protected UInt32 id;

        /// <summary>
        /// Leaves every field unset; SlaveDataMessage fills them itself.
        /// </summary>
        public SlaveRegisterMessage()
        {
        }

        public SlaveRegisterMessage(LocalSite site)
        {
            // The cast truncates: 1.5 degrees South gives 69904.5, stored as 69904 with bit 23
            // set.
            latitude = (int)(Math.Abs(site.location.latitude.Value) * 46603);
            if (site.location.latitude.Direction == Latitude.LatDir.South)
                latitude |= 0x800000;
            longitude = (int)(Math.Abs(site.location.longitude.Value) * 46603);
            if (site.location.longitude.Direction == Longitude.LongDir.West)
                longitude |= 0x800000;
            id = site.SlaveId;
            if (site is LocalActiveMobileSite)
                heading = (int)Math.Round((site as LocalActiveMobileSite).Heading, MidpointRounding.AwayFromZero);
            else
                heading = -1;
            MakeMessage();
        }

        protected virtual void MakeMessage()
        {
            dataMsg = new byte[18];
            MakeMessageHeader();
            // Covers payload indices 4 to 14, the 11 bytes counted by the length byte.
            uint crcVal = CRCCalculator.CalcCRC(dataMsg, 4, 14);
            dataMsg[15] = (byte)(crcVal & 0xFF);
            dataMsg[16] = (byte)((crcVal >> 8) & 0xFF);
            dataMsg[17] = ETX;
        }

        /// <summary>
        /// Writes bytes 0 to 14; SlaveDataMessage reuses it, then overwrites the type, the length
        /// and bytes 13 and 14.
        /// </summary>
        protected void MakeMessageHeader()
        {
            dataMsg[0] = STX;
            dataMsg[1] = 0x06; // INSTRUMENT CODE FOR MOBILE STATION
            dataMsg[2] = 0x10; // REGISTER MESSAGE
            dataMsg[3] = 0x0B; // MESSAGE LENGTH
            dataMsg[4] = (byte)(id & 0xFF);
            dataMsg[5] = (byte)(heading & 0xFF);
            dataMsg[6] = (byte)((heading >> 8) & 0xFF);
            dataMsg[7] = (byte)(latitude & 0xFF);
            dataMsg[8] = (byte)((latitude >> 8) & 0xFF);
            dataMsg[9] = (byte)((latitude >> 16) & 0xFF);
            dataMsg[10] = (byte)(longitude & 0xFF);
            dataMsg[11] = (byte)((longitude >> 8) & 0xFF);
            dataMsg[12] = (byte)((longitude >> 16) & 0xFF);
            dataMsg[13] = (byte)0x01; // FREQUENCY KNOWN/UNKNOWN
            dataMsg[14] = (byte)0x01; // TYPE OF STATION
        }
    }

    /// <summary>
    /// Data reply: the register header with type 0x11, and the frequency in Hz in bytes 13 to 16.
    /// Next come an optional 255 marker with an 8-byte timestamp, a bearing count and 3 bytes per
    /// bearing. The frame ends with a text length, the text, the CRC and ETX.
    /// </summary>
    public class SlaveDataMessage : SlaveRegisterMessage
    {
        List<BearingSend> bList;
        double frequency;
        DateTime syncStartTime;

        /// <summary>
        /// Repeats the base field setup because the base constructor that does it would also build
        /// a register frame.
        /// </summary>
        public SlaveDataMessage(LocalSite site, List<BearingSend> bSendList, double freq,string textMessage,DateTime syncTime)
        {
            this.bList = bSendList;
            latitude = (int)(Math.Abs(site.location.latitude.Value) * 46603);
            if (site.location.latitude.Direction == Latitude.LatDir.South)
                latitude |= 0x800000;
            longitude = (int)(Math.Abs(site.location.longitude.Value) * 46603);
            if (site.location.longitude.Direction == Longitude.LongDir.West)
                longitude |= 0x800000;
            id = site.SlaveId;
            if (site is LocalActiveMobileSite)
                heading = (int)Math.Round((site as LocalActiveMobileSite).Heading, MidpointRounding.AwayFromZero);
            else
                heading = -1;
            frequency = freq;
            syncStartTime = syncTime;
            MakeMessage(textMessage);
        }

        protected void MakeMessage(string textMessage)
        {

            // Without a timestamp, B bearings and T characters make a frame of 22 + 3B + T bytes.
            // Example: B = 2 and T = 0 give 28 bytes and a length byte of 21.
            dataMsg = new byte[21 + (3 * bList.Count)+textMessage.Length+1];
            MakeMessageHeader();
            dataMsg[2] = 0x11; // BEARING DATA MESSAGE
            dataMsg[3] = (byte)(14 + (bList.Count * 3)+textMessage.Length+1);   //+1 is for number of chars in the text message

            // MHz to Hz, rounded half away from zero, stored low byte first.
            int freq = (int)Math.Round(frequency * 1e6, MidpointRounding.AwayFromZero); // CONVERT FREQUENCY TO Hz
            dataMsg[13] = (byte)(freq & 0xFF);
            dataMsg[14] = (byte)((freq >> 8) & 0xFF);
            dataMsg[15] = (byte)((freq >> 16) & 0xFF);
            dataMsg[16] = (byte)((freq >> 24) & 0xFF);
            int storeIndex = 16;
            // MinValue means no timestamp. Otherwise 9 more bytes go in: a 255 marker and the
            // 8-byte ToBinary value, the form the sync decoder reads. The bearing count then moves
            // from byte 17 to byte 26.
            if (syncStartTime > DateTime.MinValue)
            {
                Array.Resize<byte>(ref dataMsg, dataMsg.Length + 9);
                dataMsg[3] += 9;
                dataMsg[17] = (byte)(255);
                Int64 data64 = syncStartTime.ToBinary();
                dataMsg[18] = (byte)(data64 & 0xFF);
                dataMsg[19] = (byte)((data64 >> 8) & 0xFF);
                dataMsg[20] = (byte)((data64 >> 16) & 0xFF);
                dataMsg[21] = (byte)((data64 >> 24) & 0xFF);
                dataMsg[22] = (byte)((data64 >> 32) & 0xFF);
                dataMsg[23] = (byte)((data64 >> 40) & 0xFF);
                dataMsg[24] = (byte)((data64 >> 48) & 0xFF);
                dataMsg[25] = (byte)((data64 >> 56) & 0xFF);
                storeIndex = 25;
            }
            dataMsg[++storeIndex] = (byte)bList.Count;    // THIS ONE BYTE
            int bSendCount = 1;
            foreach (BearingSend bs in bList)
            {
                Int16 data;
                // Same bearing word the sync decoder reads: bearing in bits 0 to 8, S-meter from
                // bit 9.
                data = (Int16)(bs.bearing | (bs.sMeter << 9));
                dataMsg[storeIndex + bSendCount] = (byte)(data & 0xFF);
                dataMsg[storeIndex + bSendCount + 1] = (byte)((data >> 8) & 0xFF);
                dataMsg[storeIndex + bSendCount + 2] = (byte)(bs.timeSlot & 0xFF);
                bSendCount += 3;
            }
            // The text length byte follows the last bearing; each char is stored as its low byte.
            dataMsg[bSendCount + storeIndex] = (byte)(textMessage.Length);  //how many characters in text message
            //Append the text
            foreach (char ch in textMessage)
                dataMsg[++bSendCount + storeIndex] = (byte)(ch);
            // The CRC runs from index 4 through the last text byte, the span counted by the length
            // byte; its two bytes and ETX fill the last three places.
            uint crcVal = CRCCalculator.CalcCRC(dataMsg, 4, (uint)(storeIndex + bSendCount));
            dataMsg[storeIndex + bSendCount + 1] = (byte)(crcVal & 0xFF);
            dataMsg[storeIndex + bSendCount + 2] = (byte)((crcVal >> 8) & 0xFF);
            dataMsg[storeIndex + bSendCount + 3] = ETX;
        }
    }
}
