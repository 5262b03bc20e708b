/*
 * Two WPF value converters show numbers as text and parse edited text back into a byte or a float.
 * When parsing fails, each falls back to zero.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GarteRio.Common
{
    public class ByteToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 将byte转换为string
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 将string转换为byte
            if (byte.TryParse(value as string, out byte result))
            {
                return result;
            }
            return (byte)0; // 默认值
        }
    }

    public class FloatToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This overload parses with the current thread's culture, not the culture argument, so
            // whether "1,5" or "1.5" is accepted depends on system settings.
            if (float.TryParse(value as string, out float result))
            {
                return result;
            }
            return 0f; // 默认值
        }
    }
}
