/*
 * Small HTTP and host helpers used by the login and telemetry code. Post and Get are synchronous
 * HttpWebRequest calls that read the whole body as UTF-8. Neither catches errors, so a
 * WebException from a failing status or a timeout reaches the caller.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;
using System.Net.NetworkInformation;

namespace ZenneTix
{
    class Request
    {
        public static string GetMacByNetworkInterface()
        {
            try
            {
                NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface ni in interfaces)
                {
                    // Returns on the first interface listed, whatever its kind or state, as
                    // dash-separated hex such as AA-BB-CC-DD-EE-FF; an empty address gives an
                    // empty string.
                    return BitConverter.ToString(ni.GetPhysicalAddress().GetAddressBytes());
                }
            }
            catch (Exception)
            {
            }

            // Reached when no interface exists or enumeration throws; this value uses colons,
            // unlike the dash format above.
            return "00:00:00:00:00:00";
        }
        public static long GetTimestamp()
        {
            // The local time converted to UTC, minus the Unix epoch, truncated to whole seconds;
            // 90.9 s after the epoch gives 90.
            TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1);
            return (long)ts.TotalSeconds;
        }
        internal static string Post(string url, string postData)
        {
            string retString = "";
            HttpWebRequest httpWbRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            httpWbRequest.Method = "POST";
            // The 8-second limit applies to getting the request stream and the response; Get sets
            // none and keeps the default of 100 seconds.
            httpWbRequest.Timeout = 8000;
            httpWbRequest.ContentType = "application/json";

            byte[] data = Encoding.UTF8.GetBytes(postData);
            // ContentLength is the UTF-8 byte count, not the character count, so multibyte text is
            // sized correctly.
            httpWbRequest.ContentLength = data.Length;

            using (Stream stream = httpWbRequest.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
                stream.Close();
            }
            HttpWebResponse httpWbResponse = (HttpWebResponse)httpWbRequest.GetResponse();

            using (Stream stream = httpWbResponse.GetResponseStream())
            {
                using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8))
                {
                    retString = streamReader.ReadToEnd();
                }
            }
            return retString;
        }
        internal static string Get(string url)
        {
            String retString = "";
            HttpWebRequest httpWbRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            httpWbRequest.Method = "GET";
            httpWbRequest.Referer = "https://www.gamehall.example/";
            HttpWebResponse httpWbResponse = (HttpWebResponse)httpWbRequest.GetResponse();
            
            using (Stream stream = httpWbResponse.GetResponseStream())
            {
                using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8))
                {
                    retString = streamReader.ReadToEnd();
                }
            }
            return retString;
        }

    }
}
