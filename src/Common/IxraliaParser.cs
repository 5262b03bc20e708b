/*
 * Decodes Modbus RTU replies from a flow meter and writes the values into the FlowMeterModel given
 * to the constructor. ParseReceivedData picks a handler by the reply's function code. Read replies
 * are checked for byte count and CRC, stripped of header and CRC, then decoded by the name of the
 * request that was sent, since the reply itself does not say which register it holds. Write
 * replies are checked and logged, and a multi-register write may show a confirmation popup. The
 * only state kept across calls is the first half of a two-part product type, which has to arrive
 * before the second half.
 */
using System;
using System.Linq;
using System.Windows;
using GarteRio.Model;
using HandyControl.Controls;
using HandyControl.Data;

namespace GarteRio.Common
{
    public class IxraliaParser : IParser
    {
        /// <summary>
        /// Every decoded value is written into this model, and the GetSoftVersion case also calls
        /// through its vm.
        /// </summary>
        public FlowMeterModel model { get; set; }

        /// <summary>
        /// Set when the first 8 bytes of a 5X product type arrive and cleared once the second half
        /// has been combined with them, so a second half that arrives alone is not decoded.
        /// </summary>
        private bool Is5XPdtPart1Received = false;
        /// <summary>
        /// Holds the 16-byte 5X product type: bytes 0-7 come from the PART1 reply and bytes 8-15
        /// from the PART2 reply.
        /// </summary>
        private byte[] Pdt5XData = new byte[16];

        public IxraliaParser(FlowMeterModel _model)
        {
            model = _model;
        }
        /// <summary>
        /// sentFunction names the request this buffer answers; it decides how read-register data is
        /// decoded and whether a write confirmation popup is shown. Buffers shorter than 2 bytes
        /// are dropped before the function code is read.
        /// </summary>
        public void ParseReceivedData(string sentFunction, byte[] buffer)
        {
            if (buffer == null || buffer.Length < 2)
            {
                Console.WriteLine("无效的数据包。");
                return;
            }

            // In Modbus RTU byte 0 is the slave address and byte 1 the function code, so this byte
            // picks the reply layout.
            byte functionCode = buffer[1];

            switch (functionCode)
            {
                // Read holding registers (0x03) and read input registers (0x04) replies share one
                // layout, so both go to the same parser.
                case 0x03:
                case 0x04:
                    parseReadRegistersResponse(sentFunction, buffer);
                    break;

                case 0x06:
                    parseWriteSingleRegisterResponse(sentFunction, buffer);
                    break;

                case 0x10:
                    parseWriteMultipleRegistersResponse(sentFunction, buffer);
                    break;

                default:
                    Console.WriteLine($"未处理的功能码: {functionCode}");
                    break;
            }
        }

