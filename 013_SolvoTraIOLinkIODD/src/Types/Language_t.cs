/*
 * Holds the texts of one IODD language as a dictionary from text id to value, read from and
 * written back to a PrimaryLanguage or Language element. The parsing constructor gets the language
 * from the lang attribute through TryParseLanguage, which keeps only the part before the first '-'
 * or '_' and matches it, ignoring case, against the Languages enum. Each Text child becomes a
 * dictionary entry. ToXmlNode writes the language as a lowercase, xml-prefixed lang attribute,
 * followed by one Text element per entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The texts of one language (PrimaryLanguage or Language element with xml:lang).
    /// </summary>
    [Serializable]
    public sealed class Language_t
    {
        private Languages _language;
        private Dictionary<string, string> _textCollection;

        public const string AttributeLang = "lang";
        public const string ElementText = "Text";
        public const string AttributeId = "id";
        public const string AttributeValue = "value";

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        public Languages Language
        {
            get { return _language; }
            set { _language = value; }
        }

        /// <summary>
        /// Gets the texts by their id.
        /// </summary>
        public Dictionary<string, string> TextCollection
        {
            get { return _textCollection; }
        }

        /// <summary>
        /// Converts an xml:lang value (e.g. "en" or "de-DE") to the language.
        /// </summary>
        public static bool TryParseLanguage(string lang, out Languages language)
        {
            // The out value is set to EN before any check, so every failed parse leaves EN behind.
            language = Languages.EN;
            if (string.IsNullOrEmpty(lang))
            {
                return false;
            }

            // Only the first subtag counts: "de-DE" and "de_AT" both give "de". Enum.TryParse also
            // accepts numeric strings and returns values outside the enum for them, so IsDefined
            // rejects any number that matches no member.
            string code = lang.Split('-', '_')[0];
            return Enum.TryParse(code, true, out language) && Enum.IsDefined(typeof(Languages), language);
        }

        /// <summary>
        /// Creates the element of this language.
        /// </summary>
        /// <param name="nodeName">PrimaryLanguage or Language.</param>
        public XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(nodeName, namespaceUri);
            // The enum name is lowercased, so Languages.EN is written as "en"; a region part such
            // as "-DE" that was read in is not kept.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeLang, Language.ToString().ToLowerInvariant(), "xml", IODD_Constants.XmlNamespaceUri));

            // Texts are written in the dictionary's enumeration order, which is not guaranteed to
            // match the order of the parsed IODD.
            foreach (KeyValuePair<string, string> text in TextCollection)
            {
                XmlNode textNode = xDoc.CreateElement(ElementText, namespaceUri);
                textNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, text.Key));
                textNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeValue, text.Value ?? string.Empty));
                node.AppendChild(textNode);
            }

            return node;
        }

        /// <summary>
        /// A new language is EN and has no texts.
        /// </summary>
        public Language_t()
        {
            _language = Languages.EN;
            _textCollection = new Dictionary<string, string>();
        }

        /// <summary>
        /// Parses a PrimaryLanguage or Language element.
        /// </summary>
        public Language_t(XmlNode languageNode)
            : this()
        {
            if (languageNode == null)
            {
                throw new MissingMemberException("Language node is missing from the xml file.");
            }

            XmlAttribute langAttribute = XmlHelper.GetAttribute(languageNode, AttributeLang);
            // The field itself is the out argument, so when parsing fails but
            // TolerateParsingExceptions is set, the texts are read under EN.
            if (!TryParseLanguage(langAttribute != null ? langAttribute.Value : null, out _language))
            {
                if (!ParserSettings.TolerateParsingExceptions)
                {
                    throw new FormatException(string.Format("The language '{0}' of the {1} node is not supported.", langAttribute != null ? langAttribute.Value : string.Empty, languageNode.LocalName));
                }
            }

            foreach (XmlNode node in languageNode.ChildNodes)
            {
                // Children that are not Text, including comments and whitespace nodes, are
                // skipped.
                if (!node.LocalName.Equals(ElementText))
                {
                    continue;
                }

                XmlAttribute id = XmlHelper.GetAttribute(node, AttributeId);
                XmlAttribute value = XmlHelper.GetAttribute(node, AttributeValue);
                // A Text without an id is dropped. A missing value becomes an empty string, and a
                // repeated id keeps the last value.
                if (id != null)
                {
                    _textCollection[id.Value] = value != null ? value.Value : string.Empty;
                }
            }
        }
    }
}
