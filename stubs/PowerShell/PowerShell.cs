// Stand-in for Windows PowerShell's System.Management.Automation (a host program that is
// not rebuilt here). Only the members that BeatSysinfo_ShellScripts and
// BeatSysinfo_BrowserCapture call; Invoke fails as on a machine without PowerShell.
using System;
using System.Collections.ObjectModel;

namespace System.Management.Automation
{
    public class PSObject
    {
    }

    public sealed class PowerShell : IDisposable
    {
        public static PowerShell Create()
        {
            return new PowerShell();
        }

        public PowerShell AddScript(string script)
        {
            return this;
        }

        public Collection<PSObject> Invoke()
        {
            throw new PlatformNotSupportedException("Windows PowerShell is not installed on this machine");
        }

        public void Dispose()
        {
        }
    }
}
