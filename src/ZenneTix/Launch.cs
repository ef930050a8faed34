/*
 * Starts the game executable with arguments taken from the login response, or starts the helper
 * that carries the close message, and ends the current process in both cases. Game flattens the
 * JSON array in data.app_paramas into one space-separated argument string and passes it to Run.
 * Run and SendMsg find their executables relative to the running program's own folder, poll the
 * child for up to five intervals, and then call Environment.Exit(0) whether or not the child is
 * still running. Only a Win32Exception or FileNotFoundException from starting is caught, and that
 * path exits as well.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;


namespace ZenneTix
{
    class Launch
    {
        [Obsolete]
        internal static void Game(JObject res)
        {
            // Strips JSON array syntax. For ["-a","-b=1"]: remove brackets and all whitespace,
            // drop the leading quote, turn each "," into a space and drop the trailing quote,
            // giving -a -b=1. Whitespace inside an item is removed too.
            String appParams = Regex.Replace(res["data"]["app_paramas"].ToString(), @"\[", "");
            appParams = Regex.Replace(appParams, @"\s+", "");
            appParams = Regex.Replace(appParams, @"]", "");
            appParams = Regex.Replace(appParams, @"^\""", "");
            appParams = Regex.Replace(appParams, @"\s+", "");
            // The pattern matches one or more quotes, a comma, then one or more quotes, which is
            // the boundary between two items.
            appParams = Regex.Replace(appParams, "\"+,\"+", " ");
            appParams = Regex.Replace(appParams, "\"$", "");
            Run(appParams);
        }
        [Obsolete]
        private static void Run(string arguments)
        {
            try
            {
                // Combining with an empty part leaves the folder unchanged; the game is looked for
                // in its "game" subfolder under the name in Macro.exe.
                string savePath = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "");
                string gameFilePath = Path.Combine(savePath, "game");
                using (Process proc = Process.Start(Path.Combine(gameFilePath, Macro.exe), arguments))
                {
                    // Waits at most about five seconds and stops early if the child exits; either
                    // way the same steps follow.
                    for (int i = 0; i < 5; i++)
                    {
                        if (proc.HasExited == false)
                        {
                            proc.Refresh();
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Reports code 15 and pauses half a second before exiting; disposing the
                    // Process object does not stop the started game.
                    Dssp.Send(15);
                    Thread.Sleep(500);
                    Environment.Exit(0);
                }
            }
            catch (Exception e)
                when (e is System.ComponentModel.Win32Exception || e is System.IO.FileNotFoundException)
            {
                Console.WriteLine("The following exception was raised: ");
                Console.WriteLine(e.Message);
                // Code 16 marks a failed start; the user sees a retry message before this process
                // exits.
                Dssp.Send(16);
                Thread.Sleep(500);
                System.Windows.Forms.MessageBox.Show("游戏启动失败，请重试");
                Environment.Exit(0);
            }


        }
        /// <summary>
        /// Runs sendMsg.exe from this program's folder, waits up to about one second (five 200 ms
        /// steps), then exits; CloseWindow passes "MsgType WinId timestamp".
        /// </summary>
        public static void SendMsg(string arguments)
        {
            try
            {
                string savePath = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "");
                string sendPath = Path.Combine(savePath, "sendMsg.exe");
                using (Process proc = Process.Start(sendPath, arguments))
                {
                    for (int i = 0; i < 5; i++)
                    {
                        if (proc.HasExited == false)
                        {
                            proc.Refresh();
                            System.Threading.Thread.Sleep(200);
                        }
                        else
                        {
                            break;
                        }
                    }
                    Environment.Exit(0);
                }
            }
            catch (Exception e)
                when (e is System.ComponentModel.Win32Exception || e is System.IO.FileNotFoundException)
            {
                Console.WriteLine("The following exception was raised: ");
                Console.WriteLine(e.Message);
                Thread.Sleep(500);
                Environment.Exit(0);
            }


        }
    }
}
