using System;
using winEVVORIOEx.LIB;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///HDMI 장치 아이디로 검사
    ///</summary>
    class BeatInspect_HDMIDevices
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_HDMIDevices()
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
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_HDMIDevices ");

            bool bInspect = false;

            try
            {
                BeatSysInfo_HDMI siHdmi = BeatMonitor.hBeatMonitor.beatSysInfo.siHdmi;
                BeatInspectTarget.Item targetItem = target.GetItem(BeatInspectTarget.item_type.HDMIDevices);

                if (targetItem != null)
                {
                    siHdmi.RefreshHDMI();

                    foreach (BeatInspectTarget.Entry targetEntry in targetItem.entryList)
                    {
                        foreach (string displayId in siHdmi.displayList)
                        {
                            if (StringCommon.ContainCheck(displayId, targetEntry.value) == true)
                            {
                                BeatInspect_Noti.Noti_Entry(targetEntry, BeatInspectTarget.item_type.HDMIDevices, null, null);
                                bInspect = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatInspect_HDMIDevices " + e.Message);
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_HDMIDevices end ");
            return bInspect;
        }
    }
}
