/*
 * Builds Modbus RTU request frames and converts frames to and from space-separated hex text. There
 * are three kinds of frame: reading registers (function 0x03), writing one register (0x06) and
 * writing several registers (0x10). The instance methods look up a register's start address and
 * count by function name in FunctionTableIxralia and return raw bytes for the serial layer. The
 * static Generate methods take the function code, address and count directly and return hex text
 * through ToHexStrFromByte. Every frame writes multi-byte fields high byte first and ends with
 * CalculateCRC over all preceding bytes, stored low byte first.
 */
using System;
using System.Globalization;
using System.Text;
using GarteRio.Model;

namespace GarteRio.Common {
    public class IxraliaDataPacker :  IDataPacker {

        /// <summary>
        /// Modbus function codes placed in byte 1 of the frames built by the instance methods.
        /// </summary>
        const byte readCmd = 0x03;
        const byte writeOneCmd = 0x06;
        const byte writeMutiCmd = 0x10;

        /// <summary>
        /// Produces an eight-byte read request as hex text; for regBaseAddr 0x1234, byte 2 is 0x12
        /// and byte 3 is 0x34, and regLen is split the same way.
        /// </summary>
        public static string GenerateReadRegPacket(byte devAddr,byte funcCode, ushort regBaseAddr, ushort regLen) {
            byte[] buffer = new byte[8];

            buffer[0] = devAddr;
            buffer[1] = funcCode;
            buffer[2] = (byte)(regBaseAddr >> 8);
            buffer[3] = (byte)(regBaseAddr & 0xFF);
            buffer[4] = (byte)(regLen >> 8);
            buffer[5] = (byte)(regLen & 0xFF);

            ushort crc = CalculateCRC(buffer, 6);

            // The checksum goes out low byte first, the reverse of the address and count fields.
            buffer[6] = (byte)(crc & 0xFF);
            buffer[7] = (byte)(crc >> 8);

            return ToHexStrFromByte(buffer);
        }
        /// <summary>
        /// 读寄存器
        /// </summary>
        public byte[] BuildReadMessage(byte devAddr,string functionName) {
            FunctionInfo functionInfo = FunctionTableIxralia.GetFunctionInfo(functionName);

            byte[] message = new byte[8];

            message[0] = devAddr; // 设备地址
            message[1] = readCmd; // 功能码
            message[2] = (byte)(functionInfo.StartAddress >> 8);
            message[3] = (byte)(functionInfo.StartAddress & 0xFF);
            message[4] = (byte)(functionInfo.RegCount >> 8);
            message[5] = (byte)(functionInfo.RegCount & 0xFF);

            ushort crc = CalculateCRC(message, 6);

            message[6] = (byte)(crc & 0xFF);
            message[7] = (byte)(crc >> 8);

            return message;
        }
        /// <summary>
        /// 写寄存器
        /// </summary>
        public byte[] BuildWriteMessage(byte devAddr, string functionName, byte[] values) {
            FunctionInfo functionInfo = FunctionTableIxralia.GetFunctionInfo(functionName);

            // The register count from the table must match the number of two-byte values supplied,
            // compared with integer division.
            if (values.Length / 2 != functionInfo.RegCount)
                throw new ArgumentException("Invalid value length");

            // Seven header bytes, two bytes per register and two CRC bytes; a function with
            // RegCount 2 gives a 13-byte frame whose data sits at indexes 7 to 10.
            byte[] message = new byte[9 + functionInfo.RegCount * 2];

            message[0] = devAddr; // 设备地址
            message[1] = writeMutiCmd; // 功能码
            message[2] = (byte)(functionInfo.StartAddress >> 8);
            message[3] = (byte)(functionInfo.StartAddress & 0xFF);
            message[4] = (byte)(functionInfo.RegCount >> 8);
            message[5] = (byte)(functionInfo.RegCount & 0xFF);
            // Byte count of the data section, taken from the length of values.
            message[6] = (byte)values.Length;

            for (int i = 0; i < values.Length / 2; i++) {
                message[7 + i * 2] = values[i * 2];
                message[8 + i * 2] = values[i * 2 + 1];
            }

            // The CRC covers every byte except its own two trailing slots.
            ushort crc = CalculateCRC(message, message.Length - 2);

            message[message.Length - 2] = (byte)(crc & 0xFF);
            message[message.Length - 1] = (byte)(crc >> 8);
            return message;
        }
        /// <summary>
        /// Same layout as BuildWriteMessage, but with the function code, address and count given by
        /// the caller, and the result returned as hex text.
        /// </summary>
        public static string GenerateWritePacket(byte devAddr, byte func_code, ushort regBaseAddr, ushort regLen, byte[] values) {
            // 1(设备地址) + 1(功能码) + 2(寄存器起始地址) + 2(寄存器长度) + 1(字节数) + 2 * regLen(数据) + 2(校验码)
            byte[] buffer = new byte[9 + regLen * 2];

            buffer[0] = devAddr;
            buffer[1] = func_code;
            buffer[2] = (byte)(regBaseAddr >> 8);
            buffer[3] = (byte)(regBaseAddr & 0xFF);
            buffer[4] = (byte)(regLen >> 8);
            buffer[5] = (byte)(regLen & 0xFF);
            buffer[6] = (byte)(values.Length);

            for (var i = 0; i < values.Length / 2; i++) {
                buffer[7 + i * 2] = values[i * 2];
                buffer[8 + i * 2] = values[i * 2 + 1];
            }

            ushort crc = CalculateCRC(buffer, buffer.Length - 2);

            buffer[buffer.Length - 2] = (byte)(crc & 0xFF);
            buffer[buffer.Length - 1] = (byte)(crc >> 8);

            return ToHexStrFromByte(buffer);
        }

