using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Text;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO
{
    class BeatSysinfo_BrowserCapture
    {
        private DateTime prevTime;
        public string checkString="";

        public BeatSysinfo_BrowserCapture()
        {
        }

        public void Load()
        {
        }

        public bool Check(string targetValue)
        {
            bool bResult = false;

            return bResult;
        }

        public bool CheckChrome()
        {
            bool bResult = false;

            checkString = "";

            string script = "Get-Process chrome|Where-Object { $_.MainWindowTitle -match '공유|sharing' } |Select-Object ProcessName, MainWindowTitle";


            var psi = new ProcessStartInfo
            {
                FileName = "powershell.exe",
                Arguments = $"-NoProfile -ExecutionPolicy Bypass -Command \"{script}\"",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using (var proc = new Process { StartInfo = psi })
            {
                proc.Start();
                string stdout = proc.StandardOutput.ReadToEnd();
                string stderr = proc.StandardError.ReadToEnd();
                proc.WaitForExit();

                // stdout에는 공유 창을 제목에 가진 chrome 프로세스 정보가 나옵니다.
                if( stdout.Contains("공유"))
                {
                    checkString = stdout;
                    checkString = checkString.Replace("ProcessName","");
                    checkString = checkString.Replace("MainWindowTitle", "");
                    checkString = checkString.Replace("----------- ---------------", "");
                    checkString = checkString.Trim();
                    bResult = true;
                }
            }


            return bResult;
        }

        public bool CheckFirefox()
        {
            bool bResult = false;

            if ((DateTime.Now - prevTime).TotalSeconds > 30)
            {
                prevTime = DateTime.Now;
            }
            else
            {
                return false;
            }

            if (System.Diagnostics.Process.GetProcessesByName("firefox").Length == 0)
            {
                return false;
            }

            string scriptText = @"
if (-not ([System.Management.Automation.PSTypeName]'Win32Native').Type) {
Add-Type -TypeDefinition @'
using System;
using System.Runtime.InteropServices;
using System.Text;

public static class Win32Native {
    public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

    [DllImport(""user32.dll"")]
    public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

    [DllImport(""user32.dll"")]
    public static extern bool IsWindowVisible(IntPtr hWnd);

    [DllImport(""user32.dll"", CharSet = CharSet.Unicode)]
    public static extern int GetWindowTextLength(IntPtr hWnd);

    [DllImport(""user32.dll"", CharSet = CharSet.Unicode)]
    public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

    [DllImport(""user32.dll"")]
    public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
}
'@
}

function Get-FirefoxSharingIndicator {
    $results = New-Object System.Collections.Generic.List[object]

    $callback = [Win32Native+EnumWindowsProc]{
        param([IntPtr]$hWnd, [IntPtr]$lParam)

        if (-not [Win32Native]::IsWindowVisible($hWnd)) { return $true }

        $len = [Win32Native]::GetWindowTextLength($hWnd)
        if ($len -le 0) { return $true }

        $sb = New-Object System.Text.StringBuilder ($len + 1)
        [void][Win32Native]::GetWindowText($hWnd, $sb, $sb.Capacity)
        $title = $sb.ToString()

        [uint32]$outPid = 0
        [void][Win32Native]::GetWindowThreadProcessId($hWnd, [ref]$outPid)

        try { $p = Get-Process -Id $outPid -ErrorAction Stop } catch { $p = $null }
        if ($p -and $p.ProcessName -ieq 'firefox') {
            if ($title -match '(?i)sharing\s*indicator|is\s*sharing|공유|화면을\s*공유|탭을\s*공유') {
                $results.Add([pscustomobject]@{
                    Process     = $p.ProcessName
                    PID         = $outPid
                    HWnd        = ('0x{0:X}' -f ($hWnd.ToInt64()))
                    WindowTitle = $title
                }) | Out-Null
            }
        }
        return $true
    }

    [Win32Native]::EnumWindows($callback, [IntPtr]::Zero) | Out-Null
    return ,$results
}

$hits = Get-FirefoxSharingIndicator
if ($hits -and $hits.Count -gt 0) {
    $hits | ConvertTo-Json -Compress
} else {
    '공유중이 아닙니다.'
}
";

            using (var ps = PowerShell.Create())
            {
                ps.AddScript(scriptText);

                Collection<PSObject> results = ps.Invoke();
                string resultString = "";
                foreach (PSObject result in results)
                {
                    resultString += result.ToString();
                }

                if ( resultString.Contains("공유중이 아닙니다."))
                {
                    bResult = false;
                }
                else
                {
                    bResult = true;
                }
            }

            return bResult;
        }
    }
}
