using BeatPlayerEx.Properties;
using LIB.LOG;
using System;
using System.IO;

using System.Windows.Forms;

namespace BeatPlayerEx.LOG
{
    class BeatLog
    {
        #region 속성
        public static BeatLog BeatLogObj = null;
        public static BeatLog hBeatLog
        {
            get
            {
                if (BeatLogObj == null)
                {
                    BeatLogObj = new BeatLog();

                }
                return BeatLogObj;
            }
        }

        public QGeneralLog packetLog = new QGeneralLog();
        public QGeneralLog sysLog = new QGeneralLog();
        #endregion

        #region 
        public BeatLog()
        {
           
        }

        public void Create()
        {

            try
            {
                sysLog.Create();
                packetLog.Create();
                packetLog.SavePath(Application.StartupPath, "packetex");
                sysLog.SavePath(Application.StartupPath, "beatplayer");

            }
            catch(Exception ex)
            {

            }
        }

        public bool IsLogSave()
        {
            bool bRet = false;

            string sPath = Application.StartupPath + "\\beatprxex.rf";

            if (File.Exists(sPath))
            {
                var rf = File.ReadAllText(sPath);
                if (rf == "debug")
                {
                    bRet = true;
                }
            }

            return bRet;

        }


        public void WriteSysLog(GeneralLog.type eType, string str)
        {
            if (IsLogSave() == false)
            {
                return;
            }

            sysLog.AddLog(eType, "sys", str);
        }

        public void WriteRecvWebToEvvorio(string str)
        {
            if (IsLogSave() == false)
            {
                return;
            }
            packetLog.AddLog(GeneralLog.type.recv_packet, "WebToEvvorio", str);
        }
        public void WriteSendWebToEvvorio(string str)
        {

            if (IsLogSave() == false)
            {
                return;
            }
            packetLog.AddLog(GeneralLog.type.send_packet, "WebToEvvorio", str);
        }
        public void WriteRecvEvvorioToServer(string str)
        {

            if (IsLogSave() == false)
            {
                return;
            }
            packetLog.AddLog(GeneralLog.type.recv_packet, "EvvorioToServer", str);
        }
        public void WriteSendEvvorioToServer(string str)
        {

            if (IsLogSave() == false)
            {
                return;
            }
            packetLog.AddLog(GeneralLog.type.send_packet, "EvvorioToServer", str);
        }




        #endregion
    }
}
