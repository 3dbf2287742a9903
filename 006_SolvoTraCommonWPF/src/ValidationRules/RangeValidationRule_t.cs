/*
 * Validates text input as a number of a configurable type that must lie within a configurable
 * range, for use as a WPF binding validation rule. Validate reads the number type and the textual
 * Min and Max from the RangeValidationRuleParameters object. It parses the bounds and the input
 * with the matching .NET numeric type, then asks a Range_t of that type whether the value lies
 * inside. On failure it builds a message from IncorrectFormatString, GetSetOfNumberName and the
 * range's own text. Otherwise it returns the shared valid result.
 */
using System.Globalization;
using System.Windows.Controls;
using SolvoTra.Common.Utility.Types;

namespace SolvoTra.Common.WPF.ValidationRules
{
    /// <summary>
    /// This class is allows validation of any number type.
    /// </summary>
    public class RangeValidationRule_t : ValidationRule
    {
        /// <summary>
        /// Enumerator list of supported types.
        /// </summary>
        public enum NumberTypes : byte
        {
            /// <summary>
            /// Byte value.
            /// </summary>
            BYTE = 0,

            /// <summary>
            /// Signed byte value.
            /// </summary>
            SBYTE,

            /// <summary>
            /// Unsigned short value.
            /// </summary>
            USHORT,

            /// <summary>
            /// Signed short value.
            /// </summary>
            SHORT,

            /// <summary>
            /// Unsigned int value.
            /// </summary>
            UINT,

            /// <summary>
            /// Signed int value.
            /// </summary>
            INT,

            /// <summary>
            /// Unsigned long value.
            /// </summary>
            ULONG,

            /// <summary>
            /// Signed long value.
            /// </summary>
            LONG,

            /// <summary>
            /// Float value.
            /// </summary>
            FLOAT,

            /// <summary>
            /// Double value.
            /// </summary>
            DOUBLE,

            /// <summary>
            /// Decimal value.
            /// </summary>
            DECIMAL,
        }

        /// <summary>
        /// Slot {0} takes the phrase from GetSetOfNumberName and {1} takes the Range_t text, so an
        /// int rule's message begins "Accepted value should be an integer in range".
        /// </summary>
        private readonly string IncorrectFormatString = "Accepted value should be {0} in range {1}.";

        /// <summary>
        /// Bindable range validation rule parameters.
        /// </summary>
        public RangeValidaitonRuleParameters_t RangeValidationRuleParameters { get; set; }

