using System;
using System.Collections.Generic;
using System.Reflection;

using Newtonsoft.Json.Linq;

using winEVVORIOEx.LIB;

namespace winEVVORIOEx.IXTEZO.BEAT_PROTOCOL
{
    class BeatTempSession
    {
        public static BeatTempSession BeatTempSessionObj = null;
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

        public OpenFileData fileData = new OpenFileData();
        public BeatPlaySession playSession = new BeatPlaySession();

        public DeviceInfo deviceInfo = new DeviceInfo();
        public AppData appData = new AppData();
        public URLData urlData = new URLData();
        public CommonData commonData = new CommonData();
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

        public void LoadDeviceInfo()
        {
            deviceInfo.osType = SytemDeviceInfo.OSType();
            deviceInfo.osVersion = SytemDeviceInfo.OsVersion();
            deviceInfo.deviceId = SytemDeviceInfo.DeviceId();
            deviceInfo.deviceDesc = SytemDeviceInfo.DeviceDesc();
        }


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


        public class DeviceInfo
        {
            public string osType = "";
            public string osVersion = "";
            public string deviceId = "";
            public string deviceDesc = "";
        }
        public class AppData
        {
            public string appVersion;
        }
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
            public void beatprootocol_playLogData_parameters(ref JObject parmsJosn)
            {
                type = parmsJosn["type"].ToString();
                siteId = parmsJosn["siteId"].ToString();
                lectureName = parmsJosn["lectureName"].ToString();
                movieLastTime = parmsJosn["movieLastTime"].ToString();
                subtitleUrl = parmsJosn["subtitleUrl"].ToString();
                updateTime = parmsJosn["updateTime"].ToString();
                streamUrl = parmsJosn["streamUrl"].ToString();
                retCode = parmsJosn["retCode"].ToString();
                resultCode = parmsJosn["resultCode"].ToString();
                errorMsg = parmsJosn["errorMsg"].ToString();

                course_type = parmsJosn["course_type"].ToString();
                sale_multiplenum = parmsJosn["sale_multiplenum"].ToString();
                sale_multiple = parmsJosn["sale_multiple"].ToString();

                optPlayflag = parmsJosn["optPlayflag"].ToString();
                optMultiple = parmsJosn["optMultiple"].ToString();
                optMultiplenumber = parmsJosn["optMultiplenumber"].ToString();

                study_time = parmsJosn["study_time"].ToString();
                movie_time = parmsJosn["movie_time"].ToString();
                movie_total_sec = parmsJosn["movie_total_sec"].ToString();

            }
        }

        public class LectureInfoData
        {
            public string type;

            public void beatprootocol_lectureInfo_parameters(ref JObject parmsJosn)
            {
                type = parmsJosn["type"].ToString();
            }
        }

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


