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
                    beatLocalMediaDomain = rk.GetValue("media_domain").ToString();
                    beatLocalMediaPort = rk.GetValue("media_port").ToString();
                    rk.Close();
                }
                else
                {
                    RegistryKey sk1 = Registry.CurrentUser.CreateSubKey("SOFTWARE");
                    RegistryKey bpsk1 = sk1.CreateSubKey("BeatPlayer");
                    RegistryKey bpsk2 = bpsk1.CreateSubKey("LocalMedia");

                    bpsk2.SetValue("media_domain", beatLocalMediaDomain);
                    bpsk2.SetValue("media_port", beatLocalMediaPort);
                    bpsk2.Close();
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
                RegistryKey sk1 = Registry.CurrentUser.CreateSubKey("SOFTWARE");
                RegistryKey bpsk1 = sk1.CreateSubKey("BeatPlayer");
                RegistryKey bpsk2 = bpsk1.CreateSubKey("LocalMedia");

                if (bpsk2 != null)
                {
                    bpsk2.SetValue("media_domain", beatLocalMediaDomain);
                    bpsk2.SetValue("media_port", beatLocalMediaPort);
                    bpsk2.Close();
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
