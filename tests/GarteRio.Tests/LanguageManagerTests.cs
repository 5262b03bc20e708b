using System;
using System.Globalization;
using GarteRio.Common;
using Xunit;

namespace GarteRio.Tests
{
    /// <summary>
    /// The language switch as the settings page and the main window use it. Each test restores the
    /// thread's cultures.
    /// </summary>
    public class LanguageManagerTests : IDisposable
    {
        private readonly CultureInfo _culture = CultureInfo.CurrentCulture;
        private readonly CultureInfo _uiCulture = CultureInfo.CurrentUICulture;

        public void Dispose()
        {
            CultureInfo.CurrentCulture = _culture;
            CultureInfo.CurrentUICulture = _uiCulture;
        }

        [Theory]
        [InlineData("en", "Settings")]
        [InlineData("ru", "Настройки")]
        [InlineData("ja", "設定")]
        public void ChosenLanguageGivesItsTranslation(string culture, string expected)
        {
            LanguageManager.Instance.ChangeLanguage(new CultureInfo(culture));

            Assert.Equal(expected, LanguageManager.Instance["Settings"]);
        }

        [Fact]
        public void ChineseGivesTheNeutralValue()
        {
            LanguageManager.Instance.ChangeLanguage(new CultureInfo("zh-CN"));

            Assert.Equal("设置", LanguageManager.Instance["Settings"]);
        }

        [Fact]
        public void UnsupportedSystemLanguageFallsBackToEnglish()
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");

            LanguageManager.Instance.SetDefaultLang();

            Assert.Equal("Settings", LanguageManager.Instance["Settings"]);
        }

        [Fact]
        public void UnknownKeyGivesNull()
        {
            Assert.Null(LanguageManager.Instance["NoSuchKey"]);
        }
    }
}
