/*
 * Static device descriptors: DeviceId returns the same fixed string on every call, and OSType
 * always returns "Windows". DeviceDesc equals OsVersion, which is the OS name from
 * OSVersionExtension with " 64-bit" or " 32-bit" added.
 */
using System;
using winEVVORIOEx.LIB;

namespace winEVVORIOEx.LIB
{
    class SytemDeviceInfo
    {
        public static string DeviceId()
        {
            string sDevId = "0ed64e23-098b-31cf-ba1b-c89b407edb49";

            return sDevId;
        }

        public static string DeviceDesc()
        {
            string sDesc =  OsVersion();
            return sDesc;
        }

        public static string OSType()
        {
            string sType = "Windows";

            return sType;
        }

        public static string OsVersion()
        {
            String sRtn = OSVersionExtension.OSVersion.GetOperatingSystem().ToString();


            // The bit count reported is the operating system's, not the running process's.
            if (OSVersionExtension.OSVersion.Is64BitOperatingSystem)
            {
                sRtn = sRtn + " 64-bit";
            }
            else
            {
                sRtn = sRtn + " 32-bit";
            }

            return sRtn;
        }

    }
}
