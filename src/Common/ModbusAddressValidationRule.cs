/*
 * Accepts a Modbus device address only as an integer from 1 to 247, with separate localized
 * messages for non-numbers and out-of-range numbers.
 */
using System.Windows.Controls;

namespace GarteRio.Common
{
    public class ModbusAddressValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            int address;
            if (!int.TryParse((value ?? "").ToString(), out address))
                return new ValidationResult(false, LanguageManager.Instance["EnterContent"]);

            // Null becomes "" and fails the parse above; "0" and "248" parse but fail here.
            if (address < 1 || address > 247)
                return new ValidationResult(false, LanguageManager.Instance["ModbusAddrValidateRule"]);

            return ValidationResult.ValidResult;
        }
    }
}
