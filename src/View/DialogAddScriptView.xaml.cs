using System.Windows;
using GarteRio.Model;

namespace GarteRio.View
{
    /// <summary>
    /// DialogAddScriptView.xaml 的交互逻辑
    /// </summary>
    public partial class DialogAddScriptView : Window
    {
        private ScriptParamModel _ScriptModel;

        /// <summary>
        /// Callers may assign it after construction, so the setter also makes it the DataContext.
        /// </summary>
        public ScriptParamModel ScriptModel
        {
            get { return _ScriptModel; }
            set { _ScriptModel = value; this.DataContext = value; }
        }

        public DialogAddScriptView()
        {
            InitializeComponent();
            ScriptModel = new ScriptParamModel();
        }

        private void on_ConfirmButton(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void on_CloseButton(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
