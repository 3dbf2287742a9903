/*
 * Exercises the editor's project object without its windows. The tests open the shared test IODD,
 * check it, turn it back into XML, save and reopen it, and reject files that are no IODD. They
 * also derive the device name part of the file name and build with the checker stub or with
 * language files. A helper opens the test IODD into a new project with a fresh main window view
 * model for each test, and any open error becomes the assertion message.
 */
using System.IO;
using System.Linq;
using System.Xml;
using IODDCheckerWrapper;
using IODDCheckerWrapper.Types;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.Tests.IOLinkIODD;
using Xunit;

namespace SolvoTra.Tests.IODDEditor
{
    /// <summary>
    /// What the editor's main window does with an IODD apart from its views: open, check, save, build.
    /// </summary>
    [Collection(IoddCollection.Name)]
    public class IoddProjectTests
    {
        private static IoddProject_t OpenTestIodd()
        {
            var project = new IoddProject_t(new MainWindowViewModel_t());
            Assert.True(project.Open(StandardDefinitionsFixture.TestIodd, new StandardsSettings_t(), out string error), error);
            return project;
        }

        [Fact]
        public void OpenCheckAndSaveGiveAnIoddThatParsesToTheSameContent()
        {
            IoddProject_t project = OpenTestIodd();

            var issues = project.Check();
            // Check both returns the issues and stores them in the view model. The view model's
            // error count includes only Error-type issues.
            Assert.Equal(issues, project.ViewModel.Issues);
            Assert.Equal(issues.Count(x => x.Type == IssueType.Error), project.ViewModel.ErrorCount);
            Assert.Equal("Test-Device-IODD1.1", project.ViewModel.ProjectName);

            // the main window puts the menu view's user interface back into the model before each check and save
            string written = project.ToXmlDocument().OuterXml;
            project.SetUserInterface(new IOLinkUserInterface_t(project.Iodd.UserInterface));
            // Setting a copy of the model's own user interface must leave the XML unchanged.
            Assert.Equal(written, project.ToXmlDocument().OuterXml);

            string saved = Path.Combine(TestPaths.TempFolder(), "Saved-Device-IODD1.1.xml");
            project.Save(saved);
            var again = new IoddProject_t(new MainWindowViewModel_t());
            Assert.True(again.Open(saved, new StandardsSettings_t(), out string error), error);

            // Reopening the saved file gives exactly the same XML, and the recent files list puts
            // the newest path first.
            Assert.Equal(project.ToXmlDocument().OuterXml, again.ToXmlDocument().OuterXml);
            Assert.Equal(saved, again.ViewModel.ProjectPath);
            Assert.Equal(new[] { saved, StandardDefinitionsFixture.TestIodd }, project.ViewModel.RecentFiles.Select(x => x.FilePath));
        }

        [Fact]
        public void ThePreoperateTypeChosenIsWrittenIntoTheMSequenceCapability()
        {
            var communication = new CommunicationViewModel_t();

            communication.PreoperateType = PreoperateModeType.Type_1_V_8OD;

            // Bits 4 and 5 of the M-sequence capability hold the preoperate M-sequence code. For
            // Type_1_V with 8 on-request octets the code is 2, hence 0x20 under the mask 0x30.
            Assert.Equal(0x20, communication.MsequenceCapability & 0x30);
        }

        [Fact]
        public void AFileThatIsNotAnIoddGivesTheErrorMessageAndKeepsTheOpenIodd()
        {
            IoddProject_t project = OpenTestIodd();
            string folder = TestPaths.TempFolder();
            string text = Path.Combine(folder, "notes.txt");
            string broken = Path.Combine(folder, "Broken-IODD1.1.xml");
            File.WriteAllText(text, "no IODD");
            File.WriteAllText(broken, "<IODevice>");

            Assert.False(project.Open(text, new StandardsSettings_t(), out string error));
            // For a wrongly named file, the error names the expected name ending.
            Assert.Contains("-IODD1.1.xml", error);
            Assert.False(project.Open(broken, new StandardsSettings_t(), out error));
            Assert.False(string.IsNullOrEmpty(error));
            // Both failed opens leave the earlier project's name and its vendor id, 888, in place.
            Assert.Equal("Test-Device-IODD1.1", project.ViewModel.ProjectName);
            Assert.Equal(888, project.Iodd.DeviceIdentity.VendorId);
        }

