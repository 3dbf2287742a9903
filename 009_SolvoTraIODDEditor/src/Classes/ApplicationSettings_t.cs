using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// The editor's settings: the user's settings and the paths of the standards, kept between sessions in
    /// <see cref="AppConstants.AppSettingsFileName"/> in the user's application data, and the settings of the
    /// current session.
    /// </summary>
    [Serializable]
    public sealed class ApplicationSettings_t
    {
        private static ApplicationSettings_t _instance;
        private static readonly object _lock = new object();

        public UserSettings_t UserSettings { get; set; } = new UserSettings_t();

        public StandardsSettings_t Standards { get; set; } = new StandardsSettings_t();

        [NonSerialized]
        private SessionSettings_t _sessionSettings = new SessionSettings_t();

        public SessionSettings_t SessionSettings => _sessionSettings ??= new SessionSettings_t();

        /// <summary>
        /// The folder of the user's settings files.
        /// </summary>
        public static string SettingsDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppConstants.VendorName, AppConstants.ProductName);

        /// <summary>
        /// The file the settings are saved to.
        /// </summary>
        public static string SettingsFilePath => Path.Combine(SettingsDirectory, AppConstants.AppSettingsFileName);

        /// <summary>
        /// The settings, read from the settings file at the first call (the defaults when there is none or it cannot be read).
        /// </summary>
        public static ApplicationSettings_t GetInstance()
        {
            lock (_lock)
            {
                return _instance ??= Load(SettingsFilePath);
            }
        }

        /// <summary>
        /// Reads settings from a file; the defaults when it does not exist or cannot be read.
        /// </summary>
        public static ApplicationSettings_t Load(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        if (new BinaryFormatter().Deserialize(stream) is ApplicationSettings_t settings && settings.UserSettings != null && settings.Standards != null)
                        {
                            return settings;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return new ApplicationSettings_t();
        }

        /// <summary>
        /// Saves the user's settings and the standards' paths to the settings file (or the given file).
        /// </summary>
        public void Save(string path = null)
        {
            path ??= SettingsFilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                new BinaryFormatter().Serialize(stream, this);
            }
        }
    }

    /// <summary>
    /// The user's settings: build options, directories, id prefixes, number format and look.
    /// </summary>
    [Serializable]
    public sealed class UserSettings_t
    {
        private static string DefaultDirectory(string name) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), AppConstants.ProductName, name);

        public NumberFormat NumberFormat { get; set; } = NumberFormat.Decimal;

        public Enums.AppTheme ApplicationTheme { get; set; } = Enums.AppTheme.Grey;

        public Enums.UILanguages UILanguage { get; set; } = Enums.UILanguages.English;

        public string CheckerSettingsPath { get; set; } = Path.Combine(ApplicationSettings_t.SettingsDirectory, "checkerSettings.json");

        public string OutputDirectory { get; set; } = DefaultDirectory("Output");

        public string DownloadDirectory { get; set; } = DefaultDirectory("Downloads");

        public string TemplateDirectory { get; set; } = DefaultDirectory("Templates");

        public string IolfwPackageSaveDirectory { get; set; } = DefaultDirectory("IOLFW");

        public string IolfwPackageExtractDirectory { get; set; } = Path.Combine(Path.GetTempPath(), AppConstants.ProductName, "IOLFW");

        public bool WriteStampOnBuild { get; set; } = true;

        public bool ShowIoddCheckerWarnings { get; set; } = true;

        public bool ShowIoddCheckerTestCases { get; set; }

        public bool InsertApplicationInfo { get; set; } = true;

        public bool SimplifyTextIds { get; set; }

        public bool UseSeparateLanguageFiles { get; set; }

        public bool AutoIncreaseDocumentVersion { get; set; }

        public bool AskBuildWithErrors { get; set; } = true;

        public bool AskToImportDownloadedIodd { get; set; } = true;

        /// <summary>
        /// The base address of the IODDfinder's web API, which the IODDfinder search and download use.
        /// </summary>
        public string IoddFinderBaseAddress { get; set; } = "https://ioddfinder.io-link.com/api/";

        /// <summary>
        /// The recently opened IODD files, the oldest first.
        /// </summary>
        public List<string> RecentFiles { get; set; } = new List<string>();

        public bool DirectDataGridEditingDisabled { get; set; }

        public bool ReplaceDatatypeId { get; set; } = true;

        public bool ReplaceVariableId { get; set; } = true;

        public bool ReplaceProcessDataId { get; set; } = true;

        public bool ReplaceMenuId { get; set; } = true;

        public string DatatypePrefix { get; set; } = "D_";

        public string VariablePrefix { get; set; } = "V_";

        public string ProcessDataPrefix { get; set; } = "P_";

        public string ProcessDataInputPrefix { get; set; } = "PDI_";

        public string ProcessDataOutputPrefix { get; set; } = "PDO_";

        public string MenuPrefix { get; set; } = "M_";

        public string TextRefPrefix { get; set; } = "T_";

        public string TextRefNamePrefix { get; set; } = "TN_";

        public string TextRefDescriptionPrefix { get; set; } = "TD_";
    }

    /// <summary>
    /// The paths of the IODD checker programs and of the standard files. The standard definitions point at the
    /// files shipped with the IODD model (StandardDefinitions/ beside the program) by default.
    /// </summary>
    [Serializable]
    public sealed class StandardsSettings_t
    {
        private static string Shipped(string fileName) => Path.Combine(AppContext.BaseDirectory, "StandardDefinitions", fileName);

        public string CheckerV101Path { get; set; } = string.Empty;

        public string CheckerV11Path { get; set; } = string.Empty;

        public string CheckerV113Path { get; set; } = string.Empty;

        public string StandardDefinitionV11Path { get; set; } = Shipped("IODD-StandardDefinitions1.1.xml");

        public string StandardDefinitionV101Path { get; set; } = Shipped("IODD-StandardDefinitions1.0.1.xml");

        public string StandardUnitDefinitionV11Path { get; set; } = Shipped("IODD-StandardUnitDefinitions1.1.xml");

        public string StandardUnitDefinitionV101Path { get; set; } = Shipped("IODD-StandardUnitDefinitions1.1.xml");

        public string IODD_SystemCommandDefinitions_V113 { get; set; } = Shipped("IODD-SystemCommandDefinitions1.1.3.xml");

        public string VendorIdTablePath { get; set; } = string.Empty;
    }

    /// <summary>
    /// Settings that hold for the running session only.
    /// </summary>
    public sealed class SessionSettings_t
    {
        /// <summary>
        /// The wireless device follows the V1.1.3 wireless draft.
        /// </summary>
        public bool IsV113WirelessDraft { get; set; }
    }
}
