using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// How a process data element is shown (ProcessDataRef element of the user interface): for simple
    /// process data by its own attributes, for record process data per record item.
    /// </summary>
    [Serializable]
    public sealed class ProcessDataRef_t
    {
        public const string NodeName = "ProcessDataRef";
        public const string AttributeProcessDataId = "processDataId";

        /// <summary>
        /// Gets or sets the id of the referenced ProcessDataIn or ProcessDataOut.
        /// </summary>
        public string ProcessDataId { get; set; }

        /// <summary>
        /// Gets or sets the referenced process data.
        /// </summary>
        public ProcessDataInOut_t ProcessDataInOut { get; set; }

        /// <summary>
        /// Gets or sets how simple process data is shown; null if the reference has no display attributes.
        /// </summary>
        public ProcessDataInfo_t ProcessDataInfo { get; set; }

        /// <summary>
        /// Gets how the record items of record process data are shown.
        /// </summary>
        public List<ProcessDataRecordItemInfo_t> ProcessDataRecordItemInfos { get; private set; }

        /// <summary>
        /// Finds the display information of a record item.
        /// </summary>
        public ProcessDataRecordItemInfo_t GetProcessDataRecordItemInfo(byte subindex)
        {
            // Returns null when no item has the subindex. With duplicate subindices, the first
            // item in list order is returned.
            return ProcessDataRecordItemInfos.Find(x => x.Subindex == subindex);
        }

        /// <summary>
        /// Creates the ProcessDataRef element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            // A resolved ProcessDataInOut's Id takes precedence over the stored ProcessDataId. The
            // attribute is always written, as an empty string when neither is set.
            string id = ProcessDataInOut != null ? ProcessDataInOut.Id : ProcessDataId;
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeProcessDataId, id ?? string.Empty));

            // Null when the parsed element had no display attributes. The element is then written
            // without them as well.
            if (ProcessDataInfo != null)
            {
                ProcessDataInfo.AppendToXmlNode(xDoc, node, version);
            }

            // Items are written in list order, which is their order in the parsed file.
            foreach (ProcessDataRecordItemInfo_t info in ProcessDataRecordItemInfos)
            {
                node.AppendChild(info.ToXmlNode(xDoc, version, namespaceUri));
            }

            return node;
        }

        public ProcessDataRef_t()
        {
            // The list is never null, so callers and ToXmlNode can iterate it without a check.
            ProcessDataRecordItemInfos = new List<ProcessDataRecordItemInfo_t>();
        }

        /// <summary>
        /// Parses a ProcessDataRef element and resolves the process data it references.
        /// </summary>
        public ProcessDataRef_t(XmlNode processDataRefNode, ProcessDataCollection_t processDataCollection)
            : this()
        {
            XmlAttribute processDataId = XmlHelper.GetAttribute(processDataRefNode, AttributeProcessDataId);
            if (processDataId == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeProcessDataId, NodeName));
            }

            ProcessDataId = processDataId.Value;
            // Without a collection, nothing is resolved. The reference then throws below unless
            // missing members are tolerated.
            ProcessDataInOut = processDataCollection != null ? processDataCollection.GetProcessDataInOut(ProcessDataId) : null;

            // With TolerateMissingMembers, an unresolved reference keeps only ProcessDataId.
            // ToXmlNode then writes that id.
            if (ProcessDataInOut == null && !ParserSettings.TolerateMissingMembers)
            {
                throw new MissingMemberException(string.Format("The process data '{0}' of a ProcessDataRef is not defined.", ProcessDataId));
            }

            if (ProcessDataInfo_t.HasDisplayAttributes(processDataRefNode))
            {
                ProcessDataInfo = new ProcessDataInfo_t(processDataRefNode);
            }

            foreach (XmlNode node in processDataRefNode.ChildNodes)
            {
                // LocalName ignores the namespace prefix. Other child elements are skipped.
                if (node.LocalName.Equals(ProcessDataRecordItemInfo_t.NodeName))
                {
                    ProcessDataRecordItemInfos.Add(new ProcessDataRecordItemInfo_t(node));
                }
            }
        }
    }

    /// <summary>
    /// The process data references of the user interface (ProcessDataRefCollection element).
    /// </summary>
    [Serializable]
    public sealed class ProcessDataRefCollection_t
    {
        public const string NodeName = "ProcessDataRefCollection";

        public List<ProcessDataRef_t> Items { get; private set; }

        /// <summary>
        /// Creates the ProcessDataRefCollection element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);

            foreach (ProcessDataRef_t processDataRef in Items)
            {
                node.AppendChild(processDataRef.ToXmlNode(xDoc, version, namespaceUri));
            }

            return node;
        }

        public ProcessDataRefCollection_t()
        {
            Items = new List<ProcessDataRef_t>();
        }

        /// <summary>
        /// Parses the ProcessDataRefCollection element.
        /// </summary>
        public ProcessDataRefCollection_t(XmlNode processDataRefCollectionNode, ProcessDataCollection_t processDataCollection)
            : this()
        {
            foreach (XmlNode node in processDataRefCollectionNode.ChildNodes)
            {
                // Only ProcessDataRef children are read; document order is kept.
                if (node.LocalName.Equals(ProcessDataRef_t.NodeName))
                {
                    Items.Add(new ProcessDataRef_t(node, processDataCollection));
                }
            }
        }
    }
}
