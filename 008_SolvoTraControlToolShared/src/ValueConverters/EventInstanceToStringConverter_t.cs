/*
 * Turns EventInstance values into display words for WPF bindings and turns member-name text back
 * into EventInstance; the two directions fall back to different defaults.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.Shared.ValueConverters
{
    public class EventInstanceToStringConverter_t : IValueConverter
    {
        public const String UNKNOWN = "Unknown";
        public const String RESERVED = "Reserved";
        public const String SYSTEM = "System";
        public const String APPLICATION = "Application";

        public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Values that are not EventInstance, including null, and members other than the three
            // handled all show as "Reserved".
            if (value is EventInstance)
            {
                EventInstance instance = (EventInstance)value;
                switch (instance)
                {
                    case EventInstance.Application: { return APPLICATION; }
                    case EventInstance.System: { return SYSTEM; }
                    case EventInstance.Unknown: { return UNKNOWN; }
                }
            }
            return RESERVED;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String str = value as String;
            // Enum.TryParse is case-sensitive here and also accepts numeric text such as "2";
            // null, non-string values or unmatched text give Unknown.
            if ((str is String) && (Enum.TryParse<EventInstance>(str, out EventInstance instance)))
            {
                return instance;
            }
            return EventInstance.Unknown;
        }
    }
}
