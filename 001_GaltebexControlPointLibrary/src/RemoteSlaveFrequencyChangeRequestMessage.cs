using System;
using System.Text;
using Galtebex.GeoConversion;
using Galtebex.NetworkMessaging;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Remote Message from site to NCS to request a new frequency
    /// </summary>
    public class RemoteSlaveFrequencyChangeRequestMessage : RemoteFixedMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteSlaveFrequencyChangeRequestMessage() : base() { }

        /// <summary>
        /// decode message from the received data
        /// </summary>
        /// <returns>message was correctly decoded</returns>
        public override bool DecodeMessage()
        {
            if (base.DecodeMessage() == true)
            {
                // Frequency is in bytes 0-3. The site name runs from 4 up to the last three bytes,
                // where the builder places the CRC and the end byte.
                frequency = (Int32)COMConversions.ByteArrayToUINT32(rcvBuffer, 0);
                StringBuilder sb = new StringBuilder();
                for (Int32 i = 4; i < rcvBuffer.Length - 3; i++)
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
            byte[] msgBuffer = new byte[s.Name.Length + 4 + 7];     // 3 framing chars, length char, message type char, 4 frequency bytes, CRC x 2, site name
            msgBuffer[0] = 2;
            msgBuffer[1] = 6;
            // The same message ID is used whether or not the frame is encrypted.
            msgBuffer[2] = (byte)RemoteMessageID.RemRequestFreqChange;
            // Name.Length + 4 must stay within 255 to fit the length byte.
            msgBuffer[3] = (byte)(s.Name.Length + 4);
            // freq is scaled by 1e6 and rounded away from zero, so 145.5 gives 145500000.
            frequency = (int)Math.Round(freq * 1e6, MidpointRounding.AwayFromZero);
            int ptr = 4;
            COMConversions.UInt32ToByteArray((UInt32)frequency, msgBuffer, ref ptr);
            // add the site name
            int base_ptr = 0;
            foreach (char c in s.Name)
            {
                // The name starts at fixed index 8, right after the four frequency bytes at 4-7.
                msgBuffer[8 + base_ptr] = (byte)c;
                base_ptr++;
            }
            // calculate the CRC
            uint crc = CRC.CRCCalculator.CalcCRC(msgBuffer, 4, (uint)(8 + base_ptr - 1));

            // The CRC above covers frequency and name, ending at 8 + base_ptr - 1. With an empty
            // name it ends at 7.
            msgBuffer[8 + base_ptr] = (byte)(crc & 0xFF);
            msgBuffer[9 + base_ptr] = (byte)((crc >> 8) & 0xFF);
            msgBuffer[10 + base_ptr] = 3;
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
