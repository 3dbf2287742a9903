/*
 * Extends the unified set with wired-port control: port power switching and state, port status
 * with diagnosis events, and reading and writing port configuration. It also offers direct access
 * to CQ state as a bool and IQ data as a byte array.
 */
using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Types;

namespace SolvoTra.ControlTool.SDK.Communication
{
    public interface IWiredCommunication : IUnifiedCommunication
    {
        Result_t SetPowerMode(byte port, bool powerOn);
        Result_t GetPowerState(byte port, out bool isPowerOn);

        Result_t GetPortStatus(byte port, out PortStatus_t portStatus, out List<Event_t> diagEntries);
        Result_t GetPortConfiguration(byte port, out PortConfiguration_t portConfiguration);
        /// <summary>
        /// Takes the abstract type, so any configuration subtype can be passed in.
        /// </summary>
        Result_t SetPortConfiguration(byte port, AbstractPortConfiguration_t portConfiguration);

        Result_t GetCQInput(byte port, out bool state);
        Result_t GetCQOutput(byte port, out bool state);
        Result_t SetCQOutput(byte port, bool state);

        Result_t GetIQInput(byte port, out byte[] data);
        Result_t GetIQOutput(byte port, out byte[] data);
        Result_t SetIQOutput(byte port, byte[] data);
    }
}
