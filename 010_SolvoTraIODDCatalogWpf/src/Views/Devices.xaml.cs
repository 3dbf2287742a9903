/*
 * Lets the user browse a catalog of device description XML files kept in a repository, import
 * single files or whole folders, remove entries, and choose a device with one of its variants and
 * languages before the hosting MainWindow is closed. Every import runs through IsIoddValid, which
 * applies the optional external checker and CRC check set in settings. It then checks for a
 * duplicate by vendor id, device id and CRC, optionally copies the files into a per-file folder,
 * and inserts an entry into the repository. BuildIoddTree rebuilds the tree from the repository
 * after each change and always clears the current selection. Selecting a file node parses it,
 * fills the variant and language combo boxes, picks a connection, loads the pictures and passes
 * them to DeviceInfoUserControl. SearchForDevice, DeviceExists and GetIODDFiles let other code
 * query the catalog, and SearchForDevice serializes its parsing through a mutex.
 */
namespace SolvoTra.IODDCatalogWpf.Views
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using IODDCheckerWrapper;
    using IODDCheckerWrapper.Types;
    using Microsoft.Win32;
    using Models;
    using Resources;
    using SolvoTra.IODDCatalogWpf.Helper;
    using SolvoTra.IODDCatalogWpf.ViewModels;
    using SolvoTra.IOLink.IODD;
    using DIO = System.IO;
    using IODD = Models.IODD_t;

    /// <summary>
    /// Interaction logic for Devices.xaml
    /// </summary>
    public partial class Devices : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Devices"/> class.
        /// </summary>
        public Devices()
        {
            // InitializeComponent has to run first, because InitializeDevices clears the combo
            // boxes, resets DeviceInfoUserControl and reads the tree view, and all of these are
            // created from the XAML.
            InitializeComponent();
            InitializeDevices();
        }

        /// <summary>
        /// Shared by every method. It holds the repository of imported entries and the tree items
        /// the view binds to, is created in InitializeDevices and is also set as the DataContext.
        /// </summary>
        private DevicesViewModel_t _deviceViewModel;
        /// <summary>
        /// Only SearchForDevice takes this mutex, around loading the standard definitions and
        /// parsing one file, so concurrent searches do not parse at the same time.
        /// </summary>
        private Mutex _parseIoddMutex;

        /// <summary>
        /// Identifies whether the Catalog was closed by Ok or Cancel button press.
        /// </summary>
        public bool ClosedByIODDSelection { get; private set; }
        /// <summary>
        /// Gets the selected IO-Link Device description.
        /// </summary>
        /// <value>
        /// The selected IO-Link Device description.
        /// </value>
        public SolvoTra.IOLink.IODD.Types.IOLinkDeviceDescription_t SelectedIodd { get; private set; }
        /// <summary>
        /// Gets the selected IO-Link Device's Device Variant.
        /// </summary>
        /// <value>
        /// The selected IO-Link Device's Device Variant.
        /// </value>
        public SolvoTra.IOLink.IODD.Types.DeviceVariant_t DeviceVariant { get; private set; }
        /// <summary>
        /// Gets the Vendor logo bitmap.
        /// </summary>
        /// <value>
        /// The Vendor logo bitmap.
        /// </value>
        public System.Drawing.Bitmap VendorLogo { get; private set; }
        /// <summary>
        /// Gets the device symbol bitmap.
        /// </summary>
        /// <value>
        /// The device symbol bitmap.
        /// </value>
        public System.Drawing.Bitmap DeviceSymbol { get; private set; }
        /// <summary>
        /// Gets the Device Icon bitmap.
        /// </summary>
        /// <value>
        /// The Device icon bitmap.
        /// </value>
        public System.Drawing.Bitmap DeviceIcon { get; private set; }
        /// <summary>
        /// Gets the selected Connection of the device.
        /// </summary>
        /// <value>
        /// The selected Connection of the device..
        /// </value>
        public SolvoTra.IOLink.IODD.Types.Connection_t Connection { get; private set; }
        /// <summary>
        /// Gets the connection symbol bitmap.
        /// </summary>
        /// <value>
        /// The connection symbol bitmap.
        /// </value>
        public System.Drawing.Bitmap ConnectionSymbol { get; private set; }

        /// <summary>
        /// Handles the Click event of the ImportIoddButton control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportIoddButton_Click(object sender, RoutedEventArgs e)
        {
            // Import is refused when the database file named in settings does not exist, and the
            // file dialog is never opened in that case.
            if (!File.Exists(MainWindow.Settings.XmlDataBaseLocation))
            {
                MessageBox.Show(TextResources.dataBaseNotFoundString, TextResources.dataBaseNotFoundCaptionString, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The filter admits any .xml file, but ImportIodd only processes names ending in
            // -IODD1.1.xml or -IODD1.0.1.xml; for any other name it does nothing beyond rebuilding
            // the tree.
            OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog()
            {
                Title = "Select IODD",
                FileName = string.Empty,
                Filter = "IODD XML file (*.xml)|*.xml"
            };

            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value && File.Exists(dialog.FileName))
            {
                try
                {
                    // overWrite is false, so a file whose vendor id, device id and CRC match an
                    // existing entry is reported as already present instead of replacing it.
                    // Copying follows the CopyIodd setting, and message boxes are enabled.
                    ImportIodd(dialog.FileName, false, MainWindow.Settings.CopyIodd, true);
                    // ImportIodd returns before its own rebuild on the copy path and on the
                    // already-exists path, so the tree is rebuilt here in every case that does not
                    // throw.
                    BuildIoddTree();
                }
                catch (NullReferenceException ex)
                {
                    // For a NullReferenceException the full ToString text, including the stack
                    // trace, is shown. All other exceptions show only Message. Placeholder {1}
                    // puts a line break before the message text.
                    MessageBox.Show(String.Format("Not handled exception occurred while importing the IODD...{1}The error message is: {0}.", ex.ToString(), Environment.NewLine), "Error");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(String.Format("Not handled exception occurred while importing the IODD...{1}The error message is: {0}.", ex.Message, Environment.NewLine), "Error");
                }
            }
        }

        /// <summary>
        /// Handles the event when the device is selected in the device tree view by
        /// opening it on double click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IoddTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // SelectIodd returns true for any file node, even when the file was missing or failed
            // to parse. SelectedIodd is therefore checked separately so the catalog only closes
            // with a real selection.
            if (SelectIodd())
            {
                if (SelectedIodd != null)
                {
                    // Records that a device was chosen and closes the MainWindow. SelectedIodd,
                    // DeviceVariant, Connection and the pictures stay readable on this control
                    // afterwards.
                    CloseIoddCatalog(true);
                }
            }
        }

        /// <summary>
        /// Handles the event when the device is selected in the device tree view by
        /// clicking Ok button- opens the device.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectIoddButton_Click(object sender, RoutedEventArgs e)
        {
            // Same path as the double-click handler: it closes only when a file node is selected
            // and it parsed successfully.
            if (SelectIodd())
            {
                if (SelectedIodd != null)
                {
                    CloseIoddCatalog(true);
                }
            }
        }

        /// <summary>
        /// Handles the event when the device is selected in the device tree view by
        /// clicking on the device.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IoddTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A single click only fills the detail panel, and the return value is ignored because
            // nothing is closed here.
            SelectIodd();
        }

        /// <summary>
        /// Handles the Click event of the RemoveIoddButton control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveIoddButton_Click(object sender, RoutedEventArgs e)
        {
            // Removes one file entry. When the node is the currently shown device it is deselected
            // first, so the detail panel does not keep showing a deleted entry. The entity is
            // built from the path with zero and empty fields, and XmlHelper.Parse reads the rest
            // from the file before Delete is called.
            void RemoveIodd(FileTreeItem_t ioddNode)
            {
                // With nothing selected the null-conditional yields null and ?? false skips the
                // deselect. Equals compares the path strings exactly.
                if (SelectedIodd?.IoddLocation.Equals(ioddNode.IoddPath) ?? false)
                {
                    DeselectSelectedIodd();
                }
                var iodd = new BasicEntity_t(ioddNode.IoddPath, 0, "", 0, 0, default(DateTime));
                XmlHelper.Parse(ref iodd);
                _deviceViewModel.Repository.Delete(iodd);
            }

            // For a file node, only that entry is removed. For a folder node, the direct file
            // children and the file children of any child folders are removed, two levels in all;
            // folders nested deeper are not walked.
            if (ioddTreeView.SelectedItem is FileTreeItem_t selectedIoddNode)
            {
                RemoveIodd(selectedIoddNode);
                BuildIoddTree();
            }
            else if (ioddTreeView.SelectedItem is FolderTreeItem_t selectedVendorNode)
            {
                // The tree is rebuilt once after the loop rather than per item, because
                // BuildIoddTree replaces the Items collection that is being enumerated here.
                foreach (var item in ((FolderTreeItem_t)ioddTreeView.SelectedItem).Items)
                {
                    if (item is FileTreeItem_t ioddNode)
                    {
                        RemoveIodd(ioddNode);
                    }
                    else if (item is FolderTreeItem_t deviceFamilyNode)
                    {
                        foreach (var childItem in deviceFamilyNode.Items)
                        {
                            if (childItem is FileTreeItem_t childIoddNode)
                            {
                                RemoveIodd(childIoddNode);
                            }
                        }
                    }
                }
                BuildIoddTree();
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the DeviceVariantsComboBox control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceVariantsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem becomes null whenever the combo box items are cleared in
            // DeselectSelectedIodd or SelectIodd, so those clears do not reach SelectedIodd here.
            if (deviceVariantsComboBox.SelectedItem != null)
            {
                // The combo box items are ProductId strings added by SelectIodd, so the variant is
                // looked up by that text. The connection is the first whose ProductRefs contains
                // the same ProductId, or null when none does, which LoadIoddPictures treats as no
                // connection symbol.
                DeviceVariant = SelectedIodd.DeviceBasicInfo.DeviceVariantCollection.GetDeviceVariant(deviceVariantsComboBox.SelectedItem.ToString());
                Connection = SelectedIodd.CommNetworkProfile.TransportLayers.PhysicalLayer.Connections.Find(x => x.ProductRefs.Exists(y => y == deviceVariantsComboBox.SelectedItem.ToString()));
                // The pictures are reloaded because the device symbol and icon depend on the
                // variant and the connection symbol depends on the connection.
                LoadIoddPictures();
                // The event args carry the whole current selection, including the freshly loaded
                // bitmaps, to the detail control in one call.
                var ea = new IoddChangedEventArgs(SelectedIodd, DeviceVariant, Connection, VendorLogo, DeviceSymbol, ConnectionSymbol, DeviceIcon);
                DeviceInfoUserControl.SetDeviceInfo(ea);
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the LanguageComboBox control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LanguageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 after the items are cleared, so no re-parse happens then. The
            // upper bound check only allows indexes that exist in Items.
            if (languageComboBox.SelectedIndex + 1 <= languageComboBox.Items.Count && languageComboBox.SelectedIndex >= 0)
            {
                string result = string.Empty;
                var path = this.SelectedIodd.IoddLocation;
                // The item text is upper-cased before Enum.Parse, which matches member names
                // case-sensitively by default, so the text must equal a Languages member name once
                // upper-cased or Parse throws. SetNewLanguage is not given the file path; it
                // returns a new description, or null with a message in result.
                SelectedIodd = IOLink.IODD.IODDHandler_t.SetNewLanguage((IOLink.IODD.Types.Languages)Enum.Parse(typeof(IOLink.IODD.Types.Languages), languageComboBox.Items[languageComboBox.SelectedIndex].ToString().ToUpper()), out result);
                // On failure SelectedIodd stays null while DeviceVariant, Connection and the
                // pictures keep their earlier values.
                if (SelectedIodd == null)
                {
                    MessageBox.Show(result);
                    return;
                }
                // The location is restored from the copy taken before the call, because
                // LoadIoddPictures resolves picture names against the folder of IoddLocation.
                SelectedIodd.IoddLocation = path;
                var deviceVariants = SelectedIodd.DeviceIdentity.DeviceVariantCollection.DeviceVariants;
                // The variant at the combo box index is kept only when the item count equals the
                // number of variants. For example, with 3 items, index 2 and 3 variants, variant 2
                // is used; with 3 items and 4 variants, variant 0 is used.
                if (deviceVariantsComboBox.SelectedIndex >= 0 && deviceVariantsComboBox.Items.Count == deviceVariants.Count)
                {
                    DeviceVariant = deviceVariants[deviceVariantsComboBox.SelectedIndex];
                }
                else
                {
                    DeviceVariant = deviceVariants[0];
                }
                // The connection is chosen by the ProductId text currently shown in the variant
                // combo box, not by the DeviceVariant just set.
                Connection = SelectedIodd.CommNetworkProfile.TransportLayers.PhysicalLayer.Connections.Find(x => x.ProductRefs.Exists(y => y == deviceVariantsComboBox.SelectedItem.ToString()));
                LoadIoddPictures();
                var ea = new IoddChangedEventArgs(SelectedIodd, DeviceVariant, Connection, VendorLogo, DeviceSymbol, ConnectionSymbol, DeviceIcon);
                DeviceInfoUserControl.SetDeviceInfo(ea);
            }
        }

        /// <summary>
        /// Handles the Click event of the ImportDirectoryButton control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportDirectoryButton_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as the single-file import: a missing database file stops the folder
            // import before any window opens.
            if (!File.Exists(MainWindow.Settings.XmlDataBaseLocation))
            {
                MessageBox.Show(TextResources.dataBaseNotFoundString, TextResources.dataBaseNotFoundCaptionString, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            try
            {
                // The import window receives this control, and the tree is rebuilt only after the
                // modal ShowDialog call returns.
                var importWindow = new ImportWindow(this);
                importWindow.ShowDialog();
                BuildIoddTree();
            }
            catch (Exception ex)
            {
                // Any exception from the import window or the rebuild is shown with its full text
                // and stack trace.
                MessageBox.Show(ex.ToString(), "Unhandled Exception");
            }
        }

        /// <summary>
        /// Handles the Click event of the ExitButton control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // false marks that the catalog was left without choosing a device, so callers reading
            // ClosedByIODDSelection can tell the two cases apart.
            CloseIoddCatalog(false);
        }

        /// <summary>
        /// Loads the iodd pictures like connection symbol, device symbol, device icon, vendor logo.
        /// </summary>
        private void LoadIoddPictures()
        {
            // Each of the four pictures is loaded in its own try block, so one missing or
            // unreadable file does not stop the others. A failure sets that picture to null
            // instead of keeping the one from the previous selection. Names are resolved relative
            // to the XML file's folder; for example, a description at C:\cat\dev\x.xml with symbol
            // sym.png resolves to C:\cat\dev\sym.png.
            try
            {
                // A null Connection or a null ConnectionSymbol name gives a null picture without
                // touching the file system.
                if (Connection != null && Connection.ConnectionSymbol != null && File.Exists(DIO.Path.Combine(DIO.Path.GetDirectoryName(this.SelectedIodd.IoddLocation), Connection.ConnectionSymbol)))
                {
                    this.ConnectionSymbol = (System.Drawing.Bitmap)LoadImageFromFile(DIO.Path.Combine(DIO.Path.GetDirectoryName(this.SelectedIodd.IoddLocation), Connection.ConnectionSymbol));
                }
                else
                {
                    this.ConnectionSymbol = null;
                }
            }
            catch
            {
                this.ConnectionSymbol = null;
            }

            try
            {
                // The vendor logo name is read from DeviceIdentity of the selected description,
                // independent of the chosen variant.
                if (this.SelectedIodd.DeviceIdentity.VendorLogo != null && File.Exists(DIO.Path.Combine(DIO.Path.GetDirectoryName(this.SelectedIodd.IoddLocation), this.SelectedIodd.DeviceIdentity.VendorLogo)))
                {
                    this.VendorLogo = (System.Drawing.Bitmap)LoadImageFromFile(DIO.Path.Combine(DIO.Path.GetDirectoryName(this.SelectedIodd.IoddLocation), this.SelectedIodd.DeviceIdentity.VendorLogo));
                }
                else
                {
                    this.VendorLogo = null;
                }
            }
            catch
            {
                this.VendorLogo = null;
            }

            try
            {
                // Device symbol and icon come from the current DeviceVariant. A null variant or a
                // null file name throws inside the try, and the picture ends up null.
                if (File.Exists(DIO.Path.Combine(DIO.Path.GetDirectoryName(this.SelectedIodd.IoddLocation), DeviceVariant.DeviceSymbol)))
                {
                    this.DeviceSymbol = (System.Drawing.Bitmap)LoadImageFromFile(DIO.Path.Combine(DIO.Path.GetDirectoryName(this.SelectedIodd.IoddLocation), DeviceVariant.DeviceSymbol));
                }
                else
                {
                    this.DeviceSymbol = null;
                }
            }
            catch
            {
                this.DeviceSymbol = null;
            }

            try
            {
                // Same rule as the device symbol: the picture is loaded only when the combined
                // path names an existing file.
                if (File.Exists(DIO.Path.Combine(DIO.Path.GetDirectoryName(this.SelectedIodd.IoddLocation), DeviceVariant.DeviceIcon)))
                {
                    this.DeviceIcon = (System.Drawing.Bitmap)LoadImageFromFile(DIO.Path.Combine(DIO.Path.GetDirectoryName(this.SelectedIodd.IoddLocation), DeviceVariant.DeviceIcon));
                }
                else
                {
                    this.DeviceIcon = null;
                }

            }
            catch
            {
                this.DeviceIcon = null;
            }
        }

        /// <summary>
        /// Tries to import the iodds from the previous catalog.
        /// </summary>
        private void TryImportIoddsFromOldCatalog()
        {
            // All of the work runs on a worker task. Every UI access goes through the tree view's
            // Dispatcher, and the MainWindow UI stays disabled from the start until the last step.
            Task.Factory.StartNew(new Action(() =>
            {
                // Invoke is synchronous, so the UI is already disabled before the first file is
                // imported.
                this.ioddTreeView.Dispatcher.Invoke(new Action(() =>
                    {
                        (Window.GetWindow(this) as MainWindow)?.EnableUI(false);
                    }));
                // The source folder is a fixed path under the user's Personal (Documents) folder.
                var iodddatabasePath = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    "SolvoTra GmbH",
                    "IO-Link",
                    "Devices"
                );
                try
                {
                    // Each discovered file is imported without overwrite, without copying and with
                    // message boxes turned off, so duplicates and invalid files are skipped
                    // silently.
                    var IoddFolderDiscovery = new Discovery_t(iodddatabasePath);
                    var discoveredIODDs = IoddFolderDiscovery.GetIodds();
                    foreach (var item in discoveredIODDs)
                    {
                        // The string overload ends with its own Dispatcher rebuild when it reaches
                        // the end, and it throws when a discovered file does not exist, which ends
                        // the whole loop.
                        this.ImportIodd(item, false, false, false);
                        // The tree is rebuilt after each file, so entries appear one by one while
                        // the import runs.
                        this.ioddTreeView.Dispatcher.Invoke(new Action(() =>
                        {
                            BuildIoddTree();
                        }));
                    }
                }
                catch
                {
                    // Ignored!
                }
                finally
                {
                    // FirstLoad is cleared in finally, so even a failing discovery is not started
                    // again by InitializeDevices while the setting stays false.
                    MainWindow.Settings.FirstLoad = false;
                }
                // Reached whether or not the import threw, because the catch above swallows every
                // exception.
                this.ioddTreeView.Dispatcher.Invoke(new Action(() =>
                    {
                        (Window.GetWindow(this) as MainWindow)?.EnableUI(true);
                    }));
            }));
        }

        /// <summary>
        /// Closes the IODD catalog.
        /// </summary>
        /// <param name="closedByIODDSelection">if set to <c>true</c> [closed by iodd selection].</param>
        private void CloseIoddCatalog(bool closedByIODDSelection)
        {
            // Every open window that is a MainWindow is closed. The flag is set before Close, so
            // handlers that run while that window closes already see the final value.
            for (int i = 0; i < Application.Current.Windows.Count; i++)
            {
                if (Application.Current.Windows[i] is MainWindow)
                {
                    this.ClosedByIODDSelection = closedByIODDSelection;
                    Application.Current.Windows[i].Close();
                }
            }
        }

        /// <summary>
        /// Determines whether [is iodd valid] [the specified iodd path].
        /// </summary>
        /// <param name="ioddPath">The iodd path.</param>
        /// <param name="newerVersion">if set to <c>true</c> [new].</param>
        /// <param name="errorMessage">out parameter for error message.</param>
        private bool IsIoddValid(string ioddPath, bool newerVersion, out string errorMessage)
        {
            // Stays empty when validation passes or is turned off.
            errorMessage = "";
            // IoddValidation is a flags value. None skips all checks, Checked runs the external
            // checker, and ValidCrc runs the CRC check. When both are set the checker runs first,
            // and a checker failure returns before the CRC is checked.
            if (MainWindow.Settings.IoddValidation == IoddImportValidation.None)
            {
                return true;
            }
            // The checker paths are copied from settings into IODDChecker's static properties on
            // every call, so changed settings apply to the next import.
            IODDChecker.IoddV101CheckerPath = MainWindow.Settings.IoddCheckerV101Path;
            IODDChecker.IoddV11CheckerPath = MainWindow.Settings.IoddCheckerV11Path;
            IODDChecker.IoddV113CheckerPath = MainWindow.Settings.IoddCheckerV113Path;
            try
            {
                // Any nonzero exit code rejects the file and is turned into a localized message by
                // ShowIoddValidationErrorMessage.
                if ((MainWindow.Settings.IoddValidation & IoddImportValidation.Checked) == IoddImportValidation.Checked)
                {
                    var exitCode = ValidateIodd(ioddPath, newerVersion);
                    if (exitCode != 0)
                    {
                        errorMessage = ShowIoddValidationErrorMessage(exitCode);
                        return false;
                    }
                }
                if ((MainWindow.Settings.IoddValidation & IoddImportValidation.ValidCrc) == IoddImportValidation.ValidCrc)
                {
                    // The CRC check works on the file path alone and needs no checker executable.
                    if (!CRCChecker.Validate(ioddPath))
                    {
                        errorMessage = TextResources.crcInvalidErrorMessage;
                        return false;
                    }
                }

            }
            catch (FileNotFoundException)
            {
                // ValidateIodd throws FileNotFoundException when the executable for the required
                // checker version is missing. Other exceptions are not caught here and pass to the
                // caller.
                errorMessage = TextResources.ioddCheckerNotFoundString;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates the iodd.
        /// </summary>
        /// <param name="ioddPath">The iodd path.</param>
        /// <param name="newerIoddChecker">if set to <c>true</c> [newer iodd checker].</param>
        private int ValidateIodd(string ioddPath, bool newerIoddChecker)
        {
            // The checker version is decided from the file content by Utility.GetRequiredChecker.
            // Any result other than V113 or V11 uses the V101 checker, and each branch requires
            // its own executable to exist.
            var requiredChecker = Utility.GetRequiredChecker(ioddPath);
            if (requiredChecker == IODDCheckerVersion.V113)
            {
                if (!File.Exists(MainWindow.Settings.IoddCheckerV113Path))
                {
                    throw new FileNotFoundException();
                }
            }
            else if (requiredChecker == IODDCheckerVersion.V11)
            {
                if (!File.Exists(MainWindow.Settings.IoddCheckerV11Path))
                {
                    throw new FileNotFoundException();
                }
            }
            else
            {
                if (!File.Exists(MainWindow.Settings.IoddCheckerV101Path))
                {
                    throw new FileNotFoundException();
                }
            }

            // The version is converted by name into CheckerVersion, so both enums must share
            // member names or Enum.Parse throws. Test case output is turned off, the out value is
            // discarded and the exit code is returned as an int, with 0 meaning valid for
            // IsIoddValid.
            return (int)IODDChecker.Validate(ioddPath, new CheckerProperties { OutputTestCases = false }, Enum.Parse<CheckerVersion>(requiredChecker.ToString()), out _);
        }

        /// <summary>
        /// Shows the iodd validation error message with specific exit code of IODDChecker.
        /// </summary>
        /// <param name="exitCode">The exit code.</param>
        private string ShowIoddValidationErrorMessage(int exitCode)
        {
            // Exit codes 1, 2, 3, 6 and 7 have their own texts. Any other nonzero value, including
            // 4 and 5, uses the unknown-code format; for example, exit code 5 produces that
            // message with "5" inserted.
            switch (exitCode)
            {
                case 1:
                    return TextResources.checkingErrorString;
                case 2:
                    return TextResources.validationErrorString;
                case 3:
                    return TextResources.notWellFormedErrorString;
                case 6:
                    return TextResources.accessDeniedErrorString;
                case 7:
                    return TextResources.stampIsntValidErrorString;
                default:
                    return string.Format(TextResources.TheIODDCheckerExitedWithAnUnknownExitCode0, exitCode.ToString());
            }
        }

        /// <summary>
        /// Loads the image from file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        private System.Drawing.Image LoadImageFromFile(string filePath)
        {
            // Returns null when the file does not exist or cannot be read as a bitmap, so callers
            // only need a null check.
            if (System.IO.File.Exists(filePath))
            {
                System.Drawing.Image image = null;
                try
                {
                    //the code to load image from file gives exception when image is from a network drive,
                    //a weird workaround of this exception is to first load the image in a temporary bitmap and then copying in the actual bitmap
                    using (System.Drawing.Bitmap tmpBmp = new System.Drawing.Bitmap(filePath))
                    {
                        // The copy constructor creates a bitmap that is independent of tmpBmp, so
                        // the file can be released when the using block disposes tmpBmp while the
                        // returned image stays usable.
                        image = new System.Drawing.Bitmap(tmpBmp);
                    }
                    return image;
                }
                catch
                {
                    // Any load failure is reported as null instead of an exception.
                    image = null;
                }
                return image;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Parses the iodd and returns the Iodd.
        /// </summary>
        /// <param name="ioddPath">The path.</param>
        private SolvoTra.IOLink.IODD.Types.IOLinkDeviceDescription_t ParseIodd(string ioddPath)
        {
            // The standard definitions are held by IODDHandler_t and loaded only on the first
            // parse; later calls skip straight to Parse.
            if (!SolvoTra.IOLink.IODD.IODDHandler_t.IsStandardDefinitionsLoaded())
            {
                // All three definition files must exist. Otherwise a message box is shown and null
                // is returned, which every caller treats as a parse failure.
                if (!File.Exists(MainWindow.Settings.StandardDefinitionsV11Path) ||
                    !File.Exists(MainWindow.Settings.StandardDefinitionsV101Path) ||
                    !File.Exists(MainWindow.Settings.StandardUnitDefinitionsV11Path))
                {
                    MessageBox.Show(TextResources.standardDefinitionsErrorString, TextResources.standardDefinitionsErrorCaptionString, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return null;
                }
                SolvoTra.IOLink.IODD.IODDHandler_t.ParseStandardDefinition(MainWindow.Settings.StandardDefinitionsV11Path, MainWindow.Settings.StandardDefinitionsV101Path, MainWindow.Settings.StandardUnitDefinitionsV11Path);
            }
            // The parser's error message is discarded, so a null result is the only failure
            // signal.
            return SolvoTra.IOLink.IODD.IODDHandler_t.Parse(ioddPath, out var errorMessage);
        }

        /// <summary>
        /// Selects the iodd and populates the Device Info UI with the values of the selected Iodd.
        /// </summary>
        private bool SelectIodd()
        {
            // Only file nodes select a device. Folder nodes and an empty selection return false,
            // and neither handler closes the catalog then.
            if (ioddTreeView.SelectedItem is FileTreeItem_t selectedItem)
            {
                // A file that no longer exists on disk is removed from the repository and the tree
                // rebuilt. The rebuild deselects, so true is returned with SelectedIodd null.
                if (!System.IO.File.Exists(selectedItem.IoddPath))
                {
                    this._deviceViewModel.Repository.Delete(new BasicEntity_t(selectedItem.IoddPath, 0, "", 0, 0, default));
                    BuildIoddTree();
                    return true;
                }
                SelectedIodd = ParseIodd(selectedItem.IoddPath);

                if (SelectedIodd == null)
                {
                    // true with a null SelectedIodd means a file node was hit but parsing failed.
                    // The combo boxes and pictures are left as they were.
                    return true;
                }
                // Stored so that picture names, the language switch and GetIODDFiles can be
                // resolved against this file's folder.
                SelectedIodd.IoddLocation = selectedItem.IoddPath;
                var deviceVariants = SelectedIodd.DeviceIdentity.DeviceVariantCollection.DeviceVariants;
                // The variant list is refilled only when there is no current variant or its
                // ProductId does not match exactly one variant of the new file. For example, a
                // previous variant "A" is kept when the new file has exactly one variant "A", and
                // the list is refilled when it has none or two.
                if (DeviceVariant == null || deviceVariants.FindAll(x => x.ProductId == DeviceVariant.ProductId).Count != 1)
                {
                    deviceVariantsComboBox.Items.Clear();
                    foreach (var deviceVariant in deviceVariants)
                    {
                        deviceVariantsComboBox.Items.Add(deviceVariant.ProductId);
                    }
                    // Setting SelectedIndex raises the variant SelectionChanged handler, which
                    // already works on the new SelectedIodd. DeviceVariant is then set directly to
                    // the first variant of DeviceIdentity.
                    deviceVariantsComboBox.SelectedIndex = 0;
                    DeviceVariant = deviceVariants[0];
                }
                // The language list is read from a static member of the base type, not from the
                // SelectedIodd instance.
                var languages = SolvoTra.IOLink.IODD.Types.IOLinkDeviceDescriptionBase_t.ExternalTextCollection.Languages;
                languageComboBox.Items.Clear();
                foreach (var item in languages)
                {
                    languageComboBox.Items.Add(item.Language.ToString());
                }
                // When the list has items, this raises the language handler, which re-parses with
                // the first language through SetNewLanguage and replaces SelectedIodd before this
                // method continues.
                this.languageComboBox.SelectedIndex = 0;
                // Only when the physical layer lists at least one connection is Connection
                // replaced with the first one. Otherwise the value set by the handlers above is
                // kept.
                if (SelectedIodd.CommNetworkProfile.TransportLayers.PhysicalLayer.Connections.Count > 0)
                {
                    this.Connection = SelectedIodd.CommNetworkProfile.TransportLayers.PhysicalLayer.Connections[0];
                }
                // The pictures are loaded last, because they depend on the variant and connection
                // chosen above.
                LoadIoddPictures();
                var eventArg = new IoddChangedEventArgs(SelectedIodd, DeviceVariant, Connection, VendorLogo, DeviceSymbol, ConnectionSymbol, DeviceIcon);
                // Hands the full selection, including the bitmaps, to the detail panel.
                DeviceInfoUserControl.SetDeviceInfo(eventArg);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the device tree.
        /// </summary>
        internal void BuildIoddTree()
        {
            // The steps run in order: clear the tree items, deselect, reinitialize the database,
            // read all entries and build the tree. Any exception is swallowed, which leaves the
            // tree as it was after the failing step, possibly empty.
            try
            {
                _deviceViewModel.IODDTreeViewModel.Items.Clear();
                // Every rebuild drops the current selection, because the tree items it came from
                // are replaced.
                DeselectSelectedIodd();
                _deviceViewModel.InitializeDatabase();
                var iodds = _deviceViewModel.Repository.GetAll();
                _deviceViewModel.IODDTreeViewModel.Items = new TreeBuilder_t(iodds).BuildTree();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Copies the iodd to local catalog folder and import it into the data base.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="overWrite">if set to <c>true</c> [over write].</param>
        /// <param name="copyFiles">copy files to local catalog folder.</param>
        /// <param name="errorMessage">if set to <c>false</c> do not show messages</param>
        internal void ImportIodd(string fileName, bool overWrite, bool copyFiles, bool errorMessage = true)
        {
            // This overload reports problems through message boxes, and only when errorMessage is
            // true, instead of returning a status. It is also called from the worker task on first
            // load.
            var oIODDCheckerResult = string.Empty;
            // Throws FileNotFoundException whose message is the literal text "fileName", before
            // any validation.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("fileName");
            }
            // Only names ending in -IODD1.1.xml or -IODD1.0.1.xml are processed; any other name
            // goes straight to the final rebuild. The newer-version flag is true only for the 1.1
            // suffix.
            if (fileName.EndsWith("-IODD1.1.xml") || fileName.EndsWith("-IODD1.0.1.xml"))
            {
                if (IsIoddValid(fileName, fileName.EndsWith("-IODD1.1.xml"), out oIODDCheckerResult))
                {
                    // XmlHelper.Parse fills this entity from the file. It is used for the
                    // duplicate check and is the entry created on the non-copy path.
                    var iodd = new BasicEntity_t(fileName, 0, "", 0, 0, default(DateTime));
                    XmlHelper.Parse(ref iodd);
                    // A duplicate has the same vendor id, device id and CRC, so a changed file
                    // with a new CRC becomes a separate entry.
                    var items = _deviceViewModel.Repository.GetAll().FindAll(x => (x.VendorId.Equals(iodd.VendorId) && (x.DeviceId.Equals(iodd.DeviceId)) && x.Crc.Equals(iodd.Crc)));
                    // The non-short-circuit | evaluates both sides. The import proceeds when no
                    // duplicate exists or overwrite is requested; for example, one duplicate with
                    // overWrite false leads to the already-exists branch.
                    if (items.Count == 0 | overWrite)
                    {
                        if (copyFiles)
                        {
                            // With messages off, a missing copy location does not stop the import;
                            // CreateDirectory below creates the whole path.
                            if (!Directory.Exists(MainWindow.Settings.CopyIoddLocation) && errorMessage)
                            {
                                MessageBox.Show(TextResources.copyIoddDirectoryMissingString, TextResources.copyIoddDirectoryMissingCaptionString, MessageBoxButton.OK, MessageBoxImage.Hand);
                                return;
                            }
                            // The target folder is named after the file without its extension,
                            // under CopyIoddLocation. When that folder exists, i counts up from 1
                            // until a path built with " (i)" is free.
                            var newPath = Path.GetFileNameWithoutExtension(fileName);
                            if (Directory.Exists(Path.Combine(MainWindow.Settings.CopyIoddLocation, newPath)))
                            {
                                int i = 1;
                                while (Directory.Exists(Path.Combine(MainWindow.Settings.CopyIoddLocation, newPath, String.Format(" ({0})", i.ToString()))))
                                {
                                    i++;
                                }
                                newPath = Path.Combine(MainWindow.Settings.CopyIoddLocation, newPath, String.Format(" ({0})", i.ToString()));
                            }
                            else
                            {
                                newPath = Path.Combine(MainWindow.Settings.CopyIoddLocation, newPath);
                            }
                            // The folder is created before parsing, so it remains even when
                            // parsing fails or a copy throws.
                            Directory.CreateDirectory(newPath);
                            try
                            {
                                // The parse is needed only to learn which picture files the
                                // description references.
                                var device = ParseIodd(fileName);
                                if (device == null)
                                {
                                    return;
                                }
                                var distPath = Path.GetDirectoryName(fileName);
                                var vendorLogoPath = device.DeviceBasicInfo.VendorLogo;
                                // The XML and the vendor logo keep their relative names in the
                                // target folder, so references inside the copied XML still resolve
                                // there. Existing files are overwritten.
                                File.Copy(fileName, Path.Combine(newPath, Path.GetFileNameWithoutExtension(fileName) + ".xml"), true);
                                File.Copy(Path.Combine(distPath, vendorLogoPath), Path.Combine(newPath, vendorLogoPath), true);

                                // For each variant, the icon and symbol are copied when named. The
                                // connection symbol comes from the first connection whose
                                // ProductRefs contains the variant's ProductId. Pictures shared by
                                // several variants are copied again with overwrite.
                                foreach (var deviceVariant in device.DeviceIdentity.DeviceVariantCollection.DeviceVariants)
                                {
                                    var icon = deviceVariant.DeviceIcon;
                                    if (!String.IsNullOrEmpty(icon))
                                    {
                                        File.Copy(Path.Combine(distPath, icon), Path.Combine(newPath, icon), true);
                                    }

                                    var symbol = deviceVariant.DeviceSymbol;
                                    if (!String.IsNullOrEmpty(symbol))
                                    {
                                        File.Copy(Path.Combine(distPath, symbol), Path.Combine(newPath, symbol), true);
                                    }

                                    var connection = device.CommNetworkProfile.TransportLayers.PhysicalLayer.Connections.Find(x => x.ProductRefs.Contains(deviceVariant.ProductId));
                                    var connectionSymbol = connection != null ? connection.ConnectionSymbol : string.Empty;
                                    if (!string.IsNullOrEmpty(connectionSymbol))
                                    {
                                        File.Copy(Path.Combine(distPath, connectionSymbol), Path.Combine(newPath, connectionSymbol), true);
                                    }
                                }

                                // The old entry is deleted only after every copy succeeded, and
                                // the new entry points at the copied XML instead of the source
                                // file.
                                if (overWrite && items.Count != 0)
                                {
                                    _deviceViewModel.Repository.Delete(items[0]);
                                }
                                var itemIodd = new BasicEntity_t(Path.Combine(newPath, Path.GetFileNameWithoutExtension(fileName) + ".xml"), 0, "", 0, 0, default(DateTime));
                                _deviceViewModel.Repository.Create(itemIodd);
                                // Returns before the Dispatcher rebuild at the end of the method.
                                return;
                            }
                            catch (Exception) when (errorMessage)
                            {
                                // The when filter lets exceptions reach the caller when messages
                                // are off. When messages are on, the message is shown and
                                // execution falls through to register the source file below.
                                MessageBox.Show(TextResources.fileCopyFailedString, TextResources.fileCopyFailedCaptionString, MessageBoxButton.OK, MessageBoxImage.Hand);
                            }

                        }

                        // Used when copying is off or after a shown copy failure: the source file
                        // location itself is registered, replacing the first duplicate when
                        // overwriting.
                        if (overWrite && items.Count != 0)
                        {
                            _deviceViewModel.Repository.Delete(items[0]);
                        }
                        _deviceViewModel.Repository.Create(iodd);
                    }
                    else
                    {
                        // Duplicates are skipped silently when messages are off.
                        if (errorMessage)
                        {
                            MessageBox.Show(TextResources.ioddAlreadyExistsErrorString, TextResources.resultString, MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                        return;
                    }
                }
                else
                {
                    if (errorMessage)
                    {
                        // Shows the text produced by IsIoddValid, either a checker or CRC message
                        // or the missing-checker message.
                        MessageBox.Show(oIODDCheckerResult, TextResources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            this.Dispatcher.Invoke(new Action(BuildIoddTree)); // the first load imports on a worker thread
        }

        /// <summary>
        /// Copies the iodd to local catalog folder and import it into the data base.
        /// </summary>
        /// <param name="ioddFileDiscovery">Iodd File info.</param>
        /// <param name="overWrite">if set to <c>true</c> [over write].</param>
        /// <returns><c>true</c> iodd successfully imported in to database. <c>false</c> iodd failed to import in to database</returns>
        internal bool ImportIodd(IoddFileDiscovery_t ioddFileDiscovery, bool overWrite)
        {
            // The folder-import overload records ImportState and ErrorMessage on the discovery
            // object and returns whether the entry was created. It has no file-name suffix filter,
            // and copying follows the CopyIodd setting directly.
            var oIODDCheckerResult = string.Empty;
            var fileName = ioddFileDiscovery.FullName;
            // A missing file is reported on the discovery object instead of throwing.
            if (!File.Exists(ioddFileDiscovery.FullName))
            {
                ioddFileDiscovery.ImportState = ImportState.ImportFailed;
                ioddFileDiscovery.ErrorMessage = TextResources.TheFileDoesNotExistsInTheLocation;
                return false;
            }
        
            // The newer-version flag is true only for names ending in -IODD1.1.xml.
            if (IsIoddValid(fileName, fileName.EndsWith("-IODD1.1.xml"), out oIODDCheckerResult))
            {
                var iodd = new BasicEntity_t(fileName, 0, "", 0, 0, default(DateTime));
                XmlHelper.Parse(ref iodd);
                // Same duplicate rule as the string overload: vendor id, device id and CRC must
                // all match.
                var items = _deviceViewModel.Repository.GetAll().FindAll(x => (x.VendorId.Equals(iodd.VendorId) && (x.DeviceId.Equals(iodd.DeviceId)) && x.Crc.Equals(iodd.Crc)));
                if (items.Count == 0 | overWrite)
                {
                    if (MainWindow.Settings.CopyIodd)
                    {
                        // Unlike the string overload, a missing copy location always fails the
                        // import, regardless of any message setting.
                        if (!Directory.Exists(MainWindow.Settings.CopyIoddLocation))
                        {
                            ioddFileDiscovery.ImportState = ImportState.ImportFailed;
                            ioddFileDiscovery.ErrorMessage = TextResources.copyIoddDirectoryMissingString;
                            return false;
                        }
                        // The folder name is the file name without its extension, with the same "
                        // (i)" counting when that folder already exists.
                        var filePath = Path.GetFileNameWithoutExtension(fileName);
                        if (Directory.Exists(Path.Combine(MainWindow.Settings.CopyIoddLocation, filePath)))
                        {
                            int i = 1;
                            while (Directory.Exists(Path.Combine(MainWindow.Settings.CopyIoddLocation, filePath, String.Format(" ({0})", i.ToString()))))
                            {
                                i++;
                            }
                            filePath = Path.Combine(MainWindow.Settings.CopyIoddLocation, filePath, String.Format(" ({0})", i.ToString()));
                        }
                        else
                        {
                            filePath = Path.Combine(MainWindow.Settings.CopyIoddLocation, filePath);
                        }
                        // Created before parsing, so the folder stays after a parse or copy
                        // failure.
                        Directory.CreateDirectory(filePath);
                        try
                        {
                            // A parse failure is reported with its own message, separate from copy
                            // failures.
                            var device = ParseIodd(fileName);
                            if (device == null)
                            {
                                ioddFileDiscovery.ImportState = ImportState.ImportFailed;
                                ioddFileDiscovery.ErrorMessage = TextResources.ParsingTheIODDFailed;
                                return false;
                            }
                            var distPath = Path.GetDirectoryName(fileName);
                            var vendorLogoPath = device.DeviceBasicInfo.VendorLogo;
                            File.Copy(fileName, Path.Combine(filePath, Path.GetFileNameWithoutExtension(fileName) + ".xml"), true);
                            File.Copy(Path.Combine(distPath, vendorLogoPath), Path.Combine(filePath, vendorLogoPath), true);

                            foreach (var deviceVariant in device.DeviceIdentity.DeviceVariantCollection.DeviceVariants)
                            {
                                var icon = deviceVariant.DeviceIcon;
                                if (!String.IsNullOrEmpty(icon))
                                {
                                    File.Copy(Path.Combine(distPath, icon), Path.Combine(filePath, icon), true);
                                }

                                var symbol = deviceVariant.DeviceSymbol;
                                if (!String.IsNullOrEmpty(symbol))
                                {
                                    File.Copy(Path.Combine(distPath, symbol), Path.Combine(filePath, symbol), true);
                                }

                                var connection = device.CommNetworkProfile.TransportLayers.PhysicalLayer.Connections.Find(x => x.ProductRefs.Contains(deviceVariant.ProductId));
                                var connectionSymbol = connection != null ? connection.ConnectionSymbol : string.Empty;
                                if (!string.IsNullOrEmpty(connectionSymbol))
                                {
                                    File.Copy(Path.Combine(distPath, connectionSymbol), Path.Combine(filePath, connectionSymbol), true);
                                }
                            }

                            // The old entry is replaced only after all copies succeeded, and the
                            // new entry points at the copied XML.
                            if (overWrite && items.Count != 0)
                            {
                                _deviceViewModel.Repository.Delete(items[0]);
                            }
                            var itemIodd = new BasicEntity_t(Path.Combine(filePath, Path.GetFileNameWithoutExtension(fileName) + ".xml"), 0, "", 0, 0, default(DateTime));
                            _deviceViewModel.Repository.Create(itemIodd);
                            // Returns before the BuildIoddTree call at the end of the method.
                            ioddFileDiscovery.ImportState = ImportState.Imported;
                            return true;
                        }
                        catch (Exception)
                        {
                            // Any exception while copying, deleting or creating is reported as a
                            // copy failure.
                            ioddFileDiscovery.ImportState = ImportState.ImportFailed;
                            ioddFileDiscovery.ErrorMessage = TextResources.fileCopyFailedString;
                            return false;
                        }
                    }

                    // The non-copy path registers the source file location, replacing the first
                    // duplicate when overwriting.
                    if (overWrite && items.Count != 0)
                    {
                        _deviceViewModel.Repository.Delete(items[0]);
                    }
                    _deviceViewModel.Repository.Create(iodd);
                }
                else
                {
                    ioddFileDiscovery.ImportState = ImportState.ImportFailed;
                    ioddFileDiscovery.ErrorMessage = TextResources.ioddAlreadyExistsErrorString;
                    return false;
                }
            }
            else
            {
                ioddFileDiscovery.ImportState = ImportState.ImportFailed;
                ioddFileDiscovery.ErrorMessage = oIODDCheckerResult;
                return false;
            }
            // BuildIoddTree is called directly here, not through the Dispatcher, and it clears
            // combo boxes, so this path has to run on the UI thread.
            BuildIoddTree();
            ioddFileDiscovery.ImportState = ImportState.Imported;
            return true;
        }

        /// <summary>
        /// Resets all the User Controls.
        /// </summary>
        internal void DeselectSelectedIodd()
        {
            // Items.Clear on both combo boxes sets their selection to -1, so their
            // SelectionChanged handlers take the guarded branches and do nothing.
            this.DeviceInfoUserControl.ResetViewModel();
            SelectedIodd = null;
            DeviceVariant = null;
            VendorLogo = null;
            DeviceIcon = null;
            DeviceSymbol = null;
            Connection = null;
            ConnectionSymbol = null;
            languageComboBox.Items.Clear();
            deviceVariantsComboBox.Items.Clear();
        }

        /// <summary>
        /// Initializes the devices.
        /// </summary>
        public void InitializeDevices()
        {
            // The mutex is created before anything else, so SearchForDevice always finds it.
            _parseIoddMutex = new Mutex();
            _deviceViewModel = new DevicesViewModel_t();
            // The tree binds to the view model's tree items through this DataContext.
            DataContext = _deviceViewModel;
            ClosedByIODDSelection = false;
            DeselectSelectedIodd();
            // The old-folder import runs only when the repository is empty and the FirstLoad
            // setting is true. It runs as a background task, so the rebuild on the next line may
            // show the tree before those imports finish; the task rebuilds after each file.
            if (_deviceViewModel.Repository.IsEmpty && MainWindow.Settings.FirstLoad)
            {
                TryImportIoddsFromOldCatalog();
            }
            BuildIoddTree();
            // ContainerFromIndex returns null when no container has been generated yet, and then
            // nothing is changed. Otherwise the first item is explicitly unselected.
            var treeItem = ioddTreeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
            if (treeItem != null)
            {
                treeItem.IsSelected = false;
            }
        }
        /// <summary>
        /// Scans the repository in order for entries with the given vendor and device id, and stops
        /// at the first one whose file parses. It returns null when no entry matches. When every
        /// matching entry fails to parse, the object built for the last match is returned with Iodd
        /// null.
        /// </summary>
        public IODD SearchForDevice(ushort vendorId, uint deviceId, string productId)
        {
            IODD iODD = null;

            foreach (BasicEntity_t iodd_disc in _deviceViewModel.Repository.GetAll())
            {
                if (iodd_disc.VendorId == vendorId && iodd_disc.DeviceId == deviceId)
                {
                    // Waits for the mutex so the standard-definition load and the parse run for
                    // one caller at a time.
                    _parseIoddMutex.WaitOne();
                    if (!IOLink.IODD.IODDHandler_t.IsStandardDefinitionsLoaded())
                    {
                        // Unlike ParseIodd, the definition files are not checked for existence
                        // first.
                        IOLink.IODD.IODDHandler_t.ParseStandardDefinition(MainWindow.Settings.StandardDefinitionsV11Path, MainWindow.Settings.StandardDefinitionsV101Path, MainWindow.Settings.StandardUnitDefinitionsV11Path);
                    }
                    string errorMessage;
                    iODD = new IODD
                    {
                        Iodd = SolvoTra.IOLink.IODD.IODDHandler_t.Parse(iodd_disc.IoddLocation, out errorMessage)
                    };
                    _parseIoddMutex.ReleaseMutex();

                    if (iODD.Iodd != null)
                    {
                        try
                        {
                            // The variant is looked up by productId through DeviceBasicInfo. An
                            // exception from the lookup is treated like no match.
                            iODD.DeviceVariant = iODD.Iodd.DeviceBasicInfo.DeviceVariantCollection.GetDeviceVariant(productId);
                        }
                        catch (Exception)
                        {
                            iODD.DeviceVariant = null;
                        }

                        if (iODD.DeviceVariant == null)
                        {
                            // Falls back to the first variant; for example, a productId not listed
                            // in the file yields variant 0.
                            iODD.DeviceVariant = iODD.Iodd.DeviceBasicInfo.DeviceVariantCollection.DeviceVariants[0];
                        }

                        // Reached only when the first variant is itself null. The loop then ends
                        // with no connection or pictures set.
                        if (iODD.DeviceVariant == null)
                        {
                            break;
                        }

                        // The connection is the first whose ProductRefs contains the chosen
                        // variant's ProductId, or null.
                        iODD.Connection = iODD.Iodd.CommNetworkProfile.TransportLayers.PhysicalLayer.Connections.Find(x => x.ProductRefs.Exists(y => y == iODD.DeviceVariant.ProductId));

                        try
                        {
                            // Each picture is loaded in its own try block. LoadImageFromFile
                            // already returns null for missing files, so these catch exceptions
                            // such as a null picture name passed to Path.Combine.
                            if (iODD.Connection != null && iODD.Connection.ConnectionSymbol != null)
                            {
                                iODD.ConnectionSymbol = (System.Drawing.Bitmap)LoadImageFromFile(Path.Combine(Path.GetDirectoryName(iODD.Iodd.IoddLocation), iODD.Connection.ConnectionSymbol));
                            }
                        }
                        catch
                        {
                            iODD.ConnectionSymbol = null;
                        }

                        try
                        {
                            iODD.VendorLogo = (System.Drawing.Bitmap)LoadImageFromFile(Path.Combine(Path.GetDirectoryName(iODD.Iodd.IoddLocation), iODD.Iodd.DeviceIdentity.VendorLogo));
                        }
                        catch
                        {
                            iODD.VendorLogo = null;
                        }

                        try
                        {
                            iODD.DeviceSymbol = (System.Drawing.Bitmap)LoadImageFromFile(Path.Combine(Path.GetDirectoryName(iODD.Iodd.IoddLocation), iODD.DeviceVariant.DeviceSymbol));
                        }
                        catch
                        {
                            iODD.DeviceSymbol = null;
                        }
                        try
                        {
                            iODD.DeviceIcon = (System.Drawing.Bitmap)LoadImageFromFile(Path.Combine(Path.GetDirectoryName(iODD.Iodd.IoddLocation), iODD.DeviceVariant.DeviceIcon));
                        }
                        catch
                        {
                            iODD.DeviceIcon = null;
                        }
                        // Stops after the first matching entry that parsed.
                        break;
                    }
                }
            }
            return iODD;
        }

        /// <summary>
        /// Checks only the repository entries by vendor and device id. The file is neither parsed
        /// nor checked on disk.
        /// </summary>
        public bool DeviceExists(ushort vendorId, uint deviceId)
        {
            foreach (BasicEntity_t iodd_disc in _deviceViewModel.Repository.GetAll())
            {
                if (iodd_disc.VendorId == vendorId && iodd_disc.DeviceId == deviceId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the files that belong to one description: the XML itself, sibling translation
        /// XMLs, the vendor logo, the variant icons and symbols, and the connection symbols, each
        /// only if it exists. The HashSet drops duplicates when variants share a picture. An empty
        /// set is returned when the XML is missing or no repository entry has the same location.
        /// </summary>
        public HashSet<string> GetIODDFiles(SolvoTra.IOLink.IODD.Types.IOLinkDeviceDescription_t iodd)
        {
            var iodd_files = new HashSet<string>();
            if (!File.Exists(iodd.IoddLocation))
            {
                return iodd_files;
            }
            //get the iodd from database
            foreach (BasicEntity_t iodd_disc in _deviceViewModel.Repository.GetAll())
            {
                // Matches by exact string equality of the stored location, so the same file under
                // a differently written path is not found.
                if (iodd_disc.IoddLocation.Equals(((SolvoTra.IOLink.IODD.Types.IOLinkDeviceDescriptionBase_t)iodd).IoddLocation))
                {
                    iodd_files.Add(iodd_disc.IoddLocation);
                    try
                    {
                        //get the directory of the iodd
                        var fileDirectory = Path.GetDirectoryName(iodd.IoddLocation);

                        //get the files with the .xml extension that extend the IODD file name (multiple translations of IODD)
                        //the names of these files follow this convention
                        //iodd_file_name = "IODDFILENAME.xml" 
                        //translated file file_name = "IODDFILENAME-"LANGUAGE".xml" 
                        string iododfilename = (iodd.IoddLocation).Replace(".xml", string.Empty);
                        // Every file in the folder is listed, and those starting with the base
                        // path plus "-" and ending in .xml are added. For example, base
                        // C:\c\Dev-IODD1.1 matches C:\c\Dev-IODD1.1-de.xml but not
                        // C:\c\Dev-IODD1.1.xml, which was already added above.
                        var iodd_rtf_files = Directory.GetFiles(fileDirectory);
                        foreach (var item in iodd_rtf_files)
                        {
                            if (item.StartsWith(iododfilename + "-") && item.EndsWith(".xml"))
                            {
                                iodd_files.Add(item);
                            }
                        }

                        //add the vendor logo file
                        if (!string.IsNullOrEmpty(iodd.DeviceBasicInfo.VendorLogo))
                        {
                            // The logo name is resolved against the XML's folder, the same way
                            // LoadIoddPictures resolves it.
                            var path = System.IO.Path.Combine(fileDirectory, iodd.DeviceBasicInfo.VendorLogo);
                            if (System.IO.File.Exists(path))
                            {
                                iodd_files.Add(path);
                            }
                        }

                        //add the files defined in the device variants of the device
                        //Device Icon
                        //Device Symbol
                        foreach (var item in iodd.DeviceIdentity.DeviceVariantCollection.DeviceVariants)
                        {
                            if (!string.IsNullOrEmpty(item.DeviceIcon))
                            {
                                var path = System.IO.Path.Combine(fileDirectory, item.DeviceIcon);
                                if (System.IO.File.Exists(path))
                                {
                                    iodd_files.Add(path);
                                }
                            }
                            if (!string.IsNullOrEmpty(item.DeviceSymbol))
                            {
                                var path = System.IO.Path.Combine(fileDirectory, item.DeviceSymbol);
                                if (System.IO.File.Exists(path))
                                {
                                    iodd_files.Add(path);
                                }
                            }
                        }

                        //add the files defined in the connections of the device
                        //Connecttion Symbol
                        if (iodd.CommNetworkProfile.TransportLayers != null && iodd.CommNetworkProfile.TransportLayers.PhysicalLayer != null)
                        {
                            // A failure while listing connections is ignored, and the files
                            // collected so far are kept.
                            try
                            {
                                foreach (var item in iodd.CommNetworkProfile.TransportLayers.PhysicalLayer.Connections)
                                {
                                    if (!string.IsNullOrEmpty(item.ConnectionSymbol))
                                    {
                                        var path = System.IO.Path.Combine(fileDirectory, item.ConnectionSymbol);
                                        if (System.IO.File.Exists(path))
                                        {
                                            iodd_files.Add(path);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                //continue
                            }
                        }
                    }
                    catch
                    {
                        // Any other failure returns the files collected up to that point.
                        return iodd_files;
                    }
                    // Only the first repository entry with the same location is used.
                    break;
                }
            }
            return iodd_files;
        }
    }
}
