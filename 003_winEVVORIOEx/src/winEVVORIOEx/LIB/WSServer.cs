/*
 * Starts a websocket-sharp server on the configured IP and serves WSServerMessage at "/message",
 * trying the configured ports in order. A port whose setup throws InvalidOperationException is
 * skipped. The first port that starts ends the loop, and its server stays in wsServer.
 */
using System;
using System.Net;
using WebSocketSharp.Server;

namespace winEVVORIOEx.LIB
{
    public class WSServer
    {
        public static WebSocketServer wsServer = null;
        public static WSServerMessage wsServerMessage = null;

        public static void CreateService()
        {
            // This value is replaced inside the loop whenever nBindPorts has entries; if the list
            // is empty, no server is created.
            int bindPort = winEVVORIOEx.LIB.WS_SERVER.WSServerConfig.hWSServerConfig.nBindPort;
            IPAddress bindIp = IPAddress.Parse(winEVVORIOEx.LIB.WS_SERVER.WSServerConfig.hWSServerConfig.sIp);

            for (int i = 0; winEVVORIOEx.LIB.WS_SERVER.WSServerConfig.hWSServerConfig.nBindPorts.Length > i; i++)
            {
                bindPort = winEVVORIOEx.LIB.WS_SERVER.WSServerConfig.hWSServerConfig.nBindPorts[i];
                try
                {
                    wsServer = new WebSocketServer(bindIp, bindPort);
                    wsServer.AddWebSocketService<WSServerMessage>("/message");
                    wsServer.Start();
                    Console.WriteLine("bind port : " + bindPort);
                }
                catch (InvalidOperationException)
                {
                    // Only InvalidOperationException moves on to the next port; any other
                    // exception reaches the caller.
                    continue;
                }
                break;
            }

        }

    }
}
