using System;
using System.IO;
using System.Net;
using System.Web;
using BeatMediaStreamServer.BEAT_CRYPTO;
using BeatMediaStreamServer.BEAT_MEDIA;

namespace BeatMediaStreamServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            BeatLocalMediaRegistry mediaRegistry = new BeatLocalMediaRegistry();
            mediaRegistry.Load();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(mediaRegistry.beatLocalMediaDomain + ":" + mediaRegistry.beatLocalMediaPort + "/");
            listener.Start();

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    SendMedia(context);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        // <url-encoded base64 of the DRM file's path> -> the file's content, decoded
        static void SendMedia(HttpListenerContext context)
        {
            string mediaDrmPath = BeatCrypto.Decrypt_Base64(HttpUtility.UrlDecode(context.Request.RawUrl.Substring(1)));

            BeatMediaCryptCmd cryptCmd = new BeatMediaCryptCmd();
            cryptCmd.mediaDrmMeta(mediaDrmPath);

            // line 3 : headerSize,contentSize,metaSize
            string[] drmLines = cryptCmd.dnData.Split(new char[] { '\r', '\n' });
            string[] headerMeta = drmLines[3].Split(new char[] { ',' });
            long headerSize = long.Parse(headerMeta[0]);
            long contentSize = long.Parse(headerMeta[1]);

            byte[] content = new byte[contentSize];
            using (FileStream drmStream = new FileStream(mediaDrmPath, FileMode.Open, FileAccess.Read))
            {
                drmStream.Position = headerSize;
                int nRead = 0;
                while (nRead < content.Length)
                {
                    int n = drmStream.Read(content, nRead, content.Length - nRead);
                    if (n <= 0)
                    {
                        break;
                    }
                    nRead += n;
                }
            }

            for (int i = 0; i < content.Length; i++)
            {
                content[i] ^= (byte)'s';
            }

            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
        }
    }
}
