/*
 * Drives one flow meter over a serial port. The constructor copies the port settings into a
 * FlowMeterModel, picks a protocol parser and registers the model in the static Instances list. It
 * also starts four thread-pool timers that keep handing named read requests to
 * SerialPortManager.Instance.SendData. UI commands and the public Enqueue… methods build
 * big-endian payloads and send named writes, some followed by a read of the same item. Device
 * actions pair a UserCommand code with a UserData word, always sent in that order. Dispose stops
 * the timers and removes the model from Instances, the log view and the script view.
 */
using HandyControl.Controls;
using LiveCharts;
using Microsoft.Win32;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using GarteRio.Common;
using GarteRio.Model;
using GarteRio.View;
using Application = System.Windows.Application;
using MessageBox = HandyControl.Controls.MessageBox;

namespace GarteRio.ViewModel
{
    /// <summary>
    /// Each instance talks to exactly one device, chosen by SerialModel.ComNum and
    /// SerialModel.Address. Its model points back to it through flowMeterModel.vm.
    /// </summary>
    public class FlowMeterViewModel : NotifyBase, IDisposable
    {
        /// <summary>
        /// Static, so it is shared by every view model. Only the parameterised constructor raises
        /// it, and it is logged there.
        /// </summary>
        public static int Cnt { get; set; } = 0;

        // 流量计物理设备列表
        private static List<FlowMeterModel> instances = new List<FlowMeterModel>();

        // 流量计物理设备列表 get方法静态化
        public static List<FlowMeterModel> Instances { get => instances; }

        // flowMeterSettingsView
        private FlowMeterSettingsView flowMeterSettingsViewInstance;
        private FlowMeterInfoView flowMeterInfoViewInstance;

        // protocol parser
        public IParser myParser;

        // UI交互相关属性定义
        /// <summary>
        /// 串口实例属性
        /// </summary>
        public SerialPortParamModel SerialModel { get; set; }
        /// <summary>
        /// 流量计实例属性
        /// </summary>
        public FlowMeterModel flowMeterModel { get; set; } = new FlowMeterModel();

        /// <summary>
        /// Medium index typed in the UI. DoSetMedium casts it to ushort without checking, so -1
        /// would go out as 0xFFFF. Unlike temporarySumFlowObject, setting it raises no change
        /// notification.
        /// </summary>
        public int temporaryMedium { get; set; }

        /// <summary>
        /// Set point typed in the UI. DoSetFlow refuses negative values and sends the rest as a
        /// big-endian IEEE 754 float.
        /// </summary>
        public float temporarySetPoint { get; set; }

        private int _temporarySumFlowObject;
        /// <summary>
        /// Becomes the high byte of every SumFlowControl write. Value 1 is refused while the
        /// model's CustomizedWorkFlow is 0.
        /// </summary>
        public int temporarySumFlowObject { get => _temporarySumFlowObject;
            set
            {
                _temporarySumFlowObject = value;
                this.DoNotify("temporarySumFlowObject");
            }
        }

        // 命令绑定属性
        public CommandBase DeviceInfoCommand { get; set; }
        public CommandBase DeviceSettingCommand { get; set; }
        public CommandBase StartSumFlowCommand { get; set; }
        public CommandBase ResumeSumFlowCommand { get; set; }
        public CommandBase StopSumFlowCommand { get; set; }

        public CommandBase SetMediumCommand { get; set; }

        public CommandBase SetFlowCommand { get; set; }

        // LiveCharts 设置相关
        public ChartValues<float> WorkingFlowValues { get; set; } = new ChartValues<float>();
        public ChartValues<float> TemperatureValues { get; set; } = new ChartValues<float>();
        public ChartValues<float> PressureValues { get; set; } = new ChartValues<float>();

        /// <summary>
        /// Each timer is created with due time 0, so it fires once at once and then every period on
        /// a thread-pool thread, not the UI thread.
        /// </summary>
        private Timer timer300ms;
        private Timer timer1000ms;
        private Timer timer3000ms;
        private Timer timer5000ms;

        // 构造函数
        public FlowMeterViewModel() { }

