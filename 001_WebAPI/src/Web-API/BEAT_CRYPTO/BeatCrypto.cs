/*
 * Converts a string to and from Base64 text through its bytes in Encoding.Default, so both
 * directions must use the same default encoding to round-trip.
 */
using System;
using System.Text;


namespace BeatMediaStreamServer.BEAT_CRYPTO
{
    class BeatCrypto
    {
        public static string Encrypt_Base64(string plain)
        {
            string result;
            result = Convert.ToBase64String(Encoding.Default.GetBytes(plain));
            return result;
        }


        public static string Decrypt_Base64(string enc)
        {
            string result;

            var encByte = Convert.FromBase64String(enc);

            result = Encoding.Default.GetString(encByte);
            return result;
        }
    }
}
