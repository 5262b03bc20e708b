// Stand-in for HandyControl.Controls.Growl (the HandyControl package is not served by the
// package registry): a small notice window that does not block and does not take the focus.
// Any thread may call it; the window is made on the application's dispatcher.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using HandyControl.Data;

namespace HandyControl.Controls
{
    public static class Growl
    {
        public static void Info(GrowlInfo growlInfo)
        {
            Show(growlInfo, Brushes.SteelBlue);
        }

        public static void Warning(GrowlInfo growlInfo)
        {
            Show(growlInfo, Brushes.DarkOrange);
        }

        private static void Show(GrowlInfo growlInfo, Brush background)
        {
            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                string text = growlInfo.ShowDateTime
                    ? DateTime.Now.ToString("HH:mm:ss") + "  " + growlInfo.Message
                    : growlInfo.Message;
                var window = new System.Windows.Window
                {
                    Content = new TextBlock { Text = text, Foreground = Brushes.White, Margin = new Thickness(12) },
                    Background = background,
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ShowInTaskbar = false,
                    ShowActivated = false,
                    Topmost = true,
                    Left = SystemParameters.WorkArea.Right - 320,
                    Top = SystemParameters.WorkArea.Top + 20
                };
                // A click closes the notice, which is the only way to close one that stays open.
                window.MouseLeftButtonUp += (s, e) => window.Close();
                if (!growlInfo.StaysOpen)
                {
                    var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(growlInfo.WaitTime) };
                    timer.Tick += (s, e) => { timer.Stop(); window.Close(); };
                    timer.Start();
                }
                window.Show();
            }));
        }
    }
}
