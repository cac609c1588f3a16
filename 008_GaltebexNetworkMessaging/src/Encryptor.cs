/*
 * Encrypts and decrypts byte arrays and strings with AES (through Rijndael) or DES, using
 * process-wide static state. Setting EncryptionKey picks the algorithm from the key's length and
 * stores the key bytes. GetEncryptor and GetDecryptor read those bytes to build a transform, which
 * Encrypt and Decrypt then run through a CryptoStream over a MemoryStream. A separate fixed
 * internal AES key serves EncryptInternalString and DecryptInternalString, which exchange
 * ciphertext as comma-separated decimal byte text. The DES path expands a 7-byte key to 8 bytes
 * with odd parity bits, and RecoverDESKEY reverses that expansion.
 */
using System;
using System.Text;
using System.IO;

using System.Security.Cryptography;

namespace Galtebex.NetworkMessaging
{
    public class Encryptor
    {
        /// <summary>
        /// Chosen only by the length of the value given to EncryptionKey; NONE means GetEncryptor
        /// and GetDecryptor return null.
        /// </summary>
        public enum EncryptionType
        {
            NONE = 0,
            AES,
            DES
        };

        /// <summary>
        /// Holds the string last accepted by the EncryptionKey setter, or "" after a rejected
        /// length.
        /// </summary>
        protected static string encryptionKey;
        /// <summary>
        /// Key bytes loaded into the AES or DES transform: 16 ASCII bytes for AES, or 8 bytes with
        /// parity added for DES.
        /// </summary>
        protected static byte[] encryptionKeyBytes;
        /// <summary>
        /// Sixteen bytes to match Rijndael's default 128-bit block; every AES transform here uses
        /// it, internal or keyed.
        /// </summary>
        private static byte[] AESiv = new byte[] { 0x17, 0x4E, 0x02, 0xE6, 0x9F, 0x3D, 0x54, 0x0B, 0x5E, 0x45, 0x98, 0x31, 0x52, 0x59, 0x09, 0x79 };
        /// <summary>
        /// Eight bytes to match the DES block size.
        /// </summary>
        private static byte[] DESiv = new byte[] { 0x17, 0x4E, 0x02, 0xE6, 0x9F, 0x3D, 0x54, 0x0B };

        protected static string password;

        /// <summary>
        /// Starts at NONE, so nothing is encrypted until EncryptionKey is set to a valid length.
        /// </summary>
        private static EncryptionType encryptType = EncryptionType.NONE;

        /// <summary>
        /// Its 16 ASCII characters give the 16-byte Rijndael key used by the internal string
        /// methods, independent of EncryptionKey.
        /// </summary>
        private static string internalEncryptKey = "ReplaceWithKey16";

        public static string EncryptionKey
        {
            get
            {
                return encryptionKey;
            }

            // Key length alone selects the algorithm: a 16-character key gives AES, a 7-character
            // key gives DES, and any other length turns encryption off. A null value throws when
            // its Length is read.
            set
            {
                encryptionKey = value;
                if(value.Length == 16)
                {
                    encryptType = EncryptionType.AES;
                    // ASCII encoding turns any non-ASCII character into '?', so such keys lose
                    // information.
                    encryptionKeyBytes = ASCIIEncoding.ASCII.GetBytes(value);
                }
                else if(value.Length == 7)
                {
                    encryptType = EncryptionType.DES;
                    // DES needs 8 key bytes, so the 7 characters supply 56 key bits and one parity
                    // bit is inserted per byte.
                    encryptionKeyBytes = AddParityToDESKey(value);
                }
                else
                {
                    encryptType = EncryptionType.NONE;
                    // The key is cleared so that EncryptionKey never reports a key that is not in
                    // use.
                    encryptionKey = "";
                    encryptionKeyBytes = null;
                }
            }
        }

        public static string Password
        {
            get 
            { 
                return password; 
            }
            set 
            { 
                password = value; 
            }
        }

        /// <summary>
        /// True for AES or DES; NetworkMessages passes this flag to decide whether to encrypt each
        /// message.
        /// </summary>
        public static bool EncryptionEnabled
        {
            get
            {
                if (encryptType == EncryptionType.NONE)
                {
                    return false;
                }
                return true;
            }
        }

        public static EncryptionType EncryptType
        {
            get
            {
                return encryptType;
            }
        }

        /// <summary>
        /// Builds a Rijndael decryptor from the internal key and the shared AES IV; it must match
        /// GetInternalEncryptor for round trips to work.
        /// </summary>
        protected static ICryptoTransform GetInternalDecryptor()
        {
            Rijndael rjdl = Rijndael.Create();

            rjdl.Key = ASCIIEncoding.ASCII.GetBytes(internalEncryptKey);
            rjdl.IV = AESiv;

            ICryptoTransform decryptor = rjdl.CreateDecryptor(rjdl.Key, rjdl.IV);

            return decryptor;
        }

