using System;
using System.Globalization;
using System.Xml;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// A single value of a simple datatype with an optional name (SingleValue element).
    /// </summary>
    [Serializable]
    public sealed class SingleValue_t : IEquivalent<SingleValue_t>
    {
        private string _value;
        private TextRef_t _name;

        public const string NodeName = "SingleValue";
        public const string AttributeValue = "value";
        public const string ElementName = "Name";

        /// <summary>
        /// Gets or sets the value as written in the IODD.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets or sets the name of the value.
        /// </summary>
        public TextRef_t Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Checks whether the single value has a name with a text.
        /// </summary>
        public bool NameIsDefined()
        {
            return Name != null && Name.Value != null;
        }

        /// <summary>
        /// Converts the value to the byte value of a <see cref="Boolean_t"/>:
        /// <see cref="Boolean_t.TrueValue"/> for "true" or "1", otherwise <see cref="Boolean_t.FalseValue"/>.
        /// </summary>
        public int ToBoolean()
        {
            if (Value != null && (Value.Trim().Equals(Boolean_t.TrueStringValue, StringComparison.OrdinalIgnoreCase) || Value.Trim() == "1"))
            {
                return Boolean_t.TrueValue;
            }

            return Boolean_t.FalseValue;
        }

        public float ToFloat()
        {
            return Convert.ToSingle(Normalize(Value), CultureInfo.InvariantCulture);
        }

        public double ToDouble()
        {
            return Convert.ToDouble(Normalize(Value), CultureInfo.InvariantCulture);
        }

        public long ToInt64()
        {
            return Convert.ToInt64(Normalize(Value), CultureInfo.InvariantCulture);
        }

        public ulong ToUInt64()
        {
            return Convert.ToUInt64(Normalize(Value), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Two single values are equivalent if they have the same value and the same name text.
        /// </summary>
        public bool EquivalentTo(SingleValue_t other)
        {
            if (other == null)
            {
                return false;
            }

            if (!string.Equals(Value, other.Value, StringComparison.Ordinal))
            {
                return false;
            }

            if (Name == null || other.Name == null)
            {
                return Name == null && other.Name == null;
            }

            return string.Equals(Name.Value, other.Name.Value, StringComparison.Ordinal);
        }

        /// <summary>
        /// Creates the SingleValue element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeValue, Value ?? string.Empty));

            if (Name != null)
            {
                node.AppendChild(Name.ToXmlNode(xDoc, ElementName, namespaceUri));
            }

            return node;
        }

        internal static string Normalize(string value)
        {
            return value == null ? null : value.Trim().Replace(",", ".");
        }

        public SingleValue_t()
        {
            _value = string.Empty;
        }

        public SingleValue_t(string value, TextRef_t name)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            _value = value;
            _name = name;
        }

        /// <summary>
        /// Parses a SingleValue element.
        /// </summary>
        public SingleValue_t(XmlNode singleValueNode)
        {
            if (singleValueNode == null)
            {
                throw new MissingMemberException("SingleValue node is missing from the IODD xml file.");
            }

            XmlAttribute valueAttribute = XmlHelper.GetAttribute(singleValueNode, AttributeValue);
            if (valueAttribute == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeValue, NodeName));
            }

            _value = valueAttribute.Value;

            foreach (XmlNode node in singleValueNode.ChildNodes)
            {
                if (node.LocalName.Equals(ElementName))
                {
                    _name = new TextRef_t(node);
                }
            }
        }
    }
}
