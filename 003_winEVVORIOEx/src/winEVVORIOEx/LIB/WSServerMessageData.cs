/*
 * Carries one websocket event: its kind, the sender ids, the host IP and the text. All fields have
 * defaults, so none starts out null.
 */
namespace winEVVORIOEx.LIB
{
    public class WSServerMessageData
    {
        public enum msgType
        {
            open = 0,
            close = 1,
            message = 2,
            error = 3,
            empty = 4
        }
        public msgType mType = msgType.empty;
        public string userid = "";
          
        public string wsid = "";
        public string message = "";
        public string hostip = "";
    }
}
