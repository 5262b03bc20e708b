using System.IO;
using System.Windows;
using Serilog;

namespace GarteRio
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // SerialPortStorage writes yd_configs/serialPortParams.json and does not create the folder.
            Directory.CreateDirectory("yd_configs");
            Log.Logger = new LoggerConfiguration()
                .WriteTo.File("logs/GarteRio.log")
                .CreateLogger();
            base.OnStartup(e);
        }
    }
}
