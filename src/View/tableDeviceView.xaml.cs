/*
 * Shows all devices in a table, bound to DeviceTabViewModel's shared static model and view lists.
 * ViewModels holds each FlowMeterView's view model and is rebuilt from Views on every change to
 * that list, so the two stay in the same order.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.IO.Ports;
using ScottPlot;
using System.Timers;
using GarteRio.Common;
using GarteRio.Model;


namespace GarteRio.View
{
    /// <summary>
    /// tableDeviceView.xaml 的交互逻辑
    /// </summary>
    public partial class TableDeviceView : UserControl
    {
        // 定义绑定的属性
        public ObservableCollection<FlowMeterModel> Devices { get; set; }
        public ObservableCollection<FlowMeterView> Views { get; set; }
        public ObservableCollection<ViewModel.FlowMeterViewModel> ViewModels { get; set; }
        public TableDeviceView()
        {
            InitializeComponent();
            this.Devices = ViewModel.DeviceTabViewModel.flowMeterModelList;
            this.Views = ViewModel.DeviceTabViewModel.flowMeterViewList;
            // Takes the initial snapshot; the handler below keeps it current afterwards.
            ViewModels = new ObservableCollection<ViewModel.FlowMeterViewModel>
            (
                Views.Select(view => view.flowMeterViewModel)
            );
            this.DataContext = this;
            // Any add, remove or reset rebuilds the whole list, so the cost grows with the number
            // of views. Because the handler is attached to a static collection, that collection
            // keeps this view reachable.
            Views.CollectionChanged += (sender, e) =>
            {
                ViewModels.Clear();
                foreach (var view in Views)
                {
                    ViewModels.Add(view.flowMeterViewModel);
                }
            };
        }
    }
}
