/*
 * A bindable command entry. Its Header is rebuilt from name, address and count each time any of
 * those three changes, while Packet is stored as given.
 */
using GarteRio.Common;

namespace GarteRio.Model
{
    public class IxraliaCommandModel : NotifyBase
    {

        private string _CommandName;
        public string CommandName
        {
            get { return _CommandName; }
            // The name's own change notice goes out first, then UpdateHeader raises a second
            // notice for Header.
            set { _CommandName = value; DoNotify("CommandName"); UpdateHeader(); }
        }
        private string _CommandAddr;
        public string CommandAddr
        {
            get { return _CommandAddr; }
            set { _CommandAddr = value; DoNotify("CommandAddr"); UpdateHeader(); }
        }
        private int _Count;
        public int Count
        {
            get { return _Count; }
            set { _Count = value; DoNotify("Count"); UpdateHeader(); }
        }
        private string _Header;
        public string Header
        {
            get { return _Header; }
            set { _Header = value; DoNotify("Header"); }
        }
        private string _Packet;
        public string Packet
        {
            get { return _Packet; }
            set { _Packet = value; DoNotify("Packet"); }
        }

        /// <summary>
        /// For example, name "Read", address "0x10" and count 2 give "Read (0x10, 2)". An unset
        /// name or address shows as empty text inside the pattern.
        /// </summary>
        private void UpdateHeader()
        {
            Header = $"{CommandName} ({CommandAddr}, {Count})";
        }
    }
}
