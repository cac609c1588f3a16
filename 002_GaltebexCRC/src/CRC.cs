using System;

namespace Galtebex.CRC
{
    /// <summary>Static container for CRC state and some convenience functions for CRC calculations.</summary>
    /// <remarks>Designed for convenient and flexible use.  First call InitializeCRC()
    /// with appropriate parameters.  CalcCRC() has several overloads for calculating
    /// CRC over arrays in different ways.</remarks>
    /// <example> 
    /// <code>
    /// CRCCalculator.InitialzeCRC();
    /// uint crc = CRCCalculator.CalcCRC(byteArray, startIndex, endIndex);  // CRC for specific portion of buffer
    /// </code>
    /// or
    /// <code>
    /// byte leadingByte = 0xFE;
    /// uint crc = CRCCalculator.CalcCRC(leadingByte,byteArray);  // CRC value for data perceded by a leading byte value.
    /// </code>
    /// </example>
    public static class CRCCalculator
    {
        /// <summary>
        /// This is shared by every CalcCRC overload and built lazily on first use. Calling
        /// InitialzeCRC again replaces it with the same default set.
        /// </summary>
        private static CrcCalc crcCalc ; // null reference default value       

        /// <summary>Initializes the CRC to use the default parameter set.</summary>
        /// <remarks>Assigns static object to the reflected 16 bit version.</remarks>
        public static void InitialzeCRC()
        {
            // assign to the reflected 16 bit version
            crcCalc = new CrcCalc(0x8005, 0L, 0L, 1, 16);
        }

        /// <summary>Calculate the CRC for a data array over a specific array index range.</summary> 
        /// <remarks>Since a new CRC value is calculated in each call, the CRC value will only reflect
        /// calculations for the discrete program call.  That is, there is no state maintained in the calculation
        /// of the CRC between calls to CalcCRC.</remarks>
        public static uint CalcCRC(byte[] data, uint startIndex, uint endIndex)
        {
            if (crcCalc == null) // require setting correct values for properties 
                InitialzeCRC();

            // Each call gets its own Crc seeded from Init(), so no running value carries over
            // between calls. The table in crcCalc is only read.
            Crc md = new Crc(crcCalc);     // create a local instance of the same object
            // The range is inclusive of endIndex, so it covers endIndex - startIndex + 1 bytes.
            // endIndex must be below data.Length or the indexer throws. If startIndex exceeds
            // endIndex, no bytes are added and the initial value is returned.
            for (uint sByte = startIndex; sByte <= endIndex; sByte++)
            {         // calculate CRC for buffer size
                md.Add(data[sByte]);
            }

            // The result fits in uint because Add masks it to at most 32 bits.
            uint calculatedCRC = (uint)md.crcGet();   // note that the original CRC must have been set before returning the CRC
            return calculatedCRC;

        }
        /// <summary>Calculate the CRC for a data array over the entire length of the data array.</summary>
        /// <remarks> 
        /// Since a new CRC value is calculated in each call, the CRC value will only reflect calculations
        /// for the discrete program call. That is, there is no state maintained in the calculation of the CRC
        /// between calls to CalcCRC.
        /// </remarks>
        public static uint CalcCRC(byte[] data)
        {
            if (crcCalc == null) // require setting correct values for properties 
                InitialzeCRC();

            Crc md = new Crc(crcCalc);  // create a local instance of the same object

            // foreach byte sum it
            foreach (byte bData in data)
            {
                md.Add(bData);
            }

            uint calculatedCRC = (uint)md.crcGet();   // note that the original CRC must have been set before returning the CRC
            return calculatedCRC;

        }
        /// <summary>Calculate the CRC for an array, but first include a leading byte in the CRC calculation.</summary>
        /// <remarks>
        /// Calculate the CRC for a data array over the entire length of the data array. This method is
        /// useful for calculating the CRC where the CRC calculation must be performed on an array perceded by a
        /// single byte. A typical example of this would be to include the frame length and header in front of a
        /// serial communications protocol message. Using this method obviates the need to build an extra buffer.
        /// As with other overloads to the CalcCRC method, a new
        /// CRC value is calculated in each call, the CRC value will only reflect calculations for the discrete
        /// program call. That is, there is no state maintained in the calculation of the CRC between calls
        /// to CalcCRC.
        /// </remarks>
        public static uint CalcCRC(byte bLeading, byte[] data)
        {
            if (crcCalc == null) // require setting correct values for properties 
                InitialzeCRC();

            Crc md = new Crc(crcCalc);
            // The leading byte must be added before the array, because the CRC depends on byte
            // order. The result is the same as a CRC over a buffer that starts with bLeading.
            md.Add(bLeading);
            // foreach byte
            foreach (byte bData in data)
            {
                md.Add(bData);
            }

            uint calculatedCRC = (uint)md.crcGet();   // note that the original CRC must have been set before returning the CRC
            return calculatedCRC;
        }

    }

