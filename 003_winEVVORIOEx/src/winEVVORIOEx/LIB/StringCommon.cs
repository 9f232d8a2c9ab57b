/*
 * Tests a string against a wildcard pattern by turning the pattern into a regular expression,
 * where '*' has meaning only as its first or last character.
 */
using System;
using System.Text.RegularExpressions;

namespace winEVVORIOEx.LIB
{
    class StringCommon
    {

        /// <summary>
        /// A missing leading '*' anchors the pattern with '^', and a missing trailing '*' anchors
        /// it with '$'. For example, "*cap*" becomes "cap" and matches anywhere, while "obs.exe"
        /// becomes "^obs.exe$". All other characters keep their regex meaning, and matching is
        /// case-sensitive.
        /// </summary>
        public static bool ContainCheck(String sValue, String sContain)
        {
            bool bRtn = false;

            // A null or empty value gives false before the pattern is read.
            if (sValue==null || sValue.Length <= 0)
            {
                return bRtn;
            }

            try
            {
                String valueParse = sContain;
                // A null pattern, an empty pattern or a lone "*" throws here or at the end check
                // below, and the catch turns that into false.
                if (valueParse[0] != '*')
                {
                    valueParse = "^" + valueParse.Substring(0);
                }
                else
                {
                    valueParse = valueParse.Substring(1);
                }

                if (valueParse[valueParse.Length - 1] != '*')
                {
                    valueParse = valueParse.Substring(0) + "$";
                }
                else
                {
                    valueParse = valueParse.Substring(0, valueParse.Length - 1);
                }

                // One match is enough; the first match is printed to the console.
                foreach (Match mat in Regex.Matches(sValue, valueParse))
                {

                    Console.WriteLine(mat.Groups[0]);
                    bRtn = true;
                    break;
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception)
            {
            }

            return bRtn;
        }

    }
}
