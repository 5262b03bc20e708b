/*
 * Holds the tab strip of device pages: a first-page tab whose header follows the language manager,
 * then one closable tab per flow meter, each holding a FlowMeterView built from serial port
 * parameters. The tab collection and the registries of views and models are static and shared by
 * every instance, so DeleteView works without one. A view is found from its model through the
 * view's flowMeterModel, and a tab from its view through the tab's Content, both compared with ==.
 * ShowItem carries the tab that ShowTab wants shown.
 */
using HandyControl.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using GarteRio.Model;
using GarteRio.View;

namespace GarteRio.ViewModel
{
    //界面容器供View绑定绘制页
    public class DeviceTabViewModel:Common.NotifyBase
    {
        /// <summary>
        /// Null until the first DeviceTabViewModel is built, so DeleteView, AddTab and ShowTab need
        /// an instance to exist first. Every later construction swaps in a fresh collection that
        /// holds only the first page.
        /// </summary>
        public static ObservableCollection<HandyControl.Controls.TabItem> TabItems { get; set; }

        public static ObservableCollection<FlowMeterModel> flowMeterModelList { get; set; } = new ObservableCollection<FlowMeterModel>();

        public static ObservableCollection<FlowMeterView> flowMeterViewList { get; set; } = new ObservableCollection<FlowMeterView>();



        private object showItem;

        /// <summary>
        /// Raises a change notification on every set, even when the same tab is set again; ShowTab
        /// is what sets it here.
        /// </summary>
        public object ShowItem
        {
            get { return showItem; }
            set
            {
                showItem = value;
                DoNotify("ShowItem");
            }
        }


        /// <summary>
        /// Finds the view by its model, then the tab by that view. A model with no registered view
        /// is ignored, and flowMeterModelList is not touched.
        /// </summary>
        public static void DeleteView(FlowMeterModel m)
        { 
            var view = flowMeterViewList.FirstOrDefault(v => v.flowMeterModel == m);
            if(view!=null)
            {
                var item = TabItems.FirstOrDefault(t => t.Content == view);
                if(item!=null)
                {
                    TabItems.Remove(item);
                }
                // The view is unregistered even when no tab held it, so a later ShowTab for this
                // model does nothing.
                flowMeterViewList.Remove(view);
            }
        }
        /// <summary>
        /// Registers the view before the tab and the model last, so an exception part way through
        /// leaves the lists out of step. Errors go to the console and on to the caller, which tells
        /// the user. The header reads COM-baud-address.
        /// </summary>
        public void AddTab(SerialPortParamModel parameter)
        {
            try
            {
                var item = new HandyControl.Controls.TabItem();

                var devicePage = new FlowMeterView(parameter);
                flowMeterViewList.Add(devicePage);

                item.Content = devicePage;

                // For example COM3, 9600 and address 01 give the header COM3-9600-01.
                item.Header = $"{parameter.ComNum}-{parameter.Baudrate}-{parameter.Address}";
                item.ShowCloseButton = true;
                item.ShowContextMenu = false; //自定义右键菜单

                TabItems.Add(item);

                // The model added is the view's own instance, which is what ShowTab and DeleteView
                // later compare against.
                flowMeterModelList.Add(devicePage.flowMeterModel);
            }

            catch (Exception ex)
            {
                System.Console.WriteLine("Err: " + ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Views made here are not added to flowMeterViewList or flowMeterModelList, so ShowTab and
        /// DeleteView never find them.
        /// </summary>
        public void AddTab(string newDeviceAddr, string newDeviceName,string newDeviceBaud, string newDeviceCom, string newProtoType)
        {
            var item = new HandyControl.Controls.TabItem();

            SerialPortParamModel parameter = new SerialPortParamModel()
            {
                Address = newDeviceAddr,
                Baudrate = newDeviceBaud,
                ComNum = newDeviceCom,
                DeviceName = newDeviceName,
                ProtoType = newProtoType
            };

            try
            {
                item.Content = new FlowMeterView(parameter);
                item.Header = $"{newDeviceCom}-{newDeviceBaud}-{newDeviceAddr}";
                item.ShowCloseButton = true;
                item.ShowContextMenu = false; //自定义右键菜单

                item.Closing += TabItem_Closing;

                TabItems.Add(item);
            }

            catch (Exception ex)
            {
                System.Console.WriteLine("Err: " + ex.Message);
                throw;
            }
        }

        private void TabItem_Closing(object sender, EventArgs e)
        {
            var tabItem = sender as HandyControl.Controls.TabItem;
            if (tabItem != null)
            {
                var flowMeterView = tabItem.Content as FlowMeterView;
                if(flowMeterView!=null)
                {
                }
            }
        }


        /// <summary>
        /// Brings a registered device's page to the front. When its view is in flowMeterViewList
        /// but no tab holds it, a new tab is built around the same view instance, so its state
        /// carries over; otherwise the existing tab is shown. Models with no registered view are
        /// ignored.
        /// </summary>
        public void ShowTab(FlowMeterModel model)
        {
            var existingView = flowMeterViewList.FirstOrDefault(view => view.flowMeterModel == model);

            if (existingView != null)
            {
                var existingTab = TabItems.FirstOrDefault(item => item.Content == existingView);
                if (existingTab == null)
                {
                    var item = new HandyControl.Controls.TabItem();
                    item.Content = existingView;
                    // The header uses the model's ComNo, Baudrate and DeviceAddress, in the same
                    // COM-baud-address form that AddTab builds from the parameters.
                    item.Header = $"{model.ComNo}-{model.Baudrate}-{model.DeviceAddress}";
                    item.ShowCloseButton = true;
                    item.ShowContextMenu = false; //自定义右键菜单

                    TabItems.Add(item);
                    ShowItem = item;
                }
                else
                {
                    ShowItem = existingTab;
                }
            }
        }

        public DeviceTabViewModel()
        {
            TabItems = new ObservableCollection<HandyControl.Controls.TabItem>();

            var item = new HandyControl.Controls.TabItem();

            item.Content = new FirstPageView();
            // Binds the header one way to LanguageManager.Instance's indexer with the key Device,
            // so the text comes from the language table rather than a fixed string.
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Item[Device]")
            {
                Source = Common.LanguageManager.Instance,
                Mode = System.Windows.Data.BindingMode.OneWay
            };

            item.SetBinding(System.Windows.Controls.HeaderedContentControl.HeaderProperty, binding);
            item.ShowContextMenu = false;
            TabItems.Add(item);
        }
    }

}
