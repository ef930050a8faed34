/*
 * Starts the WinForms message loop with a Form1 that receives the command-line arguments, which
 * select login or closing mode.
 */
using System;
using System.Windows.Forms;

namespace flash
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        [Obsolete]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1(args));
        }
    }
}
