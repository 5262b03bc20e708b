/*
 * Keeps one process-wide registry of serial devices. SerialPortList holds every device entry, and
 * myServices holds one SerialPortService per COM port name, so several devices with different
 * addresses share one port and its send queue. The first device on a port creates and opens the
 * service, and later ones are only listed. Deleting the last device on a port closes and removes
 * its service, and SendData routes each request to the service for its port.
 */
using HandyControl.Controls;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GarteRio.Model;
using GarteRio.View;
using GarteRio.ViewModel;

namespace GarteRio.Common {
    public class SerialPortManager {
        /// <summary>
        /// Lazy builds the single instance on first access to Instance, with thread-safe
        /// initialization by default.
        /// </summary>
        private static readonly Lazy<SerialPortManager> instance =
           new Lazy<SerialPortManager>(() => new SerialPortManager());
        public ConcurrentDictionary<string, SerialPortService> myServices = new ConcurrentDictionary<string, SerialPortService>();
        private List<SerialPortParamModel> _SerialPortList = new List<SerialPortParamModel>();
        private SerialPortManager() {
        }
        public static SerialPortManager Instance {
            get {
                return instance.Value;
            }
        }
        public List<SerialPortParamModel> SerialPortList {
            get {
                return _SerialPortList;
            }
            set {
                _SerialPortList = value;
            }
        }
        public void CreateNewDevice(SerialPortParamModel SerialInfo) {
            IDataPacker dataPacker;
            // Every protocol type, including unknown ones, gets a IxraliaDataPacker.
            switch (SerialInfo.ProtoType) {
                case "易度协议":
                    dataPacker = new IxraliaDataPacker();
                    break;
                case "ss协议":
                    dataPacker = new IxraliaDataPacker();
                    break;
                default:
                    dataPacker = new IxraliaDataPacker();
                    break;
            }
            // The list, not the dictionary, decides whether the port is already in use.
            bool IsSameCom = SerialPortList.Any(sp => sp.ComNum == SerialInfo.ComNum);
            if (!IsSameCom) {
                // The service constructor opens the port and throws if it cannot, in which case
                // nothing is added to either collection.
                SerialPortService spService = new SerialPortService(SerialInfo, dataPacker);
                if (!myServices.TryAdd(SerialInfo.ComNum, spService)) {
                    Console.WriteLine(SerialInfo.ComNum + " key has already existed.");
                } else {
                    SerialPortList.Add(SerialInfo);
                }
            } else {
                // The same port with the same device address counts as a duplicate and throws with
                // the localized AddrRepeat text.
                bool IsExist = SerialPortList.Any(sp => sp.ComNum == SerialInfo.ComNum && sp.Address == SerialInfo.Address);
                if (IsExist) {

                    Console.WriteLine("AddrRepeat!");
                    string msg = LanguageManager.Instance["AddrRepeat"];
                    throw new Exception(msg);
                } else {

                    SerialPortList.Add(SerialInfo);
                }
            }
        }
        /// <summary>
        /// The entry is removed first, so the check below sees whether any other device still uses
        /// this port.
        /// </summary>
        public void DeleteDevice(SerialPortParamModel SerialInfo) {
            SerialPortList.Remove(SerialInfo);
            if (!SerialPortList.Any(sp => sp.ComNum == SerialInfo.ComNum)) {
                // The indexer throws KeyNotFoundException if no service is registered under this
                // port name.
                SerialPortService serialPort = myServices[SerialInfo.ComNum];
                serialPort.CloseSerialPort();

                if (myServices.TryRemove(SerialInfo.ComNum, out SerialPortService removedService)) {
                    Console.WriteLine("成功删除键 '" + SerialInfo.ComNum + "'");
                } else {
                    Console.WriteLine("无法删除键 '" + SerialInfo.ComNum + "'，它可能不存在。");
                }
            }
        }

        /// <summary>
        /// Closes every port's service but leaves the entries in both collections.
        /// </summary>
        public void CloseAllSerialPorts() {
            foreach (var kv in myServices) {
                kv.Value.CloseSerialPort();
            }
        }
        /// <summary>
        /// Throws ArgumentException when no service exists for ComNo; buffer carries the register
        /// bytes for write requests.
        /// </summary>
        public void SendData(string ComNo, byte devAddr, string functionName, OperationType rw, FlowMeterViewModel flowMeterViewModel, byte[] buffer = null) {


            if (myServices.TryGetValue(ComNo, out SerialPortService service)) {
                service.EnqueueSendData(devAddr, functionName, rw, flowMeterViewModel, buffer);
            } else {
                throw new ArgumentException("No Serial Service!");
            }

        }

    }
}
