/*
 * Runs the configured inspectors against one selected target on a background thread. AddTarget
 * fills targetDic with targets built from XML text and keyed by their creation date. SelectTarget
 * chooses which entry InspectEx uses. Load prepares every inspector, then starts the loop in
 * inspectThreadCall, which calls InspectEx after each sleep. autoEvent starts signaled and serves
 * as a mutex: each method that touches the shared fields waits on it and sets it again when done.
 */
using System;
using System.Collections.Generic;

using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.INSPECT;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR
{
    internal class BeatInspect
	{
		#region BeatInspect.public
		public BeatInspect_Process inspectProcess = new BeatInspect_Process();
		public BeatInspect_Controls inspectControls = new BeatInspect_Controls();
		public BeatInspect_GameBar inspectGameBar = new BeatInspect_GameBar();
		public BeatInspect_HDMIDevices inspectHDMIDevices = new BeatInspect_HDMIDevices();
		public BeatInspect_IpAddresss inspectIpAddresss = new BeatInspect_IpAddresss();
		public BeatInspect_LinkLibrary inspectLinkLibrary = new BeatInspect_LinkLibrary();
		public BeatInspect_Properties inspectProperties = new BeatInspect_Properties();
		public BeatInspect_Signers inspectSigners = new BeatInspect_Signers();
		public BeatInspect_TerminalExeFiles inspectTerminalExeFiles = new BeatInspect_TerminalExeFiles();
		public BeatInspect_WindowClasses inspectWindowClasses = new BeatInspect_WindowClasses();
		public BeatInspect_WindowTitles inspectWindowTitles = new BeatInspect_WindowTitles();
		public BeatInspect_BrowserExtensions inspectBrowserExtensions = new BeatInspect_BrowserExtensions();
		public BeatInspect_VirtualCheck inspectVirtualCheck = new BeatInspect_VirtualCheck();
		public BeatInspect_BrowserCapture inspectBrowserCapture = new BeatInspect_BrowserCapture();
		public BeatInspect_ShellScripts inspectShellScripts = new BeatInspect_ShellScripts();

		/// <summary>
		/// Maps a target key to its parsed target. Entries are replaced only when the creation date
		/// changes.
		/// </summary>
		public Dictionary<string, BeatInspectTarget> targetDic = new Dictionary<string, BeatInspectTarget>();
		/// <summary>
		/// Empty means no target is selected, and the normal thread loop then skips inspection.
		/// </summary>
		public string	selTargetKey = "";

		public System.Threading.Thread	inspectThread = null;
		public System.Threading.Thread	inspectWindowThread = null;
		/// <summary>
		/// Auto-reset means only one WaitOne caller passes per Set, so the event works as a lock
		/// that every method here must set again on each exit path.
		/// </summary>
		public System.Threading.AutoResetEvent autoEvent = new System.Threading.AutoResetEvent(true);
		public int nInspectCount = 0;
		#endregion

		#region BeatInspect.constructor
		public BeatInspect()
		{
		}
		#endregion

		#region BeatInspect.method
		public void Load()
		{
			WIN_EVVORIO_EX.LOG.BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.message, "BeatInspect Load");
			// Signals the event so the first WaitOne can pass, whatever state it was left in.
			this.autoEvent.Set();

			this.inspectProcess.Load();
			this.inspectControls.Load();
			this.inspectGameBar.Load();
			this.inspectHDMIDevices.Load();
			this.inspectIpAddresss.Load();
			this.inspectLinkLibrary.Load();
			this.inspectProperties.Load();
			this.inspectSigners.Load();
			this.inspectTerminalExeFiles.Load();
			this.inspectWindowClasses.Load();
			this.inspectWindowTitles.Load();
			this.inspectBrowserExtensions.Load();
			this.inspectVirtualCheck.Load();
			this.inspectBrowserCapture.Load();
			this.inspectShellScripts.Load();

			// The thread is started only after all inspectors have loaded, so the first inspection
			// sees them ready.
			this.inspectThread = new System.Threading.Thread(this.inspectThreadCall);
			this.inspectThread.Start();
			WIN_EVVORIO_EX.LOG.BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.message, "BeatInspect Load end");
		}
		/// <summary>
		/// Returns true only if the key exists and its stored creation date matches xmlVer exactly.
		/// A caller can use this to avoid reloading an unchanged list.
		/// </summary>
		public bool IsVerCheck(string targetkey, string xmlVer)
		{
			bool nResult = false;
			this.autoEvent.WaitOne();
			if (this.targetDic.ContainsKey(targetkey) == true && this.targetDic[targetkey].creatDate == xmlVer)
			{
				nResult = true;
				this.autoEvent.Set();
				return nResult;
			}
			this.autoEvent.Set();
			return nResult;
		}
		/// <summary>
		/// A same-key, same-date call returns with no change. A different date removes the old
		/// entry before the new XML is parsed.
		/// </summary>
		public void AddTarget(string targetKey, string xmlText, string creatDate)
		{
			this.autoEvent.WaitOne();
			if (this.targetDic.ContainsKey(targetKey) == true)
			{
				if (this.targetDic[targetKey].creatDate == creatDate)
				{
					this.autoEvent.Set();
					return;
				}
				this.targetDic.Remove(targetKey);
			}
			try
			{
				BeatInspectTarget target = new BeatInspectTarget();
				// If LoadXML throws, the old entry is already gone and no replacement is added.
				// The finally block still sets the event, and the exception reaches the caller.
				target.LoadXML(xmlText);
				this.targetDic.Add(targetKey, target);
			}
			finally
			{
				this.autoEvent.Set();
			}
		}
		public void SelectTarget(string targetKey)
		{
			this.autoEvent.WaitOne();
			this.selTargetKey = targetKey;
			this.autoEvent.Set();
		}
		public void InspectPlayPlus()
		{
			this.autoEvent.WaitOne();
			// A negative count is reset before the increment, so -2 becomes 1 and not -1.
			// InspectPlayMinus has no floor.
			if (this.nInspectCount < 0) { this.nInspectCount = 0; }
			this.nInspectCount = this.nInspectCount + 1;
			this.autoEvent.Set();
		}
		public void InspectPlayMinus()
		{
			this.autoEvent.WaitOne();
			this.nInspectCount = this.nInspectCount - 1;
			this.autoEvent.Set();
		}
		public void inspectThreadCall()
		{
			while (true)
			{
				// The sleep runs before each check, so the first inspection comes one interval
				// after Load.
				System.Threading.Thread.Sleep(BeatMonitorConfig.hBeatMonitorConfig.beatInspectThreadInterval);
				if (BeatMonitorConfig.hBeatMonitorConfig.bMonitorTest == false)
				{
					// In normal mode, inspection runs only while the protocol's media list is
					// non-empty and a target key is set. Test mode inspects on every pass.
					int nCount = winEVVORIOEx.IXTEZO.BEAT_PROTOCOL.BeatProtocol.hBeatProtocol.mediaDataList.GetCount();
					if (nCount <= 0 || this.selTargetKey.Length <= 0) { continue; }
					System.Console.WriteLine(string.Format("InspectEx : {0}", nCount));
					try
					{
						this.InspectEx();
					}
					catch (Exception) { }
				}
				else
				{
					try
					{
						this.InspectEx();
					}
					catch (Exception) { }
				}
			}
		}
		/// <summary>
		/// Holds the event for the whole pass, including every sleep. AddTarget, SelectTarget and
		/// the counters block until it ends. With an interval of 100 ms, one pass sleeps 700 to 900
		/// ms.
		/// </summary>
		public bool InspectEx()
		{
			WIN_EVVORIO_EX.LOG.BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.message, "BeatInspect InspectEx");
			bool nResult = false;
			this.autoEvent.WaitOne();
			try
			{
				if (this.targetDic.ContainsKey(this.selTargetKey) == false)
				{
					// The event is set here because this return skips the Set after the catch.
					this.autoEvent.Set();
					return nResult;
				}
				BeatInspectTarget inspectTarget = this.targetDic[this.selTargetKey];
				System.Threading.Thread.Sleep(BeatMonitorConfig.hBeatMonitorConfig.beatInspectInterval);
				this.inspectVirtualCheck.Inspect();
				System.Threading.Thread.Sleep(BeatMonitorConfig.hBeatMonitorConfig.beatInspectInterval);
				this.inspectTerminalExeFiles.Inspect(inspectTarget);
				System.Threading.Thread.Sleep(BeatMonitorConfig.hBeatMonitorConfig.beatInspectInterval);
				this.inspectProcess.Inspect(inspectTarget);
				System.Threading.Thread.Sleep(BeatMonitorConfig.hBeatMonitorConfig.beatInspectInterval);
				this.inspectSigners.Inspect(inspectTarget);
				System.Threading.Thread.Sleep(BeatMonitorConfig.hBeatMonitorConfig.beatInspectInterval);
				this.inspectProperties.Inspect(inspectTarget);
				// The window list is refreshed just before the title and class checks.
				BeatMonitor.hBeatMonitor.beatSysInfo.RefreshEnumWindow();
				System.Threading.Thread.Sleep(BeatMonitorConfig.hBeatMonitorConfig.beatInspectInterval);
				// The result comes only from the title or class check. Classes run only when
				// titles return false, and controls only when both return false; the controls
				// result is discarded.
				nResult = this.inspectWindowTitles.Inspect(inspectTarget);
				if (nResult == false)
				{
					System.Threading.Thread.Sleep(BeatMonitorConfig.hBeatMonitorConfig.beatInspectInterval);
					nResult = this.inspectWindowClasses.Inspect(inspectTarget);
				}
				if (nResult == false)
				{
					System.Threading.Thread.Sleep(BeatMonitorConfig.hBeatMonitorConfig.beatInspectInterval);
					this.inspectControls.Inspect(inspectTarget);
				}
				// These checks run on every pass, whatever the window checks returned.
				this.inspectHDMIDevices.Inspect(inspectTarget);
				this.inspectIpAddresss.Inspect(inspectTarget);
				this.inspectGameBar.Inspect();
				System.Threading.Thread.Sleep(BeatMonitorConfig.hBeatMonitorConfig.beatInspectInterval);
				this.inspectBrowserExtensions.Inspect(inspectTarget);
				this.inspectBrowserCapture.Inspect();
				this.inspectShellScripts.Inspect(inspectTarget);
			}
			catch (Exception e)
			{
				WIN_EVVORIO_EX.LOG.BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.message, "BeatInspect InspectEx " + e.Message);
			}
			this.autoEvent.Set();
			WIN_EVVORIO_EX.LOG.BeatLog.hBeatLog.WriteSysLog(winEVVORIOEx.LIB.LOG.GeneralLog.type.message, "BeatInspect InspectEx end");
			return nResult;
		} 
        #endregion
	}
}
