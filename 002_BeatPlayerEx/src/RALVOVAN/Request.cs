using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

using System.Diagnostics;

namespace RALVOVAN
{




    class RalvovanRequest
    {
        #region class RalvovanRequestParameter
        public class RalvovanRequestParameter
        {            
            public string Name { get; set; }
            public string ContentType { get; set; }
            public string FilePath { get; set; }
            public Stream Stream { get; set; }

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
        #endregion

        #region
        public string sResultPacket = "";
        public string sResult = "";
        public string sResultCode = "";
        #endregion

        #region
        public RalvovanRequest()
        {
        }
     
        #endregion

        #region
        public bool Request_Get(string url, string userAgent = "")
        {
            bool bRet = false;
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            
            
            try
            {
                HttpWebResponse rep = null;
                HttpWebRequest req = (HttpWebRequest)(WebRequest.Create(url));
                
                req.Method = "GET";
                req.KeepAlive = true;
                req.Credentials = CredentialCache.DefaultCredentials;
                req.UserAgent = userAgent;

                rep = (HttpWebResponse)(req.GetResponse());

                if (rep != null)
                {
                    var stream = rep.GetResponseStream();
                    var sr = new StreamReader(stream);

                    sResultPacket = sr.ReadToEnd();
                    sr.Close();
                    sr = null;

                    stream.Close();
                    bRet = true;
                }

            }
            catch (WebException e)
            {
                sResultCode = e.Status.ToString();
                sResult = e.Message;
            }
            catch(Exception e)
            {
                sResult = e.Message;
            }


            stopWatch.Stop();
            Console.WriteLine("time : " + stopWatch.ElapsedMilliseconds + "ms");
            return bRet;
        }



        public bool Request( string url,  string bodyText)
        {
            bool bRet = false;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                HttpWebResponse webResponse = null;

                HttpWebRequest webRequest = (HttpWebRequest)(WebRequest.Create(url));
                webRequest.Method = "POST"; 
                webRequest.KeepAlive = true;
                webRequest.Credentials = CredentialCache.DefaultCredentials;
                webRequest.ContentType = "application/json; charset=utf-8";
                webRequest.UserAgent = ".NET Framework Test Client";

                byte[]      data = Encoding.UTF8.GetBytes(bodyText);
                Stream      requestStrm = webRequest.GetRequestStream();

                requestStrm.Write(data, 0, data.Length);
                requestStrm.Close();

                webResponse = (HttpWebResponse)(webRequest.GetResponse());
                if (webResponse != null)
                {

                    Stream respStrm = webResponse.GetResponseStream();
                    StreamReader sr = new StreamReader(respStrm);

                    sResultPacket = sr.ReadToEnd();
                    sr.Close();
                    sr = null;

                    respStrm.Close();

                    bRet = true;
                }

            }
            catch (WebException e)
            {
                sResultCode = e.Status.ToString();
                sResult = e.Message;
            }
            catch (Exception e)
            {
                sResult = e.Message;
            }

            stopWatch.Stop();
            Console.WriteLine("time : " + stopWatch.ElapsedMilliseconds + "ms");
            return bRet;
        }



        public bool RequestPost(string url, Dictionary<string, object> parameters, string userToken="")
        {
            bool bRet = false;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
        

                string strPost = "";
       
            
                for (int i = 0; i < parameters.Count; i++)
                {

                    strPost += parameters.Keys.ToList()[i] +"="+ WebUtility.UrlEncode(parameters.Values.ToList()[i]?.ToString());
                    if (i < parameters.Count - 1)
                    { 
                        strPost += "&";
                    }
                }
                byte[] data = Encoding.UTF8.GetBytes(strPost);

                HttpWebResponse webResponse = null;

                HttpWebRequest webRequest = (HttpWebRequest)(WebRequest.Create(url));
                webRequest.Method = "POST";
                webRequest.Timeout = 10000;
                webRequest.KeepAlive = true;
                webRequest.Credentials = CredentialCache.DefaultCredentials;
                webRequest.ContentType = "application/json; charset=utf-8";
                webRequest.UserAgent = userToken;
                webRequest.ContentType = "application/x-www-form-urlencoded";
                webRequest.ContentLength = data.Length;


                Stream requestStrm = webRequest.GetRequestStream();
                requestStrm.Write(data, 0, data.Length);
                requestStrm.Close();

                webResponse = (HttpWebResponse)(webRequest.GetResponse());
                if (webResponse != null)
                {
                    Stream respStrm = webResponse.GetResponseStream();
                    StreamReader sr = new StreamReader(respStrm);

                    sResultPacket = sr.ReadToEnd();
                    sr.Close();
                    sr = null;
                    respStrm.Close();

                    bRet = true;
                }

            }
            catch (WebException e)
            {
                sResultCode = e.Status.ToString();
                sResult = e.Message;
                bRet = false;

                WebResponse exResponse = e.Response;
                if (exResponse != null)
                {
                    Stream exRespStrm = exResponse.GetResponseStream();
                    if (exRespStrm != null)
                    {
                        StreamReader exSr = new StreamReader(exRespStrm);
                        sResultPacket = exSr.ReadToEnd();
                        exSr = null;
                    }
                    exRespStrm = null;
                    exResponse.Close();
                }
            }
            catch (Exception e)
            {
                sResult = e.Message;
                bRet = false;
            }

