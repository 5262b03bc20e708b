using System.Windows.Controls;

namespace GarteRio.View
{
    /// <summary>
    /// FlowMeterFunctionMenuView.xaml 的交互逻辑
    /// </summary>
    public partial class FlowMeterFunctionMenuView : UserControl
    {
        public FlowMeterFunctionMenuView()
        {
            InitializeComponent();
        }
    }
}
