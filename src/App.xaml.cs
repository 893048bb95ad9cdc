/*
 * Enforces a single running instance: startup requests a named mutex, and if another process
 * already owns it, a message is shown and the process exits.
 */
using System;
using System.Threading;
using System.Windows;

namespace IP_Dispatch
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            Startup += new StartupEventHandler(App_Startup);
        }

        private static Mutex mutex;

        private static void App_Startup(object sender, StartupEventArgs e)
        {
            //宣告作業系統的多執行緒 (mutex), 並賦予相關的application名稱
            mutex = new System.Threading.Mutex(true, "IP Dispatch", out bool isRun);
            // isRun is false when the named mutex already had an owner.
            if (isRun == false)
            {
                MessageBox.Show("IP Dispatch is running.");
                Environment.Exit(0);
            }
        }
    }
}