        public static string DecryptInternalString(string encryptedStr)
        {
            return DecryptString(GetInternalDecryptor(), encryptedStr);
        }

        /// <summary>
        /// Parses the text produced by EncryptString back into ciphertext bytes, decrypts them and
        /// rebuilds the string one byte per character.
        /// </summary>
        protected static string DecryptString(ICryptoTransform decryptor, string encryptedStr)
        {
            // Read the string back
            String[] strBytes1 = encryptedStr.Split(',');
            // EncryptString ends every value with a comma, so Split yields one trailing empty
            // element that is skipped. For "12,200," the parts are "12", "200" and "", which gives
            // two bytes. Text with no trailing comma loses its last value.
            byte[] temp2 = new byte[strBytes1.Length - 1];

            for (int i = 0; i < temp2.Length; i++)
            {
                temp2[i] = Convert.ToByte(strBytes1[i]);
            }

            MemoryStream memoryStream = new MemoryStream(temp2);
            CryptoStream decryptStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

            int next = decryptStream.ReadByte();

            string ret = "";
            while (next != -1)
            {
                // Each decrypted byte becomes one char, which matches the ASCII encoding used by
                // EncryptString.
                ret += (char)next;
                next = decryptStream.ReadByte();
            }

            memoryStream.Dispose();
            decryptStream.Dispose();

            return ret;
        }

        protected static ICryptoTransform GetInternalEncryptor()
        {
            Rijndael rjdl = Rijndael.Create();

            rjdl.Key = ASCIIEncoding.ASCII.GetBytes(internalEncryptKey);
            rjdl.IV = AESiv;

            ICryptoTransform encryptor = rjdl.CreateEncryptor(rjdl.Key, rjdl.IV);

            return encryptor;
        }

        public static string EncryptInternalString(string s)
        {
            return EncryptString(GetInternalEncryptor(), s);
        }

        /// <summary>
        /// Returns null when encryptType is NONE, so callers must set a valid EncryptionKey first.
        /// </summary>
        protected static ICryptoTransform GetEncryptor()
        {
            ICryptoTransform encryptor = null;

            switch (encryptType)
            {
                case EncryptionType.AES:
                    Rijndael rjdl = Rijndael.Create();

                    rjdl.Key = encryptionKeyBytes;
                    rjdl.IV = AESiv;

                    encryptor = rjdl.CreateEncryptor(rjdl.Key, rjdl.IV);
                    break;
                case EncryptionType.DES:
                    DES des = DES.Create();

                    des.Key = encryptionKeyBytes;
                    des.IV = DESiv;

                    encryptor = des.CreateEncryptor(des.Key, des.IV);
                    break;
            }
            return encryptor;
        }

        /// <summary>
        /// Output lists each ciphertext byte in decimal followed by a comma; bytes 12 and 200 give
        /// "12,200,".
        /// </summary>
        public static string EncryptString(ICryptoTransform encryptor, string strToEncrypt)
        {
            byte[] encryptBytes;

            //Now how to encrypt
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream encryptStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

            encryptBytes = ASCIIEncoding.ASCII.GetBytes(strToEncrypt);
            encryptStream.Write(encryptBytes, 0, encryptBytes.Length);
            // FlushFinalBlock writes the padded last block; without it, ToArray would miss the
            // final ciphertext bytes.
            encryptStream.FlushFinalBlock();

            byte[] byteArray = memoryStream.ToArray();
            string convertedString = "";

            foreach (byte b in byteArray)
            {
                convertedString = convertedString + b.ToString() + ",";
            }

            memoryStream.Dispose();
            encryptStream.Dispose();

            return convertedString;
        }

        /// <summary>
        /// Returns new ciphertext; its length is rounded up to a whole block by the transform's
        /// padding.
        /// </summary>
        public static byte[] Encrypt(byte[] dataToEncrypt)
        {
            byte[] temp = new byte[dataToEncrypt.Length];
            System.Array.Copy(dataToEncrypt, temp, temp.Length);

            ICryptoTransform encryptor = GetEncryptor();

            MemoryStream memoryStream = new MemoryStream();
            CryptoStream encryptStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

            encryptStream.Write(temp, 0, temp.Length);
            encryptStream.FlushFinalBlock();

            byte[] ret = memoryStream.ToArray();

            memoryStream.Dispose();
            encryptStream.Dispose();

            return ret;
        }

        /// <summary>Decrypts in place; returns the length of the plain text at its start.</summary>
        public static int Decrypt(byte[] dataToDecrypt)
        {
            // The plain text is read back into dataToDecrypt itself, so the ciphertext is copied
            // first; the stream would otherwise read bytes that are being overwritten.
            byte[] temp = new byte[dataToDecrypt.Length];
            System.Array.Copy(dataToDecrypt, temp, temp.Length);

            ICryptoTransform decryptor = GetDecryptor();

            MemoryStream memoryStream = new MemoryStream(temp);
            CryptoStream decryptStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

            // One Read call fills the array from its start; bytes past the returned length still
            // hold earlier data.
            int length = decryptStream.Read(dataToDecrypt, 0, dataToDecrypt.Length);

            memoryStream.Dispose();
            decryptStream.Dispose();
            return length;
        }

