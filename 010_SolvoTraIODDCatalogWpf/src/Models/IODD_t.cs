using System.Drawing;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODDCatalogWpf.Models
{
    /// <summary>
    /// An IODD of the catalog as the host gets it: the parsed IODD, the device variant and connection
    /// of the product, and their pictures.
    /// </summary>
    public class IODD_t
    {
        /// <summary>
        /// Gets or sets the parsed IODD.
        /// </summary>
        public IOLinkDeviceDescription_t Iodd { get; set; }

        /// <summary>
        /// Gets or sets the device variant of the product.
        /// </summary>
        public DeviceVariant_t DeviceVariant { get; set; }

        /// <summary>
        /// Gets or sets the connection of the device variant.
        /// </summary>
        public Connection_t Connection { get; set; }

        public Bitmap VendorLogo { get; set; }

        public Bitmap DeviceSymbol { get; set; }

        public Bitmap ConnectionSymbol { get; set; }

        public Bitmap DeviceIcon { get; set; }
    }
}
