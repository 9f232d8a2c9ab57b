/*
 * Plain data holders for the monitor: a process snapshot with its main-module file and signature
 * details, module records in the same shape, and window records that can nest child windows.
 * Process and Module each start with their own empty VersionInfo, so callers can assign its fields
 * without a null check.
 */
using System.Collections.Generic;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO
{
    class BeatSysInfoItem
    {
        public enum windows_type
        {
            main = 0,
            child = 1,
        }

        public class VersionInfo
        {
            public string companyName;
            public string fileDescription;
            public string fileVersion;
            public string productName;
            public string copyright;
            public string origFilename;
            public string internalName;
            public string verifyResult;
            public string verifySignerName;
        }

        public class Module
        {
            public string name;
            public string fileName;
            public string path;
            public string cmdLine;
            public VersionInfo versionInfo = new VersionInfo();
        }

        public class Process
        {
            /// <summary>
            /// bCheck is the per-pass mark that the process scanner clears and then sets for each
            /// process it still sees; entries left false after a pass are removed.
            /// </summary>
            public bool bCheck = false;
            public bool bDel = false;
            public int processId = 0;
            public string name;
            public string fileName;
            public string path;
            public string cmdLine;
            public VersionInfo versionInfo = new VersionInfo();
            public List<Module> modulesList = new List<Module>();
            /// <summary>
            /// Holds the name of the version field that a property or signer search matched; it
            /// stays empty on entries built by the scanner.
            /// </summary>
            public string propertyName = "";
        }

        public class ChildWindows
        {
            public int hWnd = 0;
            public string className;
            public string titleName = "";
        }


        public class Windows
        {
            public windows_type eType = windows_type.main;
            public int hWnd = 0;
            public string className;
            public int processId = 0;
            public string processName;
            public string titleName = "";

            /// <summary>
            /// Children are Windows rather than ChildWindows, so each child carries its own type,
            /// process ID and further children.
            /// </summary>
            public List<Windows> childList = new List<Windows>();
        }

    }
}
