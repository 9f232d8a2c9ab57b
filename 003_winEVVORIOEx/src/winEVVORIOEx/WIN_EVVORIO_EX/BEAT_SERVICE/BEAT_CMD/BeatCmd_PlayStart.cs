/*
 * Handles one play-start command from a websocket client on its own thread and answers with a
 * res.beatcommand.playstart message. The flow is the same as the pause command. runCall parses
 * played_time and movieLastTime, rejects negatives, and requires the session's play-log action to
 * already be start or update. It then stores the times, appends a --T:S line and requests an
 * update play log, not a start one. The reply goes to wsid in every case, and the command then
 * leaves BeatCmd's playStartDic under that dictionary's lock. Set objKey, wsid and jsonCmd before
 * Start.
 */
using System;
using System.Collections.Generic;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST;

using winEVVORIOEx.IXTEZO.STM_SERVICE.CMD;

using winEVVORIOEx.IXTEZO.STM_USER;

using Newtonsoft.Json.Linq;

using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;


namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_SERVICE.BEAT_CMD
{
    class BeatCmd_PlayStart
    {
        /// <summary>
        /// Key of this command in BeatCmd.hBeatCmd.playStartDic, removed after the reply.
        /// </summary>
        public String objKey;
        public String wsid;
        public JObject jsonCmd;

        public System.Threading.Thread runThread;
        public BeatCmd_PlayStart()

        {


        }

        public void Start()
        {


            runThread = new System.Threading.Thread(runCall);
            runThread.Start();

        }
        public void Stop()
        {


        }
        public void runCall()
        {

            winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.BeatProtocol.BeatResultError objRst = new IXTEZO.BEAT_PROTOCOL.BeatProtocol.BeatResultError();


            try
            {
                string played_time = jsonCmd["played_time"].ToString();
                string played_rate = jsonCmd["played_rate"].ToString();
                string movieLastTime = jsonCmd["movieLastTime"].ToString();

                // Truncates toward zero, so "7.8" gives 7 and "-0.3" gives 0, which passes the
                // negative check.
                int iPlayedTime = (int)float.Parse(played_time);

                int iMovieLastTime = (int)float.Parse(movieLastTime);


                if (iPlayedTime < 0 || iMovieLastTime < 0 )
                {

                    objRst.result = "1";

                    objRst.errorcode = "2029";

                }
                else
                {

                    BeatProtocol.hBeatProtocol.mediaDataList.GetMediaInfo_BeatProtocolCheck(wsid);

                    BeatRequestType.playlog_type eBeatAction = BeatProtocol.hBeatProtocol.mediaDataList.GetMediaInfo_GetBeatPlayLogAction(wsid);


                    // An unknown wsid or a session still at empty fails here with sys_errorcode
                    // 2029, so another step must set the action to start or update before this
                    // command can log.
                    if (eBeatAction != BeatRequestType.playlog_type.update && eBeatAction != BeatRequestType.playlog_type.start)
                    {
                        objRst.result = "1";

                        objRst.sys_errorcode = "2029";

                        objRst.sys_errormsg = "start does not run";


                    }
                    else
                    {

                        // Stores movieLastTime as lastMediaTime and the played time as both
                        // playedMediaTime and playedTime.
                        BeatProtocol.hBeatProtocol.mediaDataList.SetMediaPlayTimeInfo_Play(wsid,
                            iMovieLastTime, iPlayedTime, iPlayedTime);


                        int final = BeatProtocol.hBeatProtocol.mediaDataList.GetMediaPlayTimeInfo_finalMediaTime(wsid);


                        // For rate "2", movieLastTime 0, final 0 and played time 5, this gives
                        // --T:S,R:2,L:0,F:0,P:5,M:5.
                        string movieTimeInfo = string.Format("--T:S,R:{0},L:{1},F:{2},P:{3},M:{4}",
                            played_rate, iMovieLastTime, final,
                            iPlayedTime, iPlayedTime);

                        BeatProtocol.hBeatProtocol.mediaDataList.SetMediaInfo_playLog(wsid, movieTimeInfo);

                        //playlog 기본. 
                        objRst = BeatProtocol.hBeatProtocol.Request_PlayLog
                            (wsid, BeatRequestType.playlog_type.update);

                    }



                }
            }
            catch (Exception ex)
            {
                // Missing keys or unparsable numbers end here with result 1 and errorcode 2029,
                // and the reply below is still sent.
                objRst.result = "1";
                objRst.errorcode = "2029";
            }

            JObject j = new JObject();


            j.Add("command", "res.beatcommand.playstart");
            j.Add("result", objRst.result);
            j.Add("errorcode", objRst.errorcode);
            j.Add("errormsg", objRst.errormsg);
            j.Add("sys_errorcode", objRst.sys_errorcode);
            j.Add("sys_errormsg", objRst.sys_errormsg);

            String jsonText = j.ToString();

            BeatService service = BeatService.hBeatService;



            service.SendJsonWsid(wsid, jsonText);


            // Removal follows the send, so the entry stays registered while the thread runs.
            lock (BeatCmd.hBeatCmd.playStartDic) BeatCmd.hBeatCmd.playStartDic.Remove(objKey);


        }

    }
}
