/*
 * Turns an IODD Variable element into a device parameter and writes it back as XML. The parsing
 * constructor reads the attributes, then the child elements, resolving a DatatypeRef through the
 * datatype collection; only after all children are read does it hand each RecordItemInfo to the
 * record item with the same subindex. The resulting datatype object holds the variable's value:
 * GetRawData reads it and SetDefaultValue fills it. ToXmlNode reverses the parse, writing the
 * DatatypeRef in place of the resolved datatype and writing the three flag attributes only for
 * IODD 1.1.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// A device parameter (Variable element): index, access rights, datatype and default value.
    /// </summary>
    [Serializable]
    public class Variable_t
    {
        #region Fields

        /// <summary>
        /// Key for VariableCollection_t.GetVariable(string), which compares ids ordinally, so the
        /// case of the id matters.
        /// </summary>
        private string _id;
        /// <summary>
        /// Stays 0 when the index attribute is missing and that is tolerated.
        /// </summary>
        private ushort _index;
        private TextRef_t _name;
        private TextRef_t _description;
        private Datatype_t _datatype;
        /// <summary>
        /// Kept beside the resolved _datatype so that serializing writes the reference again
        /// instead of inlining the referenced definition.
        /// </summary>
        private DatatypeRef_t _datatypeRef;
        private AccessRights_t _accessRights;
        /// <summary>
        /// Null when the attribute is absent; SetDefaultValue and ToXmlNode treat null and empty
        /// alike and skip them.
        /// </summary>
        private string _defaultValue;
        private bool _excludedFromDataStorage;
        private bool _dynamic;
        private bool _modifiesOtherVariables;
        /// <summary>
        /// Never null after construction; for a record datatype the parsing constructor passes each
        /// entry to the matching record item.
        /// </summary>
        private List<RecordItemInfo_t> _recordItemInfos;

        #endregion

        #region Constants

        public const string NodeName = "Variable";
        public const string AttributeId = "id";
        public const string AttributeIndex = "index";
        public const string AttributeDefaultValue = "defaultValue";
        public const string AttributeDynamic = "dynamic";
        public const string AttributeExcludedFromDataStorage = "excludedFromDataStorage";
        public const string AttributeModifiesOtherVariables = "modifiesOtherVariables";
        public const string ElementDatatype = "Datatype";
        public const string ElementDatatypeRef = "DatatypeRef";
        public const string ElementRecordItemInfo = "RecordItemInfo";
        public const string ElementName = "Name";
        public const string ElementDescription = "Description";

        #endregion

        #region Properties

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the ISDU index of the variable.
        /// </summary>
        public ushort Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public TextRef_t Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public TextRef_t Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets or sets the datatype; for a DatatypeRef it is a copy of the referenced datatype.
        /// </summary>
        public Datatype_t Datatype
        {
            get { return _datatype; }
            set { _datatype = value; }
        }

        public DatatypeRef_t DatatypeRef
        {
            get { return _datatypeRef; }
            set { _datatypeRef = value; }
        }

        public AccessRights_t AccessRights
        {
            get { return _accessRights; }
            set { _accessRights = value; }
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        public bool ExcludedFromDataStorage
        {
            get { return _excludedFromDataStorage; }
            set { _excludedFromDataStorage = value; }
        }

        public bool Dynamic
        {
            get { return _dynamic; }
            set { _dynamic = value; }
        }

        public bool ModifiesOtherVariables
        {
            get { return _modifiesOtherVariables; }
            set { _modifiesOtherVariables = value; }
        }

        /// <summary>
        /// Gets or sets the variable specific information about the items of a record datatype.
        /// </summary>
        public List<RecordItemInfo_t> RecordItemInfos
        {
            get { return _recordItemInfos; }
            set { _recordItemInfos = value; }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Gets the raw value of the variable as sent to the device.
        /// </summary>
        public byte[] GetRawData()
        {
            // An absent datatype yields a zero-length array rather than null, so callers can use
            // the result without a null check.
            return Datatype != null ? Datatype.GetRawValue() : new byte[0];
        }

        /// <summary>
        /// Sets the variable to its default value: the <see cref="DefaultValue"/> of a simple datatype or an
        /// array, the defaults of the <see cref="RecordItemInfos"/> of a record.
        /// </summary>
        /// <param name="errorMessage">Why a default value was refused; empty otherwise.</param>
        public void SetDefaultValue(out string errorMessage)
        {
            // Assigned first so the out parameter is always set; only a refused simple value or a
            // failing record item replaces it.
            errorMessage = string.Empty;

            SimpleDatatype_t simpleDatatype = Datatype as SimpleDatatype_t;
            if (simpleDatatype != null)
            {
                if (!string.IsNullOrEmpty(DefaultValue))
                {
                    // A refusal reason is written straight into errorMessage, which
                    // VariableCollection_t.SetDefaultValues prefixes with the variable id.
                    simpleDatatype.TrySetValue(DefaultValue, out errorMessage);
                    simpleDatatype.ValueState = ValueState.Default;
                }
            }
            else if (Datatype is Array_t)
            {
                // Without a DefaultValue the array keeps its current contents.
                if (!string.IsNullOrEmpty(DefaultValue))
                {
                    ((Array_t)Datatype).SetDefaultValue(DefaultValue);
                }
            }
            else if (Datatype is Record_t)
            {
                // Each item sets its own default; if several items fail, only the message of the
                // last failing item is kept.
                foreach (RecordItem_t recordItem in ((Record_t)Datatype).RecordItems)
                {
                    string itemError;
                    recordItem.SetDefaultValue(out itemError);
                    if (!string.IsNullOrEmpty(itemError))
                    {
                        errorMessage = itemError;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a deep copy of the variable.
        /// </summary>
        public Variable_t Clone()
        {
            return Utility.Clone<Variable_t>(this);
        }

        /// <summary>
        /// Creates the Variable element.
        /// </summary>
        public virtual XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion ioddVersion, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeIndex, Index.ToString()));
            // A null AccessRights is replaced by a fresh AccessRights_t, so the element always
            // gets this attribute.
            node.Attributes.Append((AccessRights ?? new AccessRights_t()).ToXmlAttribute(xDoc));

            if (!string.IsNullOrEmpty(DefaultValue))
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDefaultValue, DefaultValue));
            }

            // The dynamic, modifiesOtherVariables and excludedFromDataStorage flags are emitted
            // only for V11 and only when true; for other versions they are dropped from the output
            // even if set, and false is expressed by leaving the attribute out.
            if (ioddVersion == IODDVersion.V11)
            {
                if (Dynamic)
                {
                    node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDynamic, "true"));
                }

                if (ModifiesOtherVariables)
                {
                    node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeModifiesOtherVariables, "true"));
                }

                if (ExcludedFromDataStorage)
                {
                    node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeExcludedFromDataStorage, "true"));
                }
            }

            // The reference takes precedence because Datatype of a referenced variable holds the
            // resolved datatype; writing both would duplicate the definition.
            if (DatatypeRef != null)
            {
                node.AppendChild(DatatypeRef.ToXmlNode(xDoc, namespaceUri));
            }
            else if (Datatype != null)
            {
                node.AppendChild(Datatype.ToXmlNode(xDoc, ElementDatatype, ioddVersion, namespaceUri));
            }

            // Children are written as datatype, record item infos, Name, Description, independent
            // of their order in the parsed element.
            if (RecordItemInfos != null)
            {
                foreach (RecordItemInfo_t recordItemInfo in RecordItemInfos)
                {
                    node.AppendChild(recordItemInfo.ToXmlNode(xDoc, namespaceUri));
                }
            }

            if (Name != null)
            {
                node.AppendChild(Name.ToXmlNode(xDoc, ElementName, namespaceUri));
            }

            if (Description != null)
            {
                node.AppendChild(Description.ToXmlNode(xDoc, ElementDescription, namespaceUri));
            }

            return node;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The parsing constructor chains here, which guarantees _recordItemInfos exists before
        /// RecordItemInfo children are added.
        /// </summary>
        public Variable_t()
        {
            _accessRights = new AccessRights_t();
            _recordItemInfos = new List<RecordItemInfo_t>();
        }

        /// <summary>
        /// Parses a Variable element; a DatatypeRef is resolved in the datatype collection.
        /// </summary>
        public Variable_t(XmlNode variableNode, DatatypeCollection_t datatypeCollection)
            : this()
        {
            if (variableNode == null)
            {
                throw new MissingMemberException("Variable node is missing from the IODD xml file.");
            }

            XmlAttribute id = XmlHelper.GetAttribute(variableNode, AttributeId);
            if (id == null)
            {
                if (!ParserSettings.TolerateMissingAttributes)
                {
                    throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeId, NodeName));
                }
                // A tolerated missing id gets a generated id with the "V_" prefix, so the variable
                // can still be found by id in the collection.
                _id = Utility.CreateUniqueId("V_");
            }
            else
            {
                _id = id.Value;
            }

            XmlAttribute index = XmlHelper.GetAttribute(variableNode, AttributeIndex);
            if (index == null)
            {
                if (!ParserSettings.TolerateMissingAttributes)
                {
                    throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the variable {1}.", AttributeIndex, _id));
                }
            }
            else
            {
                // For example "40" gives index 40; a value above 65535 such as "70000" makes
                // Convert.ToUInt16 throw OverflowException, and non-numeric text throws
                // FormatException.
                _index = Convert.ToUInt16(index.Value);
            }

            // The attribute is handed over even when it is null.
            _accessRights = new AccessRights_t(XmlHelper.GetAttribute(variableNode, AccessRights_t.AttributeAccessRights));

            XmlAttribute defaultValue = XmlHelper.GetAttribute(variableNode, AttributeDefaultValue);
            if (defaultValue != null)
            {
                _defaultValue = defaultValue.Value;
            }

            _dynamic = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(variableNode, AttributeDynamic));
            _excludedFromDataStorage = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(variableNode, AttributeExcludedFromDataStorage));
            _modifiesOtherVariables = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(variableNode, AttributeModifiesOtherVariables));

            // Children are matched by local name, so a namespace prefix does not matter; unknown
            // elements are ignored, and if several Datatype or Name elements occur, the last one
            // wins.
            foreach (XmlNode node in variableNode.ChildNodes)
            {
                if (node.LocalName.Equals(ElementDatatype))
                {
                    _datatype = XmlHelper.ParseDatatype(node, datatypeCollection);
                }
                else if (node.LocalName.Equals(ElementDatatypeRef))
                {
                    _datatypeRef = new DatatypeRef_t(node);
                    // The resolved datatype is stored in _datatype so that value operations behave
                    // as for an inline Datatype.
                    _datatype = DatatypeCollection_t.GetReferencedDatatype(datatypeCollection, _datatypeRef);
                }
                else if (node.LocalName.Equals(ElementRecordItemInfo))
                {
                    _recordItemInfos.Add(new RecordItemInfo_t(node));
                }
                else if (node.LocalName.Equals(ElementName))
                {
                    _name = new TextRef_t(node);
                }
                else if (node.LocalName.Equals(ElementDescription))
                {
                    _description = new TextRef_t(node);
                }
            }

            // Checked only after all children are read, so Name may appear anywhere among them.
            if (_name == null && !ParserSettings.TolerateMissingMembers)
            {
                throw new MissingMemberException(string.Format("The 'Name' element from the Variable (id: {0}) is missing.", _id));
            }

            // Done after the loop so RecordItemInfo elements take effect whether they stand before
            // or after the Datatype; for a non-record datatype the infos are kept but applied to
            // nothing.
            Record_t record = _datatype as Record_t;
            if (record != null)
            {
                foreach (RecordItemInfo_t recordItemInfo in _recordItemInfos)
                {
                    // An info whose subindex has no record item is silently skipped, so no error
                    // is reported for it.
                    RecordItem_t recordItem = record.GetRecordItem(recordItemInfo.Subindex);
                    if (recordItem != null)
                    {
                        recordItem.SetRecordItemInfo(recordItemInfo);
                    }
                }
            }
        }

        #endregion
    }
}
