using winEVVORIOEx.LIB;
using winEVVORIOEx.LIB.LOG;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO;
using Xunit;

namespace BeatPlayer.Tests
{
    // the rules that the watch rests on
    public class MonitorRuleTests
    {
        [Theory]
        [InlineData("Bandicam 2024", "Bandicam*", true)]
        [InlineData("my Bandicam", "Bandicam*", false)]
        [InlineData("obs64.exe", "*64.exe", true)]
        [InlineData("obs64.exe.bak", "*64.exe", false)]
        [InlineData("the 반디캠 window", "*반디캠*", true)]
        [InlineData("obs64.exe", "obs64.exe", true)]
        [InlineData("xobs64.exe", "obs64.exe", false)]
        [InlineData("", "*", false)]
        public void ContainCheckTakesStarsAsOpenEnds(string value, string contain, bool expected)
        {
            Assert.Equal(expected, StringCommon.ContainCheck(value, contain));
        }

        [Theory]
        [InlineData("203.0.113.7", true)]
        [InlineData("203.0.113.1~203.0.113.9", true)]
        [InlineData("203.0.113.8~203.0.113.9", false)]
        [InlineData("198.51.100.1,203.0.113.5~203.0.113.7", true)]
        public void NetstatCheckTakesAddressesRangesAndLists(string value, bool expected)
        {
            BeatSysinfo_Netstat netstat = new BeatSysinfo_Netstat();
            netstat.dataList.Add(new BeatSysinfo_Netstat.NetstatData { remoteAddr = "203.0.113.7" });
            Assert.Equal(expected, netstat.Check(value));
        }

        [Fact]
        public void LoadXmlInheritsFlagsCopiesCommonAndAddsTheFixedEntries()
        {
            BeatInspectTarget target = new BeatInspectTarget();
            target.LoadXML(WardenList.Of(
                "<Common killProcess='yes'><Entry value='common.exe'/><Exceptions><Exception value='safe*'/></Exceptions></Common>",
                "<ExeFiles stopPlaying='yes' message='stop'><Entry value='a.exe'/><Entry value='b.exe' stopPlaying='no' message='own'/>" +
                "<Exceptions><Exception value='c*'/></Exceptions></ExeFiles>"));

            BeatInspectTarget.Item exeFiles = target.GetItem(BeatInspectTarget.item_type.ExeFiles);
            Assert.Equal("2026-12-10 10:00", target.creatDate);
            Assert.True(exeFiles.entryList[0].bStopPlaying);
            Assert.Equal("stop", exeFiles.entryList[0].message);
            Assert.False(exeFiles.entryList[1].bStopPlaying);
            Assert.Equal("own", exeFiles.entryList[1].message);
            Assert.True(exeFiles.exceptionsList[0].bStopPlaying);

            foreach (var type in new[] { BeatInspectTarget.item_type.WindowTitles, BeatInspectTarget.item_type.WindowClasses,
                BeatInspectTarget.item_type.Properties, BeatInspectTarget.item_type.Controls, BeatInspectTarget.item_type.ExeFiles })
            {
                BeatInspectTarget.Item item = target.GetItem(type);
                BeatInspectTarget.Entry common = item.entryList.Find(e => e.value == "common.exe");
                Assert.True(common.bKillProcess);
                Assert.True(target.ExceptionsCheck("safe.exe", type));
                Assert.True(target.ExceptionsCheck("winEVVORIOEx.exe", type));
            }
            Assert.Null(target.GetItem(BeatInspectTarget.item_type.TerminalExeFiles).entryList.Find(e => e.value == "common.exe"));

            BeatInspectTarget.Entry gameBar = exeFiles.entryList.Find(e => e.value == "GameBar.exe");
            Assert.True(gameBar.bKillProcess && gameBar.bReportToServer && !gameBar.bStopPlaying);
            Assert.NotNull(exeFiles.entryList.Find(e => e.value == "bdcam"));
            Assert.NotNull(target.GetItem(BeatInspectTarget.item_type.WindowTitles).entryList.Find(e => e.value == "Bandicam*"));
        }

        [Fact]
        public void LoadXmlTakesAListWithSectionsMissing()
        {
            // no Common, no ExeFiles
            BeatInspectTarget titlesOnly = new BeatInspectTarget();
            titlesOnly.LoadXML("<WardenList creatDate='2026-12-10 10:00'><WindowTitles/></WardenList>");
            Assert.NotNull(titlesOnly.GetItem(BeatInspectTarget.item_type.WindowTitles).entryList.Find(e => e.value == "Bandicam*"));
            Assert.True(titlesOnly.ExceptionsCheck("winEVVORIOEx.exe", BeatInspectTarget.item_type.WindowTitles));

            // Common, but not the other sections that it is copied to
            BeatInspectTarget commonAndExeFiles = new BeatInspectTarget();
            commonAndExeFiles.LoadXML("<WardenList creatDate='2026-12-10 10:00'><Common><Entry value='common.exe'/></Common><ExeFiles/></WardenList>");
            BeatInspectTarget.Item exeFiles = commonAndExeFiles.GetItem(BeatInspectTarget.item_type.ExeFiles);
            Assert.NotNull(exeFiles.entryList.Find(e => e.value == "common.exe"));
            Assert.NotNull(exeFiles.entryList.Find(e => e.value == "GameBar.exe"));
        }

        [Fact]
        public void LogDeleteEndsTheWaitingLogThread()
        {
            QGeneralLog log = new QGeneralLog();
            log.Create();
            System.Threading.Thread delete = new System.Threading.Thread(log.Delete);
            delete.Start();
            Assert.True(delete.Join(5000));
        }
    }
}
