/*
 * Backs the tools page, which has two parts: a converter between single-precision floats and their
 * four hex bytes, and a builder for read and write register packets. Each command is a CommandBase
 * whose executor is one private method here and whose can-execute test always returns true. Inputs
 * arrive as strings through bound properties and are parsed as hex. They are passed to
 * IxraliaDataPacker, and the resulting packet text is written back to notifying properties for the
 * view. Bad input to the packet builders is logged or reported in a message box, while the float
 * converters drop it silently.
 */
using HandyControl.Controls;
using Serilog;
using System;
using System.Collections.Generic;
using System.Globalization;
using GarteRio.Common;
using GarteRio.View;
using GarteRio.ViewModel;

namespace GarteRio.ViewModel
{
    public class ToolViewModel:NotifyBase
    {
        /// <summary>
        /// Takes a key into _Tools as its parameter. Unknown keys leave CurrentTool unchanged, and
        /// null throws on ToString.
        /// </summary>
        public CommandBase ToolChangedCommand { get;set; }
        public CommandBase HexStringToFloatCommand { get; set; } = new CommandBase();
        public CommandBase HexBytesToFloatCommand { get; set; } = new CommandBase();
        public CommandBase FloatToHexBytesCommand { get; set; } = new CommandBase();

        public CommandBase GenerateCommand { get; set; } = new CommandBase();

        public CommandBase GenerateWriteRegisterCommand { get; set; } = new CommandBase();

        public CommandBase GenerateReadRegisterCommand { get; set; } = new CommandBase();


        public ToolViewModel()
        {
            ToolChangedCommand = new CommandBase();
            ToolChangedCommand.DoExcute = new Action<Object>(this.DoToolChanged);
            ToolChangedCommand.DoCanExcute = (o) => { return true; };


            HexStringToFloatCommand.DoExcute = new Action<Object>(this.DoHexStringToFloatConvert);
            HexStringToFloatCommand.DoCanExcute = (o) => { return true; };

            HexBytesToFloatCommand.DoExcute = new Action<Object>(this.DoHexBytesToFloatConvert);
            HexBytesToFloatCommand.DoCanExcute = (o) => { return true; };

            FloatToHexBytesCommand.DoExcute = new Action<Object>(this.DoFloatToHexBytesConvert);
            FloatToHexBytesCommand.DoCanExcute = (o) => { return true; };

            GenerateCommand = new CommandBase();
            GenerateCommand.DoExcute = new Action<Object>(this.DoGenerateList);
            GenerateCommand.DoCanExcute = (o) => { return true; };

            GenerateWriteRegisterCommand = new CommandBase();
            GenerateWriteRegisterCommand.DoExcute = new Action<Object>(this.DoGenerateWriteRegister);
            GenerateWriteRegisterCommand.DoCanExcute = (o) => { return true; };

            GenerateReadRegisterCommand = new CommandBase();
            GenerateReadRegisterCommand.DoExcute = new Action<Object>(this.DoGenerateReadRegister);
            GenerateReadRegisterCommand.DoCanExcute = (o) => { return true; };


            // This works because _Tools is a field initializer, filled before this constructor
            // body runs.
            DoToolChanged("FloatConvertView");
        }

        /// <summary>
        /// Each tool view is created once per ToolViewModel and reused, so switching back shows the
        /// same instance.
        /// </summary>
        private readonly Dictionary<string, object> _Tools = new Dictionary<string, object> 
        { 
            { "FloatConvertView",new FloatConvertView()},
            { "ComCommandView",new ComCommandView()}
        };


        private void DoToolChanged(Object o)
        {
            if (_Tools.TryGetValue(o.ToString(),out var view))
            {
                CurrentTool = view;
            }
        }

