/*
 * Holds the process-wide protocol object. It owns the shared common data and the per-media list.
 * It relays monitor notifications to every known media key and wraps each request type in a
 * make-then-send sequence. The monitor loop drains BeatMonitor's queue until the queue yields
 * null, so it needs its own thread. Each Request_ method creates a fresh request object and calls
 * MakePacket, then calls SendPacket only when the first result is "0". It returns whichever
 * BeatResultError came last. Callers treat result "0" as success and anything else as failure,
 * with the reason in errorcode or sys_errorcode.
 */
using System.Collections.Generic;
using System.Threading;

using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST;
using System.Windows.Forms;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR;
using winEVVORIOEx.LIB;
using Timer = System.Timers.Timer;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;


namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL
{
    class BeatProtocol
    {
        /// <summary>
        /// Backing field for the singleton. It is public, so setting it to null makes the next
        /// hBeatProtocol access build a new instance with a fresh commonData and mediaDataList.
        /// </summary>
        public static BeatProtocol BeatProtocolObj = null;
        /// <summary>
        /// Creates the instance on the first access and returns that same object on every later
        /// access.
        /// </summary>
        public static BeatProtocol hBeatProtocol
        {
            get
            {
                if (BeatProtocolObj == null)
                {
                    BeatProtocolObj = new BeatProtocol();
                }
                return BeatProtocolObj;
            }
        }

        /// <summary>
        /// Shared state read by the request classes. For example, BeatRequest_PlayerInfo takes app
        /// and device fields from commonData and the site id from mediaDataList, looked up by media
        /// key.
        /// </summary>
        public BeatCommonData commonData = new BeatCommonData();
        public BeatMediaDataList mediaDataList = new BeatMediaDataList();

        public Thread qMonitorThread = null;


        public BeatProtocol() {


        }
        /// <summary>
        /// Loads only commonData. mediaDataList is not touched here; it receives player info
        /// through SetPlayerInfo_Json after a successful player-info request.
        /// </summary>
        public void Load() {
            commonData.Load();

        }

        /// <summary>
        /// Blocks on the monitor queue and returns only when GetWait hands back null. Run it on a
        /// dedicated thread so the caller is not held in the loop.
        /// </summary>
        public void monitorNotiRun()
        {
            while (true)
            {
                BeatMonitorNoti.detectedNoti notiData = BeatMonitor.hBeatMonitor.monitorQBuffer.GetWait();
                if(notiData == null)
                {
                    break;
                }

                // A stop-playing notice, or a kill-process notice not flagged for checking, fans
                // out to every media key. For example, keys A and B give two SendNoti_Monitor
                // calls, one per key. A kill notice with bCheckKillProcess true sends nothing.
                if (notiData.bStopPlaying == true || (notiData.bKillProcess == true && notiData.bCheckKillProcess == false ))
                {
                    List<string> listMediaKey = mediaDataList.GetKeyList();
                    for (int idx = 0; idx < listMediaKey.Count; idx++)
                    {
                        string mkey = listMediaKey[idx];
                        STM_SERVICE.CMD.BeatCmd.hBeatCmd.SendNoti_Monitor(mkey);
                    }
                }

                if(notiData.bReportToServer == false)
                {
                    continue;
                }
            }
        }
      
        /// <summary>
        /// Outcome of one request step. result is "0" for success and "1" for failure. errorcode
        /// carries a code derived from the server reply and sys_errorcode a client-side error name;
        /// both stay "0" when unset.
        /// </summary>
        public class BeatResultError {
            public string result = "0";
            public string errorcode = "0";
            public string errormsg = "";
            public string sys_errorcode = "0";
            public string sys_errormsg = "";
        };


        /// <summary>
        /// Both steps must run on the same request object, because SendPacket posts the enPacket
        /// that MakePacket stored on it. A failed MakePacket result is returned as is, without
        /// posting.
        /// </summary>
        public BeatResultError Request_PlayerInfo(string mkey)
        {
            BeatResultError result = new BeatResultError();

            IXTEZO.BEAT_PROTOCOL.Request_Packet.BeatRequest_PlayerInfo request = new IXTEZO.BEAT_PROTOCOL.Request_Packet.BeatRequest_PlayerInfo();
            result = request.MakePacket(mkey);
            if (result.result == "0")
            {
                result = request.SendPacket(mkey);
                if (result.result == "0")
                {
                }
            }

            return result;
        }
        public BeatResultError Request_SiteInfo(string mkey)
        {
            BeatResultError result = new BeatResultError();

            IXTEZO.BEAT_PROTOCOL.Request_Packet.BeatRequest_SiteInfo request = new IXTEZO.BEAT_PROTOCOL.Request_Packet.BeatRequest_SiteInfo();
            result = request.MakePacket(mkey);
            if (result.result == "0")
            {
                result = request.SendPacket(mkey);
                if (result.result == "0")
                {
                }
            }

            return result;
        }


        public BeatResultError Request_BoolOpt(string mkey)
        {
            BeatResultError result = new BeatResultError();

            IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_BoolOpt request = new IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_BoolOpt();
            result = request.MakePacket(mkey);
            if (result.result == "0")
            {
                result = request.SendPacket(mkey);
                if (result.result == "0")
                {
                }
            }

            return result;
        }
        public BeatResultError Request_CourseInfo(string mkey)
        {
            BeatResultError result = new BeatResultError();

            IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_CourseInfo request = new IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_CourseInfo();
            result = request.MakePacket(mkey);
            if (result.result == "0")
            {
                result = request.SendPacket(mkey);
                if (result.result == "0")
                {
                }
            }

            return result;
        }

        public BeatResultError Request_LectureInfo(string mkey)
        {
            BeatResultError result = new BeatResultError();

            IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_LectureInfo request = new IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_LectureInfo();
            result = request.MakePacket(mkey);
            if (result.result == "0")
            {
                result = request.SendPacket(mkey);
                if (result.result == "0")
                {
                }
            }

            return result;
        }



        public BeatResultError Request_BookMark(string mkey)
        {
            BeatResultError result = new BeatResultError();

            IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_BookMark request = new IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_BookMark();
            result = request.MakePacket(mkey);
            if (result.result == "0")
            {
                result = request.SendPacket(mkey);
                if( result.result == "0")
                {
                }
            }

            return result;
        }


        /// <summary>
        /// Same make-then-send sequence as the other requests, except that the play-log kind is
        /// passed to both steps.
        /// </summary>
        public BeatResultError Request_PlayLog(string mkey, BeatRequestType.playlog_type ePlaylog)
        {
            BeatResultError result = new BeatResultError();

            IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_PlayLog request = new IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST.BeatRequest_PlayLog();
            result = request.MakePacket(mkey, ePlaylog);
            if (result.result == "0")
            {
                result = request.SendPacket(mkey, ePlaylog);
                if (result.result == "0")
                {
                }
            }

            return result;
        }

    }
}