    /// <summary> Class <c>Crc</c> calculates the BUFFER cyclical redundancy code. </summary>
    /// <remarks> Holds the running CRC value for a <c>CrcCalc</c> parameter set. </remarks>
    public class Crc
    {
        private ulong crc; // holds the current calculated value of the CRC
        private CrcCalc crccalc;

        /// <summary>Gets the calculated cyclical redundancy code.</summary>
        public ulong crcGet()
        {
            return crc;
        }

        /// <summary>Adds an individual byte to the ongoing CRC calculation.</summary>
        /// <param name="sCrc">The byte value to add in the calcualtion.</param>
        public void Add(byte sCrc)
        {
            crc = crccalc.Add(crc, sCrc);
        }

        /// <summary>Initializes cyclical redundancy code to the beginning value.</summary>
        public void NewCrc()
        {
            crc = crccalc.Init();
        }

        /// <summary>Constructs a Crc with a CrcCalc instance.</summary>
        public Crc(CrcCalc crccalcNew)
        {
            crccalc = crccalcNew;
            // The running value starts from the parameter set's initial value, including its xor.
            // Calling NewCrc later restarts the calculation.
            NewCrc();
        }
    }

    /// <summary>Table driven CRC calculator, ported from a Delphi CRC unit.</summary>
    public class CrcCalc
    {
        /// <summary>Predefined CRC sums</summary>
        public enum Crst
        {
            /// <summary>CRC-16.</summary>
            Crc16,
            /// <summary>CRC-32.</summary>
            Crc32,
            /// <summary>CRC-32 (JAM).</summary>
            JamCrc,
            /// <summary>Extended Usenet Transfer Protocol CRC (XMODEM-CRC).</summary>
            XModemCrc,
            /// <summary>Zmodem version of CRC-16.</summary>
            ZModemCrc16,
            /// <summary>Zmodem version of CRC-32.</summary>
            ZModemCrc32
        }

        private ulong[] acrpt; // Private 256 member array of Ulong type

        // These are the private properties set on instantiation of the class
        // and required to be set or there is no CRC generated
        private ulong crp; // divider. Computation result is remainder!
        private ulong crgi; // Initial state of syndrome
        private ulong crxo; // xored with the CRC before and after each step
        private byte fcrr;  // If set, it selects the reflected version of the CRC
        private byte crwd; // num bits in CRC result

        /// <summary>Reverses the order of the lowest w bits of the input.</summary>
        /// <remarks>
        /// Sets the result bit-by-bit using a bit mask with the mirrored bit offset.
        /// </remarks>
        private static ulong Reflect(ulong toref, byte w)
        {
            ulong refc = 0x00; // reflected input value
            // Bits 0..w-1 map to w-1..0. For example, w 8 turns 0x01 into 0x80. Input bits at or
            // above w are ignored.
            for (int cnt = 1; cnt < w + 1; cnt++)
            {
                if ((toref & 1) != 0)
                    refc |= (1UL << (byte)(w - cnt)); // set bit in refc, 1 shifted by (w - i) offset
                toref >>= 1;
            }

            return refc;

        }

        /// <summary>Calculates cyclic redundancy code.</summary> 
        /// <remarks>
        ///  Calculates the CRC after including the given byte, starting from the given CRC value,
        ///  using the lookup table "acrpt".
        /// </remarks> 
        /// <param name="crc">Current value of the CRC</param>
        /// <param name="sCrc">Byte to be included in the CRC</param> 
        /// <returns>CRC value corresponding to the inclusion of sCrc in the CRC.</returns>
        public ulong Add(ulong crc, byte sCrc)
        {
            // crxo is applied on entry and again on exit, so the stored running value always
            // carries the xor. Init() returns a value that already includes it.
            crc ^= crxo;
            if (fcrr != 0)
            {
                // In the reflected form the low byte of the running CRC meets the incoming byte
                // and the register shifts right. The table was built reflected to match.
                crc = (crc >> 8) ^ acrpt[(crc & 0xFF) ^ sCrc];
            }
            else
            {
                // In the non-reflected form the top byte of the crwd-bit register meets the
                // incoming byte. For crwd 16 that is (crc >> 8) & 0xFF.
                crc = (crc << 8) ^ acrpt[((crc >> (byte)(crwd - 8)) & 0xFF) ^ sCrc];
            }
            // The mask keeps only the low crwd bits, so crwd must be between 8 and 32. For crwd 16
            // it is 0xFFFFFFFF >> 16 = 0xFFFF. The non-reflected branch shifts left and can carry
            // bits above the CRC width, and this mask drops them.
            return (crc ^ crxo) & (0xFFFFFFFFu >> (32 - crwd)); // $FFFFFFFF
        }


