/*
 * Builds MPT request frames and recognises their replies. Each command encodes its command number
 * and data into txCmd through MPTEncoderDecoder. Decode accepts a reply payload only when its
 * first two bytes, low byte first, repeat the command number read from txCmd[3] and txCmd[4];
 * subclasses then read a byte, short, int, string or parameter list from the bytes that follow.
 * The passthrough classes wrap another SerialPollCommand inside command 0x17 and hand the
 * unwrapped reply to that command's own Decode, and the AOR variant gathers fragments until a
 * carriage return arrives. The compass calibration command returns false with progress text until
 * the noise score line comes in.
 */
using System;
using System.Text;

namespace Galtebex.ControlPointLibrary
{
    public class SerialMPTCommand : SerialPollCommand
    {
        /// <summary>
        /// Holds the decoded reply value. It stays 0 until a subclass's Decode accepts a reply.
        /// </summary>
        protected int retValue;
        public int RetValue
        {
            get { return retValue; }
        }

        /// <summary>
        /// Leaves txCmd unset for subclasses that build it themselves, such as the compass
        /// calibration command.
        /// </summary>
        protected SerialMPTCommand()
        {
        }

        public SerialMPTCommand(UInt16 cmdNum)
        {
            txCmd = MPTEncoderDecoder.EncodeData(cmdNum);
        }

        public SerialMPTCommand(UInt16 cmdNum, byte data)
        {
            txCmd = MPTEncoderDecoder.EncodeData(cmdNum, data);
        }

        public SerialMPTCommand(UInt16 cmdNum, byte[] data)
        {
            txCmd = MPTEncoderDecoder.EncodeData(cmdNum, data);
        }

        public SerialMPTCommand(UInt16 cmdNum, UInt16 data)
        {
            // The 16-bit data goes out low byte first: 0x1234 becomes {0x34, 0x12}.
            byte[] s = new byte[2];
            s[0] = (byte)(data & 0xff);
            s[1] = (byte)((data >> 8) & 0xff);
            txCmd = MPTEncoderDecoder.EncodeData(cmdNum, s);
        }

        public override bool Decode(byte[] buffer)
        {
            // buffer is the reply payload and starts with the command number, low byte first; for
            // command 19, a reply beginning 0x13 0x00 matches. A buffer shorter than two bytes
            // throws IndexOutOfRangeException.
            int bufferNum =  buffer[0] | (buffer[1]<<8);
            int cmdNum = txCmd[3] | (txCmd[4] << 8);
            if (bufferNum == cmdNum)
                return true;
            return false;
        }
    }

    public class SerialMPTCommandByteReturn : SerialMPTCommand
    {
        public SerialMPTCommandByteReturn(UInt16 cmdNum)
            : base(cmdNum)
        {

        }

        public SerialMPTCommandByteReturn(UInt16 cmdNum, byte data)
            : base(cmdNum, data)
        {
        }

        public override bool Decode(byte[] buffer)
        {
            if (base.Decode(buffer))
            {
                // The single result byte follows the two command bytes.
                retValue = buffer[2];
                return true;
            }
            return false;
        }
    }

    public class SerialMPTCommandShortReturn : SerialMPTCommand
    {
        public SerialMPTCommandShortReturn(UInt16 cmdNum)
            : base(cmdNum)
        {
        }

        public SerialMPTCommandShortReturn(UInt16 cmdNum, byte data)
            : base(cmdNum, data)
        {
        }
        public SerialMPTCommandShortReturn(UInt16 cmdNum, UInt16 data)
            : base(cmdNum, data )
        {
        }

        public override bool Decode(byte[] buffer)
        {
            if (base.Decode(buffer))
            {
                // Reads bytes 2 and 3, low byte first: 0x10 0x27 gives 10000.
                retValue = buffer[2] | (buffer[3] << 8);
                return true;
            }
            return false;
        }
    }

    public class SerialMPTCommandIntReturn : SerialMPTCommand
    {
        public SerialMPTCommandIntReturn(UInt16 cmdNum)
            : base(cmdNum)
        {
        }
        public SerialMPTCommandIntReturn(UInt16 cmdNum, byte data)
            : base(cmdNum, data)
        {
        }

        public override bool Decode(byte[] buffer)
        {
            if (base.Decode(buffer))
            {
                // Reads four bytes, low byte first. Because retValue is an int, a top byte of 0x80
                // or more makes it negative.
                retValue = buffer[2] | (buffer[3] << 8) | (buffer[4] << 16) | (buffer[5] << 24);
                return true;
            }
            return false;
        }
    }

    public class SerialMPTCommandStringReturn : SerialMPTCommand
    {
        private string retString;
        public string RetString
        {
            get { return retString; }
        }

        public SerialMPTCommandStringReturn(UInt16 cmd)
            : base(cmd)
        {
        }

