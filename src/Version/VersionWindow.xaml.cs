/*
 * Shows a window sized and placed over the main window's stored bounds, and it closes itself on
 * any mouse press or when it loses focus.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using IP_Dispatch.src;

namespace IP_Dispatch
{
    /// <summary>
    /// Version.xaml 的交互逻辑
    /// </summary>
    public partial class VersionWindow : Window
    {
        private bool isWindowClosing = false;

        public VersionWindow()
        {
            InitializeComponent();

            Width = MainWindow.MainWindowWidth;
            Height = MainWindow.MainWindowHeight;
            Top = MainWindow.MainWindowTop;
            Left = MainWindow.MainWindowLeft;
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            // Closing the window can raise Deactivated, so the flag set in Window_Closing stops
            // Close from being called again while the window is already closing.
            if (isWindowClosing == true)
            {
                return;
            }

            Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            isWindowClosing = true;
        }
    }
}
