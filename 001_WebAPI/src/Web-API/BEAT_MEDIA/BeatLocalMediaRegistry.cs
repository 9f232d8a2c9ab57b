/*
 * Keeps the local media server domain and port, with defaults, and stores them under
 * HKCU\SOFTWARE\BeatPlayer\LocalMedia. Load reads both values when the key exists, and otherwise
 * creates the key seeded with the current field values. Save writes the fields back. Both methods
 * swallow every exception, so a registry failure leaves the fields as they were.
 */
using System;
using Microsoft.Win32;

namespace BeatMediaStreamServer.BEAT_MEDIA
{
    class BeatLocalMediaRegistry
    {
        public string beatLocalMediaDomain = "http://127.0.0.1";
        public string beatLocalMediaPort = "12180";

        public BeatLocalMediaRegistry()
        {
        }

        public void Load()
        {
            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\BeatPlayer\\LocalMedia");
                if (rk != null)
                {
                    // If media_domain or media_port is missing, GetValue yields null and ToString
                    // throws. The catch hides this, so the domain may already be updated while the
                    // port keeps its earlier value.
                    beatLocalMediaDomain = rk.GetValue("media_domain").ToString();
                    beatLocalMediaPort = rk.GetValue("media_port").ToString();
                    rk.Close();
                }
                else
                {
                    RegistryKey softwareKey = Registry.CurrentUser.CreateSubKey("SOFTWARE");
                    RegistryKey beatPlayerKey = softwareKey.CreateSubKey("BeatPlayer");
                    RegistryKey localMediaKey = beatPlayerKey.CreateSubKey("LocalMedia");

                    localMediaKey.SetValue("media_domain", beatLocalMediaDomain);
                    localMediaKey.SetValue("media_port", beatLocalMediaPort);
                    localMediaKey.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public void Save()
        {
            try
            {
                // CreateSubKey opens each level if it already exists, so this either creates the
                // key or overwrites its values in place.
                RegistryKey softwareKey = Registry.CurrentUser.CreateSubKey("SOFTWARE");
                RegistryKey beatPlayerKey = softwareKey.CreateSubKey("BeatPlayer");
                RegistryKey localMediaKey = beatPlayerKey.CreateSubKey("LocalMedia");

                if (localMediaKey != null)
                {
                    localMediaKey.SetValue("media_domain", beatLocalMediaDomain);
                    localMediaKey.SetValue("media_port", beatLocalMediaPort);
                    localMediaKey.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public void SetServerDomain(string serverDomain)
        {

        }


        public void SetServerPort(string serverPort)
        {

        }
    }
}