            stopWatch.Stop();
            Console.WriteLine("time : " + stopWatch.ElapsedMilliseconds + "ms");
            return bRet;
        }
        #endregion
        #region
        public bool RequestMultipart( string url,  Dictionary<string, object> parameters, string userAgent = "")
        {         
            bool bRet = true;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();


            string timeBoundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            byte[] boundarybytes = System.Text.Encoding.UTF8.GetBytes("\r\n--" + timeBoundary + "\r\n");

            HttpWebRequest webRequest = null;
            HttpWebResponse webResponse = null;

            webRequest = (HttpWebRequest)(WebRequest.Create(url));            
            webRequest.ContentType = "multipart/form-data; boundary=" + timeBoundary;
            if(userAgent.Length > 0)
            {
                webRequest.UserAgent = userAgent;
            }            
            webRequest.Timeout = 10000;
            webRequest.Method = "POST";
            webRequest.KeepAlive = true;
            webRequest.Credentials = CredentialCache.DefaultCredentials;

            try
            {
                if (parameters != null && parameters.Count > 0)
                {
                    Stream  requestStrm = webRequest.GetRequestStream();

                    foreach (KeyValuePair<string, object> param in parameters)
                    {
                        requestStrm.Write(boundarybytes, 0, boundarybytes.Length);

                        if (param.Value is RalvovanRequestParameter)
                        {
                            RalvovanRequestParameter paramFile = param.Value as RalvovanRequestParameter;

                            string header = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n",
                                param.Key, paramFile.Name, paramFile.ContentType);

                            byte[] headerbytes = Encoding.UTF8.GetBytes(header);
                            requestStrm.Write(headerbytes, 0, headerbytes.Length);
                            int bytesRead = 0;
                            byte[] buffer = new byte[40980];

                            if (paramFile.Stream == null)
                            {
                                using (var fileStream = File.OpenRead(paramFile.FilePath))
                                {
                                    while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                                    {
                                        requestStrm.Write(buffer, 0, bytesRead);
                                    }
                                    fileStream.Close();
                                }
                            }
                            else
                            {
                                while ((bytesRead = paramFile.Stream.Read(buffer, 0, buffer.Length)) != 0)
                                {
                                    requestStrm.Write(buffer, 0, bytesRead);
                                }
                            }
                        }
                        else
                        {
                            string strParam = "Content-Disposition: form-data; name=\"" + param.Key + "\"\r\n\r\n" + param.Value?.ToString();
                            byte[] dataParam = Encoding.UTF8.GetBytes(strParam);
                            requestStrm.Write(dataParam, 0, dataParam.Length);
                        }
                    }

                    byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + timeBoundary + "--\r\n");
                    requestStrm.Write(trailer, 0, trailer.Length);
                    requestStrm.Close();
                }

                webResponse = (HttpWebResponse)(webRequest.GetResponse());
                if (webResponse != null)
                {
         

                    Stream respStrm = webResponse.GetResponseStream();
                    StreamReader sr = new StreamReader(respStrm);

                    sResultPacket = sr.ReadToEnd();
                    sr.Close();
                    sr = null;

                    respStrm.Close();
                    bRet = true;
                }

            }
            catch (WebException e)
            {
                sResultCode = e.Status.ToString();
                sResult = e.Message;
                bRet = false;

                WebResponse exResponse = e.Response;
                if (exResponse != null)
                {
                    Stream exRespStrm = exResponse.GetResponseStream();
                    if (exRespStrm != null)
                    {
                        StreamReader exSr = new StreamReader(exRespStrm);
                        sResultPacket = exSr.ReadToEnd();
                        exSr = null;
                    }
                    exRespStrm = null;
                    exResponse.Close();
                }             
            }
            catch(Exception e)
            {
                sResult = e.Message;
                bRet = false;
            }

            stopWatch.Stop();
            Console.WriteLine("time : " + stopWatch.ElapsedMilliseconds + "ms");
            return bRet;
        }
        #endregion
    }
}
