using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// The editor's process data: input and output with their datatypes and an optional condition.
    /// </summary>
    [Serializable]
    public sealed class ProcessDataModel_t
    {
        public string Id { get; set; }

        public IOLinkCondition_t Condition { get; set; }

        public ProcessDataInOut_t ProcessDataIn { get; set; }

        public ProcessDataInOut_t ProcessDataOut { get; set; }

        public ProcessDataModel_t()
        {
            Id = ApplicationSettings_t.GetInstance().UserSettings.ProcessDataPrefix;
        }

        public ProcessDataModel_t(ProcessData_t processData)
        {
            Id = processData.Id;
            Condition = processData.Condition != null ? new IOLinkCondition_t(processData.Condition) : null;
            ProcessDataIn = processData.ProcessDataIn;
            ProcessDataOut = processData.ProcessDataOut;
        }

        /// <summary>
        /// The process data in the IODD model.
        /// </summary>
        public ProcessData_t ToProcessData()
        {
            return new ProcessData_t { Id = Id, Condition = Condition?.ToCondition(), ProcessDataIn = ProcessDataIn, ProcessDataOut = ProcessDataOut };
        }
    }

    /// <summary>
    /// The editor's process data collection.
    /// </summary>
    [Serializable]
    public sealed class IOLinkProcessDataCollection_t
    {
        public List<ProcessDataModel_t> Items { get; } = new List<ProcessDataModel_t>();

        public IOLinkProcessDataCollection_t()
        {
        }

        public IOLinkProcessDataCollection_t(ProcessDataCollection_t processDataCollection)
        {
            Items.AddRange(processDataCollection.Items.Select(x => new ProcessDataModel_t(x)));
        }

        /// <summary>
        /// All process data inputs and outputs.
        /// </summary>
        public IEnumerable<ProcessDataInOut_t> GetProcessDataInOutElements()
        {
            return Items.SelectMany(x => new[] { x.ProcessDataIn, x.ProcessDataOut }).Where(x => x != null);
        }

        /// <summary>
        /// The process data collection in the IODD model.
        /// </summary>
        public ProcessDataCollection_t ToProcessDataCollection()
        {
            ProcessDataCollection_t collection = new ProcessDataCollection_t();
            collection.Items.AddRange(Items.Select(x => x.ToProcessData()));
            return collection;
        }
    }

    /// <summary>
    /// The editor's reference to process data (subindex 0) or to one of its record items: how the user interface shows it.
    /// </summary>
    [Serializable]
    public sealed class IOLinkProcessDataRef_t
    {
        /// <summary>
        /// The id of the referenced ProcessDataIn or ProcessDataOut.
        /// </summary>
        public string ProcessDataName { get; set; }

        /// <summary>
        /// The record item's subindex; 0 for the whole process data.
        /// </summary>
        public byte Subindex { get; set; }

        public DisplayFormat_t DisplayFormat { get; set; }

        public decimal Gradient { get; set; }

        public decimal Offset { get; set; }

        public UnitCode_t UnitCode { get; set; }

        public IOLinkProcessDataRef_t(string processDataName, ProcessDataInfo_t processDataInfo)
        {
            ProcessDataName = processDataName;
            Subindex = processDataInfo is ProcessDataRecordItemInfo_t recordItemInfo ? recordItemInfo.Subindex : (byte)0;
            DisplayFormat = processDataInfo.DisplayFormat;
            Gradient = processDataInfo.Gradient;
            Offset = processDataInfo.Offset;
            UnitCode = processDataInfo.UnitCode;
        }

        private void CopyTo(ProcessDataInfo_t info)
        {
            info.DisplayFormat = DisplayFormat;
            info.Gradient = Gradient;
            info.Offset = Offset;
            info.UnitCode = UnitCode;
        }

        /// <summary>
        /// The display settings as the IODD model holds them.
        /// </summary>
        public ProcessDataInfo_t ToProcessDataInfo()
        {
            ProcessDataInfo_t info = Subindex == 0 ? new ProcessDataInfo_t() : new ProcessDataRecordItemInfo_t { Subindex = Subindex };
            CopyTo(info);
            return info;
        }
    }

    /// <summary>
    /// The editor's process data references, one for each process data or record item.
    /// </summary>
    [Serializable]
    public sealed class IOLinkProcessDataRefCollection_t
    {
        public List<IOLinkProcessDataRef_t> Items { get; } = new List<IOLinkProcessDataRef_t>();

        public IOLinkProcessDataRefCollection_t()
        {
        }

        public IOLinkProcessDataRefCollection_t(ProcessDataRefCollection_t processDataRefCollection)
        {
            foreach (ProcessDataRef_t processDataRef in processDataRefCollection.Items)
            {
                string id = processDataRef.ProcessDataInOut?.Id ?? processDataRef.ProcessDataId;
                if (processDataRef.ProcessDataInfo != null)
                {
                    Items.Add(new IOLinkProcessDataRef_t(id, processDataRef.ProcessDataInfo));
                }
                Items.AddRange(processDataRef.ProcessDataRecordItemInfos.Select(x => new IOLinkProcessDataRef_t(id, x)));
            }
        }

        /// <summary>
        /// The references in the IODD model: one ProcessDataRef for each process data, its record items as ProcessDataRecordItemInfo.
        /// </summary>
        public ProcessDataRefCollection_t ToProcessDataRefCollection()
        {
            ProcessDataRefCollection_t collection = new ProcessDataRefCollection_t();
            foreach (IGrouping<string, IOLinkProcessDataRef_t> group in Items.GroupBy(x => x.ProcessDataName))
            {
                ProcessDataRef_t processDataRef = new ProcessDataRef_t { ProcessDataId = group.Key };
                foreach (IOLinkProcessDataRef_t item in group)
                {
                    if (item.Subindex == 0)
                    {
                        processDataRef.ProcessDataInfo = item.ToProcessDataInfo();
                    }
                    else
                    {
                        processDataRef.ProcessDataRecordItemInfos.Add((ProcessDataRecordItemInfo_t)item.ToProcessDataInfo());
                    }
                }
                collection.Items.Add(processDataRef);
            }
            return collection;
        }

        /// <summary>
        /// Writes the ProcessDataRefCollection element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            return ToProcessDataRefCollection().ToXmlNode(xDoc, version, namespaceUri);
        }
    }
}
