/*
 * Holds the live state of one flow meter for WPF binding: readings, units, alarm flags, version
 * words and port settings, with most setters raising a change notification through DoNotify. Some
 * setters also derive other values. FlowUnit and PressureUnit choose SetPointUnit, the three
 * version setters rebuild FormattedSoftwareVersion, and SumFlow scales its input by firmware
 * version. StartRecording opens an append-mode writer and a timer whose ticks call RecordData.
 * RecordData writes one CSV line per tick, or stops recording once the file passes 200 MB. The
 * delete command tears the device out of the tab list, its view, the stored serial settings and
 * the serial manager, in that order.
 */
using HandyControl.Data;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Timers;
using System.Windows;
using GarteRio.Common;
using GarteRio.View;
using GarteRio.ViewModel;
using MessageBox = HandyControl.Controls.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace GarteRio.Model
{
    /// <summary>
    /// Bindable model of one device; DeviceTabViewModel keeps instances in its static list, and a
    /// LogParamModel links itself through RecordModel.
    /// </summary>
    public class FlowMeterModel : NotifyBase
    {
        public bool IsController = false;
        public bool IsPressureController = false;
        private string _DeviceName = "DefaultName";
        private Visibility _Visibility;
        private int _CustomizedWorkFlow;//工况流量自定义单位 - 0 默认为自定义
        private int _CustomizedStandardFlow;//标况流量自定义单位 - 0 默认为自定义
        /// <summary>
        /// Zero makes FlowUnit and PressureUnit choose SetPointUnit by whether ModelName contains
        /// "PC". Any other value makes them choose by the key of the current valve control object
        /// instead.
        /// </summary>
        private int _CustomizedPressureFlow;//工况压力流量自定义单位 - 0 默认为自定义
        private float _WorkingFlow;//工况流量
        private float _StandardFlow;//标况流量
        private float _SumFlow;//累积流量
        private float _Pressure;//工况压力
        private float _Temperature;//工况温度
        private float _SettingFlow;//设定流量
        /// <summary>
        /// Read by the FlowUnit and PressureUnit setters, so set it before the units when
        /// SetPointUnit should follow the current control object.
        /// </summary>
        private string _ValveControlObject;//阀控对象
        private string _ValveControlStatus;//阀控状态
        private string _SumFlowControlObject;//累积流量控制将显示属性
        private string _SumFlowControlStatus;//累积流量控制状态
        private byte _SamplingRate;//采样率
        private string _ComNo;//串口号
        private string _DeviceAddreess;//设备地址
        private string _Baudrate = "9600";//波特率
        private string _ControlMode;//控制方式
        private string _StandConditionTemp;//标况温度
        private string _TempUnit;//温度单位
        private string _PressureUnit;//压力单位
        private string _FlowUnit;//流量单位
        private string _SetPointUnit;//流量设定点单位
        private string _WorkFlowUnit;//工况单位
        private string _SumFlowUnit;//累积流量单位
        private string _Medium = "--";//介质
        private string _Model;
        private string _ModelNameLong;
        private string _FlowRange;
        /// <summary>
        /// The "0x0000" defaults let UpdateFormattedSoftwareVersion parse before the device
        /// reports. They also give SumFlow a second-to-last character, '0', to test.
        /// </summary>
        private string _HardwareVersion = "0x0000";//硬件版本
        private string _SoftwareVersion = "0x0000";//软件版本
        private string _SoftVersionMinor = "0x0000";//次要版本号
        private string _SoftVersionPatch = "0x0000";//补丁版本号
        private string _FormattedSoftwareVersion;//完整软件版本号字符串，用于UI绑定
        private bool _CommuState;//通讯状态
        private bool _DevState;//设备状态
        private bool _FlowState;//流量报警
        private bool _TempState;//温度报警
        private bool _PressureState;//压力报警
        private bool _ValveState;//阀门报警
        private bool _MediumState;//介质报警
        private string _DnAddreess;//逻辑地址
        private string _DNBaudrate = "125K";
        private string _DNInputInstance = "";
        private string _DNOutputInstance = "";

        public float DefaultFlowFullScale { get; set; }
        public float DefaultPressureFullScale { get; set; }
        public CommandBase DeleteDeviceCommand { get; set; }
        public CommandBase AddLabelCommand { get; set; }

        /// <summary>
        /// DoDeleteDevices reads vm.SerialModel and disposes vm, so it must be assigned before the
        /// delete command runs.
        /// </summary>
        public FlowMeterViewModel vm { get; set; }

        /// <summary>
        /// Fills MixedMediumList with 16 empty MediumMember slots, then wires both commands so they
        /// can always execute.
        /// </summary>
        public FlowMeterModel()
        {
            for (int i = 0; i < 16; i++)
            {
                MixedMediumList.Add(new MediumMember() {});
            }
            DeleteDeviceCommand = new CommandBase();
            DeleteDeviceCommand.DoExcute = new Action<object>(DoDeleteDevices);
            DeleteDeviceCommand.DoCanExcute = new Func<object, bool>((object o) =>
            {
                return true;
            });

            AddLabelCommand = new CommandBase();
            AddLabelCommand.DoExcute = new Action<object>(AddLabel);
            AddLabelCommand.DoCanExcute = new Func<object, bool>((object o) =>
            {
                return true;
            });
        }

        /// <summary>
        /// Runs only after confirmation, and the order matters. The device leaves the static list
        /// and its view first, then its serial settings are removed from storage and flushed to
        /// file, then it is unregistered from SerialPortManager. vm is disposed last because the
        /// two steps before it read vm.SerialModel.
        /// </summary>
        private void DoDeleteDevices(object o)
        {
            // Removal goes ahead only on an OK result; Cancel keeps the device.
            MessageBoxResult result = MessageBox.Show(string.Format(LanguageManager.Instance["MB_DeviceDeleteConfirm"], DeviceName),null, MessageBoxButton.OKCancel, MessageBoxImage.None, MessageBoxResult.None);
            if(result == MessageBoxResult.OK)
            {
                DeviceTabViewModel.flowMeterModelList.Remove(this);
                DeviceTabViewModel.DeleteView(this);
                SerialPortStorage.DeleteAndFlushToFile(vm.SerialModel);
                SerialPortManager.Instance.DeleteDevice(vm.SerialModel);
                vm.Dispose();
            }
        }

        /// <summary>
        /// Asks the shared DeviceTabViewModel held by GlobalValues to show a tab for this device.
        /// </summary>
        private void AddLabel(object o)
        {
            GlobalValues.Instance.m_DeviceTabViewModel.ShowTab(this);
        }

        public string DeviceName
        {
            get { return _DeviceName; }
            set { _DeviceName = value; DoNotify("DeviceName"); }
        }
        public Visibility Visibility 
        {
            get{ return _Visibility; }
            set { _Visibility = value; DoNotify("Visibility"); } 
        }
        public int CustomizedWorkFlow
        {
            get{ return _CustomizedWorkFlow; } 
            set 
            { 
                _CustomizedWorkFlow = value; 
                DoNotify("CustomizedWorkFlow"); 
            }
        }

        public int CustomizedStandardFlow
        {
            get { return _CustomizedStandardFlow; }
            set
            {
                _CustomizedStandardFlow = value;
                DoNotify("CustomizedStandardFlow");
            }
        }

        public int CustomizedPressureFlow
        {
            get { return _CustomizedPressureFlow; }
            set
            {
                _CustomizedPressureFlow = value;
                DoNotify("CustomizedPressureFlow");
            }
        }

        public float WorkingFlow 
        {
            get { return _WorkingFlow; }
            set
            {
                _WorkingFlow = value;
                DoNotify("WorkingFlow");
            }
        }
        public float StandardFlow 
        {
            get { return _StandardFlow; }
            set
            {
                _StandardFlow = value;
                DoNotify("StandardFlow");
            }
        }
        /// <summary>
        /// The second-to-last character of SoftwareVersion picks the scale, so SoftwareVersion
        /// needs at least two characters before this setter runs. "0x0160" gives '6' and the value
        /// is kept. "0x0150" gives '5', so 2500 is stored as 2.5. Hex letters A to F also compare
        /// at or above '6' and keep the value.
        /// </summary>
        public float SumFlow 
        {
            get { return _SumFlow; }
            set
            {
                if (SoftwareVersion[SoftwareVersion.Length - 2] >= '6')
                {
                    _SumFlow = value;
                }
                else
                {
                    _SumFlow = value / 1000f;
                }
                DoNotify("SumFlow");
            }
        }

        public float Pressure 
        {
            get { return _Pressure; }
            set
            {
                _Pressure = value;
                DoNotify("Pressure");
            }
        }

        public float Temperature
        {
            get
            {
                return _Temperature;
            }
            set
            {
                _Temperature = value;
                DoNotify("Temperature");
            }
        }
        public float SettingFlow
        {
            get
            {
                return _SettingFlow;
            }
            set
            {
                _SettingFlow = value;
                DoNotify("SettingFlow");
            }
        }
        public string ValveControlObject
        {
            get
            {
                return _ValveControlObject;
            }
            set
            {
                _ValveControlObject = value;
                DoNotify("ValveControlObject");
            }
        }

        public string ValveControlStatus
        {
            get
            {
                return _ValveControlStatus;
            }
            set
            {
                _ValveControlStatus = value;
                DoNotify("ValveControlStatus");
            }
        }

        public string SumFlowControlObject
        {
            get
            {
                return _SumFlowControlObject;
            }
            set
            {
                _SumFlowControlObject = value;
                DoNotify("SumFlowControlObject");
            }
        }

        public string SumFlowControlStatus
        {
            get
            {
                return _SumFlowControlStatus;
            }
            set
            {
                _SumFlowControlStatus = value;
                DoNotify("SumFlowControlStatus");
            }
        }

        public byte SamplingRate
        {
            get
            {
                return _SamplingRate;
            }
            set
            {
                _SamplingRate = value;
                DoNotify("SamplingRate");
            }
        }

        /// <summary>
        /// ComNo, DeviceAddress and DnAddress raise no change notification, so a bound view shows a
        /// new value only when it reads again.
        /// </summary>
        public string ComNo
        {
            get
            {
                return _ComNo;
            }
            set
            {
                _ComNo = value;
            }
        }

        public string DeviceAddress
        {
            get
            {
                return _DeviceAddreess;
            }
            set
            {
                _DeviceAddreess = value;
            }
        }
        public string Baudrate
        {
            get
            {
                return _Baudrate;
            }
            set
            {
                _Baudrate = value;
                DoNotify("Baudrate");
            }
        }

        public string ControlMode
        {
            get
            {
                return _ControlMode;
            }
            set
            {
                _ControlMode = value;
                DoNotify("ControlMode");
            }
        }
        public string StandConditionTemp 
        {
            get
            {
                return _StandConditionTemp;
            }
            set
            {
                _StandConditionTemp = value;
                DoNotify("StandConditionTemp");
            }
        }
        public string TempUnit
        {
            get
            {
                return _TempUnit;
            }
            set
            {
                _TempUnit = value;
                DoNotify("TempUnit");
            }
        }
        /// <summary>
        /// Besides storing the unit, this setter may copy it into SetPointUnit. When ModelName is
        /// null only PressureUnit changes.
        /// </summary>
        public string PressureUnit
        {
            get
            {
                return _PressureUnit;
            }
            set
            {
                _PressureUnit = value;
                if(ModelName != null)
                {
                    // In default mode the "PC" test here and its negation in FlowUnit make exactly
                    // one of the two unit setters write SetPointUnit, whatever order they are
                    // assigned in.
                    if (CustomizedPressureFlow == 0)
                    {
                        if (ModelName.Contains("PC"))
                        {
                            SetPointUnit = _PressureUnit;
                        }
                    }
                    else//支持调节阀控制压力的自定义流量模式
                    {
                        // Looks up the key of the current valve control object's text in
                        // DataTableModel.ValveObject.
                        int valveObjKey = DataTableModel.FindKeyByValue(DataTableModel.ValveObject, _ValveControlObject);
                        if (valveObjKey == 2)//阀控压力
                        {
                            SetPointUnit = _PressureUnit;
                        }
                    }
                }
                DoNotify("PressureUnit");
            }
        }

        /// <summary>
        /// Mirror of PressureUnit for flow. In custom mode, keys 0 and 1 take the flow unit here
        /// and key 2 takes the pressure unit there. Any other key leaves SetPointUnit unchanged.
        /// </summary>
        public string FlowUnit
        {
            get
            {
                return _FlowUnit;
            }
            set
            {
                _FlowUnit = value;
                if (ModelName != null)
                {
                    if (CustomizedPressureFlow == 0)
                    {
                        if (!ModelName.Contains("PC"))
                        {
                            SetPointUnit = _FlowUnit;
                        }
                    }
                    else//支持调节阀控制流量的自定义流量模式
                    {
                        int valveObjKey = DataTableModel.FindKeyByValue(DataTableModel.ValveObject, _ValveControlObject);
                        if (valveObjKey == 0 || valveObjKey == 1)//阀控流量
                        {
                            SetPointUnit = _FlowUnit;
                        }
                    }
                }
                DoNotify("FlowUnit");
            }
        }
        /// <summary>
        /// 设定值（与阀门控制对象相关）的单位
        /// </summary>
        public string SetPointUnit
        {
            get
            {
                return _SetPointUnit;
            }
            set
            {
                _SetPointUnit = value;
                DoNotify("SetPointUnit");
            }
        }
        public string WorkFlowUnit
        {
            get
            {
                return _WorkFlowUnit;
            }
            set
            {
                _WorkFlowUnit = value;
                DoNotify("WorkFlowUnit");
            }
        }
        public string SumFlowUnit
        {
            get
            {
                return _SumFlowUnit;
            }
            set
            {
                _SumFlowUnit = value;
                DoNotify("SumFlowUnit");
            }
        }

        public string Medium
        {
            get { return _Medium; }
            set { _Medium = value; DoNotify("Medium"); }
        }

        public string ModelName
        {
            get { return _Model; }
            set { _Model = value; DoNotify("ModelName"); }
        }

        public string ModelNameLong
        {
            get { return _ModelNameLong; }
            set { _ModelNameLong = value; DoNotify("ModelNameLong"); }
        }

        public string FlowRange
        {
            get { return _FlowRange; }
            set { _FlowRange = value; DoNotify("FlowRange"); }
        }

        public string HardwareVersion
        {
            get { return _HardwareVersion; }
            set { _HardwareVersion = value; DoNotify("HardwareVersion"); }
        }
        /// <summary>
        /// All three version setters notify their own property and then rebuild
        /// FormattedSoftwareVersion. Once the last of them is assigned, the string is the same
        /// whatever the order of assignment.
        /// </summary>
        public string SoftwareVersion
        {
            get { return _SoftwareVersion; }
            set
            {
                _SoftwareVersion = value;
                DoNotify("SoftwareVersion");
                UpdateFormattedSoftwareVersion();
            }
        }
        public string SoftVersionMinor
        {
            get { return _SoftVersionMinor; }
            set
            {
                _SoftVersionMinor = value;
                DoNotify("SoftVersionMinor");
                UpdateFormattedSoftwareVersion();
            }
        }
        public string SoftVersionPatch
        {
            get { return _SoftVersionPatch; }
            set
            {
                _SoftVersionPatch = value;
                DoNotify("SoftVersionPatch");
                UpdateFormattedSoftwareVersion();
            }
        }
        public string FormattedSoftwareVersion
        {
            get { return _FormattedSoftwareVersion; }
            set
            {
                _FormattedSoftwareVersion = value;
                DoNotify("FormattedSoftwareVersion");
            }
        }

        /// <summary>
        /// 根据三个版本号字段更新格式化版本号显示
        /// 格式：C@XX.XX.XX B@XX.XX.XX
        /// </summary>
        private void UpdateFormattedSoftwareVersion()
        {
            // Convert.ToUInt16 throws FormatException on non-hex digits and OverflowException
            // above 0xFFFF. Both fall into the catch below.
            try
            {
                // 解析软件版本号 "0xXXXX"
                if (string.IsNullOrEmpty(SoftwareVersion) || !SoftwareVersion.StartsWith("0x"))
                {
                    // Without the "0x" prefix the main version is shown as it is, and the minor
                    // and patch words are ignored.
                    FormattedSoftwareVersion = SoftwareVersion;
                    return;
                }

                // 转换软件版本号
                ushort v = Convert.ToUInt16(SoftwareVersion.Substring(2), 16);
                // Each 16-bit word is split into bytes. High bytes build the C part and low bytes
                // the B part.
                byte ucB = (byte)((v >> 8) & 0xFF);
                byte ucA = (byte)(v & 0xFF);

                // 转换次要版本号
                ushort soft1 = (!string.IsNullOrEmpty(SoftVersionMinor) && SoftVersionMinor.StartsWith("0x"))
                    ? Convert.ToUInt16(SoftVersionMinor.Substring(2), 16) : (ushort)0;
                // A minor or patch word without the "0x" prefix counts as zero, giving "00" in
                // both parts.
                byte ucB1 = (byte)((soft1 >> 8) & 0xFF);
                byte ucA1 = (byte)(soft1 & 0xFF);

                // 转换补丁版本号
                ushort soft2 = (!string.IsNullOrEmpty(SoftVersionPatch) && SoftVersionPatch.StartsWith("0x"))
                    ? Convert.ToUInt16(SoftVersionPatch.Substring(2), 16) : (ushort)0;
                byte ucB2 = (byte)((soft2 >> 8) & 0xFF);
                byte ucA2 = (byte)(soft2 & 0xFF);

                // 格式化显示字符串 - 使用用户看到的新布局
                string cPart = string.Format("{0:X2}.{1:X2}.{2:X2}", ucB, ucB1, ucB2);
                string bPart = string.Format("{0:X2}.{1:X2}.{2:X2}", ucA, ucA1, ucA2);
                FormattedSoftwareVersion = $"C@{cPart}  B@{bPart}";
            }
            catch (Exception)
            {
                //如果转换失败，回退到原始显示
                FormattedSoftwareVersion = SoftwareVersion;
            }
        }

        public bool CommuState
        {
            get { return _CommuState; }
            set { _CommuState = value; DoNotify("CommuState"); }
        }
        public bool DevState
        {
            get { return _DevState; }
            set { _DevState = value; DoNotify("DevState"); }
        }
        public bool FlowState
        {
            get { return _FlowState; }
            set { _FlowState = value; DoNotify("FlowState"); }
        }
        public bool TempState
        {
            get { return _TempState; }
            set { _TempState = value; DoNotify("TempState"); }
        }
        public bool PressureState
        {
            get { return _PressureState; }
            set { _PressureState = value; DoNotify("PressureState"); }
        }
        public bool ValveState
        {
            get { return _ValveState; }
            set { _ValveState = value; DoNotify("ValveState"); }
        }
        public bool MediumState
        {
            get { return _MediumState; }
            set { _MediumState = value; DoNotify("MediumState"); }
        }
        public string DnAddress
        {
            get
            {
                return _DnAddreess;
            }
            set
            {
                _DnAddreess = value;
            }
        }
        public string DNBaudrate
        {
            get
            {
                return _DNBaudrate;
            }
            set
            {
                _DNBaudrate = value;
                DoNotify("DNBaudrate");
            }
        }
        public string DNInputInstance
        {
            get
            {
                return _DNInputInstance;
            }
            set
            {
                _DNInputInstance = value;
                DoNotify("DNInputInstance");
            }
        }
        public string DNOutputInstance
        {
            get
            {
                return _DNOutputInstance;
            }
            set
            {
                _DNOutputInstance = value;
                DoNotify("DNOutputInstance");
            }
        }
        /// <summary>
        /// Guards StartRecording and StopRecording against double calls. IsRecording raises no
        /// change notification.
        /// </summary>
        private bool _isRecording;

        public bool IsRecording
        {
            get { return _isRecording; }
            set { _isRecording = value; }
        }

        StreamWriter writer;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on thread-pool threads, so RecordData runs off the UI
        /// thread.
        /// </summary>
        Timer timer;
        /// <summary>
        /// Assigned by LogParamModel.SelectedDevice. RecordData unticks it when the file grows too
        /// large, so it must be set before recording reaches that limit.
        /// </summary>
        public LogParamModel RecordModel { get; set; }
        /// <summary>
        /// The timer is stopped before the writer closes, so no new tick writes to a closed stream.
        /// LogView.UncheckIfNoneRecording resets the toggle in the view. Calling this while not recording only
        /// logs an error.
        /// </summary>
        public void StopRecording()
        {
            if (IsRecording)
            {
                timer?.Stop();
                timer?.Dispose();

                writer?.Flush();
                writer?.Close();
                writer = null;

                IsRecording = false;
                LogView.UncheckIfNoneRecording();
            }
            else
            {
                Log.Error($"当前Model已经停止记录日志了，无需重复操作。");
            }
        }
        /// <summary>
        /// Appends to filename and writes a line on every interval tick until StopRecording runs.
        /// If opening the file or creating the timer throws, the catch tears down what exists and
        /// rethrows to the caller.
        /// </summary>
        public void StartRecording(TimeSpan interval, string filename)
        {
            try
            {
                if (!IsRecording)
                {
                    // Set before the file opens so that, on failure, the catch's StopRecording
                    // takes the teardown branch, which also clears this flag, rather than only
                    // logging.
                    IsRecording = true;

                    writer = new StreamWriter(filename, true, Encoding.Default);

                    // Length is read after the append-mode writer opens the file. A new or empty
                    // file therefore gets the localized header line first.
                    var fileInfo = new FileInfo(filename);
                    if (fileInfo.Length == 0)
                    {
                        writer.WriteLine(LanguageManager.Instance["RecordingTitle"]);
                    }

                    // Timer rejects a zero interval, which doToggleCommand replaces with one
                    // second before calling here.
                    timer = new Timer(interval.TotalMilliseconds);
                    // The lambda captures filename, so every tick checks the size of the same file
                    // it writes.
                    timer.Elapsed += (sender, e) => RecordData(filename);
                    timer.AutoReset = true; // 每次定时器到达后重置
                    timer.Enabled = true; // 启动定时器
                }
                else
                {
                    Log.Error($"当前Model已经开始记录日志了，无需重复操作。");
                }
            }
            catch (Exception ex)
            {
                StopRecording();
                throw ex;
            }
        }

        /// <summary>
        /// Checks the file size before each write and stops once the file passes 200 MB. Otherwise
        /// it appends one CSV line and flushes.
        /// </summary>
        private void RecordData(string filename)
        {
            var fileInfo = new FileInfo(filename);
            long bytes = fileInfo.Length;
            double kilobytes = bytes / 1024.0; // 将字节数转换为千字节数
            double megabytes = kilobytes / 1024.0; // 将千字节数转换为兆字节数

            // 判断文件大小是否超过了200MB
            if (megabytes > 200)
            {
                StopRecording();
                // Unticks the owning log entry so its toggle matches the stopped state.
                RecordModel.IsSelected = false;
                var str = LanguageManager.Instance["MB_RecordingFileWARN"];
                // The message box is marshalled to the UI thread because this runs on a timer
                // thread. It is skipped when there is no current Application.
                Application.Current?.Dispatcher.Invoke(() =>
                    MessageBox.Show(str + "-" + DeviceName + "!", null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None));
                return;
            }

            // Column order is standard flow, working flow, pressure, sum flow, temperature, then a
            // local timestamp with milliseconds.
            string temp = string.Format("{0},{1},{2},{3},{4},{5:yyyy-MM-ddTHH:mm:ss.fff}",
                                                StandardFlow,
                                                WorkingFlow,
                                                Pressure,
                                                SumFlow,
                                                Temperature,
                                                DateTime.Now);
            // 写入数据
            writer.WriteLine(temp);
            writer.Flush(); // 立即将数据系统缓冲区写入磁盘文件
        }

        /// <summary>
        /// Its 16 slots are created in the constructor. The setter replaces the collection without
        /// a change notification.
        /// </summary>
        private ObservableCollection<MediumMember> _MixedMediumList = new ObservableCollection<MediumMember>();

        public ObservableCollection<MediumMember> MixedMediumList
        {
            get {
                return _MixedMediumList;
            }
            set
            {
                _MixedMediumList = value;
            }
        }

    }
}
