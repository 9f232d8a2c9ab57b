using winEVVORIOEx.WIN_EVVORIO_EX;

namespace winEVVORIOEx
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "-test")
            {
                BeatInit.hBeatInit.BeatMonitorTestLoad();
                return;
            }

            BeatInit.hBeatInit.BeatLoad();
        }
    }
}
