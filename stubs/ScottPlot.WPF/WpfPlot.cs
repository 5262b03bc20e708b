// Stand-in for ScottPlot.WPF.WpfPlot (the ScottPlot.WPF package is not served by the package
// registry; ScottPlot itself is). It holds a ScottPlot.Plot and, on Refresh, draws it through
// ScottPlot's own PNG export at the control's current size into an Image. While the control is
// hidden nothing is drawn; it draws once when it becomes visible.
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ScottPlot.WPF
{
    public class WpfPlot : UserControl
    {
        private readonly System.Windows.Controls.Image _image = new System.Windows.Controls.Image();

        public Plot Plot { get; } = new Plot();

        public WpfPlot()
        {
            Content = _image;
            SizeChanged += (s, e) => Refresh();
            IsVisibleChanged += (s, e) => Refresh();
        }

        public void Refresh()
        {
            if (!IsVisible)
            {
                return;
            }
            int width = (int)ActualWidth;
            int height = (int)ActualHeight;
            if (width < 1 || height < 1)
            {
                return;
            }
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(Plot.GetImageBytes(width, height, ImageFormat.Png));
            bitmap.EndInit();
            _image.Source = bitmap;
        }
    }
}
