using System.Collections.Generic;

using Newtonsoft.Json;
using System.Security.Cryptography;

using System.Windows.Forms;

using System.Web;

using winEVVORIOEx;


using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL;

using winEVVORIOEx.IXTEZO.STM_RESET;

namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.BEAT_REQUEST
{
    class BeatRequest_CaptureLog
    {
        public class In_data
        {
            public string member_id;
            public string lookout_process_id;
            public string lookout_process_name;
            public string description;
            public string capture_body;

            public string reportUrl;
        }

        public class out_data
        {
            public string type = "";
            public string resultCode = "";
            public string retCode = "";
            public string errorMsg = "";
            public string siteId = "";
            public string bookMarkTime = "";
        }


        public string enPacket = "";
        public string dnPacket = "";

        public In_data inData = new In_data();
        public out_data outData = new out_data();

        public BeatRequest_CaptureLog()
        {
        }

        public bool SendPacket(string mkey)
        {
            bool error = false;

            string URL = inData.reportUrl;

            if (URL.Length <= 0)
            {
                return error;
            }
            System.Collections.Generic.Dictionary<string, object> Data = new System.Collections.Generic.Dictionary<string, object>();
            Data.Add("member_id", inData.member_id);
            Data.Add("lookout_process_id", inData.lookout_process_id);
            Data.Add("lookout_process_name", inData.lookout_process_name);
            Data.Add("description", inData.description);
            Data.Add("capture_body", inData.capture_body);

            BeatRequest httpControl = new BeatRequest();
            httpControl.RequestPost(URL, Data, "SniperPlayerMonitor/1.0");

            return error;
        }


    }
}
