using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

using System.Web;
using System.Windows.Forms;

using winEVVORIOEx;

using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;

using winEVVORIOEx.WIN_EVVORIO_EX;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL;

using winEVVORIOEx.IXTEZO.STM_RESET;
using static winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.BeatCrypto;

namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST
{
    class BeatRequest_BoolOpt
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
            public string beatUrl;

        }

        public class out_data
        {
            public string extraId;
            public string time;

            public string siteDesc;
            public string playFlag;
            public string multipleNum;
            public string deviceCount;
            public string siteId;
            public string siteName;
            public string deviceCheck;
            public string lectureTimeView;
            public string studyPercentView;
            public string useResume;
            public string useMultiplier;
            public string replayType;
            
            public string siteIcon;
            public string siteSplash;

            public string loginUrl;
            public string courseUrl;
            public string lectureUrl;
            public string downloadUrl;
            public string fileDeleteUrl;
            public string playLogUrl;
            public string bookMarkUrl;
            public string secretKey;

            public string webGUITitlebarUrl;
            public string webGUIPlayUrl;
            public string webGUIPlayControlUrl;
            public string webGUIDownUrl;
            public string webGUILoginUrl;
            public string webGUIMsgUrl;
            public string webGUIYesNoUrl;

            public string useStreaming;
            public string useDownload;
            public string downCount;
            public string playLogSave;

            public string overlapType;
            public string mediaDomain;
            public string encryptMethod;
            public string managerUrl;
            public string subtitleType;
            public string enableOffline;


            public string type = "";
            public string osType = "";
            public string appVersion = "";
            public string version = "";

            public string resultCode = "";
            public string retCode = "";
            public string errorMsg = "";
        }


        public string enPacket = "";
        public string dnPacket = "";

        public In_data inData = new In_data();
        public out_data outData = new out_data();

        public BeatProtocol.BeatResultError MakePacket(string mkey)
        {
            BeatProtocol.BeatResultError error = new BeatProtocol.BeatResultError();
            
            BeatProtocol.hBeatProtocol.mediaDataList.UserLock();

            BeatMediaData mediaData = BeatProtocol.hBeatProtocol.mediaDataList.GetData(mkey);
            if (mediaData == null)
            {
                BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();

                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_mediakey.ToString();

                return error;
            }

            var setting = new JsonSerializerSettings();
            setting.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            var siteInfoJsonStr = JsonConvert.SerializeObject(mediaData.siteInfo, Formatting.Indented, setting);

            var jsonObj = JObject.Parse(siteInfoJsonStr);

            jsonObj.Add("appVersion", BeatProtocol.hBeatProtocol.commonData.appData.appVersion);
            jsonObj.Add("deviceDesc", BeatProtocol.hBeatProtocol.commonData.deviceInfo.deviceDesc);
            jsonObj.Add("deviceId", BeatProtocol.hBeatProtocol.commonData.deviceInfo.deviceId);
            jsonObj.Add("osType", BeatProtocol.hBeatProtocol.commonData.deviceInfo.osType);
            jsonObj.Add("osVersion", BeatProtocol.hBeatProtocol.commonData.deviceInfo.osVersion);
            jsonObj.Add("beatUrl", mediaData.mediaInfo.beaturi);
            jsonObj.Add("extraId", mediaData.mediaInfo.extraId);
            jsonObj.Add("lmsDomain", mediaData.mediaInfo.lmsDomain);
            jsonObj.Add("siteId", mediaData.mediaInfo.siteId);

            jsonObj.Add("type", "boolOpt");
            jsonObj.Add("version", "1.1");

            BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();

            var jsonStr = jsonObj.ToString();

            BeatLog.hBeatLog.WriteSendEvvorioToServer(jsonStr);

            enPacket = Encrypt_Base64(jsonStr);
            if(enPacket.Length <= 0)
            {
                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_Encrypt_Base64.ToString();
            }

            return error;
        }

        public BeatProtocol.BeatResultError SendPacket(string mkey)
        {
            BeatProtocol.BeatResultError error = new BeatProtocol.BeatResultError();
            
            string URL = BeatProtocol.hBeatProtocol.mediaDataList.GetSiteInfo_managerUrl(mkey);

            if (URL.Length <= 0)
            {
                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_managerUrl.ToString();

                return error;
            }
            System.Collections.Generic.Dictionary<string, object> Data = new System.Collections.Generic.Dictionary<string, object>();
            Data.Add("p", enPacket);

            BeatRequest httpControl = new BeatRequest();
            if (httpControl.RequestPost(URL, Data, "beatPlayerWindows") == false)
            {
                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_managerUrl.ToString();
                return error;
            }

            dnPacket = Decrypt_Base64(httpControl.sResultPacket);
            if (dnPacket.Length <= 0)
            {
                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_Decrypt_Base64.ToString();
                return error;
            }
            BeatLog.hBeatLog.WriteRecvEvvorioToServer(dnPacket);

            outData = JsonConvert.DeserializeObject<out_data>(dnPacket);

            if (outData.resultCode == "101")
            {
                BeatProtocol.hBeatProtocol.mediaDataList.SetBoolOptData_Json(mkey, dnPacket);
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
