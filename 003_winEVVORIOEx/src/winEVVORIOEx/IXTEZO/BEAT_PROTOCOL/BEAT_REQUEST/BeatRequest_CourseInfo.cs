using System;
using System.Collections.Generic;


using Newtonsoft.Json;
using System.Security.Cryptography;

using System.Windows.Forms;

using System.Web;


using winEVVORIOEx;
using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;

using winEVVORIOEx.WIN_EVVORIO_EX;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;

using winEVVORIOEx.IXTEZO.STM_RESET;

using static winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.BeatCrypto;
namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST
{
    class BeatRequest_CourseInfo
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

            public string payId;
            public string siteId;
            public string courseId;
            public string extraId;
            public string lectureId;
            public string saleId;
            public string userId;
        }

        public class out_data
        {
            public string type = "";
            public string resultCode = "";
            public string retCode = "";
            public string errorMsg = "";

            public string payId = "";
            public string siteId = "";
            public string courseId = "";
            public string extraId = "";
            public string lectureId = "";
            public string saleId = "";
            public string userId = "";

            public string courseName = "";
            public string suspended = "";
            public string endDate = "";
            public string time = "";

            public string lectureNumber = "";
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
            if(mediaData == null)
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
            inData.type = "courseInfo";
            inData.version = "1.1";
            inData.payId = mediaData.mediaInfo.payId;
            inData.siteId = mediaData.mediaInfo.siteId;
            inData.courseId = mediaData.mediaInfo.courseId;
            inData.extraId = mediaData.mediaInfo.extraId;
            inData.lectureId = mediaData.mediaInfo.lectureId;
            inData.saleId = mediaData.mediaInfo.saleId;
            inData.userId = mediaData.mediaInfo.userId;


            BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();




            var setting = new JsonSerializerSettings();
            setting.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            var jsonStr = JsonConvert.SerializeObject(inData, Formatting.Indented, setting);

            BeatLog.hBeatLog.WriteSendEvvorioToServer(jsonStr);


            enPacket = Encrypt_Base64(jsonStr);
            if (enPacket.Length <= 0)
            {
                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_Encrypt_Base64.ToString();
            }

            return error;
        }

        public BeatProtocol.BeatResultError SendPacket(string mkey)
        {
            BeatProtocol.BeatResultError error = new BeatProtocol.BeatResultError();

            string URL = BeatProtocol.hBeatProtocol.mediaDataList.GetOptInfo_courseUrl(mkey);

            if (URL.Length <= 0)
            {
                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_courseUrl.ToString();

                return error;
            }

            System.Collections.Generic.Dictionary<string, object> Data = new System.Collections.Generic.Dictionary<string, object>();
            Data.Add("p", enPacket);


            BeatRequest httpControl = new BeatRequest();
            if (httpControl.RequestPost(URL, Data, "beatPlayerWindows") == false)
            {
                error.result = "1";
                error.sys_errorcode = BeatErrorCode.error_code.e_courseUrl.ToString();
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
                BeatProtocol.hBeatProtocol.mediaDataList.SetCourseInfo_Json(mkey, dnPacket);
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
