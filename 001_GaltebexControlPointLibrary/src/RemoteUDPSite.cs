using System.Windows.Forms;
using Galtebex.SerialLibrary;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Implements a subclass of a RemoteMessages that supports the F2 UDP messages
    /// </summary>
    public class RemoteUDPSite : RemoteDirectConnectedSite
    {
        private DopComSocket socket;    // IP Communications link 

        private string ipAddress;
        /// <summary>
        /// IP address (for some records)
        /// </summary>
        public string IpAddress { get { return ipAddress; } }

        private int ipPort;         // Port assigned to Site
    
        // Constructor
        public RemoteUDPSite(Form parent, DopComSocket socket, string ipAddr, int ipPort) : base(parent)
        {
            this.socket = socket;
            this.ipAddress = ipAddr;
            this.ipPort = ipPort;
        }
        
        /// <summary>
        /// Process received bytes from the socket
        /// </summary>
        /// <param name="rcvdBytes"></param>
        public void ProcessReceivedBytes(byte[] rcvdBytes)
        {
            // State starts at zero for every call, so a frame split across two datagrams is lost;
            // each datagram must hold whole frames.
            int state = 0;      // Structured as a Finite State Machine

            for (int i = 0; i < rcvdBytes.Length; i++)
            {
                switch (state)
                {
                    // A frame is 0x02 0x06, a command byte, a count byte, then body bytes until
                    // the message reports complete or an error.
                    case 0: // Find 0x0206 pattern
                        if (rcvdBytes[i] == 0x02)
                            state = 1;
                        break;
                    // A byte other than 0x06 drops back to searching, even when it is another
                    // 0x02.
                    case 1:
                        if (rcvdBytes[i] == 0x06)
                            state = 2;
                        else
                            state = 0;
                        break;
                    case 2: // We are at the command byte
                        // See if we can make a remote message
                        rcvdMessage = MakeRemoteMessage(rcvdBytes[i]);

                        // valid command
                        if (rcvdMessage != null)
                        {
                            state = 3;
                        }
                        // invalid command
                        else
                        {
                            state = 0;
                        }

                        break;
                    case 3:
                        rcvdMessage.MakeReceiveBuffer(rcvdBytes[i]);        // First count byte
                        state = 4;
                        break;
                    case 4:
                        RemoteMessage.RcvStatus rcvStatus = rcvdMessage.AddByteToRcvBuffer(rcvdBytes[i]);

                        if (rcvStatus == RemoteMessage.RcvStatus.COMPLETE)
                        {
                            // decode the complete message here instead of handing it to a worker thread
                            rcvdMessage.DecodeMessage();
                            state = 0;
                        }
                        else if (rcvStatus == RemoteMessage.RcvStatus.ERROR)
                        {
                            state = 0;
                        }

                        break;                        
                }
            }    
        }

        /// <summary>
        /// Send data to the remote site using the IP port and address
        /// </summary>
        /// <param name="buf"></param>
        public override void SendDataToRemote(byte[] buf)
        {
            // Each call sends one datagram to the site's fixed address and port.
            this.socket.WriteTo(buf, buf.Length, this.ipAddress, this.ipPort);
        }
    }
}
