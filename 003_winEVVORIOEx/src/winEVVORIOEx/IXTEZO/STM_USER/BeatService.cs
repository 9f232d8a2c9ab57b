/*
 * Consumes websocket events from a queue on a dedicated thread and routes each one. Open and close
 * events update the session table and raise notifications. Message events are Base64-decoded into
 * JSON, and the "command" field picks a handler from cmdMessageDic; most handlers forward to
 * BeatCmd, which answers through SendWsid. The send methods share BeatServiceSection's autoEvent,
 * so sending and table access happen one at a time. The first access to hBeatService runs the
 * constructor, which starts the consuming thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using winEVVORIOEx.LIB;
using winEVVORIOEx.IXTEZO.STM_SERVICE;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using Newtonsoft.Json.Linq;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_SERVICE.BEAT_CMD;
using System.Threading;
using winEVVORIOEx.IXTEZO.STM_SERVICE.CMD;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR;
using System.Timers;

namespace winEVVORIOEx.IXTEZO.STM_USER
{
    class BeatService
    {
        public static BeatService BeatServiceObj = null;
        public static BeatService hBeatService
        {
            get
            {
                if (BeatServiceObj == null)
                {
                    BeatServiceObj = new BeatService();
                }

                return BeatServiceObj;
            }
        }

        /// <summary>
        /// Accessing hBeatService here constructs the service on first use, which starts the
        /// message thread, and then Create defines the session table.
        /// </summary>
        public void CreateService()
        {
            BeatServiceSection.hBeatServiceSection.Create();
        }

        public void timer_UserPingElapsed(object sender, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// Sends the text to every session of the user and raises Noti_Send for each one. The lock
        /// is held during the callbacks, so a notification handler must not call any method that
        /// waits on autoEvent.
        /// </summary>
        public void SendUser(string userid, string sendText)
        {
            BeatServiceSection.hBeatServiceSection.autoEvent.WaitOne();
            try
            {
                DataRow[] drs = null;
                string expression = string.Format("{0}='{1}'", BeatServiceSection.UserCol.user_id, BeatServiceSection.EscapeFilterValue(userid));
                drs = BeatServiceSection.hBeatServiceSection.userTable.Select(expression);

                if (drs != null)
                {
                    for (int i = 0; i < drs.Length; i++)
                    {
                        string sendWsid = drs[i][BeatServiceSection.UserCol.ws_id.ToString()].ToString();

                        WSServerMessage.Send(sendWsid, sendText);

                        BeatServiceNotiCall.Noti_Send(sendWsid, userid, sendText);
                    }
                }
            }
            catch (Exception) { }

            BeatServiceSection.hBeatServiceSection.autoEvent.Set();
        }

        /// <summary>
        /// sendText must already be Base64. Holding the shared event means only one outgoing send
        /// runs at a time.
        /// </summary>
        public void SendWsid(string wsid, string sendText)
        {
            BeatServiceSection.hBeatServiceSection.autoEvent.WaitOne();
            try
            {

                WSServerMessage.Send(wsid, sendText);
           
            }
            catch (Exception) { }

            BeatServiceSection.hBeatServiceSection.autoEvent.Set();
        }

        /// <summary>
        /// Logs the raw JSON, then encodes it the same way BeatCmd replies do, so callers pass
        /// plain JSON here and already-encoded text to SendWsid.
        /// </summary>
        public void SendJsonWsid(string wsid, string jsonText)
        {
            BeatServiceSection.hBeatServiceSection.autoEvent.WaitOne();
            try
            {
                BeatLog.hBeatLog.WriteSendWebToEvvorio(jsonText);
    
                byte[] textBytes = Encoding.UTF8.GetBytes(jsonText);
                string base64SendText = System.Convert.ToBase64String(textBytes);

                WSServerMessage.Send(wsid, base64SendText);

            }
            catch (Exception) { }

            BeatServiceSection.hBeatServiceSection.autoEvent.Set();
        }

        public string g_message = "It may not operate normally as it is preparing for service.";

        public System.Threading.Thread qMessageThread = null;

        /// <summary>
        /// Keys are exact command strings compared with the default ordinal, case-sensitive
        /// comparer, so "req.beatcommand.Alive" would not match.
        /// </summary>
        public Dictionary<string, CmdMessageFunction> cmdMessageDic = new Dictionary<string, CmdMessageFunction>();

        public delegate void CmdMessageFunction(ref JObject jObject, ref WSServerMessageData msgData);

        /// <summary>
        /// Registers 15 commands. Adding a duplicate key would throw ArgumentException and abort
        /// construction.
        /// </summary>
        public BeatService()
        {
            cmdMessageDic.Add("req.beatcommand.alive", new CmdMessageFunction(cmd_alive));
            cmdMessageDic.Add("req.beatcommand.install", new CmdMessageFunction(cmd_install));
            cmdMessageDic.Add("req.beatcommand.beatporotocol", new CmdMessageFunction(cmd_beatporotocol));
            cmdMessageDic.Add("req.beatcommand.beatsync", new CmdMessageFunction(cmd_beatsync));
            cmdMessageDic.Add("req.beatcommand.monitor", new CmdMessageFunction(cmd_monitor));
            cmdMessageDic.Add("req.beatcommand.info", new CmdMessageFunction(cmd_info));
            cmdMessageDic.Add("req.beatcommand.playstart", new CmdMessageFunction(cmd_playstart));
            cmdMessageDic.Add("req.beatcommand.playseek", new CmdMessageFunction(cmd_playseek));
            cmdMessageDic.Add("req.beatcommand.playing", new CmdMessageFunction(cmd_playing));
            cmdMessageDic.Add("req.beatcommand.playstop", new CmdMessageFunction(cmd_playstop));
            cmdMessageDic.Add("req.beatcommand.playend", new CmdMessageFunction(cmd_playend));
            cmdMessageDic.Add("req.beatcommand.playpause", new CmdMessageFunction(cmd_playpause));
            cmdMessageDic.Add("req.beatcommand.playrate", new CmdMessageFunction(cmd_playrate));
            cmdMessageDic.Add("req.beatcommand.bookmark", new CmdMessageFunction(cmd_bookmark));
            cmdMessageDic.Add("req.beatcommand.studydata", new CmdMessageFunction(cmd_studydata));

            // A foreground thread, so it keeps the process alive until GetWait returns null.
            qMessageThread = new System.Threading.Thread(messageRun);
            qMessageThread.Start();

            // Interval is in milliseconds, so this is 5 ms. The handler has no body.
            userPingTimer.Interval = 5;
            userPingTimer.Elapsed += new System.Timers.ElapsedEventHandler(timer_UserPingElapsed);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the timer already exists when the
        /// constructor configures it.
        /// </summary>
        public  System.Timers.Timer userPingTimer = new System.Timers.Timer();

        /// <summary>
        /// Handles queue items strictly one at a time, so opens, messages and closes for a socket
        /// are processed in arrival order. A null item ends the loop and the thread. Every item
        /// goes to Noti_Read first with its raw message, which is still Base64 for message events.
        /// </summary>
        public void messageRun()
        {
            while (true)
            {
                WSServerMessageData msgData = WSServerMessage.WSQMessageData.GetWait();

                if (msgData == null)
                {
                    break;
                }

                BeatServiceNotiCall.Noti_Read(msgData.wsid, msgData.userid, msgData.message);

                Console.WriteLine(msgData.mType.ToString() + " " + msgData.wsid);

                switch (msgData.mType)
                {
                    case WSServerMessageData.msgType.open:
                        Open(ref msgData);
                        break;

                    case WSServerMessageData.msgType.message:
                        Message(ref msgData);
                        break;

                    case WSServerMessageData.msgType.close:
                        Close(ref msgData);
                        break;

                    case WSServerMessageData.msgType.error:
                        Error(ref msgData);
                        break;

                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Both the group code stored in the table and the name passed to Noti_Open are empty
        /// strings: username fills AddUser's groupCode slot, and groupCode fills Noti_Open's
        /// username slot.
        /// </summary>
        public void Open(ref WSServerMessageData msgData)
	    {
            try
            {
                string userid = msgData.userid;
                string wsid = msgData.wsid;
                string hostip = msgData.hostip;

                string groupCode = "";
                string username = "";

                BeatServiceSection.hBeatServiceSection.AddUser(wsid, username, userid, hostip);

                BeatServiceNotiCall.Noti_Open(wsid, userid, hostip, groupCode);
            }
            catch (Exception) { }
	    }

        /// <summary>
        /// Order: the session row is removed, then listeners are told, then media and monitor state
        /// for the socket is cleared.
        /// </summary>
        public void Close(ref WSServerMessageData msgData)
        {
            try
            {
                string userid = msgData.userid;
                string wsid = msgData.wsid;
                string hostip = msgData.hostip;

                BeatServiceSection.hBeatServiceSection.ClearUser(wsid);

                BeatServiceNotiCall.Noti_Close(wsid);

                BeatCmd.hBeatCmd.CloseWS(wsid);
            }
            catch (Exception) { }
        }

        public void Error(ref WSServerMessageData msgData)
        {

        }

        /// <summary>
        /// Listeners get the raw Base64 text before decoding. Bad Base64, invalid JSON or a missing
        /// command field ends in the swallowed catch, and an unknown command is ignored, so in each
        /// of these cases no reply is sent.
        /// </summary>
        public void Message(ref WSServerMessageData msgData)
        {

            BeatServiceNotiCall.Noti_Message(msgData.wsid, msgData.userid, msgData.message);



            try
            {
                byte[] textBytes = System.Convert.FromBase64String(msgData.message);
                string jsonString = Encoding.UTF8.GetString(textBytes);
                BeatLog.hBeatLog.WriteRecvWebToEvvorio(jsonString);

                JObject jObject = JObject.Parse(jsonString);

                // A missing command field makes the indexer return null, and the ToString call
                // then throws into the catch below.
                string command = jObject["command"].ToString();

                if (cmdMessageDic.ContainsKey(command))
                {
                    cmdMessageDic[command](ref jObject, ref msgData);
                }

                // Safe for running commands only because BeatCmd keeps its own copy of the JSON.
                jObject.RemoveAll();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only the socket id is forwarded, so replies go back to the socket that asked, not to
        /// every session of the user.
        /// </summary>
        public void cmd_alive(ref JObject jObject, ref WSServerMessageData msgData)
        {
            BeatCmd.hBeatCmd.Alive(msgData.wsid, ref jObject);
        }
        public void cmd_install(ref JObject jObject, ref WSServerMessageData msgData)
        {
            BeatCmd.hBeatCmd.Install(msgData.wsid, ref jObject);
        }
        public void cmd_beatporotocol(ref JObject jObject, ref WSServerMessageData msgData)
        {
            BeatCmd.hBeatCmd.Beatporotocol(msgData.wsid, ref jObject);
        }
        /// <summary>
        /// This handler and the other empty ones accept their command but do nothing, so the client
        /// gets no reply.
        /// </summary>
        public void cmd_monitor(ref JObject jObject, ref WSServerMessageData msgData)
        {
        }
        public void cmd_info(ref JObject jObject, ref WSServerMessageData msgData)
        {
        }
        public void cmd_beatsync(ref JObject jObject, ref WSServerMessageData msgData)
        {
        }
        public void cmd_playing(ref JObject jObject, ref WSServerMessageData msgData)
        {
            BeatCmd.hBeatCmd.Playing(msgData.wsid, ref jObject);
        }
        public void cmd_playstart(ref JObject jObject, ref WSServerMessageData msgData)
        {
            BeatCmd.hBeatCmd.Playstart(msgData.wsid, ref jObject);
        }
        public void cmd_playend(ref JObject jObject, ref WSServerMessageData msgData)
        {
            BeatCmd.hBeatCmd.PlayEnd(msgData.wsid, ref jObject);
        }
        public void cmd_playpause(ref JObject jObject, ref WSServerMessageData msgData)
        {
            BeatCmd.hBeatCmd.PlayPause(msgData.wsid, ref jObject);
        }
        public void cmd_playstop(ref JObject jObject, ref WSServerMessageData msgData)
        {
        }
        public void cmd_playrate(ref JObject jObject, ref WSServerMessageData msgData)
        {
        }
        public void cmd_playseek(ref JObject jObject, ref WSServerMessageData msgData)
        {
            BeatCmd.hBeatCmd.PlaySeek(msgData.wsid, ref jObject);
        }
        public void cmd_bookmark(ref JObject jObject, ref WSServerMessageData msgData)
        {
            BeatCmd.hBeatCmd.BookMark(msgData.wsid, ref jObject);
        }
        public void cmd_studydata(ref JObject jObject, ref WSServerMessageData msgData)
        {
        }
    }
}
