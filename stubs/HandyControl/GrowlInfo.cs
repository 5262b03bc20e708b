// Stand-in for HandyControl.Data.GrowlInfo (the HandyControl package is not served by the
// package registry): what one notice shows and how long it stays.
namespace HandyControl.Data
{
    public class GrowlInfo
    {
        public string Message { get; set; }

        public bool ShowDateTime { get; set; } = true;

        public bool StaysOpen { get; set; }

        /// <summary>Seconds before the notice closes itself, unless StaysOpen.</summary>
        public int WaitTime { get; set; } = 6;
    }
}
