/*
 * Builds the device tab and publishes its view model through GlobalValues. It then loads the saved
 * serial port parameters and re-adds each device through FirstPageViewModel.WrapAddDevice.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarteRio.Common;
using GarteRio.Model;
using GarteRio.ViewModel;

namespace GarteRio.View
{
    /// <summary>
    /// deviceTabView.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceTabView : UserControl
    {
        public DeviceTabView()
        {
            InitializeComponent();
            // 将视图模型设为数据上下文，并保存到全局静态类中
            DeviceTabViewModel tabViewModel = new DeviceTabViewModel();
            this.DataContext = tabViewModel;
            GlobalValues.Instance.m_DeviceTabViewModel = tabViewModel; 
            // 当打开软件的时候执行的操作
            // 加载已保存的设备参数
            SerialPortStorage.LoadDevices();
            // The loop runs over a copy, so it is not affected if the stored list changes during
            // WrapAddDevice.
            var paramList = new List<SerialPortParamModel>(
                SerialPortStorage.g_SerialPortParamModelList);
            foreach (SerialPortParamModel param in paramList)
            {
                // 逐个添加设备
                FirstPageViewModel.WrapAddDevice(param);
            }

        }
    }
}
