using System;
using System.IO;

namespace SolvoTra.IODDCatalogWpf.Models
{
    /// <summary>
    /// The settings of the IODD catalog (MainWindow.Settings): the local catalog database and folders,
    /// the import validation with its IODD checkers, the standard definitions and the IODDfinder.
    /// The host sets them before it shows the catalog.
    /// </summary>
    [Serializable]
    public class Settings_t
    {
        /// <summary>
        /// The folder of the catalog's own files by default.
        /// </summary>
        private static readonly string CatalogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolvoTra GmbH", "IO-Link", "IODDCatalog");

        /// <summary>
        /// The folder of the standard definition files shipped with the IODD library, next to this assembly.
        /// </summary>
        private static readonly string StandardDefinitionsFolder = Path.Combine(Path.GetDirectoryName(typeof(Settings_t).Assembly.Location) ?? AppContext.BaseDirectory, "StandardDefinitions");

        /// <summary>
        /// Gets or sets the XML database file of the local catalog.
        /// </summary>
        public string XmlDataBaseLocation { get; set; } = Path.Combine(CatalogFolder, "IODDCatalog.xml");

        /// <summary>
        /// Gets or sets whether an imported IODD is copied with its pictures into <see cref="CopyIoddLocation"/>.
        /// </summary>
        public bool CopyIodd { get; set; }

        /// <summary>
        /// Gets or sets the folder the imported IODDs are copied to.
        /// </summary>
        public string CopyIoddLocation { get; set; } = Path.Combine(CatalogFolder, "IODDs");

        /// <summary>
        /// Gets or sets whether the catalog is opened for the first time (the IODDs of the previous catalog are then imported).
        /// </summary>
        public bool FirstLoad { get; set; } = true;

        /// <summary>
        /// Gets or sets the checks an IODD must pass to be imported.
        /// </summary>
        public IoddImportValidation IoddValidation { get; set; } = IoddImportValidation.Checked;

        /// <summary>
        /// Gets or sets the path of the IODD checker for IODD V1.0.1.
        /// </summary>
        public string IoddCheckerV101Path { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the path of the IODD checker for IODD V1.1.
        /// </summary>
        public string IoddCheckerV11Path { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the path of the IODD checker V1.1.3.
        /// </summary>
        public string IoddCheckerV113Path { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the path of the standard definitions V1.1.
        /// </summary>
        public string StandardDefinitionsV11Path { get; set; } = Path.Combine(StandardDefinitionsFolder, "IODD-StandardDefinitions1.1.xml");

        /// <summary>
        /// Gets or sets the path of the standard definitions V1.0.1.
        /// </summary>
        public string StandardDefinitionsV101Path { get; set; } = Path.Combine(StandardDefinitionsFolder, "IODD-StandardDefinitions1.0.1.xml");

        /// <summary>
        /// Gets or sets the path of the standard unit definitions V1.1.
        /// </summary>
        public string StandardUnitDefinitionsV11Path { get; set; } = Path.Combine(StandardDefinitionsFolder, "IODD-StandardUnitDefinitions1.1.xml");

        /// <summary>
        /// Gets or sets the base address of the IODDfinder's web API.
        /// </summary>
        public string IoddFinderBaseAddress { get; set; } = "https://ioddfinder.io-link.com/api/";

        /// <summary>
        /// Gets or sets the API key sent with an IODD download from the IODDfinder.
        /// </summary>
        public string ApiKey { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the folder the IODDs downloaded from the IODDfinder are saved to.
        /// </summary>
        public string DownloadDirectory { get; set; } = Path.Combine(CatalogFolder, "Downloads");

        /// <summary>
        /// Gets or sets the vendor table (XML) the IODDfinder's vendor list is read from.
        /// </summary>
        public string VendorTable { get; set; } = Path.Combine(CatalogFolder, "VendorTable.xml");
    }
}
