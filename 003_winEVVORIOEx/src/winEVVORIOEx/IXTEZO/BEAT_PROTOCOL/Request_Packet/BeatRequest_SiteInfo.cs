using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using System.Security.Cryptography;

using System.Web;

using System.Windows.Forms;

using winEVVORIOEx;

using winEVVORIOEx.WIN_EVVORIO_EX;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL;

using winEVVORIOEx.IXTEZO.STM_RESET;

using static winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.BeatCrypto;

namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.Request_Packet
{
    class BeatRequest_SiteInfo
    {
        public class In_data
        {
            public string appVersion;
            public string deviceDesc;
            public string deviceId;
            public string osType;
            public string osVersion;
            public string type;
            public string version;

            public string extraId;
            public string lmsDomain;
            public string siteId;
        }

        public class out_data
        {
            public string appVersion;
            public string deviceDesc;
            public string deviceId;
            public string osType;
            public string osVersion;
            public string type;
            public string version;

            public string siteId;
            
            public string resultCode;
            public string retCode;
            public string errorMsg;

            public string mediaDomain;
            public string playLogSave;

            public string playLogUrl;
            
            public string overlapType;
            public string subtitleType;
            public string subtitleSearchType;
            public string enableOffline;
            public string encryptMethod;

            public string lmsDomain = "";
            public string extraId = "";
            public string siteKey = "";

            public string managerUrl;

            public List<string> blackList;

            public string reportList;
            public string reportUrl;
            public string reportUrlYes;
            public string drmmonitorYes;
            public string vmallowYes;
            public string rdallowYes;
            public string rsallowYes;
            public string hdmiallowYes;

            public string color_thema;
            public string color_tabbg;
            public string color_background;
            public string color_text;
            public string color_accent;
            public string color_disable;

        }


        public string enPacket = "";
        public string dnPacket = "";

        public In_data inData = new In_data();
        public out_data outData = new out_data();

        public BeatProtocol.BeatResultError MakePacket(string mkey)
        {
            BeatProtocol.BeatResultError error = new BeatProtocol.BeatResultError();

            BeatProtocol.hBeatProtocol.mediaDataList.UserLock();

            BeatMediaData.MediaInfo mediaInfo = BeatProtocol.hBeatProtocol.mediaDataList.GetMediaInfo(mkey);
            if (mediaInfo == null)
            {
                BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();

                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_mediakey.ToString();

                return error;
            }

            inData.appVersion = BeatProtocol.hBeatProtocol.commonData.appData.appVersion;
            inData.deviceDesc = BeatProtocol.hBeatProtocol.commonData.deviceInfo.deviceDesc;
            inData.deviceId = BeatProtocol.hBeatProtocol.commonData.deviceInfo.deviceId;
            inData.osType = BeatProtocol.hBeatProtocol.commonData.deviceInfo.osType;
            inData.osVersion = BeatProtocol.hBeatProtocol.commonData.deviceInfo.osVersion;
            inData.type = "siteInfo";
            inData.version = "1.1";
            inData.extraId = mediaInfo.extraId;
            inData.lmsDomain = mediaInfo.lmsDomain;
            inData.siteId = mediaInfo.siteId;

            BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();


            var setting = new JsonSerializerSettings();
            setting.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            var jsonStr = JsonConvert.SerializeObject(inData, Formatting.Indented, setting);

            BeatLog.hBeatLog.WriteSendEvvorioToServer(jsonStr);


            enPacket = Encrypt_ASE(jsonStr);
            if(enPacket.Length <= 0)
            {
                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_Encrypt_ASE.ToString();
            }

            return error;
        }


        public BeatProtocol.BeatResultError SendPacket(string mkey)
        {
            BeatProtocol.BeatResultError error = new BeatProtocol.BeatResultError();

            string URL = BeatProtocol.hBeatProtocol.commonData.urlInfo.setupMobileUrl;

            if (URL.Length <= 0)
            {
                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_setupMobileUrl.ToString();

                return error;
            }
            System.Collections.Generic.Dictionary<string, object> Data = new System.Collections.Generic.Dictionary<string, object>();
            Data.Add("p", enPacket);

            BeatRequest httpControl = new BeatRequest();
            if(httpControl.RequestMultipart(URL, Data, "beatPlayerWindows") == false)
            {
                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_setupMobileUrl.ToString();
                return error;
            }

            dnPacket = Decrypt_ASE(httpControl.sResultPacket);
            if (dnPacket.Length <= 0)
            {
                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_Decrypt_ASE.ToString();
                return error;
            }
            BeatLog.hBeatLog.WriteSendEvvorioToServer(dnPacket);

            outData = JsonConvert.DeserializeObject<out_data>(dnPacket);

            if (outData.resultCode == "101")
            {
                BeatProtocol.hBeatProtocol.mediaDataList.SetSiteInfo_Json(mkey, dnPacket);
            }
            else
            {
                if (int.TryParse(outData.retCode, out int nRetCode))
                {
                    error.errorcode = (1000 + nRetCode).ToString();
                }
                error.result = "1";
            }

            return error;
        }


    }
}