        /// <summary>
        /// serialPortParam must not be null. SerialModel keeps that same object, so every later
        /// send reads its port and address from it at send time.
        /// </summary>
        public FlowMeterViewModel(SerialPortParamModel serialPortParam) 
        {
            // 添加之前检查,确定是不是创建了新的实例
            Cnt++;
            Log.Information($"当前实例计数值：{Cnt}");

            // 给内部串口实例属性赋值
            this.SerialModel = serialPortParam;
            // initilaze parser
            this.myParser = initializeParser(serialPortParam.ProtoType);
            // 在流量计实例中添加信息.

            flowMeterModel.ComNo = serialPortParam.ComNum;
            flowMeterModel.DeviceName = serialPortParam.DeviceName;
            flowMeterModel.DeviceAddress = serialPortParam.Address;
            flowMeterModel.Baudrate = serialPortParam.Baudrate;
            // Back reference used by the static SetFlowOutside, which has only the model and needs
            // a view model to pass to SendData.
            flowMeterModel.vm = this;
            // excute First tiem
            excuteFirstOneTime();


            // 定时器，300ms轮转一次
            timer300ms = new Timer(Timer300msTask, null, 0, 300);

            // 定时器，1000ms轮转一次

            timer1000ms = new Timer(Timer1000msTask, null, 0, 1000);


            // 定时器，3000ms轮转一次
            timer3000ms = new Timer(Timer3000msTask, null, 0, 3000);

            // 定时器，5000ms轮转一次
            timer5000ms = new Timer(Timer5000msTask, null, 0, 5000);

            // 初始化Command
            this.DeviceInfoCommand = new CommandBase();
            // Every can-execute delegate here returns true, so no command disables its own button.
            this.DeviceInfoCommand.DoExcute = new Action<object>(this.DoShowDeviceInfo);
            this.DeviceInfoCommand.DoCanExcute = (o) => true;

            this.DeviceSettingCommand = new CommandBase();
            this.DeviceSettingCommand.DoExcute = new Action<object>(this.DoDeviceSetting);
            this.DeviceSettingCommand.DoCanExcute = (o) => true;

            this.StartSumFlowCommand = new CommandBase();
            this.StartSumFlowCommand.DoExcute = new Action<object>(this.DoStartSumFlow);
            this.StartSumFlowCommand.DoCanExcute = (o) => true;

            this.ResumeSumFlowCommand = new CommandBase();
            this.ResumeSumFlowCommand.DoExcute = new Action<object>(this.DoResumeSumFlow);
            this.ResumeSumFlowCommand.DoCanExcute = (o) => true;


            this.StopSumFlowCommand = new CommandBase();
            this.StopSumFlowCommand.DoExcute = new Action<object>(this.DoStopSumFlow);
            this.StopSumFlowCommand.DoCanExcute = (o) => true;

            this.SetMediumCommand = new CommandBase();
            this.SetMediumCommand.DoExcute = DoSetMedium;
            this.SetMediumCommand.DoCanExcute = (o) => true;


            this.SetFlowCommand = new CommandBase();
            this.SetFlowCommand.DoExcute = DoSetFlow;
            this.SetFlowCommand.DoCanExcute = (o) => true;

            // Dispose removes this same model object, so replacing flowMeterModel through its
            // public setter would leave the old one in the list.
            instances.Add(this.flowMeterModel);
        }

        /// <summary>
        /// Maps the protocol name to a parser bound to this view model's flowMeterModel. Unknown
        /// names get the same parser as the first case, and the second named case returns null.
        /// </summary>
        private IParser initializeParser(string protoType)
        {
            IParser parser = null;
            switch(protoType)
            {
                case "易度协议":
                    // 默认协议parser
                    parser = new IxraliaParser(flowMeterModel);
                    break;
                case "其他协议":
                    // other parer 

                    break;
                default:
                    parser = new IxraliaParser(flowMeterModel);
                    break;
            }
            return parser;
        }

        /// <summary>
        /// 轮训相关函数
        /// </summary>
        private void excuteFirstOneTime()
        {
            // 获取软件版本号
            this.EnqueueSendReadData("GetSoftVersion");
        }

        /// <summary>
        /// 300ms轮询
        /// </summary>
        private void Timer300msTask(object state)
        {
            // 300ms 周期，轮转
            // send data
            this.EnqueueSendReadData("PollTask");
        }

