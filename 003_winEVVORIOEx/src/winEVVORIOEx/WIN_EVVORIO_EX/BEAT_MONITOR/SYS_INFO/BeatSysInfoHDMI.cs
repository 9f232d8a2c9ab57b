using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO
{
    class BeatSysInfo_HDMI
    {
        public class Native
        {
            public const int SPDRP_HARDWAREID = 1;
            public const int DIGCF_ALLCLASSES = 4;
            public const int DIGCF_PRESENT = 2;
            public const int INVALID_HANDLE_VALUE = -1;
            public const int SPDRP_DEVICEDESC = 0;
            public const int MAX_DEV_LEN = 1000; //강제 셋
            // Device notifications
            public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
            public const int DEVICE_NOTIFY_SERVICE_HANDLE = 1;
            public const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 4;
            public const int DBT_DEVTYP_DEVICEINTERFACE = 5;
            public const int DBT_DEVNODES_CHANGED = 7;
            public const int WM_DEVICECHANGE = 0x0219;
            // Enable / Disable Device
            public const int DIF_PROPERTYCHANGE = 0x12;
            public const int DICS_FLAG_GLOBAL = 1;
            public const int DICS_FLAG_CONFIGSPECIFIC = 2;
            public const int DICS_ENABLE = 1;
            public const int DICS_DISABLE = 2;
            // Notification filter class for RegisterDeviceNotification
            [StructLayout(LayoutKind.Sequential)]
            public class DEV_BROADCAST_DEVICEINTERFACE
            {
                public int dbcc_size;
                public int dbcc_devicetype;
                public int dbcc_reserved;
            }
            // Data structures for SetupDi* functions
            [StructLayout(LayoutKind.Sequential)]
            public class SP_DEVINFO_DATA
            {
                public int cbSize;
                public Guid classGuid;
                public int devInst;
                public ulong reserved;
            }
            [StructLayout(LayoutKind.Sequential)]
            public class SP_DEVINSTALL_PARAMS
            {
                public int cbSize;
                public int Flags;
                public int FlagsEx;
                public IntPtr hwndParent;
                public IntPtr InstallMsgHandler;
                public IntPtr InstallMsgHandlerContext;
                public IntPtr FileQueue;
                public IntPtr ClassInstallReserved;
                public int Reserved;
                [MarshalAs(UnmanagedType.LPTStr)]
                public string DriverPath;
            }
            [StructLayout(LayoutKind.Sequential)]
            public class SP_PROPCHANGE_PARAMS
            {
                public SP_CLASSINSTALL_HEADER ClassInstallHeader = new SP_CLASSINSTALL_HEADER();
                public int StateChange;
                public int Scope;
                public int HwProfile;
            }
            [StructLayout(LayoutKind.Sequential)]
            public class SP_CLASSINSTALL_HEADER
            {
                public int cbSize;
                public int InstallFunction;
            }
            public struct DEV_BROADCAST_HANDLE
            {
                public int dbch_size;
                public int dbch_devicetype;
                public int dbch_reserved;
                public IntPtr dbch_handle;
                public IntPtr dbch_hdevnotify;
                public Guid dbch_eventguid;
                public long dbch_nameoffset;
                public byte dbch_data;
                public byte dbch_data1;
            }
            // Win32 Function
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, DEV_BROADCAST_DEVICEINTERFACE NotificationFilter, uint Flags);
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern uint UnregisterDeviceNotification(IntPtr hHandle);
            [DllImport("setupapi.dll", SetLastError = true)]
            public static extern IntPtr SetupDiGetClassDevs(ref Guid gClass, [MarshalAs(UnmanagedType.LPStr)] string enumerator, IntPtr hParent, uint nFlags);
            [DllImport("setupapi.dll", SetLastError = true)]
            public static extern int SetupDiDestroyDeviceInfoList(IntPtr lpInfoSet);
            [DllImport("setupapi.dll", SetLastError = true)]
            public static extern bool SetupDiEnumDeviceInfo(IntPtr lpInfoSet, uint dwIndex, SP_DEVINFO_DATA devInfoData);
            [DllImport("setupapi.dll", SetLastError = true)]
            public static extern bool SetupDiGetDeviceRegistryProperty(IntPtr lpInfoSet, SP_DEVINFO_DATA DeviceInfoData, uint Property, uint PropertyRegDataType, StringBuilder PropertyBuffer, uint PropertyBufferSize, IntPtr RequiredSize);

            [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern bool SetupDiSetClassInstallParams(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, ref SP_PROPCHANGE_PARAMS ClassInstallParams, int ClassInstallParamsSize);

            [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
            public static extern bool SetupDiCallClassInstaller(uint InstallFunction, IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData);
        }


        public List<string> displayList = new List<string>();

        public BeatSysInfo_HDMI()
        {
        }

        public void Load()
        {
        }

        public bool RefreshHDMI()
        {
            bool bResult = false;

            displayList.Clear();

            //모니터들만 열거
            Guid gClass = Guid.Empty;
            IntPtr hMonitorSet = Native.SetupDiGetClassDevs(
                ref gClass, "DISPLAY", IntPtr.Zero, (Native.DIGCF_ALLCLASSES | Native.DIGCF_PRESENT));

            if (hMonitorSet.ToInt64() == Native.INVALID_HANDLE_VALUE)
            {
                return bResult;
            }

            //장치 정보 변수 초기화
            Native.SP_DEVINFO_DATA spdevinfoData = new Native.SP_DEVINFO_DATA();
            spdevinfoData.cbSize = 32;
            spdevinfoData.devInst = 0;
            spdevinfoData.classGuid = Guid.Empty;
            spdevinfoData.reserved = 0;

            StringBuilder sDesc = new StringBuilder("");
            sDesc.Capacity = Native.MAX_DEV_LEN;

            //Monitor 장치 정보 열거
            for (UInt32 nIndex = 0; Native.SetupDiEnumDeviceInfo(
                   hMonitorSet, nIndex, spdevinfoData); nIndex++)
            {
                bResult = Native.SetupDiGetDeviceRegistryProperty(
                    hMonitorSet, spdevinfoData, Native.SPDRP_HARDWAREID,
                    0, sDesc, Native.MAX_DEV_LEN, IntPtr.Zero);

                if( bResult == true )
                {
                    displayList.Add(sDesc.ToString());
                }
            }

            Native.SetupDiDestroyDeviceInfoList(hMonitorSet);

            return displayList.Count > 0;
        }

        public bool Check(string targetValue)
        {
            return false;
        }
    }
}
