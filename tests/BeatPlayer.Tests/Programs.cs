using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using WebSocketSharp;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BeatPlayer.Tests
{
    // Starts the suite's programs and stand-ins as their users do: mono, arguments, environment.
    class Run : IDisposable
    {
        public static readonly string Root = FindRoot();
        public Process process;
        public StringBuilder output = new StringBuilder();

        public Run(string file, string arguments, string workDir = null, Dictionary<string, string> env = null)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, arguments);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.WorkingDirectory = workDir ?? Path.GetDirectoryName(arguments.Split(' ')[0]);
            foreach (var pair in env ?? new Dictionary<string, string>())
            {
                psi.EnvironmentVariables[pair.Key] = pair.Value;
            }
            process = new Process { StartInfo = psi };
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public static Run Mono(string exe, string arguments = "", Dictionary<string, string> env = null)
        {
            return new Run("mono", exe + " " + arguments, null, env);
        }

        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        // waits until the output holds the text
        public bool WaitOutput(string text, int ms = 20000)
        {
            return Until(() => Output.Contains(text), ms);
        }

        public static bool Until(Func<bool> done, int ms = 20000)
        {
            for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < ms; Thread.Sleep(200))
            {
                if (done())
                {
                    return true;
                }
            }
            return done();
        }

        public void Dispose()
        {
            try { process.Kill(); } catch (Exception) { }
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "beat-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // a copy of a program's folder, so that what it writes stays out of the tree
        public static string CopyBin(string project)
        {
            string bin = Path.Combine(TempDir(), "bin");
            string from = Path.Combine(Root, project, "bin");
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string to = bin + file.Substring(from.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            return bin;
        }

        // a native process under the given file name (a copy of sleep)
        public static Process StartNamed(string dir, string fileName)
        {
            string path = Path.Combine(dir, fileName);
            File.Copy("/bin/sleep", path, true);
            return Process.Start(new ProcessStartInfo(path, "600") { UseShellExecute = false });
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "BeatPlayer.slnx")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }

    // winEVVORIOEx with the lecture server stand-in, reached through http_proxy as NOTES.md says
    class Agent : IDisposable
    {
        public string bin = Run.CopyBin("003_winEVVORIOEx");
        public string recordPath;
        public Run server;
        public Run agent;
        public int wsPort;

        public Agent(string wardenListXml, Dictionary<string, string> env = null)
        {
            string dir = Path.GetDirectoryName(bin);
            string listPath = Path.Combine(dir, "wardenlist.xml");
            File.WriteAllText(listPath, wardenListXml);
            recordPath = Path.Combine(dir, "record.txt");
            int serverPort = Run.FreePort();
            server = Run.Mono(Path.Combine(Run.Root, "stubs/LectureServer/bin/LectureServer.exe"), serverPort + " " + listPath + " " + recordPath);

            env = env ?? new Dictionary<string, string>();
            env["http_proxy"] = "http://127.0.0.1:" + serverPort;
            agent = Run.Mono(Path.Combine(bin, "winEVVORIOEx.exe"), "", env);
            Assert(agent.WaitOutput("bind port : "), "the agent did not start: " + agent.Output);
            string output = agent.Output;
            int pos = output.IndexOf("bind port : ") + "bind port : ".Length;
            wsPort = int.Parse(output.Substring(pos, 5));
        }

        public string Record
        {
            get { return File.Exists(recordPath) ? File.ReadAllText(recordPath) : ""; }
        }

        public Page Open()
        {
            return new Page("ws://127.0.0.1:" + wsPort + "/message");
        }

        public void Dispose()
        {
            agent.Dispose();
            server.Dispose();
        }

        static void Assert(bool condition, string message)
        {
            if (!condition) throw new Exception(message);
        }
    }

    // the lecture page: a WebSocket that speaks base64 of JSON both ways
    class Page : IDisposable
    {
        public const string BeatUrl = "beatplayer://lms.example/?s=site1&u=user1&c=course1&sid=sale1&p=pay1&l=lecture1&t=t1&e=extra1";
        public WebSocket ws;
        public List<JObject> received = new List<JObject>();

        public Page(string url)
        {
            ws = new WebSocket(url);
            ws.OnMessage += (s, e) => { lock (received) received.Add(JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(e.Data)))); };
            ws.Connect();
        }

        public static string Base64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        // sends {"command": "req.beatcommand.<name>", ...} and waits for the message named by answer
        public JObject Call(string name, string answer, params string[] fields)
        {
            JObject command = new JObject();
            command["command"] = "req.beatcommand." + name;
            for (int i = 0; i + 1 < fields.Length; i += 2)
            {
                command[fields[i]] = fields[i + 1];
            }
            ws.Send(Base64(command.ToString()));
            return Wait(answer);
        }

        public JObject Install()
        {
            return Call("install", "res.beatcommand.install", "optcode", Base64("https://lms.example/player?b=" + Base64(BeatUrl)));
        }

        public JObject Beatporotocol()
        {
            return Call("beatporotocol", "res.beatcommand.beatporotocol", "beaturi", Base64(BeatUrl), "beat_domain", "lms.example");
        }

        // takes the first message of that command that came or comes within ms
        public JObject Wait(string command, int ms = 30000)
        {
            JObject found = null;
            Run.Until(() =>
            {
                lock (received)
                {
                    found = received.Find(m => (string)m["command"] == command);
                    received.Remove(found);
                }
                return found != null;
            }, ms);
            return found;
        }

        public void Dispose()
        {
            ws.Close();
        }
    }

    static class WardenList
    {
        static readonly string[] itemNames = { "Common", "Controls", "ExeFiles", "HDMIDevices", "IpAddresss", "Properties", "Signers",
            "TerminalExeFiles", "WindowClasses", "WindowTitles", "BrowserExtensions", "shellscripts" };

        // a WardenList with the given item elements, the others empty
        public static string Of(params string[] items)
        {
            string xml = "<WardenList creatDate=\"2026-12-10 10:00\" maxReport=\"10\">";
            foreach (string name in itemNames)
            {
                string item = Array.Find(items, i => i.StartsWith("<" + name + " ") || i.StartsWith("<" + name + ">"));
                xml += item ?? "<" + name + "/>";
            }
            return xml + "</WardenList>";
        }
    }
}
