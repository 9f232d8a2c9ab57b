using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO
{
    class BeatSysinfo_ShellScripts
    {
        public DateTime prevTime;
        public string checkString = "";

        public BeatSysinfo_ShellScripts()
        {
        }

        public void Load()
        {
        }

        public bool Check(string shellScriptText)
        {
            bool bReturn = false;

            checkString = "";

            try
            {
                using (PowerShell ps = PowerShell.Create())
                {
                    ps.AddScript(shellScriptText);

                    Collection<PSObject> results = ps.Invoke();
                    foreach (PSObject result in results)
                    {
                        checkString += result.ToString();
                    }

                    if (checkString.Contains("False"))
                    {
                        bReturn = false;
                    }
                    else
                    {
                        bReturn = true;
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return bReturn;
        }
    }
}
