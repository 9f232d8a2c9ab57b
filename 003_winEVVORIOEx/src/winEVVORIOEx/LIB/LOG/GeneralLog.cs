/*
 * Writes timestamped text lines to one log file per day, with a queued logger on top. Callers hand
 * entries to QGeneralLog.AddLog, which stores them in a buffer. A single worker thread started by
 * Create takes them out in turn. For each entry it appends a line to the daily file through a
 * shared GeneralLog, echoes it to the console if enabled and passes it to every registered
 * callback. SavePath must set the folder before entries are written, and Delete stops the worker
 * and waits for it to finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using winEVVORIOEx.LIB;

namespace winEVVORIOEx.LIB.LOG
{
    class GeneralLog
    {
        public string saveFolder = "";
        public string saveName = "";

        public enum type
        {
            error,
            message,
            packet,
            recv_packet,
            send_packet,
        }


        public GeneralLog()
        {

        }

        /// <summary>
        /// Creates the folder saveFolder\saveName if it is absent and remembers both parts. Write
        /// builds its file path from them but creates no folder itself, so without this call the
        /// write fails and Write's catch drops the entry.
        /// </summary>
        public void SaveFolder(String saveFolder, String saveName)
        {
            DirectoryInfo di = new DirectoryInfo(saveFolder + "\\" + saveName);
            if (!di.Exists)
            {
                di.Create();
            }
            this.saveFolder = saveFolder;
            this.saveName = saveName;
        }



        public void Write( type eType, String name, String str)
        {
            // Any exception during the write is caught here, so Write does not throw to its caller
            // and that entry is simply lost.
            try
            {
                String folderName = saveFolder + "\\" + saveName;

                // For saveFolder "D:\log" and saveName "io", the file is D:\log\io\io_ followed by
                // today's date as yyyy_MM_dd and ".log", so a new file begins each calendar day.
                String logPath = folderName + "\\" + saveName + "_" + DateTime.Today.ToString("yyyy_MM_dd") + ".log";
                FileInfo fi = new FileInfo(logPath);
                // A missing file is created with a new StreamWriter and an existing one is opened
                // for appending; both branches write the same line shape, [yyyy-MM-dd
                // HH:mm:ss][name][type] text.
                if (!fi.Exists)
                {
                    //첫리그 생성할때

                    using (StreamWriter sw = new StreamWriter(logPath) )
                    {
                        //로그데이터 생성
                        string text = "[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]" + "[" + name + "]" + "[" + eType.ToString() + "] " + str;
                        sw.WriteLine(text);
                        sw.Close();
                    }


                }
                else
                {
                    // 파일 있을때
                    using (StreamWriter sw = File.AppendText(logPath))
                    {
                        //로그데이터 생성
                        string text = "[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]" + "[" + name + "]" + "[" + eType.ToString() + "] " + str;
                        sw.WriteLine(text);
                        sw.Close();
                    }
                }
            }
            catch (Exception e)
            {
            }



        }


        public void WriteError(String name, String str)
        {

        }

        public void WriteMessage(String name, String str)
        {

        }


    }

    class QGeneralLog
    {
        /// <summary>
        /// One shared instance, created the first time hQGeneralLog is read.
        /// </summary>
        static public QGeneralLog QGeneralLogObj;
        static public QGeneralLog hQGeneralLog
        {
            get
            {
                if (QGeneralLogObj == null)
                {
                    QGeneralLogObj = new QGeneralLog();
                }
                return QGeneralLogObj;
            }
        }

        /// <summary>
        /// Callback shape accepted by AddCall; the worker passes the queued item and its text, and
        /// the returned int is not used.
        /// </summary>
        public delegate int QLogCall(QLogItem logItem , String msg );


        public IList<Delegate>		qlogCallList = new List<Delegate>();

        public Thread						qlogThread;
        public GeneralLog						sgLog = new GeneralLog();
        public QLockBuffer<QLogItem>				qLogBuffer = new QLockBuffer<QLogItem>();
        public AutoResetEvent							autoEnd = new AutoResetEvent(false);
        /// <summary>
        /// True while no worker runs; Create sets it false, and the worker loop keeps taking
        /// entries until it becomes true again.
        /// </summary>
        public bool								bStop = true;

        /// <summary>
        /// When true, the worker also prints each entry to the console in the form
        /// [type][name]text.
        /// </summary>
        public bool bConsole = true;

        public class QLogItem
        {
            public GeneralLog.type						eType;
            public String									name = "";
            public String									str = "";

            public QLogItem()
            {

            }
            public QLogItem(GeneralLog.type eType, String name, String str)
            {
                this.eType = eType;
                this.name = name;
                this.str = str;
            }
        };

        public QGeneralLog()
        {

        }

        public void Create()
        {
            // Returns early when a worker is already running, so a second call starts no second
            // thread.
            if (!bStop)
            {
                return;
            }

            bStop = false;

            qlogThread = new Thread(() => {

                try
                {
                    while (!bStop)
                    {
                        QLogItem item = qLogBuffer.GetWait();

                        // Each entry is handled in this order: file, console, then the callbacks
                        // in the order AddCall added them.
                        sgLog.Write(item.eType, item.name, item.str);
                        if( bConsole == true )
                        {
                            Console.WriteLine("[" + item.eType.ToString() + "][" + item.name + "]" + item.str);
                        }
                        for (int i = 0; i < qlogCallList.Count; i++)
                        {
                            // DynamicInvoke passes the item and its text as the two arguments of
                            // the QLogCall signature.
                            qlogCallList[i].DynamicInvoke(new object[] { item, item.str });
                        }
                    
                    }
                    // autoEnd is set on both the normal and the exception path, so the wait in
                    // Delete returns either way.
                    bStop = true;
                    autoEnd.Set();
                }
                catch (Exception e)
                {
                    bStop = true;
                    autoEnd.Set();
                }


            });
            qlogThread.Start();
        }



        public void Delete()
        {
            // Only a running worker is stopped and waited for; the buffer End, callback clearing
            // and thread reset below run in both cases.
            if( bStop == false )
            {
                bStop = true;
                qLogBuffer.End();
                autoEnd.WaitOne();
            }
            qlogCallList.Clear();
            qLogBuffer.End();
            qlogThread = null;
        }


        public void SavePath(String folder, String logName)
        {
            sgLog.SaveFolder(folder ,logName);
        }

        public void AddCall(QLogCall qLogCall)
        {
            qlogCallList.Add(qLogCall);
        }




        /// <summary>
        /// Only queues the entry; the file write, console echo and callbacks happen later on the
        /// worker thread, so the caller does not wait for disk I/O.
        /// </summary>
        public void AddLog(GeneralLog.type eType, String name, String str)
        {
            QLogItem item = new QLogItem(eType, name, str);
            qLogBuffer.Put(item);
        }


    }
}
