/*
 * Holds the inputs of a finder form: product name and Id, a vendor Id and an optional device Id
 * entered as text in the user's number format, a download switch, and the count shown as
 * AvailableIodds.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "View")]
    public sealed class IoddFinderViewModel_t : ViewModelBase_t
    {
        private bool _downloadEnabled = true;
        public bool DownloadEnabled { get => _downloadEnabled; set { if (value != _downloadEnabled) { _downloadEnabled = value; OnPropertyChanged(nameof(DownloadEnabled)); } } }

        public string ProductName { get; set; } = string.Empty;

        public string ProductId { get; set; } = string.Empty;

        public string VendorIdString
        {
            // Displayed in the number format from the user settings. Text that does not parse as a
            // ushort is ignored, and VendorId keeps its previous value.
            get => Utility.FormatNumber(VendorId, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
            set
            {
                if (Utility.StringToNumber(value, out ushort newVendorId))
                {
                    VendorId = newVendorId;

                    OnPropertyChanged(nameof(VendorIdString));
                }
            }
        }

        /// <summary>
        /// Setting VendorId directly raises no notification, so a bound VendorIdString is not
        /// refreshed.
        /// </summary>
        public ushort VendorId { get; set; }

        public string DeviceIdString
        {
            get => (DeviceId == null) ? string.Empty : Utility.FormatNumber((uint)DeviceId, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
            set
            {
                // Empty text clears DeviceId, and unparsable text leaves it unchanged; this setter
                // raises no PropertyChanged in either case.
                if (string.IsNullOrEmpty(value))
                {
                    DeviceId = null;

                    return;
                }
                else
                {
                    if (Utility.StringToNumber(value, out uint newDeviceId))
                    {
                        DeviceId = newDeviceId;
                    }
                }
            }
        }

        public uint? DeviceId { get; set; }

        private long _availableIodds;
        public long AvailableIodds { get => _availableIodds; set { if (value != _availableIodds) { _availableIodds = value; OnPropertyChanged(nameof(AvailableIodds)); } } }

    }
}
