/*
 * Holds the state kept for one direction-finding unit and the numbers used to command it, plus
 * helpers that move unsigned integers into and out of byte arrays. DirectionFinder is a settings
 * record: both constructors load the same defaults (continuous mode, AVG2, SWP1200, VHF antenna,
 * attenuator and dimming off) and differ only in the address. DFCommands derives most command
 * numbers from the public constants, so changing a constant shifts the enum members that follow
 * it. COMConversions writes and reads values least significant byte first. The ref overloads
 * advance the caller's index past the bytes they touch; the others leave it alone.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public class DirectionFinder
    {
        /// <summary>
        /// These members carry no explicit values, so AVG1..AVG20 are 0..4. SweepRate below is
        /// numbered the same way.
        /// </summary>
        public enum Averages
        {
            AVG1,
            AVG2,
            AVG5,
            AVG10,
            AVG20
        }

        public enum SweepRate
        {
            SWP0,
            SWP300,
            SWP600,
            SWP1200,
            SWP2400
        }

        public enum Mode
        {
            CONT, //00
            PULSE, //01
            SYNC, //02
         }

        public enum ANTSW
        {
            VHF, //00
            UHF1, //01
            UHF2, //02
        }

        public enum DFTYPE
        {
            DDF6001,
            MPT,
        }

        const double UHF1SwitchFrequency  = 250.0; 
        const double UHF2SwitchFrequency  = 800.0;
        
        /// <summary>
        /// Command numbers sent to the unit. DFCommands reuses them, so they also fix the values of
        /// the enum members that follow.
        /// </summary>
        public const uint GET_DF_PARAMETERS = 0x3af;
        public const uint ID_HARDWARE_CMD = 0x3d6;
        public const uint ID_SOFTWARE_CMD = 0x3d7;
        public const uint GET_PANEL_SETTINGS = 0x3e5;
        public const uint DF_AUTO_OUT_ON = 0x3d4;
        public const uint DF_AUTO_OUT_OFF = 0x3d5;
        public const uint DF_SET_DEFAULT = 0x3e6;
        public const uint DF_RESET_PROCESSOR = 0x3e7;
        /// <summary>
        /// AVG_BASE (1) and SWP_BASE (6) each leave room for five values, 1..5 and 6..10. NORMAL
        /// then starts at SWP_BASE + 5 = 11.
        /// </summary>
        public const uint AVG_BASE = 0x01;
        public const uint SWP_BASE = 0x06;

        /// <summary>
        /// DF unit command numbers. Those the constants above give keep their values; the others
        /// follow on from them. A calibration bearing b goes out as 33 + b (b up to 206), else as
        /// 49 + b, and a receiver type as its Receiver.RXTYPE value. ADDR1 + n gives a DF address
        /// n; BADADDR is the address a DF answers to after DEFAULT until it is given one.
        /// SINGLEDFREQ (16, which LocalUDPSite sends once a DF answers) is acknowledged and the
        /// bearing follows as the DF's own output does; SINGLEDFREQP is answered with the bearing.
        /// </summary>
        public enum DFCommands : uint
        {
            AVERAGE1 = AVG_BASE,
            SWPRATE0 = SWP_BASE,
            NORMAL = SWP_BASE + 5,
            /// <summary>
            /// Members without a value count up from NORMAL (11): PULSE 12, SYNC 13, TESTON 14,
            /// TESTOFF 15, SINGLEDFREQ 16, SINGLEDFREQP 17, and so on to HIBAND at 26.
            /// </summary>
            PULSE,
            SYNC,
            TESTON,
            TESTOFF,
            SINGLEDFREQ,
            SINGLEDFREQP,
            DIMON,
            DIMOFF,
            ATTON,
            ATTOFF,
            S0,
            S9,
            LWBAND,
            MDBAND,
            HIBAND,
            REQPARAM = GET_DF_PARAMETERS,
            /// <summary>
            /// ADDR1 takes REQPARAM + 1, which is 0x3b0, so address 3 comes out as 0x3b3.
            /// </summary>
            ADDR1,
            ENABLE = DF_AUTO_OUT_ON,
            DISABLE = DF_AUTO_OUT_OFF,
            AZRANGE = GET_PANEL_SETTINGS,
            DEFAULT = DF_SET_DEFAULT,
            RESET = DF_RESET_PROCESSOR,
            /// <summary>
            /// BADADDR is the only member with the value 0.
            /// </summary>
            BADADDR = 0,
        }

        public struct DFSettings
        {
            public Averages averages;
            public SweepRate sweepRate;
            public Mode mode;
            public bool selfTest;
            public bool dimDisplay;
            public int calBearingValue;
            public bool attenuatorOn;
        }

        public DFSettings dfSettings;
        public string sWVers;
        public string hWVers;
        public uint dfAddress;
        public ANTSW antennaSwitch;

        public DFTYPE dfType;

        public DirectionFinder()
        {
            // This constructor leaves dfType at its default, DDF6001 (the first member), so both
            // constructors end with the same type.
            dfAddress = 1;
            dfSettings.attenuatorOn = false;
            dfSettings.calBearingValue = 0;
            dfSettings.dimDisplay = false;
            dfSettings.mode = Mode.CONT;
            dfSettings.averages = Averages.AVG2;
            dfSettings.sweepRate = SweepRate.SWP1200;

            antennaSwitch = ANTSW.VHF;

        }

        public DirectionFinder(uint addr)
        {
            dfAddress = addr;
            dfSettings.attenuatorOn = false;
            dfSettings.calBearingValue = 0;
            dfSettings.dimDisplay = false;
            dfSettings.mode = Mode.CONT;
            dfSettings.averages = Averages.AVG2;
            dfSettings.sweepRate = SweepRate.SWP1200;

            antennaSwitch = ANTSW.VHF;

            dfType = DFTYPE.DDF6001;
          
        }

    }

    public static class COMConversions
    {
        public static void UInt32ToByteArray(UInt32 i, byte[] bArray, ref int index)
        {
            // Writes the least significant byte first: 0x12345678 at index 0 gives 78 56 34 12 and
            // leaves index at 4. If fewer than four bytes remain, the write throws partway
            // through, with the earlier bytes written and index unchanged.
            bArray[index] = (byte)( i & 0xff);
            bArray[index +1] = (byte)( (i >> 8) & 0xff);
            bArray[index +2] = (byte)( (i >> 16) & 0xff);
            bArray[index +3] = (byte)( (i >> 24) & 0xff);
            index += 4;
        }

        public static UInt32 ByteArrayToUINT32(byte[] bArray, ref int startIndex)
        {
            int index = startIndex;
            // The index is advanced before the read. If the array is too short, the exception
            // arrives with the caller's index already moved on by 4.
            startIndex += 4;
            // Each byte is shifted as an int and cast to UInt32, so a top byte of 0x80 or more
            // still yields the right unsigned value. The bytes 01 00 00 80 read as 0x80000001.
            return (UInt32)((UInt32)(bArray[index+3] << 24) + (UInt32)(bArray[index+2] << 16) + (UInt32)(bArray[index+1]<<8) + (UInt32)bArray[index]);
        }

        public static UInt32 ByteArrayToUINT32(byte[] bArray, int startIndex)
        {
            int index = startIndex;
            return (UInt32)((UInt32)(bArray[index + 3] << 24) + (UInt32)(bArray[index + 2] << 16) + (UInt32)(bArray[index + 1] << 8) + (UInt32)bArray[index]);
        }
        public static void UInt16ToByteArray(UInt16 i, byte[] bArray, ref int index)
        {
            bArray[index] = (byte)(i & 0xff);
            bArray[index + 1] = (byte)((i >> 8) & 0xff);
            index += 2;
        }

        public static UInt16 ByteArrayToUINT16(byte[] bArray, ref int startIndex)
        {
            // Uses the same little-endian order on two bytes: 34 12 reads as 0x1234. The ref index
            // moves on by 2 only after both bytes are read.
            UInt16 index = (UInt16)bArray[startIndex];
            UInt16 index2 = (UInt16)(bArray[startIndex + 1] << 8);
            startIndex += 2;
            return (UInt16)(index + index2);
        }

        public static UInt16 ByteArrayToUINT16(byte[] bArray, int startIndex)
        {
            UInt16 index = (UInt16)bArray[startIndex];
            UInt16 index2 = (UInt16)(bArray[startIndex + 1] << 8);
            return (UInt16)(index + index2);
        }
    }
}
