/*
 * Turns each WebSocket session event into a queued record, and sends text back to a session.
 * WebSocketSharp calls OnOpen, OnClose, OnError and OnMessage on this behavior. Each builds a
 * WSServerMessageData with the event type, the session ID and the request host, plus the text for
 * messages, and puts it into the static WSQMessageData buffer for other code to read. Send goes
 * the other way, delivering text to one session by its ID.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace winEVVORIOEx.LIB
{
    public class WSServerMessage : WebSocketBehavior, IWebSocketSession
    {
        /// <summary>
        /// Static, so every session of every connection writes into this one buffer.
        /// </summary>
        public static QLockBuffer<WSServerMessageData> WSQMessageData = new QLockBuffer<WSServerMessageData>();

        public WSServerMessage()
        {
        }

        public static void Send(string wsid,string sendText)
        {
            try
            {
                // Uses only the first service host registered on WSServer.wsServer, so sessions on
                // other service paths are not reached. An unknown id or absent server ends in the
                // empty catch, and nothing is sent.
                var first = System.Linq.Enumerable.First(WSServer.wsServer.WebSocketServices.Hosts);
                first.Sessions.SendTo(sendText, wsid);
            }
            catch (Exception)
            {
            }
        }

        protected override void OnOpen()
        {
            try
            {
                // Events with no session ID are not queued; any failure building the record drops
                // the event without affecting the connection.
                if (ID != null)
                {
                    var data = new WSServerMessageData();
                    data.mType = WSServerMessageData.msgType.open;
                    data.wsid = ID;
                    data.hostip = Context.Host.ToString();
                    WSQMessageData.Put(data);
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnClose(CloseEventArgs e)
        {
            try
            {
                if (ID != null)
                {
                    var data = new WSServerMessageData();
                    data.mType = WSServerMessageData.msgType.close;
                    data.wsid = ID;
                    data.hostip = Context.Host.ToString();
                    WSQMessageData.Put(data);
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnError(ErrorEventArgs e)
        {
            try
            {
                if (ID != null)
                {
                    var data = new WSServerMessageData();
                    data.mType = WSServerMessageData.msgType.error;
                    data.wsid = ID;
                    data.hostip = Context.Host.ToString();
                    WSQMessageData.Put(data);
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            try
            {
                if (ID != null)
                {
                    var data = new WSServerMessageData();
                    data.mType = WSServerMessageData.msgType.message;
                    data.wsid = ID;
                    data.hostip = Context.Host.ToString();
                    // Only message events carry text; the open, close and error records leave
                    // message unset.
                    data.message = e.Data;
                    WSQMessageData.Put(data);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
