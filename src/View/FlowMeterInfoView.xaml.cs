using System.Windows;
using GarteRio.Model;

namespace GarteRio.View
{
    /// <summary>
    /// FlowMeterInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class FlowMeterInfoView : Window
    {
        public FlowMeterInfoView(FlowMeterModel model)
        {
            InitializeComponent();
            this.DataContext = model;
        }

        private void on_CloseButton(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
