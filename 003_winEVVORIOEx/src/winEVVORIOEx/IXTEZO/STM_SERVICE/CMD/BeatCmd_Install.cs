/*
 * Handles an install command on its own thread. It decodes the optcode through the external
 * program's base64Decode and parses the output as a URL whose b query parameter holds another
 * base64-encoded URL. The query pairs of that inner URL are recorded as media info for wsid. It
 * then requests site info, Request_BoolOpt and player info in turn, and only when all three
 * succeed reads the app download URL and version. A res.beatcommand.install reply goes to wsid on
 * every path, after which the object removes itself from BeatCmd.hBeatCmd.installDic by objKey
 * under a lock.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;
using winEVVORIOEx.IXTEZO.STM_USER;

namespace winEVVORIOEx.IXTEZO.STM_SERVICE.CMD
{
    class BeatCmd_Install
    {

        public string objKey;
        public string wsid;
        public JObject jsonCmd;

        public Thread runThread;

        public BeatCmd_Install()
        {

        }
        public void Start()
        {
            runThread = new Thread(runCall);
            runThread.Start();
        }
        public void Stop()
        {

        }

        public void runCall()
        {
            // 비프로토콜 작업
            BeatProtocol.BeatResultError beatError = new BeatProtocol.BeatResultError();
            string appUrl = "";
            string appVer = "";

            try
            {
                // optcode must be present, since a missing key makes ToString throw into the
                // catch.
                string optCode = jsonCmd["optcode"].ToString();
                BeatProtocol.hBeatProtocol.mediaDataList.AddMedia(wsid);
                BeatCryptCmd beatCryptCmd = new BeatCryptCmd();
                // 1. base64 decode
                if (!beatCryptCmd.base64Decode(optCode))
                {
                    // A failed run of the program, empty output, or a URL with no query or host
                    // sets sys_errorcode to e_beatcryptcmd. Exceptions instead set errorcode 2029
                    // in the catch, so the two kinds of failure arrive in different fields.
                    beatError.result = "1";
                    beatError.sys_errorcode = WIN_EVVORIO_EX.BeatErrorCode.error_code.e_beatcryptcmd.ToString(); // 빌드코드 디코딩 실패
                }
                else
                {
                    if(beatCryptCmd.dnData.Length <= 0)
                    {
                        beatError.result = "1";
                        beatError.sys_errorcode = WIN_EVVORIO_EX.BeatErrorCode.error_code.e_beatcryptcmd.ToString(); // 빌드코드 디코딩 실패
                    }
                    else
                    {
                        // 비트코드 파싱
                        Uri beatURL = new Uri(beatCryptCmd.dnData);
                        if (beatURL.Query.Length <= 0 || beatURL.Host.Length <= 0)
                        {
                            beatError.result = "1";
                            beatError.sys_errorcode = WIN_EVVORIO_EX.BeatErrorCode.error_code.e_beatcryptcmd.ToString(); // 빌드코드 디코딩 실패
                        }
                        else
                        {
                            // 최초파싱
                            byte[] arraydecode = System.Convert.FromBase64String(beatURL.Query.Replace("?b=", "").Replace("%00", ""));
                            string bodecode = System.Text.Encoding.UTF8.GetString(arraydecode);
                            // 파라메타 파싱
                            System.Collections.Specialized.NameValueCollection urlParam;
                            // Takes the text between the first and second '?' of the inner URL; an
                            // inner URL without '?' throws IndexOutOfRangeException.
                            urlParam = System.Web.HttpUtility.ParseQueryString(bodecode.Split('?')[1]);
                            BeatProtocol.hBeatProtocol.mediaDataList.SetMediaInfo_NVC(wsid, bodecode, ref urlParam);
                            // 2. 사이트 정보
                            beatError = BeatProtocol.hBeatProtocol.Request_SiteInfo(wsid);
                            if (beatError.result == "0")
                            {
                                // 3. 모든 기능은 true
                                beatError = BeatProtocol.hBeatProtocol.Request_BoolOpt(wsid);
                                if (beatError.result == "0")
                                {
                                    // 4. 플레이어 정보
                                    beatError = BeatProtocol.hBeatProtocol.Request_PlayerInfo(wsid);
                                    // appUrl and appVer stay empty unless all three requests
                                    // succeed, and the reply sends them either way.
                                    if (beatError.result == "0")
                                    {
                                        // 5. App 실행파일
                                        BeatProtocol.hBeatProtocol.mediaDataList.GetPlayInfo(wsid, ref appUrl, ref appVer);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
                beatError.result = "1";
                beatError.errorcode = "2029"; // 애플리케이션요청 비트코드 패킷이 비어있음
            }
            JObject objResNotiBeatMedia = new JObject();
            objResNotiBeatMedia.Add("command", "res.beatcommand.install");
            objResNotiBeatMedia.Add("result", beatError.result);
            objResNotiBeatMedia.Add("errorcode", beatError.errorcode);
            objResNotiBeatMedia.Add("errormsg", beatError.errormsg);
            objResNotiBeatMedia.Add("sys_errorcode", beatError.sys_errorcode);
            objResNotiBeatMedia.Add("sys_errormsg", beatError.sys_errormsg);
            objResNotiBeatMedia.Add("appCurVersion", BeatProtocol.hBeatProtocol.commonData.appData.appVersion);
            objResNotiBeatMedia.Add("appDownloadUrl", appUrl);
            objResNotiBeatMedia.Add("appVersion", appVer);
            string saveJsonStr = objResNotiBeatMedia.ToString();
            BeatService.hBeatService.SendJsonWsid(wsid, saveJsonStr);
            // Removal by objKey comes after the reply and is locked because the dictionary is
            // shared through BeatCmd.hBeatCmd while this runs on the worker thread.
            lock (BeatCmd.hBeatCmd.installDic) BeatCmd.hBeatCmd.installDic.Remove(objKey);
        }
    }
}
