using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace BeatPlayer.Tests
{
    // the capture-tool watch of mono winEVVORIOEx.exe, after beatporotocol and in its -test mode
    public class MonitorTests
    {
        // the first entry finds only programs that the exceptions spare: the watch goes on to the next
        const string CaptureList = "<ExeFiles killProcess='yes' stopPlaying='yes' reportToServer='yes'>" +
            "<Entry value='sparedbeat*' description='spared tool' message='close it'/>" +
            "<Entry value='*beatcap.exe' description='capture tool' message='close it'/>" +
            "<Exceptions><Exception value='spared*'/></Exceptions></ExeFiles>";

        [Fact]
        public void WatchKillsStopsPlayAndReportsAListedProgram()
        {
            string dir = Run.TempDir();
            using (Agent agent = new Agent(WardenList.Of(CaptureList, "<TerminalExeFiles killProcess='yes'><Entry value='sparedterm*'/>" +
                "<Entry value='*termcap.exe'/><Exceptions><Exception value='spared*'/></Exceptions></TerminalExeFiles>")))
            using (Page page = agent.Open())
            using (Process capture = Run.StartNamed(dir, "beatcap.exe"))
            using (Process spared = Run.StartNamed(dir, "sparedbeatcap.exe"))
            using (Process terminal = Run.StartNamed(dir, "termcap.exe"))
            using (Process sparedTerminal = Run.StartNamed(dir, "sparedtermcap.exe"))
            {
                page.Install();
                page.Beatporotocol();

                var noti = page.Wait("noti.beatcommand.monitor");
                Assert.Equal("*beatcap.exe", (string)noti["value"]);
                Assert.Equal("capture tool", (string)noti["description"]);
                Assert.True(capture.WaitForExit(10000));
                Assert.True(Run.Until(() => agent.Record.Contains("report.php member_id=user1&lookout_process_id=" + capture.Id + "&lookout_process_name=*beatcap.exe&")));
                Assert.True(terminal.WaitForExit(10000));
                Assert.False(spared.HasExited);
                Assert.False(sparedTerminal.HasExited);
                spared.Kill();
                sparedTerminal.Kill();
            }
        }

        [Fact]
        public void WatchReportsAConnectionToAListedAddress()
        {
            TcpListener listener = new TcpListener(IPAddress.Parse("127.0.0.5"), 0);
            listener.Start();
            using (TcpClient client = new TcpClient("127.0.0.5", ((IPEndPoint)listener.LocalEndpoint).Port))
            using (TcpClient accepted = listener.AcceptTcpClient())
            using (Agent agent = new Agent(WardenList.Of("<IpAddresss reportToServer='yes'><Entry value='192.0.2.1,127.0.0.4~127.0.0.6' description='relay'/></IpAddresss>")))
            using (Page page = agent.Open())
            {
                page.Install();
                page.Beatporotocol();
                Assert.True(Run.Until(() => agent.Record.Contains("lookout_process_name=192.0.2.1,127.0.0.4~127.0.0.6&description=relay&")));
            }
            listener.Stop();
        }

        [Fact]
        public void VirtualMachineIsNotifiedToThePage()
        {
            var env = new Dictionary<string, string> { { "BEATDEVICEID_VIRTUAL", "isVM:1,IsRS:0,isIDM:0" } };
            using (Agent agent = new Agent(WardenList.Of(), env))
            using (Page page = agent.Open())
            {
                page.Install();
                page.Beatporotocol();
                var noti = page.Wait("noti.beatcommand.virtual");
                Assert.Equal("1", (string)noti["result"]);
                Assert.Equal("1202", (string)noti["errorcode"]);
            }
        }

        [Fact]
        public void TestModeWatchesWithTheSavedList()
        {
            string bin = Run.CopyBin("003_winEVVORIOEx");
            File.WriteAllText(Path.Combine(bin, "beat_monitor_list.data.xml"), WardenList.Of(CaptureList));
            using (Process capture = Run.StartNamed(bin, "beatcap.exe"))
            using (Run agent = Run.Mono(Path.Combine(bin, "winEVVORIOEx.exe"), "-test"))
            {
                Assert.True(capture.WaitForExit(20000));
                Assert.True(agent.WaitOutput("*beatcap.execapture toolclose it"));
            }
        }

        [Fact]
        public void WatchStopsWhenTheLecturePageCloses()
        {
            string dir = Run.TempDir();
            using (Agent agent = new Agent(WardenList.Of(CaptureList)))
            {
                using (Page page = agent.Open())
                {
                    page.Install();
                    page.Beatporotocol();
                    Run.StartNamed(dir, "beatcap.exe").WaitForExit(20000);
                    Assert.NotNull(page.Wait("noti.beatcommand.monitor"));
                }
                Thread.Sleep(2000);
                using (Process capture = Run.StartNamed(dir, "beatcap.exe"))
                {
                    Assert.False(capture.WaitForExit(6000));
                    capture.Kill();
                }
            }
        }
    }
}