        /// <summary>
        /// Validation method.
        /// Parameter of the class are used for input validation.
        /// </summary>
        /// <param name="value">Value to be validated.</param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // RangeValidationRuleParameters must be set before validation runs; if it is null this
            // access throws, and since the method has no catch, the exception leaves Validate.
            switch (RangeValidationRuleParameters.NumberType)
            {
                case NumberTypes.BYTE:
                    {
                        // Min and Max are cast to string and parsed with Parse rather than
                        // TryParse. Bounds that are not strings, or that do not fit the type,
                        // therefore throw instead of failing validation; for BYTE, a Max of "300"
                        // throws OverflowException.
                        Range_t<byte> rangeByte = new Range_t<byte>(
                            byte.Parse((string)RangeValidationRuleParameters.Min),
                            byte.Parse((string)RangeValidationRuleParameters.Max));
                        // The input is parsed with TryParse using the current culture and the
                        // default integer style. "-1" and "256" both fail to parse as byte and get
                        // the same range message as a byte outside the configured range. A
                        // non-string input throws on the cast, while null makes TryParse return
                        // false.
                        if (!byte.TryParse((string)value, out byte val) ||
                            !rangeByte.ContainsValue(val))
                        {
                            return new ValidationResult(
                                false, string.Format(IncorrectFormatString,
                                GetSetOfNumberName(),
                                rangeByte.ToString()));
                        }
                    }
                    break;
                case NumberTypes.SBYTE:
                    {
                        Range_t<sbyte> rangeSByte = new Range_t<sbyte>(
                            sbyte.Parse((string)RangeValidationRuleParameters.Min),
                            sbyte.Parse((string)RangeValidationRuleParameters.Max));
                        // Signed types accept a leading minus sign, so "-128" parses here while
                        // "-129" fails as outside the sbyte range before ContainsValue is
                        // consulted.
                        if (!sbyte.TryParse((string)value, out sbyte val) ||
                            !rangeSByte.ContainsValue(val))
                        {
                            return new ValidationResult(
                                false, string.Format(IncorrectFormatString,
                                GetSetOfNumberName(),
                                rangeSByte.ToString()));
                        }
                    }
                    break;
                case NumberTypes.USHORT:
                    {
                        // The bounds are parsed again on every call, so a bad Min or Max throws
                        // each time the bound field is validated, not when the parameters object
                        // is assigned.
                        Range_t<ushort> rangeUShort = new Range_t<ushort>(
                            ushort.Parse((string)RangeValidationRuleParameters.Min),
                            ushort.Parse((string)RangeValidationRuleParameters.Max));
                        if (!ushort.TryParse((string)value, out ushort val) ||
                            !rangeUShort.ContainsValue(val))
                        {
                            return new ValidationResult(
                                false, string.Format(IncorrectFormatString,
                                GetSetOfNumberName(),
                                rangeUShort.ToString()));
                        }
                    }
                    break;
                case NumberTypes.SHORT:
                    {
                        Range_t<short> rangeShort = new Range_t<short>(
                            short.Parse((string)RangeValidationRuleParameters.Min),
                            short.Parse((string)RangeValidationRuleParameters.Max));
                        if (!short.TryParse((string)value, out short val) ||
                            !rangeShort.ContainsValue(val))
                        {
                            return new ValidationResult(
                                false, string.Format(IncorrectFormatString,
                                GetSetOfNumberName(),
                                rangeShort.ToString()));
                        }
                    }
                    break;
                case NumberTypes.UINT:
                    {
                        Range_t<uint> rangeUInt = new Range_t<uint>(
                            uint.Parse((string)RangeValidationRuleParameters.Min),
                            uint.Parse((string)RangeValidationRuleParameters.Max));
                        // The default integer style allows no group separators, so "1,000" fails
                        // here even when 1000 lies inside the range.
                        if (!uint.TryParse((string)value, out uint val) ||
                            !rangeUInt.ContainsValue(val))
                        {
                            return new ValidationResult(
                                false, string.Format(IncorrectFormatString,
                                GetSetOfNumberName(),
                                rangeUInt.ToString()));
                        }
                    }
                    break;
                case NumberTypes.INT:
                    {
                        Range_t<int> rangeInt = new Range_t<int>(
                            int.Parse((string)RangeValidationRuleParameters.Min),
                            int.Parse((string)RangeValidationRuleParameters.Max));
                        // A value is accepted only when parsing succeeds and ContainsValue returns
                        // true; the || short-circuits, so the range is never consulted for text
                        // that failed to parse.
                        if (!int.TryParse((string)value, out int val) ||
                            !rangeInt.ContainsValue(val))
                        {
                            return new ValidationResult(
                                false, string.Format(IncorrectFormatString,
                                GetSetOfNumberName(),
                                rangeInt.ToString()));
                        }
                    }
                    break;
                // LONG is listed before ULONG, unlike the enum order; the order of switch cases
                // has no effect on which case runs.
                case NumberTypes.LONG:
                    {
                        Range_t<long> rangeLong = new Range_t<long>(
                            long.Parse((string)RangeValidationRuleParameters.Min),
                            long.Parse((string)RangeValidationRuleParameters.Max));
                        if (!long.TryParse((string)value, out long val) ||
                            !rangeLong.ContainsValue(val))
                        {
                            return new ValidationResult(
                                false, string.Format(IncorrectFormatString,
                                GetSetOfNumberName(),
                                rangeLong.ToString()));
                        }
                    }
                    break;
                case NumberTypes.ULONG:
                    {
                        Range_t<ulong> rangeULong = new Range_t<ulong>(
                            ulong.Parse((string)RangeValidationRuleParameters.Min),
                            ulong.Parse((string)RangeValidationRuleParameters.Max));
                        if (!ulong.TryParse((string)value, out ulong val) ||
                            !rangeULong.ContainsValue(val))
                        {
                            return new ValidationResult(
                                false, string.Format(IncorrectFormatString,
                                GetSetOfNumberName(),
                                rangeULong.ToString()));
                        }
                    }
                    break;
                case NumberTypes.FLOAT:
                    {
                        // Real-number bounds are parsed with the current culture, so a Min of
                        // "0.5" means one half only where that culture uses '.' as its decimal
                        // separator.
                        Range_t<float> rangeFloat = new Range_t<float>(
                            float.Parse((string)RangeValidationRuleParameters.Min),
                            float.Parse((string)RangeValidationRuleParameters.Max));
                        // The default float style allows decimals, exponents and group separators,
                        // so "1e2" parses as 100 before the range check.
                        if (!float.TryParse((string)value, out float val) ||
                            !rangeFloat.ContainsValue(val))
                        {
                            return new ValidationResult(
                                false, string.Format(IncorrectFormatString,
                                GetSetOfNumberName(),
                                rangeFloat.ToString()));
                        }
                    }
                    break;
                case NumberTypes.DOUBLE:
                    {
                        Range_t<double> rangeDouble = new Range_t<double>(
                            double.Parse((string)RangeValidationRuleParameters.Min),
                            double.Parse((string)RangeValidationRuleParameters.Max));
                        // Follows the FLOAT flow, with the same text rules applying to the input
                        // and to both bounds.
                        if (!double.TryParse((string)value, out double val) ||
                            !rangeDouble.ContainsValue(val))
                        {
                            return new ValidationResult(
                                false, string.Format(IncorrectFormatString,
                                GetSetOfNumberName(),
                                rangeDouble.ToString()));
                        }
                    }
                    break;
                case NumberTypes.DECIMAL:
                    {
                        Range_t<decimal> rangeDecimal = new Range_t<decimal>(
                            decimal.Parse((string)RangeValidationRuleParameters.Min),
                            decimal.Parse((string)RangeValidationRuleParameters.Max));
                        // decimal.TryParse defaults to NumberStyles.Number, which allows decimals
                        // and group separators but not exponents, so "1e2" fails here even though
                        // it passes for FLOAT and DOUBLE.
                        if (!decimal.TryParse((string)value, out decimal val) ||
                            !rangeDecimal.ContainsValue(val))
                        {
                            return new ValidationResult(
                                false, string.Format(IncorrectFormatString,
                                GetSetOfNumberName(),
                                rangeDecimal.ToString()));
                        }
                    }
                    break;
                default:
                    // A NumberType outside the listed members throws, including a byte value cast
                    // to the enum that names no member.
                    throw new System.NotImplementedException(
                        "Number validator was called with unimplemented type.");
            }

            // Reached only through a case's break, which means the value parsed and lay inside its
            // range.
            return ValidationResult.ValidResult;
        }

        /// <summary>
        /// Chooses the wording for message slot {0}: the eight integral types read as "an integer"
        /// and the float, double and decimal types as "a real number".
        /// </summary>
        private string GetSetOfNumberName()
        {
            switch (RangeValidationRuleParameters.NumberType)
            {
                case NumberTypes.BYTE:
                case NumberTypes.SBYTE:
                case NumberTypes.USHORT:
                case NumberTypes.SHORT:
                case NumberTypes.UINT:
                case NumberTypes.INT:
                case NumberTypes.ULONG:
                case NumberTypes.LONG:
                    return "an integer";
                case NumberTypes.FLOAT:
                case NumberTypes.DOUBLE:
                case NumberTypes.DECIMAL:
                    return "a real number";
                default:
                    return "";
            }
        }
    }
}
