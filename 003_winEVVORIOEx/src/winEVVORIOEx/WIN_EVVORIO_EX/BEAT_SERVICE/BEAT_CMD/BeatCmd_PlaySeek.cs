/*
 * Answers a play-seek command on its own thread with a fixed success reply, errorcode "0", to the
 * client wsid. It then removes itself from BeatCmd's playSeekDic under that dictionary's lock. Set
 * objKey, wsid and jsonCmd before Start.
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
    class BeatCmd_PlaySeek
    {
        public String objKey;
        public String wsid;
        public JObject jsonCmd;

        public System.Threading.Thread runThread;
        public BeatCmd_PlaySeek()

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


            string seekTime = (string)jsonCmd["time"];
            string played_rate = (string)jsonCmd["rate"];


            JObject j = new JObject();


            // The reply does not depend on the session data, unlike the start and pause commands.
            j.Add("command", "res.beatcommand.playseek");
            j.Add("errorcode", "0");
            j.Add("errormsg", "");

            String jsonText = j.ToString();

            BeatService service = BeatService.hBeatService;



            service.SendJsonWsid(wsid, jsonText);


            lock (BeatCmd.hBeatCmd.playSeekDic) BeatCmd.hBeatCmd.playSeekDic.Remove(objKey);


        }

    }
}
