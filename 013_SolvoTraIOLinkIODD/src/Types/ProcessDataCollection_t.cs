using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The process data layouts of a device (ProcessDataCollection element). More than one layout is
    /// chosen between by conditions.
    /// </summary>
    [Serializable]
    public sealed class ProcessDataCollection_t
    {
        private List<ProcessData_t> _items;

        public const string NodeName = "ProcessDataCollection";

        /// <summary>
        /// The ids of the standard variables that stand for the process data (IODD 1.1 and 1.0.1).
        /// </summary>
        internal static readonly string[] ProcessDataInputVariableIds = { "V_ProcessDataInput", "V_ProcessDataIn" };
        internal static readonly string[] ProcessDataOutputVariableIds = { "V_ProcessDataOutput", "V_ProcessDataOut" };

        public List<ProcessData_t> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Gets the longest process data input in octets.
        /// </summary>
        public int GetProcessDataInLength()
        {
            int length = 0;
            foreach (ProcessData_t processData in _items)
            {
                if (processData.ProcessDataIn != null)
                {
                    length = Math.Max(length, processData.ProcessDataIn.GetLength());
                }
            }
            return length;
        }

        /// <summary>
        /// Gets the longest process data output in octets.
        /// </summary>
        public int GetProcessDataOutLength()
        {
            int length = 0;
            foreach (ProcessData_t processData in _items)
            {
                if (processData.ProcessDataOut != null)
                {
                    length = Math.Max(length, processData.ProcessDataOut.GetLength());
                }
            }
            return length;
        }

        /// <summary>
        /// Finds a ProcessDataIn or ProcessDataOut by its id.
        /// </summary>
        internal ProcessDataInOut_t GetProcessDataInOut(string id)
        {
            foreach (ProcessData_t processData in _items)
            {
                if (processData.ProcessDataIn != null && processData.ProcessDataIn.Id == id)
                {
                    return processData.ProcessDataIn;
                }

                if (processData.ProcessDataOut != null && processData.ProcessDataOut.Id == id)
                {
                    return processData.ProcessDataOut;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the ProcessDataCollection element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);

            foreach (ProcessData_t processData in _items)
            {
                node.AppendChild(processData.ToXmlNode(xDoc, version, namespaceUri));
            }

            return node;
        }

        public ProcessDataCollection_t()
        {
            _items = new List<ProcessData_t>();
        }

        /// <summary>
        /// Parses the ProcessDataCollection element (a device without process data has none) and binds the
        /// process data variables (V_ProcessDataInput/Output) to it.
        /// </summary>
        public ProcessDataCollection_t(XmlNode processDataCollectionNode, DatatypeCollection_t datatypeCollection, VariableCollection_t variableCollection)
            : this()
        {
            if (processDataCollectionNode != null)
            {
                foreach (XmlNode node in processDataCollectionNode.ChildNodes)
                {
                    if (node.LocalName.Equals(ProcessData_t.NodeName))
                    {
                        _items.Add(new ProcessData_t(node, datatypeCollection, variableCollection));
                    }
                }
            }

            if (variableCollection != null)
            {
                BindProcessDataVariable(variableCollection, ProcessDataInputVariableIds, true);
                BindProcessDataVariable(variableCollection, ProcessDataOutputVariableIds, false);
            }
        }

        /// <summary>
        /// A process data variable shows the process data directly if there is only one layout;
        /// with several layouts the one in use depends on their conditions.
        /// </summary>
        private void BindProcessDataVariable(VariableCollection_t variableCollection, string[] ids, bool input)
        {
            foreach (string id in ids)
            {
                Variable_t variable = variableCollection.GetVariable(id);
                ProcessDataUnion_t union = variable != null ? variable.Datatype as ProcessDataUnion_t : null;
                if (union == null)
                {
                    continue;
                }

                union.ProcessDataCollection = this;
                if (_items.Count == 1)
                {
                    union.ProcessDataInOut = input ? _items[0].ProcessDataIn : _items[0].ProcessDataOut;
                }
            }
        }
    }

    /// <summary>
    /// One process data layout (ProcessData element): input and output, chosen by an optional condition.
    /// </summary>
    [Serializable]
    public sealed class ProcessData_t
    {
        public const string NodeName = "ProcessData";
        public const string AttributeId = "id";

        public string Id { get; set; }

        public Condition_t Condition { get; set; }

        public ProcessDataInOut_t ProcessDataIn { get; set; }

        public ProcessDataInOut_t ProcessDataOut { get; set; }

        /// <summary>
        /// Creates the ProcessData element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));

            if (Condition != null)
            {
                node.AppendChild(Condition.ToXmlNode(xDoc, namespaceUri));
            }

            if (ProcessDataIn != null)
            {
                node.AppendChild(ProcessDataIn.ToXmlNode(xDoc, ProcessDataInOut_t.ElementProcessDataIn, version, namespaceUri));
            }

            if (ProcessDataOut != null)
            {
                node.AppendChild(ProcessDataOut.ToXmlNode(xDoc, ProcessDataInOut_t.ElementProcessDataOut, version, namespaceUri));
            }

            return node;
        }

        public ProcessData_t()
        {
        }

        /// <summary>
        /// Parses a ProcessData element.
        /// </summary>
        public ProcessData_t(XmlNode processDataNode, DatatypeCollection_t datatypeCollection, VariableCollection_t variableCollection)
        {
            XmlAttribute id = XmlHelper.GetAttribute(processDataNode, AttributeId);
            if (id == null && !ParserSettings.TolerateMissingAttributes)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeId, NodeName));
            }

            Id = id != null ? id.Value : Utility.CreateUniqueId("P_");

            foreach (XmlNode node in processDataNode.ChildNodes)
            {
                if (node.LocalName.Equals(Condition_t.NodeName))
                {
                    Condition = new Condition_t(node, variableCollection);
                }
                else if (node.LocalName.Equals(ProcessDataInOut_t.ElementProcessDataIn))
                {
                    ProcessDataIn = new ProcessDataInOut_t(node, datatypeCollection);
                }
                else if (node.LocalName.Equals(ProcessDataInOut_t.ElementProcessDataOut))
                {
                    ProcessDataOut = new ProcessDataInOut_t(node, datatypeCollection);
                }
            }
        }
    }
}
