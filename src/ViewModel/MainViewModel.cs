/*
 * Switches the main area among six views. NavChangedCommand takes a key string and shows the
 * matching prebuilt view through CurrentView, starting on the device tab view.
 */
using GarteRio.ViewModel;
using GarteRio.View;
using System;
using System.Collections.Generic;
using Serilog;

namespace GarteRio.ViewModel
{
    public class MainViewModel : Common.NotifyBase
    {
        public Common.CommandBase NavChangedCommand { get; set; }

        public static string Version { get; set; } = "v3.0.91.1015";

        private object _currentView;

        public object CurrentView
        {
            get { return _currentView; }
            set { _currentView = value; DoNotify("CurrentView"); }
        }

        public MainViewModel()
        {
            NavChangedCommand = new Common.CommandBase();
            NavChangedCommand.DoExcute = new Action<Object>(this.DoNavChanged);
            NavChangedCommand.DoCanExcute = (o) => { return true; };

            DoNavChanged("DeviceTabView");
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this table is already filled when
        /// the constructor navigates. Each view is built once and reused, so it keeps its state
        /// across switches.
        /// </summary>
        private readonly Dictionary<string, object> _views = new Dictionary<string, object> 
        { 
            { "DeviceTabView",new DeviceTabView()},
            { "ScriptView",new ScriptView()},
            { "ToolView",new ToolView()},
            { "LogView",new LogView()},
            { "ConsultView",new ConsultView()},
            { "SettingView",new SettingView()}  
        };

        private void DoNavChanged(Object o)
        {
            // An unknown key leaves CurrentView unchanged, and a null parameter throws on
            // ToString.
            if (_views.TryGetValue(o.ToString(), out var view))
            {
                CurrentView = view;
            }
        }
    }
}
