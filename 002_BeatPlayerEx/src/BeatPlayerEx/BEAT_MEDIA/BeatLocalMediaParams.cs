using System;
using System.Web;
using BeatPlayerEx.BEAT_CRYPTO;


namespace BeatPlayerEx.BEAT_MEDIA
{
    class BeatLocalMediaParams
    {
        /// <summary>
        /// Defaults that stay in use until LoadLocalMediaServerInfo copies the registry values over
        /// them.
        /// </summary>
        public string beatLocalMediaDomain = "http://127.0.0.1";
        public string beatLocalMediaPort = "12180";

        public string beatMediaParams = "";

        public BeatLocalMediaParams()
        {
        }


        public bool Load(string mediaFilePath, string metaData) 
        { 
            
            bool ret = false;

            try
            {
                if (LoadLocalMediaServerInfo() == false)
                {
                    return ret;
                }

                 // mediaFilePath
				 string enMediaFilePath = BeatCrypto.Encrypt_Base64(mediaFilePath);
				 enMediaFilePath = HttpUtility.UrlEncode(enMediaFilePath);
				 
                // Meta

                string[] arrMeta = metaData.Split('?');
                string strCmd = arrMeta[0];
                strCmd = strCmd.Replace("beatplayer://", "");
                strCmd = strCmd.Replace("/", "");

                string strMove = arrMeta[1];
                if (strMove.Length <= 0)
                {
                    return ret;
                }

                System.Collections.Specialized.NameValueCollection qscoll =
                    HttpUtility.ParseQueryString(strMove);

                // A missing key yields null, which concatenates as empty text below. The exception
                // is e: a missing e makes Split throw, so Load returns false.
                string s = qscoll["s"];
                string u = qscoll["u"];
                string c = qscoll["c"];
                string sid = qscoll["sid"];
                string p = qscoll["p"];
                string l = qscoll["l"];
                string t = qscoll["t"];
                string e = qscoll["e"];

                // For e=a,b only a is kept. A value without a comma is kept unchanged.
                string[] arrE = e.Split(',');
                if ( arrE.Length >= 2 )
                {
                    e = arrE[0];
                }

 

                string localMediaServerUrl =  beatLocalMediaDomain + ":" + beatLocalMediaPort + "/" + enMediaFilePath;

                // Query values are put back exactly as ParseQueryString decoded them, without
                // being encoded again.
                beatMediaParams = "beatplayer://" + strCmd + "?s=" + s +
                            "&u=" + u +
                            "&c=" + c +
                            "&sid=" + sid +
                            "&p=" + p +
                            "&l=" + l +
                            "&t=" + t +
                            "&e=" + e +
                            "&lmf=" + localMediaServerUrl;

                // The whole string is Base64-encoded again, so callers can send it as a single
                // URL-encoded b parameter.
                beatMediaParams = BeatCrypto.Encrypt_Base64(beatMediaParams);

                ret = true;
            }
            catch (Exception)
            {
            }

            return ret;
        }


        public bool LoadLocalMediaServerInfo()
        {
            // Always returns true. reg.Load swallows its own exceptions, so the fields get
            // whatever it managed to read, or its defaults.
            bool ret = true;
             
            BeatLocalMediaRegistry reg = new BeatLocalMediaRegistry();
            reg.Load();

            beatLocalMediaDomain = reg.beatLocalMediaDomain;
            beatLocalMediaPort = reg.beatLocalMediaPort;

            return ret;
        }

 

        public static bool goBeatLocalPlayerSite(string mediaFilePath, string beatLocalPlayerDomain )
        {

            bool ret = false;

            BEAT_CRYPTO.BeatDrmFile drmFile = new BEAT_CRYPTO.BeatDrmFile();
            // The DRM file is closed on both paths, before its metadata is used.
            if (drmFile.OpenDrm(mediaFilePath, System.IO.FileAccess.Read) == false)
            {
                drmFile.Close();
                return ret;
            }

            string metaData = drmFile.drmHeader.meta;
            drmFile.Close();

            BeatLocalMediaParams beatLocalMediaParams = new BeatLocalMediaParams();
            if (beatLocalMediaParams.Load(mediaFilePath, metaData) == false)
            {
                return ret;
            }


            string url = beatLocalPlayerDomain + "?b=" + HttpUtility.UrlEncode(beatLocalMediaParams.beatMediaParams);
 
            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("chrome.exe");
            // Quotes in the URL become %22 so the quoted argument stays whole. If Chrome cannot be
            // started, Process.Start throws to the caller.
            psi.Arguments = "\"" + url.Replace("\"", "%22") + "\" --new-window";
            System.Diagnostics.Process.Start(psi);

            return true;
        }
      
    }
}