        /// <summary>
        /// For function 0x06, bytes 4 and 5 carry the value itself instead of a register count, so
        /// the table entry must describe exactly one register; value 0x01F4 becomes 0x01 then 0xF4.
        /// </summary>
        public byte[] BuildWriteSingleMessage(byte devAddr, string functionName, ushort value) {
            FunctionInfo functionInfo = FunctionTableIxralia.GetFunctionInfo(functionName);

            if (functionInfo.RegCount != 1)
                throw new ArgumentException("Invalid register length. Only single register write is supported.");

            byte[] message = new byte[8];

            message[0] = devAddr; // 设备地址
            message[1] = writeOneCmd; // 功能码
            message[2] = (byte)(functionInfo.StartAddress >> 8);
            message[3] = (byte)(functionInfo.StartAddress & 0xFF);
            message[4] = (byte)(value >> 8);
            message[5] = (byte)(value & 0xFF);

            ushort crc = CalculateCRC(message, 6);

            message[6] = (byte)(crc & 0xFF);
            message[7] = (byte)(crc >> 8);

            return message;
        }

        /// <summary>
        /// Modbus CRC-16 starts at 0xFFFF and XORs each byte into the low end. It then shifts right
        /// eight times, XORing in the reflected polynomial 0xA001 whenever the bit shifted out was
        /// 1. Only the first length bytes are read, so a frame can reserve its CRC slots before
        /// they are filled.
        /// </summary>
        public static ushort CalculateCRC(byte[] data, int length) {
            ushort crc = 0xFFFF;

            for (int i = 0; i < length; i++) {
                crc ^= data[i];

                for (int j = 0; j < 8; j++) {
                    if ((crc & 0x0001) != 0) {
                        crc >>= 1;
                        crc ^= 0xA001;
                    } else {
                        crc >>= 1;
                    }
                }
            }

            return crc;
        }

        /// <summary>
        /// Writes two uppercase hex digits per byte separated by spaces, e.g. {0x01, 0xAB} gives
        /// "01 AB". Trim drops the trailing space, and an empty array gives an empty string.
        /// </summary>
        public static string ToHexStrFromByte(byte[] byteDatas) {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < byteDatas.Length; i++) {
                builder.Append(string.Format("{0:X2} ", byteDatas[i]));
            }
            return builder.ToString().Trim();
        }
        /// <summary>
        /// Reverses ToHexStrFromByte, so "01 AB" yields {0x01, 0xAB}. Null and odd-length input
        /// throw ArgumentException, an empty string yields an empty array, and byte.Parse throws
        /// FormatException on non-hex characters.
        /// </summary>
        public static byte[] ConvertHexStringToByteArray(string hex) {
            if (hex is null) {
                throw new ArgumentException("Hex string is empty.");
            }

            // Only spaces are removed; any other separator reaches byte.Parse.
            hex = hex.Replace(" ", string.Empty);
            if (hex.Length % 2 != 0) {
                throw new ArgumentException("Hex string must have an even length.");
            }

            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) {
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber,CultureInfo.InvariantCulture);
            }
            return bytes;
        }

    }
}
