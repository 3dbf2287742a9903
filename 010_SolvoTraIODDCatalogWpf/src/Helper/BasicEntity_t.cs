using System;
using SolvoTra.IODDCatalogWpf.Models;

namespace SolvoTra.IODDCatalogWpf.Helper
{
    /// <summary>
    /// An IODD of the local catalog: where it lies and what identifies it.
    /// </summary>
    [Serializable]
    public sealed class BasicEntity_t : IEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicEntity_t"/> class.
        /// </summary>
        /// <param name="ioddLocation">The path of the IODD file.</param>
        /// <param name="vendorId">The vendor id.</param>
        /// <param name="vendorName">The vendor name.</param>
        /// <param name="deviceId">The device id.</param>
        /// <param name="crc">The CRC of the IODD's stamp.</param>
        /// <param name="releaseDate">The release date of the IODD.</param>
        public BasicEntity_t(string ioddLocation, uint vendorId, string vendorName, uint deviceId, uint crc, DateTime releaseDate)
        {
            IoddLocation = ioddLocation;
            VendorId = vendorId;
            VendorName = vendorName;
            DeviceId = deviceId;
            Crc = crc;
            ReleaseDate = releaseDate;
        }

        public uint VendorId { get; }

        public string VendorName { get; }

        public uint DeviceId { get; }

        public uint Crc { get; }

        public DateTime ReleaseDate { get; }

        public string IoddLocation { get; }
    }
}
