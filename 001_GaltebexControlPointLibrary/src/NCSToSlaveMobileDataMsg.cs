/*
 * Carries one time slot's batch of per-site bearing records, each a fixed 16 bytes.
 * BuildTransmitMessage writes a record count and the time slot, then one record per entry of
 * rm.data, then the CRC and end byte, and encrypts the frame when enabled. DecodeMessage reads the
 * same layout back from rcvBuffer into a new RadioModemSiteData once the base class has accepted
 * the message.
 */
using System;
using Galtebex.CRC;
using Galtebex.NetworkMessaging;
using Galtebex.GeoConversion;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// NCS Message containing mobile data; ID, bearing, S-Meter, heading, and location
    /// </summary>
    public class NCSToSlaveMobileDataMsg : RemoteMessage
    {
        /// <summary>
        /// bearing/sMeterReading data
        /// </summary>
        public RadioModemSiteData radioModemSiteData;

        /// <summary>
        /// Constructor
        /// </summary>
        public NCSToSlaveMobileDataMsg() : base() { }

        /// <summary>
        /// Decode the NCS To Slave Message
        /// </summary>
        /// <returns>true if valid message was decoded, false otherwise</returns>
        public override bool DecodeMessage()
        {
            if (base.DecodeMessage() == true)
            {
                // The count and time slot bytes must be present before either can be read.
                if (rcvBuffer.Length < 2)
                    return false;
                Int32 numSites = rcvBuffer[0];
                Int32 timeSlot = rcvBuffer[1];
                // Every record must fit before any is parsed; for example, three sites need at
                // least 50 bytes.
                if (rcvBuffer.Length < 16 * numSites + 2)
                    return false;
                // A fresh RadioModemSiteData replaces any earlier one, so the field holds only the
                // latest decoded batch.
                radioModemSiteData = new RadioModemSiteData(timeSlot);
                for (Int32 ptr = 0; ptr < numSites; ptr++)
                {
                    SiteSingleBearingData sbm = new SiteSingleBearingData();
                    // Each record starts at 16*ptr+2 and holds: ID 1 byte, bearing 2, S-meter 1,
                    // heading 2, frequency 4, latitude 3 and longitude 3. Multi-byte values are
                    // stored least significant byte first.
                    sbm.remoteID = rcvBuffer[16 * ptr + 2];
                    sbm.bearing = (Int32)(rcvBuffer[16 * ptr + 3] | (rcvBuffer[16 * ptr + 4] << 8));
                    sbm.sMeter = (Int32)(rcvBuffer[16 * ptr + 5]);
                    sbm.heading = (Int32)(rcvBuffer[16 * ptr + 6] | (rcvBuffer[16 * ptr + 7] << 8));
                    sbm.frequency = (Int32)(rcvBuffer[16 * ptr + 8] | (rcvBuffer[16 * ptr + 9] << 8)
                                                | (rcvBuffer[16 * ptr + 10] << 16) | (rcvBuffer[16 * ptr + 11] << 24));
                    double lat = GetLatOrLongFromBuffer(16 * ptr + 12);
                    double lon = GetLatOrLongFromBuffer(16 * ptr + 15);
                    sbm.location = new GeographicalLocation(lat, lon);
                    radioModemSiteData.data.Add(sbm);
                }
                DecodeComplete();
                return true;
            }
            return false;
        }


        /// <summary>
        /// Build the message to transmit
        /// </summary>
        /// <param name="rm">radio modem site data to send</param>
        /// <returns>the message to transmit, messages include CRC and framing chars</returns>
        public byte[] BuildTransmitMessage(RadioModemSiteData rm)
        {
            // The buffer holds 16 bytes per record, the count and time slot, and 7 frame bytes;
            // two records give 41 bytes.
            Byte[] msgBuffer = new Byte[rm.data.Count * 16 + 2 + 7];
            msgBuffer[0] = 2;
            msgBuffer[1] = 6;
            if (Encryptor.EncryptionEnabled == true)
                msgBuffer[2] = (byte)RemoteMessageID.NCSToSlaveMobileSiteDataMessageEncrypted;
            else
                msgBuffer[2] = (byte)RemoteMessageID.NCSToSlaveMobileSiteDataMessage;
            // This gives count*16+2, which fits in its byte only up to 15 records (242); 16
            // records would give 258, which wraps.
            msgBuffer[3] = (byte)(msgBuffer.Length - 7);
            msgBuffer[4] = (byte)(rm.data.Count);
            // Only the low byte of the time slot is sent, so a slot of 256 arrives as 0.
            msgBuffer[5] = (byte)(rm.timeSlot & 0xFF);
            int ptr = 0;
            // add the remote mobile information to the message
            foreach (SiteSingleBearingData sbm in rm.data)
            {
                msgBuffer[6 + ptr] = (byte)sbm.remoteID;
                msgBuffer[6 + ptr + 1] = (byte)(sbm.bearing & 0xFF);
                msgBuffer[6 + ptr + 2] = (byte)((sbm.bearing >> 8) & 0xFF);
                msgBuffer[6 + ptr + 3] = (byte)(sbm.sMeter & 0xFF);
                msgBuffer[6 + ptr + 4] = (byte)(sbm.heading & 0xFF);
                msgBuffer[6 + ptr + 5] = (byte)((sbm.heading >> 8) & 0xFF);
                msgBuffer[6 + ptr + 6] = (byte)(sbm.frequency & 0xFF);
                msgBuffer[6 + ptr + 7] = (byte)((sbm.frequency >> 8) & 0xFF);
                msgBuffer[6 + ptr + 8] = (byte)((sbm.frequency >> 16) & 0xFF);
                msgBuffer[6 + ptr + 9] = (byte)((sbm.frequency >> 24) & 0xFF);
                // The last six bytes of the record hold the three-byte latitude and longitude that
                // the decoder reads at record offsets 10 and 13.
                PutLatAndLongInBuffer(msgBuffer, 6 + ptr + 10, sbm.location);
                ptr += 16;
            }
            // ptr is now 16 times the record count, so 5+ptr is the last record byte; with two
            // records the CRC covers 4 to 37, sits at 38 and 39, and the end byte is at 40.
            UInt32 crc = CRCCalculator.CalcCRC(msgBuffer, 4, (uint)(5 + ptr));
            msgBuffer[6 + ptr] = (byte)(crc & 0xFF);
            msgBuffer[6 + ptr + 1] = (byte)((crc >> 8) & 0xFF);
            msgBuffer[6 + ptr + 2] = 3;
            // check for encryption
            if (Encryptor.EncryptionEnabled == true)
            {
                // When encryption is on, the finished frame is passed to STEncryptor and its
                // output is returned.
                byte[] encryptedBuffer = STEncryptor.Encrypt(msgBuffer);
                return encryptedBuffer;
            }
            else
                return msgBuffer;
        }
    }
}
