using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace Galtebex.SerialLibrary
{
    /// <summary>
    /// Serial link; errorString is set instead of throwing when the port cannot be constructed,
    /// leaving comPort null.
    /// </summary>
    public class DopComSerial: DopCom
    {
        public String errorString;
        private StringBuilder rcvString;
        private SerialPort comPort;
        private SerialDataReceivedEventHandler received;
        private Thread reader;
        
        
        public SerialPort ComPort
        {
            get { return comPort; }
            set { comPort = value; }
        }

        public DopComSerial( string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            try {
                comPort = new SerialPort(portName,baudRate,parity,dataBits,stopBits);
                base.PortName = portName;
                rcvString = new StringBuilder();
                errorString = "";
            }
            catch(Exception e) {
                errorString = e.Message;
            }
        }

        /// <summary>
        /// The port's received-data event. Mono never raises SerialPort.DataReceived, so there a
        /// reader thread watches BytesToRead and calls the handlers with SerialData.Chars whenever
        /// more bytes wait than the handlers left unread.
        /// </summary>
        public event SerialDataReceivedEventHandler DataReceived
        {
            add
            {
                if (Type.GetType("Mono.Runtime") == null) { comPort.DataReceived += value; return; }
                received += value;
                if (reader == null)
                {
                    reader = new Thread(ReadLoop);
                    reader.IsBackground = true;
                    reader.Start();
                }
            }
            remove
            {
                comPort.DataReceived -= value;
                received -= value;
            }
        }

        private void ReadLoop()
        {
            // The event's arguments have no public constructor.
            SerialDataReceivedEventArgs chars = (SerialDataReceivedEventArgs)Activator.CreateInstance(
                typeof(SerialDataReceivedEventArgs), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                null, new object[] { SerialData.Chars }, null);
            int left = 0;
            while (true)
            {
                try
                {
                    int waiting = comPort.IsOpen ? comPort.BytesToRead : 0;
                    SerialDataReceivedEventHandler handlers = received;
                    if (waiting > left && handlers != null)
                    {
                        handlers(comPort, chars);
                        waiting = comPort.IsOpen ? comPort.BytesToRead : 0;
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                    left = waiting;
                }
                catch (Exception)
                {
                    left = 0;
                    Thread.Sleep(10);
                }
            }
        }

        /// <summary>
        /// Reads and writes go to the SerialPort, so changing it renames the log prefix too.
        /// </summary>
        public override String PortName
        {
            get
            {
                return comPort.PortName;
            }
            set
            {
                comPort.PortName = value;
            }
        }
        
        /// <summary>
        /// Bytes are buffered as characters and logged together only when TerminateReadByte is
        /// called.
        /// </summary>
        public int ReadByte()
        {
            int b;
            
            b=comPort.ReadByte();
            rcvString.Append((char)b);
            return b;
        }
        /// <summary>
        /// Flushes the buffered bytes as one log line and clears the buffer for the next frame.
        /// </summary>
        public void TerminateReadByte()
        { 
            base.Read (rcvString.ToString().ToCharArray(),0, rcvString.Length);  
            rcvString.Remove(0,rcvString.Length);
        }
       

        /// <summary>
        /// Copies only the ret bytes actually read starting at index, so the log shows exactly the
        /// received data.
        /// </summary>
        public int Read(byte[] bytesToRead, int index , int count )
        {
            int ret = comPort.Read(bytesToRead,index, count);

            byte[] readbuffer = new byte[ret];
            int idx = index-1;
            for (int i = 0; i < readbuffer.Length; i++)
            {
                readbuffer[i] = bytesToRead[++idx];
            }
            return base.Read(readbuffer);


            
        }
        /// <summary>
        /// Release any resources held by the serial port
        /// </summary>
        public void Dispose()
        {
            comPort.Dispose();
        }

        /// <summary>
        /// A closed port sends and logs nothing and returns 0.
        /// </summary>
        public override int Write(byte[] bytesToSend, int offset, int count)


        {
            if( comPort.IsOpen) {  
                comPort.Write(bytesToSend, offset, count);
                return base.Write(bytesToSend, offset, count);
            }
            return 0;
            
        }
        public override int Write(string writeStr)
        {
            
            comPort.Write(writeStr);
            return base.Write(writeStr);
        }
        public override int Read(char [] charToRead, int offset, int count)
        {

            int ret = comPort.Read(charToRead, offset, count);
            return base.Read(charToRead,offset,ret);
        }
    }

}
