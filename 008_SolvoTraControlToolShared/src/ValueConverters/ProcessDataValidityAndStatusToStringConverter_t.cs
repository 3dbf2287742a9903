/*
 * Combines a ProcessDataStatus and a StatusInfo from a WPF multi-binding into the text "VALID",
 * "INVALID" or "-".
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.Shared.Classes;

namespace SolvoTra.ControlTool.Shared.ValueConverters
{
    public class ProcessDataValidityAndStatusToStringConverter_t : IMultiValueConverter
    {
        public const String UnknownValue = "-";

        public object Convert(object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            // Types are compared exactly, so values such as DependencyProperty.UnsetValue, passed
            // while a binding is unresolved, fall through to "-"; fewer than two values do too.
            if (values != null && values.Length > 1 && values[0] != null && values[0].GetType() == typeof(ProcessDataStatus) && values[1].GetType() == typeof(StatusInfo))
            {
                ProcessDataStatus processStatus = (ProcessDataStatus)values[0];
                StatusInfo status = (StatusInfo)values[1];

                // A verdict appears only in the Operate state with a defined process status; Valid
                // reads "VALID" and every other defined status reads "INVALID".
                if ((processStatus != ProcessDataStatus.Undefined) && (status == StatusInfo.Operate)) {
                    switch (processStatus) {
                        case ProcessDataStatus.Valid: { return "VALID"; }
                        default: { return "INVALID"; }
                    }
                }
            }
            return UnknownValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
