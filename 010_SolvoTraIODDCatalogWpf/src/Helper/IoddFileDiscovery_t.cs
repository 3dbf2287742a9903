using SolvoTra.IODDCatalogWpf.Models;

namespace SolvoTra.IODDCatalogWpf.Helper
{
    /// <summary>
    /// An IODD file found by the folder import, with its import state.
    /// </summary>
    public sealed class IoddFileDiscovery_t
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IoddFileDiscovery_t"/> class.
        /// </summary>
        /// <param name="fullName">The path of the IODD file.</param>
        public IoddFileDiscovery_t(string fullName)
        {
            FullName = fullName;
        }

        /// <summary>
        /// Gets the path of the IODD file.
        /// </summary>
        public string FullName { get; }

        /// <summary>
        /// Gets or sets the import state.
        /// </summary>
        public ImportState ImportState { get; set; } = ImportState.NotImported;

        /// <summary>
        /// Gets or sets why the import failed.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;
    }
}
