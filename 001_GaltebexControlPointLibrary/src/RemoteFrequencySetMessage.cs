using System;
using Galtebex.GeoConversion;
using Galtebex.NetworkMessaging;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Remote message to force site to use specific frequency
    /// </summary>
    public class RemoteFrequencySetMessage : RemoteFixedMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteFrequencySetMessage() : base() { }

        /// <summary>
        /// decode message from the received data
        /// </summary>
        /// <returns>message was correctly decoded</returns>
        public override bool DecodeMessage()
        {
            if (base.DecodeMessage() == true)
            {
                // The payload is just the four frequency bytes, read from index 0.
                frequency = (Int32)COMConversions.ByteArrayToUINT32(rcvBuffer, 0);
                DecodeComplete();
                return true;
            }
            return false;
        }

        /// <summary>
        /// build a transmittable message
        /// </summary>
        /// <param name="freq">frequency the site is to use</param>
        /// <returns>message transmittable over the system</returns>
        public byte[] BuildTransmitMessage(double freq)
        {
            byte[] msgBuffer = new byte[4 + 7];     // 3 framing chars, length char, message type char, 4 frequency bytes, CRC x 2
            msgBuffer[0] = 2;
            msgBuffer[1] = 6;
            // The same message ID is used whether or not the frame is encrypted.
            msgBuffer[2] = (byte)RemoteMessageID.RemSetFreq;
            msgBuffer[3] = (byte)(4);
            // freq is scaled by 1e6 and rounded away from zero, so 451.0125 gives 451012500. freq
            // must stay below about 2147.48 to fit an Int32.
            frequency = (int)Math.Round(freq * 1e6, MidpointRounding.AwayFromZero);
            msgBuffer[4] = (byte)(frequency & 0xFF);
            msgBuffer[5] = (byte)((frequency >> 8) & 0xFF);
            msgBuffer[6] = (byte)((frequency >> 16) & 0xFF);
            msgBuffer[7] = (byte)((frequency >> 24) & 0xFF);
            // The CRC covers the four frequency bytes, indexes 4 through 7.
            UInt32 crc = CRC.CRCCalculator.CalcCRC(msgBuffer, 4, 7);
            msgBuffer[8] = (byte)(crc & 0xFF);
            msgBuffer[9] = (byte)((crc >> 8) & 0xFF);
            msgBuffer[10] = 3;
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
