using System;
using System.Text;
using Galtebex.GeoConversion;
using Galtebex.NetworkMessaging;


namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Holder for remote fixed site data message
    /// </summary>
    public class NCSToSlaveFixedSiteDataMsgHolder : RemoteFixedMessage
    {
        /// <summary>
        /// bearing
        /// </summary>
        public Int32 bearing;
        /// <summary>
        /// sMeter
        /// </summary>
        public Int32 sMeter;
        /// <summary>
        /// location of fixed site
        /// </summary>
        public GeographicalLocation location;
        /// <summary>
        /// Constructor
        /// </summary>
        public NCSToSlaveFixedSiteDataMsgHolder() : base() { }
    }

    /// <summary>
    /// remote message to hold remote fixed site data
    /// </summary>
    public class NCSToSlaveFixedSiteDataMsg : NCSToSlaveFixedSiteDataMsgHolder
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NCSToSlaveFixedSiteDataMsg() : base() { }

        /// <summary>
        /// decode message from the received data
        /// </summary>
        /// <returns>message was correctly decoded</returns>
        public override bool DecodeMessage()
        {
            if (base.DecodeMessage() == true)
            {
                // Payload layout: latitude 0-2, longitude 3-5, bearing 6-7, S-meter 8, frequency
                // 9-12, then the site name from 13. This matches the bearing-time variant without
                // its 8 time bytes.
                double lat = GetLatOrLongFromBuffer(0);
                double lon = GetLatOrLongFromBuffer(3);
                location = new GeographicalLocation(lat, lon);
                bearing = (Int32)COMConversions.ByteArrayToUINT16(rcvBuffer, 6);
                sMeter = (Int32)rcvBuffer[8];
                frequency = (Int32)COMConversions.ByteArrayToUINT32(rcvBuffer, 9);
                StringBuilder sb = new StringBuilder();
                // The last three bytes are skipped, because the builder places two CRC bytes and
                // the end byte after the name.
                for (Int32 i = 13; i < rcvBuffer.Length - 3; i++)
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

            // 4 header bytes, 13 fixed payload bytes, the name, 2 CRC bytes and the end byte. A
            // 6-character name gives 26 bytes.
            byte[] msgBuffer = new byte[s.Name.Length + 13 + 4 + 3];
            // build the start of the message
            msgBuffer[0] = 2;
            msgBuffer[1] = 6;
            if (Encryptor.EncryptionEnabled == true)
                msgBuffer[2] = (byte)RemoteMessageID.NCSToSlaveFixedSiteDataMessageEncrypted;
            else
                msgBuffer[2] = (byte)RemoteMessageID.NCSToSlaveFixedSiteDataMessage;
            // Name.Length + 13 must stay within 255 to fit the length byte.
            msgBuffer[3] = (byte)(s.Name.Length + 13);

            // add the site location
            PutLatAndLongInBuffer(msgBuffer, 4, s.location);

            // add the response information
            msgBuffer[10] = (byte)(s.bearingValue.bearing & 0xFF);
            // Bearing and S-meter come from s.bearingValue here, whereas the bearing-time variant
            // reads s.bearing.
            msgBuffer[11] = (byte)((s.bearingValue.bearing >> 8) & 0xFF);
            msgBuffer[12] = (byte)(s.bearingValue.sMeter & 0xFF);
            // freq is scaled by 1e6 and rounded away from zero, so 462.5625 becomes 462562500.
            frequency = (int)Math.Round(freq * 1e6, MidpointRounding.AwayFromZero);
            msgBuffer[13] = (byte)(frequency & 0xFF);
            msgBuffer[14] = (byte)((frequency >> 8) & 0xFF);
            msgBuffer[15] = (byte)((frequency >> 16) & 0xFF);
            msgBuffer[16] = (byte)((frequency >> 24) & 0xFF);
            // add the site name
            int base_ptr = 0;
            foreach (char c in s.Name)
            {
                msgBuffer[17 + base_ptr] = (byte)c;
                base_ptr++;
            }

            // calculate the CRC
            uint crc = CRC.CRCCalculator.CalcCRC(msgBuffer, 4, (uint)(17 + base_ptr - 1));
            // The CRC above ends at the last name byte. With an empty name it ends at 16, the last
            // frequency byte.
            msgBuffer[17 + base_ptr] = (byte)(crc & 0xFF);
            msgBuffer[18 + base_ptr] = (byte)((crc >> 8) & 0xFF);
            msgBuffer[19 + base_ptr] = 3;

            // check for encryption
            if (Encryptor.EncryptionEnabled == true)
            {
                byte[] encryptedBuffer = Utilities.STEncryptor.Encrypt(msgBuffer);
                return encryptedBuffer;
            }
            else
                return msgBuffer;
        }
    }
}
