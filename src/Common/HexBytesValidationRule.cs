/*
 * Validates WPF-bound input as exactly two hex digits and returns a localized LanguageManager
 * message when it is not.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace GarteRio.Common
{
    public class HexBytesValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // value must not be null, since ToString is called on it directly.
            if (!IsHexadecimalTwoChars(value.ToString()))
            {
                return new ValidationResult(false, LanguageManager.Instance["HexValidateRule"]);
            }
            return ValidationResult.ValidResult;
        }

        public  bool IsHexadecimalTwoChars(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // Both anchors make the match exact: "0a" and "FF" pass, while "F", "ABC" and "0x1F"
            // fail.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[0-9A-Fa-f]{2}$");
            return regex.IsMatch(input);
        }
    }
}
