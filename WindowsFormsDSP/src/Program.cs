using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using WindowsFormsDSP.Communication;

namespace WindowsFormsDSP
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Resource reads CurrentUICulture; the filter names keep their own copy of the language.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(PublicVar.Language);
            FilterName.Language = PublicVar.Language;

            PublicVar.products = new ProductList();
            PublicVar.devices = new CommDevices();

            FormMain main = new FormMain();
            // CommDevices.MessageProcess calls MessageEvent without a check, so it is set before
            // any interface can be started.
            PublicVar.devices.MessageEvent = main.MessageProcess;
            Application.Run(main);
        }
    }
}
