/*
 * Singleton holding the key string and the location of the external crypt command. Load points
 * cryptCmdPath at the BeatLIB folder beside the running executable.
 */
using System;
using System.Windows.Forms;

namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL
{
    class BeatProtocolConfig
    {
        public static BeatProtocolConfig BeatProtocolConfigObj = null;
        public static BeatProtocolConfig hBeatProtocolConfig
        {
            get
            {
                if (BeatProtocolConfigObj == null)
                {
                    BeatProtocolConfigObj = new BeatProtocolConfig();
                }
                return BeatProtocolConfigObj;
            }
        }


        public String beatCryptKey = "YOUR_BEAT_CRYPT_KEY";
        public string cryptCmdName = "CAESCryptTest.exe";
	public string cryptCmdPath = "H:\\project\\vendor\\project\\BeatLIB\\CAESCryptTest.exe";


        public BeatProtocolConfig() { }

        /// <summary>
        /// Call this before cryptCmdPath is used; until then the field keeps its compiled-in
        /// default.
        /// </summary>
        public void Load() {
            cryptCmdPath = Application.StartupPath + "\\BeatLIB\\" + cryptCmdName;
        }
    }
}
