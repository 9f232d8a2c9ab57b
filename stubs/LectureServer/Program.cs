// Stand-in for the lecture server that winEVVORIOEx talks to: setup_mobile.php at the fixed
// setupMobileUrl (AES both ways, multipart), and the manager, play log, course, lecture, bookmark,
// monitor list and report URLs that its own answers point back at itself (base64 both ways).
//   mono LectureServer.exe <port> <WardenList xml file> <record file>
// The agent reaches the fixed host through http_proxy=http://127.0.0.1:<port>, so absolute-form
// request lines are taken. Every request is appended to the record file as "<name> <request>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using XmlDocument = System.Xml.XmlDocument;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using winEVVORIOEx.LIB;

static class Program
{
    // BeatProtocolConfig.beatCryptKey
    const string beatCryptKey = "YOUR_BEAT_CRYPT_KEY";

    static string baseUrl = "";
    static string wardenListPath = "";
    static string recordPath = "";
    // siteId/userId/lectureId -> the last media time that a play log sent
    static Dictionary<string, int> lastMediaTimes = new Dictionary<string, int>();
    static object recordLock = new object();

    static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        wardenListPath = args[1];
        recordPath = args[2];
        baseUrl = "http://127.0.0.1:" + port;

        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)).Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                string[] requestLine = ReadLine(stream).Split(' ');
                string name = Path.GetFileName(new Uri(new Uri(baseUrl), requestLine[1]).AbsolutePath);

                Dictionary<string, string> headers = new Dictionary<string, string>();
                for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
                {
                    int pos = line.IndexOf(':');
                    headers[line.Substring(0, pos).Trim().ToLower()] = line.Substring(pos + 1).Trim();
                }
                if (headers.ContainsKey("expect"))
                {
                    Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                }

                byte[] body = new byte[headers.ContainsKey("content-length") ? int.Parse(headers["content-length"]) : 0];
                for (int nRead = 0; nRead < body.Length;)
                {
                    nRead += stream.Read(body, nRead, body.Length - nRead);
                }

                string contentType = headers.ContainsKey("content-type") ? headers["content-type"] : "";
                byte[] answer = Encoding.UTF8.GetBytes(Answer(name, contentType, Encoding.UTF8.GetString(body)));
                Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(answer, 0, answer.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                Write(stream, "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
            }
        }
    }

    static string Answer(string name, string contentType, string body)
    {
        if (name == "monitor_list.txt")
        {
            Record(name, "");
            return Convert.ToBase64String(File.ReadAllBytes(wardenListPath));
        }
        if (name == "monitor_list_ver.txt")
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(wardenListPath);
            return doc.DocumentElement.GetAttribute("creatDate");
        }
        if (name == "report.php")
        {
            Record(name, WebUtility.UrlDecode(body));
            return "";
        }

        string packet = contentType.StartsWith("multipart/form-data") ? MultipartField(body, "p") : FormField(body, "p");
        if (name == "setup_mobile.php")
        {
            packet = Crypto.AESDecrypt128(beatCryptKey, packet);
        }
        JObject request = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(packet)));
        Record(name, request.ToString(Formatting.None));

        JToken reply = Reply(name, request);
        if (name == "setup_mobile.php")
        {
            return Crypto.AESEncrypt128(beatCryptKey, reply.ToString(Formatting.None));
        }
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(reply.ToString(Formatting.None)));
    }

    static JToken Reply(string name, JObject request)
    {
        string type = (string)request["type"];
        string siteId = (string)request["siteId"];
        JObject reply = new JObject();
        reply["type"] = type;
        reply["resultCode"] = "101";
        reply["retCode"] = "0";
        reply["errorMsg"] = "";
        reply["siteId"] = siteId;

        if (type == "siteInfo")
        {
            reply["lmsDomain"] = request["lmsDomain"];
            reply["extraId"] = request["extraId"];
            reply["mediaDomain"] = baseUrl;
            reply["playLogSave"] = "true";
            reply["playLogUrl"] = baseUrl + "/playlog.php";
            reply["managerUrl"] = baseUrl + "/manager.php";
            reply["reportList"] = baseUrl + "/monitor_list.txt";
            reply["reportUrl"] = baseUrl + "/report.php";
        }
        else if (type == "boolOpt")
        {
            reply["extraId"] = request["extraId"];
            reply["managerUrl"] = baseUrl + "/manager.php";
            reply["courseUrl"] = baseUrl + "/course.php";
            reply["lectureUrl"] = baseUrl + "/lecture.php";
            reply["playLogUrl"] = baseUrl + "/playlog.php";
            reply["bookMarkUrl"] = baseUrl + "/bookmark.php";
        }
        else if (type == "playerInfo")
        {
            reply["appDownloadUrl"] = baseUrl + "/download/" + siteId + "/BeatPlayerSetup.exe";
            reply["appVersion"] = request["appVersion"];
        }
        else if (type == "courseInfo")
        {
            reply["courseId"] = request["courseId"];
            reply["courseName"] = "course " + request["courseId"];
        }
        else if (type == "lectureInfo")
        {
            JObject lecture = new JObject();
            lecture["lectureId"] = request["lectureId"];
            lecture["lectureName"] = "lecture " + request["lectureId"];
            lecture["resumeMark"] = LastMediaTime(request, 0).ToString();
            return new JArray(lecture);
        }
        else if (type == "playLog")
        {
            reply["movieLastTime"] = LastMediaTime(request, (int)request["lastMediaTime"]).ToString();
        }
        else if (type == "bookMark")
        {
            reply["bookMarkTime"] = LastMediaTime(request, 0).ToString();
        }
        return reply;
    }

    // keeps the media time that a play log sent, and answers the last one kept
    static int LastMediaTime(JObject request, int mediaTime)
    {
        string key = request["siteId"] + "/" + request["userId"] + "/" + request["lectureId"];
        lock (lastMediaTimes)
        {
            if (mediaTime > 0)
            {
                lastMediaTimes[key] = mediaTime;
            }
            return lastMediaTimes.ContainsKey(key) ? lastMediaTimes[key] : 0;
        }
    }

    static string FormField(string body, string field)
    {
        foreach (string pair in body.Split('&'))
        {
            if (pair.StartsWith(field + "="))
            {
                return WebUtility.UrlDecode(pair.Substring(field.Length + 1));
            }
        }
        return "";
    }

    static string MultipartField(string body, string field)
    {
        int start = body.IndexOf("\r\n\r\n", body.IndexOf("name=\"" + field + "\"")) + 4;
        return body.Substring(start, body.IndexOf("\r\n--", start) - start);
    }

    static void Record(string name, string request)
    {
        lock (recordLock)
        {
            File.AppendAllText(recordPath, name + " " + request + "\n");
        }
    }

    static string ReadLine(Stream stream)
    {
        List<byte> line = new List<byte>();
        for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
        {
            line.Add((byte)b);
        }
        return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
    }

    static void Write(Stream stream, string text)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }
}
