/*
 * Snapshots the machine's established TCP connections and tests their remote IPv4 addresses
 * against single addresses or ranges. LoadNetstat must run first: Check and CheckIp only read the
 * dataList it fills, and an empty list makes every check false. Check splits a comma list and asks
 * CheckIp about each entry; CheckIp splits addresses into dotted parts with IpSplit and compares
 * them part by part.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO
{
    class BeatSysinfo_Netstat
    {
        public class NetstatData
        {
            public string localAddr;
            public int localPort;
            public string remoteAddr;
            public int remotePort;
            public TcpState state;
        }

        public List<NetstatData> dataList = new List<NetstatData>();

        public BeatSysinfo_Netstat()
        {
        }

        public void Load()
        {

        }

        /// <summary>
        /// Clears before refilling, so each call leaves only the current connections; listening,
        /// waiting and closing sockets are skipped.
        /// </summary>
        public void LoadNetstat()
        {
            dataList.Clear();

            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();

            foreach (var tcpConnInfo in properties.GetActiveTcpConnections())
            {
                if(tcpConnInfo.State == TcpState.Established)
                {
                    NetstatData data = new NetstatData();

                    data.localAddr = tcpConnInfo.LocalEndPoint.Address.ToString();
                    data.localPort = tcpConnInfo.LocalEndPoint.Port;

                    data.remoteAddr = tcpConnInfo.RemoteEndPoint.Address.ToString();
                    data.remotePort = tcpConnInfo.RemoteEndPoint.Port;

                    data.state = tcpConnInfo.State;

                    dataList.Add(data);
                    Console.WriteLine(tcpConnInfo.RemoteEndPoint.Address.ToString());
                }
            }
        }

        public bool Check(string targetValue)
        {
            bool ret = false;

            string delim = ",";

            List<string> ipList = IpSplit(targetValue, delim);
            for (int i = 0; i < ipList.Count; i++)
            {
                ret = CheckIp(ipList[i]);
                if(ret == true)
                {
                    break;
                }
            }
            return ret;
        }

        public bool CheckIp(string value)
        {
            bool ret = false;

            int[] startAddr = new int[] { 0, 0, 0, 0 };
            int[] endAddr =  new int[] { 0, 0, 0, 0 };

            string temp = value;
            string startIp = "162.159.0.234";
            string endIp = "162.159.255.234";

            // A "~" splits the value into start and end; without one the address is both bounds,
            // so only an exact match passes.
            int poz = temp.IndexOf("~");
            if (poz != -1)
            {
                startIp = temp.Substring(0, poz);
                endIp = temp.Substring(poz + 1);
            }
            else
            {
                startIp = value;
                endIp = value;
            }
            string delim = ".";

            List<string> startAddrStr = IpSplit(startIp, delim);

            List<string> endAddrStr = IpSplit(endIp, delim);
            for (int i = 0; i < dataList.Count; i++)
            {
                List<string> currAddrStr = IpSplit(dataList[i].remoteAddr, delim);

                // Addresses that do not split into at least four parts, such as IPv6 text, are
                // passed over instead of being parsed.
                if ((currAddrStr.Count >= 4) && (startAddrStr.Count >= 4) && (endAddrStr.Count >= 4))
                {
                    int count = 0;
                    for (int k = 0; k < currAddrStr.Count; k++)
                    {
                        int curr = int.Parse(currAddrStr[k]);
                        int start = int.Parse(startAddrStr[k]);
                        int end = int.Parse(endAddrStr[k]);

                        if(curr >= start && curr <= end)
                        {
                            count++;
                        }

                    }

                    // All four parts in bounds is a match, and the first matching connection ends
                    // the search.
                    if (count == 4)
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        public List<string> IpSplit(string value, string delim)
        {
            List<string> retList = new List<string>();
            int poz = 0;
            int start = poz;
            do
            {
                poz = value.IndexOf(delim, start);
                if (poz == -1)
                {
                    poz = value.Length;
                }

                string part = value.Substring(start, poz - start);
                if (part.Length >= 0)
                {
                    retList.Add(part);
                }

                start = poz + delim.Length;
            }
            while ((poz < value.Length) && (start < value.Length));

            return retList;
        }
    }

}
