/*
 * Exception whose Message is a fixed text, no matter where or why it is thrown.
 */
using System;

namespace winEVVORIOEx.WIN_EVVORIO_EX
{


    public class BeatException : Exception
    {
        public BeatException()
        {

        }

        public override string Message
        {
            get
            {
                return "10보다 큽니다.";
            }
        }
    }
}
