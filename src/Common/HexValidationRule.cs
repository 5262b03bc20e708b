/*
 * Validates WPF-bound input as a hexadecimal number of any length; its error text is fixed and
 * does not follow the LanguageManager language.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace GarteRio.Common
{
    public class HexValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (!IsHexadecimal(value.ToString()))
            {
                return new ValidationResult(false, "不是有效的十六进制数字");
            }
            return ValidationResult.ValidResult;
        }

        public static bool IsHexadecimal(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // One or more digits with no prefix or sign are needed: "1A3f" passes, while "0x1A"
            // and "-1" fail.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[0-9A-Fa-f]+$");
            return regex.IsMatch(input);
        }
    }
}
