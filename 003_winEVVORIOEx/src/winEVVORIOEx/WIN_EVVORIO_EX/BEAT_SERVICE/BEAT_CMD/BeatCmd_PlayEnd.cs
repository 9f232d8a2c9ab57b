/*
 * Handles a play-end command on its own thread. It validates the reported times, checks that the
 * entry's last play-log action was update, and records the final times and a summary play-log
 * line. It then sends a finish play-log request. Whatever the outcome, it replies to wsid with a
 * res.beatcommand.playend JSON message carrying the BeatResultError fields, then removes itself
 * from BeatCmd's playEndDic under that dictionary's lock.
 */
using System;

using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST;
using winEVVORIOEx.IXTEZO.STM_USER;

using Newtonsoft.Json.Linq;

using System.Threading;

using winEVVORIOEx.IXTEZO.STM_SERVICE.CMD;

using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_SERVICE.BEAT_CMD;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_SERVICE.BEAT_CMD
{


	class BeatCmd_PlayEnd
	{

        /// <summary>
        /// Key under which this command is held in playEndDic; removed when runCall ends.
        /// </summary>
        public string objKey;
        /// <summary>
        /// Socket id, used both as the media key and as the reply target.
        /// </summary>
        public string wsid;
        public JObject jsonCmd;
        public Thread runThread;
        
		public BeatCmd_PlayEnd()
		{
		}

        /// <summary>
        /// Runs runCall on a new thread, so Start returns before the request completes.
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
                // A missing key makes the indexer return null and ToString throw, which the catch
                // turns into errorcode "2029".
                string played_time = jsonCmd["played_time"].ToString();
                string played_rate = jsonCmd["played_rate"].ToString();
                string movieLastTime = jsonCmd["movieLastTime"].ToString();

                // Fractional times are truncated toward zero, e.g. "12.9" becomes 12; negative
                // values are rejected with errorcode "2029".
                int played_time_val = (int)float.Parse(played_time);
                int movieLastTime_val = (int)float.Parse(movieLastTime);
                if (played_time_val < 0 || movieLastTime_val < 0)
                {
                    result.result = "1";
                    result.errorcode = "2029";
                }
                else
                {
                    IXTEZO.BEAT_PROTOCOL.BeatProtocol.hBeatProtocol.mediaDataList.GetMediaInfo_BeatProtocolCheck(this.wsid);
                    // finish is sent only after an update; a command arriving after just prepare
                    // or start is refused with sys_errorcode "2029".
                    if (IXTEZO.BEAT_PROTOCOL.BeatProtocol.hBeatProtocol.mediaDataList.GetMediaInfo_GetBeatPlayLogAction(this.wsid) != BeatRequestType.playlog_type.update)
                    {
                        result.result = "1";
                        result.sys_errorcode = "2029";
                        result.sys_errormsg = "update does not run";
                    }
                    else
                    {
                        IXTEZO.BEAT_PROTOCOL.BeatProtocol.hBeatProtocol.mediaDataList.SetMediaPlayTimeInfo_Play(this.wsid, movieLastTime_val, played_time_val, played_time_val);

                        int finalMediaTime = IXTEZO.BEAT_PROTOCOL.BeatProtocol.hBeatProtocol.mediaDataList.GetMediaPlayTimeInfo_finalMediaTime(this.wsid);

                        // Builds the summary line: rate "1.5", movieLastTime 120, finalMediaTime
                        // 118 and played time 95 give "--T:S,R:1.5,L:120,F:118,P:95,M:95"; the
                        // played time fills both P and M.
                        string playLog = System.String.Format("--T:S,R:{0},L:{1},F:{2},P:{3},M:{4}", played_rate, movieLastTime_val, finalMediaTime, played_time_val, played_time_val);
                        IXTEZO.BEAT_PROTOCOL.BeatProtocol.hBeatProtocol.mediaDataList.SetMediaInfo_playLog(this.wsid, playLog);

                        result = IXTEZO.BEAT_PROTOCOL.BeatProtocol.hBeatProtocol.Request_PlayLog(this.wsid, BeatRequestType.playlog_type.finish);
                    }
                }
            }
            catch (Exception ex)
            {
                result.result = "1";
                result.errorcode = "2029";
            }

            JObject jsonRes = new JObject();
            jsonRes.Add("command", "res.beatcommand.playend");

            jsonRes.Add("result", result.result);
            jsonRes.Add("errorcode", result.errorcode);
            jsonRes.Add("errormsg", result.errormsg);
            jsonRes.Add("sys_errorcode", result.sys_errorcode);
            jsonRes.Add("sys_errormsg", result.sys_errormsg);

            string sSendPacket = jsonRes.ToString();

            // The reply goes out for every outcome before the command removes itself from the
            // dictionary.
            BeatService.hBeatService.SendJsonWsid(wsid, sSendPacket);
            lock (BeatCmd.hBeatCmd.playEndDic) BeatCmd.hBeatCmd.playEndDic.Remove(objKey);
        }
	}
}
