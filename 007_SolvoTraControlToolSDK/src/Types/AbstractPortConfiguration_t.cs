using System;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The configuration of a master port that is written to the master.
    /// </summary>
    [Serializable]
    public abstract class AbstractPortConfiguration_t
    {
        public PortMode PortMode { get; set; }
        public ValidationAndBackupMode ValidationAndBackup { get; set; }
        public Pin2Configuration Pin2Configuration { get; set; }

        /// <summary>
        /// Gets or sets the port cycle time in µs (0 = as fast as possible).
        /// </summary>
        public uint CycleTime { get; set; }
        public ushort VendorId { get; set; }
        public uint DeviceId { get; set; }
    }
}
