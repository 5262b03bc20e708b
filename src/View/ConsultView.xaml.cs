using System.Windows.Controls;

namespace GarteRio.View
{
    /// <summary>
    /// ConsultView.xaml 的交互逻辑
    /// </summary>
    public partial class ConsultView : UserControl
    {
        public ConsultView()
        {
            InitializeComponent();
        }
    }
}
