/*
 * Switches the application language through LanguageManager when the LanguageSelector choice
 * changes.
 */
using System.Globalization;
using System.Windows.Controls;
using GarteRio.Common;

namespace GarteRio.View
{
    /// <summary>
    /// settingView.xaml 的交互逻辑
    /// </summary>
    public partial class SettingView : UserControl
    {
        public SettingView()
        {
            InitializeComponent();
        }

        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index maps by position to a culture: 0 is zh-CN, 1 is en, 2 is ru and 3 is ja.
            // Any other index, including -1 when nothing is selected, leaves the language
            // unchanged, so reordering the selector's items changes which culture each item picks.
            int index = LanguageSelector.SelectedIndex;
            // 根据索引设置语言
            switch (index)
            {
                case 0:
                    LanguageManager.Instance.ChangeLanguage(new CultureInfo("zh-CN"));
                    break;
                case 1:
                    LanguageManager.Instance.ChangeLanguage(new CultureInfo("en"));
                    break;
                case 2:
                    LanguageManager.Instance.ChangeLanguage(new CultureInfo("ru"));
                    break;
                case 3:
                    LanguageManager.Instance.ChangeLanguage(new CultureInfo("ja"));
                    break;
            }
        }
    }
}
