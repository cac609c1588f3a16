using Galtebex.CRC;
using Galtebex.Utilities;
using Galtebex.NetworkMessaging;


namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Text Message from NCS for a stationary remote
    /// </summary>
    public class RemoteFixedTextMessage : NCSToSlaveTextMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteFixedTextMessage() : base() { }

        /// <summary>
        /// Build the message to transmit
        /// </summary>
        /// <param name="name">username of slave transmitting this message</param>
        /// <param name="msg">message to send</param>
        /// <returns>the message to transmit, messages include CRC and framing chars</returns>
        public override byte[] BuildTransmitMessage(string name, string msg)
        {
            // The base builds the complete frame with its CRC. Only bytes 1 and 2 are replaced,
            // and both lie before CRC start index 4, so the CRC still applies. Byte 1 becomes 6
            // where the base writes 5.
            byte[] baseMessageBuf = base.BuildTransmitMessage(name, msg);
            baseMessageBuf[1] = 6;
            if (Encryptor.EncryptionEnabled == true)
                baseMessageBuf[2] = (byte)RemoteMessageID.RemFixedTextMessageEncrypted;
            else
                baseMessageBuf[2] = (byte)RemoteMessageID.RemFixedTextMessage;
            return baseMessageBuf;
        }
    }
}
