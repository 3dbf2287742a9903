using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.Resources;

namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// Implementation of the simpleDatatype "IntegerT".
    /// </summary>
    [Serializable]
    public sealed class Integer_t : NumericType_t, IEquivalent<Integer_t>
    {
        #region Private field

        private List<SingleValue_t> _singleValues;
        private List<ValueRange_t> _valueRanges;
        private int _bitlength;
        private long? _currentValue;
        private long? _previousValue;
        private long? _dsValue;

        #endregion Private field

        #region Constants

        public const String XsiTypeName = "IntegerT";
        public const String AttributeBitlengthName = "bitLength";
        public const int MinimumBitlengthValue = 2;
        public const int MaximumBitlengthValue = 64;

        #endregion Constants

        #region Properties

        /// <summary>
        /// SingleValues associated with this type.
        /// </summary>
        public List<SingleValue_t> SingleValues
        {
            get { return _singleValues; }
        }

        /// <summary>
        /// ValueRanges associated with this type.
        /// </summary>
        public List<ValueRange_t> ValueRanges
        {
            get { return _valueRanges; }
        }

        /// <summary>
        /// Bit length between 2-64 define the value amount.
        /// </summary>
        public int BitLength
        {
            get { return _bitlength; }
            set
            {
                // Only this setter checks the range; the constructors assign the field directly.
                if (value >= MinimumBitlengthValue && value <= MaximumBitlengthValue)
                    _bitlength = value;
                else
                    throw new ArgumentOutOfRangeException("The bitlength must be in range 2..64.");
            }
        }

        /// <summary>
        /// Current value.
        /// </summary>
        public long? CurrentValue
        {
            get { return _currentValue; }
            private set
            {
                // Every assignment shifts the old value into PreviousValue, even when the new
                // value is equal. ActualizeValueState relies on this pair to decide on Modified.
                _previousValue = CurrentValue;
                _currentValue = value;
            }
        }

        /// <summary>
        /// Previous value.
        /// </summary>
        public long? PreviousValue
        {
            get { return _previousValue; }
        }

        /// <summary>
        /// Data storage value.
        /// </summary>
        public long? DataStorageValue
        {
            get { return _dsValue; }
        }

        /// <summary>
        /// The maximal allowed value defined by the data type.
        /// </summary>
        public long MaxValue
        {
            // BigInteger keeps 2^BitLength from overflowing at 64 bits. This is the signed upper
            // bound: 8 bits gives 256 / 2 - 1 = 127, and 64 bits gives 2^63 - 1, the largest long.
            get { return (long)(BigInteger.Pow(2, BitLength) / 2 - 1); }
        }

        /// <summary>
        /// The minimal allowed value defined by the data type.
        /// </summary>
        public long MinValue
        {
            // Signed lower bound: 8 bits gives -128, 12 bits gives -2048, and 64 bits gives
            // long.MinValue.
            get { return (long)(-(BigInteger.Pow(2, BitLength) / 2)); }
        }

        #endregion Properties

        #region Public methods

        /// <summary>
        /// Determines if the current object is equivalent to the specified object:
        /// - BitLength, SingleValues and a Ranges are identically.
        /// </summary>
        /// <param name="other">The specified object to check with the current object.</param>
        /// <returns>True if the objects are identically, otherwise returns false.</returns>
        public bool EquivalentTo(Integer_t other)
        {
            if (other == null)
                return false;
            if (BitLength != other.BitLength)
                return false;
            if (SingleValues.Count != other.SingleValues.Count)
                return false;
            if (ValueRanges.Count != other.ValueRanges.Count)
                return false;
            
            // Lists are compared element by element in order, so the same entries in another order
            // are not equivalent.
            for (int i = 0; i < SingleValues.Count; i++)
                if (!SingleValues[i].EquivalentTo(other.SingleValues[i]))
                    return false;

            for (int i = 0; i < ValueRanges.Count; i++)
                if (!ValueRanges[i].EquivalentTo(other.ValueRanges[i]))
                    return false;

            return true;
        }

        /// <summary>
        /// This method will set the current value to default type value (0).
        /// </summary>
        public override void ResetToTypeDefault()
        {
            // Goes through the setter, so PreviousValue takes the old value, but ValueState is not
            // changed here.
            CurrentValue = 0;
        }

        /// <summary>
        /// Deep copy the current object.
        /// <returns>The cloned object</returns>
        /// </summary>
        public override SimpleDatatype_t Clone()
        {
            return new Integer_t(this);
        }

        /// <summary>
        /// Set the state of the value of this data type.
        /// </summary>
        /// <param name="valueState">The current state of the value (Synchronized, Unknown, NeedUpdate or Modified).</param>
        /// <param name="subindex">This parameter is optional. If not used the offset will be 0.
        /// Offset is the byte position where the value in the RawValue array begins.</param>
        public override void SetValueState(ValueState valueState, UInt16 subindex = 0x00)
        {
            // Snapshots the value being confirmed into ActualValue, encoded from CurrentValue.
            // With no value set, this is an all-zero buffer of the type length.
            if (valueState == ValueState.Synchornized)
                ActualValue = GetRawValue();

            ValueState = valueState;
            // The data storage state depends on ValueState, so it must be recomputed after
            // ValueState is assigned.
            ActualizeDataStorageValueState();
        }

        /// <summary>
        /// Get the type info as string.
        /// <returns>The data type info as string.</returns>
        /// </summary>
        public override string GetTypeInfo()
        {
            return TextResource.integerGetTypeInfoString;
        }

        /// <summary>
        /// Get type additional information as string.
        /// <returns>The type additional information as string</returns>
        /// </summary>
        public override string GetTypeAdditionalInfo()
        {
            return String.Format(TextResource.integerGetTypeAdditionalInfoString, BitLength.ToString());
        }

        /// <summary>
        /// Get the list with the single values.
        /// <returns>The list with single values.</returns>
        /// </summary>
        public override List<SingleValue_t> GetSingleValues() { return _singleValues; }

        /// <summary>
        /// Get the list with value ranges.
        /// <returns>The list with value ranges.</returns>
        /// </summary>
        public override List<ValueRange_t> GetValueRanges() { return _valueRanges; }

        /// <summary>
        /// Try to set a new value.
        /// </summary>
        /// <param name="svalue">The new value to set.</param>
        /// <param name="errorMessage">If an error occurs a description of this error.</param>
        /// <returns>True if successfully, otherwise false.</returns>
        public override bool TrySetValue(string svalue, out string errorMessage)
        {
            errorMessage = string.Empty;
            long ivalue = 0;

            if (!String.IsNullOrEmpty(svalue))
            {
                // handle also parameter values like: 4, 2 (4)
                if (svalue.Contains("("))
                    svalue = ExtractSingleValueFromString(svalue);
                
                // Uses the current culture and the plain integer style, so hex or scaled text is
                // not accepted here.
                if (Int64.TryParse(svalue, out ivalue))
                {
                    // Check is in range
                    if (ivalue >= MinValue && ivalue <= MaxValue)
                    {
                        // Download Device Parameter has no restrictions
                        if (SingleValues.Count == 0 && ValueRanges.Count == 0)
                        {
                            CurrentValue = ivalue;
                            ActualizeValueState();
                            return true;
                        }

                        if (IsSingleValue(ivalue))
                        {
                            CurrentValue = ivalue;
                            ActualizeValueState();
                            return true;
                        }

                        if(IsInRange(ivalue))
                        {
                            CurrentValue = ivalue;
                            ActualizeValueState();
                            return true;
                        }

                        errorMessage = TextResource.integerSingleValueValueRangeErrorString;
                        return false;
                    }

                    errorMessage = TextResource.valueIsOutOfRangeErrorString;
                    return false;
                }

                errorMessage = TextResource.valueFormatErrorString;
                return false;
            }

            errorMessage = TextResource.valueCannotBeNullErrorString;
            return false;
        }

        /// <summary>
        /// Set a new value.
        /// </summary>
        /// <param name="ivalue">The new value to set.</param>
        /// <param name="errorMessage">If an error occurs a description of this error.</param>
        /// <returns>True if successfully, otherwise false.</returns>
        public bool SetValue(long ivalue, out string errorMessage)
        {
            // The type range is checked first, so a single value or range entry outside
            // MinValue..MaxValue is never accepted. With no single values and no ranges, every
            // in-range value is accepted. Otherwise the value must equal a single value or lie
            // inside a range, with bounds included.
            errorMessage = string.Empty;
            
            // Check is in range
            if (ivalue >= MinValue && ivalue <= MaxValue)
            {
                // Download Device Parameter has no restrictions
                if (SingleValues.Count == 0 && ValueRanges.Count == 0)
                {
                    CurrentValue = ivalue;
                    ActualizeValueState();
                    return true;
                }
               
                if (IsSingleValue(ivalue))
                {
                    CurrentValue = ivalue;
                    ActualizeValueState();
                    return true;
                }

                if(IsInRange(ivalue))
                {
                    CurrentValue = ivalue;
                    ActualizeValueState();
                    return true;
                }

                errorMessage = TextResource.singleValueValueRangeErrorString;
                return false;
            }

            errorMessage = TextResource.valueIsOutOfRangeErrorString;
            return false;
        }

        /// <summary>
        /// Get value.
        /// <returns>The string which contains the value.</returns>
        /// </summary>
        public override string GetValue()
        {
            if (!CurrentValue.HasValue)
                return UnkownValue;
            return CurrentValue.ToString() ?? UnkownValue;
        }

        /// <summary>
        /// Get actual value.
        /// <param name="displayFormat">Display format taken from "Variable" element.</param>
        /// <param name="offset">Offset value taken from the "Variable" element.</param>
        /// <param name="gradient">Gradient value taken from the "Variable" element.</param>
        /// <returns>The string which contains the actual value.</returns>
        /// </summary>
        public override string GetActualValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            // Raw value
            if (ActualValue != null)
            {
                // Check if it has single value texts
                var tmpValue = ByteArrayToInteger(ActualValue);
                // Based on ActualValue, the last synchronized raw bytes, not on CurrentValue. A
                // matching named single value yields "Name (value)", the shape
                // ExtractSingleValueFromString takes apart on input.
                var sv = SingleValues.Find(x => x.ToInt64() == tmpValue);
                var value = ApplyFormatting(tmpValue, displayFormat, offset, gradient);

                if (sv != null && sv.NameIsDefined())
                    return String.Format("{0} ({1})", sv.Name.Value, value);

                return value;
            }
            return UnkownValue;
        }

        /// <summary>
        /// Set the raw value (value received by the process data).
        /// </summary>
        /// <param name="value">The raw value (received process data) as byte[] which should be set.</param>
        /// <param name="ReceivedValueType"> If DemoValue set  the demo value (needed by IODD demo module), otherwise the actual process input value.</param>
        public override void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = Types.ReceivedValueType.DeviceValue)
        {
            var len = Utility.ConvertBitlengthToByte(BitLength);

            if (value == null)
                throw new ArgumentNullException("The 'value' can't be null.");

            // The length must match the type's byte length exactly; otherwise an ArgumentException
            // is thrown.
            if (value.Length == len)
            {
                var ivalue = ByteArrayToInteger(value);

                // A device value updates CurrentValue (shifting PreviousValue) and ActualValue,
                // and marks the value synchronized. Any other value type only replaces the data
                // storage value.
                if (ReceivedValueType == Types.ReceivedValueType.DeviceValue)
                {
                    CurrentValue = ivalue;
                    ActualValue = value;
                    ValueState = ValueState.Synchornized;
                }
                else
                {
                    _dsValue = ivalue;
                }
                ActualizeDataStorageValueState();
                return;
            }

            throw new ArgumentException(String.Format("The received data length ({0} byte) does not corresponds with the length defined by the data type ({1} byte).", value.Length.ToString(), len.ToString()));
        }

        /// <summary>
        /// Get the raw value (value sent to the IOLink device).
        /// </summary>
        /// <returns>The raw value (sent process data) as byte[].</returns>
        public override byte[] GetRawValue()
        {
            // This zero buffer of the type length is returned when no current value is set.
            var tmp = new byte[Utility.ConvertBitlengthToByte(BitLength)];

            if (CurrentValue != null)
                return IntegerToByteArray(CurrentValue.Value);
            return tmp;
        }

        /// <summary>
        /// Convert to an XmlNode.
        /// </summary>
        /// <param name="xDoc">The XmlDocument instance.</param>
        /// <param name="version">IO-Link version</param>
        /// <param name="nodeName">The name of the node.</param>
        /// <param name="namespaceUri">The namespace.</param>
        /// <returns>The XmlNode.</returns>
        public override XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, IODDVersion version, string namespaceUri = @"http://www.io-link.com/IODD/2010/10")
        {
            // Id is written only when defined, while bitLength and xsi:type are always written.
            // All SingleValue children come before all ValueRange children.
            var integerNode = xDoc.CreateElement(nodeName, namespaceUri);
            // Id
            if (IsIdDefined())
                integerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));
            // Bitlength
            integerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeBitlengthName, BitLength.ToString()));
            // xsi:type
            integerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeXsiType, XsiTypeName, AttributeXsiTypeNamespace, @"http://www.w3.org/2001/XMLSchema-instance"));

            // Append single values
            foreach (var sv in SingleValues)
                integerNode.AppendChild(sv.ToXmlNode(xDoc, namespaceUri));

            // Append value ranges
            foreach (var vr in ValueRanges)
                integerNode.AppendChild(vr.ToXmlNode(xDoc, namespaceUri));

            return integerNode;
        }

        /// <summary>
        /// Get formatted value.
        /// <param name="displayFormat">Display format taken from "Variable" element.</param>
        /// <param name="offset">Offset value taken from the "Variable" element.</param>
        /// <param name="gradient">Gradient value taken from the "Variable" element.</param>
        /// <returns>The string which contains the value.</returns>
        /// </summary>
        public override string GetFormattedValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            // Raw value
            if (CurrentValue != null)
            {
                // Same as GetActualValue but read from CurrentValue, so edits that are not yet
                // synchronized are shown too.
                var sv = SingleValues.Find(x => x.ToInt64() == CurrentValue.Value);
                var value = ApplyFormatting(CurrentValue.Value, displayFormat, offset, gradient);

                if (sv != null && sv.NameIsDefined())
                    return String.Format("{0} ({1})", sv.Name.Value, value);

                return value;
            }
            return UnkownValue;
        }

        /// <summary>
        /// Get formatted data storage value.
        /// <param name="displayFormat">Display format taken from "Variable" element.</param>
        /// <param name="offset">Offset value taken from the "Variable" element.</param>
        /// <param name="gradient">Gradient value taken from the "Variable" element.</param>
        /// <returns>The string which contains the data storage value.</returns>
        /// </summary>
        public override string GetDataStorageValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            // Raw value
            if (DataStorageValue != null)
            {
                var strvalue = DataStorageValue.Value.ToString();
                var sv = SingleValues.Find(x => x.ToInt64() == DataStorageValue.Value);
                strvalue = ApplyFormatting(DataStorageValue.Value, displayFormat, offset, gradient);

                if (sv != null && sv.NameIsDefined())
                    return String.Format("{0} ({1})", sv.Name.Value, strvalue);

                return strvalue;
            }
            return UnkownValue;
        }

        /// <summary>
        /// Try to set a new value.
        /// </summary>
        /// <param name="svalue">The new formatted value to set.</param>
        /// <param name="errorMessage">If an error occurs a description of this error.</param>
        /// <param name="displayFormat">Display format taken from "Variable" element.</param>
        /// <param name="offset">Offset value taken from the "Variable" element.</param>
        /// <param name="gradient">Gradient value taken from the "Variable" element.</param>
        /// <returns>True if successfully, otherwise false.</returns>
        public override bool TrySetFormattedValue(string svalue, out string errorMessage, DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1) 
        {
            errorMessage = string.Empty;
            long ivalue;

            if (!String.IsNullOrEmpty(svalue))
            {
                // Handle also parameter values like: 4, 2 (4)
                if (svalue.Contains("("))
                    svalue = ExtractSingleValueFromString(svalue);

                // Spaces are dropped and commas become dots, so "1 234,5" reads as "1234.5". The
                // scaled path parses this with the invariant culture, while the plain integer
                // paths reject the dot.
                var tmp = svalue.Replace(" ", string.Empty).Replace(",", ".");

                // calculate value from offset and gradient
                if (offset != 0 || gradient != 1)
                {
                    // Offset and gradient take precedence over the display format, so hex or
                    // binary text is not accepted while scaling is set.
                    decimal dvalue;
                    if (Decimal.TryParse(tmp, NumberStyles.Float, CultureInfo.InvariantCulture, out dvalue))
                    {
                        // The raw value is (text - offset) / gradient, rounded away from zero.
                        // With offset 10 and gradient 0.5, "12.3" gives 2.3 / 0.5 = 4.6, stored as
                        // 5. A zero gradient makes the decimal division throw.
                        ivalue = (long)Math.Round(((dvalue - offset) / gradient), MidpointRounding.AwayFromZero);
                        return SetValue(ivalue, out errorMessage);
                    }
                    
                    errorMessage = TextResource.valueCannotBeParsedToNumberErrorString;
                    return false;
                }
                
                // Display format is binary
                if (displayFormat != null && displayFormat.Format == DisplayFormats_t.Bin)
                {
                    // Convert.ToInt64 throws on digits other than 0 and 1, or on more than 64 of
                    // them, and the catch turns that into a failed result. Sixty-four digits with
                    // a leading 1 give a negative value, so 64 ones read back as -1.
                    tmp = tmp.Replace("0b", string.Empty);
                    try
                    {
                        ivalue = Convert.ToInt64(tmp, 2);
                        return SetValue(ivalue, out errorMessage);
                    }
                    catch
                    {
                        errorMessage = TextResource.valueCannotBeConvertedToNumberErrorString;
                        return false;
                    }
                }
                
                // Display format is hexadecimal
                if (displayFormat != null && displayFormat.Format == DisplayFormats_t.Hex)
                {
                    // Parsed as an unsigned hex pattern: "FF" is 255, which SetValue rejects for
                    // an 8-bit type (max 127). Only 16 digits with the top bit set give a negative
                    // long, which matches the 16-digit text ApplyFormatting writes for negatives:
                    // -1 becomes 0xFFFFFFFFFFFFFFFF.
                    tmp = tmp.Replace("0x", string.Empty);
                    if (Int64.TryParse(tmp, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ivalue))
                        return SetValue(ivalue, out errorMessage);
                    
                    errorMessage = TextResource.valueCannotBeParsedToNumberErrorString;
                    return false;
                }

                // Default display format (dec)
                if (Int64.TryParse(tmp, out ivalue))
                    return SetValue(ivalue, out errorMessage);
                
                errorMessage = TextResource.valueCannotBeParsedToNumberErrorString;
                return false;
            }

            errorMessage = TextResource.valueCannotBeNullErrorString;
            return false;
        }

        /// <summary>
        /// Get the length of the value in bytes.
        /// </summary>
        /// <returns>The bytelength.</returns>
        public override int GetLength()
        {
            // Rounds bits up to whole bytes: 12 bits gives (12 + 7) / 8 = 2.
            return (BitLength + 7) / 8;
        }

        /// <summary>
        /// Get the length of the value in bits.
        /// </summary>
        /// <returns>The bitlength.</returns>
        public override int GetBitLength()
        {
            return BitLength;
        }

        /// <summary>
        /// Convert the value to byte array.
        /// </summary>
        /// <param name="value">The value as string.</param>
        /// <returns>The value as byte array.</returns>
        public override byte[] ConvertToByteArray(string value)
        {
            if (value == null)
                throw new ArgumentNullException(value);

            long ivalue = 0;
            var len = Utility.ConvertBitlengthToByte(BitLength);
            var buffer = new byte[len];

            // Same big-endian layout as IntegerToByteArray, with no range or single value check.
            // Text that is not an integer yields the all-zero buffer.
            if (Int64.TryParse(value, out ivalue))
            {
                var shift = (len - 1) * 8;

                for (int i = 0; i < buffer.Length; i++)
                {
                    buffer[i] = (byte)(ivalue >> shift);
                    shift = shift - 8;
                }
                return buffer;
            }
            
            return buffer;
        }

        /// <summary>
        /// Convert the button value to byte array.
        /// </summary>
        /// <param name="value">The button value as string.</param>
        /// <returns>The button value as byte array.</returns>
        public override byte[] ConvertButtonValueToByteArray(string value)
        {
            return this.ConvertToByteArray(value);
        }

        /// <summary>
        /// Create a random value in the range defined by the type.
        /// </summary>
        /// <returns>Returns a value as byte array.</returns>
        public override byte[] GetRandomValue()
        {
            // The result is not random: the first range's lower bound wins, then the first single
            // value, then MaxValue.
            if (ValueRanges.Any())
                return IntegerToByteArray(ValueRanges[0].LowerValueToInt64());

            if (SingleValues.Any())
                return IntegerToByteArray(SingleValues[0].ToInt64());
    
            return IntegerToByteArray(MaxValue);
        }

        /// <summary>
        /// Apply the "Variable" element formatting if defined.
        /// </summary>
        /// <param name="value">Value to apply formatting</param>
        /// <param name="displayFormat">Display format taken from "Variable" element.</param>
        /// <param name="offset">Offset value taken from the "Variable" element.</param>
        /// <param name="gradient">Gradient value taken from the "Variable" element.</param>
        /// <returns>The formatted value.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static string ApplyFormatting(long value, DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1) 
        {
            // Default display format (dec)
            if (displayFormat == null || displayFormat.Format == DisplayFormats_t.Default || displayFormat.Format == DisplayFormats_t.Dec)
            {
                // The engineering value is value * gradient + offset, written with the invariant
                // culture. Raw 5 with gradient 0.5 and offset 10 gives "12.5".
                if (offset != 0 || gradient != 1)
                    return ((decimal)value * gradient + offset).ToString(CultureInfo.InvariantCulture);
                return value.ToString();
            }
            
            // Decimal formats (0-9)
            if (displayFormat.Format >= DisplayFormats_t.Dec0 && displayFormat.Format <= DisplayFormats_t.Dec9)
            {
                // Applies the same scaling, then passes the result to Utility.TruncateDecimal with
                // DecimalPrecision. This relies on Dec0..Dec9 being contiguous in
                // DisplayFormats_t.
                if (offset != 0 || gradient != 1)
                    return Utility.TruncateDecimal((decimal)value * gradient + offset, displayFormat.DecimalPrecision).ToString(CultureInfo.InvariantCulture);
                return value.ToString();
            }
            
            // Hex format
            if (displayFormat.Format == DisplayFormats_t.Hex)
                return String.Format("0x{0}", value.ToString("X2"));

            // Binary format
            if (displayFormat.Format == DisplayFormats_t.Bin)
                return String.Format("0b{0}", Convert.ToString(value, 2));
            
            // Empty string
            return string.Empty;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Convert a byte array to a long value.
        /// </summary>
        /// <param name="data">The byte array.</param>
        /// <returns>The long value.</returns>
        private long ByteArrayToInteger(byte[] data)
        {
            // Input is big-endian with BitLength significant bits. It is reversed into an 8-byte
            // buffer, least significant byte first (the order BitConverter.ToInt64 reads on
            // little-endian hosts), then sign-extended from bit BitLength - 1, so data must be at
            // most 8 bytes. For 12 bits, 0F FF has bit 0x08 of the top byte set; the top byte
            // becomes 0xFF after OR with 0xF0, and the result is -1.
            var tmpData = new Byte[8];

            // Converted to little endian
            for (int i = 0; i < data.Length; i++)
                tmpData[i] = data[data.Length - 1 -i];

            // MSB offset
            UInt16 offset = 0;
            // Byte index of the sign bit after reversal: 12 bits gives (12 - 1) / 8 = 1.
            if (BitLength > 0)
                offset = (ushort)((BitLength - 1) / 8);

            // MSB mask
            var mask = (Byte)0x80;
            // Sign bit inside that byte: 0x80 for whole bytes, else bit BitLength % 8 - 1. For 12
            // bits that is 1 << 3 = 0x08.
            if ((BitLength % 8) != 0)
                mask = (Byte)(1 << (BitLength % 8 - 1));

            // Sign bit is set
            if ((tmpData[offset] & mask) > 0)
            {
                // Negative value
                if ((BitLength % 8) != 0)
                    tmpData[offset] |= (Byte)(0xFF << (BitLength % 8));

                // Fill remaining bytes with sign bit
                for (int i = offset + 1; i < tmpData.Length; i++)
                    tmpData[i] = 0xFF;
            }

            // Return the value as long
            return BitConverter.ToInt64(tmpData, 0);
        }

        /// <summary>
        /// Convert a long value toa byte array.
        /// </summary>
        /// <param name="value">The long value</param>
        /// <returns>The byte array.</returns>
        private byte[] IntegerToByteArray(long value)
        {
            // Writes the low bytes big-endian, most significant first, and drops higher bits with
            // no range check. Negative values keep their two's complement bits above BitLength: -1
            // in a two-byte buffer is FF FF, which ByteArrayToInteger reads back as -1.
            var len = Utility.ConvertBitlengthToByte(BitLength);
            var buffer = new Byte[len];
            var shift = (len - 1) * 8;

            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = (Byte)(value >> shift);
                shift = shift - 8;
            }
            return buffer;
        }

        /// <summary>
        /// Check if the value is a range values and not a single value.
        /// </summary>
        /// <param name="value">Value to test.</param>
        /// <returns>True in case of a range value, otherwise false</returns>
        private bool IsInRange(long value)
        {
            // Both bounds are inclusive.
            return ValueRanges.Exists(x => x.LowerValueToInt64() <= value && x.UpperValueToInt64() >= value);
        }

        /// <summary>
        /// Check if the value is a single value and not a range values.
        /// </summary>
        /// <param name="value">Value to test.</param>
        /// <returns>True in case of a single value, otherwise false</returns>
        private bool IsSingleValue(long value)
        {
            return SingleValues.Exists(x => x.ToInt64() == value);
        }

        /// <summary>
        /// Actualize the value state if the current modified.
        /// </summary>
        private void ActualizeValueState()
        {
            // Marks Modified only for the first value ever set or for one that differs from the
            // previous. Setting the same value again leaves ValueState as it was.
            if (PreviousValue == null)
                ValueState = ValueState.Modified;
            else if (CurrentValue != PreviousValue)
                ValueState = ValueState.Modified;
        }

        /// <summary>
        /// Actualize the data storage value state if needed.
        /// </summary>
        private void ActualizeDataStorageValueState()
        {
            // When synchronized with a current value, it is compared with the data storage value:
            // equal gives UpToDate, different gives NeedUpdate, and none gives Unknown. In every
            // other case a present data storage value yields UpToDate; with none, DsValueState
            // stays as it was.
            if (ValueState == ValueState.Synchornized)
            {
                if (CurrentValue != null)
                {
                    if (_dsValue != null)
                    {
                        if (CurrentValue.Value == _dsValue)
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
                        DsValueState = DataStorageValueState.UpToDate;
                }
            }
            else
            {
                if (_dsValue != null)
                    DsValueState = DataStorageValueState.UpToDate;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public Integer_t()
        {
            // Starts at the smallest allowed bit length.
            _bitlength = 2;
            _singleValues = new List<SingleValue_t>();
            _valueRanges = new List<ValueRange_t>();
        }

        /// <summary>
        /// Constructor that will clone the object.
        /// </summary>
        /// <param name="objectToClone">The Integer_t object to clone.</param>
        public Integer_t(Integer_t objectToClone)
        {
            // Only the bit length and the two lists are taken over; the lists are new but filled
            // from the source entries. Current, previous, data storage and actual values start
            // unset in the copy.
            _bitlength = objectToClone.BitLength;
            _singleValues = new List<SingleValue_t>(objectToClone.SingleValues);
            _valueRanges = new List<ValueRange_t>(objectToClone.ValueRanges);
        }

        /// <summary>
        /// Constructor that will receive the Xml node element and gather the data from it.
        /// <param name="integerNode">The Xml node element from which to get the data from.</param>
        /// </summary>
        public Integer_t(XmlNode integerNode) : base(integerNode)
        {
            _singleValues = new List<SingleValue_t>();
            _valueRanges = new List<ValueRange_t>();

            // Bitlength
            var atBitlength = XmlHelper.GetAttribute(integerNode, AttributeBitlengthName);

            if (atBitlength == null)
            {
                // A missing bitLength throws unless missing attributes are tolerated, in which
                // case the minimum of 2 is used.
                if (!ParserSettings.TolerateMissingAttributes)
                    throw new MissingFieldException("The 'bitLength' attribute is missing in the node {0}.", integerNode.LocalName);
                _bitlength = MinimumBitlengthValue;
            }
            else
            {
                try
                {
                    // Unparsable text falls back to 2 only when parsing exceptions are tolerated;
                    // otherwise the conversion exception propagates.
                    _bitlength = Convert.ToInt32(atBitlength.Value);
                }
                catch
                {
                    if (ParserSettings.TolerateParsingExceptions)
                        _bitlength = MinimumBitlengthValue;
                    else throw;
                }
            }

            // SingleValues and value range childs
            foreach (XmlNode cn in integerNode.ChildNodes)
            {
                try
                {
                    // Other child elements are ignored. A child that fails to parse is dropped
                    // when parsing exceptions are tolerated.
                    if (cn.LocalName.Equals("SingleValue"))
                        SingleValues.Add(new SingleValue_t(cn));
                    else if (cn.LocalName.Equals("ValueRange"))
                        ValueRanges.Add(new ValueRange_t(cn));
                }
                catch
                {
                    if (!ParserSettings.TolerateParsingExceptions)
                        throw;
                }
            }
        }

        #endregion Constructors
    }
}
