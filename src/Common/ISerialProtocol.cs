/*
 * Declares contracts for a register-based serial protocol: builders turn a named register into
 * read, write or single-value write frames, and parsers receive raw reply bytes together with the
 * name of the function that was sent. A protocol also exposes a CRC calculation and fills a
 * FlowMeterModel from specific function replies.
 */
using GarteRio.Model;

namespace GarteRio.Common
{
    /// <summary>
    /// 数据接收委托
    /// </summary>
    public delegate void DataParser(string sentFunc, byte[] data);

    /// <summary>
    /// 数据包构造接口
    /// </summary>
    public interface IDataPacker
    {
        /// <summary>
        /// Unlike the ISerialProtocol builders, these take the target device address as an explicit
        /// parameter.
        /// </summary>
        byte[] BuildReadMessage(byte devAddr, string registerName);
        byte[] BuildWriteMessage(byte devAddr, string registerName, byte[] values);
        byte[] BuildWriteSingleMessage(byte devAddr, string registerName, ushort value);
    }

    /// <summary>
    /// 数据解析接口
    /// </summary>
    public interface IParser
    {
        void ParseReceivedData(string sentFunction, byte[] buffer);
    }

    /// <summary>
    /// 串行通讯协议接口
    /// </summary>
    public interface ISerialProtocol
    {
        byte[] BuildReadMessage(string registerName);
        byte[] BuildWriteMessage(string registerName, byte[] values);
        byte[] BuildWriteSingleMessage(string registerName, ushort value);
        ushort CalculateCRC(byte[] data, int length);

        void ParseSpecificFunctions(string functionName, byte[] data, FlowMeterModel model);
    }
}
