/*
 * Builds and parses framed serial messages. A frame is STX 0x02, a 16-bit little-endian length, a
 * 16-bit little-endian command, optional payload bytes, a 16-bit little-endian CRC, and ETX 0x03.
 * The length counts the two command bytes plus the payload. The CRC starts at index 1, so it skips
 * STX and covers the length, command and payload. DecodeData reverses this and returns the command
 * and payload bytes, or null when the frame cannot be found or does not check.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public static class MPTEncoderDecoder
    {
        /// <summary>
        /// With no payload the length field is 2 and the frame is 8 bytes long.
        /// </summary>
        public static byte[] EncodeData(UInt16 cmd)
        {
            byte[] cmdData = new byte[8];
            cmdData[0] = 0x02;
            cmdData[1] = 0x02;
            cmdData[2] = 0x00;
            cmdData[3] = (byte)(cmd & 0xFF);
            cmdData[4] = (byte)((cmd >> 8) & 0xFF);

            uint crcData = CRC.CRCCalculator.CalcCRC(cmdData, 1, 4);

            cmdData[5] = (byte)(crcData & 0x00FF);
            cmdData[6] = (byte)((crcData >> 8) & 0x00FF);
            cmdData[7] = 0x03;

            return cmdData;
        }

        public static byte[] EncodeData(UInt16 cmd, byte[] data)
        {
            byte[] cmdData = new byte[data.Length + 8];
            cmdData[0] = 0x02;
            // A 3-byte payload gives length 5 and an 11-byte frame. Command bytes go at indexes 3
            // and 4, the payload at 5 to 7, the CRC at 8 and 9, and ETX at 10.
            cmdData[1] = (byte)((data.Length + 2) & 0xFF);
            cmdData[2] = (byte)(((data.Length + 2)>> 8) & 0xFF);
            cmdData[3] = (byte)(cmd & 0xFF);
            cmdData[4] = (byte)((cmd >> 8) & 0xFF);
            System.Array.Copy(data, 0, cmdData, 5, data.Length);

            uint crcData = CRC.CRCCalculator.CalcCRC(cmdData, 1, (uint) (data.Length + 4));

            cmdData[cmdData.Length - 3] = (byte)(crcData & 0x00FF);
            cmdData[cmdData.Length - 2] = (byte)((crcData >> 8) & 0x00FF);
            cmdData[cmdData.Length - 1] = 0x03;

            return cmdData;
        }

        /// <summary>
        /// Each char keeps only its low 8 bits, so characters above 0xFF lose their high byte.
        /// </summary>
        public static byte[] EncodeData(UInt16 cmd, char[] data)
        {
            byte[] cmdData = new byte[data.Length];
            for (int i = 0; i < data.Length; ++i)
                cmdData[i] = (byte)data[i];
            return EncodeData(cmd, cmdData);
        }

        /// <summary>
        /// Single-byte form: the length field is 3 and the frame is 9 bytes long.
        /// </summary>
        public static byte[] EncodeData(UInt16 cmd, byte data)
        {
            byte[] cmdData = new byte[9];
            cmdData[0] = 0x02;
            cmdData[1] = 0x03;
            cmdData[2] = 0x00;
            cmdData[3] = (byte) (cmd & 0xFF);
            cmdData[4] = (byte)((cmd >> 8) & 0xFF);
            cmdData[5] = data;
            uint crcData = CRC.CRCCalculator.CalcCRC(cmdData, 1, 5);

            cmdData[cmdData.Length -3] = (byte)(crcData & 0x00FF);
            cmdData[cmdData.Length -2] = (byte)((crcData >> 8) & 0x00FF);
            cmdData[cmdData.Length -1] = 0x03;
            return cmdData;
        }

        /// <summary>
        /// Skips any bytes before the first 0x02. If no STX is found, or fewer than three bytes
        /// follow it, the block below is skipped and null is returned.
        /// </summary>
        public static byte[] DecodeData(byte[] data)
        {
            int iterator = -1;
            int dataLength;
            byte[] dataArray = null;

            do
            {
                iterator++;
            } while (iterator < data.Length && data[iterator] != 0x02) ;

            if (iterator + 2 < data.Length)
            {
                dataLength = data[++iterator];
                dataLength |= (data[++iterator] << 8);
                // The command, payload, two CRC bytes and ETX must all fall inside the buffer. In
                // an 8-byte no-payload frame iterator is 2 and dataLength is 2, so 2+2+3 = 7 < 8
                // passes.
                if (data.Length < 5 || iterator + dataLength + 3 >= data.Length)
                    return null;
                // The copy starts after the length field, so the returned array begins with the
                // command bytes.
                dataArray = new byte[dataLength];

                System.Array.Copy(data, iterator + 1, dataArray, 0, dataLength);

                byte[] crcBytes = new byte[dataLength + 2];
                uint crc = CRC.CRCCalculator.CalcCRC(data, 1, (uint)(data.Length - 5));

                // Rebuilds the length field in front of the returned bytes so the CRC covers the
                // same span the encoder covered.
                crcBytes[0] = (byte)(dataLength & 0xFF);
                crcBytes[1] = (byte)((dataLength >> 8) & 0xFF);
                System.Array.Copy(dataArray, 0, crcBytes, 2, dataArray.Length);
                crc = CRC.CRCCalculator.CalcCRC(crcBytes, 0, (uint) (crcBytes.Length-1));

                // Moves iterator to the first CRC byte, just after the last payload byte.
                iterator = iterator + dataLength + 1;
                // A bad CRC or missing ETX causes null.
                if (((crc & 0xFF) != data[iterator]) || (((crc >> 8) & 0xFF) != data[iterator + 1]) ||
                    ((data[iterator + 2]) != 0x03))
                {
                    return null;
                }
            }

            return dataArray;
        }
    }
}
