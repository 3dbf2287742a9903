/*
 * Models an unsigned integer datatype 2 to 64 bits wide, holding a current device value, the
 * previous value and a separate data-storage value. Text, big-endian byte arrays and ulong are
 * converted into each other, and each new value is checked against the optional SingleValues and
 * ValueRanges. After each change it updates ValueState and DsValueState. Instances are built from
 * an XML node, by copy or with defaults, and ToXmlNode writes the definition back out. SetRawValue
 * feeds in device or data-storage bytes, while TrySetValue and TrySetFormattedValue accept user
 * text and both end in SetValue.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using System.Xml.Serialization;
using System.Numerics;
using System.Globalization;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// The UInteger data type allows data storage of single values or value ranges of positive integer values.
    /// </summary>
    [Serializable]
    public sealed class UInteger_t : NumericType_t, IEquivalent<UInteger_t>
    {
        #region Fields

        /// <summary>
        /// Allowed discrete values; when both this list and _valueRanges are empty, SetValue
        /// accepts any value between MinValue and MaxValue.
        /// </summary>
        private List<SingleValue_t> _singleValues;
        private List<ValueRange_t> _valueRanges;
        private int _bitlength;
        /// <summary>
        /// Null until a value is set; every write goes through the CurrentValue setter so
        /// _previousValue follows it.
        /// </summary>
        private UInt64? _currentValue;
        private UInt64? _previousValue;
        /// <summary>
        /// Value read from data storage, set only by SetRawValue with a non-device
        /// ReceivedValueType and compared with CurrentValue in ActualizeDataStorageValueState.
        /// </summary>
        private ulong? _dsValue;

        #endregion

        #region Constants

        public const string AttributeBitlengthName = "bitLength";

        /// <summary>
        /// 2 bits
        /// </summary>
        public const int MinimumBitlengthValue = 2;

        /// <summary>
        /// 64 bits
        /// </summary>
        public const int MaximumBitlengthValue = 64;

        public const string XsiTypeName = "UIntegerT";

        #endregion

        #region Properties

        public List<SingleValue_t> SingleValues
        {
            get { return _singleValues; }
            // A null assignment becomes an empty list, so the Count and Find calls elsewhere never
            // see null.
            set
            {
                if (value != null)
                {
                    _singleValues = value;
                    return;
                }

                _singleValues = new List<SingleValue_t>();
            }
        }

        public List<ValueRange_t> ValueRanges
        {
            // Read-only reference; the XML constructor fills the list through this getter.
            get { return _valueRanges; }
        }

        /// <summary>
        /// The length in bits. The minimum value is 2 bits and maximum value is 64 bit.
        /// </summary>
        public int BitLength
        {
            get { return _bitlength; }
            // Constructors write _bitlength directly, so this range check applies only to later
            // assignments.
            set
            {
                if (value >= MinimumBitlengthValue && value <= MaximumBitlengthValue)
                {
                    _bitlength = value;
                    return;
                }

                throw new ArgumentOutOfRangeException("The bitlength must be in range 2..64.");
            }
        }

        public ulong? CurrentValue
        {
            get { return _currentValue; }
            // Each assignment, including ResetToTypeDefault and SetValue, first moves the old
            // value into _previousValue, which ActualizeValueState compares against.
            private set
            {
                _previousValue = CurrentValue;
                _currentValue = value;
            }
        }

        /// <summary>
        /// Gets previous value. Note: This property will only be filled with data when device value will be set.
        /// </summary>
        public ulong? PreviousValue
        {
            get { return _previousValue; }
        }

        public ulong? DataStorageValue
        {
            get { return _dsValue; }
        }

        public ulong MaxValue
        {
            // BigInteger avoids the overflow of shifting a ulong by 64: BitLength 8 gives 2^8-1 =
            // 255, and BitLength 64 gives 2^64-1, which still fits in ulong.
            get { return (ulong)(BigInteger.Pow((BigInteger)2, BitLength) - 1); }
        }

        public ulong MinValue
        {
            get { return 0; }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Compares only the definition, not any values; lists are compared element by element in
        /// order, so equal items in a different order count as not equivalent.
        /// </summary>
        public bool EquivalentTo(UInteger_t other)
        {
            if (other == null)
                return false;

            if (BitLength != other.BitLength)
                return false;

            if (SingleValues.Count != other.SingleValues.Count)
                return false;

            if (ValueRanges.Count != other.ValueRanges.Count)
                return false;

            for (int i = 0; i < SingleValues.Count; i++)
            {
                if (!SingleValues[i].EquivalentTo(other.SingleValues[i]))
                    return false;
            }

            for (int i = 0; i < ValueRanges.Count; i++)
            {
                if (!ValueRanges[i].EquivalentTo(other.ValueRanges[i]))
                    return false;
            }

            return true;
        }

        public override void ResetToTypeDefault()
        {
            // Goes through the setter, so PreviousValue takes the old value; ValueState is not
            // changed here.
            CurrentValue = 0;
        }

        public override SimpleDatatype_t Clone()
        {
            // The copy gets the bit length and new lists holding the same SingleValue_t and
            // ValueRange_t objects; its current, previous and data-storage values start unset.
            return new UInteger_t(this);
        }

        public override string GetTypeInfo()
        {
            return Resources.TextResource.uintegerGetTypeInfoString;
        }

        public override string GetTypeAdditionalInfo()
        {
            return string.Format(Resources.TextResource.uintegerGetTypeAdditionalInfoString, BitLength.ToString());
        }

        /// <summary>
        /// Trys to set the device value by convert the incoming string <c>svalue</c> to the underlaying type.
        /// </summary>
        public override bool TrySetValue(string svalue, out string errorMessage)
        {
            // Empty or null text is rejected. Text containing an opening parenthesis, as in the
            // "Name (value)" strings from GetFormattedValue, goes through
            // ExtractSingleValueFromString first. Parsing then uses the current culture, so a
            // negative or oversized number fails with the format error.
            errorMessage = string.Empty;
            ulong value = 0;

            if (!string.IsNullOrEmpty(svalue))
            {
                if (svalue.Contains("("))
                {
                    svalue = ExtractSingleValueFromString(svalue);
                }

                if (ulong.TryParse(svalue, out value))
                {
                    return SetValue(value, out errorMessage);
                }
                else
                {
                    errorMessage = Resources.TextResource.valueFormatErrorString;
                    return false;
                }
            }

            errorMessage = Resources.TextResource.valueCannotBeNullErrorString;
            return false;
        }

        public override List<SingleValue_t> GetSingleValues()
        {
            return _singleValues;
        }

        public override List<ValueRange_t> GetValueRanges()
        {
            return _valueRanges;
        }

        /// <summary>
        /// The width check runs before the constraint check. Example with BitLength 4, SingleValues
        /// {1, 3} and range 8..10: 9 is accepted, 5 fails with the single-value/range error, and 16
        /// exceeds MaxValue 15 and fails as out of range.
        /// </summary>
        public bool SetValue(ulong uivalue, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (uivalue >= MinValue && uivalue <= MaxValue)
            {
                if (SingleValues.Count == 0 && ValueRanges.Count == 0)
                {
                    CurrentValue = uivalue;
                    ActualizeValueState();
                    return true;
                }
                else if (IsSingleValue(uivalue) || IsInRange(uivalue))
                {
                    CurrentValue = uivalue;
                    ActualizeValueState();
                    return true;
                }

                errorMessage = Resources.TextResource.uintegerSingleValueValueRangeErrorString;
                return false;
            }

            errorMessage = Resources.TextResource.valueIsOutOfRangeErrorString;
            return false;
        }

        public override string GetValue()
        {
            // Plain decimal text of the unsynchronized CurrentValue, or UnkownValue when nothing
            // is set.
            if (CurrentValue.HasValue)
                return CurrentValue.ToString() ?? SimpleDatatype_t.UnkownValue;

            return SimpleDatatype_t.UnkownValue;
        }

        public override string GetActualValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            // ActualValue holds the bytes of the last synchronized device value, so this shows
            // what the device reported, not a pending edit.
            if (ActualValue != null)
            {
                ulong tmpValue = ByteArrayToUInteger(ActualValue);

                // When the decoded number matches a named single value, the result becomes "Name
                // (formatted)"; otherwise only the formatted number is returned.
                var singleValue = SingleValues.Find(x => x.ToUInt64() == tmpValue);
                string formattedValue = ApplyFormatting(tmpValue, displayFormat, offset, gradient);

                if (singleValue != null && singleValue.NameIsDefined() == true)
                {
                    return string.Format("{0} ({1})", singleValue.Name.Value, formattedValue);
                }

                return formattedValue;
            }

            return UnkownValue;
        }

        /// <summary>
        /// Sets the state of this type.
        /// </summary>
        /// <param name="value">The value in raw format (raw means without optional 'display format conversion').</param>
        public override void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
        {
            // The byte count comes from ConvertBitlengthToByte(BitLength), and a null array or a
            // different length throws before any state changes.
            int requiredLength = Utility.ConvertBitlengthToByte(BitLength);

            if (value == null)
                throw new ArgumentNullException("The 'value' can't be null.");

            if (value.Length != requiredLength)
                throw new ArgumentException(string.Format("The received data length ({0} byte) does not corresponds with the length defined by the data type ({1} byte).", value.Length.ToString(), requiredLength.ToString()));

            var rawValue = ByteArrayToUInteger(value);

            // A device value sets CurrentValue, keeps the passed array itself as ActualValue and
            // marks the value Synchornized; a data-storage value only updates _dsValue.
            if (ReceivedValueType == ReceivedValueType.DeviceValue)
            {
                CurrentValue = rawValue;
                ActualValue = value;
                ValueState = ValueState.Synchornized;
            }
            else
            {
                _dsValue = rawValue;
            }

            // Runs for both kinds, so a new device value or a new data-storage value each
            // re-evaluate whether data storage is up to date.
            ActualizeDataStorageValueState();
        }

        /// <summary>
        /// Gets the current raw (raw means without optional 'display format conversion') device value.
        /// </summary>
        public override byte[] GetRawValue()
        {
            // An all-zero array of the required length is returned while no value is set.
            byte[] bValue = new byte[Utility.ConvertBitlengthToByte(BitLength)];

            if (CurrentValue.HasValue)
                return UIntegerToByteArray(CurrentValue.Value);

            return bValue;
        }

        /// <summary>
        /// Not random: it picks the lower bound of the first range, else the first single value,
        /// else MaxValue, so the result always satisfies the defined constraints.
        /// </summary>
        public override byte[] GetRandomValue()
        {
            if (ValueRanges.Count > 0)
                return UIntegerToByteArray(ValueRanges[0].LowerValueToUInt64());

            if (SingleValues.Count > 0)
                return UIntegerToByteArray(SingleValues[0].ToUInt64());

            return UIntegerToByteArray(MaxValue);
        }

        public override XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, IODDVersion version, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode node = xDoc.CreateElement(nodeName, namespaceUri);

            if (IsIdDefined() == true)
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));

            // The order of writing is id, xsi:type "UIntegerT" in the XMLSchema-instance
            // namespace, bitLength, then all SingleValue children and then all ValueRange
            // children.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeXsiType, XsiTypeName, AttributeXsiTypeNamespace, "http://www.w3.org/2001/XMLSchema-instance"));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeBitlengthName, BitLength.ToString()));

            foreach (var singleValue in SingleValues)
            {
                node.AppendChild(singleValue.ToXmlNode(xDoc, namespaceUri));
            }

            foreach (var valueRange in ValueRanges)
            {
                node.AppendChild(valueRange.ToXmlNode(xDoc, namespaceUri));
            }

            return node;
        }

        /// <summary>
        /// Same formatting and single-value naming as GetActualValue, but based on CurrentValue,
        /// which may hold an edit not yet synchronized.
        /// </summary>
        public override string GetFormattedValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            if (CurrentValue.HasValue)
            {
                var singleValue = SingleValues.Find(x => x.ToUInt64() == CurrentValue);
                string formattedValue = ApplyFormatting(CurrentValue.Value, displayFormat, offset, gradient);

                if (singleValue != null && singleValue.NameIsDefined() == true)
                {
                    return string.Format("{0} ({1})", singleValue.Name.Value, formattedValue);
                }

                return formattedValue;
            }

            return SimpleDatatype_t.UnkownValue;
        }

        /// <summary>
        /// Formats the data-storage value with the same rules and naming as the device value, or
        /// returns UnkownValue when none was received.
        /// </summary>
        public override string GetDataStorageValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            if (DataStorageValue.HasValue == true)
            {
                string svalue = DataStorageValue.ToString();

                var singleValue = SingleValues.Find(x => x.ToUInt64() == DataStorageValue);

                svalue = ApplyFormatting(DataStorageValue.Value, displayFormat, offset, gradient);

                if (singleValue != null && singleValue.NameIsDefined() == true)
                {
                    return string.Format("{0} ({1})", singleValue.Name.Value, svalue);
                }

                return svalue;
            }

            return SimpleDatatype_t.UnkownValue;
        }

        /// <summary>
        /// Reverses ApplyFormatting. Spaces are removed and commas become dots before parsing.
        /// </summary>
        public override bool TrySetFormattedValue(string svalue, out string errorMessage, DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            errorMessage = string.Empty;
            ulong value;

            if (!string.IsNullOrEmpty(svalue))
            {
                if (svalue.Contains("("))
                {
                    svalue = ExtractSingleValueFromString(svalue);
                }

                string input = svalue.Replace(" ", string.Empty).Replace(",", ".");

                // When offset or gradient is not the default, scaling takes precedence over the
                // Bin and Hex formats. The raw value is (input - offset) / gradient, rounded away
                // from zero. Example: offset 10, gradient 0.5 and input "12.3" give 2.3 / 0.5 =
                // 4.6, stored as 5.
                if (offset != 0 || gradient != 1)
                {
                    decimal result;
                    if (decimal.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    {
                        decimal rvalue = (result - offset) / gradient;
                        // Checked before the cast to ulong, so a negative result gives its own
                        // message instead of a conversion.
                        if (rvalue < 0)
                        {
                            errorMessage = Resources.TextResource.unsignedIntegerCannotSetNegativeValueErrorString;
                            return false;
                        }

                        value = (ulong)Math.Round(rvalue, 0, MidpointRounding.AwayFromZero);
                        return SetValue(value, out errorMessage);
                    }
                    else
                    {
                        errorMessage = Resources.TextResource.valueCannotBeParsedToNumberErrorString;
                        return false;
                    }
                }
                else
                {
                    if (displayFormat != null && displayFormat.Format == DisplayFormats_t.Bin)
                    {
                        // Convert.ToUInt64 throws on digits other than 0 and 1 or on overflow; the
                        // catch turns that into an error message.
                        input = input.Replace("0b", string.Empty);
                        try
                        {
                            value = Convert.ToUInt64(input, 2);
                            return SetValue(value, out errorMessage);
                        }
                        catch
                        {
                            errorMessage = Resources.TextResource.valueCannotBeConvertedToNumberErrorString;
                            return false;
                        }
                    }
                    else if (displayFormat != null && displayFormat.Format == DisplayFormats_t.Hex)
                    {
                        // HexNumber does not accept a "0x" prefix, so the prefix is removed first.
                        input = input.Replace("0x", string.Empty);
                        if (ulong.TryParse(input, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                        {
                            return SetValue(value, out errorMessage);
                        }
                        else
                        {
                            errorMessage = Resources.TextResource.valueCannotBeParsedToNumberErrorString;
                            return false;
                        }
                    }
                    else
                    {
                        if (ulong.TryParse(input, out value))
                        {
                            return SetValue(value, out errorMessage);
                        }
                        else
                        {
                            errorMessage = Resources.TextResource.valueCannotBeParsedToNumberErrorString;
                            return false;
                        }
                    }
                }
            }
            else
            {
                errorMessage = Resources.TextResource.valueCannotBeNullErrorString;
                return false;
            }
        }

        public override int GetLength()
        {
            // Rounds up to whole bytes: 12 bits gives (12+7)/8 = 2.
            return (int)((this.BitLength + 7) / 8);
        }

        public override int GetBitLength()
        {
            return BitLength;
        }

        /// <summary>
        /// Parses decimal text into big-endian bytes of the datatype's byte length, keeping only
        /// the low bytes. With 2 bytes, 70000 (0x11170) becomes {0x11, 0x70}. Unparsable text gives
        /// an all-zero array.
        /// </summary>
        public override byte[] ConvertToByteArray(string value)
        {
            if (value == null)
                throw new ArgumentNullException(value);

            ulong temp = 0;
            int byteLength = Utility.ConvertBitlengthToByte(BitLength);
            byte[] ret = new byte[byteLength];

            if (ulong.TryParse(value, out temp) == true)
            {
                int shift = (byteLength - 1) * 8;

                for (int i = 0; i < ret.Length; i++)
                {
                    ret[i] = (byte)(temp >> shift);
                    shift -= 8;
                }

                return ret;
            }

            return ret;
        }

        public override byte[] ConvertButtonValueToByteArray(string value)
        {
            return this.ConvertToByteArray(value);
        }

        /// <summary>
        /// Marking the value Synchornized copies the current raw bytes into ActualValue, so
        /// GetActualValue then shows the accepted value.
        /// </summary>
        public override void SetValueState(ValueState valueState, ushort subindex = 0)
        {
            if (valueState == ValueState.Synchornized)
                ActualValue = GetRawValue();

            ValueState = valueState;
            ActualizeDataStorageValueState();
        }

        /// <summary>
        /// With no format, Default or Dec, the value is scaled as value*gradient+offset in
        /// invariant culture: 200 with gradient 0.1 and offset -5 gives "15.0". Dec0 to Dec9
        /// truncate the scaled value to DecimalPrecision. Hex pads to at least two digits (5 gives
        /// "0x05"). Button and other formats return an empty string.
        /// </summary>
        public static string ApplyFormatting(ulong value, DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            if (displayFormat == null || displayFormat.Format == DisplayFormats_t.Default || displayFormat.Format == DisplayFormats_t.Dec)
            {
                if (offset != 0 || gradient != 1)
                {
                    return ((decimal)value * gradient + offset).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    return value.ToString();
                }
            }
            else if (displayFormat.Format >= DisplayFormats_t.Dec0 && displayFormat.Format <= DisplayFormats_t.Dec9)
            {
                if (offset != 0 || gradient != 1)
                {
                    return Utility.TruncateDecimal((decimal)value * gradient + offset, displayFormat.DecimalPrecision).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    return value.ToString();
                }
            }
            else if (displayFormat.Format == DisplayFormats_t.Hex)
            {
                return string.Format("0x{0}", value.ToString("X2"));
            }
            else if (displayFormat.Format == DisplayFormats_t.Bin)
            {
                return string.Format("0b{0}", Convert.ToString((long)value, 2));
            }

            return string.Empty;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UInteger_t"/> class.
        /// </summary>
        public UInteger_t() : base()
        {
            // Defaults to the minimum width of 2 bits and empty constraint lists, so the
            // constraint checks work at once.
            _bitlength = 2;
            _singleValues = new List<SingleValue_t>();
            _valueRanges = new List<ValueRange_t>();
        }

        public UInteger_t(UInteger_t objectToClone)
        {
            this._bitlength = objectToClone.BitLength;
            this._singleValues = new List<SingleValue_t>(objectToClone.SingleValues);
            this._valueRanges = new List<ValueRange_t>(objectToClone.ValueRanges);
        }

        /// <summary>
        /// The base constructor reads the id attribute.
        /// </summary>
        public UInteger_t(XmlNode uintegerNode)
            : base(uintegerNode)
        {
            _singleValues = new List<SingleValue_t>();
            _valueRanges = new List<ValueRange_t>();

            var xattribute = XmlHelper.GetAttribute(uintegerNode, AttributeBitlengthName);
            if (xattribute == null)
            {
                // A missing bitLength throws unless ParserSettings.TolerateMissingAttributes is
                // set, in which case the width becomes 2.
                if (!ParserSettings.TolerateMissingAttributes)
                    throw new MissingFieldException("The 'bitLength' attribute is missing in the node {0}.", uintegerNode.LocalName);

                _bitlength = 2;
            }
            else
            {
                try
                {
                    _bitlength = Convert.ToInt32(xattribute.Value);
                }
                catch
                {
                    // A bitLength that cannot be converted falls back to 2 only when
                    // TolerateParsingExceptions is set; otherwise the exception is rethrown.
                    if (ParserSettings.TolerateParsingExceptions)
                    {
                        _bitlength = 2;
                    }
                    else
                        throw;
                }
            }

            // Only SingleValue and ValueRange children are read and other child nodes are skipped;
            // with TolerateParsingExceptions a child that fails to parse is dropped.
            foreach (XmlNode node in uintegerNode.ChildNodes)
            {
                try
                {
                    if (node.LocalName.Equals("SingleValue"))
                        SingleValues.Add(new SingleValue_t(node));
                    else if (node.LocalName.Equals("ValueRange"))
                        ValueRanges.Add(new ValueRange_t(node));
                }
                catch
                {
                    if (!ParserSettings.TolerateParsingExceptions)
                        throw;
                }
            }
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Writes the most significant byte first; for a two-byte width, 0x0ABC becomes {0x0A,
        /// 0xBC}, and higher bits beyond the width are dropped by the byte cast.
        /// </summary>
        private byte[] UIntegerToByteArray(ulong value)
        {
            int byteLength = Utility.ConvertBitlengthToByte(BitLength);
            byte[] bValue = new byte[byteLength];

            int shift = (byteLength - 1) * 8;

            for (int i = 0; i < bValue.Length; i++)
            {
                bValue[i] = (byte)(value >> shift);
                shift -= 8;
            }

            return bValue;
        }

        /// <summary>
        /// Inverse of UIntegerToByteArray: the last byte is the least significant, so {0x0A, 0xBC}
        /// gives 0x0ABC.
        /// </summary>
        private ulong ByteArrayToUInteger(byte[] data)
        {
            int shift = 0;
            ulong value = 0;

            for (int i = data.Length - 1; i >= 0; i--)
            {
                value |= (ulong)(data[i]) << shift;
                shift += 8;
            }

            return value;
        }

        /// <summary>
        /// Determines if the value is within a value range.
        /// </summary>
        private bool IsInRange(ulong value)
        {
            // Both bounds are inclusive: a range 8..10 accepts 8, 9 and 10.
            return ValueRanges.Exists(x => x.LowerValueToUInt64() <= value && x.UpperValueToUInt64() >= value);
        }

        /// <summary>
        /// Determines if the value is equal a single value.
        /// </summary>
        private bool IsSingleValue(ulong value)
        {
            return SingleValues.Exists(x => x.ToUInt64() == value);
        }

        /// <summary>
        /// Sets Modified on the first value or on a change; setting the same value again leaves the
        /// existing state, for example Synchornized.
        /// </summary>
        private void ActualizeValueState()
        {
            if (PreviousValue == null)
            {
                ValueState = ValueState.Modified;
            }
            else if (CurrentValue != PreviousValue)
            {
                ValueState = ValueState.Modified;
            }
        }

        /// <summary>
        /// For a synchronized device value, data storage is UpToDate when it matches CurrentValue,
        /// NeedUpdate when it differs, and Unknown when none was received. Otherwise a present
        /// data-storage value counts as UpToDate, and with none DsValueState stays as it was.
        /// </summary>
        private void ActualizeDataStorageValueState()
        {
            if (ValueState == ValueState.Synchornized && CurrentValue != null)
            {
                if (_dsValue != null)
                {
                    if (CurrentValue == _dsValue)
                        DsValueState = DataStorageValueState.UpToDate;
                    else
                        DsValueState = DataStorageValueState.NeedUpdate;
                }
                else
                    DsValueState = DataStorageValueState.Unknown;
            }
            else
            {
                if (_dsValue != null)
                {
                    DsValueState = DataStorageValueState.UpToDate;
                }
            }
        }

        #endregion
    }
}
