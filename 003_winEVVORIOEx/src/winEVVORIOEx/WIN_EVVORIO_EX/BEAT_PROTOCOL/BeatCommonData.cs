/*
 * Holds app-wide data for the beat protocol: device details, a setup URL and the app version, all
 * reached through one lazily created instance. Call Load before reading deviceInfo, because its
 * strings stay empty until LoadDeviceInfo fills them from the system and device-id helpers.
 */
using winEVVORIOEx.LIB;

namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_PROTOCOL
{
    class BeatCommonData
    {
        public static BeatCommonData BeatCommonDataObj = null;

        /// <summary>
        /// Builds the shared instance on the first read and returns that same object on later
        /// reads.
        /// </summary>
        public static BeatCommonData hBeatCommonData
        {
            get {

                if (BeatCommonDataObj == null)
                {
                    BeatCommonDataObj = new BeatCommonData();
                }


                return BeatCommonDataObj;
            }

           
        }

        public class DeviceInfo
        {
            public string osType = "";
            public string osVersion = "";
            public string deviceId = "";
            public string deviceDesc = "";
        }
       
        public class UrlInfo
        {
            public string setupMobileUrl = "http://setup.vendor.example/setup_mobile.php";

        }

        public class AppData
        {
            public string appVersion = "1.2.6.2";
          
        }
        
        public DeviceInfo deviceInfo = new DeviceInfo();
        public UrlInfo urlInfo = new UrlInfo();
        public AppData appData = new AppData();      
          
        
        public BeatCommonData()
        {

        }

        public void Load()
        {




            this.LoadDeviceInfo();


        }

        /// <summary>
        /// Overwrites all four deviceInfo strings on each call, so calling it again refreshes them.
        /// </summary>
        public void LoadDeviceInfo()
        {
            deviceInfo.osType = SytemDeviceInfo.OSType();
            deviceInfo.osVersion = SytemDeviceInfo.OsVersion();
            deviceInfo.deviceId = BeatDeviceIdInfo.getDeviceId();
            deviceInfo.deviceDesc = SytemDeviceInfo.DeviceDesc();



        }




    }
}
