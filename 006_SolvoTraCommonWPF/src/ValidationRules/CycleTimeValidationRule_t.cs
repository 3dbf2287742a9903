/*
 * Checks a cycle time typed in microseconds or milliseconds against a fixed set of allowed values
 * and returns a WPF validation result. Validate first turns the input into a whole number of
 * microseconds according to Unit. It then runs that number through a chain of band checks. A
 * failed parse or failed band check returns the error message that matches Unit, taken from texts
 * built once from the shared message pieces.
 */
using System.Globalization;
using System.Windows.Controls;

namespace SolvoTra.Common.WPF.ValidationRules
{
    /// <summary>
    /// Validates user interface input.
    /// </summary>
    public class CycleTimeValidationRule_t : ValidationRule
    {
        /// <summary>
        /// Unit type for cycle time value.
        /// </summary>
        public enum CycleTimeUnits
        {
            /// <summary>
            /// Microseconds.
            /// </summary>
            US,
            /// <summary>
            /// Miliseconds.
            /// </summary>
            MS
        }

        /// <summary>
        /// Parts of the error messages for incorrect cycle time values.
        /// </summary>
        private static readonly string _acceptedValue1 = "0 - AFAP (As Fast As Possible)\n";
        private static readonly string _acceptedValue2InUS = "400 μs - 6300 μs | In steps of 100 μs.\n";
        private static readonly string _acceptedValue2InMS = "0.4 ms - 6.3 ms | In steps of 0.1 ms.\n";
        private static readonly string _acceptedValue3InUS = "6400 μs - 31600 μs | In steps of 400 μs.\n";
        private static readonly string _acceptedValue3InMS = "6.4 ms - 31.6 ms | In steps of 0.4 ms.\n";
        private static readonly string _acceptedValue4InUs = "32000 μs - 132800 μs | In steps of 1600 μs.";
        private static readonly string _acceptedValue4InMS = "32 ms - 132.8 ms | In steps of 1.6 ms.";
        /// <summary>
        /// Both full messages are built from the fields above when the type initialises, and static
        /// initialisers run in declaration order, so those pieces must stay declared earlier than
        /// these two fields or they would be null here.
        /// </summary>
        private static readonly string _errorMessageUS = $"The cycle time is invalid. Accepted values are: \n" +
                                                                                 $"{_acceptedValue1}" +
                                                                                 $"{_acceptedValue2InUS}" +
                                                                                 $"{_acceptedValue3InUS}" +
                                                                                 $"{_acceptedValue4InUs}";
        private static readonly string _errorMessageMS = $"The cycle time is invalid. Accepted values are: \n" +
                                                                                 $"{_acceptedValue1}" +
                                                                                 $"{_acceptedValue2InMS}" +
                                                                                 $"{_acceptedValue3InMS}" +
                                                                                 $"{_acceptedValue4InMS}";

        /// <summary>
        /// Decides both how Validate parses the input and which message text it returns; it
        /// defaults to US, the first enum member.
        /// </summary>
        public CycleTimeUnits Unit { get; set; }

        /// <summary>
        /// Validation method.
        /// As per specification the only allowed values are:
        /// 0, 400 - 6300 (in steps of 100), 6400 - 31600 (in steps of 400) and 32000 - 132800 (in steps of 1600).
        /// </summary>
        /// <param name="value">Value to be validated.</param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            uint result = 0;
            if (Unit == CycleTimeUnits.US)
            {
                try
                {
                    // Only plain unsigned integers pass here. A minus sign, a fraction, a number
                    // beyond the uint range or a null value (whose ToString call throws) all land
                    // in the catch and return the microsecond message.
                    result = uint.Parse(value.ToString());
                }
                catch
                {
                    return new ValidationResult(false, _errorMessageUS);
                }
            }
            else if (Unit == CycleTimeUnits.MS)
            {
                try
                {
                    // The current culture is cloned because it may be read-only, and changing the
                    // clone leaves the thread's culture untouched.
                    CultureInfo ci = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                    ci.NumberFormat.CurrencyDecimalSeparator = ".";
                    // Milliseconds are scaled to microseconds and the cast drops any fraction, so
                    // "1.5" becomes 1500, which then passes the 400-6300 band because 1500 % 100
                    // is 0.
                    result = (uint)(double.Parse(value.ToString(), NumberStyles.Any, ci) * 1000);
                }
                catch
                {
                    return new ValidationResult(false, _errorMessageMS);
                }
            }
            else
            {
                // A Unit value outside the two enum members throws instead of returning a result.
                throw new System.NotImplementedException();
            }

            // Zero is accepted on its own; anything from 1 to 399 is rejected.
            if ((result < 400) && (result != 0))
            {
                return GetValidationResult(Unit);
            }

            if ((result >= 400) && (result <= 6300) && (result % 100 != 0))
            {
                return GetValidationResult(Unit);
            }

            if ((result > 6300) && (result < 6400))
            {
                return GetValidationResult(Unit);
            }

            // The step checks use the raw value, which works because each band starts on a
            // multiple of its step: 6500 % 400 is 100 and fails, while 6800 passes.
            if ((result >= 6400) && (result <= 31600) && (result % 400 != 0))
            {
                return GetValidationResult(Unit);
            }

            if ((result > 31600) && (result < 32000))
            {
                return GetValidationResult(Unit);
            }

            if ((result >= 32000) && (result <= 132800) && (result % 1600 != 0))
            {
                return GetValidationResult(Unit);
            }

            if ((result > 132800))
            {
                return GetValidationResult(Unit);
            }

            // Reaching this line means the value is 0 or a correct step inside one of the three
            // bands; null error content marks success.
            return new ValidationResult(true, null);
        }

        /// <summary>
        /// Maps the unit to its prebuilt failure result, so the band checks in Validate need not
        /// branch on Unit themselves.
        /// </summary>
        private ValidationResult GetValidationResult(CycleTimeUnits unit)
        {
            switch (unit)
            {
                case CycleTimeUnits.US:
                    return new ValidationResult(false, _errorMessageUS);
                case CycleTimeUnits.MS:
                    return new ValidationResult(false, _errorMessageMS);
            }

            throw new System.NotImplementedException();
        }
    }
}
