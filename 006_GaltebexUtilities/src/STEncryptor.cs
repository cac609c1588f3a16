/*
 * Extends Encryptor with static helpers that store its password and key in an IniFile in encrypted
 * form and read them back. Encrypt also re-frames a message so that only its payload is encrypted.
 * SaveEncryptionParameters encrypts with EncryptInternalString, and GetEncryptionParameters
 * decrypts with the transform from GetInternalDecryptor. When an entry holds the default value, no
 * decryption is done.
 */
using System;
using Galtebex.NetworkMessaging;
using Galtebex.CRC;

namespace Galtebex.Utilities
{
	public class STEncryptor : Encryptor
	{
        #region Public functions
        
        public static void SaveEncryptionParameters(IniFile ini)
        {
            string encryptedPassword = EncryptInternalString(Encryptor.password);
            ini.SetVal("LOLPD", encryptedPassword);
            string encryptedKey = EncryptInternalString(Encryptor.encryptionKey);
            ini.SetVal("LOLKD", encryptedKey);
        }

        /// <summary>
        /// A missing entry yields the default given to GetStrVal. The password default is kept as
        /// it is, while the key default is replaced by a separate fixed key string.
        /// </summary>
        public static void GetEncryptionParameters(IniFile ini)
        {
            System.Security.Cryptography.ICryptoTransform decryptor = Encryptor.GetInternalDecryptor();

            string encryptedPassword = ini.GetStrVal("LOLPD", "PWD_PLACEHOLDER");
            string encryptedKey = ini.GetStrVal("LOLKD", "GALTEBEX");

            if (encryptedPassword == "PWD_PLACEHOLDER")
            {
                Encryptor.password = encryptedPassword;
            }
            else
            {
                Encryptor.password = Encryptor.DecryptString(decryptor, encryptedPassword);
            }

            if (encryptedKey == "GALTEBEX")
            {
                Encryptor.EncryptionKey = "KEY_PLACEHOLDER!";
            }
            else 
            {
                Encryptor.EncryptionKey = Encryptor.DecryptString(decryptor, encryptedKey);
            }
        }

        /// <summary>
        /// The input frame holds three header bytes, a payload length in byte 3, and the payload
        /// from index 4. The output keeps those three bytes, stores the ciphertext length as one
        /// byte, then the ciphertext, then two CRC bytes (low byte first), then 3.
        /// </summary>
        static new public byte[] Encrypt(byte[] dataToEncrypt)
        {
            byte[] byteMessage = new byte[dataToEncrypt[3]];
            Array.Copy(dataToEncrypt, 4, byteMessage, 0, byteMessage.Length);

            byte[] encryptedMsg = Encryptor.Encrypt(byteMessage);
            byte[] returnValue = new byte[encryptedMsg.Length + 7];
            int j = 0;
            // Fills every byte except the last three. For example, 16 ciphertext bytes give a
            // 23-byte array: the loop fills indices 0 to 19, and j ends at 20.
            for (int i = 0; i < returnValue.Length - 3; i++)
            {
                if (i < 3)
                {
                    returnValue[i] = dataToEncrypt[i];
                }
                else if (i == 3)
                {
                    returnValue[i] = (byte)encryptedMsg.Length;
                }
                else
                {
                    returnValue[i] = encryptedMsg[i - 4];
                }
                j++;
            }

            // In the 16-byte example this calls CalcCRC(returnValue, 4, 19). The CRC lands at
            // indices 20 and 21, and ETX at 22.
            uint crc = CRCCalculator.CalcCRC(returnValue, 4, (uint)(j - 1));
            returnValue[j++] = (byte)(crc & 0xFF);
            returnValue[j++] = (byte)((crc >> 8) & 0xFF);
            returnValue[j++] = 3; // ETX

            return returnValue;
        }

        #endregion
    }
}
