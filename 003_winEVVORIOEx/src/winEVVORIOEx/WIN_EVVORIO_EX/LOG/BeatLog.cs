/*
 * Writes system and packet messages through two QGeneralLog instances, reached through a lazily
 * created shared object. Every write first checks a flag file in the startup directory and is
 * dropped unless that file holds exactly "debug".
 */
using System.IO;
using System.Windows.Forms;

using winEVVORIOEx.LIB.LOG;

namespace winEVVORIOEx.WIN_EVVORIO_EX.LOG
{
    internal class BeatLog
	{
		#region BeatLog.static
		public static BeatLog BeatLogObj = null;
		/// <summary>
		/// Creates the instance on first access and returns that same object afterward.
		/// </summary>
		public static BeatLog hBeatLog
		{
			get
			{
				if (BeatLog.BeatLogObj == null)
				{
					BeatLog.BeatLogObj = new BeatLog();
				}
				return BeatLog.BeatLogObj;
			}
		}
		#endregion

		#region BeatLog.public
		public QGeneralLog packetLog = new QGeneralLog();
		public QGeneralLog sysLog = new QGeneralLog();
		#endregion

		#region BeatLog.constructor
		public BeatLog()
		{
		}
		#endregion

		#region BeatLog.method
		/// <summary>
		/// Sets up both logs in the startup directory, with "packetex" for packet traffic and
		/// "beatlogex" for system messages.
		/// </summary>
		public void Create()
		{
			this.sysLog.Create();
			this.packetLog.Create();
			this.packetLog.SavePath(Application.StartupPath, "packetex");
			this.sysLog.SavePath(Application.StartupPath, "beatlogex");
		}
		public bool IsLogSave()
		{
			bool nResult = false;
			// The file is read on every log call, so logging can be switched on or off at run
			// time. The text must equal "debug" exactly, with no trailing newline.
			string path = Application.StartupPath + @"\beatprxex.rf";
			if (File.Exists(path) == true && File.ReadAllText(path) == "debug")
			{
				nResult = true;
			}
			return nResult;
		}
		public void WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type eType, string str)
		{
			if (this.IsLogSave() == false)	{ return; }
			this.sysLog.AddLog(eType, "sys", str);
		}
		/// <summary>
		/// recv and send entries are tagged by direction, web-to-Evvorio here and Evvorio-to-server
		/// below.
		/// </summary>
		public void WriteRecvWebToEvvorio(string str)
		{
			if (this.IsLogSave() == false) { return; }
			this.packetLog.AddLog(GeneralLog.type.recv_packet, "WebToEvvorio", str);
		}
		public void WriteSendWebToEvvorio(string str)
		{
			if (this.IsLogSave() == false) { return; }
			this.packetLog.AddLog(GeneralLog.type.send_packet, "WebToEvvorio", str);
		}
		public void WriteRecvEvvorioToServer(string str)
		{
			if (this.IsLogSave() == false) { return; }
			this.packetLog.AddLog(GeneralLog.type.recv_packet, "EvvorioToServer", str);
		}
		public void WriteSendEvvorioToServer(string str)
		{
			if (this.IsLogSave() == false) { return; }
			this.packetLog.AddLog(GeneralLog.type.send_packet, "EvvorioToServer", str);
		}
		#endregion

	}
}