        private void parseReadRegistersResponse(string sentFunction, byte[] buffer)
        {
            // Example: a reply to a read of 2 registers is address, function, 0x04, four data
            // bytes and two CRC bytes, 9 bytes in all, so 4 == 9 - 5 passes.
            int byteCount = buffer[2];

            // Check if the received ByteCount matches the rest of the packet length
            if (byteCount != buffer.Length - 5) // [SlaveAddr] + [FunctionCode] + [ByteCount] + 2 bytes for CRC
            {
                Console.WriteLine($"Invalid byte count: Expected {byteCount}, but got {buffer.Length - 5}.");
                return;
            }
            // Check CRC
            if (!isCrcPassed(buffer)) return;

            Console.WriteLine("Byte count and CRC OK. Parsing data...");

            // Extract data
            byte[] registerData = new byte[byteCount];
            // Only the data bytes between the 3-byte header and the CRC are passed on, so every
            // decoder below sees register contents starting at index 0.
            Array.Copy(buffer, 3, registerData, 0, byteCount);
            Console.WriteLine($"读取输入寄存器的数据: {BitConverter.ToString(registerData)}");
            parseSpecificFunctions(sentFunction, registerData);
        }
        /// <summary>
        /// Register data is big-endian, so each decoder passes true for
        /// most-significant-byte-first. A float needs exactly 4 bytes and a ushort exactly 2,
        /// otherwise the helpers log and give 0, so each request must read the matching number of
        /// registers. Unknown names are only logged.
        /// </summary>
        private void parseSpecificFunctions(string functionName, byte[] data)
        {
            switch (functionName)
            {
                case "PollTask":
                    parsePollDataReceived(data);
                    break;
                case "StandardFlow":
                    model.StandardFlow = byteToFloat(data, true);
                    Console.WriteLine($"收到 StandardFlow 应答报文，为 {model.StandardFlow}");
                    break;
                case "WorkingFlow":
                    model.WorkingFlow = byteToFloat(data, true);
                    Console.WriteLine($"收到 WorkingFlow 应答报文，为 {model.WorkingFlow}");
                    break;
                case "Pressure":
                    model.Pressure = byteToFloat(data, true);
                    Console.WriteLine($"收到 Pressure 应答报文，为 {model.Pressure}");
                    break;
                case "Temperature":
                    model.Temperature = byteToFloat(data, true);
                    Console.WriteLine($"收到 Temperature 应答报文，为 {model.Temperature}");
                    break;
                case "SumFlow":
                    model.SumFlow = byteToFloat(data, true);
                    Console.WriteLine($"收到 SumFlow 应答报文，为 {model.SumFlow}");
                    break;
                case "SetFlow":
                    model.SettingFlow = byteToFloat(data, true);
                    Console.WriteLine($"收到 SetFlow 应答报文，为 {model.SettingFlow}");
                    break;
                case "WorkingMedium":
                    // The medium code is turned into a name by MediumCollection, and only the name
                    // is kept in the model.
                    model.Medium = MediumCollection.GetMediumName(byteToUINT16(data, true));
                    Console.WriteLine($"收到 WorkingMedium 应答报文，为 " + model.Medium);
                    break;
                case "GetHardVersion":
                    // Versions are shown as four hex digits: a register value of 0x0102 becomes
                    // "0x0102".
                    ushort hardwareVersion = byteToUINT16(data, true);
                    model.HardwareVersion = $"0x{hardwareVersion:X4}";
                    Console.WriteLine("收到 GetHardVersion 应答报文，为 " + model.HardwareVersion);
                    break;
                case "GetSoftVersion":
                    ushort softwareVersion = byteToUINT16(data, true);
                    model.SoftwareVersion = $"0x{softwareVersion:X4}";
                    Console.WriteLine("收到 GetSoftVersion 应答报文，为 " + model.SoftwareVersion);
                    // SoftwareVersion is set before this call, so wrapGetProductType already sees
                    // the new version.
                    model.vm.wrapGetProductType();
                    break;
                case "SoftVersionMinor":
                    ushort softwareVersionMinor = byteToUINT16(data, true);
                    model.SoftVersionMinor = $"0x{softwareVersionMinor:X4}";
                    Console.WriteLine($"收到 SoftVersionMinor 应答报文，为 {softwareVersionMinor}");
                    break;
                case "SoftVersionPatch":
                    ushort softwareVersionPatch = byteToUINT16(data, true);
                    model.SoftVersionPatch = $"0x{softwareVersionPatch:X4}";
                    Console.WriteLine($"收到 SoftVersionPatch 应答报文，为 {softwareVersionPatch}");
                    break;
                case "ControlManner":
                    ushort controlMode = byteToUINT16(data, true);
                    // Codes other than 0 and 1 leave ControlMode as it was, and the log line then
                    // prints the earlier value.
                    switch (controlMode)
                    {
                        case 0:
                            model.ControlMode = LanguageManager.Instance["ControlModeDigital"];
                            break;
                        case 1:
                            model.ControlMode = LanguageManager.Instance["ControlModeAnalog"];
                            break;
                        default:
                            break;
                    }
                    Console.WriteLine("收到 ControlManner 应答报文，为 " + model.ControlMode);
                    break;
                case "StandardTemprature":
                    ushort standardTemp = byteToUINT16(data, true);
                    // The raw register value is used as the key into the unit table; the pressure,
                    // flow, total and temperature unit cases below follow the same pattern.
                    model.StandConditionTemp = DataTableModel.StandardTempDic[standardTemp];
                    Console.WriteLine("收到 StandardTemprature 应答报文，为 " + model.StandConditionTemp);
                    break;
                case "ValveControl":
                    parseValveControl(data);
                    Console.WriteLine("收到 ValveControl 应答报文，为 " + model.ValveControlObject + " - " + model.ValveControlStatus);
                    break;
                case "SumFlowControl":
                    parseSumFlowControl(data);
                    Console.WriteLine("收到 SumFlowControl 应答报文，为 " + model.SumFlowControlObject + " - " + model.SumFlowControlStatus);
                    break;
                case "PressureUnit":
                    ushort pressureUnit = byteToUINT16(data, true);
                    model.PressureUnit = DataTableModel.PressureUnitDic[pressureUnit];
                    Console.WriteLine("收到 PressureUnit 应答报文，为 " + model.PressureUnit);
                    break;
                case "FlowUnit":
                    ushort flowUnit = byteToUINT16(data, true);
                    model.FlowUnit = DataTableModel.FlowUnitDic[flowUnit];
                    // One flow-unit code fills both the standard and the working flow unit from
                    // two parallel tables.
                    model.WorkFlowUnit = DataTableModel.WorkFlowUnitDic[flowUnit];
                    Console.WriteLine("收到 FlowUnit 应答报文，为 " + model.FlowUnit);
                    break;
                case "SumFlowUnit":
                    ushort sumFlowUnit = byteToUINT16(data, true);
                    model.SumFlowUnit = DataTableModel.VolumeUnitDic[sumFlowUnit];
                    Console.WriteLine("收到 SumFlowUnit 应答报文，为 " + model.SumFlowUnit);
                    break;
                case "TempUnit":
                    ushort tempUnit = byteToUINT16(data, true);
                    model.TempUnit = DataTableModel.TempUnitDic[tempUnit];
                    Console.WriteLine("收到 TempUnit 应答报文，为 " + model.TempUnit);
                    break;
                case "ProductType":
                    var productInfo = new ProductInfo();
                    (string simpleModel, string longModel) info = productInfo.GetProductInfoFromModbus(data);
                    model.ModelName = info.simpleModel;
                    model.ModelNameLong = info.longModel;
                    judgeControler(model.ModelName);
                    // Visible only when the first "C" sits at index 1 to 8: for "ABC-1" IndexOf
                    // gives 2 and the control is shown, while a leading "C" (0), no "C" (-1) or a
                    // later one hides it. judgeControler only asks whether a "C" occurs anywhere.
                    if (info.simpleModel.IndexOf("C") > 0 && info.simpleModel.IndexOf("C") < 9)
                    {
                        model.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        model.Visibility = Visibility.Hidden;
                    }
                    Console.WriteLine("收到 ProductType 应答报文，为 " + model.ModelName);
                    break;
                case "MixedMedium":
                    parseMixedMediumRegister(data);
                    Console.WriteLine($"收到 MixedMedium 应答报文，为 {model.MixedMediumList}");
                    break;
                case "Exception":
                    parseException(data);
                    Console.WriteLine($"收到 Exception 应答报文，为 TempState: {model.TempState} - PressureState: {model.PressureState} - FlowState: {model.FlowState}");
                    break;
                case "OldProductType":
                    // The name ends with the FlowRange and FlowUnit already in the model, so the
                    // GetFlowRange and unit replies must be handled first for that suffix to be
                    // current; a wrong-length reply makes the first part "N/A".
                    model.ModelName = parseOldProductType(data) + "-" + model.FlowRange + model.FlowUnit;
                    judgeControler(model.ModelName);
                    Console.WriteLine("收到 OldProductType 应答报文，为 " + model.ModelName);
                    break;
                case "OldVersionUnit":
                    // Only the low byte of the first register carries the unit code.
                    byte unit = data[1];
                    parseOldVersionUnit(unit);
                    Console.WriteLine($"收到 OldVersionUnit 应答报文，为 {unit}");
                    break;
                case "5XProductTypePART1":
                    // The first 8 bytes of this reply fill the front half of Pdt5XData; a repeated
                    // PART1 simply overwrites it.
                    Array.Copy(data, 0, Pdt5XData, 0, 8);
                    Is5XPdtPart1Received = true;
                    break;
                case "5XProductTypePART2":
                    string simpleModelName = "";
                    string longModelName = "";
                    // Without a preceding PART1 the names stay empty, the model's names are
                    // untouched, and judgeControler("") clears both controller flags.
                    if (Is5XPdtPart1Received)
                    {
                        Array.Copy(data, 0, Pdt5XData, 8, 8);
                        Pdt5x.ParsePDT5X(Pdt5XData, ref simpleModelName, ref longModelName);
                        model.ModelName = simpleModelName;
                        model.ModelNameLong = longModelName;
                        // Clearing the flag means each PART2 needs its own fresh PART1.
                        Is5XPdtPart1Received = false;
                    }
                    judgeControler(simpleModelName);
                    Console.WriteLine("收到 5XProductTypePART2 应答报文，为 " + simpleModelName + "  - " + longModelName);
                    break;
                case "CustomizedFuncLow":
                    var CustomizedFuncLow = byteToUINT16(data, true);
                    // Bit 0 flags work flow, bit 1 standard flow and bit 2 pressure flow, and each
                    // property gets 0 or 1. Example: 0x0005 sets work flow and pressure flow.
                    model.CustomizedWorkFlow = CustomizedFuncLow & 0x01;
                    model.CustomizedStandardFlow = (CustomizedFuncLow >> 1) & 0x01;
                    model.CustomizedPressureFlow = (CustomizedFuncLow >> 2) & 0x01;
                    Console.WriteLine($"收到 CustomizedFuncLow 应答报文，为第 0 位: {model.CustomizedWorkFlow}, 第 1 位: {model.CustomizedStandardFlow}, 第 2 位: {model.CustomizedPressureFlow}.");
                    break;
                case "GetFlowRange":
                    var FlowRange = byteToFloat(data, true);
                    // Stored as text in the current culture's number format; this text also
                    // becomes part of the OldProductType name.
                    model.FlowRange = Convert.ToString(FlowRange);
                    Console.WriteLine($"收到 GetFlowRange 应答报文，为 {FlowRange}.");
                    break;
                case "DeviceAddress":
                    var DeviceAddress = byteToUINT16(data, true);
                    model.DeviceAddress = Convert.ToString(DeviceAddress);
                    Console.WriteLine($"收到 DeviceAddress 应答报文，为 {DeviceAddress}.");
                    break;
                case "PressureFullScale":
                    model.DefaultPressureFullScale = byteToFloat(data, true);
                    Console.WriteLine($"收到 PressureFullScale 应答报文，为 {model.DefaultPressureFullScale}.");
                    break;
                case "FlowFullScale":
                    model.DefaultFlowFullScale = byteToFloat(data, true);
                    Console.WriteLine($"收到 FlowFullScale 应答报文，为 {model.DefaultFlowFullScale}.");
                    break;
                case "DnParameter":
                    // data[0] packs the DN address in its top 6 bits and a baud-rate code in its
                    // low 2 bits; data[1] packs the output instance code in its high nibble and
                    // the input instance code in the low one. Example: data[0] = 0x0D gives
                    // address 3 and baud code 1, and data[1] = 0x21 gives output code 2 and input
                    // code 1.
                    int addrTemp = data[0] >> 2;
                    model.DnAddress = addrTemp.ToString();
                    model.DNBaudrate = DataTableModel.DNBaudrateDic[data[0] & 0x03];
                    model.DNOutputInstance = DataTableModel.DNOutputInstanceDic[data[1] >> 4];
                    model.DNInputInstance = DataTableModel.DNInputInstanceDic[data[1] & 0x0F];
                    Console.WriteLine("收到 DnParameter 应答报文，dnAddr 为 " + model.DnAddress + ", DNBaudrate 为"
                        + model.DNBaudrate + ", " + model.DNInputInstance + ", " + model.DNOutputInstance + ".");
                    break;
                default:
                    Console.WriteLine("不应该运行到这里." + functionName);
                    break;
            }
        }

