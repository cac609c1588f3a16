/*
 * Splits a raw serial byte stream into complete messages and announces each one through the
 * MessageComplete event. The caller passes its LocalSerialData by reference for every chunk read.
 * The decoders keep their parse state, write index and partly built message in it, so a message
 * split across reads continues where the last chunk stopped. SiteDataDecoderSerial frames FE FE E0
 * ... FD messages. SiteDataDecoderMPT frames 0x02, a two-byte length, the payload, a two-byte CRC
 * and 0x03.
 */
using System;

using Galtebex.GeoConversion;
using Galtebex.GPSTime;
using System.IO.Ports;

namespace Galtebex.ControlPointLibrary
{
    public class MessageCompleteEventArgs : EventArgs
    {
        private LocalDirectConnectedSite.LocalSerialData serialData;
        public LocalDirectConnectedSite.LocalSerialData SerialData
        {
            get { return serialData; }
        }

        public MessageCompleteEventArgs(LocalDirectConnectedSite.LocalSerialData serialData)
        {
            this.serialData = serialData;
        }
    }

    public class SiteDataDecoder
    {
        public delegate void MessageCompleteEventHandler(object sender, MessageCompleteEventArgs e);
        public event MessageCompleteEventHandler MessageComplete;

        public SiteDataDecoder()
        {
        }

        /// <summary>
        /// Does nothing here; the decoders override it to consume serialData.buffer up to
        /// nBytesRead.
        /// </summary>
        public virtual void ProcessSerialData(ref LocalDirectConnectedSite.LocalSerialData serialData)
        {
        }

        protected void SerialProcessingComplete(LocalDirectConnectedSite.LocalSerialData serialData)
        {
            // Raises MessageComplete only if a handler is attached; otherwise the finished message
            // is not delivered anywhere.
            if (MessageComplete != null)
                MessageComplete(this, new MessageCompleteEventArgs(serialData));
        }
    }

    public class SiteDataDecoderSerial : SiteDataDecoder
    {
        public SiteDataDecoderSerial()
        {
        }

        public override void ProcessSerialData(ref LocalDirectConnectedSite.LocalSerialData serialData)
        {
            // Walks the bytes read in this chunk. serialData.state carries over between chunks: 0
            // waits for FE, 1 wants a second FE, 2 wants E0, and 3 collects bytes up to FD.
            for (int i = 0; i < serialData.nBytesRead; i++)
            {
                switch (serialData.state)
                {
                    case 0:
                        // start of a message, look for sync byte
                        if (serialData.buffer[i] == 0xfe)
                        {
                            // Each message starts at accBuf[0], so a finished message spans
                            // accBuf[0..index], header and terminator included.
                            serialData.index = 0;
                            serialData.accBuf[serialData.index] = serialData.buffer[i];
                            serialData.state = 1;
                        }
                        break;
                    case 1:
                        // possible start of data message, or start of sync message
                        if (serialData.buffer[i] == 0xfe)
                        {
                            serialData.accBuf[++serialData.index] = serialData.buffer[i];
                            serialData.state = 2;
                        }
                        else
                        {
                            serialData.index = 0;
                            serialData.state = 0;
                        }
                        break;
                    case 2:
                        // possible data message
                        if (serialData.buffer[i] == 0xe0)
                        {
                            serialData.accBuf[++serialData.index] = serialData.buffer[i];
                            serialData.state = 3;
                        }
                        else
                        {
                            serialData.index = 0;
                            serialData.state = 0;
                        }
                        break;
                    case 3:
                        // data message 
                        if (serialData.index + 1 >= serialData.accBuf.Length)
                        {
                            serialData.index = 0;
                            serialData.state = 0;
                            break;
                        }
                        serialData.accBuf[++serialData.index] = serialData.buffer[i];
                        // FD ends the message: for FE FE E0 05 10 FD the handler gets accBuf[0..5]
                        // with index 5.
                        if (serialData.buffer[i] == 0xfd)
                        {
                            serialData.state = 0;
                            SerialProcessingComplete(serialData);
                        }
                        break;

                    default:
                        break;
                }
            }
        }
    }

    public class SiteDataDecoderMPT : SiteDataDecoder
    {
        public SiteDataDecoderMPT()
        {
        }

        public override void ProcessSerialData(ref LocalDirectConnectedSite.LocalSerialData serialData)
        {
            // State 0 waits for 0x02. States 1 and 2 read the length low byte first, 3 stores the
            // payload, 4 and 5 read the CRC low byte first, and 6 wants 0x03.
            for (int i = 0; i < serialData.nBytesRead; i++)
            {
                switch (serialData.state)
                {
                    case 0:
                        // start of a message, look for start byte
                        if (serialData.buffer[i] == 0x02)
                        {
                            serialData.state++;
                            serialData.index = 0;
                            // The start byte lands in accBuf[0] but is overwritten by the first
                            // payload byte, since index is still 0 when state 3 begins.
                            serialData.accBuf[serialData.index] = serialData.buffer[i];
                            serialData.state = 1;
                        }
                        break;
                    case 1:
                        serialData.length = serialData.buffer[i];
                        serialData.state++;
                        break;
                    case 2:
                        serialData.length |= serialData.buffer[i] << 8;
                        // A length of 0, or one larger than accBuf, drops the message and restarts
                        // the search for 0x02.
                        if (serialData.length <= 0 || serialData.length > serialData.accBuf.Length)
                        {
                            serialData.index = 0;
                            serialData.state = 0;
                            break;
                        }
                        serialData.state++;
                        break;
                    case 3:
                        // Get message data
                        serialData.accBuf[serialData.index]  =serialData.buffer[i];
                        serialData.index++;
                        if (serialData.index == serialData.length)
                            serialData.state++;
                        break;
                    case 4:
                        serialData.crcCheck = serialData.buffer[i];
                        serialData.state++;
                        break;

                    case 5:
                        serialData.crcCheck |= (UInt32)(serialData.buffer[i] << 8);
                        // The CRC covers the two length bytes followed by the payload. The frame
                        // 02 03 00 p0 p1 p2 cL cH 03 is checked over 03 00 p0 p1 p2 against cH·256
                        // + cL. A mismatch drops the frame without an event.
                        byte[] crc = new byte[serialData.length + 2];
                        crc[0] = (byte)(serialData.length & 0xff);
                        crc[1] = (byte)((serialData.length >> 8) & 0xff);
                        Array.Copy(serialData.accBuf, 0, crc, 2, serialData.length);
                        UInt32 calcCRC = Galtebex.CRC.CRCCalculator.CalcCRC(crc);
                        if (calcCRC == serialData.crcCheck)
                            serialData.state++;
                        else
                            serialData.state = 0;
                        break;

                    case 6:
                        // The message is delivered only if the byte after the CRC is 0x03. Either
                        // way, the next byte starts a new search.
                        if (serialData.buffer[i] == 0x03)
                        {
                            SerialProcessingComplete(serialData);
                        }
                        serialData.state = 0;
                        break;
                    default:
                        {
                            break;
                        }
                }
            }
        }
    }
}
