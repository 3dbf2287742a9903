using System.ComponentModel;
using System.Globalization;

namespace SolvoTra.IODDCatalogWpf.ViewModels
{
    /// <summary>
    /// The search of the IODDfinder tab: vendor, device, product and the state of the search.
    /// </summary>
    public sealed class IoddFinderViewModel_t : INotifyPropertyChanged
    {
        private bool _downloadEnabled = true;
        private long _availableIodds;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool DownloadEnabled { get => _downloadEnabled; set { _downloadEnabled = value; OnPropertyChanged(nameof(DownloadEnabled)); } }

        public long AvailableIodds { get => _availableIodds; set { _availableIodds = value; OnPropertyChanged(nameof(AvailableIodds)); } }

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
                    OnPropertyChanged(nameof(VendorIdString));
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

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