        /// <summary>
        /// A name containing "PC" marks a pressure controller, any other name containing "C" a
        /// controller, and a name without "C" neither; at most one flag ends up true.
        /// </summary>
        private void judgeControler(string simple)
        {
            if (simple.Contains("C"))
            {
                if (simple.Contains("PC"))
                {
                    model.IsController = false;
                    model.IsPressureController = true;
                }
                else
                {
                    model.IsController = true;
                    model.IsPressureController = false;
                }
            }
            else
            {
                model.IsController = false;
                model.IsPressureController = false;
            }
        }
        private void parseOldVersionUnit(byte unit)
        {
            // Pressure and temperature units are fixed for this reply; only the flow-related units
            // depend on the code.
            model.PressureUnit = "kPa";
            model.TempUnit = "℃";
            switch (unit)
            {
                case 0:
                    model.FlowUnit = "SLPM";
                    model.WorkFlowUnit = "LPM";
                    model.SumFlowUnit = "m³";
                    break;

                case 1:
                    model.FlowUnit = "SCCM";
                    model.WorkFlowUnit = "CCM";
                    model.SumFlowUnit = "L";
                    break;

                case 3:
                    model.FlowUnit = "SμLM";
                    model.WorkFlowUnit = "μLM";
                    model.SumFlowUnit = "mL";
                    break;

                // Code 2 and any unlisted code land here, which matches case 1 except that the
                // total unit is mL instead of L.
                default:
                    model.FlowUnit = "SCCM";
                    model.WorkFlowUnit = "CCM";
                    model.SumFlowUnit = "mL";
                    break;
            }
        }

