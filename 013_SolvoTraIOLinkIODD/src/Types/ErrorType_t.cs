/*
 * Describes one error type by code, additional code, name and description, and parses it from or
 * writes it to an ErrorType element. A missing code always becomes 0x81. An unparsable code, and a
 * missing or unparsable additional code, fall back to 0x81 or 0 only when the ParserSettings flags
 * allow it and otherwise throw. The explicit conversion to StdErrorTypeRef_t is what
 * ErrorCollection_t uses to write standard errors.
 */
using System;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public sealed class ErrorType_t
    {
        private Byte _code;
	    private Byte _additionalCode;
	    private TextRef_t _name;
	    private TextRef_t _description;

        public const String AttributeAdditionalCode = "additionalCode";
        public const String AttributeCode = "code";
        public const String ElementName = "Name";
        public const String ElementDescription = "Description";

        public const Byte VendorSpecificErrorCode = 0x81;
        public const Byte StandardErrorCode = 0x80;

        /// <summary>
        /// The code of the error type.
        /// </summary>
        public Byte Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// The additional code of the error type.
        /// </summary>
        public Byte AdditionalCode
        {
            get { return _additionalCode; }
            set { _additionalCode = value; }
        }

        /// <summary>
        /// The name of the error type.
        /// </summary>
        public TextRef_t Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The description of the error type.
        /// </summary>
        public TextRef_t Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Serializes the element to an xml node.
        /// </summary>
        /// <returns>The Xmlattribute containing the serialized data</returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, String namespaceUri="http://www.io-link.com/IODD/2010/10")
        {
            XmlNode node = xDoc.CreateElement("ErrorType", namespaceUri);
            // Codes are written as decimal text by Byte.ToString, so 0x80 becomes "128".
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeCode, Code.ToString()));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeAdditionalCode, AdditionalCode.ToString()));
            // Name is written unconditionally and must not be null; only Description is optional.
            node.AppendChild(Name.ToXmlNode(xDoc, ElementName, namespaceUri));
            if (Description != null) {
                node.AppendChild(Description.ToXmlNode(xDoc, ElementDescription, namespaceUri));
            }

            return node;
        }

        /// <summary>
        /// Simple clone method
        /// </summary>
        /// <returns></returns>
        public ErrorType_t Clone()
        {
            // Builds a new instance through the four-argument constructor, which calls Clone on
            // the name and the description.
            return new ErrorType_t(_code, _additionalCode, this._name, this._description);
        }

        /// <summary>
        /// Constructor from XmlNode
        /// </summary>
        /// <param name="errorNode"></param>
        public ErrorType_t(XmlNode errorNode)
            : this()
        {
            // The chained default constructor runs first, so a node without a Name child keeps an
            // empty TextRef_t name.
            var codeAttribute = XmlHelper.GetAttribute(errorNode, AttributeCode);
            var additionalCodeAttribute = XmlHelper.GetAttribute(errorNode, AttributeAdditionalCode);
            
             #region Code
            if (codeAttribute == null) {
                // A missing code is not treated as an error: it means vendor-specific 0x81
                // regardless of the tolerance settings.
                _code = VendorSpecificErrorCode;
            } else {
                try {
                    // Byte.Parse expects decimal text from 0 to 255: "300" overflows and "0x80"
                    // fails the format, and either becomes 0x81 or is rethrown.
                    _code = Byte.Parse(codeAttribute.Value);
                } catch {
                    if (ParserSettings.TolerateParsingExceptions) {
                        _code = VendorSpecificErrorCode;
                    } else {
                        throw;
                    }
                }                
            #endregion
            }

            #region AdditionalCode
            if (additionalCodeAttribute == null) {
                if (ParserSettings.TolerateMissingAttributes) {
                    _additionalCode = 0;
                } else {
                    throw new System.MissingFieldException(String.Format("The '{0}' attribute is missing from the {1} node.", AttributeAdditionalCode, errorNode.LocalName));
                }
            } else if (additionalCodeAttribute != null) {
                try {
                    // The same rule holds here: "256" throws OverflowException and becomes 0 only
                    // when parsing exceptions are tolerated.
                    _additionalCode = Byte.Parse(additionalCodeAttribute.Value);
                } catch {
                    if (ParserSettings.TolerateParsingExceptions) {
                        _additionalCode = 0;
                    } else {
                        throw;
                    }
                }
            } else {
                _additionalCode = 0;
            }
            #endregion

            // A later Name or Description child overwrites an earlier one.
            foreach (XmlNode xn in errorNode.ChildNodes) {
                if (xn.LocalName.Equals(ElementName)) {
                    this._name = new TextRef_t(xn);
                } else if (xn.LocalName.Equals(ElementDescription)) {
                    this._description = new TextRef_t(xn);
                }
            }
        }

        public ErrorType_t(Byte code, Byte additionalCode, TextRef_t name, TextRef_t description)
        {
            _code = code;
            _additionalCode = additionalCode;
            // name must be non-null here, while a null description leaves _description null.
            _name = name.Clone();
            if (description != null) {
                _description = description.Clone();
            }
        }

        /// <summary>
        /// Simple constructor
        /// </summary>
        public ErrorType_t()
        {
            _code = VendorSpecificErrorCode;
            _additionalCode = 00;
            _name = new TextRef_t();
        }

		public static explicit operator StdErrorTypeRef_t(ErrorType_t errorType)
		{
			// Only AdditionalCode carries over into the reference; Code, Name and Description are
			// not part of it.
			return new StdErrorTypeRef_t((UInt16)errorType.AdditionalCode);
		}
    }
}
