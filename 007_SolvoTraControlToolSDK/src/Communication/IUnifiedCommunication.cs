/*
 * Common master command set shared by the wired, wireless and safety variants. It covers
 * connecting and disconnecting, identity and supported-service queries, per-port parameter access
 * by index and subindex, process data, data storage, batch reads and writes, events and raw
 * transfers. Every operation returns Result_t, with data passed back through out parameters.
 * Asynchronous notifications come through the three events rather than through return values.
 */
using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;

namespace SolvoTra.ControlTool.SDK.Communication
{
    public interface IUnifiedCommunication
    {
        bool IsConnected { get; }
        /// <summary>
        /// Settable here, whereas ITransportLayer exposes its configuration only through a getter.
        /// </summary>
        IConnectionConfiguration ConnectionConfiguration { get; set; }

        event OnEventOccured EventOccurred;
        event OnCommunicationLost CommunicationLost;
        event OnLogRequired LogMessage;

        Result_t Connect(out MasterIdentification_t masterIdentification);
        Result_t Disconnect();
        MasterIdentification_t GetMasterIdentification();
        Result_t GetSupportedServices(out List<Service> supportedServices);

        /// <summary>
        /// errorCode is a second out value next to Result_t, so both must be checked.
        /// </summary>
        Result_t ReadParameter(byte port, ushort index, byte subindex, out byte[] data, out ushort errorCode);
        Result_t WriteParameter(byte port, ushort index, byte subindex, byte[] data, out ushort errorCode);
        Result_t GetProcessDataInput(byte port, out ProcessDataInput_t processDataInput);
        Result_t GetProcessData(byte port, out ProcessDataInput_t processDataInput, out ProcessData_t processDataOutput);
        /// <summary>
        /// The validity flag is passed along with the output bytes rather than encoded in them.
        /// </summary>
        Result_t SetProcessDataOutput(byte port, byte[] data, bool validity);
        Result_t GetDataStorage(byte port, out DataStorageHeader_t dataStorageHeader, out byte[] data);
        Result_t SetDataStorage(byte port, DataStorageHeader_t dataStorageHeader, byte[] data);
        Result_t ReadBatch(byte port, List<Index_t> indexList, out List<ReadBatchObject_t> batchObjects);
        Result_t WriteBatch(byte port, List<WriteBatchObject_t> batchObjects);
        Result_t GetEvents(byte port, out List<Event_t> events);

        /// <summary>
        /// Two overloads: one moves raw byte arrays, the other typed ICommand and IAnswer objects.
        /// </summary>
        Result_t TransferData(byte[] send, out byte[] received);
        Result_t TransferData(ICommand command, out IAnswer answer);
    }
}
