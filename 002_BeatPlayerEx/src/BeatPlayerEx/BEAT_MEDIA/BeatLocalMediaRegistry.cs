/*
 * Stores the local media server domain and port under HKCU\SOFTWARE\BeatPlayer\LocalMedia. Load
 * reads both values when the key exists. Otherwise it creates the key and writes the field
 * defaults. Save writes the fields back only when the key already exists.
 */
using System;



namespace BeatPlayerEx.BEAT_MEDIA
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
                Microsoft.Win32.RegistryKey fReg;
                fReg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\BeatPlayer\LocalMedia");

                if (fReg != null)
                {
                    // A missing value makes ToString throw on null, and the catch absorbs it. If
                    // the domain is missing, both fields keep their defaults. If only the port is
                    // missing, the domain has already been read.
                    beatLocalMediaDomain = fReg.GetValue("media_domain").ToString();
                    beatLocalMediaPort = fReg.GetValue("media_port").ToString();
                    fReg.Close();
                }
                else
                {
                    // CreateSubKey opens a level that already exists, so the path is built one
                    // level at a time and the result is a writable key.
                    fReg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE").CreateSubKey("BeatPlayer").CreateSubKey("LocalMedia");
                    fReg.SetValue("media_domain", this.beatLocalMediaDomain);
                    fReg.SetValue("media_port", this.beatLocalMediaPort);
                    fReg.Close();
                }
            }
            catch (Exception)
            { }
        }

        public void Save()
        {
            try
            {
                // The key is opened writable. Unlike Load, Save does not create a missing key, so
                // it does nothing until Load has run once.
                Microsoft.Win32.RegistryKey fReg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\BeatPlayer\LocalMedia", true);

                if (fReg != null)
                {
                    fReg.SetValue("media_domain", this.beatLocalMediaDomain);
                    fReg.SetValue("media_port", this.beatLocalMediaPort);
                    fReg.Close();
                }
            }
            catch (Exception)
            { }
        }

        public void SetServerDomain(string serverDomain)
        {

        }

        public void SetServerPort(string serverPort)
        {

        }
    }
}
