/*
 * Declares communication channel kinds, device modes and a struct of node identity strings. The
 * DeviceMode values after Normal are distinct single bits from 0x1 to 0x20.
 */
namespace CydaLor
{ 
    // -------
    public enum CommChannel : uint
    {
        NONE = 0,
        SLICEBUS = 1,
        IOLINK = 2,
        TCP = 3,
        UDP = 4,
        PCI = 5,
        ETHERCAT = 6,
        PROFINET = 7,
    }

    // -------
    public enum DeviceMode : uint
    {
        Normal = 0x0,
        Testing = 0x1,
        FwUpdate = 0x2,
        Calibrate = 0x4,
        Diagnosis = 0x8,
        Debug = 0x10,
        Commissioning = 0x20
    }

    // -------
    public struct NodeInfo
    {
        public string OrderCode;
        public string ProductVersion;
        public string SerialNumber;
        public string LabelName;
        public string HwRevision;
    }
}
