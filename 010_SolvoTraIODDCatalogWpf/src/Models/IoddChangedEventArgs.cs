using System;
using System.Drawing;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODDCatalogWpf.Models
{
    /// <summary>
    /// The IODD selected in the catalog, with its device variant, connection and pictures.
    /// </summary>
    public class IoddChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IoddChangedEventArgs"/> class.
        /// </summary>
        public IoddChangedEventArgs(IOLinkDeviceDescription_t iodd, DeviceVariant_t deviceVariant, Connection_t connection, Bitmap vendorLogo, Bitmap deviceSymbol, Bitmap connectionSymbol, Bitmap deviceIcon)
        {
            Iodd = iodd;
            DeviceVariant = deviceVariant;
            Connection = connection;
            VendorLogo = vendorLogo;
            DeviceSymbol = deviceSymbol;
            ConnectionSymbol = connectionSymbol;
            DeviceIcon = deviceIcon;
        }

        public IOLinkDeviceDescription_t Iodd { get; }

        public DeviceVariant_t DeviceVariant { get; }

        public Connection_t Connection { get; }

        public Bitmap VendorLogo { get; }

        public Bitmap DeviceSymbol { get; }

        public Bitmap ConnectionSymbol { get; }

        public Bitmap DeviceIcon { get; }
    }
}
