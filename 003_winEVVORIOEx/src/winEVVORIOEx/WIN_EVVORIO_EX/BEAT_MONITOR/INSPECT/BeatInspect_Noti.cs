namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT
{
    ///<summary>
    ///검사 항목으로 탐지 알림
    ///</summary>
    class BeatInspect_Noti
    {
        public static void Noti_Entry(BeatInspectTarget.Entry targetEntry, BeatInspectTarget.item_type eType, string processId, string processName)
        {
            BeatMonitorNoti.detectedNoti notiData = new BeatMonitorNoti.detectedNoti();
            notiData.value = targetEntry.value;
            notiData.description = targetEntry.description;
            notiData.message = targetEntry.message;
            notiData.emessage = targetEntry.emessage;
            notiData.bReportToServer = targetEntry.bReportToServer;
            notiData.bStopPlaying = targetEntry.bStopPlaying;
            notiData.bKillProcess = targetEntry.bKillProcess;
            notiData.bCaseSensitive = targetEntry.bCaseSensitive;
            notiData.allowPlay = targetEntry.allowPlay;
            notiData.entryName = eType.ToString();
            notiData.process_id = processId;
            notiData.process_name = processName;
            BeatMonitorNoti.Noti_Monitor(ref notiData);
        }
    }
}
