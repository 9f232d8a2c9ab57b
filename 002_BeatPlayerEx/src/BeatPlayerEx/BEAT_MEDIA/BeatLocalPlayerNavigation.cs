/*
 * Drives playback of a DRM media file in a browser-based local player. Load runs three steps in
 * order, and each needs the results of the one before. It reads the metadata from the DRM header,
 * derives the player host and the Base64 parameters through BeatLocalMediaParams, and downloads a
 * JSON file from that host to learn the player page URL. The first step that fails shows a message
 * box and writes a log entry, and Load returns false. NavigationPlayer then opens Chrome at the
 * player URL with the parameters passed as b.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Windows.Forms;
using System.IO;

using BeatPlayerEx.LOG;
using LIB.LOG;


namespace BeatPlayerEx.BEAT_MEDIA
{
    class BeatLocalPlayerNavigation
    {
        /// <summary>
        /// These fields are the state shared between the steps: each Load step fills in fields that
        /// the next step, or NavigationPlayer, reads.
        /// </summary>
        public string beatMediaFilePath = "";

        public string metaData = "";
        public string beatLocalPlayerDomain = "";

        public string beatMediaParams = "";

        public string beatLocalPlayerUrl = "";


        public BeatLocalPlayerNavigation()
        {
             
        }

        public bool Load(string mediaFilePath)
        {
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatLocalPlayerNavigation Load start");

            bool ret = false;

            // Must be set before LoadBeatMeta, which reads the path only from this field.
            beatMediaFilePath = mediaFilePath;

            // Load Meta
            if (LoadBeatMeta() == false)
            {
                MessageBox.Show("Unable to read metafile");
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "LoadBeatMeta");
            }
           
            //  Parameters 
            else if (LoadBeatParameters() == false)
            {
                MessageBox.Show("Parameters do not match");
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "LoadBeatParameters");
            }
            // Load Local player Url
            else if (LoadLocalPlayerInfo() == false)
            {
                MessageBox.Show("I can't even get to the player page");
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "LoadLocalPlayerInfo");
            }
            else
            {
                ret = true;
            }


            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatLocalPlayerNavigation Load end");
            return ret;
        }

        public bool LoadBeatMeta() 
        {
            bool ret = false;
            try
            {
                BEAT_CRYPTO.BeatDrmFile drmFile = new BEAT_CRYPTO.BeatDrmFile();
                // Close runs on the failure path as well, and on success right after the meta is
                // read.
                if (drmFile.OpenDrm(beatMediaFilePath, System.IO.FileAccess.Read) == false)
                {
                    BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "LoadBeatMeta OpenDrm  ");
                    drmFile.Close();
                    return ret;
                }

                metaData = drmFile.drmHeader.meta;

                drmFile.Close();

                // Empty metadata counts as failure, so Load stops before the parameter step.
                if (metaData.Length > 0)
                {
                    ret = true;
                }
            }
            catch (Exception e)
            {
                 BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "LoadBeatMeta -> " + e.Message);
            }
            return ret;
        }

        public bool LoadBeatParameters()
        {
            bool ret = false;
            try
            {
                string[] arrMeta = metaData.Split('?');
                string strCmd = arrMeta[0];
                beatLocalPlayerDomain = strCmd.Replace("beatplayer://", "");
                beatLocalPlayerDomain = beatLocalPlayerDomain.Replace("/", "");


                BeatLocalMediaParams beatLocalMediaParams = new BeatLocalMediaParams();
                // BeatLocalMediaParams.Load returns false on its own failures. beatMediaParams is
                // copied even then, and may be empty.
                ret = beatLocalMediaParams.Load(beatMediaFilePath, metaData);


                beatMediaParams = beatLocalMediaParams.beatMediaParams;

            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "LoadBeatParameters -> " + e.Message);
            }
            return ret;
        }



        public bool LoadLocalPlayerInfo() 
        {
            bool ret = false;
            try
            {
                string localPlayerInfo = "local_player_info.text";
                string localPlayerInfoUrl = "https://" + beatLocalPlayerDomain + "/beatplayer/html5player/" + localPlayerInfo;
                WebClient wClient = new WebClient();

                StreamReader fileReader = new StreamReader(wClient.OpenRead(localPlayerInfoUrl));
                string jsonStr = fileReader.ReadToEnd();

                JObject wrapper = JObject.Parse(jsonStr);
                // The response must be a JSON object with a local_player_url key. A missing key
                // gives null, and ToString throws; the error is logged and false is returned.
                beatLocalPlayerUrl = wrapper["local_player_url"].ToString();

                if (beatLocalPlayerUrl.Length > 0)
                {
                    ret = true;
                }
            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "LoadLocalPlayerInfo -> " + e.Message);
            }

            return ret;
        
        }


        public void NavigationPlayer()
        {
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "NavigationPlayer start");

            // Both fields start empty, so this check stops navigation unless the earlier steps
            // have filled them in.
            if (beatLocalPlayerUrl.Length <= 0 || beatMediaParams.Length <= 0)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "NavigationPlayer end 0");
                return;
            }

            // The parameters are URL-encoded because Base64 output can contain '+', '/' and '='.
            string url = beatLocalPlayerUrl + "?b=" + System.Web.HttpUtility.UrlEncode(beatMediaParams);

            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("chrome.exe");
            // Quotes become %22 so the URL stays a single quoted argument for Chrome.
            psi.Arguments = "\"" + url.Replace("\"", "%22") + "\" --new-window";
            System.Diagnostics.Process.Start(psi);

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, beatLocalPlayerUrl);
            
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "NavigationPlayer end");
        }

    }
}
