using System;
using System.Collections.Generic;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///게임바 실행 검사
    ///</summary>
    class BeatInspect_GameBar
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_GameBar()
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
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_GameBar ");

            bool bInspect = false;

            try
            {
                BeatSysInfo_Process process = BeatMonitor.hBeatMonitor.beatSysInfo.siProcess;
                List<BeatSysInfoItem.Process> processList = process.FindProcess_FileName("GameBar.exe");

                for (int i = 0; i < processList.Count; i++)
                {
                    process.KillProcess(processList[i].processId);

                    BeatMonitorNoti.Noti_Monitor("GameBar.exe", "게임바", true, false, true);
                    bInspect = true;
                }
            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatInspect_GameBar " + e.Message);
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_GameBar end ");
            return bInspect;
        }
    }
}
