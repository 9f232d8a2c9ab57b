/*
 * Holds everything known about one media session: launch request parameters, server options, site
 * settings, course and lecture lists, app update data, play logs and play-time counters.
 * BeatMediaDataList creates these objects, keys them by mkey, and replaces whole nested parts by
 * deserializing server JSON. Because of that, the nested classes' field names must match the JSON
 * keys. Fields with no initializer stay null until such JSON supplies them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL.BEAT_REQUEST;
using System.Web;
namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL
{
    class BeatMediaData
    {
        /// <summary>
        /// BeatMediaDataList.AddMedia sets this to the same key it uses in its dictionary, so the
        /// object can name its own entry.
        /// </summary>
        public string mkey = "";
        public BeatMediaData()
        {

        }

        public void Load()
        {



        }

        /// <summary>
        /// SetMediaInfo_NVC fills this from the launch request: lmsDomain and beaturi come from the
        /// URL, and the id fields come from query parameters such as s, u, c, sid, p, l, t and e.
        /// </summary>
        public class MediaInfo
        {           
            public bool bStopPlay = false;  //2015-11-20 오잉인경우 중지하는 플래그

            /// <summary>
            /// Set and read only through SetMediaInfo_BeatProtocolCheck and
            /// GetMediaInfo_BeatProtocolCheck, under the list's lock.
            /// </summary>
            public bool bBeatProtocolCheck = false;

            public String beaturi = "";
            public String beaturi_dn = "";      //download processor.

            public String lmsDomain = "";
            public String mediaDomain = "";

            public String studyId = "";
            public String siteId = "";
            public String userId = "";

            public String courseId = "";
            public String lectureId = "";

            public String saleId = "";
            public String payId = "";

            public String target = "";
            public String extraId = "";
            
            /// <summary>
            /// Taken as text from the last_media_time parameter; it becomes null when the launch
            /// request lacks that parameter.
            /// </summary>
            public String last_media_time = "";
            public String playerInfo = "mws";

            /// <summary>
            /// SetMediaInfo_playLog appends to this list, for example the --T:S,R:..,L:.. lines
            /// built by the play-start and play-pause commands.
            /// </summary>
            public List<String> playLog = new List<string>();

            /// <summary>
            /// Starts at empty; the play-start and play-pause commands only record times when this
            /// is start or update.
            /// </summary>
            public BeatRequestType.playlog_type ePlayLogAction = BeatRequestType.playlog_type.empty;
        }

        /// <summary>
        /// SetBoolOptData_Json replaces this whole object. Every member is a string, so numbers and
        /// flags arrive as text. URL fields left out of the JSON keep their "" default, and the
        /// other fields stay null.
        /// </summary>
        public class OptInfo
        {
            public String time;
            public String siteDesc;
            public String playFlag;
            public String multipleNum;
            public String deviceCount;
            public String siteId;
            public String siteName;
            public String deviceCheck;
            public String lectureTimeView;
            public String studyPercentView;
            public String useResume;
            public String useMultiplier;
            public String replayType;
            public String siteIcon;
            public String siteSplash;
            public String secretKey;
            public String webGUITitlebarUrl;

            public String webGUIPlayUrl;
            public String webGUIPlayControlUrl;
            public String webGUIDownUrl;
            public String webGUILoginUrl;
            public String webGUIMsgUrl;
            public String webGUIYesNoUrl;
            public String useStreaming;
            public String useDownload;
            public String downCount;
            public String playLogSave;
            public String overlapType;
            public String mediaDomain;
            public String encryptMethod;
            public String managerUrl;
            public String subtitleType;
            public String enableOffline;
            public String loginUrl = "";
            public String courseUrl = "";
            public String lectureUrl = "";
            public String downloadUrl = "";
            public String fileDeleteUrl = "";
            /// <summary>
            /// SetOptInfo_playLogUrl can overwrite this after the opt JSON has been loaded.
            /// </summary>
            public String playLogUrl = "";
            public String bookMarkUrl = "";

        }

        public MediaInfo mediaInfo = new MediaInfo();
        public OptInfo optInfo = new OptInfo();

        /// <summary>
        /// SetSiteInfo_Json replaces this whole object. The list reads managerUrl, reportUrl and
        /// reportList from it.
        /// </summary>
        public SiteInfo siteInfo = new SiteInfo();
        public CourseInfo courseInfo = new CourseInfo();
        /// <summary>
        /// SetLectureInfo_Json swaps in a new list, so that JSON must be an array of lecture
        /// objects.
        /// </summary>
        public List<LectureInfo> lectureInfo = new List<LectureInfo>();
        public PlayInfo playInfo = new PlayInfo();
        /// <summary>
        /// Indexed by playlog_type cast to int, for example update gives slot 2 and finish gives
        /// slot 3. The four slots cover prepare through finish and stay null until SetPlayLog_Json
        /// fills them.
        /// </summary>
        public PlayLog[] playLog = new PlayLog[4];
        public MediaPlayTimeInfo mediaPlayTimeInfo = new MediaPlayTimeInfo();

        public class SiteInfo
        {
            public String siteKey = "";
            public String mediaDomain;
            public String playLogSave;
            public String playLogUrl;

            public String overlapType;
            public String subtitleType;

            public String subtitleSearchType;

            public List<string> blackList;

            public String reportList;
            public String reportUrl;
            public String reportUrlYes;
            public String enableOffline;
            public String encryptMethod;

            public String managerUrl;



            public String drmmonitorYes;
            public String vmallowYes;
            public String rdallowYes;
            public String rsallowYes;
            public String hdmiallowYes;

            //색상 정보 추가
            public String color_thema;
            public String color_tabbg;
            public String color_background;
            public String color_text;
            public String color_accent;
            public String color_disable;



        }

        public class CourseInfo
        {
            public String courseName = "";
            public String suspended = "";
            public String endDate = "";
            public String time = "";
            public String lectureNumber = "";

        }

        public class LectureInfo
        {
            public String lectureName = "";
            public String lectureTime = "";
            public String playTimeLeft = "";
            public String studyPercent = "";
            public String resumeMark = "";
            public String streamUrl = "";
            public String downloadUrl = "";
            public String subtitleUrl = "";
            public String downloaded = "";

            public String time = "";
            public String isSample = "";
            public String loginRequired = "";
            public String fileOrder = "";
            public String showUi = "";
            public String sampleUrl = "";

            public String enableOffline = "";


        }

        public class PlayInfo
        {
            public String appDownloadUrl = "";
            public String appVersion = "";
        }

        public class PlayLog
        {
            public String lectureName = "";
            public String movieLastTime = "";

            public String subtitleUrl = "";
            public String updateTime = "";
            public String streamUrl = "";


            public String course_type = "";
            public String sale_multiplenum = "";
            public String sale_multiple = "";
            public String optPlayflag = "";
            public String optMultiple = "";
            public String optMultiplenumber = "";

            public String study_time = "";
            public String movie_time = "";

            public String movie_total_sec = "";
        }


        /// <summary>
        /// SetMediaPlayTimeInfo_Play writes lastMediaTime, playedMediaTime and playedTime together.
        /// The play commands pass the same truncated played time for the last two.
        /// </summary>
        public class MediaPlayTimeInfo
        {
            public int finalMediaTime = 0;      //2015-11-26 최종 시간. 나중에 중간에 본 것 합산하기 위함.
            public int lastMediaTime = 0;      //2015-11-26 소스에서 되돌림 통해 검사하기 위한 시간.
            public int playedMediaTime = 0;      //2015-11-20 현재 재생하는 재생의 최종 위치값.
            public int playedTime = 0;           //2015-11-20 총 시청시간.            

            /// <summary>
            /// GetOptInfo_movieLastTime reads this field; it returns 0 until something assigns it.
            /// </summary>
            public int movieLastTime = 0;

            public string playLog = "";

            public int study_time = 0;
            public int movie_time = 0;
            public int updateTime = 0;
            public int movie_total_sec = 0;
        }






    }
}
