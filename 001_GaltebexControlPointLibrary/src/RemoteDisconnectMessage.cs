using System;
using System.Text;
using Galtebex.GeoConversion;
using Galtebex.NetworkMessaging;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Remote message to request a disconnect
    /// </summary>
    public class RemoteDisconnectMessage : RemoteFixedMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteDisconnectMessage() : base() { }

        /// <summary>
        /// decode message from the received data
        /// </summary>
        /// <returns>message was correctly decoded</returns>
        public override bool DecodeMessage()
        {
            if (base.DecodeMessage() == true)
            {
                StringBuilder sb = new StringBuilder();
                // Everything except the last three bytes is the site name, because the builder
                // puts two CRC bytes and the end byte after the name.
                for (int i = 0; i < rcvBuffer.Length - 3; i++)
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
        /// <param name="s">site requesting the disconnect</param>
        /// <returns>message transmittable over the system</returns>
        public byte[] BuildTransmitMessage(LocalSite s)
        {
            byte[] msgBuffer = new byte[s.Name.Length + 7];   // 3 framing bytes, 2 CRC bytes, length byte, cmd byte
            msgBuffer[0] = 2;
            msgBuffer[1] = 6;
            // The same message ID is used whether or not the frame is encrypted below.
            msgBuffer[2] = (byte)RemoteMessageID.RemoteDisconnect;
            // Name.Length must stay within 255 to fit the length byte.
            msgBuffer[3] = (byte)s.Name.Length;
            // add the site name
            int ptr = 0;
            for (ptr = 0; ptr < s.Name.Length; ptr++)
            {
                msgBuffer[4 + ptr] = (byte)s.Name[ptr];
            }
            // The end index is the last name byte, so the CRC covers only the name.
            UInt32 crc = CRC.CRCCalculator.CalcCRC(msgBuffer, 4, (uint)(4 + ptr - 1));
            msgBuffer[4 + ptr] = (byte)(crc & 0xFF);
            msgBuffer[5 + ptr] = (byte)((crc >> 8) & 0xFF);
            msgBuffer[6 + ptr] = 3;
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
