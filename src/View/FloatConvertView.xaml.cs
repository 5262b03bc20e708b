using System.Windows.Controls;

namespace GarteRio.View
{
    /// <summary>
    /// FloatConvertView.xaml 的交互逻辑
    /// </summary>
    public partial class FloatConvertView : UserControl
    {
        public FloatConvertView()
        {
            InitializeComponent();
        }
    }
}
