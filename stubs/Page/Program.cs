// Stands in for the page in the browser, which Mono's WebBrowser does not load: it starts the
// real window as Program.Main does and, once the window is shown, calls the public Form1 method
// named on its command line with the remaining arguments, as the page's script calls
// window.external.
// Usage: Page.exe <Form1 method> [arguments]
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Page
{
    static class Program
    {
        [STAThread]
        [Obsolete]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            flash.Form1 form = new flash.Form1(new string[0]);
            form.Shown += delegate
            {
                MethodInfo method = typeof(flash.Form1).GetMethod(args[0]);
                object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i + 1], p.ParameterType)).ToArray();
                method.Invoke(form, values);
            };
            Application.Run(form);
        }
    }
}