        public override bool Decode(byte[] buffer)
        {
            if (base.Decode(buffer))
            {
                // The text starts at index 2, after the 2-byte command number.
                retString = Encoding.ASCII.GetString(buffer, 2, buffer.Length - 2);
                return true;
            }
            return false;
        }
    }

    public class SerialMPTCommandParameters : SerialMPTCommand
    {
        private int averages;
        private int sweepRate;
        private bool attenuator;
        private string hdwVersion;
        private string swVersion;
        private int antenna;
        private int mode;
        private int dfVolume;

        public int Averages
        {
            get { return averages; }
        }

        public int SweepRate
        {
            get { return sweepRate; }
        }

        public bool Attenuator
        {
            get { return attenuator; }
        }

        public string HdwVersion
        {
            get { return hdwVersion; }
        }

        public string SwVersion
        {
            get { return swVersion; }
        }

        public int Antenna
        {
            get { return antenna; }
        }

        public int Mode
        {
            get { return mode; }
        }

        public int DfVolume
        {
            get { return dfVolume; }
        }
        /// <summary>
        /// Uses command number 19; Decode below parses its reply.
        /// </summary>
        public SerialMPTCommandParameters()
            : base(19)
        {
            Name = "DF Parameters Command";
        }

        public override bool Decode(byte[] buffer)
        {
            if (base.Decode(buffer))
            {
                string returnText = Encoding.ASCII.GetString(buffer, 2, buffer.Length - 2);

                string[] returnParameters = returnText.Split('\r');
                foreach (string s in returnParameters)
                {
                    // A known id without a value, or with a non-numeric value, throws inside the
                    // try and is skipped, leaving that field at its earlier value. Unknown ids are
                    // ignored. A reply whose command number matches always returns true.
                    try
                    {
                        string[] parameter = s.Split(',');
                        switch (parameter[0])
                        {
                            case "1":
                                sweepRate = int.Parse(parameter[1]);
                                break;
                            case "2":
                                averages = int.Parse(parameter[1]);
                                break;
                            case "3":
                                // Only the exact text 1 turns the attenuator on; anything else,
                                // including 1 with spaces, leaves it off.
                                attenuator = (parameter[1] == "1");
                                break;
                            case "4":
                                dfVolume = int.Parse(parameter[1]);
                                break;
                            case "8":
                                mode = int.Parse(parameter[1]);
                                break;
                            case "10":
                                antenna = int.Parse(parameter[1]);
                                break;
                            case "14":
                                hdwVersion = parameter[1];
                                break;
                            case "15":
                                swVersion = parameter[1];
                                break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                

                return true;
            }
            return false;
        }
    }

    public class SerialMPTSetDefaultsCommand : SerialMPTCommandParameters
    {
        public SerialMPTSetDefaultsCommand()
        {
            // Patches the already encoded parameters frame in place. Byte 3, the command number
            // low byte that Decode compares, becomes 0x23, and bytes 5 and 6 get fixed values.
            // Replies are then parsed the same way as for the parameters command.
            txCmd[3] = 0x23;
            txCmd[5] = 0x18;
            txCmd[6] = 0x88;
        }
    }

    public class SerialMPTRXPassthroughCommand : SerialMPTCommand
    {
        protected SerialPollCommand rxCommand;
 
        public SerialPollCommand RxCommand
        {
            get { return rxCommand;  }
        }

        /// <summary>
        /// The inner command's whole encoded frame becomes the data of command 0x17.
        /// </summary>
        public SerialMPTRXPassthroughCommand(SerialPollCommand rxCommand)
            : base(0x0017, rxCommand.txCmd)
        {
            this.rxCommand = rxCommand;
        }

        public override bool Decode(byte[] buffer)
        {
            if (base.Decode(buffer))
            {
                // Strips the two command bytes and hands the rest to the inner command, so 17 00
                // AA BB reaches it as AA BB. A reply holding only the two command bytes passes an
                // empty array.
                byte[] rxBuffer = new byte[buffer.Length - 2];
                Array.Copy(buffer, 2, rxBuffer, 0, rxBuffer.Length);
                return rxCommand.Decode(rxBuffer);
            }
            return false;
        }
    }

    public class SerialMPTRXAORPassthroughCommand : SerialMPTRXPassthroughCommand
    {
        /// <summary>
        /// The inner frame's byte 2, kept so Decode can rebuild the frame shape the inner command
        /// expects.
        /// </summary>
        byte address;

        byte[] rxBuffer;

        public SerialMPTRXAORPassthroughCommand(SerialPollCommand rxCommand)
            : base(rxCommand)
        {
            address = rxCommand.txCmd[2];
            // Sends only the inner frame's bytes from index 4 up to, but not including, its last
            // byte, re-encoded as command 0x17. This replaces the frame the base constructor
            // built.
            byte[] tmp = new byte[rxCommand.txCmd.Length - 5];
            Array.Copy(rxCommand.txCmd, 4, tmp, 0, rxCommand.txCmd.Length - 5);
            txCmd = MPTEncoderDecoder.EncodeData(0x17, tmp);
        }

        public override bool Decode(byte[] buffer)
        {
            // Only the low command byte is checked. The first fragment is kept whole, command
            // bytes included, and later fragments are appended without their two command bytes, so
            // rxBuffer starts with a single command header.
            if ( buffer[0] == 0x17 )
            {
                if (rxBuffer == null)
                {
                    rxBuffer = new byte[buffer.Length];
                    Array.Copy(buffer, rxBuffer, buffer.Length);
                }
                else
                {
                    int offset = rxBuffer.Length;
                    Array.Resize<byte>(ref rxBuffer, rxBuffer.Length + buffer.Length - 2);
                    Array.Copy(buffer, 2, rxBuffer, offset, buffer.Length - 2);
                }

                // With no carriage return yet, the reply is incomplete, and the method returns
                // false to wait for the next fragment.
                if (HasCR(rxBuffer) )
                {
                    // Rebuilds the inner frame: the command bytes, then FE FE E0 and the stored
                    // address, the gathered bytes, and FD last. The fragments 17 00 41 42 and 17
                    // 00 43 0D give 17 00 FE FE E0 addr 41 42 43 0D FD, and the inner command sees
                    // it from the first FE on.
                    byte[] newBuffer = new byte[rxBuffer.Length + 5];
                    newBuffer[0] = rxBuffer[0];
                    newBuffer[1] = rxBuffer[1];
                    newBuffer[2] = newBuffer[3] = 0xfe;
                    newBuffer[4] = 0xe0;
                    newBuffer[5] = address; 
                    Array.Copy(rxBuffer, 2, newBuffer, 6, rxBuffer.Length - 2);
                    newBuffer[newBuffer.Length - 1] = 0xfd; // terminator
                    if (base.Decode(newBuffer))
                        return true;
                    int temp = 0;
                    int index =0;
                    // When the inner command rejects the frame, carriage returns and line feeds
                    // are squeezed out of rxBuffer. Later fragments keep accumulating until
                    // another carriage return arrives.
                    for (int i = 0; i < rxBuffer.Length; i++)
                    {
                        if (rxBuffer[i] == 0x0d || rxBuffer[i] == 0x0a)
                            temp++;
                        else
                        {
                            rxBuffer[index] = rxBuffer[i];
                            index++;
                        }
                    }
                    Array.Resize<byte>(ref rxBuffer, rxBuffer.Length-temp);
                    return false; // true == done, false == not done.
                }
            }

            return false; // not done
        }

        private static bool HasCR(byte[] buffer)
        {
            for (int i = 0; i < buffer.Length; i++)
                if (buffer[i] == 0x0d)
                    return true;
            return false;
        }
    }

    public class SerialMPTCalCompassCommand : SerialMPTCommand
    {
        byte port;
        /// <summary>
        /// Holds the latest progress text from the unit, starting as Starting Calibration and
        /// ending as Done.
        /// </summary>
        string nextPos;
        public string NextPos
        {
            get { return nextPos; }
        }

        string noiseScore;
        public string NoiseScore
        {
            get { return noiseScore; }
        }

        string magEnvironment;
        public string MagEnvironment
        {
            get { return magEnvironment; }
        }

        public SerialMPTCalCompassCommand(byte port)
        {
            this.port = port;
            nextPos = "Starting Calibration";
            Name = "Compass Calibration";
            MakeTxCmd();

        }

        private void MakeTxCmd()
        {
            // The port byte leads the fixed data bytes sent with command 38.
            byte[] cmd = {port, 0x3d, 0x63, 0x65, 0x31, 0x0D };
            cmd[0] = port;
            txCmd = MPTEncoderDecoder.EncodeData(38, cmd);
        }

        public override bool Decode(byte[] buffer)
        {
            // A reply counts only when its command low byte is 38, byte 2 equals the port and byte
            // 3 equals 0x24. The text starts at byte 4.
            if ( (buffer[0] == 38) && (buffer[2] == port) && (buffer[3] == 0x24))
            {
                string r = Encoding.ASCII.GetString(buffer, 4, buffer.Length - 4);
                // Text without Noise score is a progress step. It is stored in nextPos and the
                // method returns false, so polling continues.
                if ( r.Contains("Noise score") )
                {
                    // With no colon, IndexOf gives -1 and the whole text is parsed. Noise score:
                    // 12, Good yields noiseScore 12 and magEnvironment Good.
                    int offset = r.IndexOf(':');
                    // The text after the first colon is read as "noise,environment".
                    string s = r.Substring(offset + 1).Trim();
                    string[] results = s.Split(',');
                    noiseScore = results[0].Trim();
                    magEnvironment = results.Length > 1 ? results[1].Trim() : "";
                    nextPos =  "Done";
                    return true;
                }
                else
                    nextPos = r;
            }
            return false;
        }
    }
}
