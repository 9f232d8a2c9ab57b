using System;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///쉘 스크립트 결과로 검사
    ///</summary>
    class BeatInspect_ShellScripts
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_ShellScripts()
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
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_ShellScripts ");

            bool bInspect = false;

            try
            {
                BeatSysinfo_ShellScripts siShellScripts = BeatMonitor.hBeatMonitor.beatSysInfo.siShellScripts;
                BeatInspectTarget.Item targetItem = target.GetItem(BeatInspectTarget.item_type.shellscripts);

                if (targetItem != null)
                {
                    foreach (BeatInspectTarget.Entry targetEntry in targetItem.entryList)
                    {
                        if (siShellScripts.Check(target.GetShellScriptText(targetEntry.value)) == true)
                        {
                            BeatInspect_Noti.Noti_Entry(targetEntry, BeatInspectTarget.item_type.shellscripts, null, null);
                            bInspect = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatInspect_ShellScripts " + e.Message);
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_ShellScripts end ");
            return bInspect;
        }
    }
}
