/*
 * Bindable serial connection settings. DeviceName is rebuilt from port, baud rate and address each
 * time one of them changes. SerialPortStorage keeps one process-wide list of these settings and
 * saves the whole list as indented JSON at a relative path. LoadDevices must run before
 * FlushToFile or DeleteAndFlushToFile, because both use the list. Every change rewrites the entire
 * file.
 */
using System;
using System.IO;
using System.Text.Json;
using GarteRio.Common;
using System.Collections.Generic;
using System.Linq;

namespace GarteRio.Model
{
    public class SerialPortParamModel : Common.NotifyBase
    {
        private bool _State;
        public bool State
        {
            get { return _State; }
            set { _State = value; DoNotify("State"); }
        }
        string address;
        public string Address
        {
            get { return address; }
            // DeviceName is rebuilt before this property's own notice, so bindings see the name
            // change first. The same order is used for ComNum and Baudrate.
            set { address = value; UpdateDeviceName(); DoNotify("Address"); }
        }
        string comNum;
        public string ComNum
        {
            get { return comNum; }
            set { comNum = value; UpdateDeviceName(); DoNotify("ComNum"); }
        }
        string deviceName;
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; DoNotify("DeviceName"); }
        }
        string baudrate;
        public string Baudrate
        {
            get { return baudrate; }
            set { baudrate = value; UpdateDeviceName(); DoNotify("Baudrate"); }
        }
        private string _ProtoType;
        public string ProtoType
        {
            get { return _ProtoType; }
            set { _ProtoType = value; DoNotify("ProtoType"); }
        }
        /// <summary>
        /// For example, "COM3", "9600" and "1" give "COM3-9600-1". A part that is not set yet adds
        /// nothing, so only the port and baud rate give "COM3-9600-".
        /// </summary>
        private void UpdateDeviceName()
        {
            DeviceName = comNum + "-" + baudrate + "-" + address;
        }

        /// <summary>
        /// Compares address, port, baud rate and protocol, and ignores State and DeviceName. This
        /// does not override object.Equals, so `==` and the list lookups below compare by reference
        /// instead.
        /// </summary>
        public bool Equals(SerialPortParamModel other)
        {
            if (other == null) return false;

            return this.address == other.address &&
                   this.comNum == other.comNum &&
                   this.baudrate == other.baudrate &&
                   this.ProtoType == other.ProtoType;
        }
    }

    public static class SerialPortStorage
    {
        /// <summary>
        /// The path is resolved against the working directory. File.Create throws if the yd_configs
        /// folder does not exist.
        /// </summary>
        static string filePath = "yd_configs/serialPortParams.json";
        /// <summary>
        /// Stays null until LoadDevices runs.
        /// </summary>
        public static List<SerialPortParamModel> g_SerialPortParamModelList;


        /// <summary>
        /// Writes one object to the same path that the list loader reads. A file in this format
        /// fails list deserialization, and the loader logs that and returns an empty list.
        /// </summary>
        [Obsolete]
        public static void SaveToFile(SerialPortParamModel model)
        {
            var options = new JsonSerializerOptions { WriteIndented = true };
            var json = JsonSerializer.Serialize(model, options);
            File.WriteAllText(filePath, json);
        }

        [Obsolete]
        public static SerialPortParamModel LoadFromFile()
        {
            if (!File.Exists(filePath))
                return null;

            var json = File.ReadAllText(filePath);
            var model = JsonSerializer.Deserialize<SerialPortParamModel>(json);
            return model;
        }

        public static void LoadDevices()
        {
            g_SerialPortParamModelList = loadDevicesFromFile();
        }
        /// <summary>
        /// Adds the device only if this same instance is not already in the list. Changes to an
        /// instance that is already listed are not written by this call.
        /// </summary>
        public static void FlushToFile(SerialPortParamModel device)
        {
            var existingDevice = g_SerialPortParamModelList.FirstOrDefault(d => d == device);
            if (existingDevice == null)
            {
                // Device does not exist, add it to the list
                g_SerialPortParamModelList.Add(device);
                writeAllDevicesToJsonFile(g_SerialPortParamModelList);
            }
        }

        /// <summary>
        /// The device is found and removed by reference. An instance that is not in the list leaves
        /// both the list and the file unchanged.
        /// </summary>
        public static void DeleteAndFlushToFile(SerialPortParamModel device)
        {
            var existingDevice = g_SerialPortParamModelList.FirstOrDefault(d => d == device);
            if (existingDevice != null)
            {
                g_SerialPortParamModelList.Remove(device);
                writeAllDevicesToJsonFile(g_SerialPortParamModelList);
            }
        }

        private static void writeAllDevicesToJsonFile(List<SerialPortParamModel> devices)
        {
            var options = new JsonSerializerOptions { WriteIndented = true };
            // File.Create truncates any existing file, so the file always holds exactly the
            // current list.
            using (var stream = File.Create(filePath))
            {
                JsonSerializer.Serialize(stream, devices, options);
            }
        }

        private static List<SerialPortParamModel> loadDevicesFromFile()
        {
            // A missing file gives an empty list, so the first save creates the file.
            if (!File.Exists(filePath))
                return new List<SerialPortParamModel>();
            try
            {
                using (var stream = File.OpenRead(filePath))
                {
                    // JSON that is the literal null gives an empty list instead of null. Each
                    // property setter runs during this step, so DeviceName is rebuilt as the
                    // fields arrive.
                    return JsonSerializer.Deserialize<List<SerialPortParamModel>>(stream) ?? new List<SerialPortParamModel>();
                }
            }
            catch (Exception ex)
            {
                // Malformed or unreadable JSON is logged with its message only, and loading
                // continues with an empty list.
                Serilog.Log.Error(ex.Message);
                return new List<SerialPortParamModel>();
            }            
        }
    }
}