        /// <summary>
        /// 1000ms设置流量值
        /// </summary>
        private void Timer1000msTask(object state)
        {
            // Issues a Read of SetFlow each second. Writes of this item come only from DoSetFlow,
            // SetFlowOutside and EnqueueSetFlow.
            this.EnqueueSendReadData("SetFlow");
        }



        /// <summary>
        /// 3000ms轮询
        /// </summary>
        private void Timer3000msTask(object state)
        {

            // 获取流量计单位
            if (flowMeterModel.SoftwareVersion[4] < '6')
            {
                // Compares the fifth character of SoftwareVersion by char code. '5' lands here and
                // asks for one combined unit item, while '6', '7' or even 'A' go to the four
                // separate unit reads.
                this.EnqueueSendReadData("OldVersionUnit");
            }
            else
            {
                this.EnqueueSendReadData("FlowUnit");
                this.EnqueueSendReadData("PressureUnit");
                this.EnqueueSendReadData("SumFlowUnit");
                this.EnqueueSendReadData("TempUnit");
            }

        }

        /// <summary>
        /// 5000ms轮询
        /// </summary>
        private void Timer5000msTask(object state)
        {
            // Fifteen reads every five seconds refresh configuration and version data. These
            // include GetSoftVersion, which the 3000 ms task and wrapGetProductType branch on.
            this.EnqueueSendReadData("DeviceAddress");
            this.EnqueueSendReadData("WorkingMedium");
            this.EnqueueSendReadData("GetHardVersion");
            this.EnqueueSendReadData("GetSoftVersion");
            this.EnqueueSendReadData("SoftVersionMinor");
            this.EnqueueSendReadData("SoftVersionPatch");
            this.EnqueueSendReadData("ControlManner");
            this.EnqueueSendReadData("StandardTemprature");
            this.EnqueueSendReadData("ValveControl");
            this.EnqueueSendReadData("SumFlowControl");
            this.EnqueueSendReadData("CustomizedFuncLow");
            this.EnqueueSendReadData("MixedMedium");
            this.EnqueueSendReadData("PressureFullScale");
            this.EnqueueSendReadData("FlowFullScale");
            this.EnqueueSendReadData("DnParameter");
        }

        /// <summary>
        /// 获取流量计型号，老式流量计使用
        /// </summary>
        public void get1PModelName()
        {
            // Reached from wrapGetProductType when the version character is below '5'.
            this.EnqueueSendReadData("GetFlowRange");
            this.EnqueueSendReadData("OldProductType");
        }

        /// <summary>
        /// 传入命令类型，直接获取产品型号
        /// </summary>
        public void wrapGetProductType()
        {
            // SoftwareVersion[4] throws if the string is null or shorter than five characters. The
            // catch only writes to the console, so no product-type read is sent.
            try
            {
                // Example: a fifth character of '3' calls get1PModelName, '5' sends the two 5X
                // part reads, and '6' or higher sends ProductType.
                if (flowMeterModel.SoftwareVersion[4] < '5')
                {
                    // 1.0-1.9系列
                    this.get1PModelName();
                }
                else if (flowMeterModel.SoftwareVersion[4] < '6')
                {
                    // 这一部分是新式的,可以直接获取 5.x系列

                    this.EnqueueSendReadData("5XProductTypePART1");

                    this.EnqueueSendReadData("5XProductTypePART2");

                }
                else
                {
                    this.EnqueueSendReadData("ProductType");
                }

            }
            catch
            {
                Console.WriteLine("版本号有问题");

            }
        }

        /// <summary>
        /// 测试中使用的方法，主要用来获取数据
        /// </summary>
        /// <param name="functionName"></param>
        /// <param name="op"></param>
        private void wrapSendData(string functionName, OperationType op)
        {
            // Like EnqueueSendReadData, but the caller picks the operation. The data is always
            // null, so a Write sent this way carries no payload.
            string com;
            byte address;
            com = this.SerialModel.ComNum;
            // Convert.ToByte throws OverflowException for an address outside 0–255. Every send in
            // this class converts the address the same way.
            address = Convert.ToByte(this.SerialModel.Address);
            SerialPortManager.Instance.SendData(com, address, functionName, op, this,null);

        }


