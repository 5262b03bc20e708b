/*
 * Code-behind for the tool page: it builds the XAML and binds it to a new ToolViewModel, one per
 * view instance.
 */
using System.Windows.Controls;
using GarteRio.ViewModel;

namespace GarteRio.View
{
    /// <summary>
    /// toolView.xaml 的交互逻辑
    /// </summary>
    public partial class ToolView : UserControl
    {
        public ToolView()
        {
            InitializeComponent();
            ToolViewModel toolViewModel = new ToolViewModel();
            this.DataContext = toolViewModel;
        }
    }
}
