using System;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///브라우저 화면 공유 검사
    ///</summary>
    class BeatInspect_BrowserCapture
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_BrowserCapture()
        {

        }
        ///<summary>
        ///로드
        ///</summary>
        public void Load()
        {

        }

        public bool Inspect()
        {
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_BrowserCapture ");

            bool bInspect = false;

            try
            {
                BeatSysinfo_BrowserCapture siBrowserCapture = BeatMonitor.hBeatMonitor.beatSysInfo.siBrowserCapture;

                if (siBrowserCapture.CheckChrome() == true || siBrowserCapture.CheckFirefox() == true)
                {
                    BeatMonitorNoti.detectedNoti notiData = new BeatMonitorNoti.detectedNoti();
                    notiData.value = siBrowserCapture.checkString;
                    notiData.description = "브라우저 화면 공유";
                    notiData.bStopPlaying = true;
                    notiData.entryName = "BrowserCapture";
                    BeatMonitorNoti.Noti_Monitor(ref notiData);

                    bInspect = true;
                }
            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatInspect_BrowserCapture " + e.Message);
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_BrowserCapture end ");
            return bInspect;
        }
    }
}