        private void parseValveControl(byte[] data)
        {
            var valveControl = byteToUINT16(data, true);
            // The high byte selects what the valve controls and the low byte its state: 0x0102
            // gives work flow and closed. Values not listed leave the earlier text in the model.
            byte upperByte = (byte)(valveControl >> 8);
            byte lowerByte = (byte)(valveControl & 0xFF);

            switch (upperByte)
            {
                case 0:
                    //绑定语言管理器里的
                    model.ValveControlObject = LanguageManager.Instance["ValveObjectStandFlow"];
                    break;
                case 1:
                    model.ValveControlObject = LanguageManager.Instance["ValveObjectWorkFlow"];
                    break;
                case 2:
                    model.ValveControlObject = LanguageManager.Instance["ValveObjectPressure"];
                    break;
            }

            switch (lowerByte)
            {
                case 0:
                    model.ValveControlStatus = LanguageManager.Instance["VavleStatusOpen"];
                    break;
                case 1:
                    model.ValveControlStatus = LanguageManager.Instance["VavleStatusControl"];
                    break;
                case 2:
                    model.ValveControlStatus = LanguageManager.Instance["VavleStatusClose"];
                    break;
                case 3:
                    model.ValveControlStatus = LanguageManager.Instance["VavleStatusHold"];
                    break;
            }
        }

