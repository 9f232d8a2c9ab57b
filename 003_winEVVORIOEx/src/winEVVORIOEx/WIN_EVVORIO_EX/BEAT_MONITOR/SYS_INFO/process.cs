/*
 * Keeps a live picture of running processes and answers searches over it. Load builds the index
 * table, fills the skip list and starts a thread that calls LoadProcess about once a second; each
 * pass reconciles processDic, keyed by process ID, with the system list and writes a row per newly
 * read process into indexTable with its main-module version fields and signer name. The two
 * AutoResetEvents start signaled and serve as locks: autoEvent guards processDic, with DataLock
 * and DataUnLock for outside readers, and indexEvent guards indexTable for the Index and Find
 * methods. The Kill methods end processes by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Data;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.LIB;
using winEVVORIOEx.LIB.LOG;
using System.ComponentModel;
using System.Management;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO
{
    class BeatSysInfo_Process
    {
        const int PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;

        [DllImport("advapi32", SetLastError = true)]
        static extern bool OpenProcessToken(IntPtr ProcessHandle, int DesiredAccess, out IntPtr TokenHandle); 

        /// <summary>
        /// Column names of indexTable are these member names via ToString, so renaming a member
        /// renames its column and changes every query text built from it.
        /// </summary>
        public enum index_col
        {
            pid = 0,
            type,
            name,
            fileName,
            path,
            companyName,
            fileDescription,
            fileVersion,
            productName,
            copyright,
            origFilename,
            internalName,
            verifyResult,
            verifySignerName,
            empty
        }

        /// <summary>
        /// Written as text into the type column, "process" or "module", which is part of the table
        /// key.
        /// </summary>
        public enum process_type
        {
            process = 0,
            module = 1,
        }

        /// <summary>
        /// Changed only inside LoadProcess, which holds autoEvent for the whole pass.
        /// </summary>
        public Dictionary<int, BeatSysInfoItem.Process> processDic = new Dictionary<int, BeatSysInfoItem.Process>();
        /// <summary>
        /// Names whose main module is not read. LoadProcess also appends names whose module lookup
        /// fails, so they are skipped on later passes; matching is an exact, case-sensitive
        /// comparison with Process.ProcessName.
        /// </summary>
        public List<string> exceptionsList = new List<string>();

        public Thread runThread;
        /// <summary>
        /// Starts signaled, so the first WaitOne passes and later ones block until Set; each
        /// WaitOne must be paired with a Set or the next waiter blocks for good.
        /// </summary>
        public AutoResetEvent autoEvent = new AutoResetEvent(true);
        /// <summary>
        /// Same one-holder lock, for indexTable.
        /// </summary>
        public AutoResetEvent indexEvent = new AutoResetEvent(true);
        public System.Data.DataTable indexTable = new System.Data.DataTable("INDEX");


        public BeatSysInfo_Process()
        {
            
        }

        
        /// <summary>
        /// Meant to run once: a second call would add the same column names again, which throws,
        /// and would start another scanning thread.
        /// </summary>
        public void Load()
        {
            indexEvent.Set();
            CreateIndex();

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
            exceptionsList.Add("System.dll");

            // runCall never returns, so this thread keeps scanning for as long as the program
            // runs.
            runThread = new Thread(new ThreadStart(runCall));
            runThread.Start();
        }

        public void DataLock()
        {
            autoEvent.WaitOne();
        }

        public void DataUnLock()
        {
            autoEvent.Set();
        }

        /// <summary>
        /// Creates the fourteen columns in index_col order. The key is pid, type, name and fileName
        /// together, so adding a second row with the same four values throws.
        /// </summary>
        public void CreateIndex()
        {
            DataColumn pidCol = new DataColumn(index_col.pid.ToString(), System.Type.GetType("System.Int32"));
            DataColumn typeCol = new DataColumn(index_col.type.ToString(), System.Type.GetType("System.String"));
            DataColumn nameCol = new DataColumn(index_col.name.ToString(), System.Type.GetType("System.String"));
            DataColumn fileNameCol = new DataColumn(index_col.fileName.ToString(), System.Type.GetType("System.String"));
            DataColumn pathCol = new DataColumn(index_col.path.ToString(), System.Type.GetType("System.String"));
            DataColumn companyNameCol = new DataColumn(index_col.companyName.ToString(), System.Type.GetType("System.String"));
            DataColumn fileDescriptionCol = new DataColumn(index_col.fileDescription.ToString(), System.Type.GetType("System.String"));
            DataColumn fileVersionCol = new DataColumn(index_col.fileVersion.ToString(), System.Type.GetType("System.String"));
            DataColumn productNameCol = new DataColumn(index_col.productName.ToString(), System.Type.GetType("System.String"));
            DataColumn copyrightCol = new DataColumn(index_col.copyright.ToString(), System.Type.GetType("System.String"));
            DataColumn origFilenameCol = new DataColumn(index_col.origFilename.ToString(), System.Type.GetType("System.String"));
            DataColumn internalNameCol = new DataColumn(index_col.internalName.ToString(), System.Type.GetType("System.String"));
            DataColumn verifyResultCol = new DataColumn(index_col.verifyResult.ToString(), System.Type.GetType("System.String"));
            DataColumn verifySignerNameCol = new DataColumn(index_col.verifySignerName.ToString(), System.Type.GetType("System.String"));

            indexTable.Columns.Add(pidCol);
            indexTable.Columns.Add(typeCol);
            indexTable.Columns.Add(nameCol);
            indexTable.Columns.Add(fileNameCol);
            indexTable.Columns.Add(pathCol);
            indexTable.Columns.Add(companyNameCol);
            indexTable.Columns.Add(fileDescriptionCol);
            indexTable.Columns.Add(fileVersionCol);
            indexTable.Columns.Add(productNameCol);
            indexTable.Columns.Add(copyrightCol);
            indexTable.Columns.Add(origFilenameCol);
            indexTable.Columns.Add(internalNameCol);
            indexTable.Columns.Add(verifyResultCol);
            indexTable.Columns.Add(verifySignerNameCol);

            DataColumn[] primaryKeys = new DataColumn[4];
            primaryKeys[0] = pidCol;
            primaryKeys[1] = typeCol;
            primaryKeys[2] = nameCol;
            primaryKeys[3] = fileNameCol;

            indexTable.PrimaryKey = primaryKeys;

        }

        /// <summary>
        /// Copies a process snapshot into one row of type "process". A duplicate key or any other
        /// failure is thrown inside the try and dropped, and the lock is still released because Set
        /// follows the catch.
        /// </summary>
        public void IndexAdd_Process(BeatSysInfoItem.Process processItem )
        {
            indexEvent.WaitOne();

            try
            {
                DataRow row = indexTable.NewRow();
                row[index_col.pid.ToString()] = processItem.processId;
                row[index_col.type.ToString()] = process_type.process.ToString();
                row[index_col.name.ToString()] = processItem.name;
                row[index_col.fileName.ToString()] = processItem.fileName;
                row[index_col.path.ToString()] = processItem.path;
                row[index_col.companyName.ToString()] = processItem.versionInfo.companyName;
                row[index_col.fileDescription.ToString()] = processItem.versionInfo.fileDescription;
                row[index_col.fileVersion.ToString()] = processItem.versionInfo.fileVersion;
                row[index_col.productName.ToString()] = processItem.versionInfo.productName;
                row[index_col.copyright.ToString()] = processItem.versionInfo.copyright;
                row[index_col.origFilename.ToString()] = processItem.versionInfo.origFilename;
                row[index_col.internalName.ToString()] = processItem.versionInfo.internalName;
                row[index_col.verifyResult.ToString()] = processItem.versionInfo.verifyResult;
                row[index_col.verifySignerName.ToString()] = processItem.versionInfo.verifySignerName;

                indexTable.Rows.Add(row);
            }
            catch (Exception ex)
            {
            }

            indexEvent.Set();
        }

        /// <summary>
        /// Same row shape with type "module" and the owning pid passed separately, so a module row
        /// may share a pid and name with its process row and still differ in key by type.
        /// </summary>
        public void IndexAdd_Module(int pid, BeatSysInfoItem.Module moduleItem)
        {
            indexEvent.WaitOne();

            try
            {
                DataRow row = indexTable.NewRow();
                row[index_col.pid.ToString()] = pid;
                row[index_col.type.ToString()] = process_type.module.ToString();
                row[index_col.name.ToString()] = moduleItem.name;
                row[index_col.fileName.ToString()] = moduleItem.fileName;
                row[index_col.path.ToString()] = moduleItem.path;
                row[index_col.companyName.ToString()] = moduleItem.versionInfo.companyName;
                row[index_col.fileDescription.ToString()] = moduleItem.versionInfo.fileDescription;
                row[index_col.fileVersion.ToString()] = moduleItem.versionInfo.fileVersion;
                row[index_col.productName.ToString()] = moduleItem.versionInfo.productName;
                row[index_col.copyright.ToString()] = moduleItem.versionInfo.copyright;
                row[index_col.origFilename.ToString()] = moduleItem.versionInfo.origFilename;
                row[index_col.internalName.ToString()] = moduleItem.versionInfo.internalName;
                row[index_col.verifyResult.ToString()] = moduleItem.versionInfo.verifyResult;
                row[index_col.verifySignerName.ToString()] = moduleItem.versionInfo.verifySignerName;

                indexTable.Rows.Add(row);
            }
            catch (Exception ex)
            {
            }

            indexEvent.Set();
        }

        /// <summary>
        /// Removes every row with this pid, process and module rows alike; the filter text is built
        /// from an int, so it is always a valid expression.
        /// </summary>
        public void IndexDel_Process(int pid)
        {
            indexEvent.WaitOne();

            try
            {
                string query = string.Format("pid = {0}", pid.ToString());
                DataRow[] row = indexTable.Select(query);

                if ((row != null) && (row.Length > 0))
                {
                    foreach (DataRow currRow in row)
                    {
                        indexTable.Rows.Remove(currRow);
                    }
                }
            }
            catch (Exception ex)
            {
            }

            indexEvent.Set();
        }

        /// <summary>
        /// Prints the signer column of every row to the console. It takes no lock, which lets
        /// FindProcess_Signers call it while already holding indexEvent.
        /// </summary>
        public void IndexOut()
        {
            foreach (DataRow row in indexTable.Rows)
            {
                Console.WriteLine(row[index_col.verifySignerName.ToString()].ToString());
            }
        }


        /// <summary>
        /// Two-stage match over process rows. "note*" becomes the filter fileName LIKE 'note%' and
        /// type='process', and a quote as in "o'x" is doubled to "o''x" so it stays inside the
        /// string literal. Each row found is then kept only if StringCommon.ContainCheck accepts
        /// its file name against the original targetValue.
        /// </summary>
        public List<BeatSysInfoItem.Process> FindProcess_FileName(string targetValue)
        {
            indexEvent.WaitOne();
            List<BeatSysInfoItem.Process> retList = new List<BeatSysInfoItem.Process>();
            try
            {
                string likeValue = targetValue.Substring(0);
                likeValue = likeValue.Replace("*", "%");
                likeValue = likeValue.Replace("'", "''");

                string selectQuery = string.Format("{0} LIKE '{1}' and type='{2}'",
                    index_col.fileName.ToString(), likeValue,
                    process_type.process.ToString());

                DataRow[] row = indexTable.Select(selectQuery);

                for (int i = 0; i < row.Length; i++)
                {
                    if (StringCommon.ContainCheck(row[i][index_col.fileName.ToString()].ToString(), targetValue))
                    {
                        BeatSysInfoItem.Process processItem = new BeatSysInfoItem.Process();

                        // The pid column is typed Int32, so the unboxing cast matches the stored
                        // value.
                        processItem.processId = (int)row[i][index_col.pid.ToString()];
                        processItem.name = row[i][index_col.name.ToString()].ToString();
                        processItem.fileName = row[i][index_col.fileName.ToString()].ToString();
                        processItem.path = row[i][index_col.path.ToString()].ToString();
                        retList.Add(processItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are logged, and the items gathered before the failure are still
                // returned.
                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysInfo_Process FindProcess_FileName : " + targetValue + " " + ex.Message);
            }

            indexEvent.Set();

            return retList;
        }

        /// <summary>
        /// Matches the seven version text columns with the same LIKE conversion; with no type
        /// filter, module rows can be returned as well as process rows. Results are new items
        /// carrying only pid, name, fileName, path and propertyName.
        /// </summary>
        public List<BeatSysInfoItem.Process> FindProcess_Property(string targetValue)
        {
            indexEvent.WaitOne();
            List<BeatSysInfoItem.Process> retList = new List<BeatSysInfoItem.Process>();
            try
            {
                string likeValue = targetValue.Substring(0);
                likeValue = likeValue.Replace("*", "%");
                likeValue = likeValue.Replace("'", "''");

                string selectQuery = "";
                selectQuery += index_col.productName.ToString() + " LIKE '{0}' or ";
                selectQuery += index_col.companyName.ToString() + " LIKE '{0}' or ";
                selectQuery += index_col.fileDescription.ToString() + " LIKE '{0}' or ";
                selectQuery += index_col.fileVersion.ToString() + " LIKE '{0}' or ";
                selectQuery += index_col.copyright.ToString() + " LIKE '{0}' or ";
                selectQuery += index_col.origFilename.ToString() + " LIKE '{0}' or ";
                selectQuery += index_col.internalName.ToString() + " LIKE '{0}' ";
                selectQuery = string.Format(selectQuery, likeValue);

                DataRow[] row = indexTable.Select(selectQuery);

                for (int i = 0; i < row.Length; i++)
                {
                    string productName = row[i][index_col.productName.ToString()].ToString();
                    string companyName = row[i][index_col.companyName.ToString()].ToString();
                    string fileDescription = row[i][index_col.fileDescription.ToString()].ToString();
                    string fileVersion = row[i][index_col.fileVersion.ToString()].ToString();
                    string copyright = row[i][index_col.copyright.ToString()].ToString();
                    string origFilename = row[i][index_col.origFilename.ToString()].ToString();
                    string internalName = row[i][index_col.internalName.ToString()].ToString();

                    string type = row[i][index_col.type.ToString()].ToString();
                    string name = row[i][index_col.name.ToString()].ToString();
                    string path = row[i][index_col.path.ToString()].ToString();

                    // When several fields pass ContainCheck, later checks overwrite earlier ones,
                    // so propertyName is the last match in this order: a row whose productName and
                    // internalName both match reports "internalName".
                    string propertyName = "";

                    bool bfind = false;
                    if (StringCommon.ContainCheck(productName, targetValue))
                    {
                        bfind = true;
                        propertyName = "productName";
                    }

                    if (StringCommon.ContainCheck(companyName, targetValue))
                    {
                        bfind = true;
                        propertyName = "companyName";
                    }

                    if (StringCommon.ContainCheck(fileDescription, targetValue))
                    {
                        bfind = true;
                        propertyName = "fileDescription";
                    }

                    if (StringCommon.ContainCheck(fileVersion, targetValue))
                    {
                        bfind = true;
                        propertyName = "fileVersion";
                    }

                    if (StringCommon.ContainCheck(copyright, targetValue))
                    {
                        bfind = true;
                        propertyName = "copyright";
                    }

                    if (StringCommon.ContainCheck(origFilename, targetValue))
                    {
                        bfind = true;
                        propertyName = "origFilename";
                    }

                    if (StringCommon.ContainCheck(internalName, targetValue))
                    {
                        bfind = true;
                        propertyName = "internalName";
                    }
                    

                    if (bfind)
                    {
                        BeatSysInfoItem.Process processItem = new BeatSysInfoItem.Process();

                        processItem.processId = (int)row[i][index_col.pid.ToString()];
                        processItem.name = row[i][index_col.name.ToString()].ToString();
                        processItem.fileName = row[i][index_col.fileName.ToString()].ToString();
                        processItem.path = row[i][index_col.path.ToString()].ToString();
                        processItem.propertyName = propertyName.ToString();

                        retList.Add(processItem);
                    }
                }
            }
            catch (Exception ex)
            {
            }

            indexEvent.Set();

            return retList;
        }

        /// <summary>
        /// Filters on the signer column only, then tests both verifyResult and verifySignerName
        /// with ContainCheck, so a match on verifySignerName overrides one on verifyResult. As in
        /// the property search, no type filter is applied.
        /// </summary>
        public List<BeatSysInfoItem.Process> FindProcess_Signers(string targetValue)
        {
            indexEvent.WaitOne();

            IndexOut();

            List<BeatSysInfoItem.Process> retList = new List<BeatSysInfoItem.Process>();

            try
            {
                string likeValue = targetValue.Substring(0);
                likeValue = likeValue.Replace("*", "%");
                likeValue = likeValue.Replace("'", "''");

                string selectQuery = "";
                selectQuery += index_col.verifySignerName.ToString() + " LIKE '{0}' ";
                selectQuery = string.Format(selectQuery, likeValue);

                DataRow[] row = indexTable.Select(selectQuery);

                for (int i = 0; i < row.Length; i++)
                {
                    string verifyResult = row[i][index_col.verifyResult.ToString()].ToString();
                    string verifySignerName = row[i][index_col.verifySignerName.ToString()].ToString();

                    string type = row[i][index_col.type.ToString()].ToString();
                    string name = row[i][index_col.name.ToString()].ToString();
                    string path = row[i][index_col.path.ToString()].ToString();

                    string propertyName = "";

                    bool bfind = false;
                    if (StringCommon.ContainCheck(verifyResult, targetValue))
                    {
                        bfind = true;
                        propertyName = "verifyResult";
                    }

                    if (StringCommon.ContainCheck(verifySignerName, targetValue))
                    {
                        bfind = true;
                        propertyName = "verifySignerName";
                    }
                    


                    if (bfind)
                    {
                        BeatSysInfoItem.Process processItem = new BeatSysInfoItem.Process();

                        processItem.processId = (int)row[i][index_col.pid.ToString()];
                        processItem.name = row[i][index_col.name.ToString()].ToString();
                        processItem.fileName = row[i][index_col.fileName.ToString()].ToString();
                        processItem.path = row[i][index_col.path.ToString()].ToString();
                        processItem.propertyName = propertyName.ToString();

                        retList.Add(processItem);
                    }
                }
            }
            catch (Exception ex)
            {
            }

            indexEvent.Set();

            return retList;
        }


        
        /// <summary>
        /// Each pass holds autoEvent until it ends, so the one-second sleep is when DataLock
        /// callers can get the dictionary.
        /// </summary>
        public void runCall()
        {
            for (; ; )
            {
                LoadProcess();
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// One reconcile pass: clear every seen mark, walk the current process list to keep,
        /// replace or add entries, then delete the entries that were not seen along with their
        /// index rows.
        /// </summary>
        public void LoadProcess()
        {
            autoEvent.WaitOne();

            Process[] procs = Process.GetProcesses();

            // Any entry not marked again below is no longer in the system list and is deleted
            // after the loop.
            foreach (KeyValuePair<int, BeatSysInfoItem.Process> pair in processDic)
            {
                pair.Value.bCheck = false;
            }

            foreach (Process theprocess in procs)
            {
                try
                {
                    // A known ID with the same name is taken as the same process and left as is. A
                    // different name means the ID now belongs to another process, so the old entry
                    // and its index rows are dropped and the process is read afresh.
                    if (processDic.ContainsKey(theprocess.Id))
                    {
                        if(processDic[theprocess.Id].name == theprocess.ProcessName)
                        {
                            processDic[theprocess.Id].bCheck = true;
                            continue;
                        }
                        else
                        {
                            IndexDel_Process(theprocess.Id);
                            processDic.Remove(theprocess.Id);

                        }
                    }

                    BeatSysInfoItem.Process curr = new BeatSysInfoItem.Process();
                    // Added before any detail is read, so a skipped or failed process is still
                    // marked seen and kept with just its ID and name.
                    processDic.Add(theprocess.Id, curr);

                    curr.bCheck = true;
                    curr.processId = theprocess.Id;
                    curr.name = theprocess.ProcessName;

                    // Listed names keep that bare entry and get no index row.
                    if (exceptionsList.IndexOf(theprocess.ProcessName) == -1)
                    {
                        try
                        {
                            // Reading MainModule can throw for processes whose modules cannot be
                            // read or that have exited; the catches below decide what happens
                            // next.
                            if (theprocess.MainModule != null)
                            {
                                curr.path = theprocess.MainModule.FileName;
                                curr.fileName = theprocess.MainModule.ModuleName;
                                curr.versionInfo.companyName = theprocess.MainModule.FileVersionInfo.CompanyName;
                                curr.versionInfo.fileDescription = theprocess.MainModule.FileVersionInfo.FileDescription;
                                curr.versionInfo.fileVersion = theprocess.MainModule.FileVersionInfo.FileVersion;
                                curr.versionInfo.productName = theprocess.MainModule.FileVersionInfo.ProductName;
                                curr.versionInfo.copyright = theprocess.MainModule.FileVersionInfo.LegalCopyright;
                                curr.versionInfo.origFilename = theprocess.MainModule.FileVersionInfo.OriginalFilename;
                                curr.versionInfo.internalName = theprocess.MainModule.FileVersionInfo.InternalName;
                                
                                
                                // Both start empty so the row holds text even when no signature is
                                // found; verifyResult is not filled further in this method.
                                curr.versionInfo.verifyResult = "";
                                curr.versionInfo.verifySignerName = "";

                                BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, " process : " + theprocess.ProcessName);

                                try
                                {
                                    // Reads the certificate from the signature embedded in the
                                    // file at curr.path; an unsigned file throws
                                    // CryptographicException, which is logged and leaves the
                                    // signer empty.
                                    X509Certificate2 x509 = new X509Certificate2(X509Certificate.CreateFromSignedFile(curr.path));

                                    if (x509 != null)
                                    {
                                        curr.versionInfo.verifySignerName = x509.SubjectName.Name;

                                        // Keeps the text before the first comma, without "CN=" and
                                        // quotes: a subject beginning "CN=Sample Signer, O=Sample"
                                        // becomes "Sample Signer".
                                        if (curr.versionInfo.verifySignerName.Length > 0)
                                        {
                                            string[] parseValue = curr.versionInfo.verifySignerName.Split(new char[] { ',' });

                                            if (parseValue.Length > 0)
                                            {
                                                string name = parseValue[0];
                                                curr.versionInfo.verifySignerName = name.Replace("CN=", "");
                                                curr.versionInfo.verifySignerName = curr.versionInfo.verifySignerName.Replace("\"", "");
                                                curr.versionInfo.verifySignerName = curr.versionInfo.verifySignerName.Trim();
                                            }
                                        }

                                    }
                                }
                                catch (CryptographicException ex)
                                {
                                    BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysInfo_Process CryptographicException Signer : " + theprocess.ProcessName + " " + ex.Message);
                                }
                                catch (Exception ex)
                                {
                                    BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysInfo_Process Exception Signer : " + theprocess.ProcessName + " " + ex.Message);
                                }
                                // The row is written whether or not a signer was found; when
                                // MainModule is null no row is added.
                                IndexAdd_Process(curr);
                            }
                        }
                        catch (NotSupportedException ex)
                        {
                            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysInfo_Process NotSupportedException exceptionsList add : " + theprocess.ProcessName);
                            exceptionsList.Add(theprocess.ProcessName);
                        }
                        catch (InvalidOperationException ex)
                        {
                            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysInfo_Process InvalidOperationException exceptionsList add : " + theprocess.ProcessName);
                            exceptionsList.Add(theprocess.ProcessName);
                        }
                        catch (Win32Exception ex)
                        {
                            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysInfo_Process Win32Exception exceptionsList add : " + theprocess.ProcessName + ex.Message);
                            IndexDel_Process(theprocess.Id);
                            processDic.Remove(theprocess.Id);
                        }
                        catch(NullReferenceException ex)
                        {
                            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysInfo_Process NullReferenceException exceptionsList add : " + theprocess.ProcessName);
                            exceptionsList.Add(theprocess.ProcessName);
                        }
                    } 
                }
                catch (NotSupportedException ex)
                {
                    BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysInfo_Process Diagnostics NotSupportedException : " + ex.Message);
                }
                catch (InvalidOperationException ex)
                {
                    BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysInfo_Process Diagnostics InvalidOperationException : " + ex.Message);
                }
                catch (Win32Exception ex)
                {
                    BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysInfo_Process Diagnostics Win32Exception : " + ex.Message);
                }
                catch(NullReferenceException ex)
                {
                    BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.error, "BeatSysInfo_Process Diagnostics NullReferenceException : " + ex.Message);
                }
            }


            // IDs are collected first because removing from a Dictionary while enumerating it
            // throws.
            List<int> delIndex = new List<int>();
            foreach (KeyValuePair<int, BeatSysInfoItem.Process> pair in processDic)
            {
                if (pair.Value.bCheck == false)
                {
                    delIndex.Add(pair.Value.processId);
                }
            }

            for (int i = 0; i < delIndex.Count; i++)
            {
                IndexDel_Process(delIndex[i]);
                processDic.Remove(delIndex[i]);
            }

            // Every Process object from this pass is disposed, skipped ones included; the snapshot
            // keeps only copied values.
            foreach (Process theprocess in procs)
            {
                theprocess.Dispose();
            }

            // Released only at the end, so readers never see the dictionary half updated.
            autoEvent.Set();
        }

        /// <summary>
        /// Ends one process and drops its index rows; processDic keeps the entry until the next
        /// pass finds the ID gone. An unknown pid throws ArgumentException, which is printed and
        /// leaves the index untouched; other exceptions from Kill reach the caller.
        /// </summary>
        public void KillProcess(int pid)
        {
            try
            {
                Process proc = Process.GetProcessById(pid);
                if (!proc.HasExited)
                {
                    proc.Kill();
                }

                IndexDel_Process(pid);
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Kills pid and then, depth first, every process whose parent ID is pid. The children are
        /// queried through WMI before the kill, while the parent still exists; indexTable and
        /// processDic are left for the next scan to update.
        /// </summary>
        public void KillProcessChild(int pid)
        {
            // The query text is built from an int, so only a number goes into it.
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_Process WHERE ParentProcessID=" + pid.ToString());
            ManagementObjectCollection moc = query.Get();
            try
            {
                Process proc = Process.GetProcessById(pid);
                if (!proc.HasExited)
                {
                    proc.Kill();
                }
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine(ex.Message);
            }

            if (moc != null)
            {
                foreach (ManagementObject mo in moc)
                {
                    // Each child is passed back into this method, so its own children are queried
                    // before it is killed.
                    KillProcessChild(Convert.ToInt32(mo["ProcessID"]));
                }
            }

        }



    }
}
