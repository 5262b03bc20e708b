/*
 * Lists logging jobs, each a LogParamModel that ties a device to a save path. The list is a static
 * collection that every new LogView replaces, so static helpers can drop a deleted device's jobs
 * or clear the "all" toggle without an instance. The add button opens DialogAddLogView and refuses
 * a job whose device or path is already in use. The "all" toggle starts or stops every job.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using GarteRio.Model;
using HandyControl.Controls;
using GarteRio.Common;

namespace GarteRio.View
{
    /// <summary>
    /// logView.xaml 的交互逻辑
    /// </summary>
    public partial class LogView : UserControl
    {
        /// <summary>
        /// This is null until the first LogView is constructed, and it is replaced by each later
        /// one.
        /// </summary>
        private static ObservableCollection<LogParamModel> _LogParamList;
        public static ObservableCollection<LogParamModel> LogParamlist
        {
            get { return _LogParamList; }
            set { _LogParamList = value; }
        }

        /// <summary>
        /// Kept so the static UncheckIfNoneRecording can clear this view's "all" toggle.
        /// </summary>
        private static System.Windows.Controls.Primitives.ToggleButton logViewToggleButton;
        public LogView()
        {
            InitializeComponent();
            LogParamlist = new ObservableCollection<LogParamModel>();
            this.DataContext = this;
            logViewToggleButton = AllToggleBtn;
        }

        /// <summary>
        /// A job is added only if the dialog is confirmed and the model is valid; an invalid model
        /// is dropped with no message. A match on either the device or the save path is enough to
        /// refuse it.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogAddLogView addLogView = new DialogAddLogView();
            if (addLogView.ShowDialog() == true)
            {
                if (addLogView.LogModel.IsValid())
                {
                    if (LogParamlist.Any(param =>
                        param.SelectedDevice == addLogView.LogModel.SelectedDevice ||
                        param.FileSavePath == addLogView.LogModel.FileSavePath))
                    {
                        HandyControl.Controls.MessageBox.Show(
                            LanguageManager.Instance["MB_DeviceRepeat"]
                        );
                        return;
                    }
                    LogParamlist.Add(addLogView.LogModel);
                }
            }
        }
        /// <summary>
        /// Drops every job for the removed flow meter and stops its recording. ToList takes a
        /// snapshot first, because removing from the collection while enumerating Where would
        /// throw.
        /// </summary>
        public static void removeFromLogParamList(FlowMeterModel model)
        {
            var itemsToRemove = LogParamlist.Where(item => item.SelectedDevice == model).ToList();
            
            foreach (var item in itemsToRemove)
            {
                LogParamlist.Remove(item);
                item.SelectedDevice?.StopRecording();
            }
        }


        /// <summary>
        /// With no jobs, the toggle is forced back off. Setting IsChecked to false raises
        /// Unchecked, which takes the same empty branch and returns.
        /// </summary>
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            if (LogParamlist.Count == 0)
            {
                AllToggleBtn.IsChecked = false;
                return;
            }
            foreach (var logParam in LogParamlist)
            {
                logParam.IsSelected = true;
                logParam?.doToggleCommand(true);
            }
        }

        /// <summary>
        /// Applies the same empty-list guard; otherwise it deselects and stops every job.
        /// </summary>
        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if(LogParamlist.Count == 0)
            {
                AllToggleBtn.IsChecked = false;
                return; 
            }
            foreach (var logParam in LogParamlist)
            {
                logParam.IsSelected = false;
                logParam?.doToggleCommand(false);
            }
        }

        /// <summary>
        /// Clears the "all" toggle once no listed device is recording, and an empty list counts as
        /// none recording. Dispatcher.Invoke moves the change onto the toggle's UI thread, so
        /// callers on any thread can use this.
        /// </summary>
        public static void UncheckIfNoneRecording()
        {
            bool anyRecording = false;
            foreach (var item in LogParamlist)
            {
                if (item.SelectedDevice.IsRecording)
                {
                    anyRecording = true;
                    break;
                }
            }
            if(!anyRecording)
            {
                logViewToggleButton.Dispatcher.Invoke(() => logViewToggleButton.IsChecked = false);
            }     
        }
    }
}
