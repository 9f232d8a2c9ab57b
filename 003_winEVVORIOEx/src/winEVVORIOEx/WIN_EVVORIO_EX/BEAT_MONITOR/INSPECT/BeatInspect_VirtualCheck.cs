using System;
using winEVVORIOEx.LIB;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///가상머신, 원격 접속, IDM 검사
    ///</summary>
    class BeatInspect_VirtualCheck
    {
        ///<summary>
        ///생성자
        ///</summary>
        public BeatInspect_VirtualCheck()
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
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_VirtualCheck ");

            bool bInspect = false;

            try
            {
                BeatDeviceIdInfo.virtualCheckInfo checkInfo = BeatDeviceIdInfo.getVirtualCheckInfo();

                if (checkInfo.isVM == true || checkInfo.IsRS == true || checkInfo.isIDM == true)
                {
                    BeatMonitorNoti.detectedNoti notiData = new BeatMonitorNoti.detectedNoti();
                    notiData.bVirtualCheck = true;
                    notiData.isVM = checkInfo.isVM;
                    notiData.IsRS = checkInfo.IsRS;
                    notiData.isIDM = checkInfo.isIDM;
                    BeatMonitorNoti.Noti_Monitor(ref notiData);

                    bInspect = true;
                }
            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatInspect_VirtualCheck " + e.Message);
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInspect_VirtualCheck end ");
            return bInspect;
        }
    }
}
