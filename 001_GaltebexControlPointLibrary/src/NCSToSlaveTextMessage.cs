using System;
using System.Text;
using Galtebex.CRC;
using Galtebex.NetworkMessaging;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// NCS Message containing a broadcast text message from operator
    /// </summary>
    public class NCSToSlaveTextMessage : RemoteMessage
    {
        /// <summary>
        /// text message to broadcast
        /// </summary>
        public String message;
        /// <summary>
        /// username of remote who transmitted the message
        /// </summary>
        public String name;

        /// <summary>
        /// Constructor
        /// </summary>
        public NCSToSlaveTextMessage() : base() { }

        /// <summary>
        /// Decode the NCS To Slave Message
        /// </summary>
        /// <returns>true if valid message was decoded, false otherwise</returns>
        public override bool DecodeMessage()
        {
            if (base.DecodeMessage() == true)
            {
                if (rcvBuffer.Length < 1)
                    return false;
                // Payload layout: name length, name, message length, message.
                Int32 lenOfString = rcvBuffer[0];
                // Requires room for the whole name and the message length byte after it.
                if (rcvBuffer.Length < lenOfString + 2)
                    return false;
                StringBuilder sb = new StringBuilder();
                int ptr = 0;
                for (ptr = 0; ptr < lenOfString; ptr++)
                    sb.Append(((char)rcvBuffer[ptr + 1]));
                name = sb.ToString();
                StringBuilder t = new StringBuilder();
                // ptr now equals the name length, so this reads the message length byte.
                lenOfString = rcvBuffer[ptr + 1];
                if (rcvBuffer.Length < ptr + 2 + lenOfString)
                    return false;
                for (Int32 i = 0; i < lenOfString; i++)
                    t.Append((char)rcvBuffer[ptr + i + 2]);
                message = t.ToString();
                DecodeComplete();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Build the message to transmit
        /// </summary>
        /// <param name="name">username of slave transmitting this message</param>
        /// <param name="msg">message to send</param>
        /// <returns>the message to transmit, messages include CRC and framing chars</returns>
        public virtual byte[] BuildTransmitMessage(String name, String msg)
        {
            // Both strings plus their two length bytes, plus 7 bytes for framing, type, length and
            // CRC. Name "AB" and message "HI" give 13 bytes.
            Byte[] msgBuffer = new Byte[name.Length + msg.Length + 2 + 7];
            msgBuffer[0] = 2;
            // Byte 1 is 5 here; RemoteFixedTextMessage overwrites it with 6.
            msgBuffer[1] = 5;
            if (Encryptor.EncryptionEnabled == true)
                msgBuffer[2] = (byte)RemoteMessageID.NCSToSlaveTextMessageEncrypted;
            else
                msgBuffer[2] = (byte)RemoteMessageID.NCSToSlaveTextMessage;
            // msg.Length + name.Length + 2 must stay within 255 to fit this byte.
            msgBuffer[3] = (byte)(msg.Length + name.Length + 2);
            msgBuffer[4] = (byte)(name.Length);
            int ptr = 0;
            // add the name
            for (ptr = 0; ptr < name.Length;ptr++)
                msgBuffer[5 + ptr] = (byte)name[ptr];
            msgBuffer[5 + ptr] = (byte)(msg.Length);
            // add the message text
            int base_ptr = 0;
            for (int index = 0; index < msg.Length; index++)
                msgBuffer[6 + base_ptr++ + ptr] = (byte)msg[index];
            // The end index is the last text byte. For "AB"/"HI" it is 9, so the CRC goes at 10-11
            // and the end byte at 12.
            UInt32 crc = CRCCalculator.CalcCRC(msgBuffer, 4, (uint)(5 + base_ptr + ptr));
            msgBuffer[6 + base_ptr + ptr] = (byte)(crc & 0xFF);
            msgBuffer[7 + base_ptr + ptr] = (byte)((crc >> 8) & 0xFF);
            msgBuffer[8 + base_ptr + ptr] = 3;
            if (Encryptor.EncryptionEnabled == true)
            {
                byte[] encryptedBuffer = STEncryptor.Encrypt(msgBuffer);
                return encryptedBuffer;
            }
            else
                return msgBuffer;
        }
    }
}
