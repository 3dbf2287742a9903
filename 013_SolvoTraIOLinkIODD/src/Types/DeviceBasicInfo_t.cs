using System;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// A summary of a parsed IODD: identity, IODD version, features, communication and process data length.
    /// </summary>
    [Serializable]
    public sealed class DeviceBasicInfo_t
    {
        public ushort VendorId { get; set; }

        public string VendorName { get; set; }

        public uint DeviceId { get; set; }

        public string VendorText { get; set; }

        public string VendorUrl { get; set; }

        /// <summary>
        /// Gets or sets the file name of the vendor logo.
        /// </summary>
        public string VendorLogo { get; set; }

        public string DeviceName { get; set; }

        public string DeviceFamily { get; set; }

        public DeviceVariantCollection_t DeviceVariantCollection { get; set; }

        public IODDVersion IoddVersion { get; set; }

        public bool DataStorageSupported { get; set; }

        public bool BlockParameter { get; set; }

        /// <summary>
        /// Gets or sets the minimum cycle time in microseconds.
        /// </summary>
        public uint MinCycleTime { get; set; }

        public Bitrate Bitrate { get; set; }

        public bool SioSupported { get; set; }

        public byte MSequenceCapability { get; set; }

        public bool IsduSupported { get; set; }

        /// <summary>
        /// Gets or sets the length of the process data input in octets.
        /// </summary>
        public int ProcessDataInLength { get; set; }

        /// <summary>
        /// Gets or sets the length of the process data output in octets.
        /// </summary>
        public int ProcessDataOutLength { get; set; }
    }
}
