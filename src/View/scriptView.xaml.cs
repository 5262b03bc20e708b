/*
 * Lists flow control scripts in a static collection and binds the view to itself. The add button
 * opens DialogAddScriptView and keeps the model only if it is confirmed and valid, showing a
 * warning if it is not. removeFromScriptParamList stops and drops the scripts of a deleted flow
 * meter without needing a view instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarteRio.Model;
using HandyControl.Controls;
using HandyControl.Data;
using System.Collections.ObjectModel;
using GarteRio.Common;


namespace GarteRio.View
{
    /// <summary>
    /// scriptView.xaml 的交互逻辑
    /// </summary>
    public partial class ScriptView : UserControl
    {
        /// <summary>
        /// This is static so removeFromScriptParamList works without a view instance. Each new
        /// ScriptView resets it to empty.
        /// </summary>
        private static ObservableCollection<ScriptParamModel> _ScriptParamList;

        public static ObservableCollection<ScriptParamModel> ScriptParamList
        {
            get { return _ScriptParamList; }
            set { _ScriptParamList = value; }
        }

        public ScriptView()
        {
            InitializeComponent();

            _ScriptParamList = new ObservableCollection<ScriptParamModel>();
            this.DataContext = this;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogAddScriptView addScriptView = new DialogAddScriptView();
            // A cancelled dialog does nothing; only a confirmed but invalid model triggers the
            // warning.
            if (addScriptView.ShowDialog() == true)
            {
                if (addScriptView.ScriptModel.IsValid())
                {
                    _ScriptParamList.Add(addScriptView.ScriptModel);
                }
                else
                {
                    string msg = LanguageManager.Instance["MB_EnsureParam"];
                    HandyControl.Controls.MessageBox.Show(msg);
                    return;
                }
            }
        }
        

        //这个函数是用来实现，当用户将一个流量计删除的时候要干的事情
        public static void removeFromScriptParamList(FlowMeterModel model)
        {
            // ToList takes a snapshot so items can be removed inside the loop. Each script's flow
            // control is stopped before it leaves the list, and a null flowController is skipped.
            var itemsToRemove = _ScriptParamList.Where(item => item.SelectedDevice == model).ToList();
            foreach (var item in itemsToRemove)
            {
                item.flowController?.StopFlowControl();
                _ScriptParamList.Remove(item);
            }
        }
    }
}
