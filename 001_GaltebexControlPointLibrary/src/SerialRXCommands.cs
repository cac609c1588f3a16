/*
 * Builds the frames sent to polled receivers over serial and decodes their replies, with one class
 * per operation and receiver family. ICOM-style commands place command bytes after a four-byte
 * header and before a closing 0xFD, then check replies at fixed byte positions. AOR and SR2200
 * variants send ASCII command text in the same frame and search the reply text for an echoed
 * token. MPT variants either encode numbered data frames through MPTEncoderDecoder or wrap another
 * command in a passthrough command and copy its decoded values back. Each command fills txCmd when
 * it is constructed, and Decode returns true only for a reply that matches that command.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace Galtebex.ControlPointLibrary
{
   #region Commands
   #region Base class
   /// <summary>
   /// Serial command to an RX.  This is the base class for all serial commands.
   /// </summary>
   public class SerialRXCommand : SerialPollCommand
   {
      /// <summary>
      /// This constructor leaves txCmd unset, so subclasses that use it must build the frame
      /// themselves, as the MPT classes do. A reply is expected to be 6 bytes long.
      /// </summary>
      public SerialRXCommand()
      {
         rcvLength = 6;
         timeOut = (uint)Utilities.OptionsDialog.PolledRXResponseTime;
      }

      public SerialRXCommand(UInt32 address, char[] cmd)
      {
         MakeTxCmd(address, cmd);
         rcvLength = 6;
         timeOut = (uint)Utilities.OptionsDialog.PolledRXResponseTime;
      }

      protected void MakeTxCmd(UInt32 address, char[] cmd)
      {
         // The frame is the command plus five bytes: indices 0–3 are left for MakeTxHeader, the
         // command starts at index 4, and 0xFD closes the frame. Example: a 2-character command
         // gives a 7-byte frame. Each char is narrowed to a byte.
         txCmd = new byte[cmd.Length + 5];

         MakeTxHeader(address);
         for (int i = 0; i < cmd.Length; i++)
            txCmd[i + 4] = (byte)cmd[i];

         txCmd[txCmd.Length - 1] = 0xFD;
      }

      /// <summary>
      /// Decode the fixed length ICOM response.
      /// </summary>
      /// <param name="buffer">Buffer used to receive from the serial port.</param>
      /// <returns>True if receive is from this node</returns>
      public override bool Decode(byte[] buffer)
      {
         // A reply is accepted only if the base check passes and byte 4 is 0xFB. Any other value
         // at byte 4 returns false.
         if (base.Decode(buffer))
         {
            if (buffer[4] == 0xFB)
               return true;
         }
         return false;
      }
   }

   /// <summary>
   /// Checks AOR replies by frame shape: FE FE E0, then the byte the request held at txCmd[2], with
   /// FD as the last byte. It then searches the reply as text for rcvdOkStr, which each subclass
   /// must set in its constructor. The match must lie after index 0, which the 0xFE header always
   /// fills.
   /// </summary>
   public class SerialRXAORCommand : SerialRXCommand
   {
      protected string rcvdOkStr;

      public SerialRXAORCommand(UInt32 address, char[] cmdStr)
         :base(address, cmdStr)
      { }

      public override bool Decode(byte[] buffer)
      {
         if ((buffer[0] == 0xFE) &&
             (buffer[1] == 0xFE) &&
             (buffer[2] == 0xE0) &&
             (buffer[3] == txCmd[2]) &&
             (buffer[buffer.Length - 1] == 0xFD))
         {
            string str = "";
            // Maps each byte to the char with the same code so the frame can be searched as text.
            foreach (byte b in buffer)
               str += (char)b;

            if (str.IndexOf(rcvdOkStr) > 0)
               return true;
         }
         return false;
      }
   }
   #endregion

   #region Set Frequency
   /// <summary>
   /// The ICOM form keeps the inherited Decode, which treats 0xFB at byte 4 as the acknowledgement.
   /// Frequency is filled only by the MPT subclass.
   /// </summary>
   public class SerialRXSetFrequencyCommand : SerialRXCommand
   {
      protected double frequency;

      public double Frequency
      {
         get
         {
            return frequency;
         }
      }

      /// <summary>
      /// Used by subclasses that build txCmd themselves instead of going through MakeTxCmd.
      /// </summary>
      public SerialRXSetFrequencyCommand()
      {
      }

      public SerialRXSetFrequencyCommand(UInt32 address, char[] freqStr)
         : base(address, freqStr)
      {
         Name = "Set Frequency";
      }
   }

   public class SerialMPTSetFrequencyCommand : SerialRXSetFrequencyCommand
   {
      public SerialMPTSetFrequencyCommand(char[] freqStr)
      {
         Name = "Set Frequency";
         // Encodes MPT frame type 20 with the frequency characters. Decode accepts only a reply
         // whose first byte is also 20.
         txCmd = MPTEncoderDecoder.EncodeData(20, freqStr);
      }

      public override bool Decode(byte[] buffer)
      {
         if (buffer[0] == 20)
         {
            // Reads bytes 2–5 in the machine's byte order and divides by 1e6, rounding to six
            // decimals. Example: 145500000 gives 145.5.
            Int32 f = BitConverter.ToInt32(buffer, 2);
            frequency = Math.Round(f / 1e6, 6);
            return true;
         }
         return false;
      }
   }

   public class SerialAORRXSetFrequencyCommand: SerialRXSetFrequencyCommand
   {
      public SerialAORRXSetFrequencyCommand(UInt32 address, char[] cmd)
         : base(address, cmd)
      { }

      /// <summary>
      /// Uses the same frame checks as SerialRXAORCommand, but the acknowledgement token "RF" is
      /// fixed here rather than taken from rcvdOkStr.
      /// </summary>
      public override bool Decode(byte[] buffer)
      {
         if ((buffer[0] == 0xFE) &&
             (buffer[1] == 0xFE) &&
             (buffer[2] == 0xE0) &&
             (buffer[3] == txCmd[2]) &&
             (buffer[buffer.Length - 1] == 0xFD))
         {
            string str = "";
            foreach (byte b in buffer)
               str += (char)b;

            if (str.IndexOf("RF") > 0)
               return true;
         }
         return false;
      }
   }

   #endregion

   #region Set Squelch
   public class SerialRXSetSquelchCommand : SerialRXCommand
   {
      protected int squelch;

      public int Squelch
      {
         get
         {
            return squelch;
         }
      }

      public SerialRXSetSquelchCommand()
      {
      }

      public SerialRXSetSquelchCommand(UInt32 address, char []squelchStr)
         : base(address, squelchStr)
      {
         Name = "Set Squelch";
      }
   }

   public class SerialMPTSetSquelchCommand : SerialRXSetSquelchCommand
   {
      public SerialMPTSetSquelchCommand(char[] squelchStr)
      {
         Name = "Set Squelch";
         // Frame type 21. The reply echoes 21 at byte 0, and the squelch level is taken from byte
         // 1.
         txCmd = MPTEncoderDecoder.EncodeData(21, squelchStr);
      }

      public override bool Decode(byte[] buffer)
      {
         if (buffer[0] == 21)
         {
            squelch = buffer[1];
            return true;
         }
         return false;
      }
   }

   public class SerialAOR5000RXSetSquelchCommand : SerialRXAORCommand
   {
      public SerialAOR5000RXSetSquelchCommand(UInt32 address, char[] squelchStr)
         : base(address, squelchStr) 
      {
         Name = "Set Squelch";
         // Decode succeeds when the reply text contains "RQ".
         rcvdOkStr = "RQ";
      }

      public override bool Decode(byte[] buffer)
      {
         return base.Decode(buffer);
      }

   }

   public class SerialAOR8600RXSetSquelchCommand : SerialRXAORCommand
   {
      public SerialAOR8600RXSetSquelchCommand(UInt32 address, char[] squelchStr)
         : base(address, squelchStr)
      {
         Name = "Set Squelch";
         // Decode succeeds when the reply text contains "SB".
         rcvdOkStr = "SB";
      }
   }
   #endregion

   #region Set Volume
   /// <summary>
   /// Set Channel volume
   /// </summary> 
   public class SerialRXSetVolumeCommand : SerialRXCommand
   {
      protected int volume;

      public int Volume
      {
         get
         {
            return volume;
         }
      }
      
      public SerialRXSetVolumeCommand()
      { }

      public SerialRXSetVolumeCommand(UInt32 address, char[] volStr)
         : base(address, volStr)
      { 
         Name = "Set Volume";
      }
   }

   public class SerialMPTSetVolumeCommand : SerialRXSetVolumeCommand
   {
      public SerialMPTSetVolumeCommand(char[] volumeStr)
      {
         Name = "Set Volume";
         // Frame type 22. The reply echoes 22 at byte 0, and the volume is taken from byte 1.
         txCmd = MPTEncoderDecoder.EncodeData(22, volumeStr);
      }

      public override bool Decode(byte[] buffer)
      {
         if (buffer[0] == 22)
         {
            volume = buffer[1];
            return true;
         }
         return false;
      }
   }

   public class SerialAOR5000RXSetVolumeCommand : SerialRXAORCommand
   {
      public SerialAOR5000RXSetVolumeCommand(UInt32 address, char[] volStr)
         : base(address, volStr)
      {
         Name = "Set Volume";
         // Decode succeeds when the reply text contains "VL".
         rcvdOkStr = "VL";
      }
   }

   public class SerialAOR8600RXSetVolumeCommand: SerialRXAORCommand
   {
      public SerialAOR8600RXSetVolumeCommand(UInt32 address, char[] squelchStr)
         : base(address, squelchStr)
      {
         Name = "Set Volume";
         // Decode succeeds when the reply text contains "SA".
         rcvdOkStr = "SA";
      }
   }

   #endregion
   #region Get Frequency
/// <summary>
/// Base class for Get Frequency commands.
/// </summary>
   public class SerialRXGetFrequencyCommand : SerialPollCommand
   {
      /// <summary>
      /// Public field so that the MPT wrapper can read the value after the inner command decodes a
      /// reply.
      /// </summary>
      public double frequency;

      public SerialRXGetFrequencyCommand()
      {
      }

      /// <summary>
      /// The frame is built by SerialPollCommand's constructor from the command number and address.
      /// Subclasses set the expected reply length.
      /// </summary>
      public SerialRXGetFrequencyCommand(UInt32 cmd, UInt32 address)
         : base(cmd, address)
      {
         timeOut = (uint)Utilities.OptionsDialog.PolledRXResponseTime;
      }
   }

   public class SerialICOMRXGetFrequencyCommand : SerialRXGetFrequencyCommand
   {
      public SerialICOMRXGetFrequencyCommand(UInt32 address)
         : base(0x03, address)
      {
         Name = "Get Frequency";
         // Command 0x03 expects an 11-byte reply.
         rcvLength = 11;
      }

      public override bool Decode(byte[] buffer)
      {
         if (base.Decode(buffer))
         {
            frequency = BCDFunctions.bcd2Int(buffer[9]) * 1e8;
            frequency += BCDFunctions.bcd2Int(buffer[8]) * 1e6;
            frequency += BCDFunctions.bcd2Int(buffer[7]) * 1e4;
            frequency += BCDFunctions.bcd2Int(buffer[6]) * 100;
            frequency += BCDFunctions.bcd2Int(buffer[5]);

            // Bytes 5–9 hold ten BCD digits with the least significant pair first, so they are
            // read reversed. Example: 00 00 50 45 01 reversed reads 01 45 50 00 00 = 145500000,
            // which becomes 145.5 after the scaling below.
            frequency = BCDFunctions.bcd2double(buffer, 5, 5, true);

            frequency *= 1e-6;       //Convert to MHz

            frequency = Math.Round(frequency, 6);
            return true;
         }
         return false;
      }
   }

   #region MPT
   public class SerialRXMPTGetFrequencyCommand : SerialRXGetFrequencyCommand
   {
      SerialMPTRXPassthroughCommand passthroughCmd;
      Receiver.RXTYPE rxType;
      /// <summary>
      /// The command is chosen by rxType. For ICOM, AOR5000 and SR2200, an inner get-frequency
      /// command for address 74 is wrapped in a passthrough and its frame is sent. For PCR1500, MPT
      /// type 20 is sent with four zero chars. Any other type leaves both txCmd and passthroughCmd
      /// unset.
      /// </summary>
      public SerialRXMPTGetFrequencyCommand(Receiver.RXTYPE rxType)
      {
         this.rxType = rxType;
         if (rxType == Receiver.RXTYPE.ICOM)
         {
            SerialICOMRXGetFrequencyCommand cmd = new SerialICOMRXGetFrequencyCommand(74);
            passthroughCmd = new SerialMPTRXPassthroughCommand(cmd);
            this.txCmd = passthroughCmd.txCmd;
         }
         else if ((rxType == Receiver.RXTYPE.AOR5000) ||
                  (rxType == Receiver.RXTYPE.SR2200))
         {
            SerialAORRXGetFrequencyCommand cmd = new SerialAORRXGetFrequencyCommand(74);
            passthroughCmd = new SerialMPTRXAORPassthroughCommand(cmd);
            this.txCmd = passthroughCmd.txCmd;
         }
         else if(rxType == Receiver.RXTYPE.PCR1500)
         {
            char[] numZero = { (char)0, (char)0, (char)0, (char)0 };
            this.txCmd = MPTEncoderDecoder.EncodeData(20, numZero);
         }
      }

      public override bool Decode(byte[] buffer)
      {
         if (rxType == Receiver.RXTYPE.PCR1500)
         {
            if (buffer[0] == 20)
            {
               // Assembles the four bytes least significant first regardless of the host's byte
               // order. Example: bytes 2–5 of 60 39 AC 08 give 0x08AC3960 = 145500000, which
               // becomes 145.5.
               Int32 f = buffer[2] | buffer[3] << 8 | buffer[4] << 16 | buffer[5] << 24;
               frequency = Math.Round(f / 1e6, 6);
               return true;
            }
         }
         else
         {
            // The null check covers receiver types that got no passthrough in the constructor,
            // which then return false. The cast assumes RxCommand is the get-frequency command
            // that was wrapped.
            if (passthroughCmd != null && passthroughCmd.Decode(buffer))
            {
               SerialRXGetFrequencyCommand cmd = (SerialRXGetFrequencyCommand)passthroughCmd.RxCommand;
               frequency = cmd.frequency;
               return true;
            }
         }
         return false;
      }
   }
   #endregion

   public class SerialAORRXGetFrequencyCommand : SerialRXGetFrequencyCommand
   {
      public SerialAORRXGetFrequencyCommand(UInt32 address)
      {
         Name = "Get Frequency";
         rcvLength = 11;
         MakeTxCmd(address);
      }

      private void MakeTxCmd(UInt32 address)
      {
         // Builds a 9-byte frame: header at 0–3, "RX", CR LF, then 0xFD.
         txCmd = new byte[9];
         MakeTxHeader(address);
         txCmd[4] = (byte)'R';
         txCmd[5] = (byte)'X';
         txCmd[6] = 0x0D;
         txCmd[7] = 0x0A;
         txCmd[8] = 0xFD;
      }

      public override bool Decode(byte[] buffer)
      {
         if ((buffer[0] == 0xFE) &&
             (buffer[1] == 0xFE) &&
             (buffer[2] == 0xE0) &&
             (buffer[3] == txCmd[2]) &&
             (buffer[buffer.Length - 1] == 0xFD))
         {
            string str = "";
            foreach (byte b in buffer)
               str += (char)b;

            // After "RF", one optional space is skipped and the next 10 characters are parsed as a
            // number, then scaled by 1e-6. Example: "RF0145500000" gives 145.5. Text that cannot
            // be parsed makes Convert throw, and the catch returns false.
            int index = str.IndexOf("RF");
            if (index > -1)
            {
               index += 2;

               if(str[index] == ' ')
                  index++;

               string val = str.Substring(index, 10);
               try
               {
                  frequency = Math.Round(Convert.ToDouble(val) * 1e-6, 6);
                  return true;
               }
               catch (Exception)
               {
                  return false;
               }
            }
         }
         return false;
      }
   }

   #endregion
   #region Set Memory
   public class SerialRXSetMemoryCommand : SerialRXCommand
   {
      public SerialRXSetMemoryCommand()
      {
      }

      public SerialRXSetMemoryCommand(UInt32 address, UInt32 bank, UInt32 channelNumber, 
                                      string chanName, double frequency, 
                                      int increment)
      {
         // Builds the ICOM payload first, then wraps it in the header and trailing 0xFD.
         char[] setRXMemCmd = MakeICOMSetMemoryCommand(address, bank, channelNumber, chanName, frequency, increment);
         
         MakeTxCmd(address, setRXMemCmd);
      }

      public static char []MakeICOMSetMemoryCommand(UInt32 address, UInt32 bank, UInt32 channelNumber, 
                                      string chanName, double frequency, 
                                      int increment)
      {
         int index = -1;
         char[] setRXMemCmd;
         
         // A positive frequency writes a 25-char entry: 2 command + 1 bank + 2 channel + 5
         // frequency + 7 fixed + 8 name. Zero or a negative frequency instead builds a 6-char
         // clear that ends in 0xFF.
         if (frequency > 0)
         {
            setRXMemCmd = new char[25];

            // 0x1A 0
            setRXMemCmd[++index] = (char)0x1A;
            setRXMemCmd[++index] = (char)0x00;

            // Write bank num (BCD) 
            setRXMemCmd[++index] = (char)BCDFunctions.bcd(bank);

            // Write channel num (BCD)
            byte[] bchan = BCDFunctions.int2bcd(channelNumber, 2);
            setRXMemCmd[++index] = (char)bchan[0];
            setRXMemCmd[++index] = (char)bchan[1];

            // Write frequency (BCD)
            byte []bfreq = BCDFunctions.freq2bcd(frequency * 1000000, 5);
            foreach(byte b in bfreq)
               setRXMemCmd[++index] = (char)b;

            // Write other stuff
            setRXMemCmd[++index] = (char)0x05;
            setRXMemCmd[++index] = (char)0x01;
            // The increment is packed as one BCD byte, so it must be between 0 and 99.
            setRXMemCmd[++index] = (char)BCDFunctions.bcd((uint)increment);
            setRXMemCmd[++index] = (char)0x00;
            setRXMemCmd[++index] = (char)0x05;
            setRXMemCmd[++index] = (char)0x00;
            setRXMemCmd[++index] = (char)0x00;

            // Write Channel name. 8 characters max.
            int nSpaces = 8;
            if (chanName != null)
            {
               int len = Math.Min(8, chanName.Length);
               nSpaces = 8 - len;
               for (int i = 0; i < len; i++)
                  setRXMemCmd[++index] = chanName[i];
            }

            // Fill in remainder with spaces.  This clears out the old name
            for (int i = 0; i < nSpaces; i++)
               setRXMemCmd[++index] = ' ';
         }
         else   // Clear channel
         {
            setRXMemCmd = new char[6];

            // 0x1A 0
            setRXMemCmd[0] = (char)0x1A;
            setRXMemCmd[1] = (char)0x00;

            // Write bank num (BCD) 
            setRXMemCmd[2] = (char)BCDFunctions.bcd(bank);

            // Write channel num (BCD)
            byte[] bchan = BCDFunctions.int2bcd(channelNumber, 2);
            setRXMemCmd[3] = (char)bchan[0];
            setRXMemCmd[4] = (char)bchan[1];

            // Write Delete command
            setRXMemCmd[5] = (char)0xFF;
         }

         return setRXMemCmd;
      }

   }

   public class SerialRXAORSetMemoryCommand : SerialRXSetMemoryCommand
   {
      protected UInt32 bankChannel;
      protected double frequency;

      public SerialRXAORSetMemoryCommand(UInt32 address, UInt32 bank, UInt32 channelNumber, 
                                                  string channelName, double frequency)
      {
         this.frequency = frequency;
         // This is the number expected back after "MX" in the reply: bank 2, channel 5 gives 205.
         bankChannel = 100u * bank + channelNumber;
         char[] setRXMemCmd = MakeAORSetMemoryCommand(bank, channelNumber, channelName, frequency);
         
         MakeTxCmd(address, setRXMemCmd);
      }

      public static char[] MakeAORSetMemoryCommand(UInt32 bank, UInt32 channelNumber, 
                                                  string channelName, double frequency)
      {
         string cmdStr;
         if (frequency > 0)
         {
            // Example: bank 2, channel 5 at 145.5 gives "MX205 RF145.5 AU0 MD0 BW3". The format
            // always keeps at least one decimal and at most six, and uses invariant culture so the
            // separator is always '.'.
            cmdStr = "MX" + (100 * bank + channelNumber).ToString("d3") + " RF" + frequency.ToString("###0.0#####", System.Globalization.CultureInfo.InvariantCulture) + " AU0 MD0 BW3";
            if ((channelName != null) && (channelName != string.Empty))
               cmdStr += " TM" + channelName;
            // A read command ("RX") follows the write, so the receiver sends back the stored entry
            // for Decode to check.
            cmdStr += "\r\nRX\r\n";
         }
         else   // Clear the channel 
         {
            //NOTE: This doesn't work.  AOR doesn't give a way to completely clear a channel.  
            //I'll assume the 0.0000 channel is unused
            cmdStr = "MX" + bank.ToString() + channelNumber.ToString("d2") + " RF0.0 AU0\r\nMR" + (100u * bank + channelNumber).ToString("d3") + " \r\n";
         }

         char[] setRXMemCmd = cmdStr.ToCharArray();
         
         return setRXMemCmd;
      }

      public override bool Decode(byte[] buffer)
      {
         // The header and address are checked, but not the closing byte. Text is collected from
         // index 4 up to the first 0x0D, so a 0x0D must be present in the buffer.
         if ((buffer[0] == 0xFE) &&
             (buffer[1] == 0xFE) &&
             (buffer[2] == 0xE0) &&
             (buffer[3] == txCmd[2]))
         {
            string rcvStr = "";
            int index = 3;
            while (buffer[++index] != 0x0D)
            {
               rcvStr += (char)buffer[index];
            }

            // NULs are removed first so that tokens split by NUL bytes still match.
            rcvStr = RemoveNulls(rcvStr);
            if (frequency > 0)
            {
               // "M X" is collapsed to "MX" by removing the character after the M.
               if (rcvStr.Contains("M X"))
               {
                  int ix = rcvStr.IndexOf("M X");
                  rcvStr = rcvStr.Remove(ix + 1, 1);
               }

               if (rcvStr.Contains("MX"))
                  return CheckBankChannel(rcvStr);
            }
            else
            {
               // For a clear, the reply counts as success when it contains "---".
               if(rcvStr.Contains("---"))
                  return true;
            }
         }
         return false;
      }

      protected virtual bool CheckBankChannel(string rcvStr)
      {
         // Parses the three digits after "MX" and compares them with bankChannel. Example: "MX205
         // RF…" matches bank 2, channel 5. Non-digit text makes Convert throw.
         int index = rcvStr.IndexOf("MX");
         string str = rcvStr.Substring(index + 2, 3);
         UInt32 rcvdBankChannel = Convert.ToUInt32(str);
         if (rcvdBankChannel == bankChannel)
            return true;

         return false;
      }

      private static string RemoveNulls(string rcvStr)
      {
         // Removes one NUL per pass until none remain.
         int ix = rcvStr.IndexOf('\0');
         while (ix >= 0)
         {
            rcvStr = rcvStr.Remove(ix, 1);
            ix = rcvStr.IndexOf('\0');
         }

         return rcvStr;
      }
   }

   public class SerialRXSR2200SetMemoryCommand : SerialRXAORSetMemoryCommand
   {
      public SerialRXSR2200SetMemoryCommand(UInt32 address, UInt32 bank, UInt32 channelNumber,
                                                  string channelName, double frequency)
         : base(address, bank, channelNumber, channelName, frequency)
      {
         // The base constructor has already built and framed the AOR text. This replaces txCmd
         // with the SR2200 text, while bankChannel keeps the base value of 100·bank + channel.
         char[] setRXMemCmd = MakeSR2200SetMemoryCommand(bank, channelNumber, channelName, frequency);

         MakeTxCmd(address, setRXMemCmd);
      }

      /// <summary>
      /// Example: bank 2, channel 5 writes "MX205 RF… \r\n" or clears with "MQ205\r\n". Both forms
      /// then end with "MA205\r\n".
      /// </summary>
      public static char[] MakeSR2200SetMemoryCommand(UInt32 bank, UInt32 channelNumber, string channelName, double frequency)
      {
         string cmdStr = string.Empty;
         if (frequency > 0)
         {
            cmdStr = "MX" + (100 * bank + channelNumber).ToString("d3") + " RF" + frequency.ToString("###0.0#####", System.Globalization.CultureInfo.InvariantCulture) + " AU0 MD0 BW3";
            if ((channelName != null) && (channelName != string.Empty))
               cmdStr += " TM" + channelName;
            cmdStr += "\r\n";
         }
         else   // Clear the channel 
            cmdStr = "MQ" + bank.ToString("0") + channelNumber.ToString("00") + "\r\n";

         cmdStr +=
            "MA" +
            bank.ToString("0") +
            channelNumber.ToString("00") +
            "\r\n";

         char[] setRXMemCmd = cmdStr.ToCharArray();

         return setRXMemCmd;
      }
   }

   public class SerialRXAOR5001DSetMemoryCommand : SerialRXAORSetMemoryCommand
   {
      public SerialRXAOR5001DSetMemoryCommand(UInt32 address, UInt32 bank, UInt32 channelNumber,
                                                  string channelName, double frequency)
         : base(address, bank, channelNumber, channelName, frequency)
      {
         // Overrides the base value with a four-digit bank and channel number: bank 2, channel 5
         // gives 2005.
         bankChannel = 1000u * bank + channelNumber;
         char[] setRXMemCmd = MakeAOR5001DSetMemoryCommand(bank, channelNumber, channelName, frequency);

         MakeTxCmd(address, setRXMemCmd);
      }

      public static char[] MakeAOR5001DSetMemoryCommand(UInt32 bank, UInt32 channelNumber,
                                                  string channelName, double frequency)
      {
         string cmdStr = string.Empty;
         if (frequency > 0)
         {
            // The frequency is sent in Hz as a 10-digit integer: 145.5 gives "0145500000".
            cmdStr = "MX" + (1000 * bank + channelNumber).ToString("0000") + " RF" +
               (frequency * 1e6).ToString("0000000000") + " AU0 MD24";
            if (channelName != string.Empty)
               cmdStr += " TM" + channelName;
            cmdStr += "\r\n";
         }
         else   // Clear the channel 
            cmdStr = "MQ" + bank.ToString("00") + channelNumber.ToString("00") + "\r\n";

         // The bank is padded to two digits: bank 2, channel 5 gives "MA0205".
         cmdStr +=
            "MA" +
            bank.ToString("00") +
            channelNumber.ToString("00") +
            "\r\n";

         char[] setRXMemCmd = cmdStr.ToCharArray();

         return setRXMemCmd;
      }

      protected override bool CheckBankChannel(string rcvStr)
      {
         // Same comparison as the base, but it reads four digits after "MX" to match the 1000·bank
         // numbering.
         int index = rcvStr.IndexOf("MX");
         string str = rcvStr.Substring(index + 2, 4);
         UInt32 rcvdBankChannel = Convert.ToUInt32(str);
         if (rcvdBankChannel == bankChannel)
            return true;

         return false;
      }
   }
   #region Get Memory
   /// <summary>
   /// Decode fills the memory fields. NotOk marks a reply with 0xFA at byte 4, and Empty marks a
   /// channel reply with 0xFF at byte 9.
   /// </summary>
   public class SerialRXGetMemoryCommand : SerialRXCommand
   {
      protected UInt32 bank, channel;
      protected double memFrequency;
      protected string memName;
      protected bool empty;
      protected bool notOk;

      public UInt32 Bank
      {
         get
         {
            return bank;
         }
      }

      public UInt32 Channel
      {
         get
         {
            return channel;
         }
      }

      public double MemFrequency
      {
         get
         {
            return memFrequency;
         }
      }

      public string MemName
      {
         get
         {
            return memName;
         }
      }

      public bool Empty
      {
         get
         {
            return empty;
         }
      }

      public bool NotOk
      {
         get
         {
            return notOk;
         }
      }

      public SerialRXGetMemoryCommand()
      { }

      public SerialRXGetMemoryCommand(UInt32 address, UInt32 bank, UInt32 channel)
      {
         // The bank and channel must be assigned before MakeTxCmd, because the override builds the
         // frame from these fields.
         this.bank = bank;
         this.channel = channel;
         this.MakeTxCmd(0x1A, address);
      }

      protected override void MakeTxCmd(UInt32 cmdNum, UInt32 address)
      {
         // Frame layout: header at 0–3, then the command, 0x01, bank BCD, two channel BCD bytes,
         // and 0xFD. The expected reply becomes 30 bytes.
         txCmd = new byte[10];
         MakeTxHeader(address);
         txCmd[4] = (byte)cmdNum;
         txCmd[5] = 0x01;
         txCmd[6] = BCDFunctions.bcd(bank);

         byte[] bcdChan = BCDFunctions.int2bcd(channel, 2);
         txCmd[7] = bcdChan[0];
         txCmd[8] = bcdChan[1];
         txCmd[9] = 0xFD;

         rcvLength = 30;
      }

      public override bool Decode(byte[] buffer)
      {
            if ((buffer[0] == 0xFE) &&
             (buffer[1] == 0xFE) &&
             (buffer[2] == 0xE0) &&
             (buffer[3] == txCmd[2]) &&
             (buffer[buffer.Length - 1] == 0xFD))
         {
            // 0xFA is treated as a completed reply, with NotOk set rather than returning false.
            if (buffer[4] == 0xFA)
            {
               notOk = true;
               return true;
            }

            // The reply must echo the command, the 0x01 sub-command, the bank and the channel. Any
            // mismatch returns false.
            if (buffer[4] != 0x1A)
               return false;

            if (buffer[5] != 0x01)
               return false;

            UInt32 rcvdBank = BCDFunctions.bcd2Int(buffer[6]);
            if (rcvdBank != bank)
               return false;

            // The channel bytes are read most significant first with no reverse: 01 23 gives 123.
            UInt32 rcvdChan = (UInt32)BCDFunctions.bcd2double(buffer, 7, 2, false);
            if (rcvdChan != channel)
               return false;

            if (buffer[9] == 0xFF)
            {
               empty = true;
               return true;
            }

            // Fields are decoded only when the reply is exactly rcvLength bytes. The frequency
            // comes from bytes 9–13 reversed, with no 1e-6 scaling, and the name from ASCII bytes
            // 21–28.
            if (buffer.Length == rcvLength)
            {
               memFrequency = BCDFunctions.bcd2double(buffer, 9, 5, true);
               memName = System.Text.Encoding.ASCII.GetString(buffer, 21, 8);
               return true;
            }
         }
         return false;
      }
   }

   public class SerialRXGetMemoryAORCommand : SerialRXGetMemoryCommand
   {
      public SerialRXGetMemoryAORCommand(UInt32 address, UInt32 bank, UInt32 channel)
         : base(address, bank, channel)
      {
         // The base constructor has built an ICOM frame. It is replaced here with AOR text, and a
         // 59-byte reply is expected.
         char[] setRXMemCmd = MakeGetAORMemoryCommand(bank, channel);
         rcvLength = 59;
         MakeTxCmd(address, setRXMemCmd);
      }

      /// <summary>
      /// Example: bank 2, channel 5 gives "MR205\r\nRX\r\n". The array is 8 chars plus the digits
      /// of the bank and channel.
      /// </summary>
      private static char[] MakeGetAORMemoryCommand(UInt32 bank, UInt32 channel)
      {
         string chanStr = channel.ToString("d2");
         string bankStr = bank.ToString();

         char[] temp = new char[8 + bankStr.Length + chanStr.Length];
         int index = -1;

         temp[++index] = 'M';
         temp[++index] = 'R';
         foreach (char ch in bankStr)
            temp[++index] = ch;
         foreach (char ch in chanStr)
            temp[++index] = ch;
         temp[++index] = (char)0x0D;
         temp[++index] = (char)0x0A;
         temp[++index] = 'R';
         temp[++index] = 'X';
         temp[++index] = (char)0x0D;
         temp[++index] = (char)0x0A;

         return temp;
      }

      public override bool Decode(byte[] buffer)
      {
         if ((buffer[0] == 0xFE) &&
             (buffer[1] == 0xFE) &&
             (buffer[2] == 0xE0) &&
             (buffer[3] == txCmd[2]))
         {
            string rcvStr = "";
            int index = 3;
            try
            {
               // A buffer with no 0x0D runs past its end; the catch turns that into false.
               while (buffer[++index] != 0x0D)
                  rcvStr += (char)buffer[index];
            }
            catch (Exception)
            {
               return false;
            }
            // "---" in the reply marks an empty channel.
            if (rcvStr.Contains("---"))
            {
               empty = true;
               return true;
            }

            UInt32 tChan, tBank;
            if (rcvStr.Contains("MX"))
            {
               GetBankAndChannel(rcvStr, out tChan, out tBank);

               // The 10 characters after "RF" are the frequency, and everything after "TM" is the
               // name. If "TM" is absent, IndexOf gives −1 and the name becomes the text from
               // index 1 onward.
               if ((tBank == bank) && (tChan == channel) && rcvStr.Contains("RF"))
               {
                  index = rcvStr.IndexOf("RF");
                  string str = rcvStr.Substring(index + 2, 10);
                  memFrequency = Convert.ToDouble(str);
                  index = rcvStr.IndexOf("TM");
                  memName = rcvStr.Substring(index + 2);
                  return true;
               }
            }
         }
         return false;
      }

      protected virtual void GetBankAndChannel(string rcvStr, out UInt32 tChan, out UInt32 tBank)
      {
         // Splits the three digits after "MX": 205 gives bank 2, channel 5.
         int index = rcvStr.IndexOf("MX");
         string str = rcvStr.Substring(index + 2, 3);
         tChan = Convert.ToUInt32(str);
         tBank = tChan / 100;
         tChan = tChan - tBank * 100;
      }
   }

   public class SerialRXGetMemorySR2200Command : SerialRXGetMemoryAORCommand
   {
      public SerialRXGetMemorySR2200Command(UInt32 address, UInt32 bank, UInt32 channel)
         : base(address, bank, channel)
      {
         // Replaces the AOR "MR" frame built by the base with an "MA" frame. Decode and the
         // 59-byte reply length are inherited.
         char[] cmd = MakeAORSR2200MemoryCommand(bank, channel);
         MakeTxCmd(address, cmd);
      }

      private static char[] MakeAORSR2200MemoryCommand(UInt32 bank, UInt32 channel)
      {
         string chanStr = channel.ToString("d2");
         string bankStr = bank.ToString("d1");

         // Example: bank 2, channel 5 gives "MA205\r\n".
         char[] temp = new char[4 + bankStr.Length + chanStr.Length];
         int index = -1;

         temp[++index] = 'M';
         temp[++index] = 'A';
         foreach (char ch in bankStr)
            temp[++index] = ch;
         foreach (char ch in chanStr)
            temp[++index] = ch;
         temp[++index] = (char)0x0D;
         temp[++index] = (char)0x0A;

         return temp;
      }
   }

   public class SerialRXGetMemoryAOR5001DCommand : SerialRXGetMemoryAORCommand
   {
      public SerialRXGetMemoryAOR5001DCommand(UInt32 address, UInt32 bank, UInt32 channel)
         : base(address, bank, channel)
      {
         char[] cmd = MakeGetAOR5001MemoryCommand(bank, channel);
         MakeTxCmd(address, cmd);
      }

      private static char[] MakeGetAOR5001MemoryCommand(UInt32 bank, UInt32 channel)
      {
         string chanStr = channel.ToString("d2");
         string bankStr = bank.ToString("d2");

         // The bank is padded to two digits: bank 2, channel 5 gives "MA0205\r\n".
         char[] temp = new char[4 + bankStr.Length + chanStr.Length];
         int index = -1;

         temp[++index] = 'M';
         temp[++index] = 'A';
         foreach (char ch in bankStr)
            temp[++index] = ch;
         foreach (char ch in chanStr)
            temp[++index] = ch;
         temp[++index] = (char)0x0D;
         temp[++index] = (char)0x0A;

         return temp;
      }

      protected override void GetBankAndChannel(string rcvStr, out UInt32 tChan, out UInt32 tBank)
      {
         // Splits four digits: 2005 gives bank 2, channel 5.
         int index = rcvStr.IndexOf("MX");
         string str = rcvStr.Substring(index + 2, 4);
         tChan = Convert.ToUInt32(str);
         tBank = tChan / 1000;
         tChan = tChan - tBank * 1000;
      }
   }

   public class SerialRXGetMPTMemoryCommand : SerialRXGetMemoryCommand
   {
      SerialMPTRXPassthroughCommand rxCommand;
      public SerialRXGetMPTMemoryCommand(UInt32 bank, UInt32 channel, Receiver.RXTYPE rxType,
                                          SerialRXAORVersionCommand.AORRXVersion version)
      {
         // The inner command is chosen by rxType and, for AOR5000, by version: AR5001 uses the
         // 5001D form and any other version uses the standard AOR form. rxType must be ICOM,
         // AOR5000 or SR2200; otherwise rxCommand stays null and reading its txCmd throws.
         if (rxType == Receiver.RXTYPE.ICOM)
         {
            SerialRXGetMemoryCommand cmd = new SerialRXGetMemoryCommand(74, bank, channel);
            rxCommand = new SerialMPTRXPassthroughCommand(cmd);
         }
         else if (rxType == Receiver.RXTYPE.AOR5000)
         {
            if (version == Galtebex.ControlPointLibrary.SerialRXAORVersionCommand.AORRXVersion.AR5001)
            {
               SerialRXGetMemoryAOR5001DCommand cmd = new SerialRXGetMemoryAOR5001DCommand(74, bank, channel);
               rxCommand = new SerialMPTRXAORPassthroughCommand(cmd);
            }
            else
            {
               SerialRXGetMemoryAORCommand cmd = new SerialRXGetMemoryAORCommand(74, bank, channel);
               rxCommand = new SerialMPTRXAORPassthroughCommand(cmd);
            }
         }
         else if (rxType == Receiver.RXTYPE.SR2200)
         {
            SerialRXGetMemorySR2200Command cmd = new SerialRXGetMemorySR2200Command(74, bank, channel);
            rxCommand = new SerialMPTRXAORPassthroughCommand(cmd);
         }
         this.txCmd = rxCommand.txCmd;
      }
      
      public override bool Decode(byte[] buffer)
      {
         // After the passthrough accepts a reply, every result is copied from the wrapped command.
         // The cast assumes RxCommand is that get-memory command.
         if (rxCommand.Decode(buffer))
         {
            SerialRXGetMemoryCommand rxPCommand = (SerialRXGetMemoryCommand)rxCommand.RxCommand;
            bank = rxPCommand.Bank;
            channel = rxPCommand.Channel;
            memFrequency = rxPCommand.MemFrequency;
            memName = rxPCommand.MemName;
            empty = rxPCommand.Empty;
            notOk = rxPCommand.NotOk;
            return true;
         }
         return false;
      }
   }

   public class SerialRXSetMPTMemoryCommand : SerialRXSetMemoryCommand
   {
      SerialMPTRXPassthroughCommand passthroughCmd;

      public SerialRXSetMPTMemoryCommand(UInt32 bank, UInt32 channelNumber, string chanName, 
                                          double frequency, int increment, Receiver.RXTYPE rxType,
                                          SerialRXAORVersionCommand.AORRXVersion version)
      {
         // For AOR5000, AR5000 gets the standard AOR form and any other version gets the 5001D
         // form. As with the get command, only ICOM, AOR5000 and SR2200 set passthroughCmd.
         if (rxType == Receiver.RXTYPE.ICOM)
         {
            SerialRXSetMemoryCommand cmd = new SerialRXSetMemoryCommand(74, bank, channelNumber, chanName, frequency, increment);
            passthroughCmd = new SerialMPTRXPassthroughCommand(cmd);
         }
         else if (rxType == Receiver.RXTYPE.AOR5000)
         {
            if (version == Galtebex.ControlPointLibrary.SerialRXAORVersionCommand.AORRXVersion.AR5000)
            {
               SerialRXAORSetMemoryCommand cmd = new SerialRXAORSetMemoryCommand(74, bank, channelNumber, chanName, frequency);
               passthroughCmd = new SerialMPTRXAORPassthroughCommand(cmd);
            }
            else
            {
               SerialRXAOR5001DSetMemoryCommand cmd = new SerialRXAOR5001DSetMemoryCommand(74, bank, channelNumber, chanName, frequency);
               passthroughCmd = new SerialMPTRXAORPassthroughCommand(cmd);
               
            }
         }
         else if (rxType == Receiver.RXTYPE.SR2200)
         {
            SerialRXSR2200SetMemoryCommand cmd = new SerialRXSR2200SetMemoryCommand(74, bank, channelNumber, chanName, frequency);
            passthroughCmd = new SerialMPTRXAORPassthroughCommand(cmd);
         }

         this.txCmd = passthroughCmd.txCmd;
      }

      public override bool Decode(byte[] buffer)
      {
         // The acknowledgement is decided entirely by the passthrough command's Decode.
         return this.passthroughCmd.Decode(buffer);
      }
   }
   #endregion
   #endregion
   #endregion
}
