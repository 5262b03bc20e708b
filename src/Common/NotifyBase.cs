/*
 * Raises PropertyChanged, by default for the calling member's name, so a property setter can call
 * DoNotify() without naming itself.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GarteRio.Common
{
    public class NotifyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void DoNotify([CallerMemberName] string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
    }
}
