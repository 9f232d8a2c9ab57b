/*
 * Handles one beat-protocol command on a worker thread and always answers the session identified
 * by wsid with a res.beatcommand.beatporotocol JSON message. The caller sets objKey, wsid and
 * jsonCmd before Start. runCall decodes the base64 beaturi and stores its query parameters as
 * media info for wsid. It then drives the shared BeatProtocol.hBeatProtocol through prepare,
 * monitor-list refresh, start, course info and lecture info. A successful prepare also sends an
 * early noti.beatcommand.media message carrying the last play time. At the end the object removes
 * itself by objKey from BeatCmd.hBeatCmd.beatporotocolDic under a lock.
 */
using Newtonsoft.Json.Linq;
using System.Threading;
using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;
using winEVVORIOEx.IXTEZO.STM_USER;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR;

namespace winEVVORIOEx.IXTEZO.STM_SERVICE.CMD
{
    class BeatCmd_Beatporotocol
    {
        public string objKey;
        public string wsid;
        public JObject jsonCmd;
        public Thread runThread;

        public BeatCmd_Beatporotocol()
        {

        }

        public void Start()
        {
            // Each Start creates a new thread; Stop has no body, so once started the work runs to
            // completion.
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
            string beaturi;
            string base64decode;
            string beatUrl;
            string[] arrBeatUrl;
            System.Collections.Specialized.NameValueCollection mediaInfoNVC;
            int lastTime;
            string reportUrl;
            string verResultStr;
            string saveJsonStr;
            try
            {
                // The media entry for wsid is created before the command is read, so it exists
                // even when the command turns out malformed.
                BeatProtocol.hBeatProtocol.mediaDataList.AddMedia(wsid);
                // Both beaturi and beat_domain must be present: a missing key makes ToString
                // throw, which the catch turns into error 2029.
                beaturi = jsonCmd["beaturi"].ToString();
                string beat_domain = jsonCmd["beat_domain"].ToString();
                if(beaturi.Length <= 0)
                {
                    beatError.result = "1";
                    beatError.errorcode = "2029"; // 애플리케이션요청 비트코드 패킷이 비어있음
                }
                else
                {
                    winEVVORIOEx.WIN_EVVORIO_EX.LOG.BeatLog.hBeatLog.WriteRecvWebToEvvorio("beaturi - " + beaturi);
                    // 1. base64 디코딩
                    byte[] arraydecode;
                    arraydecode = System.Convert.FromBase64String(beaturi);
                    base64decode = System.Text.Encoding.UTF8.GetString(arraydecode);
                    arrBeatUrl = base64decode.Split('?');
                    beatUrl = arrBeatUrl[1];

                    if(beatUrl.Length <= 0)
                    {
                        beatError.result = "1";
                        beatError.errorcode = "2029"; // 애플리케이션요청 비트코드 패킷이 비어있음
                    }
                    else
                    {
                        // 2. 파라메타 분석
                        mediaInfoNVC = System.Web.HttpUtility.ParseQueryString(beatUrl);
                        // Stores the full decoded URL and the parsed pairs under wsid before any
                        // protocol request is made.
                        BeatProtocol.hBeatProtocol.mediaDataList.SetMediaInfo_NVC(wsid, base64decode, ref mediaInfoNVC);

                        // 3. 비트프로토콜 시작 준비
                        beatError = BeatProtocol.hBeatProtocol.Request_PlayLog(wsid, WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequestType.playlog_type.prepare);
                        // A failed prepare sends no notification but does not stop the flow: the
                        // monitor steps and the start request still run, and the start result
                        // replaces beatError.
                        if (beatError.result == "0")
                        {
                            // 성공하면 성공 응답 패킷 만들기
                            lastTime = BeatProtocol.hBeatProtocol.mediaDataList.GetOptInfo_movieLastTime(wsid);
                            JObject objResNotiBeatMedia = new JObject();
                            objResNotiBeatMedia.Add("command", "noti.beatcommand.media");
                            objResNotiBeatMedia.Add("lasttime", lastTime);
                            objResNotiBeatMedia.Add("result", "0");
                            objResNotiBeatMedia.Add("errorcode", "0");
                            objResNotiBeatMedia.Add("errormsg", "");
                            objResNotiBeatMedia.Add("sys_errorcode", "0");
                            objResNotiBeatMedia.Add("sys_errormsg", "");
                            saveJsonStr = objResNotiBeatMedia.ToString();
                            BeatService.hBeatService.SendJsonWsid(wsid, saveJsonStr);
                        }
                       
                        // 4.모니터링 데이터를 가져온다.

                        verResultStr = "";
                        // The report list URL keys the monitor data. If DownloadVer succeeds and
                        // IsVerCheck accepts the fetched version, the stored list is kept.
                        // Otherwise the full list is downloaded and made the active inspect target
                        // before monitoring starts.
                        reportUrl = BeatProtocol.hBeatProtocol.mediaDataList.GetOptInfo_reportList(wsid);

                        // 로컬 파일이 있으면 검사
                        bool bSkipMonitor = false;
                        WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_MonitorList localMAPReq = new WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_MonitorList();
                        if (localMAPReq.DownloadVer(reportUrl, ref verResultStr))
                        {
                            if (BeatMonitor.hBeatMonitor.IsVerCheck(reportUrl, verResultStr))
                            {
                                // 기존파일 유지
                                bSkipMonitor = true;
                            }
                        }
                        if (!bSkipMonitor)
                        {
                            WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_MonitorList monitorListReq = new WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_MonitorList();
                            if (monitorListReq.Download(reportUrl))
                            {
                                BeatMonitor.hBeatMonitor.AddInspectTarget(reportUrl, monitorListReq.saveXmlText, monitorListReq.creatDate);
                                BeatMonitor.hBeatMonitor.SelectInspectTarget(reportUrl);

                                // 모니터 시작
                                BeatMonitor.hBeatMonitor.InspectPlayPlus();
                            }
                            // Set whenever the version check did not skip the download, even if
                            // the full download failed.
                            BeatProtocol.hBeatProtocol.mediaDataList.SetMediaInfo_BeatProtocolCheck(wsid, true);
                        }

                        // 5. 재생 및 수강 상태 로그 저장
                        beatError = BeatProtocol.hBeatProtocol.Request_PlayLog(wsid, WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequestType.playlog_type.start);
                        if (beatError.result == "0")
                        {
                            //6. courseinfo 전송(2020-09-10)
                            beatError = BeatProtocol.hBeatProtocol.Request_CourseInfo(wsid);
                            if (beatError.result == "0")
                            {
                                //7. lectureinfo 전송
                                beatError = BeatProtocol.hBeatProtocol.Request_LectureInfo(wsid);
                            }
                        }
                    }

                }

            }
            catch (System.Exception)
            {
                // Any exception becomes result 1 with code 2029; the other beatError fields keep
                // whatever the last completed request set.
                beatError.result = "1";
                beatError.errorcode = "2029"; // 애플리케이션요청 비트코드 패킷이 비어있음
            }

            // The response is sent on every path, including after an exception, and carries the
            // app version alongside the error fields.
            JObject objResBeatporotocol = new JObject();
            objResBeatporotocol.Add("command", "res.beatcommand.beatporotocol");
            objResBeatporotocol.Add("result", beatError.result);
            objResBeatporotocol.Add("errorcode", beatError.errorcode);
            objResBeatporotocol.Add("errormsg", beatError.errormsg);
            objResBeatporotocol.Add("sys_errorcode", beatError.sys_errorcode);
            objResBeatporotocol.Add("sys_errormsg", beatError.sys_errormsg);
            objResBeatporotocol.Add("version", BeatProtocol.hBeatProtocol.commonData.appData.appVersion);
            saveJsonStr = objResBeatporotocol.ToString();
            BeatService.hBeatService.SendJsonWsid(wsid, saveJsonStr);
            // Locked because this runs on the worker thread while the dictionary is shared through
            // BeatCmd.hBeatCmd; removal comes last, so the entry exists for the whole run.
            lock (BeatCmd.hBeatCmd.beatporotocolDic) BeatCmd.hBeatCmd.beatporotocolDic.Remove(objKey);
        }
    }
}
