/*
 * Formats the seven built-in integer types from byte to ulong as decimal text, or as "0x" plus
 * uppercase hex when the converter parameter is "hex". The parameter must be null or a string, and
 * the match is case-sensitive, so "HEX" gives decimal. It is one-way: ConvertBack returns null.
 * Other types, including sbyte, floats and strings, pass through untouched.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SolvoTra.ControlTool.Shared.ValueConverters
{
    public class NumberFormatConverter_t : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Check for format request. (i.e. "hex")
            bool formatHex = parameter != null && (parameter as String).Equals("hex");

            // Convert the number to a string according to the requested format
            if (value is byte byteValue)
            {
                // Hex has no padding, and signed negatives show their two's complement: short -1
                // gives "0xFFFF" and int -1 gives "0xFFFFFFFF". Decimal text uses the current
                // thread culture, not the culture argument.
                return formatHex ? $"0x{byteValue:X}" : byteValue.ToString();
            }
            else if (value is short shortValue)
            {
                return formatHex ? $"0x{shortValue:X}" : shortValue.ToString();
            }
            else if (value is ushort ushortValue)
            {
                return formatHex ? $"0x{ushortValue:X}" : ushortValue.ToString();
            }
            else if (value is int intValue)
            {
                return formatHex ? $"0x{intValue:X}" : intValue.ToString();
            }
            else if (value is uint uintValue)
            {
                return formatHex ? $"0x{uintValue:X}" : uintValue.ToString();
            }
            else if (value is long longValue)
            {
                return formatHex ? $"0x{longValue:X}" : longValue.ToString();
            }
            else if (value is ulong ulongValue)
            {
                return formatHex ? $"0x{ulongValue:X}" : ulongValue.ToString();
            }
            else
            {
                return value; // Cannot convert it -> Pass the format value
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
