// Stand-in for BeatDownloader.exe, another program of the suite that BeatPlayerEx starts for a
// beatplayer:// link: it only records the arguments it got in BeatDownloader.exe.args beside
// itself, one line a run, then exits.
using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        // its caller may name it with Windows separators
        File.AppendAllText(typeof(Program).Assembly.Location.Replace('\\', '/') + ".args", string.Join(" ", args) + "\n");
    }
}
