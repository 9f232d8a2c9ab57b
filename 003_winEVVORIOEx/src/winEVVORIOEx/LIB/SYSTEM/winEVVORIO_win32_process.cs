/*
 * Prints every running process and its loaded modules to the console. Load first takes the lock
 * owned by the SysInfo process scanner, so this dump does not interleave with a background scan,
 * and releases it after the loop. Per-process failures are caught and printed, such as reading the
 * modules of a process this account cannot open, and the loop moves on to the next process.
 * WriteProcessInfo prints name, start time, id and virtual memory size for a single process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace winEVVORIOEx.LIB.SYSTEM
{
    class StmEnumWindows
    {
    }
    class SysInfoProcess
    {
        public Dictionary<int, winEVVORIOEx.LIB.SYS_INFO.SysInfoItem.Process> processDic = new Dictionary<int, winEVVORIOEx.LIB.SYS_INFO.SysInfoItem.Process>();

        public SysInfoProcess()
        {

        }

        public void Load()
        {
            try
            {
                Process[] processlist = Process.GetProcesses();
                int nIndex = 1;
                Console.WriteLine("****** 모든 프로세스 정보 ******");
                Console.WriteLine("현재 실행중은 모든 프로세스 수 : {0}", processlist.Length);
                // Taken inside the try but released below outside it, so the lock is returned even
                // when GetProcesses or the loop throws.
                SYS_INFO.SysInfo.hSysInfo.ProcessLock();
                foreach (Process process in processlist)
                {
                    // nIndex starts at 1 and only numbers the printed headers.
                    Console.WriteLine("***** {0}번째 프로세스 ******", nIndex++);
                    Console.WriteLine("Process : {0}", process.ProcessName);
                    Console.WriteLine("프로세스 PID : {0}", process.Id);
                    Console.WriteLine("Properties of the modules  associated with 'notepad' are:");

                    try
                    {
                        // Reading MainModule throws for processes whose modules cannot be read;
                        // the inner catch then prints the message and skips that process's module
                        // list.
                        var afn = process.MainModule.FileName;
                        var fi = new FileInfo(afn);


                        for (int i = 0; i < process.Modules.Count; i++)
                        {
                            ProcessModule proModule = process.Modules[i];
                            Console.WriteLine("The moduleName is " + proModule.ModuleName);
                            Console.WriteLine("The " + proModule.ModuleName + "'s base address is: " + proModule.BaseAddress.ToString());
                            Console.WriteLine("The " + proModule.ModuleName + "'s Entry point address is: " + proModule.EntryPointAddress.ToString());
                            Console.WriteLine("The " + proModule.ModuleName + "'s File name is: " + proModule.FileName + "");
                            
                        }

                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    Console.WriteLine();


                }
            }
            catch (Exception e)
            {
                Console.WriteLine( e.Message );
            }
            SYS_INFO.SysInfo.hSysInfo.ProcessUnLock();
        }



        /////////////////////////////////////////
        // 프로세스 정보 출력
        /////////////////////////////////////////

        public void WriteProcessInfo(Process processInfo)
        {
            Console.WriteLine("Process : {0}", processInfo.ProcessName);
            Console.WriteLine("시작시간 : {0}", processInfo.StartTime);
            Console.WriteLine("프로세스 PID : {0}", processInfo.Id);
            Console.WriteLine("메모리 : {0}", processInfo.VirtualMemorySize);
        }



    }
}
