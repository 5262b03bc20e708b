using System.Windows.Controls;

namespace GarteRio.View
{
    /// <summary>
    /// DeviceNetCommuSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceNetCommuSettingView : UserControl
    {
        public DeviceNetCommuSettingView()
        {
            InitializeComponent();
        }
    }
}
