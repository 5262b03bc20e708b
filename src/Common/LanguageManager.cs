/*
 * A single shared LanguageManager reads translated strings by key from the assembly's Lang
 * resources. Switching language passes a code to ConfigHelper, sets the current culture and UI
 * culture, and raises a change event for the indexer, so WPF bindings on Instance[key] fetch their
 * text again.
 */
using HandyControl.Tools;
using System;
using System.Globalization;
using System.Text;
using System.Resources;
using System.ComponentModel;

namespace GarteRio.Common
{
    public class LanguageManager : INotifyPropertyChanged
    {
        private static readonly Lazy<LanguageManager> _lazy = new Lazy<LanguageManager>(() => new LanguageManager());
        public static LanguageManager Instance { get => _lazy.Value; }
        public event PropertyChangedEventHandler PropertyChanged;

        public void SetDefaultLang()
        {
            CultureInfo systemCultureInfo = System.Globalization.CultureInfo.CurrentCulture;

            string lang = systemCultureInfo.TwoLetterISOLanguageName;
            // Only the two-letter code counts, so zh-TW maps to zh-CN and an unlisted language
            // such as de falls back to en-US; the change always goes to Instance, not to this
            // object.
            switch (lang)
            {
                case "zh":
                    Instance.ChangeLanguage(new CultureInfo("zh-CN"));
                    break;
                case "ru":
                    Instance.ChangeLanguage(new CultureInfo("ru-RU"));
                    break;
                case "ja":
                    Instance.ChangeLanguage(new CultureInfo("ja-JP"));
                    break;
                default:
                    Instance.ChangeLanguage(new CultureInfo("en-US"));
                    break;
            }
        }

        private readonly ResourceManager _resourceManager;

        public LanguageManager()
        {
            _resourceManager = new ResourceManager(
                "GarteRio.Assets.Translation.Lang", typeof(LanguageManager).Assembly);
        }

        public string this[string name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException(nameof(name));
                }

                // With no culture argument, ResourceManager uses CurrentUICulture, which is why
                // ChangeLanguage sets it before raising the event; a missing key yields null.
                return _resourceManager.GetString(name);
            }
        }

        public void ChangeLanguage(CultureInfo cultureInfo)
        {
            // Only zh-CN is passed as "zh-cn"; every other culture, ru-RU and ja-JP included, is
            // passed as "en".
            if (cultureInfo.Name == "zh-CN")
            {
                ConfigHelper.Instance.SetLang("zh-cn");
            }
            else
            {
                ConfigHelper.Instance.SetLang("en");
            }
            System.Globalization.CultureInfo.CurrentCulture = cultureInfo;
            System.Globalization.CultureInfo.CurrentUICulture = cultureInfo;
        
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]")); // "Item[]"是约定的属性名表示索引器属性发生了变化
        }
    }
}
