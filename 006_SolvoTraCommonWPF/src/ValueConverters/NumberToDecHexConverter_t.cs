using System;
using System.Globalization;
using System.Windows.Data;

namespace SolvoTra.Common.WPF.ValueConverters
{
    /// <summary>
    /// WPF converter that converts integer value to decimal/hexadecimal representation.
    /// Format is "{decimal}\n(0x{hexadecimal})".
    /// </summary>
    public class NumberToDecHexConverter_t : IValueConverter
    {
        /// <summary>
        /// IValueConverter API, formats decimal representation.
        /// </summary>
        /// <param name="value">Value of integer type.</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only unsigned types are formatted. Signed types, other types and null give an empty
            // string.
            if (value is byte)
            {
                byte val = (byte)value;
                // Hex is zero-padded to the full width of the type, e.g. byte 10 gives
                // "10\n(0x0A)".
                return $"{val}\n(0x{val:X2})";
            }
            else if (value is ushort)
            {
                ushort val = (ushort)value;
                return $"{val}\n(0x{val:X4})";
            }
            else if (value is uint)
            {
                uint val = (uint)value;
                // For example, uint 255 gives "255\n(0x000000FF)".
                return $"{val}\n(0x{val:X8})";
            }
            else if (value is ulong)
            {
                ulong val = (ulong)value;
                return $"{val}\n(0x{val:X16})";
            }

            return "";
        }

        /// <summary>
        /// IValueConverter API, not supported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
