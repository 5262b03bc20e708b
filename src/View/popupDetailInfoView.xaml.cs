/*
 * Code-behind for the detail info popup. Constructing it only loads the controls defined in XAML.
 */
using System.Windows.Controls;

namespace GarteRio.View
{
    /// <summary>
    /// popupDetailInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class PopUpDetailInfoView : UserControl
    {
        public PopUpDetailInfoView()
        {
            InitializeComponent();
        }
    }
}
