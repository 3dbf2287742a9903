using System;
using System.Collections.Generic;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;
using System.Xml;
using SolvoTra.IOLink.Resources;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// An OctetStringT built-in datatype.
    /// </summary>
    [Serializable]
    public sealed class OctetString_t : SimpleDatatype_t, IEquivalent<OctetString_t>
    {
        #region Members

        /// <summary>
        /// FixedLength is kept between 1 and 232 only when set through the property. The XML
        /// constructor and the copy constructor assign this field directly.
        /// </summary>
        private int _fixedLength;
        private byte[] _currentValue; //Last written or read value
        /// <summary>
        /// Read by ActualizeValueState to decide whether a new value counts as a change.
        /// </summary>
        private byte[] _previousValue; //Previous written or read value. Needed to determine value state
        private byte[] _dsValue;
        #endregion

        #region Static string
        /// <summary>
        /// The OctetStringT XMLSchema type name.
        /// </summary>
        public const string XsiTypeName = "OctetStringT";
        /// <summary>
        /// The string constant for the FixedLength attribute.
        /// </summary>
        public const string AttributeFixedLength = "fixedLength";

        /// <summary>
        /// Upper bound for FixedLength and for the number of octets TrySetValue accepts. 232 octets
        /// are 1856 bits, which equals Record_t.MaximumBitlengthValue.
        /// </summary>
        public const int MaxIsduLength = 232;
        #endregion

        #region Properties

        /// <summary>
        /// Determines the length of an octet sequence in octet.
        /// </summary>
        public int FixedLength
        {
            get
            {
                return _fixedLength;
            }
            set
            {
                // The range is inclusive: 1 and 232 are accepted, while 0, negative values and 233
                // throw.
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
        /// The current value of a octet string. This is the value which was last set.
        /// </summary>
        public byte[] CurrentValue
        {
            get
            {
                return _currentValue;
            }
            private set
            {
                // The old value has to be captured before the field is overwritten. Every
                // assignment through this setter, including ResetToTypeDefault, shifts the history
                // by one.
                _previousValue = CurrentValue; //Store last current as new previous
                _currentValue = value; //Set new current value
            }
        }

        /// <summary>
        /// The previous value of a octet string. This is the value which was previously set.
        /// </summary>
        public byte[] PreviousValue
        {
            get
            {
                return _previousValue;
            }
        }

        /// <summary>
        /// The data storage value of a octet string.
        /// </summary>
        public byte[] DataStorageValue
        {
            get
            {
                return _dsValue;
            }
        }

        #endregion

        /// <summary>
        /// Check whether the current OctetStringT type is equivalent with the other type.
        /// </summary>
        /// <param name="other">The other type to compare with.</param>
        /// <returns></returns>
        public bool EquivalentTo(OctetString_t other)
        {
            if (other == null) return false;
            // Only the declared length is compared. Current, previous and data storage values play
            // no part in equivalence.
            if (FixedLength != other.FixedLength) return false;

            return true;
        }


        /// <summary>
        /// Resets the current value of an octet string to its type default.
        /// </summary>
        public override void ResetToTypeDefault()
        {
            // The type default is FixedLength zero octets. ValueState is not touched here.
            CurrentValue = new byte[FixedLength];
        }

        public override SimpleDatatype_t Clone()
        {
            // The copy constructor takes over only FixedLength. Current, previous and data storage
            // values of the clone start out null.
            return new OctetString_t(this);
        }


        /// <summary>
        /// Sets the value state of an octet string.
        /// </summary>
        /// <param name="valueState">The value state to set.</param>
        /// <param name="subindex">Subindex is ignored.</param>
        public override void SetValueState(ValueState valueState, ushort subindex = 0)
        {
            if (valueState == ValueState.Synchornized)
            {
                // On synchronisation, ActualValue gets the zero-padded raw value, so it is always
                // FixedLength octets long.
                ActualValue = GetRawValue();
            }
            // ValueState must be set before the data storage state is recomputed, because that
            // computation branches on ValueState.
            ValueState = valueState;
            ActualizeDataStorageValueState();
        }
        /// <summary>
        /// Gets the type information of an octet string. An octet string is in this context a key word.
        /// </summary>
        /// <returns>A string containing the type information.</returns>
        public override string GetTypeInfo()
        {
            return TextResource.octetstringGetTypeInfoString;
        }

        /// <summary>
        /// Gets the additional type information of an octet string. The additional type information for an octet string is just the length of the octet string.
        /// </summary>
        /// <returns>A string containing the additional type information.</returns>
        public override string GetTypeAdditionalInfo()
        {
            return string.Format(TextResource.octetstringGetTypeAdditionalInfoString, FixedLength.ToString());
        }

        /// <summary>
        /// Tries to set an octet string value. The octet string is developed by a string with bytes seperated by commas or white spaces represenetd by bytes.
        /// </summary>
        /// <param name="svalue">The string to parse, e.g. hex 0x10 0x00, 0x05.</param>
        /// <param name="errorMessage">The detailed error message.</param>
        /// <returns>True if parse was succesfull, else false.</returns>
        public override bool TrySetValue(string svalue, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(svalue))
                {
                    // Spaces and commas are removed first, then the text is split on "0x". For
                    // example, "0x10 0x00, 0x05" becomes "0x100x000x05" and splits into "", "10",
                    // "00", "05". Text without "0x" stays one piece, so "1000" fails as a single
                    // byte.
                    string[] str = System.Text.RegularExpressions.Regex.Split(svalue.Replace(" ", string.Empty).Replace(",", string.Empty), "0x");

                    List<byte> bytes = new List<byte>();

                    for (int index = 0; index < str.Length; index++)
                    {
                        // Skips the empty piece produced before the first "0x".
                        if (!string.IsNullOrEmpty(str[index]))
                        {
                            bytes.Add(Convert.ToByte(str[index], 16));
                        }
                    }

                    // A value shorter than FixedLength is accepted and stored as given.
                    // GetRawValue pads it with trailing zeros.
                    if (bytes.Count <= MaxIsduLength && bytes.Count <= FixedLength)
                    {
                        this.CurrentValue = bytes.ToArray();
                        // Runs after the assignment so that PreviousValue holds the value that was
                        // replaced.
                        ActualizeValueState();
                        return true;
                    }
                    else
                    {
                        errorMessage = TextResource.givenStringIsTooLongErrorString;
                        return false;
                    }
                }
                else
                {
                    errorMessage = TextResource.valueCannotBeNullErrorString;
                    return false;
                }
            }
            catch (Exception)
            {
                // Non-hex text and pieces above FF end up here as a false return, not as an
                // exception.
                errorMessage = TextResource.valueForOctetStringCantBeConvertedErrorString;
                return false;
            }
        }

        /// <summary>
        /// Returns the actual representation of an octet string as string. Each byte is represented with leading zeros (0x00).
        /// </summary>
        /// <returns>A string with the bytes. Each byte is represented with leading zeros.</returns>
        public override string GetValue()
        {
            string str = string.Empty;
            
            // A null value reads as UnkownValue, while an empty array gives an empty string. For
            // example, {0x01, 0xAB} gives "0x01,0xAB".
            if (CurrentValue != null)
            {
                byte[] values = CurrentValue;
                for (int i = 0; i < values.Length; i++)
                {
                    if (i == values.Length - 1)
                    {
                        str += string.Format("0x{0}", values[i].ToString("X2"));
                    }
                    else
                    {
                        str += string.Format("0x{0},", values[i].ToString("X2"));
                    }
                }

                return str;
            }

            return UnkownValue;
        }

        /// <summary>
        /// Uses the same format as GetValue, but reads ActualValue. displayFormat, offset and
        /// gradient have no effect for octet strings.
        /// </summary>
        public override string GetActualValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            string str = string.Empty;

            if (ActualValue != null)
            {
                byte[] values = ActualValue;
                for (int i = 0; i < values.Length; i++)
                {
                    if (i == values.Length - 1)
                    {
                        str += string.Format("0x{0}", values[i].ToString("X2"));
                    }
                    else
                    {
                        str += string.Format("0x{0},", values[i].ToString("X2"));
                    }
                }

                return str;
            }

            return UnkownValue;
        }

        /// <summary>
        /// Uses the same format as GetValue, applied to the data storage copy.
        /// </summary>
        public override string GetDataStorageValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            string str = string.Empty;

            if (DataStorageValue != null)
            {
                byte[] values = DataStorageValue;
                for (int i = 0; i < values.Length; i++)
                {
                    if (i == values.Length - 1)
                    {
                        str += string.Format("0x{0}", values[i].ToString("X2"));
                    }
                    else
                    {
                        str += string.Format("0x{0},", values[i].ToString("X2"));
                    }
                }

                return str;
            }

            return UnkownValue;
        }

        /// <summary>
        /// Sets the value of an octet string with raw data received from the IO-Link master.
        /// </summary>
        /// <param name="value"> A byte array to wrapp in an octet string.</param>
        public override void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
        {
            // Raw data must match FixedLength exactly. TrySetValue, by contrast, also accepts
            // shorter values.
            if (value != null && value.Length != 0 && value.Length == FixedLength)
            {
                // A device value updates current and actual value and marks the type synchronised.
                // Any other received type only replaces the data storage copy. The caller's array
                // is kept without copying.
                if (ReceivedValueType == Types.ReceivedValueType.DeviceValue)
                {
                    this.CurrentValue = value;
                    this.ActualValue = value;
                    ValueState = ValueState.Synchornized;
                }
                else
                {
                    _dsValue = value;
                }
                // Runs on both paths so that a new device value or a new data storage value is
                // compared against the other.
                ActualizeDataStorageValueState();
            }
            else
            {
                throw new ArgumentException(
                    string.Format("The received data length ({0} octet) does not corresponds with the length defined by the data type ({1} octet).",
                    value.Length.ToString(), FixedLength.ToString()));
            }
        }

        /// <summary>
        /// Gets the raw value of an octet string.
        /// </summary>
        /// <returns>The raw data of an octet string. </returns>
        public override byte[] GetRawValue()
        {
            // Always FixedLength octets long. For example, with FixedLength 4 and current {0x10,
            // 0x05}, it returns {0x10, 0x05, 0x00, 0x00}. A null current value gives all zeros.
            byte[] values = new byte[FixedLength];

            if (CurrentValue != null)
                for (int i = 0; i < CurrentValue.Length; i++)
                {
                    values[i] = CurrentValue[i];
                }

            return values;
        }

        /// <summary>
        /// Gets an octet string as XML node.
        /// </summary>
        /// <param name="xDoc">The xml document where the corresponding node should be added.</param>
        /// <param name="nodeName">The name of the node.</param>
        /// <param name="version">The version of the IODD to create.</param>
        /// <param name="namespaceUri">The IODD namespace.</param>
        /// <returns>An octet string as xml node.</returns>
        public override XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(nodeName, namespaceUri);

            if (IsIdDefined())
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));
            }
            // Only the type description is written. Values are not serialised.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeFixedLength, FixedLength.ToString()));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeXsiType, XsiTypeName, AttributeXsiTypeNamespace, IODD_Constants.XMLSchemaInstanceNamespaceUri));

            return node;
        }


        /// <summary>
        /// Determines the type length of an octet string in octet.
        /// </summary>
        /// <returns>The raw data length in octet.</returns>
        public override int GetLength()
        {
            return FixedLength;
        }
        /// <summary>
        /// Gets the bit length of an octet string. 
        /// </summary>
        /// <returns>The raw data bit length of an octet string.</returns>
        public override int GetBitLength()
        {
            // For example, 232 octets give 1856 bits.
            return FixedLength * 8;
        }

        /// <summary>
        /// Gets a random value fitting for an octet string.
        /// </summary>
        /// <returns>A random value fitting for an octet string.</returns>
        public override byte[] GetRandomValue()
        {
            byte[] oct = new byte[FixedLength];

            Random rnd = new Random();

            for (int i = 0; i < FixedLength; i++)
            {
                // Random.Next excludes the upper bound, so octets range from 1 to 249 and are
                // never zero.
                oct[i] = (byte)rnd.Next(1, 250);
            }

            return oct;
        }

        /// <summary>
        /// Tries to parse a string into an array of bytes.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="octets">The array of bytes that represents the value.</param>
        /// <returns></returns>
        public static bool TryParse(string value, out byte[] octets)
        {
            // On every failure path octets is left as an empty array, never null.
            octets = new byte[]{};
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    // Unlike TrySetValue, bytes are separated only by commas. "0x10,0x05" gives
                    // {0x10, 0x05}, but "0x10 0x05" collapses to "1005" and fails.
                    string[] str = value.Replace("0x", string.Empty).Replace(" ",string.Empty).Split(',');

                    List<byte> bytes = new List<byte>();

                    for (int index = 0; index < str.Length; index++)
                    {
                        if (!string.IsNullOrEmpty(str[index]))
                        {
                            bytes.Add(Convert.ToByte(str[index], 16));
                        }
                    }

                    octets = new byte[bytes.Count];
                    for (int i = 0; i < bytes.Count; i++)
                    {
                        octets[i] = bytes[i];
                    }

                    return true;
                }
                catch
                {
                }
            }

            // Reached for null or empty input and after any conversion exception.
            return false;
        }

        /// <summary>
        /// Only ever sets Modified. Equal previous and current values leave ValueState as it was.
        /// </summary>
        private void ActualizeValueState()
        {
            // The first value ever set always counts as a change.
            if (PreviousValue == null)
            {
                ValueState = ValueState.Modified;
            }
            else if (PreviousValue != null && CurrentValue != null)
            {
                var prevbytes = PreviousValue;
                var currentbytes = CurrentValue;

                if (prevbytes.Length != currentbytes.Length)
                {
                    ValueState = ValueState.Modified;
                    return;
                }

                for (int i = 0; i < prevbytes.Length; i++)
                {
                    if (prevbytes[i] != currentbytes[i])
                    {
                        ValueState = ValueState.Modified;
                        break;
                    }
                }
            }
        }

        private void ActualizeDataStorageValueState()
        {
            // The data storage copy is compared only while the value is synchronised with the
            // device and a current value exists.
            if (ValueState == ValueState.Synchornized && CurrentValue != null)
            {
                if (_dsValue != null)
                {
                    //Need to compare each byte
                    byte[] rawValue = GetRawValue();
                    // Compares against the zero-padded raw value. UpToDate results only if every
                    // octet matches. An empty data storage array leaves DsValueState unchanged.
                    for (int i = 0; i < _dsValue.Length; i++)
                    {
                        if (_dsValue[i] != rawValue[i])
                        {
                            DsValueState = DataStorageValueState.NeedUpdate;
                            return;
                        }
                        else
                        {
                            DsValueState = DataStorageValueState.UpToDate;
                        }
                    }
                }
                else
                {
                    DsValueState = DataStorageValueState.Unknown;
                }
            }
            else
            {
                // While not synchronised, a known data storage copy is reported as UpToDate.
                if (_dsValue != null)
                {
                    DsValueState = DataStorageValueState.UpToDate;
                }
            }
        }

        #region Constructors

        public OctetString_t()
            : base()
        {
            // Without an explicit length, the maximum of 232 octets is used.
            _fixedLength = MaxIsduLength;
        }

        public OctetString_t(int fixedLength)
        {
            // Goes through the property, so an out-of-range length throws here.
            this.FixedLength = fixedLength;
        }

        public OctetString_t(OctetString_t objectToClone)
        {
            this._fixedLength = objectToClone.FixedLength;
        }

        /// <summary>
        /// Creates an instance of the OctetString_t from the corresponding XML node.
        /// </summary>
        /// <param name="stringNode">An XmlNode containing the XML data to create the OctetString_t from.</param>
        public OctetString_t(XmlNode stringNode)
            : base(stringNode)
        {
            XmlAttribute attFixedLength = XmlHelper.GetAttribute(stringNode, AttributeFixedLength);
            if (attFixedLength == null)
            {
                if (ParserSettings.TolerateMissingAttributes)
                {
                    // A missing fixedLength attribute is tolerated by falling back to the maximum
                    // length.
                    _fixedLength = 232;
                }
                else
                {
                    throw new MissingFieldException(string.Format("The {0} attribute is missing in the node {1}.", AttributeFixedLength, stringNode.LocalName));
                }
            }
            else
            {
                try
                {
                    // The parsed value is stored without the 1 to 232 check applied by the
                    // FixedLength setter.
                    _fixedLength = Convert.ToInt32(attFixedLength.Value);

                }
                catch (Exception)
                {
                    if (ParserSettings.TolerateParsingExceptions)
                    {
                        _fixedLength = 232;
                    }
                    else throw;
                }
            }
        }

        #endregion
    }
}