        /// <summary>Initializes the CRC.</summary>
        public ulong Init()
        {
            // A reflected CRC stores its register mirrored, so the initial value is mirrored over
            // crwd bits before crxo is applied.
            if (fcrr == 0)
                return crgi ^ crxo;
            else
                return Reflect(crgi, crwd) ^ crxo;
        }

        /// <summary>Constructs a CRC calculator with a preset CRC.</summary>
        /// <param name="crst"> The predefined CRC parameter set to use for the CalcCRC instance</param>
        /// <remarks> An initial value is set for the CRC calculator.</remarks>
        public CrcCalc(Crst crst)
        {
            acrpt = new ulong[256];
            // Unlisted enum values leave every parameter at zero, including crwd. The shift by
            // crwd - 8 in Add then goes out of range for such an instance.
            switch (crst)
            {
                case Crst.Crc16:
                    InitCalc(0x1021, 0xFFFF, 0x0000, 0, 16);
                    break;
                case Crst.Crc32:
                    InitCalc(0x4C11DB7, 0xFFFFFFFF, 0xFFFFFFFF, 1, 32);
                    break;
                case Crst.JamCrc:
                    InitCalc(0x4C11DB7, 0xFFFFFFFF, 0x00000000, 1, 32);
                    break;
                case Crst.XModemCrc:
                    InitCalc(0x1021, 0x0000, 0x0000, 0, 16);
                    break;
                case Crst.ZModemCrc16:
                    InitCalc(0x1021, 0x0000, 0x0000, 0, 16);
                    break;
                case Crst.ZModemCrc32:
                    InitCalc(0x4C11DB7, 0xFFFFFFFF, 0xFFFFFFFF, 1, 32);
                    break;
            }
        }

        /// <summary>Constructs CRC calculator with specific CRC params.</summary> 
        /// <param name="crpNew"> Polynomial coefficients to use in calc of CRC. </param>
        /// <param name="crgiNew"> Initial value for CRC. </param>
        /// <param name="crxoNew"> Value xored with the crc before and after each step. </param>
        /// <param name="fcrrNew"> Non-zero selects the reflected version of the CRC. </param>
        /// <param name="crwdNew" >Word width of CRC -- usually set to 32 for Ethernet, SONET...</param>
        public CrcCalc(ulong crpNew, ulong crgiNew, ulong crxoNew, byte fcrrNew, byte crwdNew)
        {
            // The table must be allocated before InitCalc, which fills all 256 entries.
            acrpt = new ulong[256];
            InitCalc(crpNew, crgiNew, crxoNew, fcrrNew, crwdNew);
        }

        /// <summary>Method to initialized CRC calculator parameters.</summary> 
        /// <remarks>
        ///  Stores the parameters and builds the lookup table.  
        /// </remarks> 
        private void InitCalc(ulong crpNew, ulong crgiNew, ulong crxoNew, byte fcrrNew, byte crwdNew)
        {

            crp = crpNew;
            crgi = crgiNew;
            crxo = crxoNew;
            fcrr = fcrrNew;
            crwd = crwdNew;
            // i is a ulong, so i <= 0xFF ends after 256 entries and fills acrpt exactly.
            for (ulong i = 0x00; i <= 0xFF; i++)   // note hex 0xff is value 255
            {
                // The table index is placed in the top byte of a crwd-bit word. For reflected sets
                // it is bit-mirrored first so the table serves the right-shifting branch of Add.
                acrpt[i] = ((fcrr != 0 ? Reflect(i, 8) : i) << (byte)(crwd - 8));
                for (ulong j = 0x00; j < 8; j++)
                {
                    // This is eight rounds of polynomial division. Whenever the top bit (bit crwd
                    // - 1) is set, the polynomial is xored in after the shift.
                    acrpt[i] = (acrpt[i] << 1) ^ (((acrpt[i] & (1UL << (byte)(crwd - 1))) != 0) ? crp : 0x00);
                }
                if (fcrr != 0)
                {
                    // The remainder is mirrored back over the full width, so lookups in the
                    // reflected Add line up bit for bit.
                    acrpt[i] = Reflect(acrpt[i], crwd);
                }
            }
        }

    }// end CrcCalc Class

} // end BUFFER CRC namespace
