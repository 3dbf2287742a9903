using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using IODDCheckerWrapper;
using IODDCheckerWrapper.Types;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODDSimplifier;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// The open IODD and what the main window does with it apart from its views: open it (the standard definitions
    /// loaded first), check it with the rule checker, save it and build it (written, then checked and stamped by the
    /// IODD checker program). The state the window shows is kept in its <see cref="MainWindowViewModel_t"/>.
    /// </summary>
    public sealed class IoddProject_t
    {
        /// <summary>
        /// The window's view model: project name and path, recent files, issues, generated files.
        /// </summary>
        public MainWindowViewModel_t ViewModel { get; }

        /// <summary>
        /// The IODD model; the editor's views write their sections back into it before a check, save or build.
        /// </summary>
        public IOLinkDeviceDescription_t Iodd { get; private set; }

        /// <summary>
        /// The texts of the IODD. The model resolves and writes texts through the shared
        /// <see cref="IOLinkDeviceDescriptionBase_t.ExternalTextCollection"/>, which parsing another IODD (an import) replaces.
        /// </summary>
        public ExternalTextCollection_t Texts { get; set; }

        /// <summary>
        /// The IODD file; null before the first open.
        /// </summary>
        public string FilePath { get; private set; }

        public IoddProject_t(MainWindowViewModel_t viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        /// <summary>
        /// Sets the parser up and loads the standard definitions and the system command definitions named in the settings.
        /// </summary>
        public static bool LoadStandardDefinitions(StandardsSettings_t standards, out string errorMessage)
        {
            Extensions.SetupParser();
            IODDHandler_t.ParseStandardDefinition(standards.StandardDefinitionV11Path, standards.StandardDefinitionV101Path, standards.StandardUnitDefinitionV11Path);
            SystemCommandDefinitionsParser_t.Parse(standards.IODD_SystemCommandDefinitions_V113);

            errorMessage = IODDHandler_t.IsStandardDefinitionsLoaded()
                ? string.Empty
                : $"The standard definitions could not be read ({standards.StandardDefinitionV11Path}, {standards.StandardDefinitionV101Path}, {standards.StandardUnitDefinitionV11Path}).";
            return errorMessage.Length == 0;
        }

        /// <summary>
        /// Opens an IODD: loads the standard definitions from the settings if they are not loaded, parses the file
        /// and counts its text references. On failure the open IODD stays as it was.
        /// </summary>
        public bool Open(string path, StandardsSettings_t standards, out string errorMessage)
        {
            if (!IODDHandler_t.IsStandardDefinitionsLoaded() && !LoadStandardDefinitions(standards, out errorMessage))
            {
                return false;
            }

            IOLinkDeviceDescription_t iodd;
            XmlDocument document;
            try
            {
                iodd = IODDHandler_t.Parse(path, out errorMessage);
                document = iodd == null ? null : XmlHelper.LoadXml(path);
            }
            catch (Exception ex)
            {
                iodd = null;
                document = null;
                errorMessage = ex.Message;
            }

            if (iodd == null)
            {
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = $"The file '{path}' could not be read as an IODD.";
                }
                return false;
            }

            Iodd = iodd;
            Texts = IOLinkDeviceDescriptionBase_t.ExternalTextCollection;
            TextRefCounter.Count(document);
            SetFilePath(Path.GetFullPath(path));
            ViewModel.BuildEnabled = true;
            ViewModel.SetIssues(new List<Issue_t>());
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Checks the IODD with every rule checker (with the settings last handed to them) and shows the issues.
        /// </summary>
        public List<Issue_t> Check()
        {
            UseTexts();
            List<Issue_t> issues = RuleChecker_t.Validate(Iodd);
            ViewModel.SetIssues(issues);
            return issues;
        }

        /// <summary>
        /// Puts the editor's user interface into the model: written and read back, so that its references resolve
        /// in the IODD's variables and process data as a parsed one's do.
        /// </summary>
        public void SetUserInterface(IOLinkUserInterface_t userInterface)
        {
            XmlNode node = userInterface.ToXmlNode(new XmlDocument(), Iodd.CommNetworkProfile.IoLinkRevision);
            Iodd.UserInterface = new UserInterface_t(node, Iodd.VariableCollection, Iodd.ProcessDataCollection);
        }

        /// <summary>
        /// The IODD as an XML document (the model's <c>ToXmlNode</c>).
        /// </summary>
        public XmlDocument ToXmlDocument()
        {
            UseTexts();
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
            document.AppendChild(Iodd.ToXmlNode(document));
            return document;
        }

        /// <summary>
        /// Writes the IODD to a file, which becomes the project's file.
        /// </summary>
        public void Save(string path)
        {
            ToXmlDocument().Save(path);
            SetFilePath(Path.GetFullPath(path));
            ViewModel.WasSavedBefore = true;
        }

        /// <summary>
        /// Builds the IODD: writes it into the output directory under the given name, then has the IODD checker program
        /// of its version (the paths of the settings) check it, and write its stamp when the settings ask for it.
        /// </summary>
        /// <param name="outputDirectory">The folder of the built IODD.</param>
        /// <param name="fileName">The IODD's file name without extension (Vendor-Device-Date-IODD1.1).</param>
        /// <param name="settings">The user settings (stamp, warnings, test cases) and the checker programs' paths.</param>
        /// <param name="report">The checker program's output, or why it did not run.</param>
        /// <returns>The checker program's result; null when no checker program is set for the IODD's version.</returns>
        public CheckerResult? Build(string outputDirectory, string fileName, ApplicationSettings_t settings, out string report)
        {
            Directory.CreateDirectory(outputDirectory);
            string path = Path.Combine(outputDirectory, fileName + ".xml");
            List<Language_t> languageFiles = new List<Language_t>();
            XmlDocument document;
            if (settings.UserSettings.UseSeparateLanguageFiles && Texts != null)
            {
                languageFiles.AddRange(Texts.Languages.Skip(1));
                Texts.Languages.RemoveRange(1, languageFiles.Count);
            }
            try
            {
                document = ToXmlDocument();
            }
            finally
            {
                Texts?.Languages.AddRange(languageFiles);
            }
            if (settings.UserSettings.InsertApplicationInfo)
            {
                document.InsertBefore(document.CreateComment($" Built with {AppConstants.ProductName} {typeof(IoddProject_t).Assembly.GetName().Version} "), document.DocumentElement);
            }
            List<string> textIds = settings.UserSettings.SimplifyTextIds && Texts != null ? Texts.PrimaryLanguage.TextCollection.Keys.ToList() : null;
            Save(document, path, textIds);
            foreach (Language_t language in languageFiles)
            {
                // A language file beside the IODD: <IODD name>-<language>.xml
                XmlDocument languageDocument = new XmlDocument();
                languageDocument.AppendChild(languageDocument.CreateXmlDeclaration("1.0", "utf-8", null));
                XmlNode root = languageDocument.AppendChild(languageDocument.CreateElement("IODDLanguage", IODD_Constants.DefaultNamespaceUri));
                root.AppendChild(languageDocument.CreateElement(ExternalTextCollection_t.NodeName, IODD_Constants.DefaultNamespaceUri))
                    .AppendChild(language.ToXmlNode(languageDocument, ExternalTextCollection_t.ElementLanguage));
                Save(languageDocument, Path.Combine(outputDirectory, $"{fileName}-{language.Language.ToString().ToLowerInvariant()}.xml"), textIds);
            }
            if (!ViewModel.GeneratedFiles.Contains(path))
            {
                ViewModel.GeneratedFiles.Add(path);
            }

            CheckerVersion version = IODDChecker.GetIODDCheckerVersion(path, Iodd.VariableCollection.IsV113Device());
            string checkerPath = version == CheckerVersion.V10 ? settings.Standards.CheckerV101Path : version == CheckerVersion.V11 ? settings.Standards.CheckerV11Path : settings.Standards.CheckerV113Path;
            if (string.IsNullOrEmpty(checkerPath) || !File.Exists(checkerPath))
            {
                report = $"The IODD was written to '{path}'; no IODD checker program is set for {version} in the build settings.";
                return null;
            }

            IODDChecker.IoddV101CheckerPath = settings.Standards.CheckerV101Path;
            IODDChecker.IoddV11CheckerPath = settings.Standards.CheckerV11Path;
            IODDChecker.IoddV113CheckerPath = settings.Standards.CheckerV113Path;

            CheckerProperties properties = new CheckerProperties
            {
                WriteStamp = settings.UserSettings.WriteStampOnBuild,
                ShowWarnings = settings.UserSettings.ShowIoddCheckerWarnings,
                OutputTestCases = settings.UserSettings.ShowIoddCheckerTestCases
            };
            return IODDChecker.Validate(path, properties, version, out report);
        }

        /// <summary>
        /// Writes a built document, its text ids replaced by TI_n (the same n in the IODD and its language files) when a list is given.
        /// </summary>
        private static void Save(XmlDocument document, string path, List<string> textIds)
        {
            if (textIds != null)
            {
                IODDExtensions.SimplifyXml(document, textIds);
            }
            document.Save(path);
        }

        private void SetFilePath(string path)
        {
            FilePath = path;
            ViewModel.ProjectPath = path;
            ViewModel.ProjectName = Path.GetFileNameWithoutExtension(path);
            ViewModel.AddRecentFile(new RecentFile_t(path));
        }

        private void UseTexts()
        {
            if (Texts != null)
            {
                IOLinkDeviceDescriptionBase_t.ExternalTextCollection = Texts;
            }
        }
    }
}
