/*
 * Builds, encrypts, posts and decodes the player-info request. MakePacket gathers app and device
 * fields from BeatProtocol's common data plus the site id for a media key. It serializes them as
 * camel-case JSON, logs the text and stores the encrypted form in enPacket. SendPacket posts
 * enPacket to the setup URL and decrypts the reply into dnPacket. It logs the reply and, on
 * resultCode "101", saves the raw reply against the media key. MakePacket must run first on the
 * same instance, because SendPacket reads the field it sets.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;

using winEVVORIOEx.WIN_EVVORIO_EX;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.IXTEZO.STM_RESET;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.Request_Packet
{
    class BeatRequest_PlayerInfo
    {
        public string enPacket = "";
        public string dnPacket = "";

        public In_data inData = new In_data();
        public out_data outData = new out_data();

        public BeatRequest_PlayerInfo() { }

        public BeatProtocol.BeatResultError MakePacket(string mkey) {
            BeatProtocol.BeatResultError result = new BeatProtocol.BeatResultError();

            inData.appVersion = BeatProtocol.hBeatProtocol.commonData.appData.appVersion;
            inData.deviceDesc = BeatProtocol.hBeatProtocol.commonData.deviceInfo.deviceDesc;
            inData.deviceId = BeatProtocol.hBeatProtocol.commonData.deviceInfo.deviceId;
            inData.osType = BeatProtocol.hBeatProtocol.commonData.deviceInfo.osType;
            inData.osVersion = BeatProtocol.hBeatProtocol.commonData.deviceInfo.osVersion;
            inData.type = "playerInfo";
            inData.version = "1.1";

            inData.siteId = BeatProtocol.hBeatProtocol.mediaDataList.GetMediaInfo_siteId(mkey);
            // An empty site id marks the result as failed but does not return, so the packet is
            // still built and encrypted. The returned result still carries "1", so
            // Request_PlayerInfo skips SendPacket.
            if (inData.siteId.Length <= 0)
            {
                result.result = "1";
                result.sys_errorcode = BeatErrorCode.error_code.e_mediakey.ToString();
            }

            // The camel-case resolver keeps the JSON keys as appVersion, deviceId and so on.
            // Indented output adds line breaks, which are encrypted along with the text.
            String sInputParam = JsonConvert.SerializeObject(inData, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() });
            BeatLog.hBeatLog.WriteSendEvvorioToServer(sInputParam);

            // An empty string from Encrypt_ASE counts as failure; otherwise the earlier result,
            // success or site-id failure, is returned unchanged.
            enPacket = BeatCrypto.Encrypt_ASE(sInputParam);
            if (enPacket.Length <= 0)
            {
                result.result = "1";
                result.sys_errorcode = BeatErrorCode.error_code.e_Encrypt_ASE.ToString();
                return result;
            }
            return result;
        }
        public BeatProtocol.BeatResultError SendPacket(string mkey) {
            BeatProtocol.BeatResultError result = new BeatProtocol.BeatResultError();

            String szPostUrl = BeatProtocol.hBeatProtocol.commonData.urlInfo.setupMobileUrl;
            if (szPostUrl.Length <= 0)
            {
                result.result = "1";
                result.sys_errorcode = BeatErrorCode.error_code.e_setupMobileUrl.ToString();
                return result;
            }

            Dictionary<string, object> postParams = new Dictionary<string, object>();
            // The encrypted packet travels in a single form field named "p".
            postParams.Add("p", enPacket);


            BeatRequest clsBeatRequest = new BeatRequest();
            // A failed post is reported with the same e_setupMobileUrl code as a missing URL, so
            // the two cases share one sys_errorcode.
            if(clsBeatRequest.RequestMultipart(szPostUrl, postParams, "beatPlayerWindows") == false)
            {
                result.result = "1";
                result.sys_errorcode = BeatErrorCode.error_code.e_setupMobileUrl.ToString();
                return result;
            }

            dnPacket = BeatCrypto.Decrypt_ASE(clsBeatRequest.sResultPacket);

            if (dnPacket.Length <= 0)
            {
                result.result = "1";
                result.sys_errorcode = BeatErrorCode.error_code.e_Decrypt_ASE.ToString();
                return result;
            }

            BeatLog.hBeatLog.WriteRecvEvvorioToServer(dnPacket);
            // Keys absent from the reply keep out_data's "" defaults, because Json.NET sets only
            // the members present in the JSON.
            outData = Newtonsoft.Json.JsonConvert.DeserializeObject<out_data>(dnPacket);
            // Only resultCode "101" counts as success. The stored value is the decrypted JSON
            // text, not outData.
            if (outData.resultCode == "101")
            {
                BeatProtocol.hBeatProtocol.mediaDataList.SetPlayerInfo_Json(mkey, dnPacket);
            }
            else
            {
                // Offsets the server retCode by 1000, so "5" gives errorcode "1005". A non-numeric
                // retCode leaves errorcode at "0", while result still becomes "1".
                if (int.TryParse(outData.retCode, out int nRetCode))
                {
                    result.errorcode = (1000 + nRetCode).ToString();
                }
                result.result = "1";
            }

            return result;
        }


        /// <summary>
        /// Request body; each public field name becomes a JSON key.
        /// </summary>
        public class In_data
        {
            public String appVersion;
            public String deviceDesc;
            public String deviceId;
            public String osType;
            public String osVersion;

            public String type;
            public String version;
            public String siteId;
        }


        /// <summary>
        /// Reply fields default to "" so that keys the reply omits read as empty text rather than
        /// null.
        /// </summary>
        public class out_data
        {
            public String type = "";
            public String osType = "";
            public String version = "";
            public String siteId = "";

            public String resultCode = "";
            public String retCode = "";
            public String errorMsg = "";

            public string appDownloadUrl = "";
            public string appVersion = "";
        }
    }
}
