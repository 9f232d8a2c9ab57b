// Stand-in for the NuGet package OSVersionExt (namespace OSVersionExtension), which no
// registry here serves. Only the two members that SytemDeviceInfo.OsVersion calls,
// answered from the running system.
using System;

namespace OSVersionExtension
{
    public static class OSVersion
    {
        public static OperatingSystem GetOperatingSystem()
        {
            return Environment.OSVersion;
        }

        public static bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }
    }
}
