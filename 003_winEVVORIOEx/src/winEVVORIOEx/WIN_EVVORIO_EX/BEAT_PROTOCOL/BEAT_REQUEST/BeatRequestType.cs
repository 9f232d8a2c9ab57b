/*
 * Names the play-log stages; prepare, start, update and finish take values 0 to 3, and empty means
 * no stage yet.
 */
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL;


namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST
{
    class BeatRequestType
    {
        public enum playlog_type
        {
            prepare = 0,
            start,
            update,
            finish,
            empty
        };
    }
}
