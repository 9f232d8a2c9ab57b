using System;
using System.Windows.Forms;
using BeatPlayerEx.LOG;

using LIB.LOG;
using System.Diagnostics;
using System.Security.Principal;
using BeatPlayerEx.BEAT_MEDIA;

namespace BeatPlayerEx
{
    static class Program
    {
        /// <summary>
        /// 해당 애플리케이션의 주 진입점입니다.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Arguments are joined with single spaces, so quoting from the original command line
            // is not kept.
            string sOption = "";
 
            for (int i = 0; i < args.Length; i++)
            {
                sOption += args[i];
                if (i < args.Length - 1) 
                {
                    sOption += " ";
                }
            }



            // Without elevation the program restarts itself through the "runas" verb. The joined
            // option is wrapped in one pair of quotes so it reaches the new instance as a single
            // argument.
            if (IsAdministrator()  == false)
            {     
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "IsAdministrator");
                try
                {
                    Process proc = new Process();
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.FileName = Application.ExecutablePath;
                    proc.StartInfo.WorkingDirectory = Application.StartupPath;
                    proc.StartInfo.Verb = "runas";
                    proc.StartInfo.Arguments = "\"" + sOption + "\"";
                    Process.Start(proc.StartInfo);
                }
                catch (Exception ex)
                {
                } 
                // This instance always ends here, even when the elevated start was declined or
                // failed and the exception was swallowed.
                Process.GetCurrentProcess().Kill();
                return;
            }

            BeatLog.hBeatLog.Create();
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "start");

            if (sOption.Length > 0)
            {
                try
                {
                    BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, sOption);
                    // The label is the text before the first colon, e.g. "beatplayer:abc" gives
                    // "beatplayer". With no colon IndexOf returns -1, Max turns it into 0, and the
                    // empty label selects the player branch.
                    int     nFindPos = sOption.IndexOf(":");
                    string  strLabel = sOption.Substring(0, Math.Max(nFindPos, 0));

                    if (strLabel == "beatplayer")
                    {
                        BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "beatplayer start");
                 
                        // The full option, label included, is handed to BeatDownloader.exe.
                        // Waiting for it keeps the "beatplayer end" log after the downloader
                        // finishes.
                        Process process = Process.Start(new ProcessStartInfo { FileName = Application.StartupPath + "\\BeatDownloader.exe",
                                                                               Arguments = sOption,
                                                                               WindowStyle = ProcessWindowStyle.Maximized, RedirectStandardError = false,
                                                                               RedirectStandardOutput = false, UseShellExecute = true, WorkingDirectory = Application.StartupPath,
                                                                               Verb="runas"});
                        process.WaitForExit();

                        BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "beatplayer end");
                    }
                    else
                    {
                        BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "Player start");

                        // Any option whose label is not "beatplayer" is treated as a path for the
                        // local player.
                        string sPath = sOption;


                        BeatLocalPlayerNavigation   localPlayerNavigation = new BeatLocalPlayerNavigation();
                        localPlayerNavigation.Load(sPath);
                        localPlayerNavigation.NavigationPlayer();

                        BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "Player end");
                    }

                }
                catch(Exception e)
                {
                    BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, e.Message);
                }            

           BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "end2");
            }

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "end");

            // Kill ends the process even if other threads are still running.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Under UAC a non-elevated administrator token is not in the Administrator role, so this
        /// returns false until the program is elevated.
        /// </summary>
        public static bool IsAdministrator()
        {

            var identity = WindowsIdentity.GetCurrent();
            return identity != null &&
                new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }

    }
}
