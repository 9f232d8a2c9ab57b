/*
 * Result holder that defaults to success, result "0", with empty error code and message.
 */
namespace winEVVORIOEx.WIN_EVVORIO_EX
{
    public class ResultError
    {
        public string result = "0";
        public string errorcode = "";
        public string errormsg = "";

        public ResultError()
        {

        }
    }
}
