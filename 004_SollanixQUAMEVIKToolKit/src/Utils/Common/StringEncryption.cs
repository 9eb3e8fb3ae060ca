/*
 * Two pairs of DES helpers that turn a string into hex text and back. Both Key and IV are the
 * ASCII bytes of the key string, so the key must be exactly eight ASCII characters or the
 * assignment throws. EncryptString and DecryptString use UTF-8 text and hex pieces split on a
 * separator. MD5Encrypt and MD5Decrypt use the system default encoding, and MD5Decrypt reads
 * contiguous two-character hex pairs.
 */
#region

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

#endregion

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    public static class StringEncryption
    {
        #region  Methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string DecryptString(string sinputString, string sKey)
        {
            // Every piece between separator characters must be a hex byte; Byte.Parse throws on
            // anything else, including an empty piece.
            string[] sInput = sinputString.Split(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7388).ToCharArray());
            byte[] data = new byte[sInput.Length];

            for (int i = 0; (i <= (sInput.Length - 1)); i++)
            {
                data[i] = Byte.Parse(sInput[i], System.Globalization.NumberStyles.HexNumber);
            }

            DESCryptoServiceProvider DES = new DESCryptoServiceProvider
            {
                Key = Encoding.ASCII.GetBytes(sKey),
                IV = Encoding.ASCII.GetBytes(sKey)
            };

            ICryptoTransform desencrypt = DES.CreateDecryptor();
            // The provider defaults to CBC mode with PKCS7 padding. A wrong key or altered data
            // therefore usually ends in a CryptographicException here, during the padding check.
            byte[] result = desencrypt.TransformFinalBlock(data, 0, data.Length);
            return Encoding.UTF8.GetString(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string EncryptString(string sinputString, string skey)
        {
            byte[] str = Encoding.UTF8.GetBytes(sinputString);
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider
			{
                Key = Encoding.ASCII.GetBytes(skey), 
                IV = Encoding.ASCII.GetBytes(skey)
            };

			ICryptoTransform desencrypt = DES.CreateEncryptor();
            byte[] result = desencrypt.TransformFinalBlock(str, 0, str.Length);
            // BitConverter.ToString writes uppercase hex pairs joined by hyphens, e.g. bytes 0x0A,
            // 0xFF become "0A-FF".
            return BitConverter.ToString(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MD5Decrypt(string pToDecrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // Each byte takes two characters, and an odd trailing character is ignored, e.g.
            // "0AFF" gives {0x0A, 0xFF}.
            byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
            for (int x = 0; x < (pToDecrypt.Length / 2); x++)
            {
                // Convert.ToInt32 with base 16 throws FormatException on a non-hex pair.
                int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }

            des.Key = Encoding.ASCII.GetBytes(sKey);
            des.IV = Encoding.ASCII.GetBytes(sKey);
            var ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);

            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock pushes the last block and strips padding; reading ms before this
            // would miss that block.
            cs.FlushFinalBlock();

            StringBuilder ret = new StringBuilder();

            return System.Text.Encoding.Default.GetString(ms.ToArray());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MD5Encrypt(string pToEncrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // Encoding.Default follows the machine's code page, so encrypting and decrypting must
            // run under the same setting for text to round-trip.
            byte[] inputByteArray = System.Text.Encoding.Default.GetBytes(pToEncrypt);
            des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            var ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            byte[] b = ms.ToArray();
            foreach (byte c in b)
            {
                // One formatted piece per ciphertext byte is appended, in byte order.
                ret.AppendFormat(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(7394), c);
            }

            ret.ToString();
            return ret.ToString();
        }

        #endregion
    }
}
