/*
 * Sends HTTP requests with HttpWebRequest in four styles: plain GET, JSON POST, URL-encoded form
 * POST and multipart form POST. Each method returns true when a response body was read and copies
 * that body into sResultPacket. On failure it records the exception message in sResult, and for a
 * WebException also its status name in sResultCode. No method resets these fields on entry, so a
 * reused instance can show values left by an earlier call. Every call prints its elapsed
 * milliseconds to the console.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace winEVVORIOEx.IXTEZO.STM_RESET
{
    class BeatRequest
    {

        /// <summary>
        /// Body of the last response read; after a WebException in RequestPost or RequestMultipart
        /// it holds the server's error body instead.
        /// </summary>
        public string sResultPacket = "";
        public string sResult = "";
        /// <summary>
        /// Name of the WebExceptionStatus, such as ProtocolError for a non-success HTTP status or
        /// Timeout; set only when a WebException is caught.
        /// </summary>
        public string sResultCode = "";

        /// <summary>
        /// Describes one file part for RequestMultipart: Name becomes the filename in the part
        /// header, ContentType its Content-Type, and the bytes come from Stream if set, otherwise
        /// from the file at FilePath.
        /// </summary>
        public class BeatRequestParameter
        {
            public string Name { get; set; }
            public string ContentType { get; set; }
            public string FilePath { get; set; }
            public Stream Stream { get; set; }

            /// <summary>
            /// Closes and drops an attached stream; RequestMultipart reads from Stream but does not
            /// close it, so the caller releases it here.
            /// </summary>
            public void Clear()
            {
                Name = "";
                ContentType = "";
                FilePath = "";

                if (Stream != null)
                {
                    Stream.Close();
                    Stream = null;
                }
            }
        }

        public BeatRequest()
        {

        }

        /// <summary>
        /// GET to url with the given User-Agent; an empty userAgent still sets the header, to an
        /// empty value. No Timeout is set, so HttpWebRequest's default applies.
        /// </summary>
        public bool Request_Get(string url,string userAgent="")
        {
            bool bRes = false;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                HttpWebResponse response = null;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.KeepAlive = true;
                request.Credentials = CredentialCache.DefaultCredentials;
                request.UserAgent = userAgent;

                // GetResponse throws WebException for non-success HTTP statuses, so only
                // successful responses reach the read below; this method does not keep the error
                // body.
                response = (HttpWebResponse)request.GetResponse();
                if (response != null)
                {
                    Stream str = response.GetResponseStream();
                    StreamReader strm = new StreamReader(str);

                    this.sResultPacket = strm.ReadToEnd();

                    strm.Close();
                    strm = null;
                    str.Close();
                    bRes = true;
                }
            }
            catch (WebException ex)
            {
                sResultCode = ex.Status.ToString();
                sResult = ex.Message;
            }
            catch (Exception ex)
            {
                sResult = ex.Message;
            }

            stopWatch.Stop();

            Console.WriteLine("time : " + stopWatch.ElapsedMilliseconds.ToString() + "ms");
            
            return bRes;
        }


        /// <summary>
        /// POSTs bodyText as UTF-8 JSON with a fixed User-Agent; the request stream is written and
        /// closed before GetResponse sends the request and waits for the reply.
        /// </summary>
        public bool Request(string url,string bodyText)
        {
            bool bRes = false;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                HttpWebResponse response = null;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.KeepAlive = true;
                request.Credentials = CredentialCache.DefaultCredentials;
                request.ContentType = "application/json; charset=utf-8";
                request.UserAgent = ".NET Framework Test Client";

                byte[] QueryBytes = Encoding.UTF8.GetBytes(bodyText);
                Stream Data = request.GetRequestStream();
                Data.Write(QueryBytes, 0, QueryBytes.Length);
                Data.Close();


                response = (HttpWebResponse)request.GetResponse();
                if (response != null)
                {
                    Stream str = response.GetResponseStream();
                    StreamReader strm = new StreamReader(str);

                    this.sResultPacket = strm.ReadToEnd();

                    strm.Close();
                    strm = null;
                    str.Close();
                    bRes = true;
                }
            }
            catch (WebException ex)
            {
                sResultCode = ex.Status.ToString();
                sResult = ex.Message;
            }
            catch (Exception ex)
            {
                sResult = ex.Message;
            }
            stopWatch.Stop();

            Console.WriteLine("time : " + stopWatch.ElapsedMilliseconds.ToString() + "ms");
            
            return bRes;
        }

        /// <summary>
        /// Sends parameters as an application/x-www-form-urlencoded body with a 10-second timeout;
        /// userToken is placed in the User-Agent header.
        /// </summary>
        public bool RequestPost(string url, Dictionary<string, object> parameters, string userToken="")
        {
            bool bRes = false;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                string parameter = "";
                // Builds k1=v1&k2=v2 with only the values URL-encoded and the keys inserted as is.
                // Example: {id: "a b", n: 3} gives id=a+b&n=3. A null value yields key= with
                // nothing after it, and a null dictionary throws and is reported through sResult.
                for (int i = 0; i < parameters.Count; i++)
                {
                    parameter += parameters.Keys.ToList()[i] + "=" + WebUtility.UrlEncode(parameters.Values.ToList()[i]?.ToString());
                    if (i < parameters.Count - 1)
                    {
                        parameter += "&";
                    }
                }
                byte[] sendData = UTF8Encoding.UTF8.GetBytes(parameter);
                HttpWebResponse response = null;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.Timeout = 10000; // 10초는 다른 시스템이랑 공유함
                request.KeepAlive = true;
                request.Credentials = CredentialCache.DefaultCredentials;
                request.UserAgent = userToken;
                request.ContentType = "application/x-www-form-urlencoded";
                // ContentLength is the byte count of the encoded body, which is what the header
                // requires.
                request.ContentLength = sendData.Length;

                Stream requestStream = request.GetRequestStream();
                requestStream.Write(sendData, 0, sendData.Length);
                requestStream.Close();

                response = (HttpWebResponse)request.GetResponse();
                if (response != null)
                {
                    Stream str = response.GetResponseStream();
                    StreamReader strm = new StreamReader(str);

                    this.sResultPacket = strm.ReadToEnd();

                    strm.Close();
                    strm = null;
                    str.Close();
                    bRes = true;
                }
            }
            catch(WebException ex)
            {
                sResultCode = ex.Status.ToString();
                sResult = ex.Message;
                bRes = false;
                // HTTP Response 200이 아닌 경우 event.
                WebResponse errResp = ex.Response;

                // 개발자가 별도로 설정한 에러 메세지를 가져옴
                if (errResp != null)
                {
                    // For HTTP error statuses the exception carries the server's response; its
                    // body replaces sResultPacket so callers can read the server's message while
                    // the method still returns false.
                    Stream respStream = errResp.GetResponseStream();
                    if(respStream != null)
                    {
                        StreamReader reader = new StreamReader(respStream);
                        this.sResultPacket = reader.ReadToEnd();
                        reader = null;
                    }
                    respStream = null;
                    errResp.Close();
                }

                
            }
            catch(Exception ex)
            {
                sResult = ex.Message;
                bRes = false;
            }

            stopWatch.Stop();

            Console.WriteLine("time : " + stopWatch.ElapsedMilliseconds.ToString() + "ms");

            return bRes;
        }

        /// <summary>
        ///  Multipart 폼 방식 POST 요청을 한다.
        /// </summary>
        /// <param name="url">URL 주소</param>
        /// <param name="parameters">POST 변수</param>
        /// <returns>POST 요청 결과 Response Body</returns>
        public bool RequestMultipart(string url, Dictionary<string, object> parameters, string userAgent="")
        {
            // Starts true and is cleared in both catch blocks, so the result is true whenever
            // GetResponse returns.
            bool bRes = true;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // BREAK 문자열을 만든다.
            string _break = "---------------------------" + DateTime.Now.Ticks.ToString("x");

            // BREAK 문자열 기준으로 폼 구분하기 위한 BYTE 배열을 준비한다.
            byte[] formSplitter = Encoding.UTF8.GetBytes("\r\n--" + _break + "\r\n");

            // The boundary built above is dashes plus the current tick count in hex, so it differs
            // per call. formSplitter writes CRLF--boundary CRLF before every part, so each part's
            // content is ended by the CRLF of the next separator.
            HttpWebRequest request = null;
            HttpWebResponse response = null;

            // Request setup runs before the try, so a malformed url or a null userAgent raises an
            // exception to the caller instead of returning false.
            request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "multipart/form-data; boundary=" + _break;
            if(userAgent.Length > 0)
            {
                request.UserAgent = userAgent;
            }
            
            request.Timeout = 10000; // 10초는 다른 시스템이랑 공유함
            request.Method = "POST";
            request.KeepAlive = true;
            request.Credentials = CredentialCache.DefaultCredentials;

            
            try
            {
                // With no parameters the request stream is never opened, and the POST is sent
                // without a body while still declaring the multipart content type.
                if (parameters != null && parameters.Count > 0)
                {
                    // POST를 전송할 스트림을 구한다.
                    Stream requestStream = request.GetRequestStream();

                    int bufferSize;

                    // 폼 전송용 데이터를 만든다.
                    foreach (KeyValuePair<String, Object> pair in parameters)
                    {
                        // 폼 구분선을 기록한다.
                        requestStream.Write(formSplitter, 0, formSplitter.Length);

                        // 폼 데이터가 파일인 경우와 텍스트인 경우를 나눈다.
                        // 폼 데이터가 파일인 경우
                        if (pair.Value is BeatRequestParameter)
                        {
                            // A file part's header names the form field by the dictionary key and
                            // the file by filePair.Name.
                            BeatRequestParameter filePair = pair.Value as BeatRequestParameter;

                            // 파일 정보에 대한 폼 데이터를 만든다.
                            string formData = "Content-Disposition: form-data; name=\"" + pair.Key +
                                "\"; filename=\"" + filePair.Name +
                                "\"\r\nContent-Type: " + filePair.ContentType +
                                "\r\n\r\n";

                            // 폼 정보를 전송한다.
                            byte[] buffer = Encoding.UTF8.GetBytes(formData);
                            requestStream.Write(buffer, 0, buffer.Length);

                            //파일스트림에서 multipart가 전송할 메모리 스트림으로 복사하기 위한 버퍼
                            buffer = new byte[4098 * 10];

                            // 만일 파일 스트림이 없다면 파일을 연다.
                            if (filePair.Stream == null)
                            {
                                // Without a stream the file at FilePath is opened and copied in
                                // 40,980-byte chunks (4098 × 10); a missing file throws and is
                                // reported through sResult.
                                using (FileStream fileStream = File.OpenRead(filePair.FilePath))
                                {
                                    // 파일을 읽어 multipart Stream 생성해주는 Stream에 쓴다.
                                    while ((bufferSize = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                                    {
                                        requestStream.Write(buffer, 0, bufferSize);
                                    }
                                    fileStream.Close();
                                }
                            }
                            else
                            {
                                // 만일 파일 스트림이 있다면, 파일 스트림 만큼 읽어서 Multipart Stream 생성해주는 Stream에 쓴다.
                                while ((bufferSize = filePair.Stream.Read(buffer, 0, buffer.Length)) != 0)
                                {
                                    // A supplied stream is copied from its current position to its
                                    // end, so a stream already read to the end contributes no
                                    // bytes.
                                    requestStream.Write(buffer, 0, bufferSize);
                                }
                            }
                        }
                        // 폼 데이터가 파일이 아닌 경우
                        else
                        {
                            // multipart/form-data 헤더가 들어가지 않은 Stream이므로 \r\n 등 두줄 띄어쓰기 한 줄 띄어쓰기 등 POST 전문 헤더 양식에 맞게 맞추어 스트림에 넣는다.
                            string formData = "Content-Disposition: form-data; name=\"" + pair.Key + "\"\r\n\r\n" + pair.Value?.ToString();

                            // Text parts use the value's ToString; a null value becomes an empty
                            // part body.
                            byte[] buffer = Encoding.UTF8.GetBytes(formData);
                            requestStream.Write(buffer, 0, buffer.Length);
                        }
                    }

                    // POST 폼 마지막 구분자를 전송한다.
                    byte[] finalBreak = Encoding.ASCII.GetBytes("\r\n--" + _break + "--\r\n");
                    // The closing boundary adds -- after the boundary text; ASCII and UTF-8 give
                    // the same bytes here because the boundary is ASCII.
                    requestStream.Write(finalBreak, 0, finalBreak.Length);

                    // POST 전송 스트림을 닫는다.
                    requestStream.Close();
                }

                response = (HttpWebResponse)request.GetResponse();
                if (response != null)
                {
                    Stream str = response.GetResponseStream();
                    StreamReader strm = new StreamReader(str);

                    this.sResultPacket = strm.ReadToEnd();

                    strm.Close();
                    strm = null;
                    str.Close();
                    bRes = true;
                }
            }
            catch (WebException ex)
            {
                sResultCode = ex.Status.ToString();
                sResult = ex.Message;
                bRes = false;
                // HTTP Response 200이 아닌 경우 event.
                WebResponse errResp = ex.Response;

                // 개발자가 별도로 설정한 에러 메세지를 가져옴
                if (errResp != null)
                {
                    // As in RequestPost, the server's error body replaces sResultPacket.
                    Stream respStream = errResp.GetResponseStream();
                    if (respStream != null)
                    {
                        StreamReader reader = new StreamReader(respStream);
                        this.sResultPacket = reader.ReadToEnd();
                        reader = null;
                    }
                    respStream = null;
                    errResp.Close();
                }


            }
            catch (Exception ex)
            {
                sResult = ex.Message;
                bRes = false;
            }

            stopWatch.Stop();

            Console.WriteLine("time : " + stopWatch.ElapsedMilliseconds.ToString() + "ms");

            return bRes;
        }

        
    }
}
