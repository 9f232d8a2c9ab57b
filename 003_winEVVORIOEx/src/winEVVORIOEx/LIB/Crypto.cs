/*
 * Encrypts and decrypts text with Rijndael in CBC mode with PKCS7 padding, exchanging the
 * ciphertext as Base64. Both methods shape the key the same way and use the same fixed IV. As a
 * result, a string encrypted with one method decrypts with the other only when given the same
 * cryptoKey.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;


namespace winEVVORIOEx.LIB
{
    class Crypto
    {

        public static string AESEncrypt128(string cryptoKey, string plain)
        {
            String iv = "AAEAFFADDDDDDDDE";

            String key = cryptoKey;
            // Forces the key to exactly 32 characters: longer keys are cut and shorter ones are
            // right-padded with 'A'. For example, "abc" becomes "abc" followed by 29 'A's. With
            // single-byte characters this yields 32 bytes, matching the 256-bit KeySize.
            if (key.Length > 32) key = key.Substring(0, 32);
            else if (key.Length < 32) key = key.PadRight(32, 'A');

            byte[] txtByte = new UTF8Encoding().GetBytes(plain);

            RijndaelManaged rm = new RijndaelManaged();
            rm.Mode = CipherMode.CBC;
            rm.Padding = PaddingMode.PKCS7;
            rm.KeySize = 256;

            MemoryStream ms = new MemoryStream();
            byte[] keyBytes = new UTF8Encoding().GetBytes(key);
            // The 16-character IV gives 16 bytes, which is one 128-bit block.
            byte[] ivBytes = new UTF8Encoding().GetBytes(iv);
            ICryptoTransform encryptor = rm.CreateEncryptor(keyBytes, ivBytes);

            CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
            cs.Write(txtByte, 0, txtByte.Length);
            // FlushFinalBlock writes the padded last block into ms, and ms must not be read before
            // this. For example, 5 plaintext bytes become one 16-byte block, which is 24 Base64
            // characters.
            cs.FlushFinalBlock();
            String authToken = Convert.ToBase64String(ms.ToArray());

            cs.Close();
            ms.Close();
            return authToken;
        }

        public static string AESDecrypt128(string cryptoKey, string encrypt)
        {
            String iv = "AAEAFFADDDDDDDDE";

            String key = cryptoKey;
            if (key.Length > 32) key = key.Substring(0, 32);
            else if (key.Length < 32) key = key.PadRight(32, 'A');

            // Input that is not Base64 throws FormatException here; the exception goes to the
            // caller.
            byte[] txtByte = Convert.FromBase64String(encrypt);

            RijndaelManaged rm = new RijndaelManaged();
            rm.Mode = CipherMode.CBC;
            rm.Padding = PaddingMode.PKCS7;
            rm.KeySize = 256;

            MemoryStream ms = new MemoryStream(txtByte);
            byte[] keyBytes = new UTF8Encoding().GetBytes(key);
            byte[] ivBytes = new UTF8Encoding().GetBytes(iv);
            ICryptoTransform decryptor = rm.CreateDecryptor(keyBytes, ivBytes);

            CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
            // PKCS7 plaintext is never longer than its ciphertext, so a buffer the size of txtByte
            // can hold it. The text is decoded from the count that one Read call returns.
            byte[] buffer = new byte[txtByte.Length];
            int readBytes = cs.Read(buffer, 0, buffer.Length);
            string strDecrypt = System.Text.Encoding.UTF8.GetString(buffer, 0, readBytes);

            cs.Close();
            ms.Close();

            return strDecrypt;
        }
    }
}
