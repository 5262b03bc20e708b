using System.Windows;
using GarteRio.Model;

namespace GarteRio.View
{
    /// <summary>
    /// DialogAddLogView.xaml 的交互逻辑
    /// </summary>
    public partial class DialogAddLogView : Window
    {
        private LogParamModel _LogModel;

        /// <summary>
        /// Callers may assign it after construction, so the setter also makes it the DataContext.
        /// </summary>
        public LogParamModel LogModel
        {
            get { return _LogModel; }
            set { _LogModel = value; this.DataContext = value; }
        }

        public DialogAddLogView()
        {
            InitializeComponent();
            LogModel = new LogParamModel();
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
