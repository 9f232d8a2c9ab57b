/*
 * Runs an external command-line crypto program once per call and captures its standard output as
 * the result; the program path and key come from BeatProtocolConfig.hBeatProtocolConfig. Each
 * public method builds a quoted argument string of the form "command" "arg1" "arg2", starts the
 * program with no window and redirected output, and reads all output before waiting for exit.
 * Encrypt fills enData, while Decrypt, base64Decode and decryptBase64 all fill dnData, so on one
 * instance the latest of those calls replaces the earlier result. Exceptions raised while starting
 * or reading the process are swallowed and reported as false.
 */
using System;
using System.Text;
using System.Diagnostics;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;

namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL
{
    class BeatCryptCmd
    {
        /// <summary>
        /// Output of the last Encrypt call; emptied at the start of each call, so it stays empty if
        /// the process cannot be started.
        /// </summary>
        public string enData;
        /// <summary>
        /// Output of the last Decrypt, base64Decode or decryptBase64 call; all three clear and
        /// refill this same field.
        /// </summary>
        public string dnData;

        public BeatCryptCmd()
        {
            enData = "";
            dnData = "";
        }

        /// <summary>
        /// Escapes a value by the Windows command-line rules so the program receives it unchanged
        /// inside the double quotes the caller adds around it. Backslashes are counted and held
        /// back until the next character shows whether they precede a quote. Null gives an empty
        /// string. Example: a\"b becomes a\\\"b, and C:\dir\ becomes C:\dir\\ so the caller's
        /// closing quote is not escaped.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (value == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    // A run of n backslashes before a quote becomes 2n+1: n escaped backslashes
                    // plus one that escapes the quote itself.
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }
                backslashes = 0;
                sb.Append(c);
            }
            // Trailing backslashes are doubled because the caller appends a closing quote right
            // after this text.
            sb.Append('\\', backslashes * 2);
            return sb.ToString();
        }

        public bool Encrypt(string plain)
        {
            bool bRes = false;

            this.enData = "";

            // json plain을 보낼 때 json의 쌍따옴표(")랑 cryptCmd.exe
            // boost에서 명령어 인자값으로 분리하기 위해 붙이는 쌍따옴표랑 구분 짓기 위해 우리가 붙인 쌍따옴표 앞에 \ 백슬래쉬 달아줌
            plain = plain.Replace("\"", "\\\"");

            // Only embedded double quotes in plain are escaped above; backslashes pass through
            // unchanged, and a null plain throws before the try and reaches the caller.
            string commandName = "encrypt";

            string commandLine = "";
            // Arguments are "encrypt" "<key>" "<plain>" plus a trailing space; the key is inserted
            // as is, without escaping.
            commandLine = commandLine + "\"" + commandName + "\"";
            commandLine = commandLine + " ";
            commandLine = commandLine + "\"" + BeatProtocolConfig.hBeatProtocolConfig.beatCryptKey + "\"";
            commandLine = commandLine + " ";
            commandLine = commandLine + "\"" + plain + "\"";
            commandLine = commandLine + " ";

            ProcessStartInfo exe_Info = new ProcessStartInfo();
            exe_Info.FileName = BeatProtocolConfig.hBeatProtocolConfig.cryptCmdPath;
            exe_Info.UseShellExecute = false;
            exe_Info.RedirectStandardOutput = true;
            exe_Info.WindowStyle = ProcessWindowStyle.Hidden;
            exe_Info.CreateNoWindow = true;
            exe_Info.Arguments = commandLine;

            try
            {
                // Output is read in 4096-character chunks until end of stream before WaitForExit
                // is called; waiting first could block once the redirected output pipe fills.
                var proc = Process.Start(exe_Info);
                while (!proc.StandardOutput.EndOfStream)
                {
                    int BUFFER_MAX = 4096;
                    char[] output = new char[BUFFER_MAX];
                    int nRead = proc.StandardOutput.Read(output, 0, BUFFER_MAX);
                    enData += new string(output, 0, nRead);
                }
                proc.WaitForExit();


                // Success means only that the process ran and its output was read; the exit code
                // is not checked, so whatever the program wrote to standard output becomes enData.
                bRes = true;
            }
            catch (System.Exception)
            {
                
            }
            return bRes;
        }

        /// <summary>
        /// Same flow as Encrypt for the decrypt command, but the ciphertext goes through
        /// EscapeArgument, so quotes and backslashes in it reach the program intact; output lands
        /// in dnData.
        /// </summary>
        public bool Decrypt(string enc)
        {
            bool bRes = false;

            this.dnData = "";
            string commandName = "decrypt";
            string commandLine = "";
            commandLine = commandLine + "\"" + commandName + "\"";
            commandLine = commandLine + " ";
            commandLine = commandLine + "\"" + BeatProtocolConfig.hBeatProtocolConfig.beatCryptKey + "\"";
            commandLine = commandLine + " ";
            commandLine = commandLine + "\"" + EscapeArgument(enc) + "\"";
            commandLine = commandLine + " ";

            ProcessStartInfo exe_Info = new ProcessStartInfo();
            exe_Info.FileName = BeatProtocolConfig.hBeatProtocolConfig.cryptCmdPath;
            exe_Info.UseShellExecute = false;
            exe_Info.RedirectStandardOutput = true;
            exe_Info.WindowStyle = ProcessWindowStyle.Normal;
            exe_Info.CreateNoWindow = true;
            exe_Info.Arguments = commandLine;
            try
            {
                var proc = Process.Start(exe_Info);
                while (!proc.StandardOutput.EndOfStream)
                {
                    int BUFFER_MAX = 4096;
                    char[] output = new char[BUFFER_MAX];
                    int nRead = proc.StandardOutput.Read(output, 0, BUFFER_MAX);
                    this.dnData += new string(output, 0, nRead);
                }
                proc.WaitForExit();

                bRes = true;
            }
            catch (System.Exception)
            {
               
            }

           

            return bRes;
        }

        /// <summary>
        /// STM프로세스 -> BeatCryptCmd.exe -> Base64Decode
        /// </summary>
        /// <param name="enc"></param>
        /// <returns></returns>
        public bool base64Decode(string enc)
        {
            // Runs the program's base64Decode command with enc escaped as the first argument and
            // an empty quoted string as the second; the decoded text is whatever the program
            // writes to standard output.
            bool bRes = false;

            this.dnData = "";

            string commandName;

            commandName = "base64Decode";
            string commandLine = "";
            commandLine = commandLine + "\"" + commandName + "\"";
            commandLine = commandLine + " ";
            commandLine = commandLine + "\"" + EscapeArgument(enc) + "\"";
            commandLine = commandLine + " ";
            commandLine = commandLine + "\"" + "" + "\"";

            ProcessStartInfo exe_Info = new ProcessStartInfo();
            exe_Info.FileName = BeatProtocolConfig.hBeatProtocolConfig.cryptCmdPath;
            exe_Info.UseShellExecute = false;
            exe_Info.RedirectStandardOutput = true;
            exe_Info.WindowStyle = ProcessWindowStyle.Normal;
            exe_Info.CreateNoWindow = true;
            exe_Info.Arguments = commandLine;
            try
            {
                var proc = Process.Start(exe_Info);
                while (!proc.StandardOutput.EndOfStream)
                {
                    int BUFFER_MAX = 4096;
                    char[] output = new char[BUFFER_MAX];
                    int nRead = proc.StandardOutput.Read(output, 0, BUFFER_MAX);
                    this.dnData += new string(output, 0, nRead);
                }
                proc.WaitForExit();
                bRes = true;
            }
            catch(Exception)
            {
               
            }

            return bRes;
        }

        /// <summary>
        /// Runs decryptBase64 with a folder and a file name as arguments; only the folder passes
        /// through EscapeArgument, and the file name is inserted verbatim between quotes. Any
        /// standard output is captured in dnData.
        /// </summary>
        public bool decryptBase64(string saveFolder, string saveFileName)
        {
            bool bRes = false;

            this.dnData = "";

            string commandName;

            commandName = "decryptBase64";
            string commandLine = "";
            commandLine = commandLine + "\"" + commandName + "\"";
            commandLine = commandLine + " ";
            commandLine = commandLine + "\"" + EscapeArgument(saveFolder) + "\"";
            commandLine = commandLine + " ";
            commandLine = commandLine + "\"" + saveFileName + "\"";

            ProcessStartInfo exe_Info = new ProcessStartInfo();
            exe_Info.FileName = BeatProtocolConfig.hBeatProtocolConfig.cryptCmdPath;
            exe_Info.UseShellExecute = false;
            exe_Info.RedirectStandardOutput = true;
            exe_Info.WindowStyle = ProcessWindowStyle.Normal;
            exe_Info.CreateNoWindow = true;
            exe_Info.Arguments = commandLine;
            try
            {
                var proc = Process.Start(exe_Info);
                while (!proc.StandardOutput.EndOfStream)
                {
                    int BUFFER_MAX = 4096;
                    char[] output = new char[BUFFER_MAX];
                    int i = proc.StandardOutput.Read(output, 0, BUFFER_MAX);
                    this.dnData += new string(output, 0, i);
                }
                proc.WaitForExit();
                bRes = true;
            }
            catch (Exception)
            {
            }

            return bRes;
        }
    }
}
