using System;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The status of a master port and of the device connected to it.
    /// </summary>
    [Serializable]
    public class PortStatus_t
    {
        public StatusInfo PortStatus { get; set; }
        public IOLinkRevision Revision { get; set; }
        public TransmissionRate Bitrate { get; set; }

        /// <summary>
        /// Gets or sets the cycle time of the master in µs.
        /// </summary>
        public uint MasterCycleTime { get; set; }
        public byte ProcessDataInputLength { get; set; }
        public byte ProcessDataOutputLength { get; set; }
        public byte PortQualityInfo { get; set; }
        public ushort VendorId { get; set; }
        public uint DeviceId { get; set; }
    }
}
