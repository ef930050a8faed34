/*
 * Holds process-wide settings and state shared by the login, launch and telemetry code; the fields
 * are static and mutable, so a value such as WinId set by the form is what later calls send.
 */
using System;
using System.Net.Sockets;

namespace ZenneTix
{
    class Macro
    {

        internal static string channel_code = "jiuhou";
        internal static int gid;
        internal static string pid = "YOUR_PID";
        internal static string game_code = "ZLWS";
        internal static string exe = "Launcher.exe";
        internal static String UserToken = "";
        internal static string uid = "";
        internal static string bootid = "";
        internal static string token = "";
        internal static string MsgType = "1";
        internal static string WinId;
        internal static Newtonsoft.Json.Linq.JObject Arguments = new Newtonsoft.Json.Linq.JObject();
    }
}
