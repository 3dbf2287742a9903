/*
 * Picks a text brush from a ProcessDataStatus for WPF: gray for Undefined, red for Invalid and
 * green for every other status. Null or any other type also gets gray, and the shared brushes from
 * ColorBrushes are returned rather than new ones. ConvertBack returns null, so the binding is
 * one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SolvoTra.ControlTool.Shared.Classes;

namespace SolvoTra.ControlTool.Shared.ValueConverters
{
    public class ProcessDataStatusToForegroundConverter_t : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ProcessDataStatus)
            {
                ProcessDataStatus status = (ProcessDataStatus)value;
                switch (status)
                {
                    case ProcessDataStatus.Undefined: { return ColorBrushes.GrayBrush; }
                    case ProcessDataStatus.Invalid: { return ColorBrushes.RedBrush; }
                    default: { return ColorBrushes.GreenBrush; }
                }
            }
            return ColorBrushes.GrayBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
