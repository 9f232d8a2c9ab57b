using Newtonsoft.Json.Linq;
using System;
using System.Text;
using winEVVORIOEx.LIB;
using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;
using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST;
using winEVVORIOEx.IXTEZO.STM_USER;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR
{
    class BeatMonitor
    {
        static public BeatMonitor BeatMonitorObj = null;
        
        public System.Threading.Thread monitorQThread = null;

        static public BeatMonitor hBeatMonitor
        {
            get
            {
                if (BeatMonitorObj == null)
                {
                    BeatMonitorObj = new BeatMonitor();
                }
                return BeatMonitorObj;
            }
        }


        public SYS_INFO.BeatSysInfo beatSysInfo = new SYS_INFO.BeatSysInfo();
        public BeatInspect beatInspect = new BeatInspect();
        public BeatMonitorNoti monitorNoti = new BeatMonitorNoti();

        public QLockBuffer<BeatMonitorNoti.detectedNoti> monitorQBuffer = new QLockBuffer<BeatMonitorNoti.detectedNoti>();
        public QLockBuffer<BeatMonitorNoti.detectedNoti> monitorQBufferUI = new QLockBuffer<BeatMonitorNoti.detectedNoti>();

        public BeatMonitor()
        {
        }

        public void Load()
        {
            BeatMonitorNoti.m_monitorNotiCB = BeatMonitorNotiCallback;
            beatSysInfo.Load();
            beatInspect.Load();
            monitorQThread = new System.Threading.Thread(monitorQThreadCall);
            monitorQThread.Start();
        }

        public bool IsVerCheck(string targetkey, string xmlVer)
        {
            return beatInspect.IsVerCheck(targetkey, xmlVer);
        }
        public void SelectInspectTarget(string targetkey)
        {
            beatInspect.SelectTarget(targetkey);
            
        }

        public void AddInspectTarget(string targetKey, string xmlText, string creatDate)
        {
            beatInspect.AddTarget(targetKey, xmlText, creatDate);
        }

        public void InspectPlayPlus()
        {
            beatInspect.InspectPlayPlus();
        }

        public void InspectPlayMinus()
        {
            beatInspect.InspectPlayMinus();
        }

        public void BeatMonitorNotiCallback(BeatMonitorNoti.detectedNoti detectedNoti)
        {
            monitorQBuffer.Put(detectedNoti);
            if(BeatMonitorConfig.hBeatMonitorConfig.bMonitorQBufferUI)
            {
                monitorQBufferUI.Put(detectedNoti);
            }
        }

        public void monitorQThreadCall()
        {
            while (true)
            {
                BeatMonitorNoti.detectedNoti detectedNoti = hBeatMonitor.monitorQBuffer.GetWait();
                if( detectedNoti == null )
                {
                    break;
                }

                if( detectedNoti.bVirtualCheck )
                {
                    BeatProtocol.hBeatProtocol.mediaDataList.UserLock();
                    try
                    {
                        string result = "0";
                        string errorcode = "0";
                        if (detectedNoti.isVM == true)
                        {
                            result = "1";
                            errorcode = "1202";
                        } 
                        else if (detectedNoti.IsRS == true)
                        {
                            result = "1";
                            errorcode = "1201";
                        }
                        else if (detectedNoti.isIDM == true)
                        {
                            result = "1";
                            errorcode = "1203";
                        }

                        var jo = new Newtonsoft.Json.Linq.JObject();
                        jo.Add("command", "noti.beatcommand.virtual");
                        jo.Add("result", result);
                        jo.Add("errorcode", errorcode);
                        jo.Add("errormsg", "");
                        jo.Add("sys_errorcode", "0");
                        jo.Add("sys_errormsg", "");
                        jo.Add("isVM", detectedNoti.isVM);
                        jo.Add("IsRS", detectedNoti.IsRS);
                        jo.Add("isIDM", detectedNoti.isIDM);

                        string payload = jo.ToString();
                        var base64Bytes = Encoding.UTF8.GetBytes(payload);
                        var base64String = Convert.ToBase64String(base64Bytes);

                        foreach (var keyValue in BeatProtocol.hBeatProtocol.mediaDataList.mediaDataDic)
                        {
                            if (keyValue.Value.mediaInfo.bStopPlay == false)
                            {
                                keyValue.Value.mediaInfo.bStopPlay = true;
                                BeatService.hBeatService.SendWsid(keyValue.Value.mkey, base64String);
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();
                }
                else if( detectedNoti.bStopPlaying )
                {
                    BeatProtocol.hBeatProtocol.mediaDataList.UserLock();
                    try
                    {
                        var jo = new Newtonsoft.Json.Linq.JObject();
                        jo.Add("command", "noti.beatcommand.monitor");
                        jo.Add("errorcode", "0");
                        jo.Add("netryName", detectedNoti.entryName );
                        jo.Add("value", detectedNoti.value);
                        jo.Add("description", detectedNoti.description);
                        jo.Add("message", detectedNoti.message);
                        jo.Add("emessage", detectedNoti.emessage);
                        jo.Add("ReportToServer", detectedNoti.bReportToServer);
                        jo.Add("StopPlaying", true);
                        jo.Add("KillProcess", detectedNoti.bKillProcess);
                        jo.Add("CaseSentensive", detectedNoti.bCaseSensitive);
                        jo.Add("filePath", detectedNoti.filePath);
                        jo.Add("allowPlay", detectedNoti.allowPlay);
                        jo.Add("idx", detectedNoti.idx);
                        jo.Add("CheckKillProcess", detectedNoti.bCheckKillProcess);

                        string payload = jo.ToString();
                        var base64Bytes = Encoding.UTF8.GetBytes(payload);
                        var base64String = Convert.ToBase64String(base64Bytes);

                        foreach (var keyValue in BeatProtocol.hBeatProtocol.mediaDataList.mediaDataDic)
                        {
                            if (keyValue.Value.mediaInfo.bStopPlay == false)
                            {
                                keyValue.Value.mediaInfo.bStopPlay = true;
                                BeatService.hBeatService.SendWsid(keyValue.Value.mkey, base64String);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WIN_EVVORIO_EX.LOG.BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.error, "BeatMonitor stopPlaying " + ex.Message);
                    }
                    BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();
                }

                if( detectedNoti.bReportToServer )
                {
                    BeatProtocol.hBeatProtocol.mediaDataList.UserLock();
                    try
                    {
                        foreach (var keyValue in BeatProtocol.hBeatProtocol.mediaDataList.mediaDataDic)
                        {
                            var requestObj = new BeatRequest_CaptureLog();

                            string payload = "";
                            payload += $"netryName : {detectedNoti.entryName}";
                            payload += $", value : {detectedNoti.value}";
                            payload += $", description : {detectedNoti.description}";
                            payload += $", message : {detectedNoti.message}";
                            payload += $", emessage : {detectedNoti.emessage}";
                            payload += $", ReportToServer : {detectedNoti.bReportToServer.ToString()}";
                            payload += $", StopPlaying : {detectedNoti.bStopPlaying.ToString()}";
                            payload += $", KillProcess : {detectedNoti.bKillProcess.ToString()}";
                            payload += $", CaseSentensive : {detectedNoti.bCaseSensitive.ToString()}";
                            payload += $", allowPlay : {detectedNoti.allowPlay}";
                            payload += $", idx : {detectedNoti.idx}";
                            payload += $", filePath : {detectedNoti.filePath}";


                            requestObj.inData.member_id = keyValue.Value.mediaInfo.userId;
                            requestObj.inData.lookout_process_id = detectedNoti.process_id;
                            requestObj.inData.lookout_process_name = detectedNoti.value;
                            requestObj.inData.description = detectedNoti.description;
                            requestObj.inData.capture_body = payload;
                            requestObj.inData.reportUrl = keyValue.Value.siteInfo.reportUrl;

                            requestObj.SendPacket(keyValue.Value.mkey);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    BeatProtocol.hBeatProtocol.mediaDataList.UserUnLock();
                }
            }
        }

    }

    class BeatMonitorConfig
    {
        static public BeatMonitorConfig BeatMonitorConfigObj = null;

        public string processListUrl = "http://auth.example/AuthServer/xml/ex.txt";

        public int beatInspectInterval = 100;
        public int beatInspectThreadInterval = 1000;

        public bool bMonitorQBufferUI = false;
        public bool bMonitorTest = false;

        static public BeatMonitorConfig hBeatMonitorConfig
        {
            get
            {
                if (BeatMonitorConfigObj == null)
                {
                    BeatMonitorConfigObj = new BeatMonitorConfig();
                }
                return BeatMonitorConfigObj;
            }
        }

        public BeatMonitorConfig()
        {
        }

        public void Load()
        {
        }

    }
}
