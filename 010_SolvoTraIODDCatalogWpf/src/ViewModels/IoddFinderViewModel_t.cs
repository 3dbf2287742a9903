using System.Globalization;

namespace SolvoTra.IODDCatalogWpf.ViewModels
{
    /// <summary>
    /// The search of the IODDfinder tab: vendor, device, product and the state of the search.
    /// </summary>
    public sealed class IoddFinderViewModel_t
    {
        public bool DownloadEnabled { get; set; } = true;

        public long AvailableIodds { get; set; }

        public string ProductName { get; set; } = string.Empty;

        public string ProductId { get; set; } = string.Empty;

        public ushort VendorId { get; set; }

        /// <summary>
        /// Gets or sets the vendor id as decimal text; text that is no vendor id is ignored.
        /// </summary>
        public string VendorIdString
        {
            get => VendorId.ToString(CultureInfo.InvariantCulture);
            set
            {
                if (ushort.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out ushort vendorId))
                {
                    VendorId = vendorId;
                }
            }
        }

        /// <summary>
        /// Gets or sets the device id as decimal text (empty: any device); text that is no device id is ignored.
        /// </summary>
        public string DeviceIdString
        {
            get => DeviceId?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    DeviceId = null;
                }
                else if (uint.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out uint deviceId))
                {
                    DeviceId = deviceId;
                }
            }
        }

        public uint? DeviceId { get; set; }
    }
}
