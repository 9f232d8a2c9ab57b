using System;
using System.Net.Security;

namespace winEVVORIOEx.LIB
{
    class GeneralUtility
    {
        public static string GetUriToDomin(String uri)
        {
            string domin = "";

            domin = uri.Replace("https://", "").Replace("http://", "");
            domin = domin.Replace("www.", "");

            string[] links = domin.Split('/');
            if (links.Length > 0)
            {
                domin = links[0];
            }

            return domin;
        }

        public static int ConvertToInt32(string value)
        {
            int rtn = 0;
            try
            {
                rtn = Int32.Parse(value);
            }
            catch (Exception)
            {


            }

            return rtn;
        }



    }
}
