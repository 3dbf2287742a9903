using System.Collections.Generic;
using System.IO;

namespace SolvoTra.IODDCatalogWpf.Models
{
    /// <summary>
    /// An IODD file of the catalog tree.
    /// </summary>
    public sealed class FileTreeItem_t : ITreeItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileTreeItem_t"/> class.
        /// </summary>
        /// <param name="ioddPath">The path of the IODD file.</param>
        public FileTreeItem_t(string ioddPath)
        {
            IoddPath = ioddPath;
        }

        /// <summary>
        /// Gets the path of the IODD file.
        /// </summary>
        public string IoddPath { get; }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string Name
        {
            get { return Path.GetFileName(IoddPath); }
        }

        public List<ITreeItem> Items { get; } = new List<ITreeItem>();

        public bool HasItem
        {
            get { return false; }
        }
    }
}
