/*
 * Holds a ValueRange element with its limits kept as the raw attribute text, plus an optional Name
 * text reference. The conversion methods parse that text on each call into float, double, long or
 * ulong, after SingleValue_t.Normalize and with the invariant culture, so one range can be read as
 * whichever numeric type the caller needs. EquivalentTo compares the limit strings ordinally and
 * the resolved name texts, and ToXmlNode writes the same strings back.
 */
using System;
using System.Globalization;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// A range of allowed values of a numeric datatype (ValueRange element).
    /// </summary>
    [Serializable]
    public sealed class ValueRange_t : IEquivalent<ValueRange_t>
    {
        /// <summary>
        /// The limits are stored as strings and are not converted while parsing, so text that is
        /// not a valid number fails only when a conversion method is called.
        /// </summary>
        private string _lowerValue;
        private string _upperValue;
        private TextRef_t _name;

        public const string NodeName = "ValueRange";
        public const string AttributeLowerValue = "lowerValue";
        public const string AttributeUpperValue = "upperValue";
        public const string ElementName = "Name";

        public string LowerValue
        {
            get { return _lowerValue; }
            set { _lowerValue = value; }
        }

        public string UpperValue
        {
            get { return _upperValue; }
            set { _upperValue = value; }
        }

        /// <summary>
        /// Gets or sets the optional name of the range.
        /// </summary>
        public TextRef_t Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public float LowerValueToFloat()
        {
            // Each call parses again. The invariant culture makes the result independent of the
            // machine's regional settings; bad text throws FormatException, and out-of-range text
            // throws OverflowException.
            return Convert.ToSingle(SingleValue_t.Normalize(LowerValue), CultureInfo.InvariantCulture);
        }

        public float UpperValueToFloat()
        {
            return Convert.ToSingle(SingleValue_t.Normalize(UpperValue), CultureInfo.InvariantCulture);
        }

        public double LowerValueToDouble()
        {
            return Convert.ToDouble(SingleValue_t.Normalize(LowerValue), CultureInfo.InvariantCulture);
        }

        public double UpperValueToDouble()
        {
            return Convert.ToDouble(SingleValue_t.Normalize(UpperValue), CultureInfo.InvariantCulture);
        }

        public long LowerValueToInt64()
        {
            // Convert.ToInt64 accepts only integer text, so a limit whose normalized text has a
            // fraction throws FormatException here even though the float and double forms succeed.
            return Convert.ToInt64(SingleValue_t.Normalize(LowerValue), CultureInfo.InvariantCulture);
        }

        public long UpperValueToInt64()
        {
            return Convert.ToInt64(SingleValue_t.Normalize(UpperValue), CultureInfo.InvariantCulture);
        }

        public ulong LowerValueToUInt64()
        {
            // Negative text throws OverflowException here, because the target type is unsigned.
            return Convert.ToUInt64(SingleValue_t.Normalize(LowerValue), CultureInfo.InvariantCulture);
        }

        public ulong UpperValueToUInt64()
        {
            return Convert.ToUInt64(SingleValue_t.Normalize(UpperValue), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Two value ranges are equivalent if they have the same limits and the same name text.
        /// </summary>
        public bool EquivalentTo(ValueRange_t other)
        {
            if (other == null)
            {
                return false;
            }

            // The comparison is textual, so "1.0" and "1" count as different limits even though
            // they are numerically equal.
            if (!string.Equals(LowerValue, other.LowerValue, StringComparison.Ordinal) || !string.Equals(UpperValue, other.UpperValue, StringComparison.Ordinal))
            {
                return false;
            }

            // A name on only one side makes the ranges differ; when both sides have no name, they
            // are equivalent.
            if (Name == null || other.Name == null)
            {
                return Name == null && other.Name == null;
            }

            // Compares the resolved texts, not the text ids, so two references with different ids
            // but the same text are equivalent.
            return string.Equals(Name.Value, other.Name.Value, StringComparison.Ordinal);
        }

        /// <summary>
        /// Creates the ValueRange element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            // A null limit, which only the setters can produce, is written as an empty attribute.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeLowerValue, LowerValue ?? string.Empty));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeUpperValue, UpperValue ?? string.Empty));

            if (Name != null)
            {
                node.AppendChild(Name.ToXmlNode(xDoc, ElementName, namespaceUri));
            }

            return node;
        }

        /// <summary>
        /// Both limits are required and the name is optional; null limits throw
        /// ArgumentNullException.
        /// </summary>
        public ValueRange_t(string lowerValue, string upperValue, TextRef_t name = null)
        {
            if (lowerValue == null)
            {
                throw new ArgumentNullException("lowerValue");
            }

            if (upperValue == null)
            {
                throw new ArgumentNullException("upperValue");
            }

            _lowerValue = lowerValue;
            _upperValue = upperValue;
            _name = name;
        }

        /// <summary>
        /// Parses a ValueRange element.
        /// </summary>
        public ValueRange_t(XmlNode valueRangeNode)
        {
            if (valueRangeNode == null)
            {
                throw new MissingMemberException("ValueRange node is missing from the IODD xml file.");
            }

            XmlAttribute lower = XmlHelper.GetAttribute(valueRangeNode, AttributeLowerValue);
            XmlAttribute upper = XmlHelper.GetAttribute(valueRangeNode, AttributeUpperValue);

            // The lower limit is checked first, so when both attributes are missing the message
            // names lowerValue.
            if (lower == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeLowerValue, NodeName));
            }

            if (upper == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeUpperValue, NodeName));
            }

            _lowerValue = lower.Value;
            _upperValue = upper.Value;

            // A repeated Name element replaces the earlier one. TextRef_t resolves the text from
            // the external text collection while it is built, so that collection must be loaded
            // before parsing, or Value stays null.
            foreach (XmlNode node in valueRangeNode.ChildNodes)
            {
                if (node.LocalName.Equals(ElementName))
                {
                    _name = new TextRef_t(node);
                }
            }
        }
    }
}
