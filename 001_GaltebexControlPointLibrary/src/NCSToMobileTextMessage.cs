using System;
using Galtebex.CRC;
using Galtebex.Utilities;
using Galtebex.NetworkMessaging;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Message sent from NCS to Mobile containing a text message
    /// </summary>
    public class NCSToMobileTextMessage : RemoteMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NCSToMobileTextMessage() : base() { }

        /// <summary>
        /// Build the Message to transmit to remote modem
        /// </summary>
        /// <param name="mobileID">remote mobile ID, or -1 for all mobiles (sent as 0)</param>
        /// <param name="msg">message to transmit</param>
        /// <returns>transmittable message</returns>
        public byte[] BuildTransmitMessssage(int mobileID, String msg)
        {
            // Frame is the text plus a mobile ID byte and a length byte, plus 7 bytes for start,
            // type, length, CRC and end. For example, "HELLO" gives 5 + 2 + 7 = 14 bytes.
            Byte[] msgBuffer = new Byte[msg.Length + 2 + 7];
            msgBuffer[0] = 2;
            msgBuffer[1] = 5;
            if (Encryptor.EncryptionEnabled == true)
                msgBuffer[2] = (byte)RemoteMessageID.NCSToMobileTextMessageEncrypted;
            else
                msgBuffer[2] = (byte)RemoteMessageID.NCSToMobileTextMessage;
            // msg.Length + 2 must not exceed 255 to fit this length byte.
            msgBuffer[3] = (byte)(msg.Length + 2);
            msgBuffer[4] = (byte)(mobileID == -1 ? 0 : mobileID);
            msgBuffer[5] = (byte)(msg.Length);
            // add the message text
            int ptr = 0;
            // Only the low 8 bits of each character are sent.
            for (ptr = 0; ptr < msg.Length; ptr++)
                msgBuffer[6 + ptr] = (byte)msg[ptr];
            // 5 + ptr is the index of the last text byte, so the CRC covers the mobile ID through
            // the text.
            UInt32 crc = CRCCalculator.CalcCRC(msgBuffer, 4, (uint)(5 + ptr));
            msgBuffer[6 + ptr] = (byte)(crc & 0xFF);
            msgBuffer[7 + ptr] = (byte)((crc >> 8) & 0xFF);
            msgBuffer[8 + ptr] = 3;
            if (Encryptor.EncryptionEnabled == true)
            {
                // The whole finished frame is encrypted, after the CRC is in place.
                byte[] encryptedBuffer = STEncryptor.Encrypt(msgBuffer);
                return encryptedBuffer;
            }
            else
                return msgBuffer;
        }
    }
}
