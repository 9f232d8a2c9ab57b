/*
 * Error codes numbered from 1000 upward in declaration order, so e_playLogUrl is 1008 and
 * e_Encrypt_Base64 is 1013; the callers shown store the member name via ToString, not the number.
 */
namespace winEVVORIOEx.WIN_EVVORIO_EX
{
    class BeatErrorCode
    {

        public BeatErrorCode()
        {

        }

        public enum error_code
        {
            e_mediakey = 1000,
            e_encrypt,
            e_setup_mobile_url,
            e_bookMarkUrl,
            e_managerUrl,
            e_courseUrl,
            e_lectureUrl,
            e_setupMobileUrl,
            e_playLogUrl,
            e_beatcryptcmd,
            e_Decrypt_Base64,
            e_Decrypt_ASE,
            e_Encrypt_ASE,
            e_Encrypt_Base64,
        }
    }
}
