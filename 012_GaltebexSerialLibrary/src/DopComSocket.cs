/*
 * Wraps a SocketWrench socket so that each send or receive goes over the network, and the byte
 * count it reports is then logged through the DopCom base. The name on log lines comes from
 * whichever was set last: HostAddress, HostName or the peer address taken in Accept. RemotePort
 * does not change it.
 */
using System;
using System.IO.Ports;
using SocketTools;


namespace Galtebex.SerialLibrary
{
    public class DopComSocket : DopCom
    {
        private SocketWrench socket;

        public SocketWrench Socket
        {
            get { return socket; }
            set { socket = value; }
        }
 
               


        public DopComSocket()
        {
            socket = new SocketWrench();


        }

        public void Dispose()
        {
            socket.Dispose();
        }

        public override int Read(byte[] bytesToRead)
        {
            int count = socket.Read(bytesToRead);
           // Logs the first count bytes, the number the socket reported reading.
           return base.Read(bytesToRead, count);       
        }

        public override int Read(byte[] bytesToRead, int count)
        {
            int ret = socket.Read(bytesToRead, count);
            return base.Read(bytesToRead, ret);
        }

        public override int Write(byte[] bytesToSend)
        {
            int count = socket.Write(bytesToSend);
            // base.Write with a count goes to DopCom's offset Write, which this class doesn't
            // override, so it only logs.
            return base.Write(bytesToSend, count);
        }

        public override int Write(byte[] bytesToSend, int count)
        {
            int ret= socket.Write(bytesToSend, count);
            return base.Write(bytesToSend, ret);
        }

        public int WriteTo(byte[] bytesToSend, int len, string ipAddress, int ipPort)
        {
            int ret = socket.WriteTo(bytesToSend, len, ipAddress, ipPort);
            // The line is logged under the current PortName, not the ipAddress the bytes were sent
            // to.
            return base.Write(bytesToSend, ret);
        }

        public int ReadFrom(byte[] readBytes, ref string ipAddress, ref int ipPort)
        {
            int len = socket.ReadFrom(readBytes, ref ipAddress, ref ipPort);
            // ipAddress and ipPort come back from the socket, but the log line still uses
            // PortName.
            return base.Read(readBytes, len);

        }

        public string HostAddress
        {
            get { return socket.HostAddress; }
            set { 
                socket.HostAddress = value; 
                base.PortName= value;
            }
        }

        public string HostName
        {
            get { return socket.HostName; }
            set { 
                socket.HostName = value; 
                base.PortName= value; 
            }
        }

        public int RemotePort
        {
            get { return socket.RemotePort; }
            set
            {
                socket.RemotePort = value;
            }
        }

        public Boolean Accept(int handle)
        {
            Boolean ret= socket.Accept(handle);
            // PortName is set from PeerAddress whatever Accept returned.
            base.PortName = socket.PeerAddress;
            return ret;

        }
    }

}