            public void beatprootocol_courseInfo_parameters(ref JObject parmsJosn)
            {
                type = parmsJosn["type"].ToString();
                siteId = parmsJosn["siteId"].ToString();
                payId = parmsJosn["payId"].ToString();
                saleId = parmsJosn["saleId"].ToString();
                courseId = parmsJosn["courseId"].ToString();
                courseName = parmsJosn["courseName"].ToString();
                suspended = parmsJosn["suspended"].ToString();
                extraId = parmsJosn["extraId"].ToString();
                endDate = parmsJosn["endDate"].ToString();
                time = parmsJosn["time"].ToString();
                lectureNumber = parmsJosn["lectureNumber"].ToString();
                retCode = parmsJosn["retCode"].ToString();
                resultCode = parmsJosn["resultCode"].ToString();
                errorMsg = parmsJosn["errorMsg"].ToString();
            }

        }
        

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

            public void beatprootocol_boolopt_parameters(ref JObject parmsJosn)
            {
                time = parmsJosn["time"].ToString();
                siteDesc = parmsJosn["siteDesc"].ToString();
                playFlag = parmsJosn["playFlag"].ToString();
                multipleNum = parmsJosn["multipleNum"].ToString();
                deviceCount = parmsJosn["deviceCount"].ToString();
                siteId = parmsJosn["siteId"].ToString();
                siteName = parmsJosn["siteName"].ToString();
                deviceCheck = parmsJosn["deviceCheck"].ToString();
                lectureTimeView = parmsJosn["lectureTimeView"].ToString();
                studyPercentView = parmsJosn["studyPercentView"].ToString();
                useResume = parmsJosn["useResume"].ToString();
                useMultiplier = parmsJosn["useMultiplier"].ToString();
                replayType = parmsJosn["replayType"].ToString();
                siteIcon = parmsJosn["siteIcon"].ToString();
                siteSplash = parmsJosn["siteSplash"].ToString();
                loginUrl = parmsJosn["loginUrl"].ToString();
                courseUrl = parmsJosn["courseUrl"].ToString();
                lectureUrl = parmsJosn["lectureUrl"].ToString();
                downloadUrl = parmsJosn["downloadUrl"].ToString();
                fileDeleteUrl = parmsJosn["fileDeleteUrl"].ToString();
                playLogUrl = parmsJosn["playLogUrl"].ToString();
                bookMarkUrl = parmsJosn["bookMarkUrl"].ToString();
                secretKey = parmsJosn["secretKey"].ToString();
                webGUITitlebarUrl = parmsJosn["webGUITitlebarUrl"].ToString();
                webGUIPlayUrl = parmsJosn["webGUIPlayUrl"].ToString();
                webGUIPlayControlUrl = parmsJosn["webGUIPlayControlUrl"].ToString();
                webGUIDownUrl = parmsJosn["webGUIDownUrl"].ToString();
                webGUILoginUrl = parmsJosn["webGUILoginUrl"].ToString();
                webGUIMsgUrl = parmsJosn["webGUIMsgUrl"].ToString();
                webGUIYesNoUrl = parmsJosn["webGUIYesNoUrl"].ToString();
                useStreaming = parmsJosn["useStreaming"].ToString();
                useDownload = parmsJosn["useDownload"].ToString();
                downCount = parmsJosn["downCount"].ToString();
                playLogSave = parmsJosn["playLogSave"].ToString();
                overlapType = parmsJosn["overlapType"].ToString();
                mediaDomain = parmsJosn["mediaDomain"].ToString();
                encryptMethod = parmsJosn["encryptMethod"].ToString();
                managerUrl = parmsJosn["managerUrl"].ToString();
                extraId = parmsJosn["extraId"].ToString();
                subtitleType = parmsJosn["subtitleType"].ToString();
                enableOffline = parmsJosn["enableOffline"].ToString();
                resultCode = parmsJosn["resultCode"].ToString();
            }
        }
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
            public void beatprootocol_siteinfo_parameters(ref JObject parmsJosn)
            {
                jsonText = parmsJosn.ToString();
                resultCode = parmsJosn["resultCode"].ToString();
                resultCode = parmsJosn["resultCode"].ToString();
                siteId = parmsJosn["siteId"].ToString();
                mediaDomain = parmsJosn["mediaDomain"].ToString();
                playLogSave = parmsJosn["playLogSave"].ToString();
                playLogUrl = parmsJosn["playLogUrl"].ToString();
                overlapType = parmsJosn["overlapType"].ToString();
                subtitleType = parmsJosn["subtitleType"].ToString();
                subtitleSearchType = parmsJosn["subtitleSearchType"].ToString();
                enableOffline = parmsJosn["enableOffline"].ToString();
                encryptMethod = parmsJosn["encryptMethod"].ToString();
                managerUrl = parmsJosn["managerUrl"].ToString();
                blackList = (List<string>)parmsJosn["blackList"].ToObject(typeof(List<string>));
                siteKey = parmsJosn["siteKey"].ToString();
                lmsDomain = parmsJosn["lmsDomain"].ToString();
                extraId = parmsJosn["extraId"].ToString();
                reportList = parmsJosn["reportList"].ToString();
                reportUrl = parmsJosn["reportUrl"].ToString();
                reportUrlYes = parmsJosn["reportUrlYes"].ToString();
                drmmonitorYes = parmsJosn["drmmonitorYes"].ToString();
                vmallowYes = parmsJosn["vmallowYes"].ToString();
                rdallowYes = parmsJosn["rdallowYes"].ToString();
                rsallowYes = parmsJosn["rsallowYes"].ToString();
                hdmiallowYes = parmsJosn["hdmiallowYes"].ToString();
                color_thema = parmsJosn["color_thema"].ToString();
                color_tabbg = parmsJosn["color_tabbg"].ToString();
                color_background = parmsJosn["color_background"].ToString();
                color_text = parmsJosn["color_text"].ToString();
                color_accent = parmsJosn["color_accent"].ToString();
                color_disable = parmsJosn["color_disable"].ToString();
            }

        }

    }
}
