/*
 * Runs the external MediaCryptEx.exe tool with a mediaDrmMeta command and a media path, and
 * captures everything it writes to standard output into dnData.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace BeatMediaStreamServer.BEAT_CRYPTO
{
    class BeatMediaCryptCmd
    {
        public string enData = "";
        public string dnData = "";
        public string cryptCmdPath = "";

        public BeatMediaCryptCmd()
        {
            cryptCmdPath = Application.StartupPath + "\\BeatLIB\\MediaCryptEx.exe";
        }

        public bool mediaDrmMeta(string mediaDrmPath)
        {
            bool retVal = false;

            // Cleared first so a call never appends to an earlier result.
            dnData = "";

            string targetAppCmd = "mediaDrmMeta";

            string arg = "";
            arg += "\"" + targetAppCmd + "\"";
            arg += " ";
            // Null becomes empty and embedded quotes are backslash-escaped, so a"b is passed as
            // "a\"b".
            arg += "\"" + (mediaDrmPath ?? "").Replace("\"", "\\\"") + "\"";
            arg += " ";
            arg += "\"" + "" + "\"";
            
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = cryptCmdPath;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.WindowStyle = ProcessWindowStyle.Normal;
            psi.CreateNoWindow = true;
            psi.Arguments = arg;

            try
            {
                var p = Process.Start(psi);
                // Output is drained before WaitForExit so the tool cannot stall on a full pipe.
                while (!p.StandardOutput.EndOfStream)
                {
                    int bufSize = 4096;
                    char[] rcvData = new char[bufSize];
                    int readSize = p.StandardOutput.Read(rcvData, 0, bufSize);

                    this.dnData += new string(rcvData, 0, readSize);
                }
                p.WaitForExit();

                // True means only that the tool started and exited; its exit code is not checked,
                // and a failure to start lands in the catch.
                retVal = true;
            }
            catch (Exception)
            {

            }

            return retVal;
        }
    }
}
