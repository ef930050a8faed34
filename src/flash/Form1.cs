/*
 * Shows a borderless window hosting a web page that drives login and game launch through script
 * calls. It also has a second mode that closes an earlier instance. Normally the form stores its
 * window handle in flashId.txt beside the executable and injects JavaScript whose functions call
 * LoginGame, WndMinimazed and CloseWindow on this form through window.external. A successful login
 * hides the window and starts the game, which ends this process. With a GameExit argument, the
 * form reads the stored handle back, passes it to sendMsg.exe through CloseWindow, and exits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Threading;
using ZenneTix;

namespace flash
{
    public partial class Form1 : Form
    {
        [Obsolete]
        public Form1(string[] args)
        {
            InitializeComponent();
            this.webBrowser1.ObjectForScripting = this;

            int isGameExit = 0;
            // Any argument containing GameExit, anywhere in the list, selects closing mode; for
            // args {"x", "/GameExit"} the flag is set at i = 1.
            for (int i=0;i< args.Length;i++) {
                if (args[i].Contains("GameExit")) {
                    isGameExit = 1;break;
                }
            }
            if (isGameExit == 0)
            {
                // Reading Handle forces the window handle to exist; its numeric text is what a
                // later GameExit instance passes on.
                Macro.WinId = this.Handle.ToString();
                CreateFile();
                Dssp.Send(1);
            }
            else {
                // Brief pause, then the last line of flashId.txt becomes Macro.WinId, which
                // CloseWindow(1) sends.
                Thread.Sleep(500);
                ReadFileByFilename("flashId.txt");
                CloseWindow(1);
            }
        }
        private void CreateFile()
        {
            //文件的名字 
            string fileName = "flashId.txt";
            string savePath = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            CreateDirectoryByCustorm(savePath);
            //创建文本文件
            StreamWriter sw = new StreamWriter(System.IO.Path.Combine(savePath, fileName), false);
            sw.WriteLine(Macro.WinId);
            //保存并关闭文件 
            sw.Flush();
            sw.Close();
        }
        /// <summary>
        /// 根据文件名读取文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string ReadFileByFilename(string fileName)
        {
            String Line  = "";
            string savePath = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            StreamReader sr = new StreamReader(Path.Combine(savePath, fileName));
            // Each line overwrites WinId, so the last line wins; an empty file leaves WinId
            // unchanged.
            while ((Line = sr.ReadLine()) != null)
            {
                Macro.WinId = Line;
            }
            sr.Close();
            return Macro.WinId;
        }
        private static void CreateDirectoryByCustorm(string srcDir)
        {
            if (!Directory.Exists(srcDir))
            {
                Directory.CreateDirectory(srcDir);
            }
        }

        private void LoadJsPart()
        {
            // The braces are doubled because the text passes through string.Format, which turns {{
            // and }} into single braces; with no arguments it only unescapes them.
            string js = @"function APPSDK(data){{window.external&&window.external.LoginGame(data.channel_param);}};function wndMini(){{window.external&&window.external.WndMinimazed();}};function wndClose(){{window.external&&window.external.CloseWindow(0);}}";
            string authCall = string.Format(js);
            // execScript runs the code in the page's global scope, so the page can call the
            // defined functions.
            this.webBrowser1.Document.InvokeScript("execScript", new Object[] { authCall, "javascript" });
            return;
        }
        [Obsolete]
        private void GoLogin(string arguments)
        {
            String res = ZenneTix.Login.Channel(arguments);
            // The body must be JSON with a status field; Parse throws on anything else, and only
            // "200" counts as success.
            JObject jsonObject = JObject.Parse(res);
            if (jsonObject["status"].ToString() == "200")
            {
                Dssp.Send(18);
                // The window is hidden before the launch; Launch.Game then exits this process on
                // every path that Run handles.
                this.WndMinimazed();
                ZenneTix.Launch.Game(jsonObject);
            }
            else {
                Dssp.Send(17);
                MessageBox.Show("验证用户信息失败，请返回游戏大厅，重试");
                Thread.Sleep(200);
                Environment.Exit(0);
            }
        }

        [Obsolete]
        private void webBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Fires after each navigation, so every loaded page gets the script injected again.
            Dssp.Send(13);
            this.LoadJsPart();
        }
        [Obsolete]
        public String AppLogin(String ChannelParams) {
            GoLogin(ChannelParams);
            return "";
        }
        [Obsolete]
        public String LoginGame(String ChannelParams)
        {
            GoLogin(ChannelParams);
            return "";
        }

        [Obsolete]
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            CloseWindow(0);
        }

        /// <summary>
        /// The document is null before the first page loads, so injection here only happens on
        /// later navigations.
        /// </summary>
        private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (this.webBrowser1.Document != null)
            {
                LoadJsPart();
            }
        }
        [Obsolete]
        public String CloseWindow(int IsGameExit)
        {
            // 0 means the user closed the window (code 14); any other value means GameExit mode
            // (code 19).
            if (IsGameExit == 0)
            {
                Dssp.Send(14);
            }
            else {
                Dssp.Send(19);
            }
            // For MsgType 1 and handle 656 this gives "1 656 " followed by the current Unix
            // seconds.
            string context = Macro.MsgType + " " + Macro.WinId + " " + ZenneTix.Request.GetTimestamp().ToString();
            ZenneTix.Launch.SendMsg(context);
            Thread.Sleep(200);
            System.Environment.Exit(0);
            return "";
        }
        /// <summary>
        /// IsDragging is static and so shared by every Form1; StartPoint holds the grab position in
        /// pictureBox coordinates.
        /// </summary>
        private static bool IsDragging = false;
        private Point StartPoint = new Point(0, 0);
        private Point OffsetPoint = new Point(0, 0);

        public void WndMinimazed() {
            this.WindowState = FormWindowState.Minimized;
            this.ShowInTaskbar = false;
            // SetVisibleCore(false) hides the form completely, beyond minimizing it and removing
            // its taskbar entry.
            this.SetVisibleCore(false);
        }
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;

            IsDragging = true;
            StartPoint.X = e.X;
            StartPoint.Y = e.Y;
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsDragging)
            {
                // For a grab at (10,5) and a cursor now at (30,5) the offset is (20,0); the
                // picture box sits at the client origin of a borderless form, so mapping it to
                // screen moves the form 20 px right.
                OffsetPoint.X = e.X - StartPoint.X;
                OffsetPoint.Y = e.Y - StartPoint.Y;
                this.Location = this.PointToScreen(OffsetPoint);
            }
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            IsDragging = false;
        }

        public void MiniWindow() {
            this.WindowState = FormWindowState.Minimized;
        }
    }
}
