/*
 * Frames, checks and parses binary messages exchanged with remote sites. A caller sizes the
 * receive buffer for a known payload length, feeds it bytes until ETX arrives at the expected
 * position, then calls DecodeMessage. The base class verifies the CRC and decrypts when encryption
 * is on; each subclass then reads its fixed layout from payload offset 0 and raises Decoded.
 * Coordinates travel as 24-bit sign-and-magnitude values of 46603 units per degree, and bearings
 * as packed 3-byte records. RemoteSlaveDataMessage also builds the outgoing frame whose payload
 * its own decoder reads.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Galtebex.GeoConversion;
using Galtebex.NetworkMessaging;
using Galtebex.Utilities;
using Galtebex.CRC;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// One unpacked 3-byte bearing record; see GetBearingDataFromBuffer for the bit ranges of each
    /// field.
    /// </summary>
    public class RemoteBearingDataStruct
    {
        public int bearing;
        public int sMeter;
        public int sampleTime;

        public RemoteBearingDataStruct()
        { }
    }

    public class RemoteMessage
    {
        /// <summary>
        /// Result of each byte fed to AddByteToRcvBuffer; only the final expected byte yields
        /// COMPLETE or ERROR.
        /// </summary>
        public enum RcvStatus { RECEIVING, COMPLETE, ERROR };

        public enum RemoteMessageID
        {
            RemSetFreq = 4,
            NCSToSlaveFixedSiteDataMessage = 5,
            NCSToSlaveFixedSiteDataMessageEncrypted = 6,
            NCSToSlaveMobileSiteDataMessage = 7,
            NCSToSlaveMobileSiteDataMessageEncrypted = 8,
            NCSToSlaveMobileSiteSync = 9,
            NCSToSlaveMobileSiteSyncEncryted = 10,
            NCSToSlaveMobileSiteDone = 11,
            NCSToSlaveTextMessage = 12,
            NCSToSlaveTextMessageEncrypted = 13,
            NCSToMobileTextMessage = 14,
            NCSToMobileTextMessageEncrypted = 15,
            RemRegister = 16,
            RemData = 17,
            RemoteFixedData = 18,
            RemRequestFreqChange = 19,
            RemoteDisconnect = 20,
            RemRegisterEncrypted = 21,
            RemDataEncrypted = 22,
            RemFixedTextMessage = 23,
            RemFixedTextMessageEncrypted = 24,
            RemoteFixedDataWithBearingTime = 25,
            NCSToSlaveFixedSiteDataMessageWithBearingTime = 32,
            NCSToSlaveFixedSiteDataMessageWithBearingTimeEncrypted = 33
        };

        #region Constants

        /// <summary>
        /// ASCII control codes. Outgoing frames start with STX then ACK, and a received frame must
        /// end in ETX.
        /// </summary>
        public const byte STX = 0x02;
        public const byte ETX = 0x03;
        public const byte ENQ = 0x05;
        public const byte ACK = 0x06;

        #endregion

        #region Fields

        /// <summary>
        /// Holds the payload followed by two CRC bytes and ETX; header bytes before the payload are
        /// not stored here.
        /// </summary>
        protected byte[] rcvBuffer;

        private int MessageLength;
        private int rcvIndex;

        #endregion

        public event EventHandler Decoded;

        
        public RemoteMessage()
        { }

        public void MakeReceiveBuffer(int bufLen)
        {
            // Three extra places hold the CRC and ETX. rcvIndex starts at -1 because
            // AddByteToRcvBuffer pre-increments before storing.
            rcvBuffer = new byte[bufLen + 3];
            MessageLength = bufLen;
            rcvIndex = -1;
        }

        public RcvStatus AddByteToRcvBuffer(byte b)
        {
            rcvBuffer[++rcvIndex] = b;
            // The frame ends at index MessageLength+2. Example: a 10-byte payload occupies 0..9,
            // CRC 10..11, and byte 12 must be ETX or the frame is an ERROR.
            if (rcvIndex == MessageLength + 2)
            {
                if (b == ETX)
                    return RcvStatus.COMPLETE;
                else
                    return RcvStatus.ERROR;
            }
            else
            {
                return RcvStatus.RECEIVING;
            }
        }

        public virtual bool DecodeMessage()
        {
            // With encryption on, the CRC is checked over the cipher text as received, before
            // decryption, and a failed check returns false without decrypting.
            if (Encryptor.EncryptionEnabled)
            {
                if (CheckMessageCRC())
                {
                    try
                    {
                        Array.Resize(ref rcvBuffer, rcvBuffer.Length - 3);
                        // The plain text is shorter than the cipher text; the buffer keeps the
                        // three places of the CRC and ETX after it, as an unencrypted one does.
                        Array.Resize(ref rcvBuffer, Encryptor.Decrypt(rcvBuffer) + 3);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Unable to decrypt message.  Make sure all sites have encryption enabled\n" +
                                        " and all have the same encryption key", "Decryption Error");
                        return false;
                    }
                    return true;
                }
            }
            else
            {
                return CheckMessageCRC();
            }

            return false;
        }

        protected void DecodeComplete()
        {
            if (Decoded != null)
                Decoded(this, new EventArgs());
        }

        protected bool CheckMessageCRC()
        {
            try
            {
                uint calcCRC, msgCRC;

                // CRC covers index 0 through rcvIndex-3, the last payload byte. The received CRC
                // is little-endian, low byte first, in the two places before ETX.
                calcCRC = CRCCalculator.CalcCRC(rcvBuffer, (uint)0, (uint)(rcvIndex - 3));
                msgCRC = (((uint)rcvBuffer[rcvIndex - 1]) << 8) | rcvBuffer[rcvIndex - 2];

                return calcCRC == msgCRC;


            }
            catch (Exception)
            {
                // Any exception, such as a buffer that was never filled, counts as a CRC mismatch.
                return false;
            }
        }

        protected double GetLatOrLongFromBuffer(int index)
        {
            // Three bytes, least significant first. Bit 23 is the sign (south or west) and the
            // rest is the magnitude in 1/46603 degree. Example: 0x7FFFFF is 8388607, about
            // 180.0016 degrees, so the range covers ±180.
            int intCoord = rcvBuffer[index + 2] << 16 | rcvBuffer[index + 1] << 8 | rcvBuffer[index];
            double dCoord;

            if ((intCoord & 0x00800000) == 0)
                dCoord = intCoord / 46603.0;
            else
            {
                intCoord = intCoord & ~0x00800000;
                dCoord = -((double)intCoord / 46603.0);
            }

            return dCoord;
        }

        protected void PutLatAndLongInBuffer(byte[] buf, int index, GeographicalLocation loc)
        {
            // The magnitude is truncated toward zero and the hemisphere comes from the Direction
            // field, not the sign of Value. Example: 48.1173 N encodes as about 2242410 with bit
            // 23 clear.
            int lat = (int)Math.Abs(loc.latitude.Value * 46603.0);
            if (loc.latitude.Direction == Latitude.LatDir.south)
                lat = lat | 0x00800000;

            buf[index] = (byte)(lat & 0xff);
            buf[index + 1] = (byte)((lat >> 8) & 0xff);
            buf[index + 2] = (byte)((lat >> 16) & 0xff);

            int lon = (int)Math.Abs(loc.longitude.Value * 46603.0);
            if (loc.longitude.Direction == Longitude.LongDir.west)
                lon = lon | 0x00800000;

            buf[index + 3] = (byte)(lon & 0xff);
            buf[index + 4] = (byte)((lon >> 8) & 0xff);
            buf[index + 5] = (byte)((lon >> 16) & 0xff);
        }

        protected RemoteBearingDataStruct GetBearingDataFromBuffer(ref int index)
        {
            RemoteBearingDataStruct sData = new RemoteBearingDataStruct();
            // Little-endian 24-bit record: bits 0-8 bearing (0..511), bits 9-12 S-meter (0..15),
            // bits 16-23 sample time; bits 13-15 are not read.
            int tempData = rcvBuffer[index + 2] << 16 | rcvBuffer[index + 1] << 8 | rcvBuffer[index];

            sData.bearing = tempData & 0x1ff;
            sData.sMeter = (tempData >> 9) & 0x0f;
            sData.sampleTime = (tempData >> 16) & 0xff;

            // Advancing through the ref parameter lets callers read consecutive records without
            // tracking the 3-byte stride.
            index += 3;

            return sData;
        }

    }
    
    public class RemoteRegisterMessage : RemoteMessage
    {
        #region Fields

        public int RemoteID;

        public GeographicalLocation Location;

        public int Heading;

        public int MajorVersion;
        public int MinorVersion;

        #endregion

        public RemoteRegisterMessage()
        { }

        public override bool DecodeMessage()
        {
            if (base.DecodeMessage())
            {
                // Layout: byte 0 id, 1-2 heading, 3-5 latitude, 6-8 longitude, 9 major and 10
                // minor version. Decoded is raised only after all fields are set.
                RemoteID = rcvBuffer[0];
                Heading = COMConversions.ByteArrayToUINT16(rcvBuffer, 1);
                Location = new GeographicalLocation(GetLatOrLongFromBuffer(3), GetLatOrLongFromBuffer(6));
                MajorVersion = rcvBuffer[9];
                MinorVersion = rcvBuffer[10];

                DecodeComplete();
                return true;
            }

            return false;
        }

    }

    public class RemoteDataMessage : RemoteMessage
    {
        #region Fields

        public RemoteBearingDataStruct[] RemoteBearingData;

        public int RemoteID;

        public GeographicalLocation Location;

        public int Heading;

        private int frequency;

        public string textMessage;

        public DateTime syncStartTime;
        #endregion

        #region Properties

        public double Frequency
        {
            get { return (double)frequency / 1000000; }
        }

        #endregion

        public RemoteDataMessage()
        { }

        public override bool DecodeMessage()
        {
            if (base.DecodeMessage())
            {
                // Same first nine bytes as the register message, then a 4-byte frequency at 9, a
                // bearing count at 13 and the records after it.
                RemoteID = rcvBuffer[0];
                Heading = COMConversions.ByteArrayToUINT16(rcvBuffer, 1);
                Location = new GeographicalLocation(GetLatOrLongFromBuffer(3), GetLatOrLongFromBuffer(6));

                frequency = (int)COMConversions.ByteArrayToUINT32(rcvBuffer, 9);

                // A count of 0xFF is a marker: an 8-byte little-endian DateTime binary value
                // follows at 14-21, the real count at 22 and records from 23.
                uint numBearings = rcvBuffer[13];
                int index = 14;
                if (numBearings == 0xff)
                {
                    long lngDateTime;
                    lngDateTime = rcvBuffer[14];
                    lngDateTime = lngDateTime | ((long)rcvBuffer[15] << 8);
                    lngDateTime = lngDateTime | ((long)rcvBuffer[16] << 16);
                    lngDateTime = lngDateTime | ((long)rcvBuffer[17] << 24);
                    lngDateTime = lngDateTime | ((long)rcvBuffer[18] << 32);
                    lngDateTime = lngDateTime | ((long)rcvBuffer[19] << 40);
                    lngDateTime = lngDateTime | ((long)rcvBuffer[20] << 48);
                    lngDateTime = lngDateTime | ((long)rcvBuffer[21] << 56);

                    syncStartTime = DateTime.FromBinary(lngDateTime);

                    numBearings = rcvBuffer[22];
                    index = 23;                                        
                }

                // A count of zero leaves RemoteBearingData null rather than an empty array, so
                // readers must check for null.
                if (numBearings > 0)
                {
                    RemoteBearingData = new RemoteBearingDataStruct[numBearings];

                    for (int i = 0; i < numBearings; i++)
                    {
                        RemoteBearingData[i] = GetBearingDataFromBuffer(ref index);
                    }
                }
                else
                {
                    RemoteBearingData = null;
                }

                // After the records comes a length byte and that many one-byte characters.
                // Example: two records with no time marker occupy 14-19, so the length is at 20
                // and text starts at 21.
                uint len = rcvBuffer[index];
                if (len > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < len; i++)
                    {
                        sb.Append((char)rcvBuffer[++index]);
                    }
                    textMessage = sb.ToString();
                }
                else
                    textMessage = null;

                DecodeComplete();
                return true;
            }

            return false;
        }
    }

    public class RemoteFixedMessage : RemoteMessage
    {
        protected int frequency;

        public string siteName;

        /// <summary>
        /// Divides the stored integer by one million; 146520000 reads as 146.52.
        /// </summary>
        public double Frequency
        {
            get { return (double)frequency / 1000000; }
        }

        public RemoteFixedMessage()
        { }

        /// <summary>
        /// The base form builds nothing and returns null; subclasses that transmit override it.
        /// </summary>
        public virtual byte[] BuildTransmitMessage(LocalSite s, double freq)
        {
            return null;
        }
    }

    public class RemoteSlaveDataMessageHolder : RemoteFixedMessage
    {
        public int heading;

        public GeographicalLocation location;

        public int bearing;

        public int sMeter;

        public string slaveName;

    }
    public class RemoteSlaveDataMessage : RemoteSlaveDataMessageHolder
    {
        public RemoteSlaveDataMessage()
        { }

        public override bool DecodeMessage()
        {
            if (base.DecodeMessage())
            {
                StringBuilder sb;
                heading = COMConversions.ByteArrayToUINT16(rcvBuffer, 0);
                // Headings above 360 mean none, so the 0xFFFF sent by BuildTransmitMessage for a
                // missing heading (65535) decodes as -1.
                if (heading > 360)
                {
                    heading = -1;
                }
                // Payload offsets equal the built frame's offsets minus 4, since the STX, ACK, ID
                // and length header is not in rcvBuffer.
                location = new GeographicalLocation(GetLatOrLongFromBuffer(2), GetLatOrLongFromBuffer(5));
                frequency = (int)COMConversions.ByteArrayToUINT32(rcvBuffer, 8);
                bearing = COMConversions.ByteArrayToUINT16(rcvBuffer, 12);
                sMeter = rcvBuffer[14];

                sb = new StringBuilder();
                int index = 16;
                int siteNameLen = rcvBuffer[15];
                for (int i = index; i < index + siteNameLen; i++)
                {
                    sb.Append((char)rcvBuffer[i]);
                }
                index += siteNameLen;
                siteName = sb.ToString();

                // The slave name's length byte follows straight after the site name's characters,
                // so its position depends on the first name's length.
                int slaveNameLen = rcvBuffer[index++];
                sb = new StringBuilder();
                for (int i = index; i < index + slaveNameLen; i++)
                {
                    sb.Append((char)rcvBuffer[i]);
                }
                slaveName = sb.ToString();

                DecodeComplete();
                return true;
            }

            return false;
        }

        public override byte[] BuildTransmitMessage(LocalSite s, double freq)
        {
            // Only the two mobile site types supply a heading; any other site sends -1, encoded
            // below as 0xFFFF.
            int heading = -1;
            if (s is LocalActiveMobileSite)
                heading = (int)Math.Round((s as LocalActiveMobileSite).Heading, MidpointRounding.AwayFromZero);
            if (s is MPTMobileSite)
                heading = (int)Math.Round((s as MPTMobileSite).Heading, MidpointRounding.AwayFromZero);

            // Size is the two names, 15 fixed payload bytes, 7 for header, CRC and ETX, and 2
            // name-length bytes. Example: names of 5 and 2 characters give 31 bytes.
            byte[] txBuffer = new byte[OptionsDialog.SlaveName.Length + s.Name.Length + 15 +
                                       7 +
                                       2];

            txBuffer[0] = STX;
            txBuffer[1] = ACK;
            txBuffer[2] = (byte)RemoteMessageID.RemoteFixedData;
            // The length byte counts only the payload between header and CRC; 24 for the 5- and
            // 2-character example.
            txBuffer[3] = (byte)(OptionsDialog.SlaveName.Length + s.Name.Length + 15 + 2);

            if (heading < 0)
            {
                txBuffer[4] = (byte)0xff;
                txBuffer[5] = (byte)0xff;
            }
            else
            {
                txBuffer[4] = (byte)(heading & 0xff);
                txBuffer[5] = (byte)((heading >> 8) & 0xff);
            }

            PutLatAndLongInBuffer(txBuffer, 6, s.location);

            //put the freq. in the buffer to be sent to the remote
            frequency = (int)Math.Round(freq * 1000000, MidpointRounding.AwayFromZero);

            txBuffer[12] = (byte)(frequency & 0xff);
            txBuffer[13] = (byte)((frequency >> 8) & 0xff);
            txBuffer[14] = (byte)((frequency >> 16) & 0xff);
            txBuffer[15] = (byte)((frequency >> 24) & 0xff);

            //place the bearing in the buffer - if no bearing available, use value of 0xffff
            if (s.bearing != null && s.bearing.BearingAge < OptionsDialog.BearingHoldTime)
            {
                bearing = s.bearing.Value;
                sMeter = s.bearing.SMeterReading;
            }
            else
            {
                bearing = -1;
                sMeter = -1;
            }

            txBuffer[16] = (byte)(bearing & 0xff);
            txBuffer[17] = (byte)((bearing >> 8) & 0xff);
            txBuffer[18] = (byte)sMeter;

            txBuffer[19] = (byte)s.Name.Length;
            int index = 0;
            foreach (char c in s.Name)
            {
                // Each char is cast to byte, so only its low 8 bits are sent; the decoder widens
                // each byte back to a char.
                txBuffer[20 + index] = (byte)c;
                index++;
            }

            txBuffer[20 + index] = (byte)OptionsDialog.SlaveName.Length;
            index++;
            foreach (char c in OptionsDialog.SlaveName)
            {
                txBuffer[20 + index] = (byte)c;
                index++;
            }

            // CRC covers payload index 4 through the last name byte, matching what the receiver
            // checks after dropping the header. In the 31-byte example that is 4..27, CRC at 28-29
            // and ETX at 30.
            uint crc = CRCCalculator.CalcCRC(txBuffer, 4, (UInt32)(20 + index - 1));

            txBuffer[index + 20] = (byte)(crc & 0xff);
            txBuffer[index + 21] = (byte)((crc >> 8) & 0xff);
            txBuffer[index + 22] = ETX;

            if (Encryptor.EncryptionEnabled)
            {
                // When encryption is on, the complete frame including header, CRC and ETX is
                // passed to the encryptor, and its output is returned instead of the plain frame.
                byte[] encrBuf = Galtebex.Utilities.STEncryptor.Encrypt(txBuffer);
                return encrBuf;
            }
            else
                return txBuffer;
        }


    }
}
