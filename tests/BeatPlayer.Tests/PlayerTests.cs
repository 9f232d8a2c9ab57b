using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace BeatPlayer.Tests
{
    // https://127.0.0.1:<port>/beatplayer/html5player/local_player_info.text from openssl s_server, its
    // self-signed certificate made trusted by Mono for this user (cert-sync --user)
    public class LocalPlayerSite : IDisposable
    {
        public int port = Run.FreePort();
        public string dir = Run.TempDir();
        Run server;

        public LocalPlayerSite()
        {
            string www = Path.Combine(dir, "www/beatplayer/html5player");
            Directory.CreateDirectory(www);
            File.WriteAllText(Path.Combine(www, "local_player_info.text"),
                "{\"local_player_url\":\"https://127.0.0.1:" + port + "/beatplayer/html5player/local_player.html\"}");
            new Run("openssl", "req -x509 -newkey rsa:2048 -nodes -keyout k.pem -out c.pem -days 2 -subj /CN=127.0.0.1/O=" + Guid.NewGuid().ToString("N") + " -addext subjectAltName=IP:127.0.0.1", dir).process.WaitForExit();
            new Run("cert-sync", "--user c.pem", dir).process.WaitForExit();
            server = new Run("openssl", "s_server -accept " + port + " -cert ../c.pem -key ../k.pem -WWW", Path.Combine(dir, "www"));
            server.WaitOutput("ACCEPT");
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    // mono BeatPlayerEx.exe with a beatplayer: link or a DRM file, and mono BeatMediaStreamServer.exe
    public class PlayerTests : IClassFixture<LocalPlayerSite>
    {
        static readonly string chromeArgs = Path.Combine(Run.Root, "stubs/chrome/chrome.exe.args");
        static readonly byte[] content = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("lecture \0\u00ff content, ", 500)));
        LocalPlayerSite site;

        public PlayerTests(LocalPlayerSite site)
        {
            this.site = site;
        }

        // a DRM file in the layout of stubs/MediaCrypt: four header lines, then the content XOR 's'
        static string MakeDrm(string meta, byte[] body)
        {
            string header = "";
            for (int i = 0; i < 3; i++)
            {
                header = meta + "\nBEATDRM\n1\n" + Encoding.UTF8.GetByteCount(header) + "," + body.Length + "," + Encoding.UTF8.GetByteCount(meta) + "\n";
            }
            string path = Path.Combine(Run.TempDir(), "lecture.drm");
            File.WriteAllBytes(path, Encoding.UTF8.GetBytes(header).Concat(body.Select(b => (byte)(b ^ 's'))).ToArray());
            return path;
        }

        static Run Player(string argument, Dictionary<string, string> env = null)
        {
            env = env ?? new Dictionary<string, string>();
            env["PATH"] = Path.Combine(Run.Root, "stubs/chrome") + ":" + Environment.GetEnvironmentVariable("PATH");
            File.Delete(chromeArgs);
            string bin = Run.CopyBin("002_BeatPlayerEx");
            File.WriteAllText(bin + "\\beatprxex.rf", "debug");
            return Run.Mono(Path.Combine(bin, "BeatPlayerEx.exe"), argument, env);
        }

        // opens a DRM file and answers the b= parameter that chrome.exe got, decoded
        string OpenDrm()
        {
            string drm = MakeDrm("beatplayer://127.0.0.1:" + site.port + "/?s=site1&u=user1&c=course1&sid=sale1&p=pay1&l=lecture1&t=t1~~~~~&e=extra1,2", content);
            using (Run player = Player(drm))
            {
                Assert.True(player.process.WaitForExit(30000));
                Assert.True(Run.Until(() => File.Exists(chromeArgs), 5000), player.Output);
            }
            string args = File.ReadAllText(chromeArgs);
            string url = "https://127.0.0.1:" + site.port + "/beatplayer/html5player/local_player.html?b=";
            Assert.StartsWith(url, args);
            Assert.EndsWith(" --new-window\n", args);
            // the page reads b= as a query value: URL-decoded, then base64
            return Encoding.UTF8.GetString(Convert.FromBase64String(WebUtility.UrlDecode(args.Substring(url.Length, args.Length - url.Length - " --new-window\n".Length))));
        }

        [Fact]
        public void BeatplayerLinkRunsTheDownloader()
        {
            using (Run player = Player("beatplayer://lms.example/?s=site1&u=user1"))
            {
                Assert.True(player.process.WaitForExit(30000));
                string args = Path.Combine(Path.GetDirectoryName(player.process.StartInfo.Arguments.Split(' ')[0]), "BeatDownloader.exe.args");
                Assert.Equal("beatplayer://lms.example/?s=site1&u=user1\n", File.ReadAllText(args));
            }
        }

        [Fact]
        public void DrmFileOpensTheLocalPlayerWithItsParameters()
        {
            string parameters = OpenDrm();
            Assert.StartsWith("beatplayer://127.0.0.1:" + site.port + "?s=site1&u=user1&c=course1&sid=sale1&p=pay1&l=lecture1&t=t1~~~~~&e=extra1&lmf=http://127.0.0.1:12180/", parameters);
        }

        [Fact]
        public void MediaServerAnswersTheLocalMediaFileDecoded()
        {
            string lmf = OpenDrm().Split(new[] { "&lmf=" }, StringSplitOptions.None)[1];
            using (Run server = Run.Mono(Path.Combine(Run.CopyBin("001_WebAPI"), "BeatMediaStreamServer.exe")))
            using (WebClient client = new WebClient())
            {
                byte[] got = null;
                Run.Until(() => { try { got = client.DownloadData(lmf); return true; } catch (WebException) { return false; } });
                Assert.Equal(content, got);

                var missing = Assert.Throws<WebException>(() => client.DownloadData("http://127.0.0.1:12180/" + WebUtility.UrlEncode(Page.Base64("/no/such/lecture.drm"))));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)missing.Response).StatusCode);
            }
        }

        [Fact]
        public void FileThatIsNotDrmShowsTheMessageAndOpensNoBrowser()
        {
            string display = ":" + (90 + new Random().Next(9));
            string notDrm = Path.Combine(Run.TempDir(), "notes.txt");
            File.WriteAllText(notDrm, "not a lecture\n");
            using (Run xvfb = new Run("Xvfb", display + " -nolisten tcp", "/"))
            using (Run player = Player(notDrm, new Dictionary<string, string> { { "DISPLAY", display } }))
            {
                Assert.True(player.WaitOutput("LoadBeatMeta OpenDrm"));
                // the message box waits for its OK: the player goes no further
                Assert.False(player.process.WaitForExit(3000));
                Assert.DoesNotContain("Load end", player.Output);
                Assert.False(File.Exists(chromeArgs));
            }
        }
    }
}
