using Xunit;

namespace BeatPlayer.Tests
{
    // the lecture page's WebSocket commands against mono winEVVORIOEx.exe and the lecture server stand-in
    public class AgentCommandTests
    {
        [Fact]
        public void AliveIsAnswered()
        {
            using (Agent agent = new Agent(WardenList.Of()))
            using (Page page = agent.Open())
            {
                var answer = page.Call("alive", "res.beatcommand.alive");
                Assert.Equal("0", (string)answer["errorcode"]);
            }
        }

        [Fact]
        public void InstallFetchesSiteBoolOptionsAndPlayerInfo()
        {
            using (Agent agent = new Agent(WardenList.Of()))
            using (Page page = agent.Open())
            {
                var answer = page.Install();
                Assert.Equal("0", (string)answer["result"]);
                Assert.EndsWith("/download/site1/BeatPlayerSetup.exe", (string)answer["appDownloadUrl"]);
                Assert.Equal((string)answer["appCurVersion"], (string)answer["appVersion"]);
                Assert.Matches("setup_mobile.php .*\"type\":\"siteInfo\".*\"siteId\":\"site1\"", agent.Record);
                Assert.Matches("manager.php .*\"beatUrl\":\"beatplayer://lms.example/", agent.Record);
                Assert.Matches("setup_mobile.php .*\"type\":\"playerInfo\"", agent.Record);
            }
        }

        [Fact]
        public void BeatporotocolPreparesMonitorsAndStartsTheLecture()
        {
            using (Agent agent = new Agent(WardenList.Of()))
            using (Page page = agent.Open())
            {
                page.Install();
                var answer = page.Beatporotocol();
                Assert.Equal("0", (string)answer["result"]);
                Assert.Equal(0, (int)page.Wait("noti.beatcommand.media")["lasttime"]);
                string record = agent.Record;
                Assert.True(record.IndexOf("\"action\":\"prepare\"") < record.IndexOf("\nmonitor_list.txt "));
                Assert.True(record.IndexOf("\nmonitor_list.txt ") < record.IndexOf("\"action\":\"start\""));
                Assert.Contains("course.php {\"appVersion\"", record);
                Assert.Contains("lecture.php {\"appVersion\"", record);
            }
        }

        [Fact]
        public void PlayCommandsPostThePlayedTimes()
        {
            using (Agent agent = new Agent(WardenList.Of()))
            using (Page page = agent.Open())
            {
                page.Install();
                page.Beatporotocol();
                Assert.Equal("0", (string)page.Call("playstart", "res.beatcommand.playstart", "played_time", "10", "played_rate", "1", "movieLastTime", "42")["result"]);
                Assert.Equal("0", (string)page.Call("playing", "res.beatcommand.playing", "played_time", "20", "played_rate", "1", "movieLastTime", "52")["result"]);
                Assert.Equal("0", (string)page.Call("playpause", "res.beatcommand.playpause", "played_time", "30", "played_rate", "1.5", "movieLastTime", "62")["result"]);
                string record = agent.Record;
                Assert.Contains("\"action\":\"update\"", record);
                Assert.Contains("\"lastMediaTime\":52,", record);
                Assert.Contains("--T:S,R:1.5,L:62,F:0,P:30,M:30", record);

                // the server answers the last time it was sent: a new lecture page resumes there
                using (Page next = agent.Open())
                {
                    next.Install();
                    next.Beatporotocol();
                    Assert.Equal(62, (int)next.Wait("noti.beatcommand.media")["lasttime"]);
                }
            }
        }

        [Fact]
        public void PlayEndPostsTheFinish()
        {
            using (Agent agent = new Agent(WardenList.Of()))
            using (Page page = agent.Open())
            {
                page.Install();
                page.Beatporotocol();
                page.Call("playstart", "res.beatcommand.playstart", "played_time", "10", "played_rate", "1", "movieLastTime", "42");
                var answer = page.Call("playend", "res.beatcommand.playend", "played_time", "99", "played_rate", "1", "movieLastTime", "120");
                Assert.Equal("0", (string)answer["result"]);
                Assert.Matches("\"action\":\"finish\".*\"lastMediaTime\":120,", agent.Record);
            }
        }

        [Fact]
        public void PlaySeekIsAnswered()
        {
            using (Agent agent = new Agent(WardenList.Of()))
            using (Page page = agent.Open())
            {
                var answer = page.Call("playseek", "res.beatcommand.playseek", "time", "30", "rate", "1");
                Assert.Equal("0", (string)answer["errorcode"]);
            }
        }

        [Fact]
        public void BookMarkAsksTheSiteForTheLecture()
        {
            using (Agent agent = new Agent(WardenList.Of()))
            using (Page page = agent.Open())
            {
                page.Install();
                var answer = page.Call("bookmark", "res.beatcommand.bookmark");
                Assert.Equal("0", (string)answer["result"]);
                Assert.Matches("bookmark.php .*\"lectureId\":\"lecture1\"", agent.Record);
            }
        }

        [Fact]
        public void MistakesTheCodeChecksAreAnsweredWithResult1()
        {
            using (Agent agent = new Agent(WardenList.Of()))
            using (Page page = agent.Open())
            {
                var install = page.Call("install", "res.beatcommand.install", "optcode", "not base64, not a url");
                Assert.Equal("1", (string)install["result"]);
                Assert.Equal("e_beatcryptcmd", (string)install["sys_errorcode"]);

                var beatporotocol = page.Call("beatporotocol", "res.beatcommand.beatporotocol", "beaturi", "", "beat_domain", "lms.example");
                Assert.Equal("1", (string)beatporotocol["result"]);
                Assert.Equal("2029", (string)beatporotocol["errorcode"]);

                var playing = page.Call("playing", "res.beatcommand.playing", "played_time", "10", "played_rate", "1", "movieLastTime", "42");
                Assert.Equal("1", (string)playing["result"]);
                Assert.Equal("start does not run", (string)playing["sys_errormsg"]);

                var playend = page.Call("playend", "res.beatcommand.playend", "played_time", "10", "played_rate", "1", "movieLastTime", "42");
                Assert.Equal("1", (string)playend["result"]);
                Assert.Equal("update does not run", (string)playend["sys_errormsg"]);

                // a play command without its times is answered, and the agent goes on
                foreach (string name in new[] { "playstart", "playpause", "playend" })
                {
                    var missing = page.Call(name, "res.beatcommand." + name, "played_rate", "1");
                    Assert.Equal("2029", (string)missing["errorcode"]);
                }
                Assert.Equal("0", (string)page.Call("alive", "res.beatcommand.alive")["errorcode"]);
            }
        }
    }
}
