using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// A reference to a text of the external text collection (the textId attribute of an IODD element).
    /// </summary>
    [Serializable]
    public sealed class TextRef_t
    {
        private string _textId;
        private string _value;

        public const string AttributeTextId = "textId";

        /// <summary>
        /// Gets or sets the id of the referenced text.
        /// </summary>
        public string TextId
        {
            get { return _textId; }
            set { _textId = value; }
        }

        /// <summary>
        /// Gets or sets the text, resolved in the current language when the reference was parsed.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Creates a copy of this text reference.
        /// </summary>
        public TextRef_t Clone()
        {
            return new TextRef_t(TextId, Value);
        }

        /// <summary>
        /// Creates the xml element of this text reference.
        /// </summary>
        /// <param name="xDoc">The document that owns the node.</param>
        /// <param name="nodeName">The name of the element, e.g. Name or Description.</param>
        /// <param name="namespaceUri">The IODD namespace.</param>
        public XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(nodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeTextId, TextId ?? string.Empty));
            return node;
        }

        public override string ToString()
        {
            return Value ?? string.Empty;
        }

        /// <summary>
        /// Creates an empty text reference with a new unique text id.
        /// </summary>
        public TextRef_t()
        {
            _textId = Utility.CreateUniqueId("T_");
            _value = string.Empty;
        }

        /// <summary>
        /// Creates a new text with a new unique text id.
        /// </summary>
        /// <param name="value">The text.</param>
        public TextRef_t(string value)
        {
            _textId = Utility.CreateUniqueId("T_");
            _value = value;
        }

        /// <summary>
        /// Creates a text reference with the given id and text.
        /// </summary>
        /// <param name="id">The text id.</param>
        /// <param name="value">The text.</param>
        public TextRef_t(string id, string value)
        {
            _textId = id;
            _value = value;
        }

        /// <summary>
        /// Creates a text reference from its xml element and resolves the text in the
        /// current language of <see cref="IOLinkDeviceDescriptionBase_t.ExternalTextCollection"/>.
        /// </summary>
        /// <param name="textRefNode">An element with a textId attribute.</param>
        public TextRef_t(XmlNode textRefNode)
        {
            if (textRefNode == null)
            {
                throw new ArgumentNullException("textRefNode");
            }

            XmlAttribute textIdAttribute = XmlHelper.GetAttribute(textRefNode, AttributeTextId);
            if (textIdAttribute == null)
            {
                if (!ParserSettings.TolerateMissingAttributes)
                {
                    throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeTextId, textRefNode.LocalName));
                }

                _textId = Utility.CreateUniqueId("T_");
                _value = string.Empty;
                return;
            }

            _textId = textIdAttribute.Value;

            ExternalTextCollection_t texts = IOLinkDeviceDescriptionBase_t.ExternalTextCollection;
            _value = texts != null ? texts.GetText(_textId) : null;
        }
    }
}
