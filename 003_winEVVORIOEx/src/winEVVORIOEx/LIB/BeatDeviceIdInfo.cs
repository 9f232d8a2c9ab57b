/*
 * Runs a helper executable from the BeatLIB folder under the application's startup path and turns
 * its standard output into a device identifier string or three virtual-environment flags. Both
 * methods launch the tool the same way, with a hidden window and redirected stdout. Each reads the
 * output to its end in 4096-character chunks, waits for the exit, and then searches the text for a
 * labeled token. Any exception, including a missing executable, is swallowed, so callers get "" or
 * all-false flags instead.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace winEVVORIOEx.LIB
{
    class BeatDeviceIdInfo
    {

        /// <summary>
        /// Returns everything after the first "deviceId:" to the end of the output, so a trailing
        /// line ending stays in the result. For example, the output "deviceId:abc\r\n" gives
        /// "abc\r\n". It returns "" when the tool cannot start, prints nothing, or has no token.
        /// </summary>
        public static string getDeviceId()
        {
            string deviceIdExe = System.Windows.Forms.Application.StartupPath + "\\BeatLIB\\BeatdeviceId.exe";
            string sRtn = "";

            ProcessStartInfo Info = new ProcessStartInfo();
            Info.FileName = deviceIdExe;
            // Redirecting stdout is only allowed with UseShellExecute false, and CreateNoWindow
            // keeps a console window from flashing up.
            Info.UseShellExecute = false;
            Info.RedirectStandardOutput = true;
            Info.WindowStyle = ProcessWindowStyle.Normal;
            Info.CreateNoWindow = true;

            Info.Arguments = "deviceId";

            try
            {
                int len = 0;
                string data = "";

                Process p = System.Diagnostics.Process.Start(Info);
                // Draining stdout until EndOfStream before WaitForExit stops the child from
                // blocking on a full pipe while this thread waits for it.
                while (!p.StandardOutput.EndOfStream)
                {
                    int size = 4096;
                    char[] cs = new char[size];
                    int nRead = p.StandardOutput.Read(cs, 0, size);
                    // len counts every character appended, so it always equals data.Length, and
                    // len - pos below is exactly the length of the tail.
                    len += nRead;
                    data += new string(cs, 0, nRead);
                }
                p.WaitForExit(); // Waits here for the process to exit.

                if (data.Length > 0)
                {
                    string token = "deviceId:";
                    int pos = data.IndexOf(token);
                    if (pos != -1)
                    {

                        pos = pos + token.Length;
                        sRtn = data.Substring(pos, len - pos);
                    }
                }
            }
            catch (Exception)
            {
            }
            return sRtn;
        }



        /// <summary>
        /// Holds the three flags read from the "virtual" output. Each flag stays false unless its
        /// field is present and reads exactly "1".
        /// </summary>
        public class virtualCheckInfo
        {
            public bool isVM = false;
            public bool IsRS = false;
            public bool isIDM = false;
        }

        /// <summary>
        /// Takes the text from the last "isVM:" onward, splits it on commas and reads the first
        /// three pieces by position. The first piece must carry "isVM:", the second "IsRS:" and the
        /// third "isIDM:".
        /// </summary>
        public static virtualCheckInfo getVirtualCheckInfo()
        {
            virtualCheckInfo retVal = new virtualCheckInfo();

            string deviceIdExe = System.Windows.Forms.Application.StartupPath + "\\BeatLIB\\BeatdeviceId.exe";

            ProcessStartInfo Info = new ProcessStartInfo();
            Info.FileName = deviceIdExe;
            Info.UseShellExecute = false;
            Info.RedirectStandardOutput = true;
            Info.WindowStyle = ProcessWindowStyle.Normal;
            Info.CreateNoWindow = true;

            Info.Arguments = "virtual";

            try
            {
                int len = 0;
                string data = "";

                Process p = System.Diagnostics.Process.Start(Info);
                while (!p.StandardOutput.EndOfStream)
                {
                    int size = 4096;
                    char[] cs = new char[size];
                    int nRead = p.StandardOutput.Read(cs, 0, size);
                    len += nRead;
                    data += new string(cs, 0, nRead);
                }
                p.WaitForExit(); // Waits here for the process to exit.

                //isVM:0,IsRS:0,isIDM:0
                if (data.Length > 0)
                {
                    // LastIndexOf means that if the tool prints several such lines, only the final
                    // one is parsed.
                    int pos = data.LastIndexOf("isVM:");
                    if (pos != -1)
                    {
                        // For example, "isVM:1,IsRS:0,isIDM:0" splits into "isVM:1", "IsRS:0" and
                        // "isIDM:0".
                        string[] retValList = data.Substring(pos, len - pos).Split(',');
                        if (retValList.Length > 0)
                        {
                            string retVmVal = retValList[0];

                            string token = "isVM:";
                            pos = retVmVal.LastIndexOf(token);
                            if (pos != -1)
                            {
                                pos = pos + token.Length;
                                String sVal = retVmVal.Substring(pos);
                                // Only the exact text "1" gives true; "0", an empty value or
                                // anything else gives false.
                                retVal.isVM = (sVal == "1") ? true : false;
                            }
                        }

                        if (retValList.Length > 1)
                        {
                            string retRsVal = retValList[1];

                            // The search is case-sensitive, so this field must be printed with a
                            // capital I, unlike the other two.
                            string token = "IsRS:";
                            pos = retRsVal.LastIndexOf(token);
                            if (pos != -1)
                            {
                                pos = pos + token.Length;
                                String sVal = retRsVal.Substring(pos);
                                retVal.IsRS = (sVal == "1") ? true : false;
                            }
                        }

                        if (retValList.Length > 2)
                        {
                            string retIdmVal = retValList[2];

                            string token = "isIDM:";
                            pos = retIdmVal.LastIndexOf(token);
                            if (pos != -1)
                            {
                                pos = pos + token.Length;
                                String sVal = retIdmVal.Substring(pos);
                                retVal.isIDM = (sVal == "1") ? true : false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return retVal;
        }
    }
}
