using System;
using System.Collections.Generic;
using System.Threading;

namespace LIB.LOG
{
    class QGeneralLog
    {
        #region class QLogItem
        public class QLogItem
        {
            public GeneralLog.type eType;
            public string name = "";
            public string str = "";

            #region
            public QLogItem()
            {
            }
            public QLogItem(GeneralLog.type eType, string name, string str)
            {
                this.eType = eType;
                this.name = name;
                this.str = str;
            }
            #endregion

        }
        #endregion

      

        #region delegate

        public delegate int QLogCall(QLogItem logItem, string msg);
        #endregion
        public Thread qlogThread = null;
        public static QGeneralLog QGeneralLogObj = null;

        public static QGeneralLog hQGeneralLog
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

        public IList<Delegate> qlogCallList = new List<Delegate>();

        public GeneralLog sgLog = new GeneralLog();

        public QLockBuffer<QLogItem> qLogBuffer = new QLockBuffer<QLogItem>();

        public AutoResetEvent autoEnd = new AutoResetEvent(false);
        public bool bStop = true;

        public bool bConsole = true;

        #region 
        public QGeneralLog()
        {

        }

        public void Create()
        {
            if (bStop == false)
            {
                return;
            }

            bStop = false;

            qlogThread = new Thread(new ThreadStart(() =>

            {


                try
                {
                    while (bStop == false)
                    {
                        QLogItem logItem = qLogBuffer.GetWait();

                        sgLog.Write(logItem.eType, logItem.name, logItem.str);


                        if (bConsole)
                        {
                            System.Console.WriteLine("[" + logItem.eType.ToString() + "][" + logItem.name + "]" + logItem.str);
                        }


                        for (int i = 0; i < qlogCallList.Count; i++)
                        {
                            qlogCallList[i].DynamicInvoke(logItem, logItem.str);
                        }

                    }

                    bStop = true;
                    autoEnd.Set();
                }
                catch(Exception e)
                {
                    bStop = true;
                    autoEnd.Set();
                }
            }));
            qlogThread.Start();

        }

        public void Delete()
        {
            if (bStop == false)
            {
                bStop = true;
                qLogBuffer.End();
                autoEnd.WaitOne();
            }
            qlogCallList.Clear();
            qLogBuffer.End();
            qlogThread = null;
        }

        public void SavePath(string folder, string logName)
        {
            sgLog.SaveFolder(folder, logName);
        }

        public void AddCall(QLogCall qLogCall)
        {
            qlogCallList.Add(qLogCall);
        }
        

        public void AddLog(GeneralLog.type eType, string name, string str)
        {           
            QLogItem logItem = new QLogItem(eType, name, str);
             qLogBuffer.Put(logItem);
        }

        #endregion

    }
}
