/*
 * Converts text to and from Base64. It turns strings into bytes with the system default code page,
 * so decoding only restores the original text when both sides use the same code page.
 */
using System;
using System.Text;

 


namespace BeatPlayerEx.BEAT_CRYPTO
{
    class BeatCrypto
    {
        public static string Encrypt_Base64(string plain)
        {
            byte[] encode_data = Encoding.Default.GetBytes(plain);

            string ret_enc = Convert.ToBase64String(encode_data);

            return ret_enc;

        }

        public static string Decrypt_Base64(string enc)
        {
            byte[] encode_data = Convert.FromBase64String(enc);
            string ret_plain = Encoding.Default.GetString(encode_data);

            return ret_plain;
        }
    }
}
