/*
 * Runs MediaCrypt.exe from the application's BeatLIB folder as a child process and captures
 * everything it writes to standard output. The constructor fixes the executable path. mediaDrmMeta
 * builds a quoted command line, runs the tool, and gathers its output into dnData, which it clears
 * at the start of each call.
 */
using System;
using System.Diagnostics;



namespace BeatPlayerEx.BEAT_CRYPTO
{
    class BeatMediaCryptCmd
    {

        public string enData = "";
        public string dnData = "";


        public string cryptCmdPath = "";
         

        public BeatMediaCryptCmd()
        {
            cryptCmdPath = System.Windows.Forms.Application.StartupPath + "\\BeatLIB\\MediaCrypt.exe";

        }


        public bool  mediaDrmMeta( string mediaDrmPath )
        {
            bool ret = false;

            dnData = "";
             
            string cmd = "mediaDrmMeta";
            
            string arg = "";
            arg += "\"" + cmd + "\"";
            arg += " ";
            arg += "\"" + mediaDrmPath + "\"";
            arg += " ";
			// The third argument is always an empty quoted string, so the tool always receives
			// three arguments.
			arg += "\"\"";            
 

             ProcessStartInfo proc = new ProcessStartInfo();
            proc.FileName =  cryptCmdPath;
            proc.UseShellExecute = false;
            proc.RedirectStandardOutput = true;
            proc.WindowStyle = ProcessWindowStyle.Normal;
            proc.CreateNoWindow = true;
            proc.Arguments = arg;

            try
            {
                Process pi = Process.Start(proc);

                // Output is read to the end in 4096-character chunks before WaitForExit, which
                // keeps the child from blocking on a full output pipe.
                while (!pi.StandardOutput.EndOfStream)
                {
                    const int readSize = 4096;

                    char[] c = new char[readSize]; 
                    int rSize = pi.StandardOutput.Read(c, 0, readSize);
                    dnData += new string(c, 0, rSize);
                }

                pi.WaitForExit();

                // True means only that the process started and exited. The exit code and the
                // output are not checked. Any exception leaves the result false, with whatever
                // dnData had gathered so far.
                ret = true;

            }
            catch (Exception)
            {
                 
            }




            return ret;
            
        }
    }
}
