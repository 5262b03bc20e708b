/*
 * Holds one shared instance, created on the first read of Instance, that carries a
 * DeviceTabViewModel reference so other code can reach that view model.
 */
namespace GarteRio.Common
{
    public class GlobalValues
    {
        private static GlobalValues instance;
        public GarteRio.ViewModel.DeviceTabViewModel m_DeviceTabViewModel { get; set; }
        private GlobalValues() { }

        public static GlobalValues Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GlobalValues();
                }
                return instance;
            }
        }
    }
}
