using System;
using System.IO;

namespace LIB.LOG
{
    class GeneralLog
    {

        #region enum type
        /// <summary>
        /// Values are written into log lines by name, so renaming one changes the log text.
        /// </summary>
        public enum type
        {
            error,
            message,
            packet,
            recv_packet,
            send_packet,
            
        }

        #endregion
        #region 속성        
        public string saveFolder = "";
        public string saveName = "";
        #endregion

        #region       
        public GeneralLog()
        {
        }
    

        /// <summary>
        /// The fields are set only after the saveFolder\saveName directory exists. A failure in
        /// Create propagates to the caller and leaves the old values.
        /// </summary>
        public void SaveFolder(string saveFolder, string saveName)
        {
            DirectoryInfo   saveFolderInfo = new DirectoryInfo(saveFolder + "\\" + saveName);
            if (saveFolderInfo.Exists == false)
            {
                saveFolderInfo.Create();
            }

            this.saveFolder = saveFolder;
            this.saveName = saveName;
           
        }

        /// <summary>
        /// There is one file per local day: saveFolder\saveName\saveName_yyyy_MM_dd.log. Each line
        /// is "[yyyy-MM-dd HH:mm:ss][name][type] text".
        /// </summary>
        public void Write(type eType, string name, string str)
        {
            // Any I/O failure is swallowed, so that line is lost but the caller never sees an
            // exception.
            try
            {
                string      strSavePath = saveFolder + "\\" + saveName;
                string      strSaveFile = strSavePath + "\\" + saveName +"_"+ DateTime.Today.ToString("yyyy_MM_dd") + ".log";
                FileInfo    fileInfo = new FileInfo(strSaveFile);

                if (fileInfo.Exists == false)
                {
                    using (StreamWriter logFileStreamWriter = new StreamWriter(strSaveFile))
                    {
                        string strLog = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]" + "[" + name + "][" + eType + "] " + str;
                        logFileStreamWriter.WriteLine(strLog);
                        logFileStreamWriter.Close();                   
                    }
                }               
                else
                {
               
                    using (StreamWriter logFileStreamWriter = File.AppendText(strSaveFile))
                    {
                        string strLog = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]" +"["+ name +"]["+ eType + "] " + str;
                        logFileStreamWriter.WriteLine(strLog);
                        logFileStreamWriter.Close();
                    }
                }
            }
            catch(Exception e)
            {

            }
        }


      

        public void WriteError(string name, string str)
        {
        }

        public void WriteMessage(string name, string str)
        {
        }







        #endregion

    }
}
