using System;
using System.IO;
using GarteRio.Model;
using Xunit;

namespace GarteRio.Tests
{
    /// <summary>
    /// Saved devices: SerialPortStorage writes yd_configs/serialPortParams.json under the working
    /// directory, so each test runs in a temporary one.
    /// </summary>
    public class SerialPortStorageTests : IDisposable
    {
        private readonly string _previousDirectory = Directory.GetCurrentDirectory();
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "GarteRioTests-" + Guid.NewGuid());

        public SerialPortStorageTests()
        {
            Directory.CreateDirectory(Path.Combine(_directory, "yd_configs"));
            Directory.SetCurrentDirectory(_directory);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(_previousDirectory);
            Directory.Delete(_directory, true);
        }

        [Fact]
        public void SavedDeviceLoadsAgainAndDeletedDeviceIsGone()
        {
            SerialPortStorage.LoadDevices();
            var device = new SerialPortParamModel { ComNum = "COM3", Baudrate = "9600", Address = "1" };

            SerialPortStorage.FlushToFile(device);
            SerialPortStorage.LoadDevices();

            var loaded = Assert.Single(SerialPortStorage.g_SerialPortParamModelList);
            Assert.True(loaded.Equals(device));
            Assert.Equal("COM3-9600-1", loaded.DeviceName);

            SerialPortStorage.DeleteAndFlushToFile(loaded);
            SerialPortStorage.LoadDevices();

            Assert.Empty(SerialPortStorage.g_SerialPortParamModelList);
        }

        [Fact]
        public void MalformedFileLoadsAsAnEmptyList()
        {
            File.WriteAllText("yd_configs/serialPortParams.json", "{ not json");

            SerialPortStorage.LoadDevices();

            Assert.Empty(SerialPortStorage.g_SerialPortParamModelList);
        }
    }
}
