/*
 * Converts between numbers and packed BCD, where each byte holds two decimal digits with the high
 * digit in the upper nibble. Byte arrays are most significant first, except the output of freq2bcd
 * and input read with reverse set.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
   internal static class BCDFunctions
   {
      /// <summary>
      /// Copies nBytes from startIndex so the caller's buffer is left unchanged. Reverse handles
      /// data stored least significant first: 34 12 reversed reads as 1234.
      /// </summary>
      public static double bcd2double(byte[] bcd, int startIndex, int nBytes, bool reverse)
      {
         byte[] temp = new byte[nBytes];

         Array.Copy(bcd, startIndex, temp, 0, nBytes);
         if (reverse)
            Array.Reverse(temp);
         return bcd2double(temp);
      }
      public static double bcd2double(byte []bcd)
      {
         double val = 0;
         // The first byte is weighted 10^(2·(n−1)) and each later byte two powers lower. Example:
         // 12 34 gives 12·100 + 34 = 1234.
         double pow = 2*(bcd.Length - 1);

         foreach (byte b in bcd)
         {
            val += BCDFunctions.bcd2Int(b) * Math.Pow(10, pow);
            pow -= 2.0;
         }
         return val;
      }

      public static UInt32 bcd2Int(byte ch)
      {
         UInt32 right = ch & 0xFu;
         UInt32 left = (UInt32)(ch >> 4);

         return ((left * 10) + right);
      }
      /// <summary>
      /// Packs a value from 0 to 99 into one byte: 45 becomes 4·16 + 5 = 0x45.
      /// </summary>
      public static byte bcd(UInt32 i)
      {
         UInt32 right, left;

         left = i / 10;
         right = i - left * 10;

         return (byte)((left * 16) + right);
      }

      public static byte[] int2bcd(UInt32 i)
      {
         return double2bcd((double)i);
      }
      public static byte[] int2bcd(UInt32 i, int nBytes)
      {
         return double2bcd((double)i, nBytes);
      }
      /// <summary>
      /// Sizes the array from log10: 12345 has a log of about 4.09, which gives 3 bytes. Zero takes
      /// one byte. A value below zero gives a log of NaN, so the byte count is not usable.
      /// </summary>
      public static byte[] double2bcd(double d)
      {
         double upper = (d == 0) ? 0 : Math.Log10(d);
         int nBytes = ((int)(upper / 2.0) + 1);

         return double2bcd(d, nBytes);
      }
      public static byte[] double2bcd(double d, int nBytes)
      {
         byte[] bcd = new byte[nBytes];
         double pow = ((nBytes - 1) * 2);
         UInt32 q;
         double val = d;

         // Fills index 0 first with the highest digit pair, then subtracts each quotient before
         // taking the next lower pair. Example: 123 in two bytes gives 01 23.
         for (int i = nBytes - 1; i >= 0; i--)
         {
            double div = Math.Pow(10, pow);
            q = (UInt32)(val / div);
            bcd[nBytes - i - 1] = BCDFunctions.bcd(q);
            val -= q * div;
            pow -= 2.0;
         }
         return bcd;
      }

      public static byte[] freq2bcd(double d, int nBytes)
      {
         byte[] bcd = new byte[nBytes];
         double pow = ((nBytes - 1) * 2);
         UInt32 q;
         double val = d;

         // Uses the same division as double2bcd, but index nBytes−i−1 puts the highest pair last.
         // Example: 145500000 in five bytes gives 00 00 50 45 01.
         for (int i = 0; i < nBytes; i++)
         {
            double div = Math.Pow(10, pow);
            q = (UInt32)(val / div);
            bcd[nBytes - i - 1] = BCDFunctions.bcd(q);
            val -= q * div;
            pow -= 2.0;
         }
         return bcd;
      }
   }
}
