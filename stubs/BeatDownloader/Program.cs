// Stand-in for BeatDownloader.exe (another program of the suite, started by BeatPlayerEx for a
// beatplayer:// link) and, copied as stubs/bin/chrome.exe, for the browser that BeatPlayerEx opens.
// It only records the arguments it got in <its own path>.args, one line a run, then exits.
using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        File.AppendAllText(typeof(Program).Assembly.Location + ".args", string.Join(" ", args) + "\n");
    }
}
