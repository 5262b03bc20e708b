/*
 * View model for the add-device dialog. At construction it fills AvailablePorts with the system's
 * serial port names, and a command refills that list on demand. mySerialPortParam holds the
 * parameters the dialog collects, and the caller reads it once the dialog returns true.
 */
using GarteRio.Common;
using GarteRio.Model;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;

namespace GarteRio.ViewModel
{
    public class DialogAddDeviceViewModel
    {
        public CommandBase RefreshSerialPortCommand { get; set; }
        public ObservableCollection<string> AvailablePorts { get; set; }
        public SerialPortParamModel mySerialPortParam { get; set; } = new SerialPortParamModel();
        public DialogAddDeviceViewModel()
        {
            // Ports that appear after this snapshot show only after a refresh.
            AvailablePorts = new ObservableCollection<string>(SerialPort.GetPortNames());

            RefreshSerialPortCommand = new CommandBase();
            RefreshSerialPortCommand.DoExcute = new Action<object>((o) => DoRefreshSerialPort(o));
            RefreshSerialPortCommand.DoCanExcute = new Func<object, bool>((o) => { return true; });
        }
        /// <summary>
        /// 刷新可用串口列表
        /// </summary>
        /// <param name="o"></param>
        private void DoRefreshSerialPort(object o)
        {
            // Refills the same collection in place. The property setter raises no change
            // notification, so replacing the collection would not reach bindings.
            AvailablePorts.Clear();
            foreach (string _port in SerialPort.GetPortNames())
            {
                AvailablePorts.Add(_port);
            }
        }
    }
}