        /// <summary>
        /// Fills all nineteen packet properties for one device address with function code 3 or 4,
        /// each a read of a fixed register block. SetFuncCode must be exactly the text 03 or 04, so
        /// 3 or 0x03 leave the previous packets untouched. The address is read as hex: 1A gives
        /// device 26, and 100 overflows a byte and ends in the check-address message.
        /// </summary>
        private void DoGenerateList(Object o)
        {
            try
            {
                // An address never entered is null, which Convert would read as 0; as empty text
                // it throws into the check-address message below.
                byte addr = Convert.ToByte(SetDevAddr ?? string.Empty, 16);

                // The call arguments are decimal, so the figures 2C, 2D, 2E, 66 and 68 in the
                // Chinese comments are hex for 44, 45, 46, 102 and 104. The 04 branch builds the
                // same nineteen requests with function code 4 instead of 3.
                if (SetFuncCode == "03")
                {
                    // 标准体积流量: 寄存器0，长度2字节
                    StandFlowPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 0, 2);
                    // 工况体积流量: 寄存器2，长度2字节
                    WorkFlowPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 2, 2);
                    // 压力: 寄存器4，长度2字节
                    PressurePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 4, 2);
                    // 体积总量: 寄存器6，长度2字节
                    SumFlowPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 6, 2);
                    // 温度: 寄存器8，长度2字节
                    TempPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 8, 2);
                    // 电量: 寄存器10，长度1字节
                    BatteryPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 10, 1);
                    // 状态: 寄存器11，长度1字节
                    StatePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 11, 1);
                    // 激励总量: 寄存器12，长度4字节
                    SumFlowDoublePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 12, 4);
                    // 设备号: 寄存器32，长度1字节
                    DevAddrPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 32, 1);
                    // 标准温度: 寄存器34，长度1字节
                    StandTempPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 34, 1);
                    // 波特率: 寄存器35，长度1字节
                    BaudRatePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 35, 1);
                    // 设定流量: 寄存器40，长度2字节
                    SetFlowPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 40, 2);
                    // 工作模式: 寄存器42，长度1字节
                    WorkModePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 42, 1);
                    // 当前介质索引: 寄存器43，长度1字节
                    MediumIndexPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 43, 1);
                    // 用户命令: 寄存器2C，长度1字节
                    UserCommandPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 44, 1);
                    // 用户数据: 寄存器2D，长度1字节
                    UserDataPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 45, 1);
                    // 流量控制模式: 寄存器2E，长度1字节
                    FlowControlModePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 46, 1);
                    // 满量程: 寄存器66，长度2字节
                    FullScalePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 102, 2);
                    // 满量程单位: 寄存器68，长度1字节
                    FullScaleUnitPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 3, 104, 1);
                }
                else if (SetFuncCode == "04")
                {
                    // 标准体积流量: 寄存器0，长度2字节
                    StandFlowPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 0, 2);
                    // 工况体积流量: 寄存器2，长度2字节
                    WorkFlowPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 2, 2);
                    // 压力: 寄存器4，长度2字节
                    PressurePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 4, 2);
                    // 体积总量: 寄存器6，长度2字节
                    SumFlowPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 6, 2);
                    // 温度: 寄存器8，长度2字节
                    TempPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 8, 2);
                    // 电量: 寄存器10，长度1字节
                    BatteryPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 10, 1);
                    // 状态: 寄存器11，长度1字节
                    StatePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 11, 1);
                    // 激励总量: 寄存器12，长度4字节
                    SumFlowDoublePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 12, 4);
                    // 设备号: 寄存器32，长度1字节
                    DevAddrPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 32, 1);
                    // 标准温度: 寄存器34，长度1字节
                    StandTempPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 34, 1);
                    // 波特率: 寄存器35，长度1字节
                    BaudRatePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 35, 1);
                    // 设定流量: 寄存器40，长度2字节
                    SetFlowPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 40, 2);
                    // 工作模式: 寄存器42，长度1字节
                    WorkModePacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 42, 1);
                    // 当前介质索引: 寄存器43，长度1字节
                    MediumIndexPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 43, 1);
                    // 用户命令: 寄存器2C，长度1字节
                    UserCommandPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 44, 1);
                    // 用户数据: 寄存器2D，长度1字节
                    UserDataPacket =IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 45, 1);
                    // 流量控制模式: 寄存器2E，长度1字节
                    FlowControlModePacket =IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 46, 1);
                    // 满量程: 寄存器66，长度2字节
                    FullScalePacket =IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 102, 2);
                    // 满量程单位: 寄存器68，长度1字节
                    FullScaleUnitPacket = IxraliaDataPacker.GenerateReadRegPacket(addr, 4, 104, 1);
                }
                else
                {
                    // Any other function code returns without touching the packets or showing a
                    // message.
                    return;
                }
            }
            catch
            {
                // The bare catch also takes failures from IxraliaDataPacker, which are reported
                // with the same check-address text.
                MessageBox.Show(LanguageManager.Instance["MB_CheckAddr"]);
            }

        }

        /// <summary>
        /// Builds one write request from five hex text fields. The address and function code must
        /// fit a byte, and the register address and length must fit a UInt16, so 0028 gives
        /// register 40 and 10000 overflows. The data text is turned into bytes by
        /// IxraliaDataPacker.
        /// </summary>
        private void DoGenerateWriteRegister(Object o)
        {
            // Only null is rejected here. Empty text passes, then fails in the parse below, which
            // shows the format message instead of the not-empty one.
            if (WriteRegSettingAddr == null || WriteRegSettingFuncCode == null || WriteRegSettingRegAddr == null || WriteRegSettingRegLen == null || WriteRegSettingBytesToWrite == null)
            {
                MessageBox.Show(LanguageManager.Instance["MB_NotEmpty"]);
                return;
            }

            try
            {
                byte addr = Convert.ToByte(WriteRegSettingAddr, 16);
                byte funcCode = Convert.ToByte(WriteRegSettingFuncCode, 16);
                UInt16 regAddr = Convert.ToUInt16(WriteRegSettingRegAddr, 16);
                UInt16 length = Convert.ToUInt16(WriteRegSettingRegLen, 16);
                byte[] bytesToWrite = IxraliaDataPacker.ConvertHexStringToByteArray(WriteRegSettingBytesToWrite);

                // WriteRegResult is replaced only when every parse and the packer succeed.
                WriteRegResult = IxraliaDataPacker.GenerateWritePacket(addr, funcCode, regAddr, length, bytesToWrite);
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user only sees the format hint;
                // WriteRegResult keeps its previous packet.
                Log.Error($"发生了异常，异常值为 {ex}.");
                MessageBox.Show(LanguageManager.Instance["MB_CheckFormat"]);
                return;
            }
        }

        /// <summary>
        /// Unlike the write builder there is no empty check; every bad input is left to the catch.
        /// A field never filled in is null, which Convert would read as 0, so it is read as empty
        /// text, which throws.
        /// </summary>
        private void DoGenerateReadRegister(Object o)
        {
            try
            {
                byte addr = Convert.ToByte(ReadRegSettingAddr ?? string.Empty, 16);
                byte funcCode = Convert.ToByte(ReadRegSettingFuncCode ?? string.Empty, 16);
                UInt16 regAddr = Convert.ToUInt16(ReadRegSettingRegAddr ?? string.Empty, 16);
                UInt16 length = Convert.ToUInt16(ReadRegSettingRegLen ?? string.Empty, 16);

                // The limits are the same as in the write builder: a byte for the address and
                // function code, and a UInt16 for the register address and length, all read as
                // hex, so length 0A is passed as 10.
                ReadRegResult = IxraliaDataPacker.GenerateReadRegPacket(addr, funcCode, regAddr, length);
            }
            catch (Exception ex)
            {
                Log.Error($"发生了异常，异常值为 {ex}.");
                MessageBox.Show(LanguageManager.Instance["MB_CheckFormat"]);
                return;
            }


        }
        /// <summary>
        /// Reads up to eight hex digits as the raw bits of a single-precision float, most
        /// significant digit first: 41200000 gives 10 and C0000000 gives -2. Fewer digits are
        /// zero-filled on the left, so 1 gives the smallest denormal. Blank input does nothing.
        /// </summary>
        private void DoHexStringToFloatConvert(Object o)
        {
            if (string.IsNullOrWhiteSpace(HexString))
                return;

            try
            {
                // HexNumber accepts the full 32 bits, so a leading digit from 8 to F gives a
                // negative int whose bits still carry the float's sign. Nine or more digits, or a
                // 0x prefix, throw and are ignored below.
                int intValue = int.Parse(HexString, NumberStyles.HexNumber);
                // GetBytes and ToSingle use the same machine byte order, so this pair only
                // reinterprets the bits, and the result does not depend on endianness.
                float floatValue = BitConverter.ToSingle(BitConverter.GetBytes(intValue), 0);
                // ToString uses the current culture, so the decimal separator follows the system
                // setting.
                FloatValue = floatValue.ToString();
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
        }
        /// <summary>
        /// Joins the four byte fields with HexByte1 as the most significant byte, then decodes them
        /// as DoHexStringToFloatConvert does: 41, 20, 00, 00 give 10. A blank field, or one not
        /// exactly two characters long, ends the call silently, and HexString is not updated.
        /// </summary>
        private void DoHexBytesToFloatConvert(Object o)
        {
            if (string.IsNullOrWhiteSpace(HexByte1) ||
            string.IsNullOrWhiteSpace(HexByte2) ||
            string.IsNullOrWhiteSpace(HexByte3) ||
            string.IsNullOrWhiteSpace(HexByte4))
                return;

            if (HexByte1.Length != 2 ||
                HexByte2.Length != 2 ||
                HexByte3.Length != 2 ||
                HexByte4.Length != 2)
                return;

            string concatenatedHex = HexByte1 + HexByte2 + HexByte3 + HexByte4;

            try
            {
                // Four two-character fields cannot overflow an int, so only non-hex characters can
                // fail here, and they are swallowed.
                int intValue = int.Parse(concatenatedHex, NumberStyles.HexNumber);
                float floatValue = BitConverter.ToSingle(BitConverter.GetBytes(intValue), 0);
                FloatValue = floatValue.ToString();
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            
        }
        /// <summary>
        /// Turns the decimal text in FloatValue back into its four bytes and the joined hex string,
        /// the reverse of the two decoders: 10 gives 41 20 00 00 and HexString 41200000. Parsing
        /// follows the current culture. A null FloatValue converts to 0 and yields 00000000, while
        /// text that fails to parse is swallowed and leaves the hex fields as they were.
        /// </summary>
        private void DoFloatToHexBytesConvert(Object o)
        {
            try
            {
                float floatValue = Convert.ToSingle(FloatValue);
                byte[] bytes = BitConverter.GetBytes(floatValue);

                // Reading bytes[3] first puts the most significant byte in HexByte1 on a
                // little-endian machine, matching the order the decoders expect.
                HexByte1 = bytes[3].ToString("X2");
                HexByte2 = bytes[2].ToString("X2");
                HexByte3 = bytes[1].ToString("X2");
                HexByte4 = bytes[0].ToString("X2");

                // Each HexByte setter notifies on its own, so the view receives the four bytes
                // before the joined string.
                HexString = HexByte1 + HexByte2 + HexByte3 + HexByte4;
            }
            catch (Exception)
            {

            }
        }

        #region 工具页 绑定数据

        /// <summary>
        /// The converter fields notify the view on every set, and the three converter commands read
        /// and write them directly, so one conversion refreshes the other fields at once.
        /// </summary>
        private string _HexString;
        private string _HexByte1;
        private string _HexByte2;
        private string _HexByte3;
        private string _HexByte4;
        private string _FloatValue;

        public string HexString
        {
            get { return _HexString; }
            set { _HexString = value; DoNotify("HexString"); }
        }

        public string HexByte1
        {
            get { return _HexByte1; }
            set { _HexByte1 = value; DoNotify("HexByte1"); }
        }
        public string HexByte2
        {
            get { return _HexByte2; }
            set { _HexByte2 = value; DoNotify("HexByte2"); }
        }
        public string HexByte3
        {
            get { return _HexByte3; }
            set { _HexByte3 = value; DoNotify("HexByte3"); }
        }
        public string HexByte4
        {
            get { return _HexByte4; }
            set { _HexByte4 = value; DoNotify("HexByte4"); }
        }

        public string FloatValue
        {
            get { return _FloatValue; }
            set { _FloatValue = value; DoNotify("FloatValue"); }
        }

        /// <summary>
        /// These are plain inputs without change notification, read only when
        /// GenerateReadRegisterCommand runs.
        /// </summary>
        public string ReadRegSettingAddr { get; set; }
        public string ReadRegSettingFuncCode { get; set; }
        public string ReadRegSettingRegAddr { get; set; }
        public string ReadRegSettingRegLen { get; set; }

        private string _ReadRegResult;

        /// <summary>
        /// Receives the packet text from IxraliaDataPacker and notifies the view.
        /// </summary>
        public string ReadRegResult
        {
            get { return _ReadRegResult; }
            set { _ReadRegResult = value; DoNotify("ReadRegResult"); }
        }

        /// <summary>
        /// Inputs for the write builder, without notification and read only by
        /// DoGenerateWriteRegister; all five must be non-null for it to go on.
        /// </summary>
        public string WriteRegSettingAddr { get; set; }
        public string WriteRegSettingFuncCode { get; set; }
        public string WriteRegSettingRegAddr { get; set; }
        public string WriteRegSettingRegLen { get; set; }
        public string WriteRegSettingBytesToWrite { get; set; }

        private string _WriteRegResult;

        public string WriteRegResult
        {
            get { return _WriteRegResult; }
            set { _WriteRegResult = value; DoNotify("WriteRegResult"); }
        }


        /// <summary>
        /// Like the register inputs, the address and function code for the packet list raise no
        /// notification and are read only by DoGenerateList.
        /// </summary>
        private string _SetDevAddr;

        public string SetDevAddr
        {
            get { return _SetDevAddr; }
            set { _SetDevAddr = value; }
        }

        private string _SetFuncCode;

        public string SetFuncCode
        {
            get { return _SetFuncCode; }
            set { _SetFuncCode = value; }
        }

        /// <summary>
        /// Nineteen output properties, one per register request that DoGenerateList builds, each
        /// notifying on set. They are overwritten together in one run, and only when the function
        /// code is 03 or 04.
        /// </summary>
        private string _StandFlowPacket;

        public string StandFlowPacket
        {
            get { return _StandFlowPacket; }
            set { _StandFlowPacket = value; DoNotify("StandFlowPacket"); }
        }

        private string _WorkFlowPacket;

        public string WorkFlowPacket
        {
            get { return _WorkFlowPacket; }
            set { _WorkFlowPacket = value; DoNotify("WorkFlowPacket"); }
        }

        private string _PressurePacket;

        public string PressurePacket
        {
            get { return _PressurePacket; }
            set { _PressurePacket = value; DoNotify("PressurePacket"); }
        }

        private string _SumFlowPacket;

        public string SumFlowPacket
        {
            get { return _SumFlowPacket; }
            set { _SumFlowPacket = value; DoNotify("SumFlowPacket"); }
        }

        private string _TempPacket;

        public string TempPacket
        {
            get { return _TempPacket; }
            set { _TempPacket = value; DoNotify("TempPacket"); }
        }

        private string _BatteryPacket;

        public string BatteryPacket
        {
            get { return _BatteryPacket; }
            set { _BatteryPacket = value; DoNotify("BatteryPacket"); }
        }

        private string _StatePacket;

        public string StatePacket
        {
            get { return _StatePacket; }
            set { _StatePacket = value; DoNotify("StatePacket"); }
        }

        private string _SumFlowDoublePacket;

        public string SumFlowDoublePacket
        {
            get { return _SumFlowDoublePacket; }
            set { _SumFlowDoublePacket = value; DoNotify("SumFlowDoublePacket"); }
        }

        private string _DevAddrPacket;

        public string DevAddrPacket
        {
            get { return _DevAddrPacket; }
            set { _DevAddrPacket = value; DoNotify("DevAddrPacket"); }
        }

        private string _StandTempPacket;

        public string StandTempPacket
        {
            get { return _StandTempPacket; }
            set { _StandTempPacket = value; DoNotify("StandTempPacket"); }
        }

        private string _BaudRatePacket;

        public string BaudRatePacket
        {
            get { return _BaudRatePacket; }
            set { _BaudRatePacket = value; DoNotify("BaudRatePacket"); }
        }

        private string _SetFlowPacket;

        public string SetFlowPacket
        {
            get { return _SetFlowPacket; }
            set { _SetFlowPacket = value; DoNotify("SetFlowPacket"); }
        }

        private string _WorkModePacket;

        public string WorkModePacket
        {
            get { return _WorkModePacket; }
            set { _WorkModePacket = value; DoNotify("WorkModePacket"); }
        }
        private string _MediumIndexPacket;

        public string MediumIndexPacket
        {
            get { return _MediumIndexPacket; }
            set { _MediumIndexPacket = value; DoNotify("MediumIndexPacket"); }
        }

        private string _UserCommandPacket;

        public string UserCommandPacket
        {
            get { return _UserCommandPacket; }
            set { _UserCommandPacket = value; DoNotify("UserCommandPacket"); }
        }

        private string _UserDataPacket;

        public string UserDataPacket
        {
            get { return _UserDataPacket; }
            set { _UserDataPacket = value; DoNotify("UserDataPacket"); }
        }

        private string _FlowControlModePacket;

        public string FlowControlModePacket
        {
            get { return _FlowControlModePacket; }
            set { _FlowControlModePacket = value; DoNotify("FlowControlModePacket"); }
        }

        private string _FullScalePacket;

        public string FullScalePacket
        {
            get { return _FullScalePacket; }
            set { _FullScalePacket = value; DoNotify("FullScalePacket"); }
        }

        private string _FullScaleUnitPacket;

        public string FullScaleUnitPacket
        {
            get { return _FullScaleUnitPacket; }
            set { _FullScaleUnitPacket = value; DoNotify("FullScaleUnitPacket"); }
        }

        #endregion


        /// <summary>
        /// Holds one of the _Tools instances; the constructor sets it to the float converter view,
        /// and ToolChangedCommand switches it.
        /// </summary>
        private Object _currentTool;

        public Object CurrentTool
        {
            get { return _currentTool; }
            set { _currentTool = value; DoNotify("CurrentTool"); }
        }

    }
}
