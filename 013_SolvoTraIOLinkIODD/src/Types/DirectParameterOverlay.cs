/*
 * Models the direct-parameter overlay variable of an IODD: it builds one with defaults, reads one
 * from an XML element, and writes it back as the element that matches the target IODD version. The
 * default constructor lays out a record of 16 one-byte unsigned items. The XML constructor reads
 * the attributes first, then the child elements, and finally pushes any RecordItemInfo children
 * into the matching items of a record datatype. ToXmlNode takes the element name and the
 * version-specific attributes from its version argument and emits children in the order datatype,
 * record item infos, name, description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public sealed class DirectParameterOverlay : Variable_t
    {
        public const string AttributeDatatypeId = "datatypeId";
        public const string DirectParameterOverlayNodeName = "DirectParameterOverlay";
        public const string StdDirectParameterRefNodeName = "StdDirectParameterRef";

        /// <summary>
        /// Builds a new element owned by xDoc without attaching it. Any version other than V10 gets
        /// the DirectParameterOverlay name, but the three boolean attributes below are written only
        /// for V11.
        /// </summary>
        public override XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion ioddVersion, String namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode n = null;
            if (ioddVersion == IODDVersion.V10) {
                n = xDoc.CreateElement(StdDirectParameterRefNodeName, namespaceUri); //V1.0 format
            } else {
                n = xDoc.CreateElement(DirectParameterOverlayNodeName, namespaceUri); //V1.1 format
            }

            #region Create Node

            n.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));
            n.Attributes.Append(AccessRights.ToXmlAttribute(xDoc));

            // A null or empty default value writes no defaultValue attribute at all rather than an
            // empty one.
            if (!String.IsNullOrEmpty(DefaultValue)) {
                n.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDefaultValue, DefaultValue));
            }

            if (ioddVersion == IODDVersion.V11) {
                // Boolean.ToString yields "True" or "False", and lowering gives the "true" or
                // "false" spelling of XML Schema booleans. All three attributes are written for
                // V11 even when false.
                n.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeModifiesOtherVariables, ModifiesOtherVariables.ToString().ToLower()));
                n.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeExcludedFromDataStorage, ExcludedFromDataStorage.ToString().ToLower()));
                n.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDynamic, Dynamic.ToString().ToLower()));
            }

            // A set DatatypeRef wins over the inline Datatype, so at most one datatype child is
            // emitted; with both null, none is.
            if (DatatypeRef != null) {
                n.AppendChild(DatatypeRef.ToXmlNode(xDoc, namespaceUri));
            } else if (Datatype != null) {
                n.AppendChild(Datatype.ToXmlNode(xDoc, ElementDatatype, ioddVersion, namespaceUri));
            }

            // Record item infos come after the datatype child and before Name and Description.
            if (RecordItemInfos != null) {
                foreach (var recordItemInfo in RecordItemInfos) {
                    n.AppendChild(recordItemInfo.ToXmlNode(xDoc, namespaceUri));
                }
            }

            if (Name != null) n.AppendChild(Name.ToXmlNode(xDoc, ElementName, namespaceUri));
            if (Description != null) n.AppendChild(Description.ToXmlNode(xDoc, ElementDescription, namespaceUri));

            #endregion

            return n;
        }

        public List<PageObject_t> MapRecordItemToPageObjects(RecordItem_t recordItem)
        {
            var pageObjects = new List<PageObject_t>();
            this.GetRawData();
            return pageObjects;
        }

        /// <summary>
        /// Defaults describe a record whose 16 items each take one byte and are named
        /// device-specific parameters 1 to 16.
        /// </summary>
        public DirectParameterOverlay()
        {
            // Index is fixed at 1 here and in the XML constructor.
            Index = 1;
            Id = DirectParameterOverlayNodeName;
            Datatype = new Record_t(8);
            AccessRights = new AccessRights_t();
            Name = new TextRef_t();
            Description = new TextRef_t();

            if (Datatype is Record_t) {
                var record = (Record_t)Datatype;
                
                // Subindex n sits at bit offset (16 - n) * 8. Subindex 1 at 120 covers bits
                // 120–127 and subindex 16 at 0 covers bits 0–7, so the first subindex holds the
                // most significant byte of the 128-bit value.
                record.RecordItems.Add(new RecordItem_t() { Subindex = 1, BitOffset = 120, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_1", "Device Specific Parameter 1")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 2, BitOffset = 112, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_2", "Device Specific Parameter 2")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 3, BitOffset = 104, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_3", "Device Specific Parameter 3")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 4, BitOffset = 96, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_4", "Device Specific Parameter 4")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 5, BitOffset = 88, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_5", "Device Specific Parameter 5")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 6, BitOffset = 80, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_6", "Device Specific Parameter 6")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 7, BitOffset = 72, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_7", "Device Specific Parameter 7")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 8, BitOffset = 64, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_8", "Device Specific Parameter 8")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 9, BitOffset = 56, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_9", "Device Specific Parameter 9")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 10, BitOffset = 48, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_10", "Device Specific Parameter 10")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 11, BitOffset = 40, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_11", "Device Specific Parameter 11")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 12, BitOffset = 32, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_12", "Device Specific Parameter 12")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 13, BitOffset = 24, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_13", "Device Specific Parameter 13")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 14, BitOffset = 16, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_14", "Device Specific Parameter 14")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 15, BitOffset = 8, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_15", "Device Specific Parameter 15")});
                record.RecordItems.Add(new RecordItem_t() { Subindex = 16, BitOffset = 0, SimpleDatatype = new UInteger_t {BitLength = 8}, Name = new TextRef_t("STD_TN_DeviceSpecific_16", "Device Specific Parameter 16")});
            }
        }

        /// <summary>
        /// Attributes are read before children, and Id is set first because the Name check at the
        /// end reports it in its message.
        /// </summary>
        public DirectParameterOverlay(XmlNode variableNode, DatatypeCollection_t datatypeCollection)
        {
            // A null node throws MissingMemberException up front instead of failing further down.
            if (variableNode == null) {
                throw new System.MissingMemberException("Variable node is missing from the IODD xml file.");
            }

            Index = 1;

            var idAttribute = XmlHelper.GetAttribute(variableNode, AttributeId);
            Id = idAttribute.Value;

            Index = 1;

            var accessRightsAttribute = XmlHelper.GetAttribute(variableNode, "accessRights");
            // The accessRights attribute is passed along as found, even when it is absent.
            AccessRights = new AccessRights_t(accessRightsAttribute);

            var defaultValueAttribute = XmlHelper.GetAttribute(variableNode, AttributeDefaultValue);
            var dynamicAttribute = XmlHelper.GetAttribute(variableNode, AttributeDynamic);
            var excludedFromDataStorageAttribute = XmlHelper.GetAttribute(variableNode, AttributeExcludedFromDataStorage);
            var modifiesOtherVariablesAttribute = XmlHelper.GetAttribute(variableNode, AttributeModifiesOtherVariables);

            // Optional attributes are assigned only when present, so absent ones keep the values
            // they had before this constructor ran.
            if (defaultValueAttribute != null) {
                DefaultValue = defaultValueAttribute.Value;
            }

            if (dynamicAttribute != null) {
                Dynamic = XmlHelper.XmlAttributeToBoolean(dynamicAttribute);
            }

            if (excludedFromDataStorageAttribute != null) {
                ExcludedFromDataStorage = XmlHelper.XmlAttributeToBoolean(excludedFromDataStorageAttribute);
            }

            if (modifiesOtherVariablesAttribute != null) {
                ModifiesOtherVariables = XmlHelper.XmlAttributeToBoolean(modifiesOtherVariablesAttribute);
            }

            var recordInfos = new List<RecordItemInfo_t>();

            // Children are matched by local name, so namespace prefixes don't matter. Unknown
            // children are skipped, and if Datatype or DatatypeRef appears more than once, the
            // last one wins.
            foreach (XmlNode node in variableNode.ChildNodes) {
                if (node.LocalName.Equals(ElementDatatype)) {
                    Datatype = XmlHelper.ParseDatatype(node, datatypeCollection);
                } else if (node.LocalName.Equals(ElementDatatypeRef)) {
                    // A DatatypeRef is resolved at once against datatypeCollection by its
                    // datatypeId, so the referenced type must already be in the collection. A
                    // missing attribute or an unknown id throws MissingMemberException.
                    var dataRef = XmlHelper.GetAttribute(node, AttributeDatatypeId);
                    if (dataRef != null) {
                        string refid = dataRef.Value;

                        Datatype = datatypeCollection.GetDatatype(refid);

                        if (Datatype == null) {
                            throw new System.MissingMemberException(String.Format("Can't find the referenced data type (with id:{0}) in the data type collection.", refid));
                        }
                    } else {
                        throw new System.MissingMemberException("The 'datatypeId' from the DatatypeRef node is missing.");
                    }
                } else if (node.LocalName.Equals(ElementName)) {
                    Name = new TextRef_t(node);
                } else if (node.LocalName.Equals(ElementDescription)) {
                    Description = new TextRef_t(node);
                } else if (node.LocalName.Equals("RecordItemInfo")) {
                    recordInfos.Add(new RecordItemInfo_t(node));
                } 
            }

            // Name is the only required child: its absence throws, while a missing datatype or
            // Description leaves that property unset.
            if (Name == null) {
                throw new System.MissingMemberException(String.Format("The 'Name' element from the Variable (id: {0}) is missing.", Id));
            }

            // RecordItemInfo entries are applied only when the datatype is a record; for any other
            // datatype they are dropped, and the local list is not kept on this object.
            if (recordInfos.Count > 0) {
                if (Datatype is Record_t) {
                    var record = Datatype as Record_t;
                    foreach (var recordItemInfo in recordInfos) {
                        // Each info goes to the record item with the same Subindex; First throws
                        // InvalidOperationException if no item has that subindex.
                        var item = record.RecordItems.First(x => x.Subindex == recordItemInfo.Subindex);
                        if (item != null) {
                            item.SetRecordItemInfo(recordItemInfo);
                        }
                    }
                }
            }
        }
    }
}
