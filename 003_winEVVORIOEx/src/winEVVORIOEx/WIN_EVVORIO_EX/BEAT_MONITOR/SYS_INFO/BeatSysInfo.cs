using System.Collections.Generic;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO
{
    class BeatSysInfo
    {
        public BeatSysInfo_Process siProcess = new BeatSysInfo_Process();
        public BeatSysinfo_Windows siWindow = new BeatSysinfo_Windows();
        public BeatSysInfo_IpAddresss siIpaddress = new BeatSysInfo_IpAddresss();
        public BeatSysInfo_HDMI siHdmi = new BeatSysInfo_HDMI();
        public BeatSysInfo_Service siService = new BeatSysInfo_Service();
        public BeatSysinfo_Netstat siNetstat = new BeatSysinfo_Netstat();
        public BeatSysinfo_BrowserExtensions siBrowserExtensions = new BeatSysinfo_BrowserExtensions();
        public BeatSysinfo_BrowserCapture siBrowserCapture = new BeatSysinfo_BrowserCapture();
        public BeatSysinfo_ShellScripts siShellScripts = new BeatSysinfo_ShellScripts();


        public BeatSysInfo()
        {
        }

        public void ProcessLock()
        {
            siProcess.DataLock();
        }

        public void ProcessUnLock()
        {
            siProcess.DataUnLock();
        }


        public void Load()
        {
            BeatLog.hBeatLog.WriteSysLog(LIB.LOG.GeneralLog.type.message, "BeatSysInfo Load");
            siProcess.Load();
            siWindow.Load();
            siHdmi.Load();
            siService.Load();
            siNetstat.Load();
            siBrowserExtensions.Load();
            siBrowserCapture.Load();
            siShellScripts.Load();
            BeatLog.hBeatLog.WriteSysLog(LIB.LOG.GeneralLog.type.message, "BeatSysInfo Load End");
        }

        public void RefreshEnumWindow()
        {
            siWindow.RefreshEnumWindow();
        }

        public Dictionary<int, BeatSysInfoItem.Process> GetSysInfoProcess()
        {
            return siProcess.processDic;
        }
    }

    class BeatSysInfoConfig
    {
        static public BeatSysInfoConfig BeatSysInfoConfigObj = null;

        static public BeatSysInfoConfig hBeatSysInfoConfig
        {
            get
            {
                if (BeatSysInfoConfigObj == null)
                {
                    BeatSysInfoConfigObj = new BeatSysInfoConfig();
                }
                return BeatSysInfoConfigObj;
            }
        }

        public BeatSysInfoConfig()
        {
        }
    }
}
