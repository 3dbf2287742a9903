/*
 * Models an IODD Float32T data type: a 32-bit float that may be restricted by lists of allowed
 * single values and inclusive value ranges read from the XML element. Text or bytes come in
 * through TrySetValue, TrySetFormattedValue or SetRawValue, are checked against those constraints,
 * and are stored in a nullable current value whose setter keeps the prior value for change
 * detection. Device and data-storage copies are tracked separately, and each path that changes
 * them updates ValueState or DsValueState so callers can tell whether the value is modified,
 * synchronized or current in storage. Formatting helpers can apply an offset and gradient and name
 * matching single values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.Resources;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// Represents the 'Float32T' data type.
    /// </summary>     
    [Serializable]
    public sealed class Float32_t : NumericType_t, IEquivalent<Float32_t>
    {

        #region constructor(s)
        /// <summary>
        /// Constructs a new 'Float32T'.
        /// </summary>             
        public Float32_t() : base()
        {
            _singleValues = new List<SingleValue_t>();
            _valueRanges = new List<ValueRange_t>();
        }

        /// <summary>
        /// Constructs a new 'Float32T'.
        /// </summary>                     
        /// <param name="objectToClone">Another instance of 'Float32T'</param>
        public Float32_t(Float32_t objectToClone)
        {
            // The lists are new but hold the same SingleValue_t and ValueRange_t references; the
            // current, previous and data-storage values are not copied, so a clone starts with no
            // value.
            _singleValues = new List<SingleValue_t>(objectToClone.SingleValues);
            _valueRanges = new List<ValueRange_t>(objectToClone.ValueRanges);
        }

        /// <summary>
        /// Constructs a new 'Float32T'.
        /// </summary>
        /// <param name="floatNode">A XMLNode which represents the 'Float32T' element</param>    
        public Float32_t(XmlNode floatNode) : base(floatNode)
        {        
            _singleValues = new List<SingleValue_t>();
            _valueRanges = new List<ValueRange_t>();

            // Only SingleValue and ValueRange children are read; any other child element is
            // ignored by the switch.
            foreach (XmlNode innerNode in floatNode.ChildNodes)
            {
                try
                {
                    switch (innerNode.LocalName)
                    {
                        case "SingleValue":
                            {
                                SingleValues.Add(new SingleValue_t(innerNode));
                                break;
                            }
                        case "ValueRange":
                            {
                                ValueRanges.Add(new ValueRange_t(innerNode));
                                break;
                            }
                    }
                }
                catch (Exception)
                {
                    // When tolerance is on, a child that fails to parse is skipped and the rest
                    // are still read; otherwise the first failure aborts construction.
                    if (!ParserSettings.TolerateParsingExceptions)
                        throw;
                }
            }
        }

        #endregion constructor(s)

        #region fields
        private List<SingleValue_t> _singleValues;

        private List<ValueRange_t> _valueRanges;

        /// <summary>
        /// Null means no value has been set or received yet; GetValue and the formatters then
        /// return UnkownValue.
        /// </summary>
        private float? _currentValue;

        /// <summary>
        /// Written only by the CurrentValue setter, so it always holds the value that was current
        /// just before the latest assignment.
        /// </summary>
        private float? _previousValue;

        /// <summary>
        /// Value read from data storage through SetRawValue with a non-device ReceivedValueType;
        /// compared with the current value to derive DsValueState.
        /// </summary>
        private float? _dsValue;

        public const string XsiTypeName = "Float32T";

        public const int FloatBitlength = 32;

        public const int FloatByteLength = 4;

        #endregion fields

        #region properties

        public List<SingleValue_t> SingleValues
        {
            get { return _singleValues; }
        }

        public List<ValueRange_t> ValueRanges
        {
            get { return _valueRanges; }
        }

        public int BitLength
        {
            get
            {
                return FloatBitlength;
            }
        }

        public float? CurrentValue 
        { 
            get
            {
                return _currentValue;                          
            }
            // Every assignment shifts the old value into _previousValue first, so
            // ActualizeValueState must run right after a set to see the change.
            private set
            {
                _previousValue = this.CurrentValue;
                _currentValue = value;
            }
        }

        public float? PreviousValue
        {
            get
            {
                return _previousValue;               
            }
        }

        public float? DataStorageValue
        {
            get { return _dsValue; }
        }
        #endregion properties

        #region IEquivalent implementation
        /// <summary>
        /// Checks if this type is equal to another.
        /// </summary>        
        /// <param name="other">The second type to compare.</param>
        /// <returns><c>true</c> if the types are equivalent; otherwise <c>false</c>.</returns>
        public bool EquivalentTo(Float32_t other)
        {
            // Equivalence compares only the constraint lists, pairwise and in order; current and
            // stored values are not considered, and the same entries in a different order count as
            // different.
            if (other == null)
                return false;

            if (this.SingleValues.Count != other.SingleValues.Count)
                return false;

            if (this.ValueRanges.Count != other.ValueRanges.Count)
                return false;

            for (int i = 0; i < this.SingleValues.Count; i++)
            {
                if (!this.SingleValues[i].EquivalentTo(other.SingleValues[i]))
                    return false;
            }

            for (int i = 0; i < this.ValueRanges.Count; i++)
            {
                if (!this.ValueRanges[i].EquivalentTo(other.ValueRanges[i]))
                    return false;
            }

            return true;
        }
        #endregion IEquivalent implementation
        

        #region IValueRange implementation

        public override void ResetToTypeDefault()
        {
            // Goes through the setter, so the previous value is kept, but ValueState is not
            // updated here.
            this.CurrentValue = 0;
        }

        public override SimpleDatatype_t Clone()
        {
            return new Float32_t(this);
        }

        public override void SetValueState(ValueState valueState, ushort subindex = 0)
        {
            // On synchronization the raw bytes of the current value become the actual value, so
            // GetActualValue reflects what is now on the device.
            if (valueState == SolvoTra.IOLink.IODD.Types.ValueState.Synchornized)
                this.ActualValue = GetRawValue();

            this.ValueState = valueState;

            // Runs after ValueState is set because the data-storage comparison only applies in the
            // synchronized state.
            this.ActualizeDataStorageValueState();
        }

        public override string GetTypeInfo()
        {
            return TextResource.float32GetTypeInfoString;
        }

        public override string GetTypeAdditionalInfo()
        {
            return TextResource.float32GetTypeAdditionalInfoString;
        }

        public override List<SingleValue_t> GetSingleValues()
        {
            return this._singleValues;
        }

        public override List<ValueRange_t> GetValueRanges()
        {
            return this._valueRanges;
        }

        public override bool TrySetValue(string svalue, out string errorMessage)
        {
            errorMessage = string.Empty;

            float fvalue = 0f;
            if (!string.IsNullOrEmpty(svalue))
            {
                // A string containing "(" is passed to ExtractSingleValueFromString before
                // parsing, so a display text carrying a single-value name can be turned back into
                // a number.
                if (svalue.Contains("("))
                {
                    svalue = ExtractSingleValueFromString(svalue);
                }
                // A decimal comma is accepted: "1,5" becomes "1.5" and parses to 1.5f. A thousands
                // separator breaks it, e.g. "1,000.5" becomes "1.000.5" and fails.
                svalue = svalue.Replace(",", ".");
                if (float.TryParse(svalue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fvalue))
                {
                    return (this.SetValue(fvalue, out errorMessage));
                }
                else
                    errorMessage = TextResource.valueIsNullOrCannotBeParsedErrorString;
                return false;
            }
            else
                errorMessage = TextResource.valueIsNullOrCannotBeParsedErrorString;
            return false;
        }

        public bool SetValue(float fvalue, out string errorMessage)
        {
            errorMessage = string.Empty;
            // With no single values and no ranges any float is accepted, including NaN and
            // infinities.
            if (this.SingleValues.Count == 0 && this.ValueRanges.Count == 0)
            {
                this.CurrentValue = fvalue;
                this.ActualizeValueState();
                return true;
            }
            else if (this.IsSingleValue(fvalue) || this.IsInRange(fvalue))
            {
                this.CurrentValue = fvalue;
                this.ActualizeValueState();
                return true;
            }
            else
                errorMessage = TextResource.float32SingleValueValueRangeErrorString;
            return false;
        }

        public override string GetValue()
        {
            if (this.CurrentValue.HasValue)
                return this.CurrentValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return UnkownValue;
        }



        public override string GetActualValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            if (this.ActualValue != null)
            {
                // Anything other than exactly four bytes is treated as unknown rather than raising
                // an error.
                if (this.ActualValue.Length == FloatByteLength)
                {
                    byte[] reversedValue = Utility.ReverseArray(this.ActualValue);
                    float floatValue = BitConverter.ToSingle(reversedValue, 0);
                    // Exact float equality is used, so a name is shown only when the decoded value
                    // matches a single value bit for bit; the result then reads "Name (value)".
                    SingleValue_t singleValue = this.SingleValues.Find(x => x.ToFloat() == floatValue);
                    string formattedValue = ApplyFormatting(floatValue, displayFormat, offset, gradient);
                    if (singleValue != null && singleValue.NameIsDefined())
                    {
                        return string.Format("{0} ({1})", singleValue.Name.Value, formattedValue);
                    }
                    else
                        return formattedValue;
                }
            }
            return UnkownValue;
        }

        public override void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.Length == FloatByteLength)
            {
                byte[] reversedValue = Utility.ReverseArray(value);
                // A device value updates the current value, actual bytes and state together; any
                // other received type only updates the data-storage copy and leaves the current
                // value untouched.
                if (ReceivedValueType == ReceivedValueType.DeviceValue)
                {
                    this.CurrentValue = BitConverter.ToSingle(reversedValue, 0);
                    this.ActualValue = value;
                    this.ValueState = SolvoTra.IOLink.IODD.Types.ValueState.Synchornized;
                }
                else
                    _dsValue = BitConverter.ToSingle(reversedValue, 0);

                // Runs for both branches so DsValueState reflects whichever copy just changed.
                this.ActualizeDataStorageValueState();
            }
            else
                throw new ArgumentException(
                    string.Format("The received data length ({0} byte) does not corresponds with the length defined by the data type ({1} byte).",
                    value.Length.ToString(), FloatByteLength.ToString()));
        }

        public override byte[] GetRawValue()
        {
            // With no current value, four zero bytes are returned, which decode to 0.0f.
            if (this.CurrentValue != null)
            {
                byte[] result = BitConverter.GetBytes((this.CurrentValue.Value));
                // BitConverter follows machine byte order, so the bytes are reversed on
                // little-endian hosts to give a fixed byte order.
                if (BitConverter.IsLittleEndian)
                {
                    return Utility.ReverseArray(result);
                }
                return result;
            }
            return new byte[FloatByteLength];
        }

        public override XmlNode ToXmlNode(XmlDocument xDoc, string nodeName,
                    IODDVersion version, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode retVal = xDoc.CreateElement(nodeName, namespaceUri);

            // The id attribute is written only when defined, while xsi:type is always written as
            // Float32T so the element can be read back as this type.
            if (this.IsIdDefined())
            {
                retVal.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, this.Id));
            }
            retVal.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc,
                AttributeXsiType,
                XsiTypeName,
                AttributeXsiTypeNamespace,
                @"http://www.w3.org/2001/XMLSchema-instance"));

            // Children are written single values first, then ranges, each in list order;
            // EquivalentTo is order-sensitive, so this order matters for round trips.
            foreach (SingleValue_t singleValue in this.SingleValues)
            {
                retVal.AppendChild(singleValue.ToXmlNode(xDoc, namespaceUri));
            }

            foreach (ValueRange_t valueRange in this.ValueRanges)
            {
                retVal.AppendChild(valueRange.ToXmlNode(xDoc, namespaceUri));
            }

            return retVal;
        }

        public override string GetFormattedValue(DisplayFormat_t displayFormat = null, decimal offset=0, decimal gradient=1)
        {
            if (this.CurrentValue.HasValue)
            {
                string formattedValue = this.CurrentValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // The lookup uses the unscaled current value, so names match the stored value, not
                // the display value after offset and gradient.
                SingleValue_t singleValue = this.SingleValues.Find(x => x.ToFloat() == this.CurrentValue.Value);
                formattedValue = ApplyFormatting(this.CurrentValue.Value, displayFormat, offset, gradient);
                if (singleValue != null && singleValue.NameIsDefined())
                {
                    return string.Format("{0} ({1})", singleValue.Name.Value, formattedValue);
                }
                else
                    return formattedValue;
            }
            return UnkownValue;
        }

        public override string GetDataStorageValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            if (this.DataStorageValue.HasValue)
            {
                string formattedValue = this.DataStorageValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Same naming and formatting as GetFormattedValue, but applied to the data-storage
                // copy.
                SingleValue_t singleValue = this.SingleValues.Find(x => x.ToFloat() == this.DataStorageValue.Value);
                formattedValue = ApplyFormatting(this.DataStorageValue.Value, displayFormat, offset, gradient);
                if (singleValue != null && singleValue.NameIsDefined())
                {
                    return string.Format("{0} ({1})", singleValue.Name.Value, formattedValue);
                }
                else
                    return formattedValue;
            }
            return UnkownValue;
        }

        public override bool TrySetFormattedValue(string svalue, out string errorMessage, DisplayFormat_t displayFormat = null, decimal offset=0, decimal gradient=1)
        {
            errorMessage = string.Empty;
            if (!string.IsNullOrEmpty(svalue))
            {
                // The text may carry a single-value name in parentheses, which is stripped first
                // as in TrySetValue.
                if (svalue.Contains("("))
                {
                    svalue = ExtractSingleValueFromString(svalue);
                }
                // Spaces are removed as well as commas turned into dots, so "1 234,5" becomes
                // "1234.5".
                string transformedSvalue = svalue.Replace(" ", string.Empty).Replace(",", ".");
                decimal decimalValue, doubleValue;
                // With scaling, the display value is mapped back to the stored value: offset 10
                // and gradient 2 turn "30" into (30 - 10) / 2 = 10. Parsing as decimal keeps that
                // arithmetic exact before the cast to float; a gradient of 0 makes the decimal
                // division throw DivideByZeroException.
                if (offset != 0 || gradient != 1)
                {
                    if (decimal.TryParse(transformedSvalue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decimalValue))
                    {
                        doubleValue = (decimalValue - offset) / gradient;
                        // The back-converted value still goes through SetValue, so the
                        // single-value and range checks apply to the stored value, not the
                        // displayed one.
                        return (this.SetValue((float)doubleValue, out errorMessage));
                    }
                    else
                        errorMessage = TextResource.valueCannotBeParsedToNumberErrorString;
                    return false;
                }
                else
                {
                    float fvalue;
                    if (float.TryParse(transformedSvalue, System.Globalization.NumberStyles.Float,
                              System.Globalization.CultureInfo.InvariantCulture, out fvalue))
                    {
                        return (this.SetValue(fvalue, out errorMessage));
                    }
                    else
                        errorMessage = TextResource.valueCannotBeParsedToNumberErrorString;
                    return false;
                }
            }
            else
                errorMessage = TextResource.valueCannotBeNullErrorString;
            return false;
        }

        public override int GetLength()
        {
            return FloatByteLength;
        }

        public override int GetBitLength()
        {
            return FloatBitlength;
        }

        public override byte[] ConvertToByteArray(string value)
        {
            // Unlike TrySetValue, no comma replacement or name extraction happens here, and text
            // that does not parse silently yields four zero bytes.
            if (value == null)
                throw new ArgumentNullException("value");

            float fvalue = 0f;
            if (float.TryParse(value, System.Globalization.NumberStyles.Float,
                                     System.Globalization.CultureInfo.InvariantCulture, out fvalue))
            {
                // The reversal here is unconditional, unlike GetRawValue, which checks
                // BitConverter.IsLittleEndian first.
                return Utility.ReverseArray(BitConverter.GetBytes(fvalue));
            }
            return new byte[FloatByteLength];
        }

        public override byte[] ConvertButtonValueToByteArray(string value)
        {
            return ConvertToByteArray(value);
        }

        public override byte[] GetRandomValue()
        {
            // Always returns the bytes of float.MinValue, so the result is the same on every call.
            return Utility.ReverseArray(BitConverter.GetBytes(float.MinValue));
        }

        public static string ApplyFormatting(float value, DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            // A missing format, Default and Dec all give the plain number, scaled only when offset
            // or gradient differ from 0 and 1.
            if (displayFormat == null || displayFormat.Format == DisplayFormats_t.Default ||
                displayFormat.Format == DisplayFormats_t.Dec)
            {
                // Scaling goes through decimal: value 2.5, gradient 2 and offset 1 give 2.5 * 2 +
                // 1 = "6.0". Values too large for decimal are shown unscaled instead of throwing.
                if ((offset != 0 || gradient != 1) && FitsInDecimal(value))
                {
                    decimal doubleValue = (decimal)value;
                    return ((doubleValue * gradient) + offset).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (displayFormat.Format >= DisplayFormats_t.Dec0 && displayFormat.Format <= DisplayFormats_t.Dec9)
            {
                if (!FitsInDecimal(value))
                    return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (offset != 0 || gradient != 1)
                {
                    decimal doubleValue = (decimal)value;
                    return Utility.TruncateDecimal(((doubleValue * gradient) + offset), displayFormat.DecimalPrecision).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                return Utility.TruncateDecimal((decimal)value, displayFormat.DecimalPrecision).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            // Any other display format, such as a non-decimal one, yields an empty string.
            return string.Empty;
        }
        #endregion IValueRange implementation

        #region private methods

        private static bool FitsInDecimal(float value)
        {
            // Guards the float-to-decimal cast, which throws OverflowException above roughly
            // 7.9e28; NaN and infinities also fail this test because the comparison is false.
            return Math.Abs(value) < (float)decimal.MaxValue;
        }

        private bool IsInRange(float value)
        {
            // Bounds are inclusive at both ends, and a value passes if any one range contains it.
            return (ValueRanges.Exists(x => x.LowerValueToFloat() <= value && x.UpperValueToFloat() >= value));
        }

        private bool IsSingleValue(float value)
        {
            // Exact equality, so a parsed value must match the single value exactly; a value that
            // differs only by rounding is rejected.
            return (SingleValues.Exists(x => x.ToFloat() == value));
        }

        private void ActualizeValueState()
        {
            // The first value ever set always counts as modified. After that, only a change marks
            // it modified; setting the same value again leaves the existing state, such as
            // Synchornized, as it was.
            if (this.PreviousValue == null)
                this.ValueState = SolvoTra.IOLink.IODD.Types.ValueState.Modified;
            else
            {
                if (this.CurrentValue != this.PreviousValue)
                    this.ValueState = SolvoTra.IOLink.IODD.Types.ValueState.Modified;
            }
        }

        private void ActualizeDataStorageValueState()
        {
            // Only a synchronized current value is compared with storage: equal gives UpToDate,
            // different gives NeedUpdate, and no stored value gives Unknown.
            if (this.ValueState == SolvoTra.IOLink.IODD.Types.ValueState.Synchornized && this.CurrentValue != null)
            {
                if (this._dsValue != null)
                {
                    if (this.CurrentValue.Value == this._dsValue)
                        this.DsValueState = SolvoTra.IOLink.IODD.Types.DataStorageValueState.UpToDate;
                    else
                        this.DsValueState = SolvoTra.IOLink.IODD.Types.DataStorageValueState.NeedUpdate;
                }
                else
                    this.DsValueState = SolvoTra.IOLink.IODD.Types.DataStorageValueState.Unknown;
            }
            else if (this._dsValue != null)
                this.DsValueState = SolvoTra.IOLink.IODD.Types.DataStorageValueState.UpToDate;
        }
        #endregion private methods

    }
}
