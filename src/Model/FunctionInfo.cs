/*
 * Describes one register operation. It holds the start address, the number of registers, the
 * values to write, the reply lengths expected for a read and for a write, and the operation type.
 */
using System;

namespace GarteRio.Model
{
    public class FunctionInfo
    {
        public UInt16 StartAddress { get; set; }
        public UInt16 RegCount { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null until the caller assigns the values
        /// to write.
        /// </summary>
        public UInt16[] RegVal { get; set; }
        public byte ExpectedAckBytesRead { get; set; }
        public byte ExpectedAckBytesWrite { get; set; }
        public OperationType OperationType { get; set; }

        // 构造函数，用于初始化对象的属性
        public FunctionInfo(UInt16 address, UInt16 length, byte expectedAckBytesRead, byte expectedAckBytesWrite = 8, OperationType operation = OperationType.Read)
        {
            StartAddress = address;
            RegCount = length;
            ExpectedAckBytesRead = expectedAckBytesRead;
            // If no value is given, a write expects an 8-byte reply and the operation is a read.
            ExpectedAckBytesWrite = expectedAckBytesWrite;
            OperationType = operation;
        }
    }
}
