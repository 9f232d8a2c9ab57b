/*
 * Checks running processes against the configured Signers entries. For each entry in turn, it asks
 * the shared process info for processes that match the entry's signer value. It then drops any
 * process whose file name matches an exception pattern. Each remaining process is killed if the
 * entry asks for that, and each gets a detection notice with process and file details. The method
 * returns true as soon as one entry has at least one surviving match.
 */
using System.Collections.Generic;
using winEVVORIOEx.LIB;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    class BeatInspect_Signers
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_Signers()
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
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_Signers  ");

            bool bInspect = false;
            // There is no try block here, so a failure in the lookup, a kill or a notice reaches
            // the caller.
            BeatInspectTarget.Item targetItem = target.GetItem(BeatInspectTarget.item_type.Signers);
            BeatSysInfo_Process process = BeatMonitor.hBeatMonitor.beatSysInfo.siProcess;

            foreach (BeatInspectTarget.Entry targetEntry in targetItem.entryList)  
            {
                // A 1 ms sleep between entries keeps a long target list from holding the CPU.
                System.Threading.Thread.Sleep(1);

                List<BeatSysInfoItem.Process> matchProcessList = new List<BeatSysInfoItem.Process> ();

                List<BeatSysInfoItem.Process> processList = process.FindProcess_Signers(targetEntry.value);
                if (processList.Count>0)
                {
                    //예외처리 추가
                    for (int i = 0; i < processList.Count; i++ )
                    {
                        bool bException = false;
                        foreach (BeatInspectTarget.Exceptions exceptionEntry in targetItem.exceptionsList)
                        {
                            string sException = exceptionEntry.value;
                            // The exception patterns are compared with the process file name, not
                            // with the signer. For example, "*update*" spares any matching process
                            // whose file name contains "update".
                            if(StringCommon.ContainCheck(processList[i].fileName, sException)==true)
                            {
                                bException = true;
                                break;
                            }
                        }

                        if(bException==false)
                        {
                            matchProcessList.Add(processList[i]);
                        }
                    }


                    // Every surviving process is handled here, so one entry can kill several
                    // processes and send several notices.
                    for (int i = 0; i < matchProcessList.Count; i++)
                    {
                        if (targetEntry.bKillProcess == true)
                        {
                            // The kill comes first, and the notice that follows still reports that
                            // process id.
                            process.KillProcess(matchProcessList[i].processId);
                        }

                        BeatMonitorNoti.detectedNoti notiData = new BeatMonitorNoti.detectedNoti ();
                        notiData.value = targetEntry.value;
                        notiData.description = targetEntry.description;
                        notiData.message = targetEntry.message;
                        notiData.emessage = targetEntry.emessage;
                        notiData.bReportToServer = targetEntry.bReportToServer;
                        notiData.bStopPlaying = targetEntry.bStopPlaying;
                        notiData.bKillProcess = targetEntry.bKillProcess;
                        notiData.bCaseSensitive = targetEntry.bCaseSensitive;
                        notiData.allowPlay = targetEntry.allowPlay;
                        // entryName labels the notice as coming from the Signers check.
                        notiData.entryName = BeatInspectTarget.item_type.Signers.ToString();

                        notiData.filePath = matchProcessList[i].path;
                        notiData.fileName = matchProcessList[i].fileName;
                        notiData.process_id = matchProcessList[i].processId.ToString();
                        notiData.process_name = matchProcessList[i].name;
                        notiData.property_name = matchProcessList[i].propertyName;
                        BeatMonitorNoti.Noti_Monitor(ref notiData);
                    }


                    if (matchProcessList.Count > 0)
                    {
                        bInspect = true;

                        // The first entry with detections ends the scan, so later entries wait for
                        // the next call.
                        break;
                    }
                }
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_Signers end ");
            return bInspect;
        }
    }
}
