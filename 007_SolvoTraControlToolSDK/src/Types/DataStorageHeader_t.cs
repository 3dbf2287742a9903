using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The header of a device's data storage content: the identity of the device it belongs to and the parameter checksum.
    /// </summary>
    [Serializable]
    public class DataStorageHeader_t
    {
        public ushort VendorId { get; set; }
        public uint DeviceId { get; set; }
        public ushort FunctionId { get; set; }
        public uint ParameterChecksum { get; set; }
    }
}
