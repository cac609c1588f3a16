/*
 * Encodes and decodes one remote's report: heading, position, frequency, bearing, S-meter, bearing
 * time, site name and the slave name taken from OptionsDialog. While BuildTransmitMessage writes
 * the frame, it also sets the inherited bearing and sMeter properties and the bearingTime field,
 * so a building instance keeps those values. DecodeMessage runs after the base class accepts the
 * message and reads the payload at the builder's offsets minus four. Both names are carried as a
 * length byte followed by that many characters.
 */
using System;
using System.Text;
using Galtebex.GeoConversion;
using Galtebex.CRC;
using Galtebex.NetworkMessaging;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Class to hold a remote slave data message
    /// </summary>
    public class RemoteSlaveDataWithBearingTimeMessage : RemoteSlaveDataMessageHolder
    {
        /// <summary>
        /// bearing time
        /// </summary>
        public DateTime bearingTime;
        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteSlaveDataWithBearingTimeMessage() : base() { }

        /// <summary>
        /// decode message from the received data
        /// </summary>
        /// <returns>message was correctly decoded</returns>
        public override bool DecodeMessage()
        {
            if (base.DecodeMessage() == true)
            {
                // The fixed fields plus the site-name length byte take 24 bytes; anything shorter
                // fails before a field is read.
                if (rcvBuffer.Length < 24)
                    return false;
                heading = (Int32)COMConversions.ByteArrayToUINT16(rcvBuffer, 0);
                // A missing heading is sent as 0xFF 0xFF, which reads back as 65535 and becomes -1
                // here, as does any value above 360.
                if (heading > 360)   // no heading available on remote modem
                    heading = -1;
                location = new GeographicalLocation(GetLatOrLongFromBuffer(2), GetLatOrLongFromBuffer(5));
                frequency = (Int32)COMConversions.ByteArrayToUINT32(rcvBuffer, 8);
                bearing = (Int32)COMConversions.ByteArrayToUINT16(rcvBuffer, 12);
                sMeter = (Int32)rcvBuffer[14];
                // Bytes 15 to 22 are joined least significant byte first into the long from
                // DateTime.ToBinary.
                Int64 b;
                b = (Int64)rcvBuffer[15];
                b = b |= (Int64)rcvBuffer[16] << 8;
                b = b |= (Int64)rcvBuffer[17] << 16;
                b = b |= (Int64)rcvBuffer[18] << 24;
                b = b |= (Int64)rcvBuffer[19] << 32;
                b = b |= (Int64)rcvBuffer[20] << 40;
                b = b |= (Int64)rcvBuffer[21] << 48;
                b = b |= (Int64)rcvBuffer[22] << 56;
                bearingTime = DateTime.FromBinary(b);
                StringBuilder sb = new StringBuilder();
                Int32 ptr = 24;
                Int32 lenOfString = rcvBuffer[23];
                // The name must fit, plus one byte for the slave-name length; a 5-character name
                // needs at least 30 bytes.
                if (rcvBuffer.Length < ptr + lenOfString + 1)
                    return false;
                for (Int32 i = ptr; i < ptr + lenOfString; i++)
                    sb.Append(((char)rcvBuffer[i]));
                ptr += lenOfString;
                siteName = sb.ToString();
                lenOfString = rcvBuffer[ptr];
                ptr++;
                // The slave name must fit completely; any bytes after it are ignored.
                if (rcvBuffer.Length < ptr + lenOfString)
                    return false;
                sb = new StringBuilder();
                for (Int32 i = ptr; i < ptr + lenOfString; i++)
                    sb.Append(((char)rcvBuffer[i]));
                slaveName = sb.ToString();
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
            // Only a LocalActiveMobileSite supplies a heading, rounded half away from zero (359.5
            // becomes 360); other sites send -1.
            Int32 hd = -1;
            if (s is LocalActiveMobileSite)
                hd = (Int32)Math.Round((s as LocalActiveMobileSite).Heading, MidpointRounding.AwayFromZero);

            // The buffer holds both names, 23 fixed payload bytes, 2 name-length bytes and 7 frame
            // bytes; site "AB" with slave "X" gives 35 bytes.
            byte[] msgBuffer = new byte[OptionsDialog.SlaveName.Length + s.Name.Length + 23 + 7 + 2];   // 25 data + CRC + 2 characters for username + repeater name + framing
            msgBuffer[0] = 2;
            msgBuffer[1] = 6;
            msgBuffer[2] = (byte)RemoteMessageID.RemoteFixedDataWithBearingTime;
            // For "AB" and "X" this is 28, the payload from index 4 through the last slave-name
            // byte.
            msgBuffer[3] = (byte)(OptionsDialog.SlaveName.Length + s.Name.Length + 23 + 2);
            if (hd < 0)
            {
                msgBuffer[4] = 255;
                msgBuffer[5] = 255;
            }
            else
            {
                msgBuffer[4] = (byte)(hd & 0xFF);
                msgBuffer[5] = (byte)((hd >> 8) & 0xFF);
            }
            PutLatAndLongInBuffer(msgBuffer, 6, s.location);
            frequency = (int)Math.Round(freq * 1e6, MidpointRounding.AwayFromZero);
            msgBuffer[12] = (byte)(frequency & 0xFF);
            msgBuffer[13] = (byte)((frequency >> 8) & 0xFF);
            msgBuffer[14] = (byte)((frequency >> 16) & 0xFF);
            msgBuffer[15] = (byte)((frequency >> 24) & 0xFF);

            // A bearing is sent only if one exists and its BearingAge is below
            // OptionsDialog.BearingHoldTime. Otherwise bearing and sMeter become -1, sent as 0xFF
            // bytes, and bearingTime keeps whatever value it already held.
            if (s.bearing != null)
            {
                if (s.bearing.BearingAge < OptionsDialog.BearingHoldTime)
                {
                    bearing = s.bearing.Value;
                    sMeter = s.bearing.SMeterReading;
                    bearingTime = s.bearing.time;
                }
                else
                {
                    bearing = -1;
                    sMeter = -1;
                }
            }
            else
            {
                bearing = -1;
                sMeter = -1;
            }
            msgBuffer[16] = (byte)(bearing & 0xFF);
            msgBuffer[17] = (byte)((bearing >> 8) & 0xFF);
            msgBuffer[18] = (byte)(sMeter & 0xFF);
            long k = bearingTime.ToBinary();
            msgBuffer[19] = (byte)((k >> 0) & 0xFF);
            msgBuffer[20] = (byte)((k >> 8) & 0xFF);
            msgBuffer[21] = (byte)((k >> 16) & 0xFF);
            msgBuffer[22] = (byte)((k >> 24) & 0xFF);
            msgBuffer[23] = (byte)((k >> 32) & 0xFF);
            msgBuffer[24] = (byte)((k >> 40) & 0xFF);
            msgBuffer[25] = (byte)((k >> 48) & 0xFF);
            msgBuffer[26] = (byte)((k >> 56) & 0xFF);
            // From here base_ptr counts every byte after index 27: the site name, the slave-name
            // length byte and the slave name. Each char is written as its low byte.
            msgBuffer[27] = (byte)(s.Name.Length);
            int base_ptr = 0;
            foreach (char c in s.Name)
            {
                msgBuffer[28 + base_ptr] = (byte)c;
                base_ptr++;
            }
            msgBuffer[28 + base_ptr] = (byte)(OptionsDialog.SlaveName.Length);
            base_ptr++;
            foreach (char c in OptionsDialog.SlaveName)
            {
                msgBuffer[28 + base_ptr] = (byte)c;
                base_ptr++;
            }
            // For "AB" and "X", base_ptr ends at 4, so the CRC covers 4 to 31, is stored at 32 and
            // 33, and the end byte goes at 34.
            UInt32 crc = CRCCalculator.CalcCRC(msgBuffer, 4, (uint)(28 + base_ptr - 1));
            msgBuffer[base_ptr + 28] = (byte)(crc & 0xFF);
            msgBuffer[base_ptr + 29] = (byte)((crc >> 8) & 0xFF);
            msgBuffer[base_ptr + 30] = 3;
            if (Encryptor.EncryptionEnabled == true)
            {
                // When encryption is on, the complete frame goes through STEncryptor and its
                // output is returned instead.
                byte[] encryptedBuffer = Utilities.STEncryptor.Encrypt(msgBuffer);
                return encryptedBuffer;
            }
            else
                return msgBuffer;
        }
    }
}
