using System;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Message sent to slave to indicate end of radio modem data
    /// </summary>
    public class NCSToSlaveDoneMsg : RemoteMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NCSToSlaveDoneMsg() : base() { }

        /// <summary>
        /// Decode the NCS To Slave Message
        /// </summary>
        /// <returns>true if valid message was decoded, false otherwise</returns>
        public override bool DecodeMessage()
        {
            // base.DecodeMessage is not called. A done message is recognised only by two zero
            // bytes at the start of rcvBuffer, which must hold at least two bytes.
            if ((rcvBuffer[0] == 0) && (rcvBuffer[1] == 0))
            {
                DecodeComplete();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Build the message to transmit
        /// </summary>
        /// <returns>the message to transmit, message includes CRC and framing chars</returns>
        public byte[] BuildTransmitMessage()
        {
            // Fixed 7-byte frame with an empty payload. The two check bytes stay zero, and the
            // frame is never encrypted.
            Byte[] msgBuffer = new Byte[0 + 7];
            msgBuffer[0] = 2;
            msgBuffer[1] = 6;
            msgBuffer[2] = (byte)RemoteMessageID.NCSToSlaveMobileSiteDone;
            msgBuffer[3] = 0;
            msgBuffer[4] = 0;
            msgBuffer[5] = 0;
            msgBuffer[6] = 3;
            return msgBuffer;
        }
    }
}
