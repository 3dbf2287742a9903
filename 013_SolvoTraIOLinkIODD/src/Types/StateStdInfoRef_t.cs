using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// Describes a standard error.
    /// </summary>
    [Serializable]
    public sealed class StdErrorTypeRef_t
    {

        #region Constants
        /// <summary>
        /// Node name of the object.
        /// </summary>
        public const string NodeName = "StdErrorTypeRef";

        // Attributes //

        /// <summary>
        /// Name of the attribute holding the AdditionalCode.
        /// </summary>
        public const string AttributeAdditionalCode = "additionalCode";
        #endregion Constants

        #region Variables
        /// <summary>
        /// Stores the value of the property code.
        /// </summary>
        private ushort _code;

        /// <summary>
        /// Stores the value of the property additionalCode.
        /// </summary>
        private ushort _additionalCode;
        #endregion Variables

        #region Constants
        /// <summary>
        /// Fixed value of the StdError code.
        /// </summary>
        public const int FixedCode = 0x80;
        #endregion Constants

        #region Properties
        /// <summary>
        /// Gets the value of the property Code.
        /// </summary>
        /// <value> The value of the property that represents the Code.</value>
        public ushort Code
        {
            // Every constructor sets this to FixedCode, so it always reads 0x80 (128) and never
            // comes from the XML.
            get { return _code; }
        }

        /// <summary>
        /// Gets or sets the value of the property AdditionalCode.
        /// </summary>
        /// <value>The value of the property that represents the AdditionalCode.</value>
        public ushort AdditionalCode
        {
            // Only AdditionalCode can change after construction. Code stays fixed at FixedCode for
            // the life of the object.
            set { _additionalCode = value; }
            get { return _additionalCode; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates a StdErrorTypeRef_t XmlNode element.
        /// </summary>
        /// <param name="xDoc">The Xml document to use for creating the element.</param>
        /// <param name="namespaceUri">Optional. The namespace Uri of the created xml node.</param>
        /// <returns>A StdErrorTypeRef_t node for serialization.</returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            var node = xDoc.CreateElement(NodeName, namespaceUri);
            // Only additionalCode is written. The XML constructor ignores any code attribute and
            // sets FixedCode, so a round trip still gives Code 0x80.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeAdditionalCode, this.AdditionalCode.ToString()));
            return node;
        }
        #endregion Methods

        #region Constructors
        /// <summary>
        /// Create a deep copy of the current instance.
        /// </summary>
        /// <returns>Returns a new instance of StdErrorTypeRef_t with the same values.</returns>
        public StdErrorTypeRef_t Clone()
        {
            // Only AdditionalCode is passed on, and Code comes back as FixedCode through the
            // constructor. Both fields are value types, so the copy shares nothing with this
            // instance.
            return new StdErrorTypeRef_t(this.AdditionalCode);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StdErrorTypeRef_t"/> class.
        /// </summary>
        /// <param name="stdErrorNode">The XmlNode of the object to parse.</param>
        /// <exception cref="ArgumentNullException">
        /// <para>If the value of <paramref name="stdErrorNode"/> is null.</para>
        /// </exception>
        /// <exception cref="System.MissingFieldException">
        /// <para>A mandatory attribute is missing.</para>
        /// </exception>
        /// /// <exception cref="FormatException">
        /// <para>If a value couldn't be converted to the right format as described in the XSD.</para>
        /// </exception>
        public StdErrorTypeRef_t(XmlNode stdErrorNode)
        {
            if (stdErrorNode == null)
            {
                throw new ArgumentNullException("stdErrorNode");
            }

            // The attribute is looked up by its bare name, "additionalCode".
            var xAttributeAdditionalCode = XmlHelper.GetAttribute(stdErrorNode, AttributeAdditionalCode);
            
            if (xAttributeAdditionalCode == null)
            {
                // For a missing attribute this reads "The 'additionalCode' attribute is missing
                // from the StdErrorTypeRef node."
                throw new MissingFieldException(String.Format("The '{0}' attribute is missing from the {1} node.", AttributeAdditionalCode, NodeName));
            }

            // Assign //
            _code = FixedCode;
            // The text must be a decimal number from 0 to 65535. An empty string or "abc" throws
            // FormatException, and "70000" or "-1" throws OverflowException, so no instance is
            // built.
            _additionalCode = Convert.ToUInt16(xAttributeAdditionalCode.Value);
        }

        /// <summary>
        /// Initialize a new instance of <see cref="StdErrorTypeRef_t"/>.
        /// </summary>
        /// <param name="additionalCode">The value of the Additional Code.</param>
        public StdErrorTypeRef_t(ushort additionalCode)
        {
            _code = FixedCode;
            _additionalCode = additionalCode;
        }

        /// <summary>
        /// Initialize a new instance of <see cref="StdErrorTypeRef_t"/>
        /// </summary>
        public StdErrorTypeRef_t()
        {
            // AdditionalCode is left at its default of 0 until the setter is used.
            _code = FixedCode;
        }
        #endregion Constructors
    }

    /// <summary>
    /// Class StdEvent.
    /// </summary>
    [Serializable]
    public sealed class StdEventRef_t
    {
        #region Constants
        /// <summary>
        /// Node name of the object.
        /// </summary>
        public const string NodeName = "StdEventRef";

        // Attributes //

        /// <summary>
        /// Name of the attribute holding the Code.
        /// </summary>
        public const string AttributeCode = "code";

        #endregion Constants

        #region Variables
        /// <summary>
        /// Stores the value of the property code.
        /// </summary>
        private ushort _code;
        #endregion Variables

        #region Properties
        /// <summary>
        /// Gets the value of the property Code.
        /// </summary>
        /// <value> The value of the property that represents the Code.</value>
        public ushort Code
        {
            get { return _code; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates a StdEventRef_t XmlNode element.
        /// </summary>
        /// <param name="xDoc">The Xml document to use for creating the element.</param>
        /// <param name="namespaceUri">Optional. The namespace Uri of the created xml node.</param>
        /// <returns>A StdEventRef_t node for serialization.</returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            var node = xDoc.CreateElement(NodeName, namespaceUri);
            // A ushort formats as plain decimal digits, for example 300 gives "300". The XML
            // constructor parses that back, so Code round-trips unchanged.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeCode, this.Code.ToString()));
            return node;
        }
        #endregion Methods

        #region Constructors
        /// <summary>
        /// Create a deep copy of the current instance.
        /// </summary>
        /// <returns>Returns a new instance of StdEventRef_t with the same values.</returns>
        public StdEventRef_t Clone()
        {
            // Code is a value type, so the clone is fully independent.
            return new StdEventRef_t(this.Code);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StdEventRef_t"/> class.
        /// </summary>
        /// <param name="stdEventNode">The XmlNode of the object to parse.</param>
        /// <exception cref="ArgumentNullException">
        /// <para>If the value of <paramref name="stdEventNode"/> is null.</para>
        /// </exception>
        /// <exception cref="System.MissingFieldException">
        /// <para>A mandatory attribute is missing.</para>
        /// </exception>
        /// /// <exception cref="FormatException">
        /// <para>If a value couldn't be converted to the right format as described in the XSD.</para>
        /// </exception>
        public StdEventRef_t(XmlNode stdEventNode)
        {
            if (stdEventNode == null)
            {
                throw new ArgumentNullException("stdEventNode");
            }

            var xAttributeCode = XmlHelper.GetAttribute(stdEventNode, AttributeCode);

            if (xAttributeCode == null)
            {
                throw new MissingFieldException(String.Format("The '{0}' attribute is missing from the {1} node.", AttributeCode, NodeName));
            }

            // Code must parse as a decimal ushort. An empty string throws FormatException, and
            // "65536" throws OverflowException.
            _code = Convert.ToUInt16(xAttributeCode.Value);
        }

        /// <summary>
        /// Initialize a new instance of <see cref="StdEventRef_t"/>.
        /// </summary>
        /// <param name="code">The value of code.</param>
        public StdEventRef_t(ushort code)
        {
            _code = code;
        }

        /// <summary>
        /// Initialize a new instance of <see cref="StdEventRef_t"/>
        /// </summary>
        public StdEventRef_t()
        {
            // This is the same as the field default, so Code is 0 until another constructor is
            // used.
            _code = 0;
        }
        #endregion Constructors
    }

    /// <summary>
    /// Describes a standard single value.
    /// </summary>
    [Serializable]
    public sealed class StdSingleValueRef_t
    {

        #region Constants
        /// <summary>
        /// Node name of the object.
        /// </summary>
        public const string NodeName = "StdSingleValueRef";

        // Attributes //

        /// <summary>
        /// Name of the attribute holding the Value.
        /// </summary>
        public const string AttributeValueName = "value";
        #endregion Constants

        #region Variables
        /// <summary>
        /// Stores the value of the property Value.
        /// </summary>
        string _value;

        #endregion Variables

        #region Properties
        /// <summary>
        /// Gets the value of the property Value.
        /// </summary>
        /// <value>The value of the property that represents the Value.</value>
        public string Value
        {
            // No setter exists. The float conversion still rewrites the backing field, so the text
            // returned here can change after ToFloat is called.
            get { return _value; }      
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Converts the value of <see cref="Value"/> to its 64-bit unsigned integer equivalent.
        /// </summary>
        /// <returns>
        /// A 64-bit unsigned integer that is equivalent to the value of <see cref="Value"/>
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <para>If the <see cref="Value"/> is null.</para>
        /// </exception>
        /// <exception cref="System.FormatException">
        /// <para>If <see cref="Value"/> is not in a format compliant with unsigned type.</para>
        /// </exception>
        /// <exception cref="System.OverflowException">
        /// <para>If <see cref="Value"/> represents a number less than <see cref="UInt64.MinValue"/> or greater than <see cref="UInt64.MaxValue"/>.</para>
        /// </exception>
        public UInt64 ToUInt64()
        {
            // Convert parses with the current culture. A value like "-1" throws OverflowException
            // here, while ToInt64 accepts it.
            return Convert.ToUInt64(Value);
        }

        /// <summary>
        /// Converts the value of <see cref="Value"/> to its 64-bit signed integer equivalent.
        /// </summary>
        /// <returns>
        /// A 64-bit signed integer that is equivalent to the value of <see cref="Value"/>
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <para>If the <see cref="Value"/> is null.</para>
        /// </exception>
        /// <exception cref="System.FormatException">
        /// <para>If <see cref="Value"/> is not in a format compliant with signed type.</para>
        /// </exception>
        /// <exception cref="System.OverflowException">
        /// <para>If <see cref="Value"/> represents a number less than <see cref="Int64.MinValue"/> or greater than <see cref="Int64.MaxValue"/>.</para>
        /// </exception>
        public Int64 ToInt64()
        {
            // Use this instead of ToUInt64 when the referenced datatype is signed, for example
            // "-5" gives -5.
            return Convert.ToInt64(Value);
        }

        /// <summary>
        /// Converts the value of the designated <see cref="_value"/> to its equivalent single-precision floating-point number.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// <para>If <see cref="Value"/> is null.</para>
        /// </exception>
        /// <exception cref="System.FormatException">
        /// <para>If <see cref="Value"/> is not in a format compliant with floating-point type.</para>
        /// </exception>
        /// <exception cref="System.OverflowException">
        /// <para>If <see cref="Value"/> represents a number less than <see cref="Single.MinValue"/> or greater than <see cref="Single.MaxValue"/>.</para>
        /// </exception>
        public float ToFloat()
        {
            // If the value is 1.0 then it will be serialized as 1,0 //
            _value = Value.Replace(",", ".");

            // Invariant culture always treats '.' as the decimal separator, whatever the thread
            // culture is. After the replacement above, "1,5" and "1.5" both give 1.5f.
            return Convert.ToSingle(Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the value of the designated <see cref="_value"/> to its equivalent Boolean value.
        /// </summary>
        /// <returns>
        /// True for "true" or "1", otherwise false.
        /// </returns>
        /// <exception cref="System.NullReferenceException">
        /// <para>If <see cref="Value"/> is null.</para>
        /// </exception>
        public bool ToBoolean()
        {
            // "false" and "true" match in any case, but "0" and "1" must match exactly.
            // Surrounding whitespace, as in " 1", is not trimmed.
            if (Value.Equals("false", StringComparison.OrdinalIgnoreCase) || Value == "0")
            {
                return false;
            }
            else if (Value.Equals("true", StringComparison.OrdinalIgnoreCase) || Value == "1")
            {
                return true;
            }

            // Any unrecognised text, including the empty string from the parameterless
            // constructor, gives false. It cannot be told apart from an explicit "false".
            return false;
        }

        /// <summary>
        /// Creates a StdSingleValueRef_t XmlNode element.
        /// </summary>
        /// <param name="xDoc">The Xml document to use for creating the element.</param>
        /// <param name="namespaceUri">Optional. The namespace Uri of the created xml node.</param>
        /// <returns>A StdSingleValueRef_t node for serialization.</returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            var node = xDoc.CreateElement(NodeName, namespaceUri);
            // The value is written verbatim. If ToFloat ran before this, the attribute holds the
            // comma-replaced form, not the text that was parsed from the XML.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeValueName, this.Value));
            return node;
        }
        #endregion Methods

        #region Constructors
        /// <summary>
        /// Create a deep copy of the current instance.
        /// </summary>
        /// <returns>Returns a new instance of StdSingleValueRef_t with the same values.</returns>
        public StdSingleValueRef_t Clone()
        {
            // The clone shares the same string instance. Strings are immutable, and ToFloat
            // replaces the field rather than editing the string, so the two objects do not affect
            // each other.
            return new StdSingleValueRef_t(this.Value);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="StdSingleValueRef_t"/>.
        /// </summary>
        /// <remarks>
        /// Init the value of <see cref="_value"/> to string.Empty.
        /// </remarks>
        public StdSingleValueRef_t()
        {
            // With an empty value, ToUInt64, ToInt64 and ToFloat throw FormatException, ToBoolean
            // returns false, and ToXmlNode writes value="".
            _value = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="StdSingleValueRef_t"/> class.
        /// </summary>
        /// <param name="value">The value of <see cref="_value"/> to assign.</param>
        /// <exception cref="ArgumentNullException">
        /// <para>If the value of <paramref name="value"/> is null.</para>
        /// </exception>
        public StdSingleValueRef_t(String value)
        {
            // Null is rejected here, so an instance built through this constructor never has a
            // null Value.
            if (value == null)
            {
                throw new ArgumentNullException("The value can't be null when initializing a SingleValue object.");
            }

           _value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StdSingleValueRef_t"/> class.
        /// </summary>
        /// <param name="stdSingleValueNode">The XmlNode of the object to parse.</param>
        /// <exception cref="System.MissingFieldException">
        /// <para>A mandatory attribute is missing.</para>
        /// </exception>
        /// <exception cref="System.MissingMemberException">
        /// <para>If <paramref name="stdSingleValueNode"/> is null</para>
        /// </exception>
        public StdSingleValueRef_t(XmlNode stdSingleValueNode)
        {
            if (stdSingleValueNode == null)
            {
                // A null node throws MissingMemberException here, not ArgumentNullException as in
                // the error and event reference types. Callers that catch only
                // ArgumentNullException will not catch this.
                throw new MissingMemberException("SingleValue node is missing from the IODD xml file.");
            }

            // The attribute is looked up by its bare name, "value".
            var xAttributeValue = XmlHelper.GetAttribute(stdSingleValueNode, AttributeValueName);

            if (xAttributeValue == null)
            {
                throw new MissingFieldException(String.Format("The '{0}' attribute is missing from the {1} node.", AttributeValueName, NodeName));
            }

            // The raw attribute text is kept unparsed. A malformed number only shows up when one
            // of the To* conversions is called.
            _value = xAttributeValue.Value;
        }
        #endregion Constructors
    }

    /// <summary>
    /// Describes a standard range value.
    /// </summary>
    [Serializable]
    public sealed class StdValueRangeRef_t
    {
        #region Constants
        /// <summary>
        /// Node name of the object.
        /// </summary>
        public const string NodeName = "StdValueRangeRef";

        // Attributes //

        /// <summary>
        /// Name of the attribute holding the LowerValue.
        /// </summary>
        public const string AttributeLowerValueName = "lowerValue";

        /// <summary>
        /// Name of the attribute holding the UpperValue.
        /// </summary>
        public const string AttributeUpperValueName = "upperValue";

        #endregion Constants

        #region Variables
        /// <summary>
        /// Stores the value of the property LowerValue.
        /// </summary>
        String _lowerValue;  // Define it as a string because it could be anything in the value range!

        /// <summary>
        /// Stores the value of the property UpperValue.
        /// </summary>
        String _upperValue;  // Define it as a string because it could be anything in the value range!

        #endregion Variables

        #region Properties
        /// <summary>
        /// Gets the value of the property LowerValue.
        /// </summary>
        /// <value>The value of the property that represents the LowerValue.</value>
        public String LowerValue
        {
            get { return _lowerValue; }        
        }

        /// <summary>
        /// Gets the value of the property UpperValue.
        /// </summary>
        /// <value>The value of the property that represents the UpperValue.</value>
        public String UpperValue
        {
            get { return _upperValue; }        
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Converts the value of <see cref="LowerValue"/> to its 64-bit unsigned integer equivalent.
        /// </summary>
        /// <returns>
        /// A 64-bit unsigned integer that is equivalent to the value of <see cref="LowerValue"/>
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <para>If the <see cref="LowerValue"/> is null.</para>
        /// </exception>
        /// <exception cref="System.FormatException">
        /// <para>If <see cref="LowerValue"/> is not in a format compliant with unsigned type.</para>
        /// </exception>
        /// <exception cref="System.OverflowException">
        /// <para>If <see cref="LowerValue"/> represents a number less than <see cref="UInt64.MinValue"/> or greater than <see cref="UInt64.MaxValue"/>.</para>
        /// </exception>
        public UInt64 LowerValueToUInt64()
        {
            // The bounds stay strings so the caller can choose the numeric type. A negative lower
            // bound such as "-10" throws OverflowException here and must be read with
            // LowerValueToInt64.
            return Convert.ToUInt64(LowerValue);
        }

        /// <summary>
        /// Converts the value of <see cref="UpperValue"/> to its 64-bit unsigned integer equivalent.
        /// </summary>
        /// <returns>
        /// A 64-bit unsigned integer that is equivalent to the value of <see cref="UpperValue"/>
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <para>If the <see cref="UpperValue"/> is null.</para>
        /// </exception>
        /// <exception cref="System.FormatException">
        /// <para>If <see cref="UpperValue"/> is not in a format compliant with unsigned type.</para>
        /// </exception>
        /// <exception cref="System.OverflowException">
        /// <para>If <see cref="UpperValue"/> represents a number less than <see cref="UInt64.MinValue"/> or greater than <see cref="UInt64.MaxValue"/>.</para>
        /// </exception>
        public UInt64 UpperValueToUInt64()
        {
            // This parses with the current culture, as LowerValueToUInt64 does. An empty or
            // non-numeric bound throws FormatException.
            return Convert.ToUInt64(UpperValue);
        }

        /// <summary>
        /// Converts the value of <see cref="LowerValue"/> to its 64-bit signed integer equivalent.
        /// </summary>
        /// <returns>
        /// A 64-bit signed integer that is equivalent to the value of <see cref="LowerValue"/>
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <para>If the <see cref="LowerValue"/> is null.</para>
        /// </exception>
        /// <exception cref="System.FormatException">
        /// <para>If <see cref="LowerValue"/> is not in a format compliant with signed type.</para>
        /// </exception>
        /// <exception cref="System.OverflowException">
        /// <para>If <see cref="LowerValue"/> represents a number less than <see cref="Int64.MinValue"/> or greater than <see cref="Int64.MaxValue"/>.</para>
        /// </exception>
        public Int64 LowerValueToInt64()
        {
            // This gives a signed reading of the same text, for example "-10" gives -10.
            return Convert.ToInt64(LowerValue);
        }

        /// <summary>
        /// Converts the value of <see cref="UpperValue"/> to its 64-bit signed integer equivalent.
        /// </summary>
        /// <returns>
        /// A 64-bit signed integer that is equivalent to the value of <see cref="UpperValue"/>
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <para>If the <see cref="UpperValue"/> is null.</para>
        /// </exception>
        /// <exception cref="System.FormatException">
        /// <para>If <see cref="UpperValue"/> is not in a format compliant with signed type.</para>
        /// </exception>
        /// <exception cref="System.OverflowException">
        /// <para>If <see cref="UpperValue"/> represents a number less than <see cref="Int64.MinValue"/> or greater than <see cref="Int64.MaxValue"/>.</para>
        /// </exception>
        public Int64 UpperValueToInt64()
        {
            // This is the signed counterpart of UpperValueToUInt64, for bounds that may be
            // negative.
            return Convert.ToInt64(UpperValue);
        }
        /// <summary>
        /// Converts the value of the designated <see cref="_lowerValue"/> to its equivalent single-precision floating-point number.
        /// </summary>
        /// <exception cref="System.NullReferenceException">
        /// <para>If <see cref="LowerValue"/> is null.</para>
        /// </exception>
        /// <exception cref="System.FormatException">
        /// <para>If <see cref="LowerValue"/> is not in a format compliant with floating-point type.</para>
        /// </exception>
        /// <exception cref="System.OverflowException">
        /// <para>If <see cref="LowerValue"/> represents a number less than <see cref="Single.MinValue"/> or greater than <see cref="Single.MaxValue"/>.</para>
        /// </exception>
        public float LowerValueToFloat()
        {
            // If the value is 1.0 then it will be serialized as 1,0 //
            _lowerValue = LowerValue.Replace(",", ".");

            // The comma-replaced text was stored back into _lowerValue, so LowerValue and
            // ToXmlNode return the dotted form from now on. UpperValue is left untouched.
            return Convert.ToSingle(LowerValue, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the value of the designated <see cref="_upperValue"/> to its equivalent single-precision floating-point number.
        /// </summary>
        /// <exception cref="System.NullReferenceException">
        /// <para>If <see cref="UpperValue"/> is null.</para>
        /// </exception>
        /// <exception cref="System.FormatException">
        /// <para>If <see cref="UpperValue"/> is not in a format compliant with floating-point type.</para>
        /// </exception>
        /// <exception cref="System.OverflowException">
        /// <para>If <see cref="UpperValue"/> represents a number less than <see cref="Single.MinValue"/> or greater than <see cref="Single.MaxValue"/>.</para>
        /// </exception>
        public float UpperValueToFloat()
        {
            // If the value is 1.0 then it will be serialized as 1,0 //
            _upperValue = UpperValue.Replace(",", ".");

            // The same rewrite applies to _upperValue only. Calling one float conversion does not
            // normalise the other bound.
            return Convert.ToSingle(UpperValue, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Creates a StdValueRangeRef_t XmlNode element.
        /// </summary>
        /// <param name="xDoc">The Xml document to use for creating the element.</param>
        /// <param name="namespaceUri">Optional. The namespace Uri of the created xml node.</param>
        /// <returns>A StdValueRangeRef_t node for serialization.</returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            // Both bounds are written verbatim, as stored. The parsing constructor reads them back
            // as strings, so they round-trip unchanged unless a float conversion has rewritten
            // them.
            var node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeLowerValueName, this.LowerValue));
            // Attributes are appended in the order lowerValue, then upperValue.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeUpperValueName, this.UpperValue));
            return node;
        }
        #endregion Methods

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="StdValueRangeRef_t"/> class.
        /// </summary>
        /// <param name="lowerValue">The value of the LowerValue attribute to assign.</param>
        /// <param name="upperValue">The value of the UpperValue attribute to assign.</param>
        /// <exception cref="ArgumentNullException">
        /// <para>If the value of <paramref name="lowerValue"/> is null.</para><para>-or-</para>
        /// <para> If the value of <paramref name="upperValue"/> is null. </para>
        /// </exception>
        public StdValueRangeRef_t(String lowerValue,  String upperValue)
        {
            // The lower bound is checked first, so when both arguments are null the exception
            // names lowerValue.
            if (lowerValue == null)
            {
                throw new ArgumentNullException("lowerValue");
            }

            if (upperValue == null)
            {
                throw new ArgumentNullException("upperValue");
            }

            // The two bounds are not compared or parsed here. A lower value above the upper value,
            // or non-numeric text, is stored as given.
            _lowerValue = lowerValue;
            _upperValue = upperValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StdValueRangeRef_t"/> class.
        /// </summary>
        /// <param name="stdValueRangeNode">The XmlNode of the object to parse.</param>
        /// <exception cref="System.MissingFieldException">
        /// <para>A mandatory attribute is missing.</para>
        /// </exception>
        /// <exception cref="System.MissingMemberException">
        /// <para>If the <paramref name="stdValueRangeNode"/> is null.</para>
        /// </exception>
        public StdValueRangeRef_t(XmlNode stdValueRangeNode)
        {
            // A null node throws MissingMemberException, as in StdSingleValueRef_t, rather than
            // ArgumentNullException.
            if (stdValueRangeNode == null)
            {
                throw new MissingMemberException("ValueRange node is missing from the IODD xml file.");
            }

            // Both attributes are looked up before either is checked. When both are missing, the
            // error reports lowerValue.
            var xAttributeLowerValue = XmlHelper.GetAttribute(stdValueRangeNode, AttributeLowerValueName);
            var xAttributeUpperValue = XmlHelper.GetAttribute(stdValueRangeNode, AttributeUpperValueName);
            if (xAttributeLowerValue == null)
            {
                throw new MissingFieldException(String.Format("The '{0}' attribute is missing from the {1} node.", AttributeLowerValueName, NodeName));
            }

            if (xAttributeUpperValue == null)
            {
                throw new MissingFieldException(String.Format("The '{0}' attribute is missing from the {1} node.", AttributeUpperValueName, NodeName));
            }

            // As in the other constructor, the bounds are kept as unparsed strings with no
            // ordering check between them.
            _lowerValue = xAttributeLowerValue.Value;
            _upperValue = xAttributeUpperValue.Value;
        }

        #endregion Constructors
    }
}