        /// <summary>
        /// Mirrors GetEncryptor with the same key bytes and IVs, so data from Encrypt decrypts
        /// here.
        /// </summary>
        protected static ICryptoTransform GetDecryptor()
        {
            ICryptoTransform decryptor = null;

            switch (encryptType)
            {
                case EncryptionType.AES:
                    Rijndael rjdl = Rijndael.Create();

                    rjdl.Key = encryptionKeyBytes;
                    rjdl.IV = AESiv;

                    decryptor = rjdl.CreateDecryptor(rjdl.Key, rjdl.IV);
                    break;
                case EncryptionType.DES:
                    DES des = DES.Create();

                    des.Key = encryptionKeyBytes;
                    des.IV = DESiv;

                    decryptor = des.CreateDecryptor(des.Key, des.IV);
                    break;
            }

            return decryptor;
        }

        /// <summary>
        /// Spreads 7 input bytes (56 bits) over 8 output bytes, each carrying 7 key bits followed
        /// by a low-order parity bit that makes that byte's count of ones odd.
        /// </summary>
        private static byte[] AddParityToDESKey(byte[] inBytes)
        {
            ulong inInt = 0;
            ulong workInt = 0;
            int i = -1;

            foreach (byte b in inBytes)
            {
                // Packs the bytes little-endian, with inBytes[0] in the lowest 8 bits.
                workInt |= ((ulong)b) << (++i * 8);
            }
            // Moves the 56 key bits to the top of the word so the loop can take bits from the most
            // significant end.
            workInt = workInt << 8;

            int paritySum = 0;
            for (int j = 0; j < 8; j++)
            {
                for (int k = 0; k < 7; k++)
                {
                    // Copies the top bit of workInt into inInt and counts ones for this group of
                    // 7.
                    if ((workInt & 0x8000000000000000) > 0)
                    {
                        paritySum++;
                        inInt <<= 1;
                        inInt |= 0x01;
                    }
                    else
                    {
                        inInt <<= 1;
                    }
                    workInt <<= 1;
                }
                inInt <<= 1;

                // An even count gets a parity bit of 1. For example, bits 1010000 have two ones
                // and become 10100001 (0xA1), which has three.
                if (paritySum % 2 == 0)
                {
                    inInt |= 0x01;
                }
                paritySum = 0;
            }

            byte[] outBytes = new byte[8];

            // Writes the low byte first, so the group built first ends up in outBytes[7].
            for (int j = 0; j < 8; j++)
            {
                outBytes[j] = (byte)(inInt & 0xFF);
                inInt >>= 8;
            }
            return outBytes;
        }

        private static byte[] AddParityToDESKey(string desKey)
        {
            return AddParityToDESKey(ASCIIEncoding.ASCII.GetBytes(desKey));
        }

        /// <summary>
        /// Takes a key generated by the above Method of inserting parity bits and removes the parity bits.
        /// This function returns true if the parity bits are valid. If a parity bit was cleared, then the function
        /// returns false and sets outBytes to null.
        /// </summary>
        public static bool RecoverDESKEY(byte[] key, out byte[] outBytes)
        {
            // Reverses AddParityToDESKey by reading the 8 bytes little-endian, so inInt matches
            // the word that method built.
            ulong inInt = 0;
            ulong workInt = 0;
            int i = -1;

            foreach (byte b in key)
            {
                inInt |= ((ulong)b) << (++i * 8);
            }

            int paritySum = 0;
            for (int j = 0; j < 8; j++)
            {
                for (int k = 0; k < 7; k++)
                {
                    // workInt is shifted after every bit, including the last one, so it ends one
                    // position too far left; the shift after the loop undoes that.
                    if ((inInt & 0x8000000000000000) > 0)
                    {
                        paritySum++;
                        workInt |= 0x01;
                    }
                    workInt <<= 1;
                    inInt <<= 1;
                }
                // Counts the eighth bit of the group, its parity bit, together with the 7 key
                // bits.
                if ((inInt & 0x8000000000000000) > 0)
                {
                    paritySum++;
                }
                
                // A valid byte has an odd number of ones; the first byte that fails stops the
                // check.
                if (paritySum % 2 == 0)
                {
                    outBytes = null;
                    return false;
                }

                inInt <<= 1;
                paritySum = 0;
            }

            // After the extra shift is undone, the 56 bits equal the original 7 key bytes, which
            // are written low byte first as they were packed.
            workInt >>= 1;
            outBytes = new byte[7];

            for (int j = 0; j < 7; j++)
            {
                outBytes[j] = (byte)(workInt & 0xFF);
                workInt >>= 8;
            }
            return true;
        }
    }
}
