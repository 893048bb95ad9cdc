/*
 * Shows the result of sending a command in a window sized and placed over the main window. On
 * success the background turns transparent and a one-second timer closes the window. On failure a
 * dim background stays until the user cancels, closes or resends. Each close path also clears
 * MainWindow.mainWin.sendCommandWindow; the timer path clears it only if it still points to this
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;
using IP_Dispatch.src;

namespace IP_Dispatch
{
    /// <summary>
    /// StatusWindow.xaml interactive logic
    /// </summary>
    public partial class StatusWindow : Window
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the handler
        /// goes through the Dispatcher before closing the window.
        /// </summary>
        private Timer _timer = new System.Timers.Timer(1000);

        public StatusWindow()
        {
            InitializeComponent();
            this.Width = MainWindow.MainWindowWidth;
            this.Height = MainWindow.MainWindowHeight;
            this.Top = MainWindow.MainWindowTop;
            this.Left = MainWindow.MainWindowLeft;
        }

        // 自动关闭窗口
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer auto-resets by default, so it is stopped first to close the window once
            // rather than every second.
            _timer.Stop();
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    this.Close();
                    // Clears the reference only if no other status window has replaced this one in
                    // the meantime.
                    if (MainWindow.mainWin.sendCommandWindow == this)
                    {
                        MainWindow.mainWin.sendCommandWindow = null;
                    }
                }));
        }

        // 设置背景
        public void SelectGridVisible(bool isSuccess)
        {
            if(isSuccess)     //操作成功计时1s,关闭窗口
            {
                // Alpha 0 makes the background fully transparent.
                this.Background = new SolidColorBrush(Color.FromArgb(00, 0, 0, 0));
             
                _timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);
                _timer.Start();
            }
            else
            {
                // Alpha 89 of 255 gives a near-black overlay about 35% opaque.
                this.Background = new SolidColorBrush(Color.FromArgb(89, 1, 1, 1));
            }
        }


        // 点击取消标记退出窗口
        private void cancelLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
            MainWindow.mainWin.sendCommandWindow = null;
        }

        // 重新发送
        private void ReSendLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 如果用户断开连接提示后会进行点击操作
            try
            {
                // An empty channel collection counts as disconnected. The result panel then shows
                // the failure grid with the disconnection text instead of resending.
                if (MainWindow._channelCollection.Count == 0)
                {
                    LabelOperation.Content = UtilTools.DISCONNECTION;
                    TextBlockReSend.Visibility = Visibility.Hidden;
                    GridStatusQuery.Visibility = Visibility.Hidden;
                    GridResult.Visibility = Visibility.Visible;
                    successGrid.Visibility = Visibility.Hidden;
                    failGrid.Visibility = Visibility.Visible;
                   
                    SelectGridVisible(false);
                    return;
                }

                // Switches back to the querying panel before the main window resends, so the old
                // result is hidden meanwhile.
                GridStatusQuery.Visibility = Visibility.Visible;
                GridResult.Visibility = Visibility.Hidden;
                MainWindow.mainWin.ResendMessage();
            }
            catch(Exception)
            {
            }
        }

        private void CloseWindowImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
            MainWindow.mainWin.sendCommandWindow = null;
        }
    }
}
