using System.Windows.Controls;
using GarteRio.ViewModel;

namespace GarteRio.View
{
    /// <summary>
    /// FirstPageView.xaml 的交互逻辑
    /// </summary>
    public partial class FirstPageView : UserControl
    {
        public FirstPageView()
        {
            InitializeComponent();
            this.DataContext = new FirstPageViewModel();
        }
    }
}