        /// <summary>
        /// 封装一个函数，用来数据发送给各种各样的数据
        /// 可以传入发送不同的，另一个参数用来解析不同的。
        /// </summary>
        private void EnqueueSendReadData(string functionName)
        {
           

            string com = this.SerialModel.ComNum;
            byte address = Convert.ToByte(this.SerialModel.Address);
            // All periodic requests pass through here as Reads with no payload, told apart only by
            // the item name.
            SerialPortManager.Instance.SendData(com, address, functionName, Model.OperationType.Read, this,null);
            

        }
        /// <summary>
        /// 设置流量设置值
        /// </summary>
        /// <param name="o"></param>
        private void DoSetFlow(object? o)
        {

            // Checked before anything is sent. Zero is allowed, and only values below zero are
            // refused.
            if (temporarySetPoint < 0) {

                string message = LanguageManager.Instance["CanNotInputNegativeValue"];
                MessageBox.Show(message);
                return;
            }
            
            // 特殊模式禁止发送app内控制信息
            if ( flowMeterModel.ControlMode == LanguageManager.Instance["ControlModeAnalog"])
            {
                // An exact string match against the localized analog-mode text, so it only matches
                // when ControlMode holds the text of the current language.
                MessageBox.Show(LanguageManager.Instance["MB_CanNotControlInAnologMode"]);
                return;
            }

            string com;
            byte address;
            com = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // Example: a set point of 1.0 goes out as 3F 80 00 00.
            SerialPortManager.Instance.SendData(com, address, "SetFlow", OperationType.Write, this, FloatToBytesBigEndian(this.temporarySetPoint));
        }

        // 给外界FlowMeterView使用的功能，方便FlowMeterView中添加的流量条调节
        // 开一个专门方法方便调用
        public static void SetFlowOutside(FlowMeterModel m)
        {
            // Uses the model's own ComNo, DeviceAddress and vm. Unlike DoSetFlow, it makes no
            // negative-value or control-mode check before sending SettingFlow.
            string com;
            byte address;
            com = m.ComNo;
            address = Convert.ToByte(m.DeviceAddress);
            SerialPortManager.Instance.SendData(com, address, "SetFlow", OperationType.Write, m.vm, FloatToBytesBigEndian(m.SettingFlow));

        }
        

        /// <summary>
        /// 设定介质
        /// </summary>
        /// <param name="o"></param>
        private void DoSetMedium(object? o)
        {
            // Writes the index as one big-endian word, then reads WorkingMedium back so the
            // device's value is requested again. Example: index 12 is sent as 00 0C.
            string com;
            byte address;
            com = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // *目前使用到这种方法*
            SerialPortManager.Instance.SendData(com, address, "WorkingMedium", Model.OperationType.Write, this, UshortToBytesBigEndian((ushort)this.temporaryMedium));
            SerialPortManager.Instance.SendData(com, address, "WorkingMedium", Model.OperationType.Read, this, null);

        }

        /// <summary>
        /// 开始累计流量的处理函数
        /// </summary>
        /// <param name="o"></param>
        private void DoStartSumFlow(object? o)
        {
            // The payload's high byte is the target and its low byte the action: 0x00 here, 0x01
            // to resume, 0x02 to stop. Example: target 2 sends 02 00.
            string com;
            byte address;
            com = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // 1. 当启用阀门控制，但是阀门不是寄存器，且向启用阀门
            if (this.flowMeterModel.CustomizedWorkFlow == 0 && this.temporarySumFlowObject == 1)
            {
                // Shows a message and returns without sending anything.
                MessageBox.Show("此功能为定制功能！");
                return;
            }

            // The (byte) cast keeps only the low eight bits of the target. The read that follows
            // asks for the device's new state.
            SerialPortManager.Instance.SendData(com, address, "SumFlowControl", Model.OperationType.Write, this, new byte[] { (byte)this.temporarySumFlowObject, 0x00 });
            SerialPortManager.Instance.SendData(com, address, "SumFlowControl", Model.OperationType.Read, this, null);

        }

