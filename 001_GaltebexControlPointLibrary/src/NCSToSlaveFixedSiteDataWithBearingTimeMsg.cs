/*
 * Encodes and decodes one fixed site's position, bearing, S-meter reading, bearing timestamp,
 * frequency and name as a single framed message. BuildTransmitMessage writes a four-byte header
 * (the ID byte is chosen by the encryption setting), the payload, a two-byte CRC and an end byte,
 * then encrypts the whole frame when encryption is on. DecodeMessage runs only after the base
 * class accepts the message, and it reads each field at the builder's offset minus four. The two
 * layouts must therefore be changed together.
 */
using System;
using System.Text;
using Galtebex.GeoConversion;
using Galtebex.NetworkMessaging;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// remote message to hold remote fixed site data
    /// </summary>
    public class NCSToSlaveFixedSiteDataWithBearingTimeMsg : NCSToSlaveFixedSiteDataMsgHolder
    {
        /// <summary>
        /// time when bearing was placed
        /// </summary>
        public DateTime bearingTime;
        /// <summary>
        /// Constructor
        /// </summary>
        public NCSToSlaveFixedSiteDataWithBearingTimeMsg() : base() { }

        /// <summary>
        /// decode message from the received data
        /// </summary>
        /// <returns>message was correctly decoded</returns>
        public override bool DecodeMessage()
        {
            // Base decoding must succeed first; for example, latitude written at index 4 of the
            // frame is read here at index 0.
            if (base.DecodeMessage() == true)
            {
                double lat = GetLatOrLongFromBuffer(0);
                double lon = GetLatOrLongFromBuffer(3);
                location = new GeographicalLocation(lat, lon);
                bearing = (Int32)COMConversions.ByteArrayToUINT16(rcvBuffer, 6);
                sMeter = (Int32)rcvBuffer[8];
                // Bytes 9 to 16 are joined least significant byte first into the long that
                // DateTime.ToBinary produced, so FromBinary restores both the ticks and the Kind.
                Int64 k;
                k = (Int64)rcvBuffer[9];
                k = k |= (Int64)rcvBuffer[10] << 8;
                k = k |= (Int64)rcvBuffer[11] << 16;
                k = k |= (Int64)rcvBuffer[12] << 24;
                k = k |= (Int64)rcvBuffer[13] << 32;
                k = k |= (Int64)rcvBuffer[14] << 40;
                k = k |= (Int64)rcvBuffer[15] << 48;
                k = k |= (Int64)rcvBuffer[16] << 56;
                bearingTime = DateTime.FromBinary(k);
                frequency = (Int32)COMConversions.ByteArrayToUINT32(rcvBuffer, 17);
                StringBuilder sb = new StringBuilder();
                // The name runs from index 21 and stops before the last three bytes of rcvBuffer;
                // a 24-byte buffer gives an empty name.
                for (Int32 i = 21; i < rcvBuffer.Length - 3; i++)
                    sb.Append(((char)rcvBuffer[i]));
                siteName = sb.ToString();
                DecodeComplete();
                return true;
            }
            return false;
        }
        /// <summary>
        /// build a transmittable message
        /// </summary>
        /// <param name="s">site whose data is to be transmitted</param>
        /// <param name="freq">frequency of the site</param>
        /// <returns>message transmittable over the system</returns>
        public override byte[] BuildTransmitMessage(LocalSite s, double freq)
        {

            // The frame is the name plus 21 payload bytes before it, 4 header bytes and 3 trailing
            // bytes; for the name "AB" that is 30 bytes.
            byte[] msgBuffer = new byte[s.Name.Length + 21 + 4 + 3];
            // build the start of the message
            msgBuffer[0] = 2;
            msgBuffer[1] = 6;
            if (Encryptor.EncryptionEnabled == true)
                msgBuffer[2] = (byte)RemoteMessageID.NCSToSlaveFixedSiteDataMessageWithBearingTimeEncrypted;
            else
                msgBuffer[2] = (byte)RemoteMessageID.NCSToSlaveFixedSiteDataMessageWithBearingTime;
            // The length byte counts the payload from index 4 to the end of the name; names over
            // 234 characters push it past 255, and it wraps.
            msgBuffer[3] = (byte)(s.Name.Length + 21);

            // add the site location
            PutLatAndLongInBuffer(msgBuffer, 4, s.location);

            // add the response information
            msgBuffer[10] = (byte)(s.bearing.Value & 0xFF);
            msgBuffer[11] = (byte)((s.bearing.Value >> 8) & 0xFF);
            msgBuffer[12] = (byte)(s.bearing.SMeterReading & 0xFF);
            // The timestamp's ticks and Kind, packed into one long, go into indices 13 to 20,
            // least significant byte first.
            long k = s.bearing.time.ToBinary();
            msgBuffer[13] = (byte)((k >> 0) & 0xFF);
            msgBuffer[14] = (byte)((k >> 8) & 0xFF);
            msgBuffer[15] = (byte)((k >> 16) & 0xFF);
            msgBuffer[16] = (byte)((k >> 24) & 0xFF);
            msgBuffer[17] = (byte)((k >> 32) & 0xFF);
            msgBuffer[18] = (byte)((k >> 40) & 0xFF);
            msgBuffer[19] = (byte)((k >> 48) & 0xFF);
            msgBuffer[20] = (byte)((k >> 56) & 0xFF);

            // freq is scaled by a million and rounded half away from zero, so 146.52 gives
            // 146520000; values above 2147.483647 no longer fit in an Int32.
            frequency =  (int) Math.Round(freq * 1e6, MidpointRounding.AwayFromZero);
            msgBuffer[21] = (byte)(frequency & 0xFF);
            msgBuffer[22] = (byte)((frequency >> 8) & 0xFF);
            msgBuffer[23] = (byte)((frequency >> 16) & 0xFF);
            msgBuffer[24] = (byte)((frequency >> 24) & 0xFF);

            // add the site name
            int base_ptr = 0;
            // Each char is written as its low byte, so only characters up to U+00FF come back
            // unchanged through DecodeMessage.
            foreach (char c in s.Name)
            {
                msgBuffer[25 + base_ptr] = (byte)c;
                base_ptr++;
            }

            // calculate the CRC
            uint crc = CRC.CRCCalculator.CalcCRC(msgBuffer, 4, (uint)(25 + base_ptr - 1));            
            // The CRC covers index 4 through the last name byte; for "AB" that is up to index 26,
            // with the CRC at 27 and 28 and the end byte at 29.
            msgBuffer[25 + base_ptr] = (byte)(crc & 0xFF);
            msgBuffer[26 + base_ptr] = (byte)((crc >> 8) & 0xFF);
            msgBuffer[27 + base_ptr] = 3;

            // check for encryption
            if (Encryptor.EncryptionEnabled == true)
            {
                // The complete frame, header and CRC included, goes through STEncryptor, and its
                // output replaces the plain frame.
                byte[] encryptedBuffer = Utilities.STEncryptor.Encrypt(msgBuffer);
                return encryptedBuffer;
            }
            else
                return msgBuffer;
        }
    }
}
