using System;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR
{
    class BeatMonitorNoti
    {
        public class detectedNoti
        {
            public string entryName;
            public string filePath;
            public string fileName;
            public string titleName;
            public string value;
            public string description;
            public string message;
            public string emessage;
            public bool bReportToServer;
            public bool bStopPlaying;
            public bool bKillProcess;
            public bool bCaseSensitive;
            public string allowPlay;
            public string idx;
            public bool bCheckKillProcess;

            public string process_id;
            public string process_name;

            public string property_name;

            public bool bVirtualCheck;
            public bool isVM;
            public bool IsRS;
            public bool isIDM;
        }
        public delegate void BeatMonitorNotiCallback(detectedNoti detectedNoti);


        public static BeatMonitorNotiCallback m_monitorNotiCB;

        public BeatMonitorNoti()
        {
        }
        public static void Noti_Monitor(ref detectedNoti detectedNoti)
        {
            Console.WriteLine(detectedNoti.value + detectedNoti.description + detectedNoti.message + detectedNoti.emessage);
            detectedNoti detectedInfo = new detectedNoti();
            detectedInfo.value = detectedNoti.value;
            detectedInfo.description = detectedNoti.description;
            detectedInfo.message = detectedNoti.message;
            detectedInfo.emessage = detectedNoti.emessage;
            detectedInfo.bReportToServer = detectedNoti.bReportToServer;
            detectedInfo.bStopPlaying = detectedNoti.bStopPlaying;
            detectedInfo.bKillProcess = detectedNoti.bKillProcess;
            detectedInfo.bCheckKillProcess = detectedNoti.bCheckKillProcess;
            detectedInfo.bCaseSensitive = detectedNoti.bCaseSensitive;
            detectedInfo.allowPlay = detectedNoti.allowPlay;
            detectedInfo.idx = detectedNoti.idx;
            detectedInfo.entryName = detectedNoti.entryName;
            detectedInfo.filePath = detectedNoti.filePath;
            detectedInfo.fileName = detectedNoti.fileName;
            detectedInfo.titleName = detectedNoti.titleName;
            detectedInfo.process_id = detectedNoti.process_id;
            detectedInfo.process_name = detectedNoti.process_name;

            detectedInfo.bVirtualCheck = detectedNoti.bVirtualCheck;
            detectedInfo.isVM = detectedNoti.isVM;
            detectedInfo.IsRS = detectedNoti.IsRS;
            detectedInfo.isIDM = detectedNoti.isIDM;
            if (m_monitorNotiCB != null)
            {
                m_monitorNotiCB(detectedInfo);
            }
        }
        public static void Noti_Monitor(string value, string description, bool bReportToServer, bool bStopPlaying, bool bKillProcess)
        {
            detectedNoti detectedInfo = new detectedNoti();
            detectedInfo.value = value;
            detectedInfo.description = description;
            detectedInfo.bReportToServer = bReportToServer;
            detectedInfo.bStopPlaying = bStopPlaying;
            detectedInfo.bKillProcess = bKillProcess;
            if (m_monitorNotiCB != null)
            {
                m_monitorNotiCB(detectedInfo);
            }
        }
    }
}
