/*
 * Translates EventSource values to "Master" or "Device" for WPF display and parses text back to
 * EventSource.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.Shared.ValueConverters
{
    public class EventSourceToStringConverter_t : IValueConverter
    {
        public const String UnknownValue = "Unknown";

        public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Null, other types and any member besides Master and Device all show as "Unknown".
            if (value is EventSource)
            {
                EventSource source = (EventSource)value;
                switch (source)
                {
                    case EventSource.Master: { return "Master"; }
                    case EventSource.Device: { return "Device"; }
                }
            }
            return UnknownValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String str = value as String;
            // Text that is not a case-matching member name or a number, and any non-string, maps
            // back to Device rather than to an unknown marker.
            if ((str is String) && (Enum.TryParse<EventSource>(str, out EventSource source)))
            {
                return source;
            }
            return EventSource.Device;
        }
    }
}
