/*
 * Turns each decoded client request into a command object that runs on its own thread. The BeatCmd
 * singleton numbers requests with nObjKey, copies the request JSON, registers the object in the
 * dictionary for its type under that number, and starts it. BeatCmd_Alive shows the other half:
 * when its thread finishes it sends a reply and removes itself, so the dictionaries hold only
 * commands still in flight. Replies are UTF-8 JSON encoded as Base64 and sent through
 * BeatService.SendWsid, the same encoding BeatService.Message decodes on the way in.
 */
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_SERVICE.BEAT_CMD;
using System.Collections.Generic;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR;
using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using winEVVORIOEx.IXTEZO.STM_USER;
using winEVVORIOEx.IXTEZO;
using System.Xml.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;

namespace winEVVORIOEx.IXTEZO.STM_SERVICE.CMD
{
    class BeatCmd
    {
        public static BeatCmd BeatCmdObj = null;
        public static BeatCmd hBeatCmd
        {
            get
            {
                if (BeatCmdObj == null)
                {
                    BeatCmdObj = new BeatCmd();
                }
                return BeatCmdObj;
            }
        }

        /// <summary>
        /// Per-request counter used as the dictionary key. It is incremented without a lock. In the
        /// code shown, the entry methods are reached only from BeatService's single message thread.
        /// </summary>
        public int nObjKey = 0;

        /// <summary>
        /// Each dictionary is locked on itself, both when a command is added here and when a
        /// finished command thread removes its entry.
        /// </summary>
        public Dictionary<string, BeatCmd_Alive> aliveDic = new Dictionary<string, BeatCmd_Alive>();
        public Dictionary<string, BeatCmd_Install> installDic = new Dictionary<string, BeatCmd_Install>();
        public Dictionary<string, BeatCmd_Beatporotocol> beatporotocolDic = new Dictionary<string, BeatCmd_Beatporotocol>();
        public Dictionary<string, BeatCmd_Playing> playingDic = new Dictionary<string, BeatCmd_Playing>();
        public Dictionary<string, BeatCmd_PlaySeek> playSeekDic = new Dictionary<string, BeatCmd_PlaySeek>();
        public Dictionary<string, BeatCmd_PlayStart> playStartDic = new Dictionary<string, BeatCmd_PlayStart>();
        public Dictionary<string, BeatCmd_PlayPause> playPauseDic = new Dictionary<string, BeatCmd_PlayPause>();
        public Dictionary<string, BeatCmd_PlayEnd> playEndDic = new Dictionary<string, BeatCmd_PlayEnd>();
        public Dictionary<string, BeatCmd_BookMark> bookMarkDic = new Dictionary<string, BeatCmd_BookMark>();
        

        /// <summary>
        /// Example: with nObjKey at 41, the request is stored under key "42" and its thread is
        /// started.
        /// </summary>
        public void Alive(string wsid, ref JObject jObject)
        {
            nObjKey++;
            BeatCmd_Alive beatCmd = new BeatCmd_Alive();
            beatCmd.objKey = nObjKey.ToString();
            beatCmd.wsid = wsid;
            // The copy matters because BeatService.Message calls RemoveAll on the caller's object
            // right after dispatch, while this command's thread may not have read it yet.
            beatCmd.jsonCmd = new JObject(jObject);
            // Registering before Start lets the thread's final Remove always find the entry.
            // Starting first could let the thread remove the key before it was added, leaving a
            // stale entry.
            lock (aliveDic) aliveDic.Add(beatCmd.objKey, beatCmd);
            beatCmd.Start();
        }

        public void Install(string wsid, ref JObject jObject)
        {
            nObjKey++;
            BeatCmd_Install beatCmd = new BeatCmd_Install();
            beatCmd.objKey = nObjKey.ToString();
            beatCmd.wsid = wsid;
            beatCmd.jsonCmd = new JObject(jObject);
            lock (installDic) installDic.Add(beatCmd.objKey, beatCmd);
            beatCmd.Start();
        }

        public void Beatporotocol(string wsid, ref JObject jObject)
        {
            nObjKey++;
            BeatCmd_Beatporotocol beatCmd = new BeatCmd_Beatporotocol();
            beatCmd.objKey = nObjKey.ToString();
            beatCmd.wsid = wsid;
            beatCmd.jsonCmd = new JObject(jObject);
            lock (beatporotocolDic) beatporotocolDic.Add(beatCmd.objKey, beatCmd);
            beatCmd.Start();
        }

        public void Playstart(string wsid, ref JObject jObject)
        {
            nObjKey++;
            BeatCmd_PlayStart beatCmd = new BeatCmd_PlayStart();
            beatCmd.objKey = nObjKey.ToString();
            beatCmd.wsid = wsid;
            beatCmd.jsonCmd = new JObject(jObject);
            lock (playStartDic) playStartDic.Add(beatCmd.objKey, beatCmd);
            beatCmd.Start();
        }

