/*
 * Shows a live chart of one flow meter's standard flow and lets the user type in a flow setpoint.
 * The constructor builds the view model from the serial port parameters, attaches a fixed sample
 * buffer to the plot, styles the plot and starts a timer that fires once per second. Each tick
 * writes the model's current StandardFlow under the plot's lock and then refreshes the control on
 * the UI thread. Once the buffer is full, samples shift left by one and the X offset advances, so
 * the time axis keeps counting seconds. Hover handlers open and close two popups.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using ScottPlot.Plottables;
using ScottPlot;
using ScottPlot.WPF;
using GarteRio.Model;
using GarteRio.ViewModel;
using GarteRio.Common;

namespace GarteRio.View
{
    /// <summary>
    /// FlowMeterView.xaml 的交互逻辑
    /// </summary>
    public partial class FlowMeterView : UserControl
    {
        public FlowMeterViewModel flowMeterViewModel;
        public FlowMeterModel flowMeterModel;
        /// <summary>
        /// Runs timerTask on a thread pool thread rather than the UI thread, which is why the
        /// callback locks the plot and dispatches the refresh.
        /// </summary>
        private System.Threading.Timer Timer;


        /// <summary>
        /// The signal plots this buffer of maxPoints slots. It is filled front to back and then
        /// used as a sliding window.
        /// </summary>
        private double[] flowSamples;
        /// <summary>
        /// At one sample per timeInterval of 1000 ms, this holds 86400 s, or 24 hours, before the
        /// window starts sliding.
        /// </summary>
        private const int maxPoints = 86400; //绘图的最多个数 
        private const int timeInterval = 1000; //毫秒
        /// <summary>
        /// This is the signal's period in X units, so with one sample per second each X value is
        /// seconds since the first tick.
        /// </summary>
        private const double baseTime = 1; // 秒

        /// <summary>
        /// Sets the width of the first visible X range: the first tick shows 0 to 120.
        /// </summary>
        private const int pointsInScreen = 120; //屏幕上点的个数


        /// <summary>
        /// Counts ticks so far. While below maxPoints it is also the next slot to write. After the
        /// buffer fills it keeps growing but is only compared against maxPoints.
        /// </summary>
        private int NextPointIndex = 0;
        private Signal signal;
        private bool isFirstTick = true; //标志位作为off set的标志位
        /// <summary>
        /// Builds the view model and model first because the timer reads flowMeterModel. The timer
        /// is created last, so the signal and axes exist before the first callback.
        /// </summary>
        public FlowMeterView(SerialPortParamModel serialPortParam)
        {
            InitializeComponent();
            flowMeterViewModel = new FlowMeterViewModel(serialPortParam);
            this.DataContext = flowMeterViewModel;
            flowMeterModel = flowMeterViewModel.flowMeterModel;

            flowSamples = new double[maxPoints];
            signal = WpfPlot1.Plot.Add.Signal(flowSamples);
            signal.LineWidth = 3;
            signal.Color = new ScottPlot.Color("#2b9433");
            signal.LegendText = LanguageManager.Instance["ValveObjectStandFlow"];
            signal.MaximumMarkerSize = 20;
            WpfPlot1.Plot.FigureBackground.Color = new ScottPlot.Color("#1c1c1e");
            WpfPlot1.Plot.Axes.Color(new ScottPlot.Color("#888888"));
            WpfPlot1.Plot.Grid.XAxisStyle.FillColor1 = new ScottPlot.Color("#888888").WithAlpha((byte)10);
            WpfPlot1.Plot.Grid.YAxisStyle.FillColor1 = new ScottPlot.Color("#888888").WithAlpha((byte)10);
            WpfPlot1.Plot.Grid.XAxisStyle.MajorLineStyle.Color = ScottPlot.Colors.White.WithAlpha((byte)15);
            WpfPlot1.Plot.Grid.YAxisStyle.MajorLineStyle.Color = ScottPlot.Colors.White.WithAlpha((byte)15);
            WpfPlot1.Plot.Grid.XAxisStyle.MinorLineStyle.Color = ScottPlot.Colors.White.WithAlpha((byte)5);
            WpfPlot1.Plot.Grid.YAxisStyle.MinorLineStyle.Color = ScottPlot.Colors.White.WithAlpha((byte)5);

            WpfPlot1.Plot.Grid.XAxisStyle.MinorLineStyle.Width = 1;
            WpfPlot1.Plot.Grid.YAxisStyle.MinorLineStyle.Width = 1;

            WpfPlot1.Plot.Legend.BackgroundColor = ScottPlot.Color.FromHex("#404040");
            WpfPlot1.Plot.Legend.FontColor = ScottPlot.Color.FromHex("#d7d7d7");
            WpfPlot1.Plot.Legend.OutlineColor = ScottPlot.Color.FromHex("#d7d7d7");
            WpfPlot1.Plot.Legend.Alignment = Alignment.UpperRight;
            WpfPlot1.Plot.XLabel(LanguageManager.Instance["LabelTime"]);
            WpfPlot1.Plot.YLabel(LanguageManager.Instance["LabelValue"]);
            WpfPlot1.Plot.Font.Automatic();
            // A due time of 0 runs the first tick at once, then every timeInterval ms.
            Timer = new System.Threading.Timer(timerTask, null, 0, timeInterval);
        }

        /// <summary>
        /// 空参数的构造函数，用于创建静态资源
        /// </summary>
        public FlowMeterView()
        {
            // Only the XAML tree is built here. No view model, plot series or timer is created.
            InitializeComponent();

        }

        /// <summary>
        /// Sends the setpoint from SetFlow_tb when Enter is pressed. For example, "12.5" enqueues
        /// 12.5f, while text that does not parse as a float, such as "abc", is ignored with no
        /// message.
        /// </summary>
        private void SetFlow_tb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (float.TryParse(SetFlow_tb.Text, out float val))
                    flowMeterViewModel.EnqueueSetFlow(val);
            }
        }
        /// <summary>
        /// 定时器的回调函数
        /// </summary>
        /// <param name="state"></param>
        private void timerTask(object state)
        {
            // The first tick fixes XOffset at 0 and Period at 1 s and shows X from 0 to 120, the
            // first two minutes.
            if (isFirstTick)
            {
                signal.Data.XOffset = 0;
                signal.Data.Period = baseTime;
                double xMin = signal.Data.XOffset;
                double xMax = signal.Data.XOffset + pointsInScreen;
                WpfPlot1.Plot.Axes.SetLimitsX(xMin, xMax);
                isFirstTick = false;
            }
            // Plot.Sync is the lock that rendering takes, so no render sees the buffer half updated.
            lock (WpfPlot1.Plot.Sync)
            {
                // Fill phase: write to the next slot and move MaxRenderIndex up, so the unwritten
                // zeros past it are not drawn. For example, after the third tick index 2 is
                // written, MaxRenderIndex is 2 and NextPointIndex is 3.
                if (NextPointIndex < maxPoints)
                {
                    flowSamples[NextPointIndex] = flowMeterModel.StandardFlow;
                    signal.MaxRenderIndex = NextPointIndex;
                    NextPointIndex++;
                }
                else
                {
                    // Full buffer: drop the oldest sample by shifting every slot left, store the
                    // new one at the end, and advance XOffset by one period so each sample keeps
                    // its time. On the 86401st tick, the old index 1 moves to 0 and XOffset
                    // becomes 1, so that point is still drawn at x = 1.
                    Array.Copy(flowSamples, 1, flowSamples, 0, flowSamples.Length - 1);
                    flowSamples[flowSamples.Length - 1] = flowMeterModel.StandardFlow;
                    signal.Data.XOffset += baseTime;
                    NextPointIndex++;
                }
            }
            // The refresh must run on the UI thread because WpfPlot1 is a WPF control. Invoke
            // blocks this timer thread until the redraw call returns.
            this.Dispatcher.Invoke(() =>
            {
                WpfPlot1.Refresh();
            });
        }
        /// <summary>
        /// Shows MyPopup while the pointer is over the border.
        /// </summary>
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            MyPopup.IsOpen = true;
        }

        /// <summary>
        /// Hides MyPopup when the pointer leaves the border.
        /// </summary>
        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            MyPopup.IsOpen = false;
        }

        private void tb_MouseLeave(object sender, MouseEventArgs e)
        {
            // 只有当阀门型号不是百分比调节阀的时候才有详细信息窗口
            if (!flowMeterModel.ModelName.Contains("%"))
                DetailInfo.IsOpen = false;
        }

        /// <summary>
        /// Opens DetailInfo only for model names without "%", the same test tb_MouseLeave uses to
        /// close it.
        /// </summary>
        private void tb_MouseEnter(object sender, MouseEventArgs e)
        {
            if(!flowMeterModel.ModelName.Contains("%"))
                DetailInfo.IsOpen = true;
        }
    }
}
