using System;
using winEVVORIOEx.LIB;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///자식 창(컨트롤) 제목으로 검사
    ///</summary>
    class BeatInspect_Controls
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_Controls()
        {

        }
        ///<summary>
        ///로드
        ///</summary>
        public void Load()
        {

        }

        public bool Inspect(BeatInspectTarget target)
        {
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_Controls ");

            bool bInspect = false;

            try
            {
                BeatSysinfo_Windows windows = BeatMonitor.hBeatMonitor.beatSysInfo.siWindow;
                BeatSysInfo_Process process = BeatMonitor.hBeatMonitor.beatSysInfo.siProcess;
                BeatInspectTarget.Item targetItem = target.GetItem(BeatInspectTarget.item_type.Controls);

                if (targetItem != null)
                {
                    foreach (BeatInspectTarget.Entry targetEntry in targetItem.entryList)
                    {
                        for (int i = 0; i < windows.windowsRoot.childList.Count && bInspect == false; i++)
                        {
                            foreach (BeatSysInfoItem.Windows tmpControlItem in windows.windowsRoot.childList[i].childList)
                            {
                                ///찾기, 예외처리자이면 계속
                                if (StringCommon.ContainCheck(tmpControlItem.titleName, targetEntry.value) == false ||
                                    target.ExceptionsCheck(tmpControlItem.titleName, BeatInspectTarget.item_type.Controls) == true)
                                {
                                    continue;
                                }

                                if (targetEntry.bKillProcess == true)
                                {
                                    process.KillProcess(tmpControlItem.processId);
                                }

                                BeatInspect_Noti.Noti_Entry(targetEntry, BeatInspectTarget.item_type.Controls, tmpControlItem.processId.ToString(), tmpControlItem.titleName);

                                bInspect = true;
                                break;
                            }
                        }

                        if (bInspect == true)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatInspect_Controls " + e.Message);
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_Controls end ");
            return bInspect;
        }
    }
}
