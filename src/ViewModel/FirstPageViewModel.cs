/*
 * Drives the first page. It keeps two prebuilt device views keyed by name and switches
 * CurrentDeviceView between them, raising a change notification. The add command opens the
 * add-device dialog and, on confirm, passes the dialog's serial port parameters to WrapAddDevice.
 * WrapAddDevice creates the device, adds a tab for it, then saves the parameters to file. If any
 * step throws, it removes the entry from the file, logs the message and shows a localized error.
 */
using GarteRio.Common;
using GarteRio.Model;
using GarteRio.View;
using HandyControl.Controls;
using LiveCharts;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Threading;

namespace GarteRio.ViewModel
{
    /// <summary>
    /// 第一页
    /// </summary>
    public class FirstPageViewModel : NotifyBase
    {
        #region 定义
        /// <summary>
        /// 当前设备的视图，取决于当前开启的串口的数量，
        /// 例如选择了5个COM口开启，则当前设备视图所显示的应该是5个区域，用于展示5个COM口的情况
        /// </summary>
        private object _currentView;
        /// <summary>
        /// Each view is created once and reused, so switching back returns the same instance with
        /// its state.
        /// </summary>
        private readonly Dictionary<string, object> _views;
        public object CurrentDeviceView
        {
            get { return _currentView; }
            // The notification uses the property name as a string, so a rename must update it too.
            set { _currentView = value; DoNotify("CurrentDeviceView"); }
        }
        #endregion

        public FirstPageViewModel()
        {
            // 初始化视图
            _views = new Dictionary<string, object>
        {
            { "CardDeviceView", new CardDeviceView() },
            { "TableDeviceView", new TableDeviceView() }
        };

            //添加新设备按钮
            AddNewDeviceCommand = new CommandBase();
            AddNewDeviceCommand.DoExcute = new Action<object>((o) => DoAddNewDevice(o));
            AddNewDeviceCommand.DoCanExcute = new Func<object, bool>((o) => { return true; });

            ChangeDeviceViewCommand = new CommandBase();
            ChangeDeviceViewCommand.DoExcute = new Action<object>((o) => DoChangeDeviceView(o));
            ChangeDeviceViewCommand.DoCanExcute = new Func<object, bool>((o) => { return true; });

            // 初始化为第一个视图
            DoChangeDeviceView("CardDeviceView");
        }

        #region Command
        /// <summary>
        /// Initializers run before the constructor body, so the constructor's assignments replace
        /// these nulls.
        /// </summary>
        public CommandBase AddNewDeviceCommand { get; set; } = null;
        public CommandBase ChangeDeviceViewCommand { get; set; } = null;
        #endregion

        #region Method

        /// <summary>
        /// 点击添加串口按钮，
        /// </summary>
        /// <param name="o"></param>
        private void DoAddNewDevice(object o)
        {
            // ShowDialog blocks until the dialog closes. Only a true result counts as confirmed;
            // false or null means cancelled.
            DialogAddDeviceView dialog = new DialogAddDeviceView();


            //获取弹窗的返回值[这一块要判断用户点击的是确定按钮还是取消按钮]
            if (dialog.ShowDialog() == true)
            {
                //提取弹窗的数据
                DialogAddDeviceViewModel dialogVm = dialog.DataContext as DialogAddDeviceViewModel;
                SerialPortParamModel serialPortParam = dialogVm.mySerialPortParam;
                Serilog.Log.Information("用户添加设备，信息为 " + serialPortParam.DeviceName + ".");

                //添加新设备
                WrapAddDevice(serialPortParam);
            }
        }

        private void DoChangeDeviceView(object o)
        {
            // A name that matches no key, for example "ListView", leaves the current view
            // unchanged.
            if (_views.TryGetValue(o.ToString(), out var view))
            {
                CurrentDeviceView = view;
            }
        }
        #endregion






        #region 静态方法
        /// <summary>
        /// 添加新设备
        /// </summary>
        /// <param name="model"></param>
        public static void WrapAddDevice(SerialPortParamModel model)
        {
            // Saving to file comes last, after device creation and the tab. An exception from any
            // of the three still leads to the file deletion in the catch.
            try
            {
                //创建设备
                SerialPortManager.Instance.CreateNewDevice(model);
                //创建选项卡
                GlobalValues.Instance.m_DeviceTabViewModel.AddTab(model);
                //保存到文件
                SerialPortStorage.FlushToFile(model);
            }
            catch (Exception ex)
            {
                //如果出现任何形式的异常，都将这个串口从文件中删除
                SerialPortStorage.DeleteAndFlushToFile(model);
                // Only the exception message is logged, not its stack trace.
                Serilog.Log.Error(ex.Message);
                //提示开启错误
                HandyControl.Controls.MessageBox.Show(LanguageManager.Instance["MB_OpenError"]);
            }
        }

        #endregion
    }
}
