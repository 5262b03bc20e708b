/*
 * Code-behind for the popup content. It only builds the controls defined in XAML.
 */
using System.Windows.Controls;

namespace GarteRio.View
{
    /// <summary>
    /// popup.xaml 的交互逻辑
    /// </summary>
    public partial class popup : UserControl
    {
        public popup()
        {
            InitializeComponent();
        }
    }
}
