// Stand-in for BeatLIB/MediaCrypt.exe (BeatPlayerEx) and BeatLIB/MediaCryptEx.exe (BeatMediaStreamServer).
//   mediaDrmMeta <path> ""  prints the DRM header of <path>
// The DRM layout of this stand-in, its own plainest one: four text lines ending in '\n'
//   beatplayer://<lms>/?s=..&u=..&c=..&sid=..&p=..&l=..&t=..&e=..   (the meta)
//   BEATDRM
//   1
//   <headerSize>,<contentSize>,<metaSize>   (bytes of these four lines, of the content, of the meta line)
// then the content, each byte XOR 's' (as BeatDrmFile.ReadContent undoes it).
using System;
using System.IO;
using System.Text;

static class Program
{
    static int Main(string[] args)
    {
        try
        {
            if (args[0] != "mediaDrmMeta")
            {
                return 1;
            }

            using (StreamReader reader = new StreamReader(args[1], Encoding.UTF8))
            {
                string[] header = new string[4];
                for (int i = 0; i < header.Length; i++)
                {
                    header[i] = reader.ReadLine();
                }
                if (header[1] != "BEATDRM")
                {
                    return 1;
                }
                Console.Write(string.Join("\n", header) + "\n");
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
        return 0;
    }
}
