// Stand-in for HandyControl.Tools.ConfigHelper (the HandyControl package is not served by the
// package registry). It only keeps the language that the program sets.
namespace HandyControl.Tools
{
    public class ConfigHelper
    {
        public static ConfigHelper Instance { get; } = new ConfigHelper();

        public string Lang { get; private set; }

        public void SetLang(string lang)
        {
            Lang = lang;
        }
    }
}
