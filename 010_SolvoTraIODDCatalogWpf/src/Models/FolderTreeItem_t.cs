using System.Collections.Generic;

namespace SolvoTra.IODDCatalogWpf.Models
{
    /// <summary>
    /// A folder of the catalog tree: a vendor, or a device of a vendor.
    /// </summary>
    public sealed class FolderTreeItem_t : ITreeItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FolderTreeItem_t"/> class.
        /// </summary>
        /// <param name="name">The shown name.</param>
        public FolderTreeItem_t(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public List<ITreeItem> Items { get; } = new List<ITreeItem>();

        public bool HasItem
        {
            get { return Items.Count > 0; }
        }
    }
}
