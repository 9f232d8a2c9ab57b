/*
 * Keeps a table of running processes and their modules, refreshed in the background. SysInfo is a
 * lazily created single instance holding one SysInfoProcess. Its Load starts a background thread
 * that rescans every ten seconds and adds newly seen processes to processDic, keyed by process id.
 * An AutoResetEvent created signaled serves as a lock: each scan, and each caller going through
 * ProcessLock/ProcessUnLock, waits on it first and sets it when done, so only one holder touches
 * the dictionary at a time. GetSysInfoProcess hands out the dictionary itself, so readers should
 * hold that lock while reading it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
namespace winEVVORIOEx.LIB.SYS_INFO
{
    /// <summary>
    /// Plain data holders for the scan: a Process record keeps its id, name and a list of Module
    /// records, each with a module name and file path.
    /// </summary>
    class SysInfoItem
    {
        public enum process_type
        {
            process,
            module,
        }

        public class VersionInfo
        {
            public String CompanyName;      /// <summary>File Company</summary>
            public String FileDescription; /// <summary>File Description</summary>
            public String FileVersion;      /// <summary>File Version</summary>
            public String ProductName;      /// <summary>File Product Name</summary>
            public String Copyright;        /// <summary>Copyright String</summary>
            public String OrigFilename;     /// <summary>Orignial File Name for executable</summary>
            public String InternalName;     /// <summary>Internal File Name for executable</summary>
            public String VerifyResult;     /// <summary> 서명 검증 결과 성공인지 실패인지</summary>
            public String VerifySignerName; /// <summary>디지털 서명 한 곳의 성명</summary>
        }

        public class Module
        {
            public String name;
            public String fileName;
            public String cmdLine;
            public VersionInfo versionInfo = new VersionInfo();
        }

        public class Process
        {
            public process_type eType;
            public int processId;
            public String name;
            public String fileName;
            public String cmdLine;
            public VersionInfo versionInfo;
            public List<Module> modulesList = new List<Module>();
        }


    }


    class SysInfo
    {

        /// <summary>
        /// Single instance, created the first time hSysInfo is read.
        /// </summary>
        static public SysInfo SysInfoObj;
        static public SysInfo hSysInfo
        {
            get
            {
                if (SysInfoObj == null)
                {
                    SysInfoObj = new SysInfo();
                }
                return SysInfoObj;
            }
        }


        public SysInfoProcess siProcess = new SysInfoProcess();

        public SysInfo()
        {
        }


        public void ProcessLock()
        {
            siProcess.DataLock();
        }

        public void ProcessUnLock()
        {
            siProcess.DataUnLock();
        }



        public void Load()
        {
            siProcess.Load();
        }


        public void LoadProcess()
        {

        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so later scans change what the caller holds.
        /// </summary>
        public Dictionary<int, SysInfoItem.Process> GetSysInfoProcess()
        {
            return siProcess.processDic;
        }

        public void UpdateProcess()
        {
        }

    }


    class SysInfoProcess
    {
        public Thread runThread;


        public Dictionary<int, SysInfoItem.Process> processDic = new Dictionary<int, SysInfoItem.Process>();
        public List<string> exceptionsList = new List<string>();

        /// <summary>
        /// Created signaled, so the first WaitOne passes at once; each later WaitOne blocks until
        /// the matching Set, which makes the pair act as a lock.
        /// </summary>
        public AutoResetEvent autoEvent = new AutoResetEvent(true);


        public SysInfoProcess()
        {

        }

        public void DataLock()
        {
            autoEvent.WaitOne();
        }

        public void DataUnLock()
        {
            autoEvent.Set();
        }

        public void FindProcess_Name(String targetName)
        {

            autoEvent.WaitOne();

            autoEvent.Set();
        }

        public void FindModule_Name(String targetName)
        {
            autoEvent.WaitOne();


            autoEvent.Set();
        }

        /// <summary>
        /// Fills the list of process names whose modules are not read, then starts the polling
        /// thread; IsBackground lets the application exit without stopping its endless loop.
        /// </summary>
        public void Load()
        {

            // LoadProcess matches these with IndexOf, that is, exact and case-sensitive against
            // Process.ProcessName, which carries no ".exe" suffix.
            exceptionsList.Add("chrome");
            exceptionsList.Add("vshost");
            exceptionsList.Add("csrss");
            exceptionsList.Add("svchost");
            exceptionsList.Add("vmmem");

            exceptionsList.Add("Memory Compression");

            exceptionsList.Add("services");
            exceptionsList.Add("smss");
            exceptionsList.Add("SgrmBroker");
            exceptionsList.Add("nosstarter.npe");
            exceptionsList.Add("nossvc");

            exceptionsList.Add("AYWSSrv.aye");
            exceptionsList.Add("ASDSvc");
            exceptionsList.Add("ASDSvc");
            exceptionsList.Add("SecurityHealthService");

            exceptionsList.Add("Registry");

            exceptionsList.Add("wininit");
            exceptionsList.Add("Secure System");
            exceptionsList.Add("System");
            exceptionsList.Add("Idle");
            exceptionsList.Add("AggregatorHost");
            exceptionsList.Add("ScriptedSandbox64");
            exceptionsList.Add("conhost");

            runThread = new Thread(runCall);
            runThread.IsBackground = true;
            runThread.Start();
        }

        public void runCall()
        {
            // Waits one second before the first scan, then rescans every ten seconds; each scan
            // holds the lock for its whole run.
            Thread.Sleep(1000);
            while (true)
            {
                LoadProcess();
                Thread.Sleep(10000);
            }
        }

        public void LoadProcess()
        {
            // Blocks here while a ProcessLock holder or another scan owns the dictionary.
            autoEvent.WaitOne();

            try
            {
                foreach (Process process in Process.GetProcesses())
                {

                    try
                    {
                        // 종료된 프로세스의 id를 다른 프로세스가 다시 쓰면 예전 항목을 지움
                        if (processDic.ContainsKey(process.Id) && processDic[process.Id].name != process.ProcessName)
                        {
                            processDic.Remove(process.Id);
                        }

                        if (!processDic.ContainsKey(process.Id))
                        {
                            Console.WriteLine("Process : {0}", process.ProcessName);
                            SysInfoItem.Process dataProcess = new SysInfoItem.Process();
                            // The entry is added before its modules are read. If reading the
                            // modules throws, the entry stays with a partial or empty module list,
                            // and later scans do not retry it because its id is already present.
                            processDic.Add(process.Id, dataProcess);
                            dataProcess.processId = process.Id;
                            dataProcess.name = process.ProcessName;
                            // Processes whose name is in exceptionsList get an entry with an empty
                            // module list.
                            if (exceptionsList.IndexOf(process.ProcessName) == -1)
                            {
                                int nModuleCnt = process.Modules.Count;
                                for (int i = 0; i < nModuleCnt; i++)
                                {
                                    SysInfoItem.Module dataModule = new SysInfoItem.Module();
                                    dataProcess.modulesList.Add(dataModule);
                                    dataModule.name = process.Modules[i].ModuleName;
                                    dataModule.fileName = process.Modules[i].FileName;
                                }
                            }
                        }
                    }
                    catch (NotSupportedException e)
                    {
                        // 예외 떤진 새끼들은 그냥 넘김
                    }
                    catch (InvalidOperationException e)    // The process has exited, so the requested operation cannot be performed.no process is associated with this object
                    {
                    }
                    catch (System.ComponentModel.Win32Exception e)
                    {

                    }
                    // Dispose runs after any of the three caught exception types, so one failing
                    // process affects only its own entry and the scan continues.
                    process.Dispose();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }


            // Set runs after the outer catch as well, so a scan that fails partway still releases
            // the lock.
            autoEvent.Set();
        }
    }


}
