/*
 * Starts the application's parts in a fixed order: the log, protocol config and protocol, the
 * command service, the WebSocket server on a given address and port, and the monitor. BeatLoad and
 * BeatMonitorTestLoad then block their calling thread on runLock, while BeatLoadUI and UILoad
 * return so a UI can keep running. BeatMonitorTestLoad starts only the log and the monitor, in
 * test mode, and loads a target list from a file.
 */
using System;

using System.Threading;
using System.Windows.Forms;
using System.Xml;

using winEVVORIOEx;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR;
using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;
using winEVVORIOEx.IXTEZO.STM_USER;
using winEVVORIOEx.LIB;
using winEVVORIOEx.LIB.LOG;
using winEVVORIOEx.LIB.WS_SERVER;

namespace winEVVORIOEx.WIN_EVVORIO_EX
{
	class BeatInit
	{
		
		public static BeatInit BeatInitObj;

		/// <summary>
		/// Lazily created single instance; the first access creates it.
		/// </summary>
		public static BeatInit hBeatInit
		{
			get
			{
				if( BeatInitObj == null )
				{
					BeatInitObj = new BeatInit();
				}

				return BeatInitObj;

			}

		}
        /// <summary>
        /// Starts unset, so WaitOne blocks until some code calls Set on it.
        /// </summary>
        public ManualResetEvent runLock = new ManualResetEvent(false);

        public void BeatMonitorTestLoad()
        {
            BeatLog.hBeatLog.Create();
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInit");

            // Test mode is switched on before the monitor loads.
            BeatMonitorConfig.hBeatMonitorConfig.bMonitorTest = true;

            BeatMonitor.hBeatMonitor.Load();
            

            try
            {
                // The list file is read from the program's startup folder.
                string filePath = Application.StartupPath + @"\beat_monitor_list.data.xml";

                XmlDocument doc = new XmlDocument();
                // With no resolver, the loader does not fetch external resources the file refers
                // to.
                doc.XmlResolver = null;
                doc.Load(filePath);
                string sXmlData = doc.OuterXml;

                // The file's XML is registered under a fixed target name and then selected by that
                // same name.
                BeatMonitor.hBeatMonitor.AddInspectTarget("sssss", sXmlData, "ddd");
                BeatMonitor.hBeatMonitor.SelectInspectTarget("sssss");

            }
            catch (Exception ex)
            {
            }

            // Blocks even when reading or registering the file failed, since that catch ignores
            // the error.
            runLock.WaitOne();
        }

        public void BeatLoad()
        {
            // BeatLoad always listens on the loopback address and port 12321.
            string sIp = "127.0.0.1";
            int nBindPort = 12321;

            BeatLog.hBeatLog.Create();
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInit");

            BeatProtocolConfig.hBeatProtocolConfig.Load();
            BeatProtocol.hBeatProtocol.Load();

            BeatService.hBeatService.CreateService();

            // Address and port are written into WSServerConfig before WSServer.CreateService runs.
            WSServerConfig.hWSServerConfig.sIp = sIp;
            WSServerConfig.hWSServerConfig.nBindPort = nBindPort;
            WSServer.CreateService();

            BeatMonitor.hBeatMonitor.Load();

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInit end");

            // Holds the calling thread here after startup.
            runLock.WaitOne();
        }
        /// <summary>
        /// Same startup as BeatLoad, but returns afterwards.
        /// </summary>
        public void BeatLoadUI()
        {
            string sIp = "127.0.0.1";
            int nBindPort = 12321;

            BeatLog.hBeatLog.Create();
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInit");

            BeatProtocolConfig.hBeatProtocolConfig.Load();
            BeatProtocol.hBeatProtocol.Load();

            BeatService.hBeatService.CreateService();

            WSServerConfig.hWSServerConfig.sIp = sIp;
            WSServerConfig.hWSServerConfig.nBindPort = nBindPort;
            WSServer.CreateService();

            BeatMonitor.hBeatMonitor.Load();

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInit end");
        }

        /// <summary>
        /// Like BeatLoadUI but with a caller-chosen address and port, and it turns on the monitor's
        /// queue-buffer UI flag after the monitor loads.
        /// </summary>
        public void UILoad(string sIp, int nBindPort)
        {
            BeatLog.hBeatLog.Create();
            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInit");

            BeatProtocolConfig.hBeatProtocolConfig.Load();
            BeatProtocol.hBeatProtocol.Load();

            BeatService.hBeatService.CreateService();

            WSServerConfig.hWSServerConfig.sIp = sIp;
            WSServerConfig.hWSServerConfig.nBindPort = nBindPort;
            WSServer.CreateService();

            BeatMonitor.hBeatMonitor.Load();

            BeatMonitorConfig.hBeatMonitorConfig.bMonitorQBufferUI = true;

            BeatLog.hBeatLog.WriteSysLog(GeneralLog.type.message, "BeatInit end");
        }
    }
}
