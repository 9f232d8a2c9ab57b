/*
 * Checks the window list against the configured WindowClasses patterns. For each entry, it scans
 * the top-level window items and tests each class name with the entry pattern, then with the
 * exception patterns. At the first window that matches and is not excepted, it optionally kills
 * the owning process, sends one notice and stops. Exceptions are logged, and the method returns
 * whether a detection was made.
 */
using System;
using winEVVORIOEx.LIB;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///창 클래스이름으로 검사
    ///</summary>
    class BeatInspect_WindowClasses
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_WindowClasses()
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
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_WindowClasses ");

            bool bInspect = false;

            try
            {
                BeatSysinfo_Windows windows = BeatMonitor.hBeatMonitor.beatSysInfo.siWindow;
                BeatSysInfo_Process process = BeatMonitor.hBeatMonitor.beatSysInfo.siProcess;
                BeatInspectTarget.Item targetItem = target.GetItem(BeatInspectTarget.item_type.WindowClasses);

                // When no WindowClasses item is configured, nothing is scanned and the result
                // stays false.
                if (targetItem != null)
                {
                    foreach (var targetEntry in targetItem.entryList)
                    {
                        // Only the direct children of windowsRoot are scanned.
                        for (int i = 0; i < windows.windowsRoot.childList.Count; i++)
                        {
                            BeatSysInfoItem.Windows tmpWindowItem = windows.windowsRoot.childList[i];

                            ///찾기
                            bInspect = StringCommon.ContainCheck(tmpWindowItem.className, targetEntry.value);

                            ///찾았으면 처리
                            if (bInspect == true)
                            {

                                ///예외처리
                                bool bException = false;
                                foreach (var exceptionEntry in targetItem.exceptionsList)
                                {
                                    string sException = exceptionEntry.value;
                                    // Exceptions use the same class name. For example, the entry
                                    // "*Capture*" with the exception "MyCaptureHost" skips only
                                    // that exact class.
                                    if (StringCommon.ContainCheck(tmpWindowItem.className, sException) == true)
                                    {
                                        bException = true;
                                        break;
                                    }
                                }

                                ///예외처리자이면 계속
                                if (bException == true)
                                {
                                    // Clearing the flag lets the scan go on to the next window
                                    // instead of reporting an excepted one.
                                    bInspect = false;
                                }
                                else
                                {
                                    if (targetEntry.bKillProcess == true)
                                    {
                                        // The process that owns the window is killed, which closes
                                        // every window of that process and not just this one.
                                        process.KillProcess(tmpWindowItem.processId);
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
                                    notiData.process_id = tmpWindowItem.processId.ToString();
                                    // process_name holds the window title here, not an executable
                                    // name.
                                    notiData.process_name = tmpWindowItem.titleName;
                                    notiData.entryName = BeatInspectTarget.item_type.WindowClasses.ToString();
                                    BeatMonitorNoti.Noti_Monitor(ref notiData);

                                    // Only the first detected window gets a notice, so one call
                                    // sends at most one notice.
                                    break;
                                }
                            }
                        }

                        if (bInspect == true)
                        {
                            // Exits the entry loop after a detection; the remaining entries are
                            // not tried.
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and bInspect is returned as it stood, so a kill done before
                // the failure stays done.
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatInspect_WindowClasses " + e.Message);
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_WindowClasses end ");
            return bInspect;
        }
    }
}
