using System;
using GarteRio.Common;
using Xunit;

namespace GarteRio.Tests
{
    /// <summary>
    /// The Modbus RTU frames the program sends to a device, and the tool page's packet builders.
    /// </summary>
    public class PacketTests
    {
        private static string Hex(byte[] bytes) => IxraliaDataPacker.ToHexStrFromByte(bytes);

        [Fact]
        public void PollTaskReadFrameReadsTwelveRegistersFromZero()
        {
            var frame = new IxraliaDataPacker().BuildReadMessage(1, "PollTask");

            Assert.Equal("01 03 00 00 00 0C 45 CF", Hex(frame));
        }

        [Fact]
        public void SetFlowWriteFrameCarriesTheBigEndianFloat()
        {
            byte[] value = { 0x41, 0x20, 0x00, 0x00 }; // 10.0f, high byte first

            var frame = new IxraliaDataPacker().BuildWriteMessage(1, "SetFlow", value);

            Assert.Equal("01 10 00 28 00 02 04 41 20 00 00 E5 E7", Hex(frame));
        }

        [Fact]
        public void WritePayloadOfTheWrongLengthThrows()
        {
            var packer = new IxraliaDataPacker();

            Assert.Throws<ArgumentException>(() => packer.BuildWriteMessage(1, "SetFlow", new byte[] { 0x00, 0x01 }));
        }

        [Fact]
        public void SingleRegisterWriteFrameCarriesTheValueAndRefusesTwoRegisterEntries()
        {
            var packer = new IxraliaDataPacker();

            Assert.Equal("01 06 00 2A 00 01 69 C2", Hex(packer.BuildWriteSingleMessage(1, "ValveControl", 1)));
            Assert.Throws<ArgumentException>(() => packer.BuildWriteSingleMessage(1, "SetFlow", 1));
        }

        [Fact]
        public void ToolPacketBuildersMatchTheDeviceFrames()
        {
            Assert.Equal("0A 03 00 2C 00 01 44 B8", IxraliaDataPacker.GenerateReadRegPacket(0x0A, 3, 0x2C, 1));
            Assert.Equal("01 10 00 2C 00 01 02 00 08 A0 3A",
                IxraliaDataPacker.GenerateWritePacket(1, 0x10, 0x2C, 1, new byte[] { 0x00, 0x08 }));
        }

        [Fact]
        public void HexStringConvertsToBytesAndOddLengthThrows()
        {
            Assert.Equal(new byte[] { 0x01, 0xAB }, IxraliaDataPacker.ConvertHexStringToByteArray("01 AB"));
            Assert.Throws<ArgumentException>(() => IxraliaDataPacker.ConvertHexStringToByteArray("01A"));
        }
    }
}