        /// <summary>
        /// 继续流量的处理函数
        /// </summary>
        /// <param name="o"></param>
        private void DoResumeSumFlow(object? o)
        {
            string com;
            byte address;
            com = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);

            // 1. 当不支持阀门控制，但是阀门不是寄存器，且向启用阀门
            if (this.flowMeterModel.CustomizedWorkFlow == 0 && this.temporarySumFlowObject == 1)
            {
                MessageBox.Show("此功能为定制功能！");
                return;
            }
            // Low byte 0x01 resumes. Same target check and read-back as the start handler.
            SerialPortManager.Instance.SendData(com, address, "SumFlowControl", Model.OperationType.Write, this, new byte[] { (byte)this.temporarySumFlowObject, 0x01 });

            SerialPortManager.Instance.SendData(com, address, "SumFlowControl", Model.OperationType.Read, this, null);

        }

        /// <summary>
        /// 停止流量的处理函数
        /// </summary>
        /// <param name="o"></param>
        private void DoStopSumFlow(object? o)
        {
            string com;
            byte address;
            com = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);


            // 1. 不支持阀门控制，但是阀门不是寄存器，且向启用阀门
            if (this.flowMeterModel.CustomizedWorkFlow == 0 && this.temporarySumFlowObject == 1)
            {
                MessageBox.Show("此功能为定制功能！");
                return;

            }

