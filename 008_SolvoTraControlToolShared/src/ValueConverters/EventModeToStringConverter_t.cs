/*
 * Maps EventMode values to display text for WPF bindings and parses member names back, falling
 * back to "Unknown" one way and Reserved the other.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.Shared.ValueConverters
{
    public class EventModeToStringConverter_t : IValueConverter
    {
        public const String UnknownValue = "Unknown";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, non-EventMode values and unlisted members produce "Unknown".
            if (value is EventMode)
            {
                EventMode mode = (EventMode)value;
                switch (mode)
                {
                    case EventMode.Reserved: { return "Reserved"; }
                    case EventMode.SingleShot: { return "Single Shot"; }
                    case EventMode.Disappears: { return "Disappears"; }
                    case EventMode.Appears: { return "Appears"; }
                }
            }
            return UnknownValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String str = value as String;
            // Enum.TryParse matches member names case-sensitively, or numeric text; everything
            // else, including null and non-string values, returns Reserved.
            if ((str is String) && (Enum.TryParse<EventMode>(str, out EventMode mode)))
            {
                return mode;
            }
            return EventMode.Reserved;
        }
    }
}
