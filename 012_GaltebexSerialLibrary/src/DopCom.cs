/*
 * Formats each byte or text transfer as a comma-separated line of port name, direction and data,
 * and hands it to DataDisplayServer.QueString; no device I/O happens here, so subclasses do the
 * transfer first and then call these.
 */
using System;

namespace Galtebex.SerialLibrary
{
    public class DopCom 
    {
        /// <summary>
        /// This is the name at the start of each log line, and subclasses that override PortName
        /// still log this field.
        /// </summary>
        private string portName;

        public virtual string PortName
        {
            get { return portName; }
            set { portName = value; }
        }

        public DopCom()
        {

        }
        /// <summary>
        /// The two-argument form funnels into the virtual offset overload, so a subclass override
        /// of that one also handles these calls.
        /// </summary>
        public virtual int Write(byte[] bytesToSend, int count)
        {
            return Write(bytesToSend, 0, count);
        }

        /// <summary>
        /// For example, bytes 0x01 and 0xAB on a port named A give "A,Sent,01 AB \r\n". The method
        /// returns count as given.
        /// </summary>
        public virtual int Write(byte[] bytesToSend, int offset, int count)
        {
            String toDisplay = portName + ",Sent,";

            for (int j = offset; j < offset + count; j++)
                toDisplay = toDisplay + bytesToSend[j].ToString("X2") + " ";

            DataDisplayServer.QueString(toDisplay + "\r\n");
            return count;
        }

        public virtual int Write(byte[] bytesToSend) {
            return Write(bytesToSend, 0, bytesToSend.Length);
        }

        public virtual int Read(byte[] bytesToRead, int count)
        {
            String toDisplay = portName + ",Received,";

            for (int j = 0; j < count; j++)
                toDisplay = toDisplay + bytesToRead[j].ToString("X2") + " ";

            DataDisplayServer.QueString(toDisplay + "\r\n");

            return count;
        }

        public virtual int Read(byte[] bytesToRead)
        {
            return Read(bytesToRead, bytesToRead.Length);
        }


        /// <summary>
        /// Characters are logged as themselves rather than hex, and no line ending is added, unlike
        /// the byte overloads.
        /// </summary>
        public virtual int Read(char[] charToRead, int index, int count)
        {
            String toDisplay = portName + ",Received,";

            for (int j = index; j < index + count; j++)
                toDisplay = toDisplay + charToRead[j] + " ";

            DataDisplayServer.QueString(toDisplay);

            return count;
        }

        public virtual int Write(string writeStr)
        {
            String toDisplay = portName + ",Sent," + writeStr + "\r\n";
            DataDisplayServer.QueString(toDisplay);

            return writeStr.Length;
        }
    }
}
