using System.Windows.Controls;

namespace GarteRio.View
{
    /// <summary>
    /// FlowMeterCOMSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class FlowMeterCOMSettingView : UserControl
    {
        public FlowMeterCOMSettingView()
        {
            InitializeComponent();
        }
    }
}
