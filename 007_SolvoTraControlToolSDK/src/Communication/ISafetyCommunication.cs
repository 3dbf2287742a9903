/*
 * Adds fail-safe port calls on top of the unified command set. It covers status and configuration
 * in both standard and FS forms, port power and IQ access, master access that answers with an
 * authenticity value, and safety process data read, written or fetched in both directions at once.
 * It does not inherit IWiredCommunication, so wired members such as SetPowerMode or the CQ calls
 * are not part of it. Only the signatures listed here are shared with that interface.
 */
using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Types;

namespace SolvoTra.ControlTool.SDK.Communication
{
    public interface ISafetyCommunication : IUnifiedCommunication
    {
        /// <summary>
        /// Standard and FS status both return their diagnosis entries as Event_t lists, the same
        /// shape IWiredCommunication uses.
        /// </summary>
        Result_t GetPortStatus(byte port, out PortStatus_t portStatus, out List<Event_t> diagEntries);
        Result_t GetFSPortStatus(byte port, out FSPortStatus_t fsPortStatus, out List<Event_t> diagEntries);
        Result_t GetPortConfiguration(byte port, out PortConfiguration_t portConfiguration);
        Result_t GetFSPortConfiguration(byte port, out FSPortConfiguration_t fsPortConfiguration);
        /// <summary>
        /// Takes the abstract configuration type, so any subtype can be passed, while the getter
        /// returns the concrete PortConfiguration_t.
        /// </summary>
        Result_t SetPortConfiguration(byte port, AbstractPortConfiguration_t portConfiguration);
        Result_t SetFSPortConfiguration(byte port, FSPortConfiguration_t fsPortConfiguration);
        Result_t GetPowerState(byte port, out bool isPowerOn);
        Result_t GetIQInput(byte port, out byte[] data);
        Result_t GetIQOutput(byte port, out byte[] data);
        Result_t SetIQOutput(byte port, byte[] data);
        Result_t MasterAccess(FSMasterAccess_t fsMasterAccess, out FSCPAuthenticity_t fscpAuthenticity);
        Result_t GetSafetyProcessDataInput(byte port, out byte[] spduData);
        Result_t SetSafetyProcessDataOutput(byte port, byte[] spduData);
        Result_t GetSafetyProcessData(byte port, out SafetyProcessDataInput_t processDataInput, out SafetyProcessData_t processDataOutput);
    }
}
