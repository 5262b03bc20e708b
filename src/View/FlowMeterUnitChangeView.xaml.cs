/*
 * Only loads its XAML; with no DataContext of its own, its bindings use an inherited one.
 */
using System.Windows.Controls;

namespace GarteRio.View
{
    /// <summary>
    /// FlowMeterUnitChangeView.xaml 的交互逻辑
    /// </summary>
    public partial class FlowMeterUnitChangeView : UserControl
    {
        public FlowMeterUnitChangeView()
        {
            InitializeComponent();
        }
    }
}
