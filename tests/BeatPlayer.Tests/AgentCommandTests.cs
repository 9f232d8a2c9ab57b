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
    }
}
