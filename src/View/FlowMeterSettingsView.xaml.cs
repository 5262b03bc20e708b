/*
 * Runs a settings window for one flow meter. The constructor copies the model's current values
 * into Config properties, storing each as the lookup key of the model value, and creates one
 * command per action. A ListBox swaps CurrentView among sub-views that are built once and kept in
 * a dictionary, so each panel keeps its state while the window is open. Every command handler
 * reads the Config values, checks input where needed and queues a request on FlowMeterViewModel;
 * none of them writes the model itself. The mixed-medium panel works on a cloned list and queues
 * its own request.
 */
using HandyControl.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using GarteRio.Common;
using GarteRio.Model;
using GarteRio.ViewModel;
using MessageBox = HandyControl.Controls.MessageBox;
using Window = System.Windows.Window;

namespace GarteRio.View
{
    /// <summary>
    /// FlowMeterSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class FlowMeterSettingsView : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propName with the calling member, so the CurrentView setter
        /// reports "CurrentView".
        /// </summary>
        public void DoNotify([CallerMemberName] string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        private object _currentView;

        /// <summary>
        /// The setter notifies on every assignment, even when the same view is set again.
        /// </summary>
        public object CurrentView
        {
            get { return _currentView; }
            set { _currentView = value; DoNotify(); }
        }

        /// <summary>
        /// Keys follow myListBox.SelectedIndex; -1, the index when nothing is selected, points to
        /// the same instance as 0.
        /// </summary>
        private readonly Dictionary<int, object> _views; 

        public FlowMeterModel _FlowMeterModel { get; set; }
       
        public CommandBase ResetSumFlowCommand { get; set; }
        public CommandBase FactoryResetCommand { get; set; }
        public CommandBase AutoCalibrateCommand { get; set; }
        public CommandBase ChangeUnitCommand { get; set; }
        public CommandBase ChangeValveControlCommand { get; set; }
        public CommandBase ChangeDeviceAddrCommand { get; set; }
        public CommandBase ChangeDeviceBaudCommand { get; set; }
        public CommandBase ChangeControlMannersCommand { get; set; }
        public CommandBase ChangeStandTempCommand { get; set; }
        public CommandBase ChangeTemperatureUnitCommand { get; set; }
        public CommandBase ChangePressureUnitCommand { get; set; }

        public CommandBase ChangeDnParamCommand { get; set; }

        private FlowMeterViewModel VM;

        /// <summary>
        /// These Config properties raise no change notification, so the constructor fills them
        /// before DataContext is assigned and the bindings read the filled values.
        /// </summary>
        public string ConfigAddress { get; set; }
        public int ConfigBaudrate { get; set; }
        public int ConfigControlMode { get; set; }
        public int ConfigStandardTemprature { get; set; }

        public string ConfigDnAddr { get; set; }
        public int ConfigDnBaudrate { get; set; }
        public int ConfigDnInputInstance { get; set; }
        public int ConfigDnOutputInstance { get; set; }

        public int ConfigTempratureUnit { get; set; }
        public int ConfigPressureUnit { get; set; }

        public int ConfigSumFlowUnit { get; set; }

        public int ConfigValveControlObject { get; set; }
        public int ConfigValveControlStatus { get; set; }
        public ObservableCollection<MediumMember> _MixedMediumList { get; set; } = new ObservableCollection<MediumMember>();

        public FlowMeterSettingsView(FlowMeterViewModel vm)
        {
            InitializeComponent();
            _FlowMeterModel = vm.flowMeterModel; VM = vm;

            ConfigAddress = _FlowMeterModel.DeviceAddress;
            // Each Config value holds the dictionary key that matches the model's current value,
            // and that key is what gets queued. The parser stores control mode and valve texts from
            // the language keys, so those keys are the position of the text among them.
            int KeyOfText(string text, params string[] keys) => Math.Max(0, Array.IndexOf(Array.ConvertAll(keys, k => LanguageManager.Instance[k]), text));
            ConfigBaudrate = DataTableModel.FindKeyByValue(DataTableModel.BaudrateDic, _FlowMeterModel.Baudrate);
            // Example: if ControlMode equals the current translation of ControlModeAnalog, the key
            // is 1; a text matching neither key gives -1, which Math.Max turns into 0.
            ConfigControlMode = KeyOfText(_FlowMeterModel.ControlMode, "ControlModeDigital", "ControlModeAnalog");
            ConfigStandardTemprature = DataTableModel.FindKeyByValue(DataTableModel.StandardTempDic, _FlowMeterModel.StandConditionTemp);
            ConfigTempratureUnit = DataTableModel.FindKeyByValue(DataTableModel.TempUnitDic, _FlowMeterModel.TempUnit);
            ConfigPressureUnit = DataTableModel.FindKeyByValue(DataTableModel.PressureUnitDic, _FlowMeterModel.PressureUnit);
            ConfigSumFlowUnit = DataTableModel.FindKeyByValue(DataTableModel.VolumeUnitDic, _FlowMeterModel.SumFlowUnit);

            ConfigValveControlObject = KeyOfText(_FlowMeterModel.ValveControlObject, "ValveObjectStandFlow", "ValveObjectWorkFlow", "ValveObjectPressure");
            // The four texts map to keys 0 to 3 in the order listed, so VavleStatusClose, for
            // example, yields 2.
            ConfigValveControlStatus = KeyOfText(_FlowMeterModel.ValveControlStatus, "VavleStatusOpen", "VavleStatusControl", "VavleStatusClose", "VavleStatusHold");

            ConfigDnAddr = _FlowMeterModel.DnAddress;
            ConfigDnBaudrate = DataTableModel.FindKeyByValue(DataTableModel.DNBaudrateDic, _FlowMeterModel.DNBaudrate);
            ConfigDnInputInstance = DataTableModel.FindKeyByValue(DataTableModel.DNInputInstanceDic, _FlowMeterModel.DNInputInstance);
            ConfigDnOutputInstance = DataTableModel.FindKeyByValue(DataTableModel.DNOutputInstanceDic, _FlowMeterModel.DNOutputInstance);


            // 深拷贝每个MediumMember对象
            foreach (var item in _FlowMeterModel.MixedMediumList)
            {
                // This window edits only these copies, and the model's MixedMediumList is left
                // untouched.
                _MixedMediumList.Add((MediumMember)item.Clone());
            }

            // One instance serves both key -1 and key 0.
            var Settingview = new FlowMeterCOMSettingView();
            //将视图对象存储在字典中
            _views = new Dictionary<int, object>
            {
                {-1,Settingview},
                {0,Settingview},//系统参数
                {1,new FlowMeterUnitChangeView()}, //单位切换
                {2, new FlowMeterValveControlView()},//阀门控制
                {3,new FlowMeterMixedMediumView(_MixedMediumList,VM)},//混合介质
                {4,new FlowMeterFunctionMenuView()},//功能菜单
                {5,new DeviceNetCommuSettingView()},//DeviceNet参数
            };
            // This panel is shown before any selection is made.
            CurrentView = Settingview;

            // Every command gets a DoCanExcute that returns true, and each DoExcute is one of the
            // handlers below.
            AutoCalibrateCommand = new CommandBase();
            AutoCalibrateCommand.DoExcute = DoAutoCalibrate;
            AutoCalibrateCommand.DoCanExcute = o => true;

            ChangeDeviceAddrCommand = new CommandBase();
            ChangeDeviceAddrCommand.DoExcute = DoDeviceAddrChange;
            ChangeDeviceAddrCommand.DoCanExcute = o => true;

            ChangeDeviceBaudCommand = new CommandBase();
            ChangeDeviceBaudCommand.DoExcute = DoDeviceBaudChange;
            ChangeDeviceBaudCommand.DoCanExcute = o => true;


            ChangeControlMannersCommand = new CommandBase();
            ChangeControlMannersCommand.DoExcute = DoControlMannersChange;
            ChangeControlMannersCommand.DoCanExcute = o => true;


            ChangeStandTempCommand = new CommandBase();
            ChangeStandTempCommand.DoExcute = DoStandTempChange;
            ChangeStandTempCommand.DoCanExcute = o => true;


            ChangeTemperatureUnitCommand = new CommandBase();
            ChangeTemperatureUnitCommand.DoExcute = DoTempUnitChange;
            ChangeTemperatureUnitCommand.DoCanExcute = o => true;


            ChangePressureUnitCommand = new CommandBase();
            ChangePressureUnitCommand.DoExcute = DoPressureUnitChange;
            ChangePressureUnitCommand.DoCanExcute = o => true;


            ChangeValveControlCommand = new CommandBase();
            ChangeValveControlCommand.DoExcute = DoChangeValveControl;
            ChangeValveControlCommand.DoCanExcute = o => true;


            FactoryResetCommand = new CommandBase();
            FactoryResetCommand.DoExcute = DoFactoryReset;
            FactoryResetCommand.DoCanExcute = o => true;


            ResetSumFlowCommand = new CommandBase();
            ResetSumFlowCommand.DoExcute = DoResetSumFlow;
            ResetSumFlowCommand.DoCanExcute = o => true;

            ChangeDnParamCommand = new CommandBase();
            ChangeDnParamCommand.DoExcute = DoSetDnParam;
            ChangeDnParamCommand.DoCanExcute = o => true;
            // Assigned last, so the bindings resolve only after the Config values and commands
            // exist.
            DataContext = this;
        }

        /// <summary>
        /// Accepts only an address that parses as ushort and lies in 1..63. A blank or non-numeric
        /// entry gets the EnterContent message and an out-of-range one gets the rule message;
        /// neither case queues anything.
        /// </summary>
        private void DoSetDnParam(object o)
        {
            if (!string.IsNullOrWhiteSpace(ConfigDnAddr) && ushort.TryParse(ConfigDnAddr, out ushort result))
            {
                if (result >= 1 && result <= 63)
                {
                    ushort addr = Convert.ToUInt16(ConfigDnAddr);
                    // Packs one 16-bit word: address in bits 10-15, baud key in bits 8-9, output
                    // instance key in bits 4-7 and input instance key in bits 0-3, which holds
                    // while the keys fit those widths. Example: address 10, baud key 1, output key
                    // 2 and input key 3 give (10 << 2) | 1 = 0x29, shifted to 0x2900, then | 0x20
                    // | 3 = 0x2923.
                    ushort config = (ushort)((addr << 2) | ConfigDnBaudrate);
                    config = (ushort)((config << 8) | (ConfigDnOutputInstance << 4) | ConfigDnInputInstance);
                    VM.EnqueueSetDnParam(config);
                }
                else
                {
                    MessageBox.Show(LanguageManager.Instance["DnAddrValidateRule"]);
                }
            }
            else
            {
                MessageBox.Show(LanguageManager.Instance["EnterContent"]);
            }
        }

        private void DoResetSumFlow(object o)
        {
            VM.EnqueueResetSumFlow();
        }

        private void DoFactoryReset(object o)
        {
            string str = LanguageManager.Instance["MB_RestoreConfirm"];
            // Only OK queues the restore, and any other result sends nothing.
            var r = MessageBox.Show(str, null, MessageBoxButton.OKCancel, MessageBoxImage.None, MessageBoxResult.None);
            if (r == MessageBoxResult.OK)
            {
                VM.EnqueueRestoreFactorySetting();
            }
        }

        private void DoChangeValveControl(object o)
        {
            // The object and status keys are queued together in one request.
            VM.EnqueueValveControlParam(ConfigValveControlObject, ConfigValveControlStatus);
        }

        private void DoTempUnitChange(object o)
        {
            // Compares the character code at position 4 of SoftwareVersion with 54; below that,
            // the change is refused with a message and nothing is queued.
            if (_FlowMeterModel.SoftwareVersion[4] < 54) //小于1.6版本
            {
                string str = LanguageManager.Instance["MB_DoNotSupport"];
                MessageBox.Show(str);
            }
            else
                VM.EnqueueChangeTempUnitParam(ConfigTempratureUnit);
        }
        /// <summary>
        /// Applies the same version gate as DoTempUnitChange, here to the pressure unit key.
        /// </summary>
        private void DoPressureUnitChange(object o)
        {
            if (_FlowMeterModel.SoftwareVersion[4] < 54) //小于1.6版本
            {
                string str = LanguageManager.Instance["MB_DoNotSupport"];
                MessageBox.Show(str);
            }
            else
                VM.EnqueueChangePressureUnitParam(ConfigPressureUnit);
        }
        
        /// <summary>
        /// Valid addresses are integers from 1 to 247. Example: "0" or "300" shows the address
        /// rule, "abc" or a blank shows EnterContent, and "12" queues 12.
        /// </summary>
        private void DoDeviceAddrChange(object o)
        {
            if (!string.IsNullOrWhiteSpace(ConfigAddress) && int.TryParse(ConfigAddress, out int chk))
            {
                if (chk >= 1 && chk <= 247)
                {
                    var n = Convert.ToInt32(ConfigAddress);
                    VM.EnqueueDeviceAddrSetParam(n);
                }
                else
                {
                    MessageBox.Show(LanguageManager.Instance["ModbusAddrValidateRule"]);
                }
            }
            else
            {
                MessageBox.Show(LanguageManager.Instance["EnterContent"]);
            }
        }

        /// <summary>
        /// Queues the dictionary key chosen for the baud rate, not the rate itself; the control
        /// mode and standard temperature handlers below do the same with their keys.
        /// </summary>
        private void DoDeviceBaudChange(object o)
        {
            VM.EnqueueDeviceBaudSetParam(ConfigBaudrate);
        }

        private void DoControlMannersChange(object o)
        {
            VM.EnqueueControlMannersSetParam(ConfigControlMode);
        }

        private void DoStandTempChange(object o)
        {
            VM.EnqueueStandTempSetParam(ConfigStandardTemprature);
        }

        /// <summary>
        /// The calibration request is queued only when the dialog returns true, and false or null
        /// queues nothing.
        /// </summary>
        private void DoAutoCalibrate(object o)
        {
            var t = new AutoCalibrationDialogView();
            if (t.ShowDialog() == true)
            {
                VM.EnqueueAutoCalibrate();
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex doubles as the dictionary key, so clearing the selection gives -1,
            // which shows the first panel again.
            CurrentView = _views[myListBox.SelectedIndex];
        }

        /// <summary>
        /// Closes the window without queueing any request.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

}
