/*
 * A user interface button, parsed from and written to a Button element that has a required
 * buttonValue attribute and optional Description and ActionStartedMessage text references.
 * Equivalence looks at the button value alone.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public sealed class Button_t : IEquivalent<Button_t>
    {
        #region private fields

        private String _buttonValue;
        private TextRef_t _description;
        private TextRef_t _actionStartedMessage;

        #endregion

        #region public constants

        public const string NodeName = "Button";
        public const string AttributeButtonvalue = "buttonValue";
        public const string ElementDescription = "Description";
        public const string ElementActionStartedMessage = "ActionStartedMessage";

        #endregion

        #region public properties

        public String ButtonValue
        {
            get { return _buttonValue; }
            set { _buttonValue = value; }
        }

        public TextRef_t ActionStartedMessage
        {
            get { return _actionStartedMessage; }
            set { _actionStartedMessage = value; }
        }
        public TextRef_t Description
        {
            get { return _description; }
            set { _description = value; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// ButtonValue must be set, because it is written unconditionally; the two text references
        /// are added only when present.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode buttonNode = xDoc.CreateElement(NodeName, namespaceUri);

            buttonNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeButtonvalue, ButtonValue.ToString()));

            if (Description != null)
            {
                buttonNode.AppendChild(Description.ToXmlNode(xDoc, ElementDescription, namespaceUri));
            }

            if (ActionStartedMessage != null)
            {
                buttonNode.AppendChild(ActionStartedMessage.ToXmlNode(xDoc, ElementActionStartedMessage, namespaceUri));
            }
            return buttonNode;
        }

        /// <summary>
        /// Two buttons are equivalent when their values are equal. Texts are ignored, and a null
        /// value on either side makes them not equivalent.
        /// </summary>
        public Boolean EquivalentTo(Button_t other)
        {
            if (other == null)
                return false;

            return ButtonValue != null
                && other.ButtonValue != null
                && ButtonValue.Equals(other.ButtonValue);
        }
        #endregion

        #region c'tors

        /// <summary>
        /// Sets only the value; both text references start null and are left out by ToXmlNode.
        /// </summary>
        public Button_t(String buttonValue)
        {
            _buttonValue = buttonValue;
        }

        /// <summary>
        /// Throws on a null node or a missing buttonValue attribute. Children other than the two
        /// text elements are ignored, and when one of those repeats, the last one is kept.
        /// </summary>
        public Button_t(XmlNode buttonNode)
        {
            if (buttonNode == null)
            {
                throw new ArgumentNullException("buttonNode");
            }

            XmlAttribute valueAttr = XmlHelper.GetAttribute(buttonNode, AttributeButtonvalue);
            if (valueAttr == null)
            {
                throw new MissingFieldException(String.Format("The '{0}' attribute is missing from the {1} node.", AttributeButtonvalue, NodeName));
            }

            _buttonValue = valueAttr.Value;

            foreach (XmlNode child in buttonNode.ChildNodes)
            {
                if (child.LocalName.Equals(ElementDescription))
                {
                    _description = new TextRef_t(child);
                }
                else if (child.LocalName.Equals(ElementActionStartedMessage))
                {
                    _actionStartedMessage = new TextRef_t(child);
                }
            }
        }
        #endregion
    }
}
