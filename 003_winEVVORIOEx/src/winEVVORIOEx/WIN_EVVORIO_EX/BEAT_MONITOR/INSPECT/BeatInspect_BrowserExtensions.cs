using System;
using winEVVORIOEx.LIB;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///브라우저 확장 프로그램 아이디로 검사
    ///</summary>
    class BeatInspect_BrowserExtensions
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_BrowserExtensions()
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
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_BrowserExtensions ");

            bool bInspect = false;

            try
            {
                BeatSysinfo_BrowserExtensions siBrowserExtensions = BeatMonitor.hBeatMonitor.beatSysInfo.siBrowserExtensions;
                BeatInspectTarget.Item targetItem = target.GetItem(BeatInspectTarget.item_type.BrowserExtensions);

                if (targetItem != null)
                {
                    foreach (BeatInspectTarget.Entry targetEntry in targetItem.entryList)
                    {
                        foreach (string extensionId in siBrowserExtensions.extensionList)
                        {
                            if (StringCommon.ContainCheck(extensionId, targetEntry.value) == true)
                            {
                                BeatInspect_Noti.Noti_Entry(targetEntry, BeatInspectTarget.item_type.BrowserExtensions, null, null);
                                bInspect = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatInspect_BrowserExtensions " + e.Message);
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_BrowserExtensions end ");
            return bInspect;
        }
    }
}
