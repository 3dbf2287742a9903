/*
 * Models one item of a record datatype and exposes its value through a wrapped SimpleDatatype_t,
 * which is either parsed inline or resolved from a DatatypeRef through a datatype collection.
 * Every value method delegates to that simple datatype and returns a fallback result when it is
 * absent, so an item whose reference was not resolved can still be queried. The parser reads
 * subindex, bit offset and access restriction from attributes first and then walks the child
 * elements. ToXmlNode writes the DatatypeRef in preference to the inline datatype. EquivalentTo
 * compares placement, restriction, name text and datatype, but not the description or
 * RecordItemInfo.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// One item of a RecordT datatype: a simple datatype at a bit offset, addressed by its subindex.
    /// </summary>
    [Serializable]
    public sealed class RecordItem_t : IEquivalent<RecordItem_t>
    {
        #region Fields

        /// <summary>
        /// _datatypeRef and _simpleDatatype can both be set. When a reference is resolved,
        /// _simpleDatatype holds a clone of the referenced type, while _datatypeRef keeps the id
        /// that ToXmlNode writes back.
        /// </summary>
        private byte _subindex;
        private ushort _bitOffset;
        private SimpleDatatype_t _simpleDatatype;
        private DatatypeRef_t _datatypeRef;
        private TextRef_t _name;
        private TextRef_t _description;
        private AccessRightsRestriction_t _accessRightRestriction;
        /// <summary>
        /// The RecordItem element parser never fills this field. It is assigned afterwards through
        /// SetRecordItemInfo or the property, and SetDefaultValue reads it.
        /// </summary>
        private RecordItemInfo_t _recordItemInfo;

        #endregion

        #region Constants

        public const string NodeName = "RecordItem";
        public const string AttributeSubindex = "subindex";
        public const string AttributeBitOffset = "bitOffset";
        public const string ElementSimpleDatatype = "SimpleDatatype";
        public const string ElementDatatypeRef = "DatatypeRef";
        public const string ElementName = "Name";
        public const string ElementDescription = "Description";

        #endregion

        #region Properties

        public byte Subindex
        {
            get { return _subindex; }
            set { _subindex = value; }
        }

        /// <summary>
        /// Gets or sets the offset of the item in bits, counted from the least significant bit of the record.
        /// </summary>
        public ushort BitOffset
        {
            get { return _bitOffset; }
            set { _bitOffset = value; }
        }

        public SimpleDatatype_t SimpleDatatype
        {
            get { return _simpleDatatype; }
            set { _simpleDatatype = value; }
        }

        public DatatypeRef_t DatatypeRef
        {
            get { return _datatypeRef; }
            set { _datatypeRef = value; }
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
        /// Gets or sets the restriction of the access rights of the variable for this item.
        /// </summary>
        public AccessRightsRestriction_t AccessRightRestriction
        {
            get { return _accessRightRestriction; }
            set { _accessRightRestriction = value; }
        }

        /// <summary>
        /// Gets or sets the variable specific information (default value, data storage) of this item.
        /// </summary>
        public RecordItemInfo_t RecordItemInfo
        {
            get { return _recordItemInfo; }
            set { _recordItemInfo = value; }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Two record items are equivalent if they lie at the same place, have equivalent datatypes,
        /// the same access restriction and the same name.
        /// </summary>
        public bool EquivalentTo(RecordItem_t other)
        {
            if (other == null)
            {
                return false;
            }

            if (Subindex != other.Subindex || BitOffset != other.BitOffset)
            {
                return false;
            }

            // The first test fails when only one side has a restriction. The second compares
            // restrictions only when both exist, so two null restrictions pass.
            if ((AccessRightRestriction == null) != (other.AccessRightRestriction == null) ||
                (AccessRightRestriction != null && !AccessRightRestriction.EquivalentTo(other.AccessRightRestriction)))
            {
                return false;
            }

            // Names are compared by their resolved text, not by text id, and a missing Name counts
            // as null text. Items with different text ids but the same text are therefore
            // equivalent.
            if (!string.Equals(Name != null ? Name.Value : null, other.Name != null ? other.Name.Value : null, StringComparison.Ordinal))
            {
                return false;
            }

            // When either side uses a reference, the result depends only on matching datatype ids;
            // the resolved SimpleDatatype clones are not compared. For example, an item
            // referencing id "D_A" versus one with only an inline datatype gives false.
            if (DatatypeRef != null || other.DatatypeRef != null)
            {
                return DatatypeRef != null && other.DatatypeRef != null && string.Equals(DatatypeRef.DatatypeId, other.DatatypeRef.DatatypeId, StringComparison.Ordinal);
            }

            // Reached only when neither item uses a reference, so SimpleDatatype_t.AreEquivalent
            // decides, including the case where either datatype is null.
            return SimpleDatatype_t.AreEquivalent(SimpleDatatype, other.SimpleDatatype);
        }

        public int GetBitLength()
        {
            // An item without a simple datatype reports a length of 0 bits.
            return SimpleDatatype != null ? SimpleDatatype.GetBitLength() : 0;
        }

        /// <summary>
        /// This method returns null when there is no simple datatype, whereas GetRawData and
        /// GetRandomData return an empty array, so callers must handle both forms.
        /// </summary>
        public byte[] GetActualRawValue()
        {
            return SimpleDatatype != null ? SimpleDatatype.GetActualRawValue() : null;
        }

        public byte[] GetRawData()
        {
            return SimpleDatatype != null ? SimpleDatatype.GetRawValue() : new byte[0];
        }

        public byte[] GetRandomData()
        {
            return SimpleDatatype != null ? SimpleDatatype.GetRandomValue() : new byte[0];
        }

        public string GetValue()
        {
            return SimpleDatatype != null ? SimpleDatatype.GetValue() : SimpleDatatype_t.UnkownValue;
        }

        /// <summary>
        /// errorMessage stays empty when there is no simple datatype, so that case looks the same
        /// as a successful set.
        /// </summary>
        public void SetValue(string svalue, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (SimpleDatatype != null)
            {
                SimpleDatatype.TrySetValue(svalue, out errorMessage);
            }
        }

        public void SetRawData(byte[] data, ReceivedValueType receivedValueType = ReceivedValueType.DeviceValue)
        {
            if (SimpleDatatype != null)
            {
                SimpleDatatype.SetRawValue(data, receivedValueType);
            }
        }

        public void SetRecordItemInfo(RecordItemInfo_t recordItemInfo)
        {
            RecordItemInfo = recordItemInfo;
        }

        /// <summary>
        /// Sets the item to the default value of its <see cref="RecordItemInfo"/>, if there is one.
        /// </summary>
        public void SetDefaultValue(out string errorMessage)
        {
            errorMessage = string.Empty;

            // Nothing happens unless a simple datatype exists and RecordItemInfo carries a
            // non-empty default value.
            if (SimpleDatatype != null && RecordItemInfo != null && !string.IsNullOrEmpty(RecordItemInfo.DefaultValue))
            {
                SimpleDatatype.TrySetValue(RecordItemInfo.DefaultValue, out errorMessage);
                // ValueState is set to Default after the attempt whatever its outcome, so callers
                // should check errorMessage to know how the attempt went.
                SimpleDatatype.ValueState = ValueState.Default;
            }
        }

        /// <summary>
        /// Creates the RecordItem element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            // Subindex and bitOffset are always written, even when they were missing at parse time
            // and stayed 0.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeSubindex, Subindex.ToString()));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeBitOffset, BitOffset.ToString()));

            // Only a restriction whose IsRestricted is true is written, so an unrestricted
            // restriction object produces no attribute.
            if (AccessRightRestriction != null && AccessRightRestriction.IsRestricted)
            {
                node.Attributes.Append(AccessRightRestriction.ToXmlAttribute(xDoc));
            }

            // A referenced item writes only its DatatypeRef and never the resolved clone, so the
            // reference survives a round trip.
            if (DatatypeRef != null)
            {
                node.AppendChild(DatatypeRef.ToXmlNode(xDoc, namespaceUri));
            }
            else if (SimpleDatatype != null)
            {
                node.AppendChild(SimpleDatatype.ToXmlNode(xDoc, ElementSimpleDatatype, version, namespaceUri));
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

        public RecordItem_t()
        {
        }

        /// <summary>
        /// Parses a RecordItem element; a DatatypeRef stays unresolved.
        /// </summary>
        public RecordItem_t(XmlNode recordItemNode)
            : this(recordItemNode, null)
        {
        }

        /// <summary>
        /// Parses a RecordItem element and resolves its DatatypeRef in the datatype collection.
        /// </summary>
        public RecordItem_t(XmlNode recordItemNode, DatatypeCollection_t datatypeCollection)
        {
            if (recordItemNode == null)
            {
                throw new MissingMemberException("RecordItem node is missing from the IODD xml file.");
            }

            XmlAttribute subindex = XmlHelper.GetAttribute(recordItemNode, AttributeSubindex);
            XmlAttribute bitOffset = XmlHelper.GetAttribute(recordItemNode, AttributeBitOffset);

            // When TolerateMissingAttributes is set, a missing subindex or bitOffset stays 0
            // instead of throwing. When both are missing, the message names subindex.
            if (subindex == null || bitOffset == null)
            {
                if (!ParserSettings.TolerateMissingAttributes)
                {
                    throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", subindex == null ? AttributeSubindex : AttributeBitOffset, NodeName));
                }
            }

            if (subindex != null)
            {
                // Convert.ToByte and Convert.ToUInt16 throw on non-numeric or out-of-range text,
                // for example a bitOffset of "65536". The tolerance setting does not cover this.
                _subindex = Convert.ToByte(subindex.Value);
            }

            if (bitOffset != null)
            {
                _bitOffset = Convert.ToUInt16(bitOffset.Value);
            }

            // The restriction comes from this element's own attributes and is read before any
            // children are visited.
            _accessRightRestriction = VariableRefBase_t.ParseRestriction(recordItemNode);

            foreach (XmlNode node in recordItemNode.ChildNodes)
            {
                // Children are matched by LocalName, and a later duplicate overwrites an earlier
                // one. If an inline SimpleDatatype follows a DatatypeRef, it replaces the resolved
                // type while _datatypeRef stays set.
                if (node.LocalName.Equals(ElementSimpleDatatype))
                {
                    _simpleDatatype = XmlHelper.ParseSimpleDatatype(node);
                }
                else if (node.LocalName.Equals(ElementDatatypeRef))
                {
                    _datatypeRef = new DatatypeRef_t(node);

                    // Without a collection, as with the one-argument constructor, the reference
                    // stays unresolved. _simpleDatatype then stays null unless an inline
                    // SimpleDatatype sets it.
                    if (datatypeCollection != null)
                    {
                        // The as cast makes a referenced datatype that exists but is not a
                        // SimpleDatatype_t behave the same as a missing one.
                        SimpleDatatype_t referenced = datatypeCollection.GetDatatype(_datatypeRef.DatatypeId) as SimpleDatatype_t;
                        if (referenced == null && !ParserSettings.TolerateMissingReferencedDatatype)
                        {
                            throw new MissingMemberException(string.Format("Can't find the referenced simple datatype (with id:{0}) in the datatype collection.", _datatypeRef.DatatypeId));
                        }
                        // When a missing reference is tolerated, _simpleDatatype is set to null,
                        // discarding any inline datatype read from an earlier child.
                        _simpleDatatype = referenced != null ? referenced.Clone() : null;
                    }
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

            // Name is checked only after all children are read. With TolerateMissingMembers set, a
            // nameless item is kept with a null Name, which both EquivalentTo and ToXmlNode
            // handle.
            if (_name == null && !ParserSettings.TolerateMissingMembers)
            {
                throw new MissingMemberException(string.Format("The 'Name' element of the RecordItem (subindex: {0}) is missing.", _subindex.ToString()));
            }
        }

        #endregion
    }
}
