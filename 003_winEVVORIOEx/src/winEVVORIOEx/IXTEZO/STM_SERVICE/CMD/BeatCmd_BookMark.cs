using Newtonsoft.Json.Linq;
using System.Threading;
using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;
using winEVVORIOEx.IXTEZO.STM_USER;

namespace winEVVORIOEx.IXTEZO.STM_SERVICE.CMD
{
    class BeatCmd_BookMark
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

        public void runCall()
        {
            BeatProtocol.BeatResultError beatError = new BeatProtocol.BeatResultError();
            try
            {
                beatError = BeatProtocol.hBeatProtocol.Request_BookMark(wsid);
            }
            catch (System.Exception)
            {
                beatError.result = "1";
                beatError.errorcode = "2029";
            }

            JObject resjObjectRootJson = new JObject();
            resjObjectRootJson.Add("command", "res.beatcommand.bookmark");
            resjObjectRootJson.Add("result", beatError.result);
            resjObjectRootJson.Add("errorcode", beatError.errorcode);
            resjObjectRootJson.Add("errormsg", beatError.errormsg);
            resjObjectRootJson.Add("sys_errorcode", beatError.sys_errorcode);
            resjObjectRootJson.Add("sys_errormsg", beatError.sys_errormsg);

            BeatService.hBeatService.SendJsonWsid(wsid, resjObjectRootJson.ToString());

            lock (BeatCmd.hBeatCmd.bookMarkDic) BeatCmd.hBeatCmd.bookMarkDic.Remove(objKey);
        }
    }
}
