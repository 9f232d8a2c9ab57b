using System.Management;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO
{
    class BeatSysInfo_IpAddresss
    {

        public BeatSysInfo_IpAddresss()
        {
        }
    }
}
