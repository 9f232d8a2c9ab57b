using System;
using System.Collections.Generic;
using System.IO;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO
{
    class BeatSysinfo_BrowserExtensions
    {
        public List<string> extensionList = new List<string>();

        public BeatSysinfo_BrowserExtensions()
        {
        }

        public void Load()
        {
            extensionList.Clear();

            LoadChrome();
            LoadFirefox();
        }

        public void LoadChrome()
        {
            string userProfile = System.Environment.GetEnvironmentVariable("LOCALAPPDATA");
            string chromeExtensionInfoPath = userProfile + @"\\Google\Chrome\User Data\Default\Extensions";

            try
            {
                DirectoryInfo d = new DirectoryInfo(chromeExtensionInfoPath);
                foreach (System.IO.FileSystemInfo fsi in d.EnumerateFileSystemInfos())
                {
                    if ((fsi.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        extensionList.Add(fsi.Name);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void LoadFirefox()
        {
            string userProfile = System.Environment.GetEnvironmentVariable("APPDATA");
            string firefoxExtensionInfoPath = userProfile + @"\\Mozilla\\Extensions";

            try
            {
                DirectoryInfo d = new DirectoryInfo(firefoxExtensionInfoPath);
                foreach (System.IO.FileSystemInfo fsi in d.EnumerateFileSystemInfos())
                {
                    if ((fsi.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        extensionList.Add(fsi.Name);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