        /// <summary>
        /// Poll data holds five big-endian floats at offsets 0, 4, 8, 12 and 16 (standard flow,
        /// working flow, pressure, total, temperature); bytes 20-21 are not read, and the register
        /// from offset 22 holds the exception bits. A segment shorter than 4 bytes yields 0 through
        /// byteToFloat.
        /// </summary>
        private void parsePollDataReceived(byte[] data)
        {
            model.StandardFlow = byteToFloat(data.Take(4).ToArray(), true);
            model.WorkingFlow = byteToFloat(data.Skip(4).Take(4).ToArray(), true);
            model.Pressure = byteToFloat(data.Skip(8).Take(4).ToArray(), true);
            model.SumFlow = byteToFloat(data.Skip(12).Take(4).ToArray(), true);
            model.Temperature = byteToFloat(data.Skip(16).Take(4).ToArray(), true);
            parseException(data.Skip(22).ToArray());
        }
        private void parseSumFlowControl(byte[] data)
        {
            var sumFlowControl = byteToUINT16(data, true);
            // Same split as the valve register: high byte 0 or 1 picks standard or working flow,
            // and low byte 0, 1 or 2 means start, pause or stop; other values leave the model
            // unchanged.
            byte upperByte = (byte)(sumFlowControl >> 8);
            byte lowerByte = (byte)(sumFlowControl & 0xFF);

            switch (upperByte)
            {
                case 0:
                    model.SumFlowControlObject = LanguageManager.Instance["ValveObjectStandFlow"];
                    break;
                case 1:
                    model.SumFlowControlObject = LanguageManager.Instance["ValveObjectWorkFlow"];
                    break;
            }

            switch (lowerByte)
            {
                case 0:
                    model.SumFlowControlStatus = LanguageManager.Instance["SumFlowStart"];
                    break;
                case 1:
                    model.SumFlowControlStatus = LanguageManager.Instance["SumFlowPause"];
                    break;
                case 2:
                    model.SumFlowControlStatus = LanguageManager.Instance["SumFlowStop"];
                    break;
            }
        }
        /// <summary>
        /// The reply is three registers, and only the low byte of each is used: series, special
        /// type and precision, each looked up in its own table and joined with "-". Any length
        /// other than 6 returns "N/A" and leaves Visibility unchanged.
        /// </summary>
        private string parseOldProductType(byte[] buffer)
        {
            if (buffer.Length != 6)
            {
                Console.WriteLine("parseOldProductType 应答报文，字节数不等于 6.");
                return "N/A";
            }

            byte series = buffer[1];
            byte specialType = buffer[3];
            byte precision = buffer[5];

            string modelName;
            // Combining the series, special type, and precision to get the model name
            modelName = OldProductTypeDefinition.SeriesDic[series]
                + "-" + OldProductTypeDefinition.SpecialTypeDic[specialType]
                + "-" + OldProductTypeDefinition.PrecisionDic[precision];
            // Here any "C" in the name shows the control, unlike the index-range test used for the
            // ProductType reply.
            if (modelName.Contains("C"))
            {
                model.Visibility = Visibility.Visible;
            }
            else
            {
                model.Visibility = Visibility.Hidden;
            }
            return modelName;
        }