        [Fact]
        public void TheDeviceInfoGivesBuildTheDeviceNameWithGermanUmlautsReplaced()
        {
            IoddProject_t project = OpenTestIodd();
            var viewModel = new DeviceInfoViewModel_t("Test-Device-IODD1.1", project.Iodd.DocumentInfo, project.Iodd.DeviceIdentity, null);
            Assert.Equal("Test Device", viewModel.IoddFileNameDeviceNamePart);

            viewModel.DeviceIdentity = new DeviceIdentity_t { DeviceName = new TextRef_t("Drucksensor Größe Ü1") };
            // Assigning a new identity recomputes the name part: ö becomes oe, ß becomes ss and Ü
            // becomes Ue.
            Assert.Equal("Drucksensor Groesse Ue1", viewModel.IoddFileNameDeviceNamePart);
        }

        [Fact]
        public void BuildWritesTheIoddAndTheCheckerProgramStampsIt()
        {
            IoddProject_t project = OpenTestIodd();
            var settings = new ApplicationSettings_t();
            settings.Standards.CheckerV11Path = TestPaths.Stub("IODDChecker");
            string output = TestPaths.TempFolder();

            // The stub checker writes the stamp into the built file. The file's crc attribute is
            // then non-empty, and the file passes a CRC-only check.
            Assert.Equal(CheckerResult.Ok, project.Build(output, "Built-Device-IODD1.1", settings, out string report));

            string built = Path.Combine(output, "Built-Device-IODD1.1.xml");
            Assert.Equal(new[] { built }, project.ViewModel.GeneratedFiles);
            var document = new XmlDocument();
            document.Load(built);
            Assert.NotEqual(string.Empty, document.GetElementsByTagName("Stamp")[0].Attributes["crc"].Value);
            Assert.Equal(CheckerResult.Ok, IODDChecker.Validate(built, new CheckerProperties { CrcOnly = true }, CheckerVersion.V11, out report));

            settings.Standards.CheckerV11Path = string.Empty;
            // With no checker path, Build gives no result at all and explains why in the report.
            Assert.Null(project.Build(output, "Built-Device-IODD1.1", settings, out report));
            Assert.Contains("no IODD checker program", report);
        }

        [Fact]
        public void BuildWritesSeparateLanguageFilesAndSimplifiedTextIdsThatParseAgain()
        {
            IoddProject_t project = OpenTestIodd();
            var settings = new ApplicationSettings_t();
            settings.UserSettings.UseSeparateLanguageFiles = true;
            settings.UserSettings.SimplifyTextIds = true;
            string output = TestPaths.TempFolder();

            project.Build(output, "Lang-Device-IODD1.1", settings, out _);

            Assert.True(File.Exists(Path.Combine(output, "Lang-Device-IODD1.1-de.xml")));
            IOLinkDeviceDescription_t built = IODDHandler_t.Parse(Path.Combine(output, "Lang-Device-IODD1.1.xml"), out string error);
            Assert.True(built != null, error);
            // With SimplifyTextIds the built file's text ids are renumbered, yet the parsed device
            // name still resolves to the same text.
            Assert.Matches("^TI_[0-9]+$", built.DeviceIdentity.DeviceName.TextId);
            Assert.Equal("Test Device", built.DeviceIdentity.DeviceName.Value);
            // SetNewLanguage takes no description, so it switches the IODD that IODDHandler_t
            // parsed last, here the built one, to German.
            Assert.Equal("Testgerät", IODDHandler_t.SetNewLanguage(Languages.DE, out error).DeviceIdentity.DeviceName.Value);
            Assert.Equal(2, project.Texts.Languages.Count);
        }
    }
}
