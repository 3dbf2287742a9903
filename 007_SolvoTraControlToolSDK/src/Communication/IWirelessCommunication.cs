/*
 * Wireless variant of the unified set. Ports report W-typed status and configuration, with no port
 * setter. Tracks are configured and queried by track number. A scan is started with a transmission
 * power byte and then polled through GetScanStatus for an overall state plus a list.
 */
using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Types;

namespace SolvoTra.ControlTool.SDK.Communication
{
    public interface IWirelessCommunication : IUnifiedCommunication
    {
        Result_t GetPortStatus(byte port, out WPortStatus_t portStatus, out List<Event_t> diagEntries);
        Result_t GetPortConfiguration(byte port, out WPortConfiguration_t portConfiguration);

        Result_t SetTrackConfig(byte trackNumber, WTrackConfig_t trackConfig);
        Result_t GetTrackConfig(byte trackNumber, out WTrackConfig_t trackConfig);
        Result_t GetTrackStatus(byte trackNumber, out WTrackStatus_t trackStatus);

        Result_t Scan(byte scanTransmissionPower);
        Result_t GetScanStatus(out WScanStatus scanStatus, out List<WScanStatus_t> scanStatusList);
    }
}