            // Low byte 0x02 stops. Same target check and read-back as the start handler.
            SerialPortManager.Instance.SendData(com, address, "SumFlowControl", Model.OperationType.Write, this, new byte[] { (byte)this.temporarySumFlowObject, 0x02 });
            SerialPortManager.Instance.SendData(com, address, "SumFlowControl", Model.OperationType.Read, this, null);

        }

        /// <summary>
        /// 设备设置
        /// </summary>
        /// <param name="o"></param>
        private void DoDeviceSetting(object? o)
        {
            // ShowDialog blocks until the window closes. The settings window gets this whole view
            // model, while the info window below gets only the model.
            FlowMeterSettingsView flowMeterSettingsView = new FlowMeterSettingsView(this);
            flowMeterSettingsView.ShowDialog();
        }

        /// <summary>
        /// 设备信息展示
        /// </summary>
        /// <param name="o"></param>
        private void DoShowDeviceInfo(object? o)
        {
            FlowMeterInfoView flowMeterInfoView = new FlowMeterInfoView(this.flowMeterModel);
            flowMeterInfoView.ShowDialog();
        }


        // 将流量计实例的绑定的串口实例释放
        public void Dispose()
        {
            // Stopped first so no new poll is queued for a device being removed. A callback
            // already running can still finish its send.
            timer300ms?.Dispose();
            timer1000ms?.Dispose();
            timer3000ms?.Dispose();
            timer5000ms?.Dispose();
            // 将流量计实例从列表中移除
            Instances.Remove(this.flowMeterModel);
            // 从logview 和 scriptview中释放
            LogView.removeFromLogParamList(this.flowMeterModel);
            // Removal is by model reference, so these lists must hold this same object for it to
            // be found.
            ScriptView.removeFromScriptParamList(this.flowMeterModel);

        }

        private void CaptureScreenshot(UIElement element, string filePath)
        {
            // Uses the element's current RenderSize at 96 DPI, cut down to whole pixels.
            var renderTargetBitmap = new RenderTargetBitmap(
                (int)element.RenderSize.Width,
                (int)element.RenderSize.Height,
                96d, 96d,
                System.Windows.Media.PixelFormats.Pbgra32);

            renderTargetBitmap.Render(element);

            var pngBitmapEncoder = new PngBitmapEncoder();
            pngBitmapEncoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));

            // FileMode.Create overwrites any existing file. The stream closes when the method
            // returns.
            using var fileStream = new FileStream(filePath, FileMode.Create);
            pngBitmapEncoder.Save(fileStream);
        }

        /// <summary>
        /// 将接收到数据计算流量值，一般是服务器发送到硬件
        /// </summary>
        /// <param name="flowValue"> 设置流量值 </param>
        public void EnqueueSetFlow(float flowValue)
        {
            // Sends the caller's value as is, without the negative-value and analog-mode checks
            // that DoSetFlow makes.
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            SerialPortManager.Instance.SendData(comNum, address, "SetFlow", Model.OperationType.Write, this, FloatToBytesBigEndian(flowValue));
        }

        /// <summary>
        /// 将接收到的index索引值发送给下位机
        /// </summary>
        /// <param name="index"></param>
        public void EnqueueSetMedium(int index)
        {
            // Same write-then-read as DoSetMedium, with the index supplied by the caller.
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // *目前使用到这种方法*
            SerialPortManager.Instance.SendData(comNum, address, "WorkingMedium", Model.OperationType.Write, this, UshortToBytesBigEndian((ushort)(index)));
            SerialPortManager.Instance.SendData(comNum, address, "WorkingMedium", Model.OperationType.Read, this, null);
        }


        /// <summary>
        /// The write goes to the current SerialModel.Address. SerialModel is not updated here, so
        /// later sends keep using the old address until a caller changes it.
        /// </summary>
        public void EnqueueDeviceAddrSetParam(int deviceAddr)
        {
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // *目前使用到这种方法*
            SerialPortManager.Instance.SendData(comNum, address, "DeviceAddress", Model.OperationType.Write, this, UshortToBytesBigEndian((ushort)(deviceAddr)));

        }

        /// <summary>
        /// The int is cast to ushort unchecked, so values above 65535 keep only their low 16 bits;
        /// 115200 would go out as 0xC200.
        /// </summary>
        public void EnqueueDeviceBaudSetParam(int deviceBaudrate)
        {
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // *目前使用到这种方法*
            SerialPortManager.Instance.SendData(comNum, address, "CommunicateParameter", Model.OperationType.Write, this, UshortToBytesBigEndian((ushort)(deviceBaudrate)));

        }

        /// <summary>
        /// No read-back follows. The 5000 ms poll reads ControlManner again.
        /// </summary>
        public void EnqueueControlMannersSetParam(int controlMode)
        {
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // *目前使用到这种方法*
            SerialPortManager.Instance.SendData(comNum, address, "ControlManner", Model.OperationType.Write, this, UshortToBytesBigEndian((ushort)(controlMode)));

        }

        /// <summary>
        /// No read-back follows. StandardTemprature is re-read by the 5000 ms poll.
        /// </summary>
        public void EnqueueStandTempSetParam(int standTemp)
        {
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // *目前使用到这种方法*
            SerialPortManager.Instance.SendData(comNum, address, "StandardTemprature", Model.OperationType.Write, this, UshortToBytesBigEndian((ushort)(standTemp)));

        }

        /// <summary>
        /// 改变温度单位
        /// </summary>
        /// <param name="TempUnit"></param>
        public void EnqueueChangeTempUnitParam(int TempUnit)
        {
            // No read-back follows. TempUnit is re-read by the 3000 ms task only when the version
            // character is '6' or higher.
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // *目前使用到这种方法*
            SerialPortManager.Instance.SendData(comNum, address, "TempUnit", Model.OperationType.Write, this, UshortToBytesBigEndian((ushort)(TempUnit)));

        }

        /// <summary>
        /// No read-back follows. PressureUnit is polled under the same version condition as
        /// TempUnit.
        /// </summary>
        public void EnqueueChangePressureUnitParam(int pressureUnit)
        {
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // *目前使用到这种方法*
            SerialPortManager.Instance.SendData(comNum, address, "PressureUnit", Model.OperationType.Write, this, UshortToBytesBigEndian((ushort)(pressureUnit)));

        }

        /// <summary>
        /// 阀门控制流量控制处理。
        /// 高字节：决定控制的目标
        /// 低字节：决定操作
        /// </summary>
        /// <param name="controlObject"></param>
        /// <param name="controlStatus"></param>
        public void EnqueueValveControlParam(int controlObject, int controlStatus)
        {
            // The checks below run in order, and the first match shows a message and sends
            // nothing. Example: object 1 with CustomizedWorkFlow 0 stops at the first check,
            // before the pressure checks.
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);

            // 1. 当启用阀门控制，但是阀门不是寄存器，且向启用阀门
            if (this.flowMeterModel.CustomizedWorkFlow == 0 && controlObject == 1)
            {
                MessageBox.Show("此功能为定制功能！");
                return;
            }

            // 2. 当相应压力单位功能，但是控制不是寄存器 且 开启了这一功能
            if (   this.flowMeterModel.CustomizedPressureFlow == 0  && ( controlObject == 0 || controlObject == 1) && this.flowMeterModel.IsPressureController  )
            {
                // Objects 0 and 1 are refused on a pressure controller while
                // CustomizedPressureFlow is 0. The next check refuses object 2 on a flow
                // controller under the same flag.
                MessageBox.Show("此功能为定制功能！");
                return;

            }

            // 3. 当相应压力单位功能，但是控制不是寄存器 且 开启了这一功能
            if (this.flowMeterModel.CustomizedPressureFlow == 0 && controlObject == 2 && this.flowMeterModel.IsController)
            {
                MessageBox.Show("此功能为定制功能！");
                return;

            }
            // The high byte is the target and the low byte the status, each cut to eight bits.
            SerialPortManager.Instance.SendData(comNum, address, "ValveControl", Model.OperationType.Write, this, ValveControlToBytes(controlObject, controlStatus));

        }

        /// <summary>
        /// 自动校零
        /// </summary>
        public void EnqueueAutoCalibrate()
        {
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);

            // Command code 1 with data word 1.
            SerialPortManager.Instance.SendData(comNum, address, "UserCommand", OperationType.Write, this, new byte[] { 0x00, 0x01 });
            SerialPortManager.Instance.SendData(comNum, address, "UserData", OperationType.Write, this, new byte[] { 0x00, 0x01 });
        }


        /// <summary>
        /// Uses command code 7 either way. The UserData word picks start (1) or stop (2).
        /// </summary>
        public void EnqueueAverageFlow(bool start = true)
        {
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            if (start)
            {

                // 1 -> 开始平均流量

                SerialPortManager.Instance.SendData(comNum, address, "UserCommand", OperationType.Write, this, new byte[] { 0x00, 0x07 });
                SerialPortManager.Instance.SendData(comNum, address, "UserData", OperationType.Write, this, new byte[] { 0x00, 0x01 });
            }
            else
            {

                // 2 -> 停止平均流量
                SerialPortManager.Instance.SendData(comNum, address, "UserCommand", OperationType.Write, this, new byte[] { 0x00, 0x07 });
                SerialPortManager.Instance.SendData(comNum, address, "UserData", OperationType.Write, this, new byte[] { 0x00, 0x02 });

            }
        }

        public void EnqueueRestoreFactorySetting()
        {
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // Both the command and the data word are 8. No read follows, so new values arrive only
            // with the next polls.
            SerialPortManager.Instance.SendData(comNum, address, "UserCommand", OperationType.Write, this, new byte[] { 0x00, 0x08 });
            SerialPortManager.Instance.SendData(comNum, address, "UserData", OperationType.Write, this, new byte[] { 0x00, 0x08 });

        }

        public void EnqueueResetSumFlow()
        {
            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // Both the command and the data word are 2.
            SerialPortManager.Instance.SendData(comNum, address, "UserCommand", OperationType.Write, this, new byte[] { 0x00, 0x02 });
            SerialPortManager.Instance.SendData(comNum, address, "UserData", OperationType.Write, this, new byte[] { 0x00, 0x02 });

        }

        /// <summary>
        /// Builds a 64-byte payload of 16 four-byte slots starting at byte i*4. Each slot holds an
        /// index word, then a ratio word, both big-endian.
        /// </summary>
        public void EnqueueSetMixedMedium(ObservableCollection<MediumMember> list)
        {
            // 0. 先判断是不是list中的16个元素都已经填写

            if (list == null || list.Count != 16)
            {
                // Thrown before any send, so a null list or a wrong count leaves the device
                // untouched.
                throw new ArgumentException("MediumList must contain exactly 16 elements.");
            }

            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            byte[] payload = new byte[64];
            for (int i = 0; i < list.Count; i++)
            {
                var member = list[i];
                // 先把本次传入的参数转字节
                ushort indexValue = (ushort)member.Index;

                // 写入 相对应的 MixedMediumIndex
                // 注意大小端：protocol 是 big-endian 可以按照 big-endian 写字节
                // high byte first, then low byte
                payload[i * 4 + 0] = (byte)((indexValue >> 8) & 0xFF);
                // Example: index 5 is written as 00 05.
                payload[i * 4 + 1] = (byte)(indexValue & 0xFF);

                // write second word = MixedMediumRatio
                int ratioInt = (int)Math.Round(member.Percentage * 100.0f);
                // The percentage is scaled by 100 and rounded, so 12.34 becomes 1234 (0x04D2). The
                // ushort cast wraps anything outside 0–65535 instead of failing.
                ushort ratioWord = (ushort)ratioInt;

                payload[i * 4 + 2] = (byte)((ratioWord >> 8) & 0xFF);
                payload[i * 4 + 3] = (byte)(ratioWord & 0xFF);
            }

            // 先发送写入的消息
            SerialPortManager.Instance.SendData(comNum, address, "MixedMedium", OperationType.Write, this, payload);
            // 发送自动设定命令
            SerialPortManager.Instance.SendData(comNum, address, "UserCommand", OperationType.Write, this, new byte[] { 0x00, 0x03 });
            // After the table comes command 3 with data 1.
            SerialPortManager.Instance.SendData(comNum, address, "UserData", OperationType.Write, this, new byte[] { 0x00, 0x01 });

            // 发送工作介质特殊字段
            SerialPortManager.Instance.SendData(comNum, address, "WorkingMedium", OperationType.Write, this, new byte[] { 0x00, 0x00 });

            // WorkingMedium is written as 0 after the mixture table and command, then read back.
            SerialPortManager.Instance.SendData(comNum, address, "WorkingMedium", OperationType.Read, this, null);

        }

        public void EnqueueSetDnParam(ushort DnParam)
        {

            string comNum;
            byte address;
            comNum = this.SerialModel.ComNum;
            address = Convert.ToByte(this.SerialModel.Address);
            // DnParam is already a ushort, so nothing is cut. No read-back follows, and the 5000
            // ms poll reads DnParameter.
            SerialPortManager.Instance.SendData(comNum, address, "DnParameter", OperationType.Write, this, UshortToBytesBigEndian(DnParam));
        }

        /// <summary>
        /// 获取浮点数按大端序传输时的字节数组
        /// </summary>
        /// <param name="value">要转换的浮点数</param>
        /// <returns>大端序字节数组</returns>
        public static byte[] FloatToBytesBigEndian(float value)
        {
            // 将浮点数转换为字节数组（默认小端序）
            byte[] bytesLittleEndian = BitConverter.GetBytes(value);

            // 如果是小端序系统，则反转数组
            if (BitConverter.IsLittleEndian)
            {
                // GetBytes returns bytes in machine order, so reversing on little-endian hosts
                // yields big-endian order. Big-endian hosts already match.
                Array.Reverse(bytesLittleEndian);
            }

            return bytesLittleEndian;
        }

        /// <summary>
        /// 发送下位机两个byte的情况，两个byte高位(high) -> 低位(low)
        /// </summary>
        /// <param name="high">高位byte</param>
        /// <param name="low">低位byte</param>
        /// <returns></returns>
        public static byte[] ValveControlToBytes(int high, int low)
        {
            byte[] bytes = new byte[2];

            // Each argument fills one byte, keeping its low eight bits, so no endianness handling
            // is needed. Example: 258 becomes 0x02.
            bytes[0] = (byte)high;
            bytes[1] = (byte)low;

            return bytes;


        }

        /// <summary>
        /// 将ushort按大端序转换为字节数组发送给下位机
        /// </summary>
        /// <param name="value">要转换的ushort值</param>
        /// <returns>大端序字节数组</returns>
        public static byte[] UshortToBytesBigEndian(ushort value)
        {
            // 将ushort转换为字节数组（默认小端序）
            byte[] bytesLittleEndian = BitConverter.GetBytes(value);

            // 如果是小端序系统，则反转数组
            if (BitConverter.IsLittleEndian)
            {
                // Example: 300 (0x012C) comes back from GetBytes as 2C 01 and is sent as 01 2C
                // after the reverse.
                Array.Reverse(bytesLittleEndian);
            }

            return bytesLittleEndian;
        }

    }


}
