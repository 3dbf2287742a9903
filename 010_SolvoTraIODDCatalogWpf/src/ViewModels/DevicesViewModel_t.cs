using SolvoTra.IODDCatalogWpf.Helper;
using SolvoTra.IODDCatalogWpf.Models;
using SolvoTra.IODDCatalogWpf.Views;

namespace SolvoTra.IODDCatalogWpf.ViewModels
{
    /// <summary>
    /// The view model of the Devices tab: the local catalog and its tree.
    /// </summary>
    public class DevicesViewModel_t
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DevicesViewModel_t"/> class over the database of the settings.
        /// </summary>
        public DevicesViewModel_t()
        {
            InitializeDatabase();
        }

        /// <summary>
        /// Gets the local catalog.
        /// </summary>
        public IRepository<BasicEntity_t> Repository { get; private set; }

        /// <summary>
        /// Gets the catalog tree.
        /// </summary>
        public IoddTreeViewModel_t IODDTreeViewModel { get; } = new IoddTreeViewModel_t();

        /// <summary>
        /// Opens the database file of the settings, creating it if it does not exist.
        /// </summary>
        public void InitializeDatabase()
        {
            var repository = new XmlRepository_t(MainWindow.Settings.XmlDataBaseLocation);
            repository.CreateDatabase();
            Repository = repository;
        }
    }
}
