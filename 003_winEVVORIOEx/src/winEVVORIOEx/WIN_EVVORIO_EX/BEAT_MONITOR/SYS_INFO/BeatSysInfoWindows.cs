using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO
{
    class BeatSysinfo_Windows
    {
        public class Native
        {
            public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

            // Win32 Function
            [DllImport("user32.dll")]
            public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);
            [DllImport("user32.dll")]
            public static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
            [DllImport("user32.dll")]
            public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
        }

        public BeatSysInfoItem.Windows windowsRoot = new BeatSysInfoItem.Windows();

        public BeatSysinfo_Windows()
        {
        }

        public void Load()
        {
        }

        ///<summary>
        ///최상위 창과 그 자식 창 목록을 새로 읽음
        ///</summary>
        public void RefreshEnumWindow()
        {
            BeatSysInfoItem.Windows root = new BeatSysInfoItem.Windows();

            try
            {
                Native.EnumWindows(delegate (IntPtr hWnd, IntPtr lParam)
                {
                    BeatSysInfoItem.Windows mainItem = GetWindowItem(hWnd, BeatSysInfoItem.windows_type.main);

                    Native.EnumChildWindows(hWnd, delegate (IntPtr hChildWnd, IntPtr lChildParam)
                    {
                        mainItem.childList.Add(GetWindowItem(hChildWnd, BeatSysInfoItem.windows_type.child));
                        return true;
                    }, IntPtr.Zero);

                    root.childList.Add(mainItem);
                    return true;
                }, IntPtr.Zero);
            }
            catch (Exception e)
            {
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysinfo_Windows RefreshEnumWindow " + e.Message);
            }

            windowsRoot = root;
        }

        public BeatSysInfoItem.Windows GetWindowItem(IntPtr hWnd, BeatSysInfoItem.windows_type eType)
        {
            BeatSysInfoItem.Windows item = new BeatSysInfoItem.Windows();
            StringBuilder sText = new StringBuilder(256);
            uint processId = 0;

            item.eType = eType;
            item.hWnd = hWnd.ToInt32();

            Native.GetClassName(hWnd, sText, sText.Capacity);
            item.className = sText.ToString();

            sText.Clear();
            Native.GetWindowText(hWnd, sText, sText.Capacity);
            item.titleName = sText.ToString();

            Native.GetWindowThreadProcessId(hWnd, out processId);
            item.processId = (int)processId;

            try
            {
                item.processName = Process.GetProcessById(item.processId).ProcessName;
            }
            catch (Exception)
            {
            }

            return item;
        }
    }
}
