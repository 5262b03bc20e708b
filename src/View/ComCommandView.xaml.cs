using System.Windows.Controls;

namespace GarteRio.View
{
    /// <summary>
    /// ComCommandView.xaml 的交互逻辑
    /// </summary>
    public partial class ComCommandView : UserControl
    {
        public ComCommandView()
        {
            InitializeComponent();
        }
    }
}
