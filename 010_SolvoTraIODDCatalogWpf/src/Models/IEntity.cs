/*
 * Exposes read-only identity data for one entry: vendor and device IDs, vendor name, CRC, release
 * date and IODD location.
 */
using System;

namespace SolvoTra.IODDCatalogWpf.Models
{
    public interface IEntity
    {
        uint VendorId { get; }
        string VendorName { get; }
        uint DeviceId { get; }
        uint Crc { get; }
        DateTime ReleaseDate { get; }
        string IoddLocation { get; }
    }
}
