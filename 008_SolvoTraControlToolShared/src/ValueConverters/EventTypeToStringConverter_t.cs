/*
 * Shows EventType values as words in WPF bindings and reads member names back into EventType.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.Shared.ValueConverters
{
    public class EventTypeToStringConverter_t : IValueConverter
    {
        public const String UnknownValue = "Unknown";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, non-EventType values and members outside the four listed cases display as
            // "Unknown".
            if (value is EventType)
            {
                EventType type = (EventType)value;
                switch (type)
                {
                    case EventType.Reserved: { return "Reserved"; }
                    case EventType.Notification: { return "Notification"; }
                    case EventType.Warning: { return "Warning"; }
                    case EventType.Error: { return "Error"; }
                }
            }
            return UnknownValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String str = value as String;
            // Enum.TryParse matches member names case-sensitively and also takes numeric text;
            // failures, null and non-string values return Reserved.
            if ((str is String) && (Enum.TryParse<EventType>(str, out EventType source)))
            {
                return source;
            }
            return EventType.Reserved;
        }
    }
}
