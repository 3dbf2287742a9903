using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Types;
using Xml=System.Xml;

namespace SolvoTra.IODD_Editor.ViewModels
{
    /// <summary>
    /// This class is a view model for the build
    /// settings view. It implements various properties
    /// and methods to handle the logic for a user
    /// interface.
    /// </summary>
    public sealed class BuildSettingsViewModel_t : ViewModelBase_t
    {
        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public BuildSettingsViewModel_t()
        {
            // Parse the vendor table once here so the version and release date have text before
            // the view binds to them. Every path through ParseVendorIdTableInformations assigns
            // both, so neither field is still null after construction.
            ParseVendorIdTableInformations();
        }

        #endregion Methods

        #region Properties

        //
        // Controls Settings
        //

        public event EventHandler UserInterfaceRefreshRequired;

        /// <summary>
        /// Gets / sets the IODDChecker.exe (V1.0.1) path.
        /// </summary>
        public string CheckerV101Path
        {
            get
            {
                return ApplicationSettings_t.GetInstance().Standards.CheckerV101Path;
            }
            set
            {
                // A null or empty value is ignored: the stored path stays, and no notification is
                // raised. Clearing the text box therefore never clears the setting. There is no
                // equality check, so assigning the same path again still raises all four
                // notifications.
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().Standards.CheckerV101Path= value;
                    // The colour, tooltip and version are computed from the stored path on every
                    // read and have no backing fields. WPF bindings re-read them only when they
                    // are named in a PropertyChanged event, so each dependent must be listed here.
                    OnPropertyChanged(nameof(CheckerV101Path));
                    OnPropertyChanged(nameof(CheckerV101PathValid));
                    OnPropertyChanged(nameof(CheckerV101PathToolTip));
                    OnPropertyChanged(nameof(CheckerV101Version));
                }
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the path
        /// of the checker (v1.0.1).
        /// </summary>
        public Brush CheckerV101PathValid
        {
            // A path that is null, empty, malformed or not accessible makes File.Exists return
            // false. Any unusable path therefore turns the box red instead of throwing from the
            // getter.
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(CheckerV101Path))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the checker (v1.0.1) path.
        /// </summary>
        public string CheckerV101PathToolTip
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(CheckerV101Path))
                {
                    return string.Format("The IODDChecker.exe (V1.0.1) is not found.");
                }

