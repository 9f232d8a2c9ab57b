// Stand-in for BeatLIB/BeatdeviceId.exe, the hardware probe that BeatDeviceIdInfo runs (a device):
//   deviceId  prints deviceId:<this machine's id from /etc/machine-id>
//   virtual   prints isVM:0,IsRS:0,isIDM:0, or the environment variable BEATDEVICEID_VIRTUAL when set
using System;
using System.IO;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "deviceId")
        {
            Console.Write("deviceId:" + File.ReadAllText("/etc/machine-id").Trim());
            return 0;
        }
        if (args.Length > 0 && args[0] == "virtual")
        {
            Console.Write(Environment.GetEnvironmentVariable("BEATDEVICEID_VIRTUAL") ?? "isVM:0,IsRS:0,isIDM:0");
            return 0;
        }
        return 1;
    }
}
