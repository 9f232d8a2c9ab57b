/*
 * Keeps the table of media sessions, one BeatMediaData per mkey, and guards most access with an
 * AutoResetEvent used as a lock. A guarded method waits on the event, reads or writes the
 * dictionary, and sets the event again before it returns. A missing key gives false, "", 0, null
 * or the empty action instead of an exception. The JSON setters replace a whole part of a session
 * from server text, while the small getters and setters each touch one field. GetData,
 * GetMediaInfo and GetMediaPlayTimeInfo skip the event and return live objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Collections.Specialized;


using Newtonsoft.Json;
using System.Web;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST;

using System.Threading;


namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL
{
    class BeatMediaDataList
    {


        public Dictionary<String, BeatMediaData> mediaDataDic = new Dictionary<string, BeatMediaData>();





        /// <summary>
        /// Starts signaled so the first WaitOne passes. Each WaitOne admits one thread and resets
        /// the event, and the matching Set admits the next. A path that skipped Set would block
        /// every later guarded call.
        /// </summary>
        public System.Threading.AutoResetEvent autoEvent = new AutoResetEvent(true);


        public BeatMediaDataList()
        {


        }

        public void Load()
        {





        }


        /// <summary>
        /// Lets a caller hold the event across several steps; that caller must call UserUnLock
        /// afterwards. The event is not reentrant, so calling another guarded method before
        /// unlocking would make the thread wait on itself.
        /// </summary>
        public void UserLock()
        {

            autoEvent.WaitOne();



        }

        public void UserUnLock()
        {

            autoEvent.Set();

        }



        /// <summary>
        /// Copies the keys while holding the event, so callers can loop over the copy while other
        /// threads add or delete sessions.
        /// </summary>
        public List<string> GetKeyList()
        {

            autoEvent.WaitOne();
            List<string> keyList = new List<string>();
            foreach (KeyValuePair<string, BeatMediaData> iter in mediaDataDic)
            {


                keyList.Add(iter.Key.ToString());
            }



            autoEvent.Set();


            return keyList;

        }



        /// <summary>
        /// A duplicate key returns the existing session instead of throwing, so two calls with the
        /// same mkey yield the same object.
        /// </summary>
        public BeatMediaData AddMedia(String mkey)
        {
            

            BeatMediaData media = null;



            autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {

                media = new BeatMediaData();

                media.mkey = mkey;
                mediaDataDic.Add(mkey, media);






            }
            else
            {
                media = mediaDataDic[mkey];
            }

            autoEvent.Set();


            return media;


        }

        /// <summary>
        /// A missing key is a no-op.
        /// </summary>
        public void DeleteMedia(String mkey)
        {
            autoEvent.WaitOne();

            if (mediaDataDic.ContainsKey(mkey))
            {
                mediaDataDic.Remove(mkey);
            }

            autoEvent.Set();




        }

        public Boolean IsMedia(String mkey)
        {
            Boolean rst = false;

            autoEvent.WaitOne();

            if (mediaDataDic.ContainsKey(mkey))
            {
                rst = true;
            }
            autoEvent.Set();





            return rst;
        }



        public int GetCount()
        {

            autoEvent.WaitOne();
            int cnt = mediaDataDic.Count();
            autoEvent.Set();

            return cnt;
        }

        /// <summary>
        /// Reads without the event and returns the live object, so later writes through it are not
        /// guarded by the event.
        /// </summary>
        public BeatMediaData GetData(String mkey)
        {

            if (!mediaDataDic.ContainsKey(mkey))
            {

                return null;
            }


          
            return mediaDataDic[mkey];

        }




        /// <summary>
        /// Returns the session's live MediaInfo without taking the event, or null for an unknown
        /// key.
        /// </summary>
        public BeatMediaData.MediaInfo GetMediaInfo(string mkey)
        {

            if (!mediaDataDic.ContainsKey(mkey))
            {

                return null;
            }

            return mediaDataDic[mkey].mediaInfo;

        }


        /// <summary>
        /// Returns the session's live play-time counters without taking the event, or null for an
        /// unknown key.
        /// </summary>
        public BeatMediaData.MediaPlayTimeInfo GetMediaPlayTimeInfo(string mkey)
        {

            if (!mediaDataDic.ContainsKey(mkey))
            {

                return null;
            }

            return mediaDataDic[mkey].mediaPlayTimeInfo;

        }

        /// <summary>
        /// rst is never set to true here, so the method returns false whether or not the session
        /// was updated. The ref collection is only read.
        /// </summary>
        public bool SetMediaInfo_NVC(string mkey, string beaturl, ref NameValueCollection paramsCol)
        {
            bool rst = false;

            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }


            // Any exception, for example Split on a null beaturl, is swallowed here, so the event
            // below is still set.
            try
            {

                //요청정보를 가져와서 애 세팅 해준다,




                //lms domain도 세팅해준다.
                string[] domainRes = beaturl.Split('?');


                String domainPro = domainRes[0];

                domainPro = domainPro.Replace("beatplayer://", "");

                mediaDataDic[mkey].mediaInfo.lmsDomain = domainPro;
                mediaDataDic[mkey].mediaInfo.beaturi = beaturl;




                    // NameValueCollection returns null for absent keys, so any parameter missing
                    // from the request leaves its field null.
                    mediaDataDic[mkey].mediaInfo.siteId = paramsCol["s"];
                    mediaDataDic[mkey].mediaInfo.userId = paramsCol["u"];
                    mediaDataDic[mkey].mediaInfo.courseId = paramsCol["c"];
                    mediaDataDic[mkey].mediaInfo.saleId = paramsCol["sid"];
                    mediaDataDic[mkey].mediaInfo.payId = paramsCol["p"];
                    mediaDataDic[mkey].mediaInfo.lectureId = paramsCol["l"];
                    mediaDataDic[mkey].mediaInfo.target = paramsCol["t"];
                    mediaDataDic[mkey].mediaInfo.extraId = paramsCol["e"];

                mediaDataDic[mkey].mediaInfo.last_media_time = paramsCol["last_media_time"];



            }
            catch (Exception)
            {

            }


            this.autoEvent.Set();

            return rst;
        }



        /// <summary>
        /// Returns false both for an unknown key and after storing siteId.
        /// </summary>
        public bool SetMediaInfo_siteId(string mkey, string siteId)
        {
            bool rst = false;

            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }


            mediaDataDic[mkey].mediaInfo.siteId = siteId;

            this.autoEvent.Set();

            return rst;
        }

        /// <summary>
        /// Returns "" for an unknown key; a known key can still yield null if siteId came from a
        /// request without s.
        /// </summary>
        public string GetMediaInfo_siteId(string mkey)
        {
            string rst = "";

            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }


            rst = mediaDataDic[mkey].mediaInfo.siteId;

            this.autoEvent.Set();

            return rst;
        }



        public void SetMediaInfo_BeatProtocolCheck(string mkey, bool bCheck)
        {


            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return;
            }


            mediaDataDic[mkey].mediaInfo.bBeatProtocolCheck = bCheck;



            this.autoEvent.Set();

            return;
        }

        public bool GetMediaInfo_BeatProtocolCheck(string mkey)
        {
            bool rst = false;

            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }


            rst = mediaDataDic[mkey].mediaInfo.bBeatProtocolCheck;



            this.autoEvent.Set();

            return rst;
        }

        /// <summary>
        /// An unknown key yields empty, which the play commands treat as not started.
        /// </summary>
        public BeatRequestType.playlog_type GetMediaInfo_GetBeatPlayLogAction(string mkey)
        {
            BeatRequestType.playlog_type rst = BeatRequestType.playlog_type.empty;

            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }


            rst = mediaDataDic[mkey].mediaInfo.ePlayLogAction;



            this.autoEvent.Set();

            return rst;
        }



        /// <summary>
        /// Stores the stop flag for the session; an unknown key is ignored.
        /// </summary>
        public void SetMediaInfo_StopPlay(string mkey, bool bStopPlay)
        {


            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return;
            }


            mediaDataDic[mkey].mediaInfo.bStopPlay = bStopPlay;



            this.autoEvent.Set();

            return;
        }

        public bool GetMediaInfo_StopPlay(string mkey)
        {
            bool rst = false;

            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }


            rst = mediaDataDic[mkey].mediaInfo.bStopPlay;



            this.autoEvent.Set();

            return rst;
        }








        /// <summary>
        /// Json.NET deserializes while the event is held, and the finally sets the event even when
        /// the text is malformed. The exception still reaches the caller, and the old siteInfo
        /// stays.
        /// </summary>
        public void SetSiteInfo_Json(string mkey, string jsonText)
        {

            this.autoEvent.WaitOne();
            try
            {
                if (mediaDataDic.ContainsKey(mkey))
                {
                    mediaDataDic[mkey].siteInfo = JsonConvert.DeserializeObject<BeatMediaData.SiteInfo>(jsonText);
                }
            }
            finally
            {
                this.autoEvent.Set();
            }


        }




        /// <summary>
        /// Same pattern as SetSiteInfo_Json, replacing optInfo as a whole.
        /// </summary>
        public void SetBoolOptData_Json(string mkey, string jsonText)
        {

            this.autoEvent.WaitOne();
            try
            {
                if (mediaDataDic.ContainsKey(mkey))
                {
                    mediaDataDic[mkey].optInfo = JsonConvert.DeserializeObject<BeatMediaData.OptInfo>(jsonText);
                }
            }
            finally
            {
                this.autoEvent.Set();
            }


        }



        /// <summary>
        /// Same pattern, replacing playInfo, which GetPlayInfo later reads.
        /// </summary>
        public void SetPlayerInfo_Json(string mkey, string jsonText)
        {

            this.autoEvent.WaitOne();
            try
            {
                if (mediaDataDic.ContainsKey(mkey))
                {
                    mediaDataDic[mkey].playInfo = JsonConvert.DeserializeObject<BeatMediaData.PlayInfo>(jsonText);
                }
            }
            finally
            {
                this.autoEvent.Set();
            }


        }


       


       


        /// <summary>
        /// Same pattern, replacing courseInfo.
        /// </summary>
        public void SetCourseInfo_Json(string mkey, string jsonText)
        {

            this.autoEvent.WaitOne();
            try
            {
                if (mediaDataDic.ContainsKey(mkey))
                {
                    mediaDataDic[mkey].courseInfo = JsonConvert.DeserializeObject<BeatMediaData.CourseInfo>(jsonText);
                }
            }
            finally
            {
                this.autoEvent.Set();
            }
        }




        /// <summary>
        /// Same pattern, but it expects a JSON array and replaces the whole lecture list.
        /// </summary>
        public void SetLectureInfo_Json(string mkey, string jsonText)
        {

            this.autoEvent.WaitOne();
            try
            {
                if (mediaDataDic.ContainsKey(mkey))
                {
                    mediaDataDic[mkey].lectureInfo = JsonConvert.DeserializeObject<List<BeatMediaData.LectureInfo>>(jsonText);
                }
            }
            finally
            {
                this.autoEvent.Set();
            }


        }



        /// <summary>
        /// Stores the log in slot (int)ePlaylog, for example start goes to 1. empty casts to 4,
        /// which is past the four slots, so the array write throws; the finally still sets the
        /// event before the exception leaves.
        /// </summary>
        public void SetPlayLog_Json(string mkey, BeatRequestType.playlog_type ePlaylog, string jsonText)
        {

            this.autoEvent.WaitOne();
            try
            {
                if (mediaDataDic.ContainsKey(mkey))
                {
                    mediaDataDic[mkey].playLog[(int)ePlaylog] = JsonConvert.DeserializeObject<BeatMediaData.PlayLog>(jsonText);
                }
            }
            finally
            {
                this.autoEvent.Set();
            }
        }




        /// <summary>
        /// Returns "" for an unknown key, and null if the site JSON lacked managerUrl.
        /// </summary>
        public String GetSiteInfo_managerUrl(string mkey)
        {
            string rst = "";


            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }

            rst = mediaDataDic[mkey].siteInfo.managerUrl;


            this.autoEvent.Set();

            return rst;

        }






      




        /// <summary>
        /// Returns "" for an unknown key. For a known key it returns what the last opt JSON gave,
        /// which stays "" if that JSON had no courseUrl. The lectureUrl, bookMarkUrl and playLogUrl
        /// getters below follow the same rule.
        /// </summary>
        public String GetOptInfo_courseUrl(string mkey)
        {
            string rst = "";


            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }

            rst = mediaDataDic[mkey].optInfo.courseUrl;


            this.autoEvent.Set();

            return rst;

        }



        public String GetOptInfo_lectureUrl(string mkey)
        {
            string rst = "";


            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }

            rst = mediaDataDic[mkey].optInfo.lectureUrl;


            this.autoEvent.Set();

            return rst;

        }



        public String GetOptInfo_bookMarkUrl(string mkey)
        {
            string rst = "";


            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }

            rst = mediaDataDic[mkey].optInfo.bookMarkUrl;


            this.autoEvent.Set();

            return rst;

        }




        public String GetOptInfo_playLogUrl(string mkey)
        {
            string rst = "";


            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }

            rst = mediaDataDic[mkey].optInfo.playLogUrl;


            this.autoEvent.Set();

            return rst;

        }




        /// <summary>
        /// Returns url_data whether or not the key exists, so the result does not show whether the
        /// value was stored.
        /// </summary>
        public String SetOptInfo_playLogUrl(string mkey, string url_data)
        {


            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return (url_data);
            }



            mediaDataDic[mkey].optInfo.playLogUrl = url_data;


            this.autoEvent.Set();

            return url_data;

        }








        /// <summary>
        /// Returns true only when the key exists. finalMediaTime and movieLastTime are left as they
        /// were.
        /// </summary>
        public bool SetMediaPlayTimeInfo_Play(string mkey,
            int lastMediaTime, int playedMediaTime, int playedTime)
        {


            bool rst = false;
            this.autoEvent.WaitOne();
            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }


            mediaDataDic[mkey].mediaPlayTimeInfo.lastMediaTime = lastMediaTime;
            mediaDataDic[mkey].mediaPlayTimeInfo.playedMediaTime = playedMediaTime;
            mediaDataDic[mkey].mediaPlayTimeInfo.playedTime = playedTime;

            this.autoEvent.Set();

            rst = true;

            return rst;


        }



        /// <summary>
        /// Appends and never replaces, so repeated calls build a growing log. Returns true when the
        /// line was stored.
        /// </summary>
        public bool SetMediaInfo_playLog(string mkey, string jsonLog)
        {


            bool rst = false;
            this.autoEvent.WaitOne();
            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }


            mediaDataDic[mkey].mediaInfo.playLog.Add(jsonLog);


            this.autoEvent.Set();

            rst = true;

            return rst;


        }









        /// <summary>
        /// Leaves both ref arguments untouched and returns false for an unknown key. Otherwise it
        /// copies the two playInfo values and returns true.
        /// </summary>
        public bool GetPlayInfo(string mkey, ref string appDownloadUrl, ref string appVersion)
        {

            bool rst = false;

            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }

            appDownloadUrl = mediaDataDic[mkey].playInfo.appDownloadUrl;
            appVersion = mediaDataDic[mkey].playInfo.appVersion;

            this.autoEvent.Set();

            rst = true;

            return rst;


        }
        /// <summary>
        /// Returns 0 for an unknown key; otherwise it returns the stored finalMediaTime, which
        /// SetMediaPlayTimeInfo_Play does not change.
        /// </summary>
        public int GetMediaPlayTimeInfo_finalMediaTime(string mkey)
        {


            int rst = 0;

            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }

            rst = mediaDataDic[mkey].mediaPlayTimeInfo.finalMediaTime;

            this.autoEvent.Set();



            return rst;


        }


        /// <summary>
        /// Reads reportUrl from siteInfo, not from optInfo, despite the OptInfo prefix.
        /// </summary>
        public String GetOptInfo_captureLog(string mkey)
        {
            string rst = "";


            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }

            rst = mediaDataDic[mkey].siteInfo.reportUrl;


            this.autoEvent.Set();

            return rst;

        }


        /// <summary>
        /// Also reads from siteInfo.
        /// </summary>
        public String GetOptInfo_reportList(string mkey)
        {
            string rst = "";


            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }

            rst = mediaDataDic[mkey].siteInfo.reportList;


            this.autoEvent.Set();

            return rst;

        }


        /// <summary>
        /// Reads from mediaPlayTimeInfo, and returns 0 for an unknown key.
        /// </summary>
        public int GetOptInfo_movieLastTime(string mkey)
        {
            int rst = 0;


            this.autoEvent.WaitOne();

            if (!mediaDataDic.ContainsKey(mkey))
            {
                this.autoEvent.Set();

                return rst;
            }

            rst = mediaDataDic[mkey].mediaPlayTimeInfo.movieLastTime;


            this.autoEvent.Set();

            return rst;

        }



    }
}