                // Return the tool tip
                return "The IODDChecker.exe (V1.0.1) path.";
            }
        }

        /// <summary>
        /// Gets the checker (v1.0.1) version.
        /// </summary>
        public string CheckerV101Version
        {
            // Nothing is cached; the version is queried from the configured path on every read.
            // The path setter names this property in its notifications, which makes the binding
            // re-query after each path change.
            get
            {
                // Get the checker version
                var version = IODDCheckerWrapper.IODDChecker.GetCheckerVersion(CheckerV101Path);

                // Return the version
                return $"Version: {version}";
            }
        }

        /// <summary>
        /// Gets / sets the IODDChecker.exe (V1.1) path.
        /// </summary>
        public string CheckerV11Path
        {
            get
            {
                return ApplicationSettings_t.GetInstance().Standards.CheckerV11Path;
            }
            set
            {
                // Same rule as the other path setters: empty input is ignored, and the
                // notifications cover only the dependents of this one path. The V1.0.1 and V1.1.3
                // properties are unaffected.
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().Standards.CheckerV11Path = value;
                    OnPropertyChanged(nameof(CheckerV11Path));
                    OnPropertyChanged(nameof(CheckerV11PathValid));
                    OnPropertyChanged(nameof(CheckerV11PathToolTip));
                    OnPropertyChanged(nameof(CheckerV11Version));
                }
            }
        }

        /// <summary>
        /// Gets / sets the IODDChecker.exe (V1.1.3) path.
        /// </summary>
        public string CheckerV113Path
        {
            get
            {
                return ApplicationSettings_t.GetInstance().Standards.CheckerV113Path;
            }
            set
            {
                // Each checker version has its own stored path, colour, tooltip and version text.
                // A new checker version needs all four plus its own notification list.
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().Standards.CheckerV113Path = value;
                    OnPropertyChanged(nameof(CheckerV113Path));
                    OnPropertyChanged(nameof(CheckerV113PathValid));
                    OnPropertyChanged(nameof(CheckerV113PathToolTip));
                    OnPropertyChanged(nameof(CheckerV113Version));
                }
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the path
        /// of the checker (v1.1.3).
        /// </summary>
        public Brush CheckerV113PathValid
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(CheckerV113Path))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the path
        /// of the checker (v1.1).
        /// </summary>
        public Brush CheckerV11PathValid
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(CheckerV11Path))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the checker (v1.1.3) path.
        /// </summary>
        public string CheckerV113PathToolTip
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(CheckerV113Path))
                {
                    return string.Format("The IODDChecker.exe (V1.1.3) is not found.");
                }

                // Return the tool tip
                return "The IODDChecker.exe (V1.1.3) path.";
            }
        }

        /// <summary>
        /// Gets the tooltip for the checker (v1.1) path.
        /// </summary>
        public string CheckerV11PathToolTip
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(CheckerV11Path))
                {
                    return string.Format("The IODDChecker.exe (V1.1) is not found.");
                }

                // Return the tool tip
                return "The IODDChecker.exe (V1.1) path.";
            }
        }

        /// <summary>
        /// Gets the checker (v1.1) version.
        /// </summary>
        public string CheckerV11Version
        {
            get
            {
                // Get the checker version
                var version = IODDCheckerWrapper.IODDChecker.GetCheckerVersion(CheckerV11Path);

                // Return the version
                return $"Version: {version}";
            }
        }

        /// <summary>
        /// Gets the checker (v1.1.3) version.
        /// </summary>
        public string CheckerV113Version
        {
            get
            {
                // Get the checker version
                var version = IODDCheckerWrapper.IODDChecker.GetCheckerVersion(CheckerV113Path);

                // Return the version
                return $"Version: {version}";
            }
        }

        /// <summary>
        /// Gets / sets the IODD-StandardDefinition1.1.xml path.
        /// </summary>
        public string StandardDefinitionV11Path
        {
            get
            {
                return ApplicationSettings_t.GetInstance().Standards.StandardDefinitionV11Path;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // The standard definition paths have no version property, so only the path,
                    // colour and tooltip are notified.
                    ApplicationSettings_t.GetInstance().Standards.StandardDefinitionV11Path = value;
                    OnPropertyChanged(nameof(StandardDefinitionV11Path));
                    OnPropertyChanged(nameof(StandardDefinitionV11PathValid));
                    OnPropertyChanged(nameof(StandardDefinitionV11PathToolTip));
                }
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the path
        /// of the standard definition (v1.1).
        /// </summary>
        public Brush StandardDefinitionV11PathValid
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(StandardDefinitionV11Path))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the standard definition (v1.1) path.
        /// </summary>
        public string StandardDefinitionV11PathToolTip
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(StandardDefinitionV11Path))
                {
                    return string.Format("The IODD-StandardDefinitions1.1.xml is not found.");
                }

                // Return the tool tip
                return "The IODD-StandardDefinitions1.1.xml path.";
            }
        }

        /// <summary>
        /// Gets / sets the IODD-StandardDefinition1.0.1.xml path.
        /// </summary>
        public string StandardDefinitionV101Path
        {
            get
            {
                return ApplicationSettings_t.GetInstance().Standards.StandardDefinitionV101Path;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().Standards.StandardDefinitionV101Path = value;
                    OnPropertyChanged(nameof(StandardDefinitionV101Path));
                    OnPropertyChanged(nameof(StandardDefinitionV101PathValid));
                    OnPropertyChanged(nameof(StandardDefinitionV101PathToolTip));
                }
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the path
        /// of the standard definition (v1.0.1).
        /// </summary>
        public Brush StandardDefinitionV101PathValid
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(StandardDefinitionV101Path))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the standard definition (v1.0.1) path.
        /// </summary>
        public string StandardDefinitionV101PathToolTip
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(StandardDefinitionV101Path))
                {
                    return string.Format("The IODD-StandardDefinitions1.0.1.xml is not found.");
                }

                // Return the tool tip
                return "The IODD-StandardDefinitions1.0.1.xml path.";
            }
        }

        /// <summary>
        /// Gets / sets the IODD-StandardUnitDefinition1.1.xml path.
        /// </summary>
        public string StandardUnitDefinitionV11Path
        {
            get
            {
                return ApplicationSettings_t.GetInstance().Standards.StandardUnitDefinitionV11Path;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // As with the other definition files, the colour and tooltip only test that a
                    // file exists at the path. The file's content is not read here.
                    ApplicationSettings_t.GetInstance().Standards.StandardUnitDefinitionV11Path = value;
                    OnPropertyChanged(nameof(StandardUnitDefinitionV11Path));
                    OnPropertyChanged(nameof(StandardUnitDefinitionV11PathValid));
                    OnPropertyChanged(nameof(StandardUnitDefinitionV11PathToolTip));
                }
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the path
        /// of the standard unit definition (v1.1).
        /// </summary>
        public Brush StandardUnitDefinitionV11PathValid
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(StandardUnitDefinitionV11Path))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the standard unit definition (v1.1) path.
        /// </summary>
        public string StandardUnitDefinitionV11PathToolTip
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(StandardUnitDefinitionV11Path))
                {
                    return string.Format("The IODD-StandardUnitDefinitions1.1.xml is not found.");
                }

                // Return the tool tip
                return "The IODD-StandardUnitDefinitions1.1.xml path.";
            }
        }

        /// <summary>
        /// Gets the path of the used vendor table.
        /// </summary>
        public string VendorTablePath
        {
            get
            {
                // This property has no setter, and only the constructor calls
                // ParseVendorIdTableInformations. If the path changes elsewhere, call that method
                // again, or the shown version and date stay those of the table read at
                // construction.
                return ApplicationSettings_t.GetInstance().Standards.VendorIdTablePath;
            }
        }

        /// <summary>
        /// This method loads the assigned vendor table
        /// and parses its attributes.
        /// </summary>
        public void ParseVendorIdTableInformations()
        {

            // Any exception below lands in the catch and resets both values. That covers
            // unreadable or malformed XML and a DocumentInfo node without a Version or ReleaseDate
            // attribute, where SelectSingleNode yields null and reading Value throws. The method
            // therefore never throws to the caller.
            try
            {
                // Check if the file exists
                if (!System.IO.File.Exists(VendorTablePath))
                {
                    // A missing file, or a null or empty path, gives both placeholders and returns
                    // before any XML is read. File.Exists returns false for such paths instead of
                    // throwing.
                    VendorIdTableVersion = "Not recognized";
                    VendorIdTableReleaseDate = "Not recognized";
                    return;
                }

                // Load the vendor table
                Xml.XmlDocument doc = new Xml.XmlDocument();
                // Load throws on malformed XML or an unreadable file. The catch below turns that
                // into the same "Not recognized" state as a missing file.
                doc.Load(VendorTablePath);

                // Define the namespaces
                Xml.XmlNamespaceManager xmlnsManager = new Xml.XmlNamespaceManager(doc.NameTable);
                // XPath 1.0 has no default namespace, so an unprefixed element name would match
                // nothing in a namespaced document. The prefix used in the query below must be
                // bound here to the exact namespace URI the table file declares, or the lookup
                // returns null.
                xmlnsManager.AddNamespace("ns", "http://www.profibus.com/IM/2003/11/Man_ID");
                xmlnsManager.AddNamespace("doc", "http://www.profibus.com/Document");
                xmlnsManager.AddNamespace("prim", "http://www.profibus.com/Common/2003/11/Primitives");


                // Parse the document info node
                Xml.XmlNode docInfo = doc.SelectSingleNode("//doc:DocumentInfo", xmlnsManager);

                // Check if we got a valid document info node
                if (docInfo is null)
                {
                    // The file parsed as XML but contains no DocumentInfo element in the expected
                    // namespace. It is reported the same way as a missing file, so the view shows
                    // one placeholder text for every failure.
                    VendorIdTableVersion = "Not recognized";
                    VendorIdTableReleaseDate = "Not recognized";
                    return;
                }

                // Get the vendor table version
                VendorIdTableVersion = docInfo.SelectSingleNode("@Version").Value;

                // Get the vendor table release date
                VendorIdTableReleaseDate = docInfo.SelectSingleNode("@ReleaseDate").Value;

            }
            catch (Exception)
            {
                // This also runs when the version was already assigned and reading the release
                // date then failed. Both are overwritten, so the view never shows a version next
                // to a missing or stale date.
                VendorIdTableVersion = "Not recognized";
                VendorIdTableReleaseDate = "Not recognized";
            }

        }

        /// <summary>
        /// Gets / sets the version of the vendor table.
        /// </summary>
        public string VendorIdTableVersion
        {
            get
            {
                return _vendorIdTableVersion;
            }
            set
            {
                // The setter notifies even when the value is unchanged, so each parse refreshes
                // the bound text.
                _vendorIdTableVersion = value;
                OnPropertyChanged(nameof(VendorIdTableVersion));
            }
        }

        /// <summary>
        /// Gets the release date of the vendor table.
        /// </summary>
        public string VendorIdTableReleaseDate
        {
            get
            {
                return _vendorIdTableReleaseDate;
            }
            set
            {
                _vendorIdTableReleaseDate  = value;
                OnPropertyChanged(nameof(VendorIdTableReleaseDate));
            }
        }
        /// <summary>
        /// These start as null but the constructor always replaces them, either with the attribute
        /// values or with "Not recognized".
        /// </summary>
        private string _vendorIdTableVersion = null;
        private string _vendorIdTableReleaseDate = null;

        /// <summary>
        /// Gets / sets the IODD-StandardUnitDefinition1.0.1.xml path.
        /// </summary>
        public string StandardUnitDefinitionV101Path
        {
            get
            {
                return ApplicationSettings_t.GetInstance().Standards.StandardUnitDefinitionV101Path;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().Standards.StandardUnitDefinitionV101Path = value;
                    OnPropertyChanged(nameof(StandardUnitDefinitionV101Path));
                    OnPropertyChanged(nameof(StandardUnitDefinitionV101PathValid));
                    OnPropertyChanged(nameof(StandardUnitDefinitionV101PathToolTip));
                }
            }
        }

        /// <summary>
        /// Gets / sets the IODD-SystemCommandDefinitions_V113 path.
        /// </summary>
        public string IODDSystemCommandDefinitionsV113Path
        {
            get
            {
                return ApplicationSettings_t.GetInstance().Standards.IODD_SystemCommandDefinitions_V113;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // The binding name differs from the stored setting
                    // IODD_SystemCommandDefinitions_V113. The nameof calls must use the view model
                    // property names, which are what the view binds to.
                    ApplicationSettings_t.GetInstance().Standards.IODD_SystemCommandDefinitions_V113 = value;
                    OnPropertyChanged(nameof(IODDSystemCommandDefinitionsV113Path));
                    OnPropertyChanged(nameof(IODDSystemCommandDefinitionsV113PathValid));
                    OnPropertyChanged(nameof(IODDSystemCommandDefinitionsV113PathToolTip));
                }
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the path
        /// of the system command definitions (v1.1.3).
        /// </summary>
        public Brush IODDSystemCommandDefinitionsV113PathValid
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(IODDSystemCommandDefinitionsV113Path))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the system command definitions (v1.1.3) path.
        /// </summary>
        public string IODDSystemCommandDefinitionsV113PathToolTip
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(IODDSystemCommandDefinitionsV113Path))
                {
                    return string.Format("The IODD-SystemCommandDefinitions_V113.xml is not found.");
                }

                // Return the tool tip
                return "The IODD-SystemCommandDefinitions_V113.xml path.";
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the path
        /// of the standard unit definition (v1.0.1).
        /// </summary>
        public Brush StandardUnitDefinitionV101PathValid
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(StandardUnitDefinitionV101Path))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the standard unit definition (v1.0.1) path.
        /// </summary>
        public string StandardUnitDefinitionV101PathToolTip
        {
            get
            {
                // Check if the file exists
                if (!System.IO.File.Exists(StandardUnitDefinitionV101Path))
                {
                    return string.Format("The IODD-StandardUnitDefinitions1.0.1.xml is not found.");
                }

                // Return the tool tip
                return "The IODD-StandardUnitDefinitions1.0.1.xml path.";
            }
        }

        /// <summary>
        /// Gets / sets the output directory.
        /// </summary>
        public string OutputDirectory
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.OutputDirectory;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // The stored value is not checked for existence here. An empty string is
                    // rejected, but a path to a missing directory is kept and only shown in red.
                    ApplicationSettings_t.GetInstance().UserSettings.OutputDirectory = value;
                    OnPropertyChanged(nameof(OutputDirectory));
                    OnPropertyChanged(nameof(OutputDirectoryValid));
                    OnPropertyChanged(nameof(OutputDirectoryToolTip));
                }
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the output directory.
        /// </summary>
        public Brush OutputDirectoryValid
        {
            // For the output directory, a directory that exists but is not writable also turns
            // red. The download, template and IOLFW directories colour only on existence and
            // report writability in their tooltips alone.
            get
            {
                // Check if the directory exists and is writable
                if (!System.IO.Directory.Exists(OutputDirectory) || !Utility.IsDirectoryWritable(OutputDirectory, false))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the output directory.
        /// </summary>
        public string OutputDirectoryToolTip
        {
            // The checks run in order and return the first failure. Writability is tested only
            // once the directory exists, so a missing directory always gets the "does not exists"
            // text.
            get
            {
                // Check if the directory exists
                if (!System.IO.Directory.Exists(OutputDirectory))
                {
                    return string.Format("The output directory does not exists.");
                }

                // Check if the directory is writable
                if (!Utility.IsDirectoryWritable(OutputDirectory, false))
                {
                    return string.Format("The output directory is not writable for the current user.");
                }

                // Return the tool tip
                return "The directory where all created IODDs will be inserted.";
            }
        }

        /// <summary>
        /// Gets / sets the download directory.
        /// </summary>
        public string DownloadDirectory
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.DownloadDirectory;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.DownloadDirectory = value;
                    OnPropertyChanged(nameof(DownloadDirectory));
                    OnPropertyChanged(nameof(DownloadDirectoryValid));
                    OnPropertyChanged(nameof(DownloadDirectoryToolTip));
                }
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the download directory.
        /// </summary>
        public Brush DownloadDirectoryValid
        {
            // Only existence decides the colour here. A directory that exists but is not writable
            // stays black, while the tooltip below reports it.
            get
            {
                // Check if the directory exists
                if (!System.IO.Directory.Exists(DownloadDirectory))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the download directory.
        /// </summary>
        public string DownloadDirectoryToolTip
        {
            // Same order as the output directory tooltip: existence first, then writability, then
            // the descriptive text.
            get
            {
                // Check if the directory exists
                if (!System.IO.Directory.Exists(DownloadDirectory))
                {
                    return string.Format("The download directory does not exists.");
                }

                // Check if the directory is writable
                if (!Utility.IsDirectoryWritable(DownloadDirectory, false))
                {
                    return string.Format("The download directory is not writable for the current user.");
                }

                // Return the tool tip
                return "The directory where all the downloaded IODDs (from the IODD-Downloader web page) will be stored.";
            }
        }

        /// <summary>
        /// Tells the application to show the test cases
        /// of the IODD-Checker.
        /// </summary>
        public bool ShowIoddCheckerTestCases
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.ShowIoddCheckerTestCases;
            }
            set
            {
                // The setting is written and notified only when the value actually changes.
                // Re-asserting the same checkbox state raises no PropertyChanged.
                if(value != ApplicationSettings_t.GetInstance().UserSettings.ShowIoddCheckerTestCases)
                {
                    ApplicationSettings_t.GetInstance().UserSettings.ShowIoddCheckerTestCases = value;
                    OnPropertyChanged(nameof(ShowIoddCheckerTestCases));
                }
            }
        }

        /// <summary>
        /// Tells the application to use separate
        /// language files.
        /// </summary>
        public bool UseSeparateLanguageFiles
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.UseSeparateLanguageFiles;
            }
            set
            {
                if(value != ApplicationSettings_t.GetInstance().UserSettings.UseSeparateLanguageFiles)
                {
                    ApplicationSettings_t.GetInstance().UserSettings.UseSeparateLanguageFiles = value;
                    OnPropertyChanged(nameof(UseSeparateLanguageFiles));
                }
            }
        }

        /// <summary>
        /// Tells the application to show all error
        /// / warning messages of the IODD-Checker.
        /// </summary>
        public bool ShowIoddCheckerWarnings
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.ShowIoddCheckerWarnings;
            }
            set
            {
                if(value != ApplicationSettings_t.GetInstance().UserSettings.ShowIoddCheckerWarnings)
                {
                    ApplicationSettings_t.GetInstance().UserSettings.ShowIoddCheckerWarnings = value;
                    OnPropertyChanged(nameof(ShowIoddCheckerWarnings));
                }
            }
        }

        /// <summary>
        /// Tells the compiler to insert the builder
        /// name and version as comment in the built IODD.
        /// </summary>
        public bool InsertBuilderInfo
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.InsertApplicationInfo;
            }
            set
            {
                // This property is bound as InsertBuilderInfo but stores the setting named
                // InsertApplicationInfo. Renaming either side needs the other side and the nameof
                // below kept in step.
                if(value != ApplicationSettings_t.GetInstance().UserSettings.InsertApplicationInfo)
                {
                    ApplicationSettings_t.GetInstance().UserSettings.InsertApplicationInfo = value;
                    OnPropertyChanged(nameof(InsertBuilderInfo));
                }
            }
        }

        /// <summary>
        /// Gets / sets the base address of the IODDfinder's web API.
        /// </summary>
        public string IoddFinderBaseAddress
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.IoddFinderBaseAddress;
            }
            set
            {
                // Empty input and an unchanged value are both ignored. The address is stored as
                // given, with no check of its format here.
                if (!string.IsNullOrEmpty(value) && value != ApplicationSettings_t.GetInstance().UserSettings.IoddFinderBaseAddress)
                {
                    ApplicationSettings_t.GetInstance().UserSettings.IoddFinderBaseAddress = value;
                    OnPropertyChanged(nameof(IoddFinderBaseAddress));
                }
            }
        }

        /// <summary>
        /// Tells the compiler to simplify the text ids.
        /// </summary>
        public bool SimplifyTextIds
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.SimplifyTextIds;
            }
            set
            {
                if(value != ApplicationSettings_t.GetInstance().UserSettings.SimplifyTextIds)
                {
                    ApplicationSettings_t.GetInstance().UserSettings.SimplifyTextIds = value;
                    OnPropertyChanged(nameof(SimplifyTextIds));
                }
            }
        }

        /// <summary>
        /// Tells the application to ask, if a downloaded
        /// IODD can be imported after its download.
        /// </summary>
        public bool AskToImportDownloadedIodd
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.AskToImportDownloadedIodd;
            }
            set
            {
                if(value != ApplicationSettings_t.GetInstance().UserSettings.AskToImportDownloadedIodd)
                {
                    ApplicationSettings_t.GetInstance().UserSettings.AskToImportDownloadedIodd = value;
                    OnPropertyChanged(nameof(AskToImportDownloadedIodd));
                }
            }
        }

        /// <summary>
        /// Tells the IODD editor to automatically increase
        /// the document version on build.
        /// </summary>
        public bool AutoIncreaseDocumentVersion
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.AutoIncreaseDocumentVersion;
            }
            set
            {
                if(value != ApplicationSettings_t.GetInstance().UserSettings.AutoIncreaseDocumentVersion)
                {
                    ApplicationSettings_t.GetInstance().UserSettings.AutoIncreaseDocumentVersion = value;
                    OnPropertyChanged(nameof(AutoIncreaseDocumentVersion));
                }
            }
        }

        /// <summary>
        /// Tells the application to ask the user,
        /// if the IODD should be built if errors
        /// occured.
        /// </summary>
        public bool AskBuildWithErrors
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.AskBuildWithErrors;
            }
            set
            {
                if(value != ApplicationSettings_t.GetInstance().UserSettings.AskBuildWithErrors)
                {
                    ApplicationSettings_t.GetInstance().UserSettings.AskBuildWithErrors = value;
                    OnPropertyChanged(nameof(AskBuildWithErrors));
                }
            }
        }

        /// <summary>
        /// Tells the compiler to add a stamp on build.
        /// </summary>
        public bool WriteStampOnBuild
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.WriteStampOnBuild;
            }
            set
            {
                if (value != ApplicationSettings_t.GetInstance().UserSettings.WriteStampOnBuild)
                {
                    ApplicationSettings_t.GetInstance().UserSettings.WriteStampOnBuild = value;
                    OnPropertyChanged(nameof(WriteStampOnBuild));
                }
            }
        }

        /// <summary>
        /// Gets / sets the number format.
        /// </summary>
        public int NumberFormat
        {
            get
            {
                // The enum is exposed as an int so that an index-based control can bind to it. The
                // enum's numeric values must line up with the order of the choices in the view.
                return (int)ApplicationSettings_t.GetInstance().UserSettings.NumberFormat;
            }
            set
            {
                // The cast from int to NumberFormat does not check the range. An index with no
                // matching enum member is stored as that raw number.
                if((int)value != (int)ApplicationSettings_t.GetInstance().UserSettings.NumberFormat)
                {
                    ApplicationSettings_t.GetInstance().UserSettings.NumberFormat = (NumberFormat)value;
                    OnPropertyChanged(nameof(this.NumberFormat));
                    // PropertyChanged refreshes only this binding. Other views that display
                    // numbers subscribe to UserInterfaceRefreshRequired to redraw in the new
                    // format, which is why it is raised after the setting is stored. With no
                    // subscriber, the null-conditional call does nothing.
                    UserInterfaceRefreshRequired?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets / sets the theme.
        /// </summary>
        public int Theme
        {
            get
            {
                return (int)ApplicationSettings_t.GetInstance().UserSettings.ApplicationTheme;
            }
            set
            {
                // Check if a new theme was selected
                if ((int)value != (int)ApplicationSettings_t.GetInstance().UserSettings.ApplicationTheme)
                {
                    // Store the theme first. The switch below reads it back from the settings, so
                    // the applied style always matches the stored value.
                    ApplicationSettings_t.GetInstance().UserSettings.ApplicationTheme = (Enums.AppTheme)value;

                    // Every theme uses the BaseLight base; only the accent changes. The accent
                    // names are passed by string to MahApps, so a misspelled name is not caught at
                    // compile time.
                    switch (ApplicationSettings_t.GetInstance().UserSettings.ApplicationTheme)
                    {
                        // Grey maps to the Steel accent, the same one used by the default branch.
                        case Enums.AppTheme.Grey:
                            MahApps.Metro.ThemeManager.ChangeAppStyle(System.Windows.Application.Current, MahApps.Metro.ThemeManager.GetAccent("Steel"), MahApps.Metro.ThemeManager.GetAppTheme("BaseLight"));
                            break;

                        case Enums.AppTheme.Blue:
                            MahApps.Metro.ThemeManager.ChangeAppStyle(System.Windows.Application.Current, MahApps.Metro.ThemeManager.GetAccent("Blue"), MahApps.Metro.ThemeManager.GetAppTheme("BaseLight"));
                            break;

                        case Enums.AppTheme.Green:
                            MahApps.Metro.ThemeManager.ChangeAppStyle(System.Windows.Application.Current, MahApps.Metro.ThemeManager.GetAccent("Green"), MahApps.Metro.ThemeManager.GetAppTheme("BaseLight"));
                            break;

                        // Any value outside the listed themes, including an out-of-range int from
                        // the binding, falls back to Steel. The stored setting keeps the raw
                        // value.
                        default:
                            MahApps.Metro.ThemeManager.ChangeAppStyle(System.Windows.Application.Current, MahApps.Metro.ThemeManager.GetAccent("Steel"), MahApps.Metro.ThemeManager.GetAppTheme("BaseLight"));
                            break;
                    }

                    // Raised after the style is applied to the whole application. A handler
                    // reacting to Theme therefore sees the new accent already active.
                    OnPropertyChanged(nameof(this.Theme));
                }
            }
        }

        //
        // Naming patterns
        //

        /// <summary>
        /// Gets / sets the datatype id prefix.
        /// </summary>
        public string DatatypeIdPrefix
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.DatatypePrefix;
            }
            set
            {
                // Empty input is ignored, so a prefix can never be cleared through this property.
                // There is no equality check, and each prefix is stored on its own without
                // comparison to the other prefixes.
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.DatatypePrefix = value;
                    OnPropertyChanged(nameof(DatatypeIdPrefix));
                }
            }
        }

        /// <summary>
        /// Gets / sets the variable id prefix.
        /// </summary>
        public string VariableIdPrefix
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.VariablePrefix;
            }
            set
            {
                // Same rule as the datatype prefix: null or empty input keeps the previous value
                // and raises no notification.
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.VariablePrefix = value;
                    OnPropertyChanged(nameof(VariableIdPrefix));
                }
            }
        }

        /// <summary>
        /// Gets / sets the process data id prefix.
        /// </summary>
        public string ProcessDataIdPrefix
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.ProcessDataPrefix;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.ProcessDataPrefix = value;
                    OnPropertyChanged(nameof(ProcessDataIdPrefix));
                }
            }
        }

        /// <summary>
        /// Gets / sets the process data input id prefix.
        /// </summary>
        public string ProcessDataInputIdPrefix
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.ProcessDataInputPrefix;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.ProcessDataInputPrefix = value;
                    OnPropertyChanged(nameof(ProcessDataInputIdPrefix));
                }
            }
        }

        /// <summary>
        /// Gets / sets the process data output id prefix.
        /// </summary>
        public string ProcessDataOutputIdPrefix
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.ProcessDataOutputPrefix;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.ProcessDataOutputPrefix = value;
                    OnPropertyChanged(nameof(ProcessDataOutputIdPrefix));
                }
            }
        }

        /// <summary>
        /// Gets / sets the menu id prefix.
        /// </summary>
        public string MenuIdPrefix
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.MenuPrefix;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.MenuPrefix = value;
                    OnPropertyChanged(nameof(MenuIdPrefix));
                }
            }
        }

        /// <summary>
        /// Gets / sets the text ref prefix.
        /// </summary>
        public string TextRefPrefix
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.TextRefPrefix;
            }
            set
            {
                // The text reference prefixes follow the same pattern. Each one is kept separately
                // in the user settings and notified only under its own name.
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.TextRefPrefix = value;
                    OnPropertyChanged(nameof(TextRefPrefix));
                }
            }
        }

        /// <summary>
        /// Gets / sets the text ref name prefix.
        /// </summary>
        public string TextRefNamePrefix
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.TextRefNamePrefix;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.TextRefNamePrefix = value;
                    OnPropertyChanged(nameof(TextRefNamePrefix));
                }
            }
        }

        /// <summary>
        /// Gets / sets the text ref description prefix.
        /// </summary>
        public string TextRefDescriptionPrefix
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.TextRefDescriptionPrefix;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.TextRefDescriptionPrefix = value;
                    OnPropertyChanged(nameof(TextRefDescriptionPrefix));
                }
            }
        }

        /// <summary>
        /// Gets / sets the IOLFW package output directory.
        /// </summary>
        public string IolfwPackageOutputDirectory
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageSaveDirectory;
            }
            set
            {
                // Stored as given, even if the directory is missing. The colour and tooltip below
                // report that on their next read.
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageSaveDirectory = value;
                    OnPropertyChanged(nameof(IolfwPackageOutputDirectory));
                    OnPropertyChanged(nameof(IolfwPackageOutputDirectoryValid));
                    OnPropertyChanged(nameof(IolfwPackageOutputDirectoryToolTip));
                }
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the package output directory.
        /// </summary>
        public Brush IolfwPackageOutputDirectoryValid
        {
            // Only existence sets the colour. Writability is reported in the tooltip only.
            get
            {
                // Check if the directory exists
                if (!System.IO.Directory.Exists(IolfwPackageOutputDirectory))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the package output directory.
        /// </summary>
        public string IolfwPackageOutputDirectoryToolTip
        {
            get
            {
                // Check if the directory exists
                if (!System.IO.Directory.Exists(IolfwPackageOutputDirectory))
                {
                    return string.Format("The IOLFW package output / save directory does not exists.");
                }

                // Check if the directory is writable
                if (!Utility.IsDirectoryWritable(IolfwPackageOutputDirectory, false))
                {
                    return string.Format("The IOLFW package output / save directory is not writable for the current user.");
                }

                // Return the tool tip
                return "The directory where all the created IOLFW packages will be stored.";
            }
        }

        /// <summary>
        /// Gets / sets the IOLFW package extract directory.
        /// </summary>
        public string IolfwPackageExtractDirectory
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory = value;
                    OnPropertyChanged(nameof(IolfwPackageExtractDirectory));
                    OnPropertyChanged(nameof(IolfwPackageExtractDirectoryValid));
                    OnPropertyChanged(nameof(IolfwPackageExtractDirectoryToolTip));
                }
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the package extract directory.
        /// </summary>
        public Brush IolfwPackageExtractDirectoryValid
        {
            // Only existence sets the colour, as for the package output directory. A read-only
            // extract directory stays black and is flagged in the tooltip alone.
            get
            {
                // Check if the directory exists
                if (!System.IO.Directory.Exists(IolfwPackageExtractDirectory))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the package extract directory.
        /// </summary>
        public string IolfwPackageExtractDirectoryToolTip
        {
            get
            {
                // Check if the directory exists
                if (!System.IO.Directory.Exists(IolfwPackageExtractDirectory))
                {
                    return string.Format("The IOLFW package extract directory does not exists.");
                }

                // Check if the directory is writable
                if (!Utility.IsDirectoryWritable(IolfwPackageExtractDirectory, false))
                {
                    return string.Format("The IOLFW package extract directory is not writable for the current user.");
                }

                // Return the tool tip
                return "The temporary directory where the IOLFW package will be extracted.";
            }
        }

        /// <summary>
        /// Gets / sets the project template directory.
        /// </summary>
        public string TemplateDirectory
        {
            get
            {
                return ApplicationSettings_t.GetInstance().UserSettings.TemplateDirectory;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApplicationSettings_t.GetInstance().UserSettings.TemplateDirectory = value;
                    OnPropertyChanged(nameof(TemplateDirectory));
                    OnPropertyChanged(nameof(TemplateDirectoryValid));
                    OnPropertyChanged(nameof(TemplateDirectoryToolTip));
                }
            }
        }

        /// <summary>
        /// Gets the color for the textbox for the template directory.
        /// </summary>
        public Brush TemplateDirectoryValid
        {
            // Only existence sets the colour. The tooltip below also checks writability and
            // returns the first failing condition.
            get
            {
                // Check if the directory exists
                if (!System.IO.Directory.Exists(TemplateDirectory))
                {
                    return Brushes.Red;
                }

                // Return the default brush color
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Gets the tooltip for the template directory.
        /// </summary>
        public string TemplateDirectoryToolTip
        {
            // Existence is checked before writability, so a missing template directory is never
            // reported as not writable.
            get
            {
                // Check if the directory exists
                if (!System.IO.Directory.Exists(TemplateDirectory))
                {
                    return string.Format("The template directory does not exists.");
                }

                // Check if the directory is writable
                if (!Utility.IsDirectoryWritable(TemplateDirectory, false))
                {
                    return string.Format("The template directory is not writable for the current user.");
                }

                // Return the tool tip
                return "The directory where the project templates will be stored.";
            }
        }

        #endregion Properties

    }
}
