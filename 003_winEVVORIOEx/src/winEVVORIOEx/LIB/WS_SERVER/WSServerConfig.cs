/*
 * Holds WebSocket server settings in a single lazily created instance: a default port 12321, six
 * candidate ports in order, and the loopback address string 127.0.0.1.
 */
using Newtonsoft.Json;

namespace winEVVORIOEx.LIB.WS_SERVER
{
    class WSServerConfig
    {

        static public WSServerConfig WSServerConfigObj;
        static public WSServerConfig hWSServerConfig
        {
            get
            {
                if (WSServerConfigObj == null)
                {
                    WSServerConfigObj = new WSServerConfig();
                }
                return WSServerConfigObj;
            }
        }



        public int nBindPort = 12321;
        public int[] nBindPorts = { 12321, 12322, 12323, 12324, 12325, 12326 };
        public string sIp = "127.0.0.1";

    }
}
