using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// What a menu entry showing a variable or one of its record items has beside the reference:
    /// display format, gradient, offset, unit, access restriction and button.
    /// </summary>
    [Serializable]
    public abstract class VariableRefBase_t : MenuItemBase_t
    {
        public AccessRightsRestriction_t AccessRightRestriction { get; set; }

        /// <summary>
        /// Gets or sets the button shown instead of the value, if any.
        /// </summary>
        public Button_t Button { get; set; }

        public DisplayFormat_t DisplayFormat { get; set; }

        public decimal Gradient { get; set; }

        public decimal Offset { get; set; }

        public UnitCode_t UnitCode { get; set; }

        internal static AccessRightsRestriction_t ParseRestriction(XmlNode node)
        {
            XmlAttribute restriction = XmlHelper.GetAttribute(node, AccessRightsRestriction_t.AttributeAccessRightRestriction);
            return restriction != null ? new AccessRightsRestriction_t(restriction) : null;
        }

        /// <summary>
        /// Reads the display attributes, the access restriction and the button of the element.
        /// </summary>
        protected void ParseRefAttributes(XmlNode node)
        {
            ProcessDataInfo_t display = new ProcessDataInfo_t(node);
            DisplayFormat = display.DisplayFormat;
            Gradient = display.Gradient;
            Offset = display.Offset;
            UnitCode = display.UnitCode;
            AccessRightRestriction = ParseRestriction(node);
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.LocalName.Equals(Button_t.NodeName))
                {
                    Button = new Button_t(child);
                    break;
                }
            }
        }

        protected void AppendRefAttributes(XmlDocument xDoc, XmlNode node, IODDVersion version, string namespaceUri)
        {
            ProcessDataInfo_t.AppendDisplayAttributes(xDoc, node, version, DisplayFormat, Gradient, Offset, UnitCode);

            XmlAttribute restrictionAttribute = AccessRightRestriction != null ? AccessRightRestriction.ToXmlAttribute(xDoc) : null;
            if (restrictionAttribute != null)
            {
                node.Attributes.Append(restrictionAttribute);
            }

            if (Button != null)
            {
                node.AppendChild(Button.ToXmlNode(xDoc, namespaceUri));
            }
        }

        protected VariableRefBase_t()
        {
            DisplayFormat = new DisplayFormat_t();
            Gradient = Constants.DefaultGradient;
            Offset = Constants.DefaultOffset;
        }
    }

    /// <summary>
    /// A menu entry showing a variable (VariableRef element) with its display format, gradient,
    /// offset, unit, access restriction and button.
    /// </summary>
    [Serializable]
    public sealed class VariableRef_t : VariableRefBase_t, IMenuItem
    {
        public const string NodeName = "VariableRef";
        public const string AttributeVariableId = "variableId";

        public string VariableId { get; set; }

        /// <summary>
        /// Gets or sets the referenced variable.
        /// </summary>
        public Variable_t Variable { get; set; }

        /// <summary>
        /// Creates the VariableRef element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeVariableId, VariableId));
            AppendRefAttributes(xDoc, node, version, namespaceUri);
            return node;
        }

        /// <summary>
        /// Creates a reference to the variable.
        /// </summary>
        public VariableRef_t(Variable_t variable)
        {
            if (variable == null)
            {
                throw new ArgumentNullException("variable");
            }

            Variable = variable;
            VariableId = variable.Id;
            Description = VariableId;
            TypeOf = NodeName;
        }

        /// <summary>
        /// Parses a VariableRef element and resolves the variable.
        /// </summary>
        public VariableRef_t(XmlNode variableRefNode, VariableCollection_t variableCollection)
        {
            XmlAttribute variableId = XmlHelper.GetAttribute(variableRefNode, AttributeVariableId);
            if (variableId == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeVariableId, NodeName));
            }

            VariableId = variableId.Value;
            Variable = variableCollection != null ? variableCollection.GetVariable(VariableId) : null;

            if (Variable == null && !ParserSettings.TolerateMissingMembers)
            {
                throw new MissingMemberException(string.Format("The variable '{0}' of a VariableRef is not defined.", VariableId));
            }

            ParseRefAttributes(variableRefNode);
            Description = VariableId;
            TypeOf = NodeName;
        }
    }

    /// <summary>
    /// A menu entry showing one record item of a variable (RecordItemRef element).
    /// </summary>
    [Serializable]
    public sealed class RecordItemRef_t : VariableRefBase_t, IMenuItem
    {
        public const string NodeName = "RecordItemRef";
        public const string AttributeSubindex = "subindex";

        public string VariableId { get; set; }

        public byte Subindex { get; set; }

        public Variable_t Variable { get; set; }

        /// <summary>
        /// Gets or sets the referenced record item; null while the record is only known at run time
        /// (process data with several layouts).
        /// </summary>
        public RecordItem_t RecordItem { get; set; }

        /// <summary>
        /// Creates the RecordItemRef element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, VariableRef_t.AttributeVariableId, VariableId));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeSubindex, Subindex.ToString()));
            AppendRefAttributes(xDoc, node, version, namespaceUri);
            return node;
        }

        /// <summary>
        /// Creates a reference to a record item of the variable.
        /// </summary>
        public RecordItemRef_t(Variable_t variable, RecordItem_t recordItem)
        {
            if (variable == null)
            {
                throw new ArgumentNullException("variable");
            }

            if (recordItem == null)
            {
                throw new ArgumentNullException("recordItem");
            }

            Variable = variable;
            VariableId = variable.Id;
            RecordItem = recordItem;
            Subindex = recordItem.Subindex;
            Description = string.Format("{0} [{1}]", VariableId, Subindex.ToString());
            TypeOf = NodeName;
        }

        /// <summary>
        /// Parses a RecordItemRef element and resolves the variable and its record item.
        /// </summary>
        public RecordItemRef_t(XmlNode recordItemRefNode, VariableCollection_t variableCollection)
        {
            XmlAttribute variableId = XmlHelper.GetAttribute(recordItemRefNode, VariableRef_t.AttributeVariableId);
            XmlAttribute subindex = XmlHelper.GetAttribute(recordItemRefNode, AttributeSubindex);
            if (variableId == null || subindex == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", variableId == null ? VariableRef_t.AttributeVariableId : AttributeSubindex, NodeName));
            }

            VariableId = variableId.Value;
            Subindex = Convert.ToByte(subindex.Value);
            Variable = variableCollection != null ? variableCollection.GetVariable(VariableId) : null;

            if (Variable == null && !ParserSettings.TolerateMissingMembers)
            {
                throw new MissingMemberException(string.Format("The variable '{0}' of a RecordItemRef is not defined.", VariableId));
            }

            Record_t record = Variable != null ? Variable.Datatype as Record_t : null;
            RecordItem = record != null ? record.GetRecordItem(Subindex) : null;

            ParseRefAttributes(recordItemRefNode);
            Description = string.Format("{0} [{1}]", VariableId, Subindex.ToString());
            TypeOf = NodeName;
        }
    }
}
