/*
 * Sends a channel login request and returns the raw response body. Channel collects channel, game
 * and pid values from Macro, the MAC address and the caller's channel_param. It turns each
 * top-level property into a URL query pair and posts to the login endpoint with an empty body.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ZenneTix
{
    class Login
    {
        internal static string Channel(string channel_param)
        {
            JObject channelParams = new JObject();
            channelParams["channel_code"] = Macro.channel_code;
            channelParams["game_code"] = Macro.game_code;
            channelParams["pid"] = Macro.pid;
            JObject extend = new JObject();
            extend["mac"] = Request.GetMacByNetworkInterface();
            channelParams["extend"] = extend;
            channelParams["channel_param"] = channel_param;
            // paramsText is only logged; the request itself is built from urlParam below.
            string paramsText = channelParams.ToString();
            paramsText = Regex.Replace(paramsText, " ", "");
            paramsText = Regex.Replace(paramsText, @"\\r\\n", "");
            Console.WriteLine(paramsText);
            String urlParam = "";
            Console.WriteLine("-----------------------");
            foreach (JProperty x in channelParams.Children())
            {
                // A nested object is written as compact JSON before escaping, so no line breaks
                // enter the URL. The finished string keeps a trailing '&'.
                urlParam = urlParam+x.Name + "=" + Uri.EscapeDataString(x.Value.Type == JTokenType.Object ? x.Value.ToString(Newtonsoft.Json.Formatting.None) : x.Value.ToString()) + "&";
            }
            if (urlParam.Contains("\r\n")) {
                urlParam = Regex.Replace(urlParam, "\r\n", "");
                urlParam = Regex.Replace(urlParam, " ", "");
            }
            String res = Request.Post("https://login-api.example/dy/channel/login?" + urlParam, "");
            return res;
        }

    }
}
