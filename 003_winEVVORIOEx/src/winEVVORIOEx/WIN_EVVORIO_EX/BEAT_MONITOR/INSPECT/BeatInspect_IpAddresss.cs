using System;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///접속 중인 원격 IP 주소로 검사
    ///</summary>
    class BeatInspect_IpAddresss
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_IpAddresss()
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
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_IpAddresss ");

            bool bInspect = false;

            try
            {
                BeatSysinfo_Netstat siNetstat = BeatMonitor.hBeatMonitor.beatSysInfo.siNetstat;
                BeatInspectTarget.Item targetItem = target.GetItem(BeatInspectTarget.item_type.IpAddresss);

                if (targetItem != null)
                {
                    siNetstat.LoadNetstat();

                    foreach (BeatInspectTarget.Entry targetEntry in targetItem.entryList)
                    {
                        if (siNetstat.Check(targetEntry.value) == true)
                        {
                            BeatInspect_Noti.Noti_Entry(targetEntry, BeatInspectTarget.item_type.IpAddresss, null, null);
                            bInspect = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatInspect_IpAddresss " + e.Message);
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_IpAddresss end ");
            return bInspect;
        }
    }
}
