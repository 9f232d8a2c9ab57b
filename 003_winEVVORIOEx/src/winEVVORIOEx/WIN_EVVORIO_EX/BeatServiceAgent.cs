/*
 * Installs and starts a Windows service named BeatServiceEx. ServiceSetup runs BeatServiceEx.exe
 * from the parent of the startup folder with "-i" and waits for it to exit. ServiceStart starts
 * the service if it is not already running. Failures in either are logged, not thrown.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows.Forms;



namespace winEVVORIOEx.WIN_EVVORIO_EX
{
    class BeatServiceAgent
    {
        

        public BeatServiceAgent()
        {

        }

        public static void ServiceSetup()
        {
            string sCurDir = System.Windows.Forms.Application.StartupPath;
            string sExeFile = "";

            // The parent folder is the startup path cut at its last backslash, e.g. "C:\App\bin"
            // gives "C:\App\BeatServiceEx.exe"; a path with no backslash leaves just
            // "\BeatServiceEx.exe".
            int pos = sCurDir.LastIndexOf(@"\");
            if (pos >= 0)
            {
                sExeFile = sCurDir.Substring(0, pos);
            }
            sExeFile = sExeFile + @"\BeatServiceEx.exe";

            ProcessStartInfo psi = new ProcessStartInfo();

            psi.FileName = sExeFile;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.WindowStyle = ProcessWindowStyle.Normal;
            psi.CreateNoWindow = true;
            psi.Arguments = "-i";

            try
            {
                Process proc = Process.Start(psi);

                // Reading all output before WaitForExit keeps the child from stalling on a full
                // output pipe.
                proc.StandardOutput.ReadToEnd();
                proc.WaitForExit();
            }
            catch (Exception ex)
            {
                LOG.BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.error, "BeatServiceAgent ServiceSetup " + ex.Message);
            }
        }
        public static void ServiceStart()
        {
            try
            {
                // A service that does not exist is only detected when Status is read, which throws
                // and is logged.
                ServiceController service = new ServiceController("BeatServiceEx");
                if (service != null)
                    if (service.Status != ServiceControllerStatus.Running)
                    {
                        // Requests the start and does not wait for the Running state.
                        service.Start();
                    }
            }
            catch (Exception ex)
            {
                LOG.BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.error, "BeatServiceAgent ServiceStart " + ex.Message);
            }
        }
    }
}
