using System.Windows;

namespace GarteRio.View
{
    /// <summary>
    /// AutoCalibrationDialogView.xaml 的交互逻辑
    /// </summary>
    public partial class AutoCalibrationDialogView : Window
    {
        public AutoCalibrationDialogView()
        {
            InitializeComponent();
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
