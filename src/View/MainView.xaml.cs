/*
 * Code-behind for a borderless main window. The constructor creates the main view model, applies
 * the default language and binds the view model as DataContext. The handlers let the user drag the
 * window and minimize it, switch between maximized and normal, and close it. Closing first tries
 * to close every open serial port, logs any exception from that, and closes the window either way.
 */
using HandyControl.Controls;
using MessageBox = HandyControl.Controls.MessageBox;
using GarteRio.Common;
using GarteRio.Model;
using GarteRio.ViewModel;
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarteRio.View
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView
    {
        public MainView()
        {
            InitializeComponent();

            // Keeps the window from growing taller than the primary screen.
            this.MaxHeight = SystemParameters.PrimaryScreenHeight;
            MainViewModel mainViewModel = new MainViewModel();

            //设置默认语言
            LanguageManager.Instance.SetDefaultLang();

            //绑定主界面数据内容
            this.DataContext = mainViewModel;
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held, so it is called only in that
            // state.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void btn_MinClick(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btn_MaxClick(object sender, RoutedEventArgs e)
        {
            // Any state other than Normal, including Minimized, goes back to Normal.
            if (this.WindowState == WindowState.Normal)
                this.WindowState = WindowState.Maximized;
            else
                this.WindowState = WindowState.Normal;

        }
        private void btn_CloseClick(object sender, RoutedEventArgs e)
        {

            try
            {
                //关闭程序之前，关闭所有已经打开的串口
                SerialPortManager.Instance.CloseAllSerialPorts();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error($"关闭程序时发生异常，异常内容为：{ex}");
            }
            finally 
            {
                // Runs in finally so the window still closes when closing the ports throws.
                this.Close();
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {

        }


    }
}
