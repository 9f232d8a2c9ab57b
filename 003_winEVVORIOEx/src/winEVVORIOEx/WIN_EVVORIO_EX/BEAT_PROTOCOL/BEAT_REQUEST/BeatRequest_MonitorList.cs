/*
 * Fetches the monitor list and a small version file over HTTP GET. The list body is written to a
 * data file beside the executable and passed to the BeatCryptCmd decryptBase64 step. The XML it
 * yields is parsed, and its creation date, report limit and full text are kept in public fields
 * for the caller. Both methods log their errors and return false instead of throwing.
 */
using System;

using winEVVORIOEx.WIN_EVVORIO_EX.LOG;
using winEVVORIOEx.IXTEZO.STM_RESET;
using winEVVORIOEx.IXTEZO.BEAT_PROTOCOL;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST
{
    class BeatRequest_MonitorList
    {
        #region BeatProtocol_MonitorList.public
		public string enPacket = "";
		public string dnPacket = "";
		public string saveXml = "";
		public string saveXmlText = "";
		public string creatDate = "";
		public string maxReport = "";
        #endregion

        #region BeatProtocol_MonitorList.constructor
		public BeatRequest_MonitorList()
		{
		}
        #endregion

        #region BeatProtocol_MonitorList.method
		public bool DownloadVer(string monitorListUrl, ref string monitorVer)
		{
			bool nResult = false;
			BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.message, "BeatRequest_MonitorList DownloadVer");
			try
			{
				// Replace strips every ".txt" in the URL before "_ver.txt" is appended, so
				// "list.txt" becomes "list_ver.txt".
				string url = monitorListUrl.Replace(".txt", "");
				url += "_ver.txt";
				BeatRequest request = new BeatRequest();
				nResult = request.Request_Get(url, "SniperPlayerMonitor/1.0");
				if (nResult == true)
				{
					// monitorVer is changed only on success, and then holds the raw response body
					// unparsed.
					monitorVer = request.sResultPacket;
					nResult = true;
				}
			}
			catch (Exception e)
			{
				BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.message, "BeatRequest_MonitorList DownloadVer " + e.Message);
			}
			BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.message, "BeatRequest_MonitorList DownloadVer end");
			return nResult;
		}
		public bool Download(string monitorListUrl)
		{
			bool nResult = false;
			BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.message, "BeatRequest_MonitorList Download");
			try
			{
				BeatRequest request = new BeatRequest();
				nResult = request.Request_Get(monitorListUrl, "SniperPlayerMonitor/1.0");
				if (nResult == true)
				{
					string path = System.Windows.Forms.Application.StartupPath;
					string filename = "beat_monitor_list.data";
					// The StreamWriter overwrites any earlier file, and WriteLine adds a trailing
					// newline after the body.
					System.IO.StreamWriter targetDataReader = new System.IO.StreamWriter(path + @"\" + filename);
					targetDataReader.WriteLine(request.sResultPacket);
					targetDataReader.Close();
					BeatCryptCmd cryptCmd = new BeatCryptCmd();
					cryptCmd.decryptBase64(path, filename);
					saveXml = cryptCmd.dnData;
					System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
					// XmlDocument.Load(string) treats its argument as a file path or URI, so
					// dnData is read as a location and not as XML text.
					xmlDoc.Load(saveXml);
					// If the root is not WardenList, parentNode is null. The attribute reads then
					// throw, and the catch returns false.
					System.Xml.XmlNode parentNode = xmlDoc.DocumentElement.SelectSingleNode(@"/WardenList");
					creatDate = (parentNode.Attributes["creatDate"] == null ? "" : parentNode.Attributes["creatDate"].Value.ToString());
					maxReport = (parentNode.Attributes["maxReport"] == null ? "" : parentNode.Attributes["maxReport"].Value.ToString());
					// Success is recomputed here. It becomes true only when creatDate and the
					// serialized XML are both non-empty. creatDate and maxReport stay set even
					// when the result is false.
					nResult = false;
					if (creatDate.Length <= 0)
					{
						xmlDoc = null;
					}
					else
					{
						saveXmlText = xmlDoc.OuterXml;
						if (saveXmlText.Length <= 0)
						{
							xmlDoc = null;
						}
						else
						{
							xmlDoc = null;
							nResult = true;
						}
					}
				}
			}
			catch (Exception e)
			{
				BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.message, "BeatRequest_MonitorList Download " + e.Message);
			}
			BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.message, "BeatRequest_MonitorList Download end");
			return nResult;
		}
        #endregion

    }
}