        /// <summary>
        /// Reads the low byte of the first register; each of bits 0 to 4 is a fault flag, and a
        /// clear bit sets the matching state to true. Example: 0x05 sets FlowState and
        /// PressureState false and the other three true. Higher bits are ignored.
        /// </summary>
        private void parseException(byte[] buffer)
        {
            byte exceptionCode = buffer[1];

            int flow = exceptionCode & 0x01;
            if (flow == 0) { model.FlowState = true; } else { model.FlowState = false; }

            int temp = exceptionCode & 0x02;
            if (temp == 0) { model.TempState = true; } else { model.TempState = false; }

            int pressure = exceptionCode & 0x04;
            if (pressure == 0) { model.PressureState = true; } else { model.PressureState = false; }

            int valve = exceptionCode & 0x08;
            if (valve == 0) { model.ValveState = true; } else { model.ValveState = false; }

            int medium = exceptionCode & 0x10;
            if (medium == 0) { model.MediumState = true; } else { model.MediumState = false; }

        }
        /// <summary>
        /// Sixteen entries of 4 bytes each: a big-endian medium index, then a big-endian share in
        /// hundredths of a percent, so 0x1388 (5000) becomes 50.00. Values go into the first 16
        /// items of MixedMediumList, which must already exist; a null or wrong-length buffer
        /// throws.
        /// </summary>
        private void parseMixedMediumRegister(byte[] buffer)
        {
            if (buffer == null || buffer.Length != 64)
            {
                throw new ArgumentException("Buffer must have exactly 64 bytes.");
            }

            for (int i = 0; i < 16; i++)
            {
                int indexPosition = i * 4;
                int valuePosition = indexPosition + 2;

                int index = (buffer[indexPosition] << 8) | buffer[indexPosition + 1];
                int value = (buffer[valuePosition] << 8) | buffer[valuePosition + 1];
                float percentage = value / 100.0f;

                model.MixedMediumList[i].Index = index;
                model.MixedMediumList[i].Percentage = percentage;
            }
        }

        /// <summary>
        /// A single-register write reply echoes the request as address, function, register address,
        /// value and CRC, 8 bytes in all. The model is not changed; the echo is only logged.
        /// </summary>
        private void parseWriteSingleRegisterResponse(string sentFunction, byte[] buffer)
        {
            if (buffer.Length != 8)
            {
                Console.WriteLine("写单个寄存器应答报文，字节数不等于8.");
                return;
            }

            // Check CRC
            if (!isCrcPassed(buffer)) return;

            int registerAddress = (buffer[2] << 8) | buffer[3];
            int value = (buffer[4] << 8) | buffer[5];
            Console.WriteLine($"写单个寄存器 - 地址: {registerAddress}, 值: {value}");
        }

