/*
 * Carries one worker report from bw_DoWork to bw_ProgressChanged: either a new connection with its
 * peer address, or received bytes in a buffer whose size is given to the constructor and which
 * Read then fills.
 */
using System;

namespace Galtebex.NetworkMonitoring
{
    public class ProgressData
    {
        public enum ProgressDataType
        {
            CONNECTED,      // new client up and running
            MSG_RECEIVED    // a message has been received from a client
        };

        private ProgressDataType type;
        public ProgressDataType Type { get { return type; } set { type = value; } }

        private String ipAddress;
        public String IPAddress { get { return ipAddress; } set { ipAddress = value; } }

        private byte[] rcvBytes;
        public byte[] RcvBytes { get { return rcvBytes; } }


        public ProgressData(int size)
        {
            rcvBytes = new byte[size];
        }
    }
}
