using System;
using System.Net.Security;

namespace winEVVORIOEx.LIB
{
    class GeneralUtility
    {
        public static string GetUriToDomain(String uri)
        {
            string domain = "";

            domain = uri.Replace("https://", "").Replace("http://", "");
            domain = domain.Replace("www.", "");

            string[] links = domain.Split('/');
            if (links.Length > 0)
            {
                domain = links[0];
            }

            return domain;
        }

        public static int ConvertToInt32(string value)
        {
            int rtn = 0;
            try
            {
                // Null, non-numeric and out-of-range text all throw inside Parse and come back as
                // 0.
                rtn = Int32.Parse(value);
            }
            catch (Exception)
            {


            }

            return rtn;
        }



    }
}
