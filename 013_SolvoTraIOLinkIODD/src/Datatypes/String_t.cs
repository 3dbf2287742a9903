/*
 * Models an IO-Link text value with a fixed octet budget and a choice of UTF-8 or US-ASCII, and
 * keeps three views of it: the locally set text (CurrentValue, with the one before in
 * PreviousValue), the octets last exchanged with the device (ActualValue in the base class) and
 * the text read from data storage. TrySetValue checks a new text and marks it Modified.
 * SetRawValue either takes a device value and makes it Synchornized, or records a storage value.
 * ActualizeDataStorageValueState then compares the device and storage texts. GetRawValue,
 * GetLength and ToXmlNode turn the type back into octets and IODD XML, and GetEncoding is used on
 * both sides so that encoding and decoding follow the same Encoding setting.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.Resources;

namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// A StringT built-in datatype: a text of at most <see cref="FixedLength"/> octets, UTF-8 or US-ASCII encoded.
    /// </summary>
    [Serializable]
    public sealed class String_t : SimpleDatatype_t, IEquivalent<String_t>
    {
        #region Members

        /// <summary>
        /// Octet budget of the encoded text, 1 to 232 when set through the property; it sizes
        /// GetRawValue, GetLength and GetBitLength.
        /// </summary>
        private int _fixedLength;
        private StringEncoding _encoding;
        private string _currentValue;
        private string _previousValue;
        /// <summary>
        /// Text last received with a ReceivedValueType other than DeviceValue; it stays null until
        /// then, which ActualizeDataStorageValueState treats as having no storage value.
        /// </summary>
        private string _dsValue;

        #endregion

        #region Static string

        /// <summary>
        /// The StringT XMLSchema type name.
        /// </summary>
        public const string XsiTypeName = "StringT";
        public const string AttributeFixedLength = "fixedLength";
        public const string AttributeEncoding = "encoding";
        public const string EncodingUtf8 = "UTF-8";
        public const string EncodingUsAscii = "US-ASCII";
        /// <summary>
        /// Upper bound for FixedLength, and also the default when the XML gives no usable
        /// fixedLength.
        /// </summary>
        public const int MaxIsduLength = 232;

        #endregion

        #region Properties

        /// <summary>
        /// The maximum length of the encoded string in octets.
        /// </summary>
        public int FixedLength
        {
            get { return _fixedLength; }
            set
            {
                // Only 1..232 is accepted; for example, 0 or 233 throws and leaves the old length
                // in place.
                if (value <= MaxIsduLength && value > 0)
                {
                    _fixedLength = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("The fixed length must be lest than 233 and greater than 0.");
                }
            }
        }

        /// <summary>
        /// The encoding of the string.
        /// </summary>
        public StringEncoding Encoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }

        /// <summary>
        /// The value which was last set.
        /// </summary>
        public string CurrentValue
        {
            get { return _currentValue; }
            private set
            {
                // Every assignment, even of an equal text, shifts the old value into
                // PreviousValue, which ActualizeValueState then compares against.
                _previousValue = _currentValue;
                _currentValue = value;
            }
        }

        public string PreviousValue
        {
            get { return _previousValue; }
        }

        public string DataStorageValue
        {
            get { return _dsValue; }
        }

        #endregion

        /// <summary>
        /// Two string types are equivalent if they have the same length and encoding.
        /// </summary>
        public bool EquivalentTo(String_t other)
        {
            if (other == null) return false;

            // Only the type definitions are compared, not the values: two types with FixedLength
            // 16 and UTF-8 are equivalent whatever text they hold.
            return FixedLength == other.FixedLength && Encoding == other.Encoding;
        }

        public override void ResetToTypeDefault()
        {
            // Goes through the setter, so the old text becomes PreviousValue; the value state is
            // left as it is.
            CurrentValue = string.Empty;
        }

        public override SimpleDatatype_t Clone()
        {
            // The copy constructor carries over only length and encoding, so the clone starts with
            // no values and with default states.
            return new String_t(this);
        }

        public override void SetValueState(ValueState valueState, ushort subindex = 0)
        {
            // Declaring the value synchronized takes a snapshot of the padded octets of
            // CurrentValue as ActualValue, so GetActualValue then shows what is taken to be on the
            // device.
            if (valueState == ValueState.Synchornized)
            {
                ActualValue = GetRawValue();
            }
            ValueState = valueState;
            // This must run after the state change, because the storage comparison is only made in
            // the Synchornized state.
            ActualizeDataStorageValueState();
        }

        public override string GetTypeInfo()
        {
            return TextResource.stringGetTypeInfoString;
        }

        public override string GetTypeAdditionalInfo()
        {
            return string.Format(TextResource.stringGetTypeAdditionalInfoString, FixedLength.ToString(), EncodingToString(Encoding));
        }

        /// <summary>
        /// Tries to set the string. It is refused if its encoded form is longer than <see cref="FixedLength"/>
        /// or if it holds characters the encoding cannot represent.
        /// </summary>
        public override bool TrySetValue(string svalue, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (svalue == null)
            {
                errorMessage = TextResource.valueCannotBeNullErrorString;
                return false;
            }

            // System.Text.Encoding.ASCII would replace non-ASCII characters with substitutes
            // instead of refusing them, so they are caught here first; for example, "é" is refused
            // under US-ASCII but costs 2 octets under UTF-8.
            if (Encoding == StringEncoding.USACII)
            {
                foreach (char c in svalue)
                {
                    if (c > 0x7F)
                    {
                        errorMessage = TextResource.valueFormatErrorString;
                        return false;
                    }
                }
            }

            // The limit counts encoded octets, not characters. With FixedLength 3, "äb" (2+1
            // octets in UTF-8) passes and "ää" (4 octets) is refused. An empty string is accepted.
            if (GetEncoding().GetByteCount(svalue) > FixedLength)
            {
                errorMessage = TextResource.givenStringIsTooLongErrorString;
                return false;
            }

            CurrentValue = svalue;
            // The text is marked Modified only when it differs from the previous one.
            ActualizeValueState();
            return true;
        }

        public override string GetValue()
        {
            // Null means no value was ever set or received; an empty string is a real value and is
            // returned as it is.
            return CurrentValue ?? UnkownValue;
        }

        public override string GetActualValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            // The format, offset and gradient arguments do not apply to text and are ignored.
            return ActualValue != null ? Decode(ActualValue) : UnkownValue;
        }

        public override string GetDataStorageValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            return DataStorageValue ?? UnkownValue;
        }

        /// <summary>
        /// Sets the value from the octets received from the device. A device may send fewer octets than
        /// <see cref="FixedLength"/>; trailing zero octets are not part of the text.
        /// </summary>
        public override void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Shorter data is allowed, for example 5 octets for FixedLength 16; only longer data
            // is rejected.
            if (value.Length > FixedLength)
            {
                throw new ArgumentException(string.Format("The received data length ({0} octet) does not corresponds with the length defined by the data type ({1} octet).", value.Length.ToString(), FixedLength.ToString()));
            }

            string text = Decode(value);

            // A device value replaces CurrentValue and ActualValue and makes the state
            // Synchornized; any other kind only records the storage text and leaves the current
            // value and state alone.
            if (ReceivedValueType == ReceivedValueType.DeviceValue)
            {
                CurrentValue = text;
                // The received array itself is stored, so ActualValue may be shorter than
                // FixedLength.
                ActualValue = value;
                ValueState = ValueState.Synchornized;
            }
            else
            {
                _dsValue = text;
            }

            ActualizeDataStorageValueState();
        }

        /// <summary>
        /// Gets the encoded string padded with zero octets to <see cref="FixedLength"/>.
        /// </summary>
        public override byte[] GetRawValue()
        {
            // Starts as FixedLength zero octets: with FixedLength 4 and "AB" the result is 41 42
            // 00 00, and with no value it is all zeros.
            byte[] values = new byte[FixedLength];

            if (CurrentValue != null)
            {
                byte[] encoded = GetEncoding().GetBytes(CurrentValue);
                // Math.Min cuts the copy when the encoded text is longer than the buffer, as
                // happens after FixedLength is lowered below the length of a value already set.
                Array.Copy(encoded, values, Math.Min(encoded.Length, values.Length));
            }

            return values;
        }

        public override XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(nodeName, namespaceUri);

            if (IsIdDefined())
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));
            }
            // The xsi:type attribute goes into the XML Schema instance namespace, and fixedLength
            // and encoding follow, which are the attributes the XmlNode constructor reads back.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeXsiType, XsiTypeName, AttributeXsiTypeNamespace, IODD_Constants.XMLSchemaInstanceNamespaceUri));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeFixedLength, FixedLength.ToString()));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeEncoding, EncodingToString(Encoding)));

            return node;
        }

        public override int GetLength()
        {
            return FixedLength;
        }

        public override int GetBitLength()
        {
            // For example, FixedLength 232 gives 1856 bits.
            return FixedLength * 8;
        }

        public override byte[] GetRandomValue()
        {
            byte[] text = new byte[FixedLength];
            Random rnd = new Random();

            for (int i = 0; i < FixedLength; i++)
            {
                // The upper bound of Next is exclusive, hence 'Z' + 1 so that 'Z' can occur; every
                // octet is an uppercase letter, which is valid in both encodings.
                text[i] = (byte)rnd.Next('A', 'Z' + 1);
            }

            return text;
        }

        /// <summary>
        /// Converts the encoding to its IODD attribute value.
        /// </summary>
        public static string EncodingToString(StringEncoding encoding)
        {
            // Any value other than USACII maps to "UTF-8".
            return encoding == StringEncoding.USACII ? EncodingUsAscii : EncodingUtf8;
        }

        private System.Text.Encoding GetEncoding()
        {
            return Encoding == StringEncoding.USACII ? System.Text.Encoding.ASCII : System.Text.Encoding.UTF8;
        }

        private string Decode(byte[] value)
        {
            int length = value.Length;
            // Trailing zero octets are padding and are cut, so 41 42 00 00 decodes to "AB". Zeros
            // before the last nonzero octet stay in the text, and all-zero or empty input gives an
            // empty string.
            while (length > 0 && value[length - 1] == 0)
            {
                length--;
            }

            return GetEncoding().GetString(value, 0, length);
        }

        private void ActualizeValueState()
        {
            // A null PreviousValue counts as a change. After a device read of "AB", setting "AB"
            // again keeps Synchornized, while setting "AC" makes the state Modified.
            if (PreviousValue == null || !string.Equals(PreviousValue, CurrentValue, StringComparison.Ordinal))
            {
                ValueState = ValueState.Modified;
            }
        }

        private void ActualizeDataStorageValueState()
        {
            // The storage comparison needs a synchronized, known device value: an equal text gives
            // UpToDate, a different text gives NeedUpdate, and no storage text yet gives Unknown.
            if (ValueState == ValueState.Synchornized && CurrentValue != null)
            {
                if (_dsValue != null)
                {
                    DsValueState = string.Equals(_dsValue, CurrentValue, StringComparison.Ordinal) ? DataStorageValueState.UpToDate : DataStorageValueState.NeedUpdate;
                }
                else
                {
                    DsValueState = DataStorageValueState.Unknown;
                }
            }
            else if (_dsValue != null)
            {
                // Without a synchronized device value, a known storage text is reported UpToDate;
                // with neither, DsValueState keeps what it had.
                DsValueState = DataStorageValueState.UpToDate;
            }
        }

        #region Constructors

        public String_t()
            : base()
        {
            // Default definition: 232 octets, UTF-8.
            _fixedLength = MaxIsduLength;
            _encoding = StringEncoding.UTF8;
        }

        public String_t(String_t objectToClone)
        {
            // Only the type definition is copied; the values stay null and the states take the
            // defaults of the parameterless base constructor.
            _fixedLength = objectToClone.FixedLength;
            _encoding = objectToClone.Encoding;
        }

        /// <summary>
        /// Creates an instance of the String_t from the corresponding XML node.
        /// </summary>
        /// <param name="stringNode">A Datatype or SimpleDatatype element with xsi:type StringT.</param>
        public String_t(XmlNode stringNode)
            : base(stringNode)
        {
            XmlAttribute attFixedLength = XmlHelper.GetAttribute(stringNode, AttributeFixedLength);
            if (attFixedLength == null)
            {
                // With the tolerant setting, a missing fixedLength falls back to 232 instead of
                // throwing.
                if (!ParserSettings.TolerateMissingAttributes)
                {
                    throw new MissingFieldException(string.Format("The {0} attribute is missing in the node {1}.", AttributeFixedLength, stringNode.LocalName));
                }
                _fixedLength = MaxIsduLength;
            }
            else
            {
                try
                {
                    // The value is written to the field directly, so the 1..232 check of the
                    // FixedLength setter does not run for values from XML.
                    _fixedLength = Convert.ToInt32(attFixedLength.Value);
                }
                catch (Exception)
                {
                    // Convert.ToInt32 throws on text that is not an integer or does not fit in an
                    // int. The tolerant setting then falls back to 232; otherwise the exception is
                    // rethrown.
                    if (!ParserSettings.TolerateParsingExceptions)
                    {
                        throw;
                    }
                    _fixedLength = MaxIsduLength;
                }
            }

            XmlAttribute attEncoding = XmlHelper.GetAttribute(stringNode, AttributeEncoding);
            // Only "US-ASCII", compared without regard to case, selects ASCII; a missing or any
            // other encoding attribute gives UTF-8.
            if (attEncoding != null && attEncoding.Value.Equals(EncodingUsAscii, StringComparison.OrdinalIgnoreCase))
            {
                _encoding = StringEncoding.USACII;
            }
            else
            {
                _encoding = StringEncoding.UTF8;
            }
        }

        #endregion
    }
}
