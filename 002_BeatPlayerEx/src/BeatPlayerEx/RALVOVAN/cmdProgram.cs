using System;
using System.Diagnostics;
using System.IO;

namespace BeatPlayerEx.RALVOVAN
{
    class CmdProgram : Process // cmd.exe를 콘솔프로세스로 실행시키고 명령을 입력하고 결과를 가져오기 위한 클래스
    {
        public CmdProgram()
        {
            var startInfo = new ProcessStartInfo();
            startInfo.FileName = "CMD.exe";
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            EnableRaisingEvents = false;
            StartInfo = startInfo;

                Executor();

        }

            public void Executor()
            {
                StartInfo.WorkingDirectory = @"D:\";

                Console.Write(StartInfo.WorkingDirectory + ">"); // 첫 커맨드 프롬프트 출력
                while (true)
                {
                    string command = Console.ReadLine();
                    if (command == null || "exit".Equals(command.Trim(), StringComparison.OrdinalIgnoreCase))
                        break;

                    try
                    {
                        Start();

                        // StreamWriter에 using 을 쓰지 않으면 프로그램이 종료 되지 않는 문제가 있다.
                        // 명령이 입력 되야 StreamWriter가 dispose 되면서 프로그램도 종료 되므로, cmd.exit()과 같이
                        // 명령이 없으면 프로그램이 종료 되지 않는다.
                        using (StreamWriter sw = StandardInput)
                        {
                            sw.Write(command + Environment.NewLine);
                        }

                        // 표준출력은 따로 읽어서, 표준에러를 다 읽는 동안 출력 파이프가 차서 멈추지 않게 한다.
                        System.Threading.Tasks.Task<string> coutTask = StandardOutput.ReadToEndAsync();
                        using (StreamReader sr = StandardError)
                        {
                            string cerr = StandardError.ReadToEnd();
                            if (!String.IsNullOrWhiteSpace(cerr))
                                Console.WriteLine(cerr);
                        }

                        // 명령 성공시 출력 처리
                        using (StreamReader sr = StandardOutput)
                        {
                            string cout = coutTask.Result;
                            command += "\r\n";
                            Console.Write(cout.Substring(cout.IndexOf(command) + command.Length));
                            string wd = cout.Substring(cout.LastIndexOf("\r\n\r\n") + 4);
                            StartInfo.WorkingDirectory = wd.Substring(0, wd.Length - 1);
                        }
                    }
                    catch (Exception e)
                    {
                        StartInfo.WorkingDirectory = @"C:\";
                        Console.WriteLine(e);
                    }
                    finally
                    {
                        Close();
                    }
                }

            }

    }
}
