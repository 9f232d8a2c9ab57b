/*
 * Handles a playing command on its own thread. After the same time checks as play end, it accepts
 * only entries whose last play-log action was start or update, stores the reported times and sends
 * an update play-log request. It always answers wsid with a res.beatcommand.playing message built
 * from the BeatResultError. It then removes its objKey from playingDic under that dictionary's
 * lock.
 */
using System;
using System.Collections.Generic;

using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST;
using winEVVORIOEx.IXTEZO.STM_USER;

using Newtonsoft.Json.Linq;

using System.Threading;

using winEVVORIOEx.IXTEZO.STM_SERVICE.CMD;

using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_SERVICE.BEAT_CMD;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_SERVICE.BEAT_CMD
{
	class BeatCmd_Playing
	{


        /// <summary>
        /// Key under which this command sits in playingDic; removed at the end of runCall.
        /// </summary>
        public string objKey;
        public string wsid;
        public JObject jsonCmd;
        public Thread runThread;
		
		public BeatCmd_Playing()
		{
		}
        /// <summary>
        /// Returns at once; the work runs on runThread.
        /// </summary>
        public void Start()
        {
            runThread = new Thread(runCall);
            runThread.Start();
        }
        public void Stop()
        {
        }
        public void runCall()
        {
            IXTEZO.BEAT_PROTOCOL.BeatProtocol.BeatResultError result = new IXTEZO.BEAT_PROTOCOL.BeatProtocol.BeatResultError();

            try
            {
                string played_time = jsonCmd["played_time"].ToString();
                string played_rate = jsonCmd["played_rate"].ToString();
                string movieLastTime = jsonCmd["movieLastTime"].ToString();

                // Fractional times are truncated, e.g. "30.7" becomes 30; a missing key or
                // unparsable number ends in the catch with errorcode "2029", and negative values
                // get the same code.
                int played_time_val = (int)float.Parse(played_time);
                int movieLastTime_val = (int)float.Parse(movieLastTime);
                if (played_time_val < 0 || movieLastTime_val < 0)
                {
                    result.result = "1";
                    result.errorcode = "2029";
                }
                else
                {
                    BeatRequestType.playlog_type ePlayLogAction = IXTEZO.BEAT_PROTOCOL.BeatProtocol.hBeatProtocol.mediaDataList.GetMediaInfo_GetBeatPlayLogAction(this.wsid);
                    // update is allowed after start or after a previous update, so playing
                    // commands can repeat; after prepare alone the command is refused with
                    // sys_errorcode "2029".
                    if (ePlayLogAction != BeatRequestType.playlog_type.update && ePlayLogAction != BeatRequestType.playlog_type.start)
                    {
                        result.result = "1";
                        result.sys_errorcode = "2029";
                        result.sys_errormsg = "start does not run";
                    }
                    else
                    {
                        // Stores movieLastTime and the played time, passed for two parameters,
                        // before the update packet is built from the entry.
                        IXTEZO.BEAT_PROTOCOL.BeatProtocol.hBeatProtocol.mediaDataList.SetMediaPlayTimeInfo_Play(this.wsid, movieLastTime_val, played_time_val, played_time_val);
                        result = IXTEZO.BEAT_PROTOCOL.BeatProtocol.hBeatProtocol.Request_PlayLog(this.wsid, BeatRequestType.playlog_type.update);
                    }
                }
            }
            catch (Exception ex)
            {
                result.result = "1";
                result.errorcode = "2029";
            }

            JObject jsonRes = new JObject();
            jsonRes.Add("command", "res.beatcommand.playing");

            jsonRes.Add("result", result.result);
            jsonRes.Add("errorcode", result.errorcode);
            jsonRes.Add("errormsg", result.errormsg);
            jsonRes.Add("sys_errorcode", result.sys_errorcode);
            jsonRes.Add("sys_errormsg", result.sys_errormsg);

            string sSendPacket = jsonRes.ToString();

            BeatService.hBeatService.SendJsonWsid(wsid,sSendPacket);
            lock (BeatCmd.hBeatCmd.playingDic) BeatCmd.hBeatCmd.playingDic.Remove(objKey);
        }
	}
}
