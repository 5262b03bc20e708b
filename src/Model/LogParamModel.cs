/*
 * Holds one logging entry's settings: target file, interval as hour, minute and second strings,
 * and the device to record. SettingCommand opens DialogAddLogView with this instance as its
 * LogModel and copies values back when the dialog returns true and the entry is valid.
 * ToggleCommand receives the toggle's checked state and starts or stops recording on the selected
 * device. Assigning SelectedDevice also points the device's RecordModel back at this entry, so the
 * device can untick it when the file grows too large.
 */
using HandyControl.Data;
using System;
using System.Timers;
using GarteRio.Common;
using GarteRio.ViewModel;
using MessageBox = HandyControl.Controls.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace GarteRio.Model
{
    public class LogParamModel : NotifyBase
    {
        private bool _IsSelected;
        public bool IsSelected //List Item Is Selected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                _IsSelected = value;
                DoNotify("IsSelected");
            }
        }

        private string _FileSavePath;

        private FlowMeterModel _Device;

        public CommandBase SettingCommand { get; set; }  
        public CommandBase ToggleCommand { get; set; }  

        public LogParamModel()
        {
            SettingCommand = new CommandBase();
            SettingCommand.DoExcute = new Action<object>(doSettingCommand);
            SettingCommand.DoCanExcute = new Func<object, bool>((object o) =>
            {
                return true;
            });

            ToggleCommand = new CommandBase();
            ToggleCommand.DoExcute = new Action<object>(doToggleCommand);
            ToggleCommand.DoCanExcute = new Func<object, bool>((object o) =>
            {
                return true;
            });
        }

        /// <summary>
        /// True only when the path, all three interval strings and the device are non-null. Empty
        /// or non-numeric strings still pass here.
        /// </summary>
        public bool IsValid()
        {
            if (_FileSavePath != null
                && Hour != null
                && Minute != null
                && Second != null
                && SelectedDevice != null)
            {
                { return true; }
            }
            return false;
        }

        public string FileSavePath
        {
            get
            {
                return _FileSavePath;
            }
            set
            {
                _FileSavePath = value;
                DoNotify("FileSavePath");
            }
        }

        public int _Day { get; set; }

        /// <summary>
        /// Together with Minute "0" and Second "1", the default interval is one second.
        /// </summary>
        private string _Hour = "0";

        public string Hour
        {
            get
            {
                return _Hour;
            }
            set
            {
                _Hour = value;
                DoNotify("Hour");
            }
        }

        private string _Minute = "0";

        public string Minute
        {
            get
            {
                return _Minute;
            }
            set
            {
                _Minute = value;
                DoNotify("Minute");
            }
        }

        private string _Second = "1";

        public string Second
        {
            get
            {
                return _Second;
            }
            set
            {
                _Second = value;
                DoNotify("Second");
            }
        }
        /// <summary>
        /// The setter writes itself into the device's RecordModel, so the value assigned must not
        /// be null.
        /// </summary>
        public FlowMeterModel SelectedDevice
        {
            get { return _Device; }
            set
            {
                _Device = value;
                _Device.RecordModel = this;
                DoNotify("SelectedDevice");
            }
        }
        /// <summary>
        /// Values are copied back only when the dialog returns true and IsValid passes.
        /// </summary>
        private void doSettingCommand(object o)
        {
            View.DialogAddLogView dialogAddLogView = new View.DialogAddLogView();
            dialogAddLogView.LogModel = this;

            bool? result = dialogAddLogView.ShowDialog();
            if(result==true && dialogAddLogView.LogModel.IsValid())
            {
                IsSelected = dialogAddLogView.LogModel.IsSelected;
                FileSavePath = dialogAddLogView.LogModel.FileSavePath;
                Hour = dialogAddLogView.LogModel.Hour;
                Minute = dialogAddLogView.LogModel.Minute;
                Second = dialogAddLogView.LogModel.Second;
            }
        }
        /// <summary>
        /// 计算时间间隔
        /// </summary>
        /// <returns></returns>
        private TimeSpan calculateInterval()
        {
            // Hour and Minute must be whole numbers from 0 to 65535, and Second may be fractional
            // because it is scaled to milliseconds. TimeSpan normalises overflowing parts. For
            // example, "1", "30" and "2.5" give 01:30:02.5. Non-numeric text throws, and
            // doToggleCommand catches it.
            int hour = Convert.ToUInt16(Hour);
            int minute = Convert.ToUInt16(Minute);
            int second = (int)(Convert.ToSingle(Second)*1000);
            return new TimeSpan(0, hour, minute, 0, second);
        }
        public void doToggleCommand(object o)
        {
            // Only a bool parameter is acted on. Any other parameter type is ignored.
            switch(o)
            {
                case bool checkedState:
                    if (checkedState)
                    {
                        Console.WriteLine("ToggleButton is checked, will record log");
                        try
                        {
                            var interval = calculateInterval();
                            // A zero interval, such as all three fields "0", becomes one second
                            // because Timer cannot take zero.
                            if (interval.TotalMilliseconds == 0) { interval = new TimeSpan(0, 0, 1); }
                            // If the interval does not convert or StartRecording fails, for example
                            // on a file held open elsewhere, the entry is unticked and the user is
                            // told. Without a selected device, nothing happens.
                            SelectedDevice?.StartRecording(interval, FileSavePath);
                        }
                        catch
                        {
                            // Unticks the entry so the toggle matches recording that never
                            // started.
                            IsSelected = false;
                            var str = LanguageManager.Instance["MB_CloseLogFile"];
                            MessageBox.Show(str, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
                        }
                    }
                    else
                    {
                        Console.WriteLine("ToggleButton is unchecked, will stop recording log");
                        // Stopping when nothing is recording only logs an error in StopRecording.
                        SelectedDevice?.StopRecording();
                    }
                    break;
            }
        }
    }
}
