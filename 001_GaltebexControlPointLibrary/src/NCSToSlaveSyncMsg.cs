using System;
using Galtebex.CRC;
using Galtebex.NetworkMessaging;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// NCS Message containing the radio modem sync interval and the master sync interval
    /// </summary>
    public class NCSToSlaveSyncMsg : RemoteMessage
    {
        /// <summary>
        /// Sync interval
        /// </summary>
        public Int32 SyncInterval;
        /// <summary>
        /// Master sync interval
        /// </summary>
        public Int32 MasterSyncInterval;

        /// <summary>
        /// Constructor
        /// </summary>
        public NCSToSlaveSyncMsg() : base() { }

        /// <summary>
        /// Decode the Sync Message
        /// </summary>
        /// <returns>true if valid message was decoded, false otherwise</returns>
        public override bool DecodeMessage()
        {
            if (base.DecodeMessage() == true)
            {
                // Both intervals are read low byte first, so UInt32ToByteArray in the builder must
                // write the same byte order.
                SyncInterval = (Int32)(rcvBuffer[0] | (rcvBuffer[1] << 8) | (rcvBuffer[2] << 16) | (rcvBuffer[3] << 24));
                MasterSyncInterval = (Int32)(rcvBuffer[4] | (rcvBuffer[5] << 8) | (rcvBuffer[6] << 16) | (rcvBuffer[7] << 24));
                DecodeComplete();
                return true;
            }
            return false;
        }


        /// <summary>
        /// Build the message to transmit
        /// </summary>
        /// <returns>the message to transmit, messages include CRC and framing chars</returns>
        public byte[] BuildTransmitMessage()
        {
            // 4 header bytes, 8 payload bytes for the two intervals, 2 CRC bytes and the end byte.
            byte[] msgBuffer = new byte[15];
            msgBuffer[0] = 2;
            msgBuffer[1] = 6;
            if (Encryptor.EncryptionEnabled == true)
                msgBuffer[2] = (byte)RemoteMessageID.NCSToSlaveMobileSiteSyncEncryted;
            else
                msgBuffer[2] = (byte)RemoteMessageID.NCSToSlaveMobileSiteSync;
            msgBuffer[3] = 8;
            Int32 ptr = 4;
            // The polling interval fills the SyncInterval slot and the system sync time fills the
            // MasterSyncInterval slot; DecodeMessage reads them back in this order.
            COMConversions.UInt32ToByteArray((UInt32)OptionsDialog.RadioModemPollingInterval, msgBuffer, ref ptr);
            COMConversions.UInt32ToByteArray((UInt32)OptionsDialog.SystemSyncTime, msgBuffer, ref ptr);
            // The CRC covers payload bytes 4 through 11.
            UInt32 crc = CRCCalculator.CalcCRC(msgBuffer, 4, 11);
            msgBuffer[12] = (byte)(crc & 0xFF);
            msgBuffer[13] = (byte)((crc >> 8) & 0xFF);
            msgBuffer[14] = 3;

            // check for encryption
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
