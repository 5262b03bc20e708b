using System.Windows.Controls;

namespace GarteRio.View
{
    /// <summary>
    /// CardDeviceView.xaml 的交互逻辑
    /// </summary>
    public partial class CardDeviceView : UserControl
    {
        public CardDeviceView()
        {
            InitializeComponent();
        }
    }
}
