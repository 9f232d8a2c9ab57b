using System;
using System.Collections.Generic;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///프로세스 파일이름으로 검사
    ///</summary>
    class BeatInspect_Process
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_Process()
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
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_Process ");

            bool bInspect = false;

            try
            {
                BeatInspectTarget.Item targetItem = target.GetItem(BeatInspectTarget.item_type.ExeFiles);
                BeatSysInfo_Process process = BeatMonitor.hBeatMonitor.beatSysInfo.siProcess;

                if (targetItem != null)
                {
                    foreach (BeatInspectTarget.Entry targetEntry in targetItem.entryList)
                    {
                        System.Threading.Thread.Sleep(1);

                        List<BeatSysInfoItem.Process> processList = process.FindProcess_FileName(targetEntry.value);
                        if (processList.Count > 0)
                        {
                            for (int i = 0; i < processList.Count; i++)
                            {
                                ///예외처리자이면 계속
                                if (target.ExceptionsCheck(processList[i].fileName, BeatInspectTarget.item_type.ExeFiles) == true)
                                {
                                    continue;
                                }

                                if (targetEntry.bKillProcess == true)
                                {
                                    process.KillProcess(processList[i].processId);
                                }

                                BeatInspect_Noti.Noti_Entry(targetEntry, BeatInspectTarget.item_type.ExeFiles, processList[i].processId.ToString(), processList[i].name);

                                bInspect = true;
                            }

                            if (bInspect == true)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatInspect_Process " + e.Message);
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_Process end ");
            return bInspect;
        }
    }
}
