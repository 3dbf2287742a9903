/*
 * Per-port view of the master command set. It offers the unified and wired services without a port
 * argument, since PortNumber identifies the port. It has no connect, disconnect or events, and no
 * safety or wireless calls. PortNumber is a ushort, whereas the communication interfaces take a
 * byte port, so a value above 255 does not fit there.
 */
using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Types;

namespace SolvoTra.ControlTool.SDK.Interfaces
{
    public interface IPortHandler
    {
        ushort PortNumber { get; }

        MasterIdentification_t GetMasterIdentification();
        Result_t GetSupportedServices(out List<Service> supportedServices);
        Result_t SetPowerMode(bool powerOn);
        Result_t GetPowerState(out bool isPowerOn);
        Result_t GetPortStatus(out PortStatus_t portStatus, out List<Event_t> diagEntries);
        Result_t GetPortConfiguration(out PortConfiguration_t portConfiguration);
        /// <summary>
        /// Takes the abstract type, so any configuration subtype can be passed in.
        /// </summary>
        Result_t SetPortConfiguration(AbstractPortConfiguration_t portConfiguration);
        /// <summary>
        /// errorCode comes back separately from Result_t, so both must be checked.
        /// </summary>
        Result_t ReadParameter(ushort index, byte subindex, out byte[] data, out ushort errorCode);
        Result_t WriteParameter(ushort index, byte subindex, byte[] data, out ushort errorCode);
        Result_t GetProcessData(out ProcessDataInput_t processDataInput, out ProcessData_t processDataOutput);
        Result_t GetProcessDataInput(out ProcessDataInput_t processDataInput);
        Result_t SetProcessDataOutput(byte[] data, bool validity);
        Result_t GetCQInput(out bool state);
        Result_t GetCQOutput(out bool state);
        Result_t SetCQOutput(bool state);
        Result_t GetIQInput(out byte[] data);
        Result_t GetIQOutput(out byte[] data);
        Result_t SetIQOutput(byte[] data);
        Result_t GetDataStorage(out DataStorageHeader_t dataStorageHeader, out byte[] data);
        Result_t SetDataStorage(DataStorageHeader_t dataStorageHeader, byte[] data);
        Result_t ReadBatch(List<Index_t> indexList, out List<ReadBatchObject_t> batchObjects);
        Result_t WriteBatch(List<WriteBatchObject_t> batchObjects);
        Result_t GetEvents(out List<Event_t> events);

        /// <summary>
        /// Only the raw byte overload; the ICommand/IAnswer form of IUnifiedCommunication is not
        /// part of this interface.
        /// </summary>
        Result_t TransferData(byte[] send, out byte[] received);
    }
}
