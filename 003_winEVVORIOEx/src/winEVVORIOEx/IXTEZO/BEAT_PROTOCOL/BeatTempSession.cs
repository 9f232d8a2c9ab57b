/*
 * Keeps one process-wide session object that groups the data gathered while the player runs:
 * launch ids, device and app details, and the parsed server replies for site info, options,
 * course, lecture and play logs. Load fills the app version from the executing assembly and then
 * the device fields. The other groups start empty and are filled by their own parse methods. Each
 * parse method copies named keys out of a JObject or a query-string collection into public string
 * fields, so later code reads plain strings instead of walking JSON.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Newtonsoft.Json.Linq;

using winEVVORIOEx.LIB;

namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL
{
    class BeatTempSession
    {
        /// <summary>
        /// Public backing field. Resetting it to null makes the next hBeatTempSession access build
        /// a new session with every group emptied.
        /// </summary>
        public static BeatTempSession BeatTempSessionObj = null;
        /// <summary>
        /// Creates the shared session on the first access and returns that same instance
        /// afterwards.
        /// </summary>
        public static BeatTempSession hBeatTempSession
        {
            get
            {
                if (BeatTempSessionObj == null)
                {
                    BeatTempSessionObj = new BeatTempSession();
                }
                return BeatTempSessionObj;
            }
        }

        /// <summary>
        /// Ids read from a query-string collection by beatprootocol_beaturl.
        /// </summary>
        public OpenFileData fileData = new OpenFileData();
        public BeatPlaySession playSession = new BeatPlaySession();

        /// <summary>
        /// Filled by LoadDeviceInfo. Until then each field is an empty string.
        /// </summary>
        public DeviceInfo deviceInfo = new DeviceInfo();
        public AppData appData = new AppData();
        public URLData urlData = new URLData();
        public CommonData commonData = new CommonData();
        /// <summary>
        /// These reply groups stay at their defaults (mostly null fields) until their parse method
        /// is called with a server reply.
        /// </summary>
        public SiteinfoData siteinfoData = new SiteinfoData();
        public BoolOptData boolOptData = new BoolOptData();
        public CourseInfoData courseInfoData = new CourseInfoData();
        public LectureInfoData lectureInfoData = new LectureInfoData();
        public PlayLogData playLogData = new PlayLogData();
        

        public void Load()
        {
            appData.appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            LoadDeviceInfo();
        }

        /// <summary>
        /// Copies the four device values from SytemDeviceInfo. It can be called on its own to
        /// refresh them without touching appData.
        /// </summary>
        public void LoadDeviceInfo()
        {
            deviceInfo.osType = SytemDeviceInfo.OSType();
            deviceInfo.osVersion = SytemDeviceInfo.OsVersion();
            deviceInfo.deviceId = SytemDeviceInfo.DeviceId();
            deviceInfo.deviceDesc = SytemDeviceInfo.DeviceDesc();
        }


        /// <summary>
        /// Holds values for the item being opened. beatprootocol_beaturl fills only the eight id
        /// fields; this class sets none of the others, so they stay null until assigned.
        /// </summary>
        public class OpenFileData
        {
            public string porc_type;
            public string state;
            public string beatstate;

            int errorcode = 0;
            int lifetime = 0;
            int readsynctime = 0;

            public string token;
            public string optcode;
            public string downloadrootFolder;
            public string beaturl;

            public string siteId;
            public string userId;
            public string udid;
            public string courseId;
            public string lectureId;
            public string saleId;
            public string payId;
            public string extraId;
            public string studyId;
            public string target;

            public string playinfo;
            public string playurl;

            public string lectureName;
            public string subs;
            public string pass;
            public string replayType;
            public string mediaid;
            public string guiurl;
            public string dllurl;
            public string licensekey;
            public string monitoropt;
            public string autologin;

            public string marktime;


            /// <summary>
            /// Maps short query keys to ids. For example, s=10&amp;u=abc&amp;c=7 gives siteId "10",
            /// userId "abc" and courseId "7". Absent keys come back null from NameValueCollection,
            /// and a key given twice yields its values joined by a comma.
            /// </summary>
            public void beatprootocol_beaturl(ref System.Collections.Specialized.NameValueCollection paramsCol)
            {
                siteId = paramsCol["s"];
                userId = paramsCol["u"];
                courseId = paramsCol["c"];
                saleId = paramsCol["sid"];
                payId = paramsCol["p"];
                lectureId = paramsCol["l"];
                target = paramsCol["t"];
                extraId = paramsCol["e"];
            }



        }
        public class BeatPlaySession
        {
        }


        /// <summary>
        /// Fields start as empty strings rather than null, so they read as "" before LoadDeviceInfo
        /// runs.
        /// </summary>
        public class DeviceInfo
        {
            public string osType = "";
            public string osVersion = "";
            public string deviceId = "";
            public string deviceDesc = "";
        }
        /// <summary>
        /// appVersion is set by BeatTempSession.Load.
        /// </summary>
        public class AppData
        {
            public string appVersion;
        }
        /// <summary>
        /// Endpoint URLs. No method in this class assigns them.
        /// </summary>
        public class URLData
        {
            public string managerUrl;
            public string playLogUrl;
            public string loginUrl;
            public string lectureUrl;
            public string courseUrl;
            public string downloadUrl;
            public string fileDeleteUrl;
            public string bookMarkUrl;
            public string reportUrl;
        }




        /// <summary>
        /// Domain values. Only lmsDomain is derived here, from the beaturl text.
        /// </summary>
        public class CommonData
        {
            public string lmsDomain;
            public string mediaDomain;
            public string appDownloadUrl;

            public void beatprootocol_beaturl(string beaturl)
            {
                lmsDomain = beaturl.Split('?')[0];
                lmsDomain = lmsDomain.Replace("beatplayer://", "");
            }

        }
        /// <summary>
        /// Play-log reply fields, all kept as text.
        /// </summary>
        public class PlayLogData
        {
            public string type;
            public string siteId;
            public string lectureName;
            public string movieLastTime;
            public string subtitleUrl;
            public string updateTime;
            public string streamUrl;
            public string retCode;
            public string resultCode;
            public string errorMsg;

            public string course_type;
            public string sale_multiplenum;
            public string sale_multiple;

            public string optPlayflag;
            public string optMultiple;
            public string optMultiplenumber;

            public string study_time;
            public string movie_time;
            public string movie_total_sec;
            /// <summary>
            /// Reads nineteen keys in a fixed order. Every key must be present: a missing key gives
            /// a null token and ToString on it throws. The fields before that key are then already
            /// overwritten, while the later ones keep their older values. Numbers and booleans
            /// become their .NET text, so 5 gives "5" and true gives "True".
            /// </summary>
            public void beatprootocol_playLogData_parameters(ref JObject paramsJson)
            {
                type = paramsJson["type"].ToString();
                siteId = paramsJson["siteId"].ToString();
                lectureName = paramsJson["lectureName"].ToString();
                movieLastTime = paramsJson["movieLastTime"].ToString();
                subtitleUrl = paramsJson["subtitleUrl"].ToString();
                updateTime = paramsJson["updateTime"].ToString();
                streamUrl = paramsJson["streamUrl"].ToString();
                retCode = paramsJson["retCode"].ToString();
                resultCode = paramsJson["resultCode"].ToString();
                errorMsg = paramsJson["errorMsg"].ToString();

                course_type = paramsJson["course_type"].ToString();
                sale_multiplenum = paramsJson["sale_multiplenum"].ToString();
                sale_multiple = paramsJson["sale_multiple"].ToString();

                optPlayflag = paramsJson["optPlayflag"].ToString();
                optMultiple = paramsJson["optMultiple"].ToString();
                optMultiplenumber = paramsJson["optMultiplenumber"].ToString();

                study_time = paramsJson["study_time"].ToString();
                movie_time = paramsJson["movie_time"].ToString();
                movie_total_sec = paramsJson["movie_total_sec"].ToString();

            }
        }

        /// <summary>
        /// Only the type key is taken from a lecture-info reply; other keys are ignored.
        /// </summary>
        public class LectureInfoData
        {
            public string type;

            /// <summary>
            /// Throws if the reply lacks "type", the same required-key rule the other parse methods
            /// follow.
            /// </summary>
            public void beatprootocol_lectureInfo_parameters(ref JObject paramsJson)
            {
                type = paramsJson["type"].ToString();
            }
        }

        /// <summary>
        /// Course reply fields kept as text. A nested object or array under one of these keys would
        /// come through as its JSON text, not as structured data.
        /// </summary>
        public class CourseInfoData
        {
            public string type;
            public string siteId;
            public string payId;
            public string saleId;
            public string courseId;
            public string courseName;
            public string suspended;
            public string extraId;
            public string endDate;
            public string time;
            public string lectureNumber;
            public string retCode;
            public string resultCode;
            public string errorMsg;


            /// <summary>
            /// All fourteen keys are required. A missing one throws partway through, leaving the
            /// earlier fields already replaced.
            /// </summary>
            public void beatprootocol_courseInfo_parameters(ref JObject paramsJson)
            {
                type = paramsJson["type"].ToString();
                siteId = paramsJson["siteId"].ToString();
                payId = paramsJson["payId"].ToString();
                saleId = paramsJson["saleId"].ToString();
                courseId = paramsJson["courseId"].ToString();
                courseName = paramsJson["courseName"].ToString();
                suspended = paramsJson["suspended"].ToString();
                extraId = paramsJson["extraId"].ToString();
                endDate = paramsJson["endDate"].ToString();
                time = paramsJson["time"].ToString();
                lectureNumber = paramsJson["lectureNumber"].ToString();
                retCode = paramsJson["retCode"].ToString();
                resultCode = paramsJson["resultCode"].ToString();
                errorMsg = paramsJson["errorMsg"].ToString();
            }

        }
        

        /// <summary>
        /// Option reply holding 42 strings: per-site flags, endpoint URLs, web GUI URLs and
        /// secretKey. Flags such as useStreaming hold whatever text the server sent, so callers
        /// compare the text themselves.
        /// </summary>
        public class BoolOptData
        {
            public string time;
            public string siteDesc;
            public string playFlag;
            public string multipleNum;
            public string deviceCount;
            public string siteId;
            public string siteName;
            public string deviceCheck;
            public string lectureTimeView;
            public string studyPercentView;
            public string useResume;
            public string useMultiplier;
            public string replayType;
            public string siteIcon;
            public string siteSplash;
            public string loginUrl;
            public string courseUrl;
            public string lectureUrl;
            public string downloadUrl;
            public string fileDeleteUrl;
            public string playLogUrl;
            public string bookMarkUrl;
            public string secretKey;
            public string webGUITitlebarUrl;
            public string webGUIPlayUrl;
            public string webGUIPlayControlUrl;
            public string webGUIDownUrl;
            public string webGUILoginUrl;
            public string webGUIMsgUrl;
            public string webGUIYesNoUrl;
            public string useStreaming;
            public string useDownload;
            public string downCount;
            public string playLogSave;
            public string overlapType;
            public string mediaDomain;
            public string encryptMethod;
            public string managerUrl;
            public string extraId;
            public string subtitleType;
            public string enableOffline;
            public string resultCode;

            /// <summary>
            /// All 42 keys are required, in the same way as the other parse methods; a missing key
            /// throws at that line.
            /// </summary>
            public void beatprootocol_boolopt_parameters(ref JObject paramsJson)
            {
                time = paramsJson["time"].ToString();
                siteDesc = paramsJson["siteDesc"].ToString();
                playFlag = paramsJson["playFlag"].ToString();
                multipleNum = paramsJson["multipleNum"].ToString();
                deviceCount = paramsJson["deviceCount"].ToString();
                siteId = paramsJson["siteId"].ToString();
                siteName = paramsJson["siteName"].ToString();
                deviceCheck = paramsJson["deviceCheck"].ToString();
                lectureTimeView = paramsJson["lectureTimeView"].ToString();
                studyPercentView = paramsJson["studyPercentView"].ToString();
                useResume = paramsJson["useResume"].ToString();
                useMultiplier = paramsJson["useMultiplier"].ToString();
                replayType = paramsJson["replayType"].ToString();
                siteIcon = paramsJson["siteIcon"].ToString();
                siteSplash = paramsJson["siteSplash"].ToString();
                loginUrl = paramsJson["loginUrl"].ToString();
                courseUrl = paramsJson["courseUrl"].ToString();
                lectureUrl = paramsJson["lectureUrl"].ToString();
                downloadUrl = paramsJson["downloadUrl"].ToString();
                fileDeleteUrl = paramsJson["fileDeleteUrl"].ToString();
                playLogUrl = paramsJson["playLogUrl"].ToString();
                bookMarkUrl = paramsJson["bookMarkUrl"].ToString();
                secretKey = paramsJson["secretKey"].ToString();
                webGUITitlebarUrl = paramsJson["webGUITitlebarUrl"].ToString();
                webGUIPlayUrl = paramsJson["webGUIPlayUrl"].ToString();
                webGUIPlayControlUrl = paramsJson["webGUIPlayControlUrl"].ToString();
                webGUIDownUrl = paramsJson["webGUIDownUrl"].ToString();
                webGUILoginUrl = paramsJson["webGUILoginUrl"].ToString();
                webGUIMsgUrl = paramsJson["webGUIMsgUrl"].ToString();
                webGUIYesNoUrl = paramsJson["webGUIYesNoUrl"].ToString();
                useStreaming = paramsJson["useStreaming"].ToString();
                useDownload = paramsJson["useDownload"].ToString();
                downCount = paramsJson["downCount"].ToString();
                playLogSave = paramsJson["playLogSave"].ToString();
                overlapType = paramsJson["overlapType"].ToString();
                mediaDomain = paramsJson["mediaDomain"].ToString();
                encryptMethod = paramsJson["encryptMethod"].ToString();
                managerUrl = paramsJson["managerUrl"].ToString();
                extraId = paramsJson["extraId"].ToString();
                subtitleType = paramsJson["subtitleType"].ToString();
                enableOffline = paramsJson["enableOffline"].ToString();
                resultCode = paramsJson["resultCode"].ToString();
            }
        }
        /// <summary>
        /// siteKey, lmsDomain and extraId start as empty strings, so they read as "" before a
        /// site-info reply is parsed. The other fields are null until then.
        /// </summary>
        public class SiteinfoData
        {
            public string jsonText;                 //json string
            public string resultCode;
            public string siteId;
            public string siteKey = "";
            public string mediaDomain;
            public string lmsDomain = "";
            public string playLogSave;
            public string playLogUrl;
            public string overlapType;
            public string subtitleType;
            public string subtitleSearchType;
            public string enableOffline;
            public string encryptMethod;
            public string managerUrl;
            /// <summary>
            /// Filled from the JSON array under "blackList".
            /// </summary>
            public List<string> blackList;
            public string sBlackList;
            
            public string extraId = "";
            public string reportList;
            public string reportUrl;
            public string reportUrlYes;

            public string drmmonitorYes;
            public string vmallowYes;
            public string rdallowYes;
            public string rsallowYes;
            public string hdmiallowYes;
            public string color_thema;
            public string color_tabbg;
            public string color_background;
            public string color_text;
            public string color_accent;
            public string color_disable;
            /// <summary>
            /// The whole reply is saved to jsonText first, so the raw reply is kept even if a later
            /// key is missing and throws.
            /// </summary>
            public void beatprootocol_siteinfo_parameters(ref JObject paramsJson)
            {
                // ToString re-serializes the JObject with indentation, so jsonText need not match
                // the received text byte for byte.
                jsonText = paramsJson.ToString();
                resultCode = paramsJson["resultCode"].ToString();
                resultCode = paramsJson["resultCode"].ToString();
                siteId = paramsJson["siteId"].ToString();
                mediaDomain = paramsJson["mediaDomain"].ToString();
                playLogSave = paramsJson["playLogSave"].ToString();
                playLogUrl = paramsJson["playLogUrl"].ToString();
                overlapType = paramsJson["overlapType"].ToString();
                subtitleType = paramsJson["subtitleType"].ToString();
                subtitleSearchType = paramsJson["subtitleSearchType"].ToString();
                enableOffline = paramsJson["enableOffline"].ToString();
                encryptMethod = paramsJson["encryptMethod"].ToString();
                managerUrl = paramsJson["managerUrl"].ToString();
                // ToObject turns the JSON array into a List<string>: ["a","b"] gives two entries
                // and an empty array gives an empty list. A missing key throws, as it does for the
                // other fields.
                blackList = (List<string>)paramsJson["blackList"].ToObject(typeof(List<string>));
                siteKey = paramsJson["siteKey"].ToString();
                lmsDomain = paramsJson["lmsDomain"].ToString();
                extraId = paramsJson["extraId"].ToString();
                reportList = paramsJson["reportList"].ToString();
                reportUrl = paramsJson["reportUrl"].ToString();
                reportUrlYes = paramsJson["reportUrlYes"].ToString();
                drmmonitorYes = paramsJson["drmmonitorYes"].ToString();
                vmallowYes = paramsJson["vmallowYes"].ToString();
                rdallowYes = paramsJson["rdallowYes"].ToString();
                rsallowYes = paramsJson["rsallowYes"].ToString();
                hdmiallowYes = paramsJson["hdmiallowYes"].ToString();
                color_thema = paramsJson["color_thema"].ToString();
                color_tabbg = paramsJson["color_tabbg"].ToString();
                color_background = paramsJson["color_background"].ToString();
                color_text = paramsJson["color_text"].ToString();
                color_accent = paramsJson["color_accent"].ToString();
                color_disable = paramsJson["color_disable"].ToString();
            }

        }

    }
}