        /// <summary>
        /// This reply carries the start address and the count of registers written, again 8 bytes
        /// with CRC, and leaves the model unchanged.
        /// </summary>
        private void parseWriteMultipleRegistersResponse(string sentFunction, byte[] buffer)
        {
            if (buffer.Length != 8)
            {
                Console.WriteLine("写多个寄存器应答报文，字节数不等于8.");
                return;
            }

            if (!isCrcPassed(buffer)) return;

            int startAddress = (buffer[2] << 8) | buffer[3];
            int quantity = (buffer[4] << 8) | buffer[5];

            // A HandyControl Growl popup confirms configuration writes; replies to UserCommand and
            // MixedMedium writes are logged without it.
            if (sentFunction != "UserCommand" && sentFunction != "MixedMedium")
            {
                Growl.Info(new GrowlInfo
                {
                    Message = LanguageManager.Instance["ConfigOK"],
                    ShowDateTime = false,
                    StaysOpen = false,
                    WaitTime = 1
                });
            }

            Console.WriteLine($"写多个寄存器应答报文 - 起始地址: {startAddress}, 数量: {quantity}");
        }

        private bool isCrcPassed(byte[] buffer)
        {
            // The CRC covers every byte except the last two, which hold the received CRC. Modbus
            // sends the low byte first, so on a little-endian machine BitConverter reads the same
            // number the calculation gives.
            ushort crcCalculated = calculateCRC(buffer, buffer.Length - 2);
            ushort crcReceived = BitConverter.ToUInt16(new byte[] { buffer[buffer.Length - 2], buffer[buffer.Length - 1] }, 0);

            if (crcCalculated != crcReceived)
            {
                Console.WriteLine($"CRC mismatch: Expected 0x{crcCalculated:X4}, but got 0x{crcReceived:X4}.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Modbus CRC-16: start at 0xFFFF, XOR in each byte, then for each of its 8 bits shift
        /// right and XOR with 0xA001 whenever the bit shifted out was 1. Only the first length
        /// bytes are included.
        /// </summary>
        private ushort calculateCRC(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 1) != 0)
                    {
                        crc >>= 1;
                        crc ^= 0xA001;
                    }
                    else
                    {
                        crc >>= 1;
                    }
                }
            }
            return crc;
        }

        /// <summary>
        /// Turns 4 bytes into an IEEE 754 float in the given byte order; any other length is logged
        /// and gives 0.0f. Example: 3F 80 00 00 with most significant byte first gives 1.0f.
        /// </summary>
        private float byteToFloat(byte[] Data, bool mostSignificantByteFirst)
        {
            if (Data.Length != 4)
            {
                Console.WriteLine("长度不是4!");
                return 0.0f;
            }

            // The copy is reversed instead of Data, so the caller's array keeps its order.
            byte[] data = (byte[])Data.Clone();
            if (!mostSignificantByteFirst)
            {
                // 如果最低有效字节在前，并且系统是小端字节序的话，无需处理
                // 如果最低有效字节在前，但系统是大端字节序的话，需要反转字节序
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(data);
                }
            }
            else
            {
                // 如果最高有效字节在前，并且系统是大端字节序的话，无需处理
                // 如果最高有效字节在前，但系统是小端字节序的话，需要反转字节序
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(data);
                }
            }

            return BitConverter.ToSingle(data, 0);
        }
        /// <summary>
        /// Works like byteToFloat for 2 bytes: 01 2C with most significant byte first gives 300,
        /// and a wrong length gives 0.
        /// </summary>
        private ushort byteToUINT16(byte[] Data, bool mostSignificantByteFirst)
        {
            if (Data.Length != 2)
            {
                Console.WriteLine("长度不是2!");
                return 0;
            }

            byte[] data = (byte[])Data.Clone();
            if (!mostSignificantByteFirst)
            {
                // 如果最低有效字节在前，并且系统是小端字节序的话，无需处理
                // 如果最低有效字节在前，但系统是大端字节序的话，需要反转字节序
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(data);
                }
            }
            else
            {
                // 如果最高有效字节在前，并且系统是大端字节序的话，无需处理
                // 如果最高有效字节在前，但系统是小端字节序的话，需要反转字节序
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(data);
                }
            }

            return BitConverter.ToUInt16(data, 0);
        }
    }
}