        public void Playing(string wsid, ref JObject jObject)
        {
            nObjKey++;
            BeatCmd_Playing beatCmd = new BeatCmd_Playing();
            beatCmd.objKey = nObjKey.ToString();
            beatCmd.wsid = wsid;
            beatCmd.jsonCmd = new JObject(jObject);
            lock (playingDic) playingDic.Add(beatCmd.objKey, beatCmd);
            beatCmd.Start();
        }

        public void PlaySeek(string wsid, ref JObject jObject)
        {
            nObjKey++;
            BeatCmd_PlaySeek beatCmd = new BeatCmd_PlaySeek();
            beatCmd.objKey = nObjKey.ToString();
            beatCmd.wsid = wsid;
            beatCmd.jsonCmd = new JObject(jObject);
            lock (playSeekDic) playSeekDic.Add(beatCmd.objKey, beatCmd);
            beatCmd.Start();
        }

        public void PlayPause(string wsid, ref JObject jObject)
        {
            nObjKey++;
            BeatCmd_PlayPause beatCmd = new BeatCmd_PlayPause();
            beatCmd.objKey = nObjKey.ToString();
            beatCmd.wsid = wsid;
            beatCmd.jsonCmd = new JObject(jObject);
            lock (playPauseDic) playPauseDic.Add(beatCmd.objKey, beatCmd);
            beatCmd.Start();
        }

        public void PlayEnd(string wsid, ref JObject jObject)
        {
            nObjKey++;
            BeatCmd_PlayEnd beatCmd = new BeatCmd_PlayEnd();
            beatCmd.objKey = nObjKey.ToString();
            beatCmd.wsid = wsid;
            beatCmd.jsonCmd = new JObject(jObject);
            lock (playEndDic) playEndDic.Add(beatCmd.objKey, beatCmd);
            beatCmd.Start();
        }

        public void BookMark(string wsid, ref JObject jObject)
        {
            nObjKey++;
            BeatCmd_BookMark beatCmd = new BeatCmd_BookMark();
            beatCmd.objKey = nObjKey.ToString();
            beatCmd.wsid = wsid;
            beatCmd.jsonCmd = new JObject(jObject);
            lock (bookMarkDic) bookMarkDic.Add(beatCmd.objKey, beatCmd);
            beatCmd.Start();
        }

        /// <summary>
        /// Clears per-socket media state and adjusts the monitor after a socket closes. It is
        /// called from BeatService.Close after the session row is gone.
        /// </summary>
        public void CloseWS(string wsid)
        {
             BeatProtocol.hBeatProtocol.mediaDataList.DeleteMedia(wsid);
             BeatMonitor.hBeatMonitor.InspectPlayMinus();
        }

        /// <summary>
        /// Pushes an unsolicited monitor notification with errorcode "0" to one socket.
        /// </summary>
        public void SendNoti_Monitor(string wsid)
        {
            JObject resNotijObjectRootJson = new JObject();
            resNotijObjectRootJson.Add("command", "noti.beatcommand.monitor");
            resNotijObjectRootJson.Add("errorcode", "0");
            resNotijObjectRootJson.Add("errormsg", "");

            string sendJsonString = resNotijObjectRootJson.ToString();
            byte[] textBytes = Encoding.UTF8.GetBytes(sendJsonString);
            // Clients receive the JSON text Base64-encoded. For example, "{}" is sent as "e30=".
            string base64SendText = System.Convert.ToBase64String(textBytes);


            BeatService.hBeatService.SendWsid(wsid, base64SendText);
        }
    }


    /// <summary>
    /// Runs one alive request: it replies with success and removes itself from aliveDic.
    /// </summary>
    class BeatCmd_Alive
    {
        public string objKey;
        public string wsid;
        public JObject jsonCmd;
        public Thread runThread;

        public void Start()
        {
            runThread = new Thread(runCall);
            runThread.Start();
        }

        public void Stop()
        {
        }

        /// <summary>
        /// The reply is fixed: the contents of jsonCmd are not read, so every alive request gets
        /// the same success answer.
        /// </summary>
        public void runCall()
        {
            JObject resjObjectRootJson = new JObject();
            resjObjectRootJson.Add("command", "res.beatcommand.alive");
            resjObjectRootJson.Add("errorcode", "0");
            resjObjectRootJson.Add("errormsg", "");

            string sendJsonString = resjObjectRootJson.ToString();
            byte[] textBytes = Encoding.UTF8.GetBytes(sendJsonString);
            string base64SendText = System.Convert.ToBase64String(textBytes);
            BeatService.hBeatService.SendWsid(wsid, base64SendText);

            // Once removed, the object stays reachable only through runThread until the thread
            // ends.
            lock (BeatCmd.hBeatCmd.aliveDic) BeatCmd.hBeatCmd.aliveDic.Remove(objKey);
        }
    }
}
