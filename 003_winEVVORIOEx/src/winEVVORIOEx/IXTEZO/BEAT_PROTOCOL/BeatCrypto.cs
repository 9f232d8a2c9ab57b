/*
 * Static helpers that pair base64 text conversion with the external program driven by
 * BeatCryptCmd. Encrypt_ASE base64-encodes the text before handing it to the program's encrypt
 * command, while Decrypt_ASE passes the ciphertext straight to its decrypt command.
 */
using System;
using System.Text;

namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL
{
    class BeatCrypto
    {
        public BeatCrypto()
        {
            
        }

        public static string Encrypt_ASE(string plain)
        {
            string return_enc = Convert.ToBase64String(Encoding.Default.GetBytes(plain));

            BeatCryptCmd cryptCmd = new BeatCryptCmd();
            // Returns an empty string when the process cannot start, because Encrypt clears enData
            // before running; Decrypt_ASE behaves the same with dnData.
            cryptCmd.Encrypt(return_enc);
            return cryptCmd.enData;

        }

        public static string Encrypt_Base64(string plain)
        {
            return Convert.ToBase64String(Encoding.Default.GetBytes(plain));
        }
        public static string Decrypt_ASE(string enData)
        {
            BeatCryptCmd cryptCmd = new BeatCryptCmd();
            cryptCmd.Decrypt(enData);
            return cryptCmd.dnData;
        
        }


        public static string Decrypt_Base64(string enc)
        {
            // Invalid base64 throws FormatException to the caller; encoding and decoding both use
            // Encoding.Default, so the pair round-trips.
            byte[] base64DecodedBytes = Convert.FromBase64String(enc);
            return Encoding.Default.GetString(base64DecodedBytes);
        }

        public static string Decrypt_WebToWinEVVORIO(string enc)
        {
            return "";
        }

    }
}
