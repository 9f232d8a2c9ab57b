/*
 * Builds a UserNoti record for each connection event (accept, close, inbound message, read, send)
 * and passes it to the one static callback, if any is registered. Each Noti_ method allocates a
 * new record and fills only the fields its event needs, leaving wsid, userid and username as empty
 * strings and the rest null or zero. The callback runs synchronously on the caller's thread, and
 * when m_userNotiCB is null the event is simply dropped.
 */
using winEVVORIOEx.IXTEZO.STM_USER;

namespace winEVVORIOEx.IXTEZO.STM_SERVICE
{
    class BeatServiceNotiCall
    {
       
        /// <summary>
        /// One event record. type says which optional fields are filled: msg for message, readText
        /// for read, sendText for send, ip and username for accept, and only wsid for close.
        /// </summary>
        public class UserNoti
        {
            public enum msg_type : int{
                message = 0,
                accept=1,
                read = 2,
                send = 3,
                close = 4,
            }

            public msg_type type;
            public string wsid = "";
            public string userid = "";
            public string username = "";
            public string msg;
            public string readText;
            public string sendText;
            public string ip;
            public int port;
        }

        /// <summary>
        /// The record is passed by ref, so a handler may replace it, but none of the Noti_ methods
        /// read the variable after the call, so a replacement has no effect.
        /// </summary>
        public delegate void BeatServiceNotiCallback(ref UserNoti userNoti);
        /// <summary>
        /// Holds a single subscriber: assigning it replaces any earlier handler rather than adding
        /// to it.
        /// </summary>
        public static BeatServiceNotiCallback m_userNotiCB = null;
       


         

        /// <summary>
        /// BeatService.Open passes its groupCode variable as the username argument here.
        /// </summary>
        public static void Noti_Open(string wsid, string userid, string ip, string username)
        {
            UserNoti userNoti = new UserNoti();
            userNoti.type = UserNoti.msg_type.accept;
            userNoti.wsid = wsid;
            userNoti.userid = userid;
            userNoti.ip = ip;
            userNoti.username = username;

            if (m_userNotiCB != null)
            {
                m_userNotiCB(ref userNoti);
            }
        }

        public static void Noti_Close(string wsid)
        {
            UserNoti userNoti = new UserNoti();
            userNoti.type = UserNoti.msg_type.close;
            userNoti.wsid = wsid;

            if (m_userNotiCB != null)
            {
                m_userNotiCB(ref userNoti);
            }
        }

        public static void Noti_Message(string wsid, string userid, string msg)
        {
            UserNoti userNoti = new UserNoti();
            userNoti.type = UserNoti.msg_type.message;
            userNoti.wsid = wsid;
            userNoti.userid = userid;
            userNoti.msg = msg;

            if (m_userNotiCB != null)
            {
                m_userNotiCB(ref userNoti);
            }
        }

        public static void Noti_Read(string wsid, string userid, string readText)
        {
            UserNoti userNoti = new UserNoti();
            userNoti.type = UserNoti.msg_type.read;
            userNoti.wsid = wsid;
            userNoti.userid = userid;
            userNoti.readText = readText;

            if (m_userNotiCB != null)
            {
                m_userNotiCB(ref userNoti);
            }
        }

        /// <summary>
        /// Raised by BeatService.SendUser once for each session it sends to, while that method
        /// still holds the section's autoEvent.
        /// </summary>
        public static void Noti_Send(string wsid, string userid, string sendText)
        {
            UserNoti userNoti = new UserNoti();
            userNoti.type = UserNoti.msg_type.send;
            userNoti.wsid = wsid;
            userNoti.userid = userid;
            userNoti.sendText = sendText;

            if (m_userNotiCB != null)
            {
                m_userNotiCB(ref userNoti);
            }
        }

    }
}
