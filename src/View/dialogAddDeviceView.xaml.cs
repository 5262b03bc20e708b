/*
 * A modal dialog for adding a device, bound to a new DialogAddDeviceViewModel. Confirm sets
 * DialogResult to true, which closes the window with ShowDialog returning true; the close button
 * makes it return false.
 */
using System.Windows;
using GarteRio.ViewModel;

namespace GarteRio.View
{
    /// <summary>
    /// dialogAddDeviceView.xaml 的交互逻辑
    /// </summary>
    public partial class DialogAddDeviceView : Window
    {
        public DialogAddDeviceView()
        {
            InitializeComponent();
            this.DataContext = new DialogAddDeviceViewModel();
        }


        private void on_CloseButton(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void on_ConfirmButton(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
