/*
 * Builds telemetry event records and posts them to an analytics endpoint. Send and UcLoginInfo
 * each fill a JObject with host details (MAC, host name, client IP, timestamp) and values read
 * from Macro. They then hand it to DoSend, which wraps it in the envelope the endpoint takes.
 * ClientIpAddress supplies the client_ip field and prefers an address reported by a remote service
 * over local ones. Every call does blocking network work on the caller's thread, and a
 * WebException from the post is only written to the console.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Net;

namespace ZenneTix
{
    class Dssp
    {
        [Obsolete]
        static string ClientIpAddress()
        {
            String strIpAddr = "";
            String strIpAddr2 = "";

            //方法1： Dns类
            IPAddress[] arrIPAddresses = Dns.GetHostByName(Dns.GetHostName()).AddressList;
            // With two or more local addresses the first two are kept; with only one, the second
            // slot holds a placeholder message instead of an address.
            if (arrIPAddresses.Length > 1)
            {
                strIpAddr = arrIPAddresses[0].ToString();//此方法得到的IP含ipv6的 
                strIpAddr2 = arrIPAddresses[1].ToString();//此方法得到的IP含ipv6的 
            }
            else
            {
                strIpAddr = arrIPAddresses[0].ToString();
                strIpAddr2 = "没有可用的连接";
            }

            // re stays empty when the remote lookup throws a WebException, which turns the local
            // addresses into the fallback.
            string re = "";
            try
            {
                re = Request.Get("https://service.gamehall.example/api/host");
            }
            catch (WebException)
            {
            }
            // Order of preference: the remote service's answer, then the first local address, then
            // the second slot.
            if (re != "")
            {
                return re;
            }
            else if (strIpAddr.Length > 0)
            {
                return strIpAddr;
            }
            else
            {
                return strIpAddr2;
            }
        }
        /// <summary>
        /// Reports a client event of kind action_type; shown callers pass 1 at startup, 15 or 16
        /// after a game start succeeds or fails, and 13, 14, 17, 18 or 19 from the form.
        /// </summary>
        [Obsolete]
        internal static void Send(int action_type)
        {
            JObject info = new JObject();
            // Pointer size decides the suffix: 4 bytes means a 32-bit process, so os becomes e.g.
            // "Win32NT-32"; otherwise "Win32NT-64".
            int is64 = 64;
            if (IntPtr.Size == 4)
                is64 = 32;
            info["gid"] = Macro.gid;
            info["mac"] = Request.GetMacByNetworkInterface();
            info["pcname"] = Dns.GetHostName();
            info["bootid"] = Macro.bootid;
            info["os_type"] = 7;
            info["os"] = Environment.OSVersion.Platform.ToString() + "-" + is64.ToString();
            info["os_ver"] = Environment.OSVersion.Version?.ToString() ?? "";
            info["ua"] = "";
            // ClientIpAddress makes a blocking HTTP request on each call, so every event waits for
            // that round trip before its own post.
            info["client_ip"] = ClientIpAddress();
            info["pid"] = Macro.pid;
            info["qtd"] = "";
            info["business"] = "solretec";
            info["business_type"] = "";
            info["gamecode"] = Macro.game_code;
            info["action_mode"] = "1";
            info["action_type"] = action_type;
            info["action_source"] = "2";
            info["client_ver"] = "1.0.4";
            JObject remarkJson = new JObject();
            remarkJson["channel_code"] = Macro.channel_code;
            info["remark_ext"] = remarkJson;
            info["send_time"] = Request.GetTimestamp();
            ZenneTix.Dssp.DoSend("solretec_initiator_event", info);
        }
        /// <summary>
        /// 用户登陆成功通知
        /// </summary>
        /// <param name="uid"></param>
        [Obsolete]
        internal static void UcLoginInfo(String uid){
            // Login-success record for uid: shares most fields with Send, adds device and account
            // attributes, and goes to a different queue name.
            JObject data = new JObject();
            data["gid"] = Macro.gid;
            data["mac"] = Request.GetMacByNetworkInterface();
            data["pcname"] = Dns.GetHostName();
            data["bootid"] = Macro.bootid;
            data["os_type"] = 7;
            data["os_ver"] = Environment.OSVersion.Version?.ToString() ?? "";
            data["dev_id"] = "";
            data["dev_uuid"] = "";
            data["dev_type"] = 3;
            data["ua"] = "";
            data["client_ip"] = ClientIpAddress();
            data["uid"] = uid;
            data["pid"] = Macro.pid;
            data["qtd"] = "";
            data["business"] = "solretec";
            data["business_type"] = Macro.game_code;
            data["attr"] = "game";
            data["attr_value"] = Macro.game_code;
            data["attr_ext"] = "";
            data["action_type"] = 1;
            data["uid_type"] = 7;
            data["login_type"] = 1;
            data["show_url"] = "";
            data["refer_url"] = "";
            data["source_page"] = "solretec_pcbox";
            data["company_code"] = "";
            data["app_code"] = Macro.game_code;
            data["sdk_ver"] = "";
            data["send_time"] = Request.GetTimestamp();
            data["idfa"] = "";
            data["imei"] = "";
            data["oaid"] = "";
            data["nua"] = "";
            JObject remarkJson = new JObject();
            remarkJson["channel_code"] = Macro.channel_code;
            data["remark_ext"] = remarkJson;
            ZenneTix.Dssp.DoSend("uc_login_info", data);
        }
        /// <summary>
        /// Wraps one record as {type:"object", para:[{mq, data:[info]}]}, so the queue name mq
        /// travels beside a one-element data array.
        /// </summary>
        internal static void DoSend(String mq, JObject info)
        {
            string url = "http://dssp.analytics.example?opt=put&type=json";
            JObject postJson = new JObject();
            postJson["type"] = "object";
            JObject paraJson = new JObject();
            paraJson["mq"] = mq;
            JArray para = new JArray();
            para.Add(paraJson);
            postJson["para"] = para;
            JArray data = new JArray();
            data.Add(info);
            // para received paraJson while it had no parent, so it holds that same instance and
            // the data array set here still shows up in postJson.
            paraJson["data"] = data;
            
            try
            {
                // postJson.ToString() gives indented JSON; Post sends it as UTF-8 with an 8-second
                // timeout, and the reply is only printed.
                String resStr = Request.Post(url, postJson.ToString());
                Console.WriteLine(resStr);
            }
            catch (WebException e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
