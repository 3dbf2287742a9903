using System.Collections.Generic;
using System.Linq;
using SolvoTra.IODDCatalogWpf.Models;

namespace SolvoTra.IODDCatalogWpf.Helper
{
    /// <summary>
    /// Builds the catalog tree: vendor, then device, then the IODD files of the device.
    /// </summary>
    public sealed class TreeBuilder_t
    {
        private readonly List<BasicEntity_t> _iodds;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeBuilder_t"/> class.
        /// </summary>
        /// <param name="iodds">The IODDs of the catalog.</param>
        public TreeBuilder_t(List<BasicEntity_t> iodds)
        {
            _iodds = iodds;
        }

        /// <summary>
        /// Builds the tree, vendors and devices sorted by name and id, files by release date.
        /// </summary>
        /// <returns>The vendor folders.</returns>
        public List<ITreeItem> BuildTree()
        {
            var vendors = new List<ITreeItem>();
            foreach (var vendor in _iodds.GroupBy(x => x.VendorId).OrderBy(x => x.First().VendorName).ThenBy(x => x.Key))
            {
                var vendorItem = new FolderTreeItem_t(string.Format("{0} ({1})", vendor.First().VendorName, vendor.Key));
                foreach (var device in vendor.GroupBy(x => x.DeviceId).OrderBy(x => x.Key))
                {
                    var deviceItem = new FolderTreeItem_t(string.Format("Device ID {0} (0x{0:X6})", device.Key));
                    deviceItem.Items.AddRange(device.OrderBy(x => x.ReleaseDate).Select(x => new FileTreeItem_t(x.IoddLocation)));
                    vendorItem.Items.Add(deviceItem);
                }
                vendors.Add(vendorItem);
            }
            return vendors;
        }
    }
}
