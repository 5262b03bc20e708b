// Stand-in for LiveCharts.ChartValues<T> (the LiveCharts package is not served by the package
// registry): an observable collection of chart points.
using System.Collections.ObjectModel;

namespace LiveCharts
{
    public class ChartValues<T> : ObservableCollection<T>
    {
    }
}
