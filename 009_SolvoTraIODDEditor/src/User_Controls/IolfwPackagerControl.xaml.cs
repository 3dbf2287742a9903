/*
 * Backs a WPF editor for IOLFW firmware packages. Nested view models wrap the metadata objects
 * (meta info, document info, hardware ID keys, info messages, firmware descriptions, additional
 * resources) and raise change notifications when a field changes. Opening a package extracts the
 * zip into the extract directory from the user settings and parses the meta info XML named after
 * the package. It then checks that the BLOB file exists, validates the package, replaces ViewModel
 * and rebinds the lists and DataContext through SetDataSource. The list buttons edit the four
 * collections in place, and CheckMandatoryFields checks the bound text boxes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ionic.Zip;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Views;
using SolvoTra.IOLFWLibrary.Metadata_types;
using SolvoTra.IOLFWLibrary.Utility;
using IoLinkFwDataT = SolvoTra.IOLFWLibrary.Metadata_types.IoLinkFwDataT;

namespace SolvoTra.IODD_Editor.User_Controls
{
	public partial class IolfwPackagerControl : UserControl
	{
		#region Members

		/// <summary>
		/// View model for the package's meta info and document info. Its scalar properties read and
		/// write straight through to the two model objects, and its four collections hold one child
		/// view model per model item.
		/// </summary>
		public class MetaInfoViewModel_t : ViewModelBase_t
		{
			#region Members

			/// <summary>
			/// Starts as an empty model so a view model built with the parameterless constructor
			/// can still be bound and edited.
			/// </summary>
			private MetaInfoT _metaInfo = new MetaInfoT();
			private DocumentInfoT _documentInfo = new DocumentInfoT();

			/// <summary>
			/// Full path of the BLOB file; kept apart from the metadata model and set by
			/// FullFilePath.
			/// </summary>
			private string _fullFilePath;
			private string _fileName;
			/// <summary>
			/// Descriptor text taken from the package file name on import, or typed by the user; it
			/// is not stored in the metadata model.
			/// </summary>
			private string _firmwareDescriptor;

			/// <summary>
			/// The collections are public fields, so SetDataSource binds them to the list views in
			/// code rather than through XAML property paths.
			/// </summary>
			public ObservableCollection<HardwareIdKeyViewModel_t> HardwareIdKeyCollection = new ObservableCollection<HardwareIdKeyViewModel_t>();
			public ObservableCollection<InfoMessageViewModel_t> InfoMessageCollection = new ObservableCollection<InfoMessageViewModel_t>();
			public ObservableCollection<FirmwareDescriptorViewModel_t> FirmwareDescriptorCollection = new ObservableCollection<FirmwareDescriptorViewModel_t>();
			public ObservableCollection<AdditionalResourceViewModel_t> AdditionalResourceCollection = new ObservableCollection<AdditionalResourceViewModel_t>();

			#endregion Members

			#region Constructors

			public MetaInfoViewModel_t()
			{ }

			/// <summary>
			/// Takes the document info and meta info objects from the parsed data and wraps each
			/// item of their collections in a child view model. A null ioLinkFwData leaves the
			/// empty defaults in place.
			/// </summary>
			public MetaInfoViewModel_t(IoLinkFwDataT ioLinkFwData, string iolfwExtractPath)
			{
				if (ioLinkFwData != null)
				{
					_metaInfo = ioLinkFwData.MetaInfo;
					_documentInfo = ioLinkFwData.DocumentInfo;

					foreach (HardwareIdKeyT hardwareIdKey in _metaInfo.HardwareIdKeyCollection)
					{
						HardwareIdKeyCollection.Add(new HardwareIdKeyViewModel_t(hardwareIdKey));
					}

					foreach (ResourceT additionalResource in _metaInfo.AdditionalResourceCollection)
					{
						// Each resource's FilePath becomes the extract directory joined with its
						// file name, so ResourceExists checks the extracted copy.
						AdditionalResourceCollection.Add(new AdditionalResourceViewModel_t(additionalResource, iolfwExtractPath));
					}

					foreach (InfoMessageT infoMessage in _metaInfo.InfoMessageCollection)
					{
						InfoMessageCollection.Add(new InfoMessageViewModel_t(infoMessage));
					}

					foreach (FwDescriptionT firmwareDescriptor in _metaInfo.FwDescriptionCollection)
					{
						FirmwareDescriptorCollection.Add(new FirmwareDescriptorViewModel_t(firmwareDescriptor));
					}
				}
			}

			#endregion Constructors

			#region Properties

			public MetaInfoT MetaInfo { get { return _metaInfo; } }

			public string Version
			{
				get
				{
					// A null, empty or blank stored version is shown as "V1.0" without writing
					// that value back to the model.
					if (string.IsNullOrEmpty(_documentInfo.Version) || string.IsNullOrWhiteSpace(_documentInfo.Version))
					{
						return "V1.0";
					}
					return _documentInfo.Version;
				}

				set
				{
					if (!string.IsNullOrEmpty(value))
					{
						_documentInfo.Version = value;
						OnPropertyChanged(nameof(Version));
					}
					else
					{
						throw new Exception("The Version is mandatory.");
					}
				}
			}

			public string Copyright
			{
				get { return _documentInfo.Copyright; }

				set
				{
					if (!string.IsNullOrEmpty(value))
					{
						_documentInfo.Copyright = value;
						OnPropertyChanged(nameof(Copyright));
					}
					else
					{
						throw new Exception("The Copyright is mandatory.");
					}
				}
			}

			public DateTime ReleaseDate
			{
				get { return _documentInfo.ReleaseDate; }

				set
				{
					_documentInfo.ReleaseDate = value;
					OnPropertyChanged(nameof(ReleaseDate));
				}
			}

			public string FWRevision
			{
				get { return _metaInfo.FwRevision; }

				set
				{
					if (!string.IsNullOrEmpty(value))
					{
						_metaInfo.FwRevision = value;
						OnPropertyChanged(nameof(FWRevision));
					}
					else
					{
						throw new Exception("The Firmware Revision is mandatory.");
					}
				}
			}

			public string VendorName
			{
				get { return _metaInfo.VendorName; }
				set
				{
					if (!string.IsNullOrEmpty(value))
					{
						_metaInfo.VendorName = value;
						OnPropertyChanged(nameof(VendorName));
					}
					else
					{
						throw new Exception("The Vendor Name is mandatory.");
					}
				}
			}

			public ushort FwActivationRetryCount
			{
				get { return _metaInfo.FwActivationRetryCount; }
				set
				{
					// Notifies only on a real change, so setting the same count again raises no
					// event.
					if (value != _metaInfo.FwActivationRetryCount)
					{
						_metaInfo.FwActivationRetryCount = value;
						OnPropertyChanged(nameof(FwActivationRetryCount));
					}
				}
			}

			public string VendorId
			{
				// Formatted with the user's number format setting and a prefix, so the text shown
				// changes with that setting.
				get { return Utility.FormatNumber(_metaInfo.VendorId, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, withPrefix: true); }
				set
				{
					ushort vendorId;
					// Input that Utility.StringToNumber cannot parse into a ushort is dropped
					// silently: the stored ID stays as it was and no notification is raised.
					if (Utility.StringToNumber(value, out vendorId))
					{
						_metaInfo.VendorId = vendorId;
						OnPropertyChanged(nameof(VendorId));
					}
				}
			}

			public bool PasswordRequired
			{
				get { return _metaInfo.PasswordRequired; }
				set
				{
					_metaInfo.PasswordRequired = value;
					OnPropertyChanged(nameof(PasswordRequired));
				}
			}

			public string FullFilePath
			{
				get { return _fullFilePath; }

				set
				{
					// Null or empty paths are ignored. A valid path also resets FileName to its
					// last part, e.g. "C:\fw\dev.bin" gives "dev.bin", and both bindings are
					// notified.
					if (!string.IsNullOrEmpty(value))
					{
						_fullFilePath = value;
						_fileName = Path.GetFileName(value);
						OnPropertyChanged(nameof(FullFilePath));
						OnPropertyChanged(nameof(FileName));
					}
				}
			}

			public string FileName
			{
				get { return _fileName; }

				set
				{
					if (!string.IsNullOrEmpty(value))
					{
						_fileName = value;
						OnPropertyChanged(nameof(FileName));
					}
				}
			}

			public string FirmwareDescriptor
			{
				get { return _firmwareDescriptor; }
				set
				{
					_firmwareDescriptor = value;
					OnPropertyChanged(nameof(FirmwareDescriptor));
				}
			}

			#endregion Properties
		}

		/// <summary>
		/// Wraps one hardware ID key. Edits go straight to the wrapped model object, and a
		/// notification is raised only when the value changes.
		/// </summary>
		public class HardwareIdKeyViewModel_t : ViewModelBase_t
		{
			#region Members

			private readonly HardwareIdKeyT _hardwareIdKeyModel;

			#endregion Members

			public HardwareIdKeyViewModel_t(HardwareIdKeyT hardwareIdKey)
			{
				// The wrapped key is required; null throws at construction, so later getters need
				// no null checks.
				_hardwareIdKeyModel = hardwareIdKey ?? throw new ArgumentNullException(nameof(hardwareIdKey));
			}

			public string IdPattern
			{
				get { return _hardwareIdKeyModel.IdPattern; }
				set
				{
					if (value != _hardwareIdKeyModel.IdPattern)
					{
						_hardwareIdKeyModel.IdPattern = value;
						OnPropertyChanged(nameof(IdPattern));
					}
				}
			}

			public string ProductId
			{
				get { return _hardwareIdKeyModel.ProductId; }
				set
				{
					if (value != _hardwareIdKeyModel.ProductId)
					{
						_hardwareIdKeyModel.ProductId = value;
						OnPropertyChanged(nameof(ProductId));
					}
				}
			}

			public string ProductName
			{
				get { return _hardwareIdKeyModel.ProductName; }
				set
				{
					if (value != _hardwareIdKeyModel.ProductName)
					{
						_hardwareIdKeyModel.ProductName = value;
						OnPropertyChanged(nameof(ProductName));
					}
				}
			}
		}

		/// <summary>
		/// Wraps one info message with change-only notifications for its language and text.
		/// </summary>
		public class InfoMessageViewModel_t : ViewModelBase_t
		{
			#region Members

			private readonly InfoMessageT _infoMessage;

			#endregion Members

			public InfoMessageViewModel_t(InfoMessageT infoMessage)
			{
				_infoMessage = infoMessage ?? throw new ArgumentNullException(nameof(infoMessage));
			}

			public string Language
			{
				get { return _infoMessage.Language; }
				set
				{
					if (value != _infoMessage.Language)
					{
						_infoMessage.Language = value;
						OnPropertyChanged(nameof(Language));
					}
				}
			}

			public string Description
			{
				get { return _infoMessage.Description; }
				set
				{
					if (value != _infoMessage.Description)
					{
						_infoMessage.Description = value;
						OnPropertyChanged(nameof(Description));
					}
				}
			}

		}

		/// <summary>
		/// Wraps one firmware description with change-only notifications for its language and text.
		/// </summary>
		public class FirmwareDescriptorViewModel_t : ViewModelBase_t
		{
			#region Members

			private readonly FwDescriptionT _description;

			#endregion Members

			public FirmwareDescriptorViewModel_t(FwDescriptionT description)
			{
				_description = description ?? throw new ArgumentNullException(nameof(description));
			}

			public string Language
			{
				get { return _description.Language; }
				set
				{
					if (value != _description.Language)
					{
						_description.Language = value;
						OnPropertyChanged(nameof(Language));
					}
				}
			}

			public string Description
			{
				get { return _description.Description; }
				set
				{
					if (value != _description.Description)
					{
						_description.Description = value;
						OnPropertyChanged(nameof(Description));
					}
				}
			}

		}

		/// <summary>
		/// Wraps an additional resource together with the full path of its file on disk. The path
		/// drives the existence check and the red or black display used in the resource list.
		/// </summary>
		public class AdditionalResourceViewModel_t : ViewModelBase_t
		{
			#region Members

			private readonly ResourceT _resource;
			private string _filePath;

			#endregion Members

			#region Constructors

			public AdditionalResourceViewModel_t(ResourceT resource, string filePath)
			{
				_resource = resource ?? throw new ArgumentNullException(nameof(resource));
				// The given directory is joined with the resource's file name. On import this is
				// the extract directory; for a newly added file it is the folder the file was
				// picked from.
				FilePath = Path.Combine(filePath, resource.FileName);
			}

			#endregion Constructors

			#region Properties

			public string Id
			{
				get { return _resource.Id; }
				set
				{
					if (value != _resource.Id)
					{
						_resource.Id = value;
						OnPropertyChanged(nameof(Id));
					}
				}
			}

			public string FileName
			{
				get { return _resource.FileName; }
				set
				{
					if (value != _resource.FileName)
					{
						_resource.FileName = value;
						OnPropertyChanged(nameof(FileName));
					}
				}
			}

			public string FilePath
			{
				get { return _filePath; }
				set
				{
					// ResourceExists, FilePathForeground and FilePathToolTip are all computed from
					// the path, so they are notified with it to refresh the bound cells.
					if (value != _filePath)
					{
						_filePath = value;
						OnPropertyChanged(nameof(FilePath));
						OnPropertyChanged(nameof(ResourceExists));
						OnPropertyChanged(nameof(FilePathForeground));
						OnPropertyChanged(nameof(FilePathToolTip));
					}
				}
			}

			public bool ResourceExists
			{
				// Checks the file system on every read, so the result can change without FilePath
				// changing.
				get { return FilePath != null && File.Exists(FilePath); }
			}

			public Brush FilePathForeground
			{
				get
				{
					// File.Exists returns false for a null path, so a missing path is shown in
					// red.
					if (File.Exists(FilePath))
					{
						return Brushes.Black;
					}
					return Brushes.Red;
				}
			}

			public string FilePathToolTip
			{
				get
				{
					if (!ResourceExists)
					{
						return $"The resource file does not exists.";
					}
					return string.Empty;
				}
			}

			/// <summary>
			/// Re-raises every property so the bindings read the file system again, e.g. after a
			/// resource file was created or deleted outside the editor.
			/// </summary>
			public override void Update()
			{
				OnPropertyChanged(nameof(Id));
				OnPropertyChanged(nameof(FileName));
				OnPropertyChanged(nameof(FilePath));
				OnPropertyChanged(nameof(ResourceExists));
				OnPropertyChanged(nameof(FilePathForeground));
				OnPropertyChanged(nameof(FilePathToolTip));
			}

			#endregion Properties
		}

		/// <summary>
		/// The length of this suffix is used by GetFirmwareDescriptor to find where the trailing
		/// schema version starts in a package file name.
		/// </summary>
		public const string SchemaVersion = "IOLFW1.0";

		/// <summary>
		/// Paths under the user's roaming application data folder.
		/// </summary>
		private readonly string _saveFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SolvoTra", "IOLFW Creator", "Save");
		private readonly string _loadFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SolvoTra", "IOLFW Creator", "Load");

		#endregion Members

		#region Constructors

		public IolfwPackagerControl()
		{
			InitializeComponent();
			SetDataSource();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Starts with an empty view model so the constructor's SetDataSource call binds the lists
		/// to empty collections. Replacing it later needs another SetDataSource call.
		/// </summary>
		protected MetaInfoViewModel_t ViewModel { get; set; } = new MetaInfoViewModel_t();

		#endregion Properties

		#region Private Methods

		/// <summary>
		/// Splits on backslashes and rejoins every part except the last, e.g. "C:\fw\notes.pdf"
		/// gives "C:\fw". A name with no backslash gives an empty string.
		/// </summary>
		private string GetFilePathWithoutName(string fileName)
		{
			string[] fileNameElements = fileName.Split('\\');
			string fileNameWithoutPath = string.Empty;

			for (int ind = 0; ind < fileNameElements.Length - 1; ind++)
			{
				fileNameWithoutPath += fileNameElements[ind] + "\\";
			}

			return fileNameWithoutPath.TrimEnd('\\');
		}

		/// <summary>
		/// Extracts all the entries of the zip file into the given directory, refusing entries that resolve outside of it
		/// </summary>
		private static void ExtractPackage(ZipFile zipFile, string extractDirectory)
		{
			// The base path gets exactly one trailing separator so the prefix test cannot match a
			// sibling folder, e.g. "C:\Extract2\a" does not start with "C:\Extract\".
			string baseFolder = Path.GetFullPath(extractDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

			// Every entry is checked before anything is written, so one bad entry such as
			// "..\x.bin" stops the whole extraction with no files written.
			foreach (ZipEntry zipEntry in zipFile.Entries)
			{
				string entryPath = Path.GetFullPath(Path.Combine(baseFolder, zipEntry.FileName));
				if (!entryPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
				{
					throw new InvalidDataException(string.Format("The entry '{0}' points outside of the extraction directory.", zipEntry.FileName));
				}
			}

			// Existing files with the same names are overwritten.
			zipFile.ExtractAll(extractDirectory, ExtractExistingFileAction.OverwriteSilently);
		}

		/// <summary>
		/// Extracts the zip file into a folder specified in the settings, and populates the view model with the new import
		/// </summary>
		private void ProcessIolfwPackage(ZipFile zipFile, string fileName)
		{
			//checks if the destination folder exists,if not is created,else it is cleared (delets all the files inside)
			if (!Directory.Exists(ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory))
			{
				// The directory is read from the user settings on each use, so a settings change
				// between calls is picked up.
				Directory.CreateDirectory(ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory);
			}
			else
			{
				try
				{
					Utility.ClearDirectory(ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory);
				}
				catch (Exception ex)
				{
					// The zip is disposed before returning, because this method owns the zip it
					// was given.
					zipFile.Dispose();
					MessageBox.Show(string.Format("Clearing out the directory: '{0}' failed with error message: {1}.", ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory, ex.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
					return;
				}
			}

			//extracts all the IOLFW zip file
			try
			{
				// Extracts the package again into the freshly cleared directory.
				ExtractPackage(zipFile, ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory);
				zipFile.Dispose();
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format("Can not decompress the IOLFW package, error message: {0}.", ex.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			finally
			{
				zipFile?.Dispose();
			}

			//try to read the XML file from the folder and populate the view model with the new information
			string xmlFileName = Path.Combine(ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory, fileName);
			try
			{
				IoLinkFwDataT ioLinkFwData = new IoLinkFwDataT(Helper.LoadXml(xmlFileName).DocumentElement);

				#region Check if the BLOB exists

				// The BLOB name comes from the parsed XML and is resolved against the extract
				// directory.
				string blobFullFilePath = Path.Combine(ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory, ioLinkFwData.Blob.FileName);

				if (File.Exists(blobFullFilePath))
				{
					// If validation fails, the user can still import the package after confirming
					// the CRC warning; either way the view model is built the same way.
					if (Checker.ValidateIolfw(xmlFileName, ioLinkFwData))
					{
						//show the contents of the xml file in the UI
						ViewModel = new MetaInfoViewModel_t(ioLinkFwData, ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory);
						// Set after construction because the BLOB path is not part of the metadata
						// the constructor reads.
						ViewModel.FullFilePath = blobFullFilePath;
						ViewModel.FirmwareDescriptor = GetFirmwareDescriptor(ioLinkFwData, xmlFileName);
						// The list views and DataContext still point at the old view model until
						// this rebinds them.
						SetDataSource();
					}
					else
					{
						if (MessageBox.Show("The opened IOLFW package's CRC is invalid, do you want to import it anyway?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
						{
							ViewModel = new MetaInfoViewModel_t(ioLinkFwData, ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory);
							ViewModel.FullFilePath = blobFullFilePath;
							ViewModel.FirmwareDescriptor = GetFirmwareDescriptor(ioLinkFwData, xmlFileName);
							SetDataSource();
						}
					}
				}
				else
				{
					MessageBox.Show(string.Format("The BLOB file: '{0}', is not found in the extracted files ({1}).", Path.GetFileName(blobFullFilePath), ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				}
				#endregion Check if the BLOB exists
			}
			catch (Exception ex)
			{
				// Any exception from parsing, validation or view-model construction ends here, and
				// the current view model is left unchanged.
				MessageBox.Show(string.Format("Can not parse the XML meta info file: '{1}', error message: {0}.", ex.Message, xmlFileName), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		/// <summary>
		/// Points each list view at the matching collection of the current ViewModel and makes it
		/// the DataContext for the scalar fields. It must run again whenever ViewModel is replaced.
		/// </summary>
		private void SetDataSource()
		{
			ListViewHardwareIdKeys.ItemsSource = ViewModel.HardwareIdKeyCollection;
			ListViewAdditionalResources.ItemsSource = ViewModel.AdditionalResourceCollection;
			ListViewFirmwareDescriptors.ItemsSource = ViewModel.FirmwareDescriptorCollection;
			ListViewInfoMesages.ItemsSource = ViewModel.InfoMessageCollection;

			DataContext = ViewModel;
		}

		/// <summary>
		/// Takes the text between the "VendorName-" prefix and the next dash, unless that dash is
		/// the one right before the schema-version suffix. Otherwise it returns an empty string.
		/// </summary>
		private string GetFirmwareDescriptor(IoLinkFwDataT ioLinkFwData, string fileName)
		{
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
			// Skips the vendor name and the dash after it; for vendor "Acme" the search starts at
			// index 5.
			int iterator = ioLinkFwData.MetaInfo.VendorName.Length + 1;
			string firmwareDescriptor = string.Empty;

			if (fileNameWithoutExtension != null)
			{
				// A start index beyond the name's length would make IndexOf throw, so that case is
				// mapped to "not found".
				int dashIndex = iterator <= fileNameWithoutExtension.Length ? fileNameWithoutExtension.IndexOf(Char.Parse("-"), iterator) : -1;
				int length = dashIndex - iterator;

				// Example: for "Acme-Sensor-V1-IOLFW1.0" (23 chars) the dash is at 11 and the
				// length is 6; 23-9=14 differs from 11, so the result is "Sensor". For
				// "Acme-V1-IOLFW1.0" (16 chars), 16-9=7 equals 5+2, so the result is empty.
				if (dashIndex >= 0 && fileNameWithoutExtension.Length - (SchemaVersion.Length + 1) != iterator + length)
				{
					firmwareDescriptor = fileNameWithoutExtension.Substring(iterator, length);
				}
			}

			return firmwareDescriptor;
		}

		/// <summary>
		/// Reads the text boxes rather than the view model and stops at the first failing field
		/// with a message. The descriptor check only asks the user and fails only if they answer
		/// No.
		/// </summary>
		private bool CheckMandatoryFields()
		{
			//check the Version
			if (string.IsNullOrEmpty(TextBoxVersion.Text) || string.IsNullOrWhiteSpace(TextBoxVersion.Text))
			{
				MessageBox.Show($"The Version must be set.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return false;
			}

			//check the Copyright
			if (string.IsNullOrEmpty(TextBoxCopyright.Text) || string.IsNullOrWhiteSpace(TextBoxCopyright.Text))
			{
				MessageBox.Show($"The Copyright must be set.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return false;
			}

			//check the Firmware Revision
			if (string.IsNullOrEmpty(TextBoxFirmwareRevision.Text) || string.IsNullOrWhiteSpace(TextBoxFirmwareRevision.Text))
			{
				MessageBox.Show($"The Firmware Revision must be set.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return false;
			}

			//check the firmware descriptor
			if (string.IsNullOrEmpty(TextBoxFirmwareDescriptor.Text) || string.IsNullOrWhiteSpace(TextBoxFirmwareDescriptor.Text))
			{
				if (MessageBox.Show($"Are you sure you want to leave the firmware descriptor field empty?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
				{
					return false;
				}
			}

			//check the vendor name and id
			if (string.IsNullOrEmpty(TextBoxVendorName.Text) || string.IsNullOrWhiteSpace(TextBoxVendorName.Text))
			{
				MessageBox.Show($"The Vendor Name must be set.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return false;
			}
			// The literal text "0x0000" counts as unset, alongside empty and blank.
			if (string.IsNullOrEmpty(TextBoxVendorId.Text) || string.IsNullOrWhiteSpace(TextBoxVendorId.Text) || TextBoxVendorId.Text.Equals("0x0000"))
			{
				MessageBox.Show($"The Vendor Id must be set.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return false;
			}

			//check the extracted iolfw
			if (string.IsNullOrEmpty(TextBoxFileName.Text) || string.IsNullOrWhiteSpace(TextBoxName.Text))
			{
				MessageBox.Show($"A valid BLOB file must be selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return false;
			}

			return true;
		}

		#endregion Private Methods

		#region Private Events

		private void ButtonVendorSelector_Click(object sender, RoutedEventArgs e)
		{
			VendorIdSelector vendorIdSelector = new VendorIdSelector();
			bool? dialogResult = vendorIdSelector.ShowDialog();
			// ShowDialog returns a nullable bool; only an explicit true applies the selection.
			if (dialogResult != null && dialogResult.Value)
			{
				// The ID goes through the VendorId setter's string parsing, so text that fails to
				// parse leaves the old ID in place.
				ViewModel.VendorId = vendorIdSelector.VendorId.ToString();
				ViewModel.VendorName = vendorIdSelector.VendorName;
			}
		}

		private void ButtonOpen_Click(object sender, RoutedEventArgs e)
		{
			// The package is extracted only into this configured directory; the user has to change
			// the settings if it is gone.
			string userDirectory = ApplicationSettings_t.GetInstance().UserSettings.IolfwPackageExtractDirectory;
			
			//check if the directory exists
			if (!Directory.Exists(userDirectory))
			{
				MessageBox.Show($"The extraction directory path ({userDirectory}) does not exists in the local machine.{Environment.NewLine}Please set a new path in the Settings/IOLFW Packager.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			//user must select the IOLFW package
			System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog { Title = "Select the IOLFW package", Filter = "iolfw (IOLFW)|*.IOLFW", FileName = string.Empty };
			if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				#region uncompress the zip file

				//if the user extraction folder exists the content will be deleted, else the folder is created
				if (!Directory.Exists(userDirectory))
				{
					Directory.CreateDirectory(userDirectory);
				}
				else
				{
					string message;
					// Failures while clearing are returned through the message, which is not shown
					// here; extraction goes ahead anyway.
					Utility.ClearDirectory(userDirectory, out message);
				}

				try
				{
					// This first extraction is only used to confirm that the meta info XML named
					// after the package is present.
					using (ZipFile zipFile = new ZipFile(openFileDialog.FileName))
					{
						ExtractPackage(zipFile, userDirectory);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(string.Format("Can not decompress the IOLFW package, error message: {0}.", ex.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
					return;
				}

				//checks if the extracted zip contains the xml file
				string xmlFilePath = string.Format("{0}\\{1}.xml", userDirectory, Path.GetFileNameWithoutExtension(openFileDialog.FileName));
				if (!File.Exists(xmlFilePath))
				{
					MessageBox.Show(string.Format("Could not find the meta info XML file ({0}) inside the IOLFW package.", Path.GetFileName(xmlFilePath)), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
					return;
				}
				#endregion uncompress the zip file

				#region read the xml meta info

				try
				{
					// Opened again without a using block because ProcessIolfwPackage takes the zip
					// and disposes it.
					ZipFile zipFile = new ZipFile(openFileDialog.FileName);
					bool xmlFilePresent = false;
					string xmlFileName = string.Format("{0}.xml", Path.GetFileNameWithoutExtension(openFileDialog.FileName));

					foreach (ZipEntry zipEntry in zipFile.Entries)
					{
						// Matches by substring on the entry text with its type prefix removed, so
						// entries in subfolders or with longer names that contain the XML name
						// also match.
						if (zipEntry.ToString().Replace("ZipEntry::", "").Contains(xmlFileName))
						{
							xmlFilePresent = true;
							break;
						}
					}
					if (xmlFilePresent)
					{
						//contains the XML file
						ProcessIolfwPackage(zipFile, xmlFileName);
					}
					else
					{
						zipFile.Dispose();
						MessageBox.Show(string.Format("The read IOLFW package does not contains the meta info xml file: {0}.xml.", xmlFileName), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(string.Format("Could not read the IOLFW compressed file, error message: {0}.", ex.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				}

				#endregion read the xml meta info
			}
		}

		private void ButtonNew_Click(object sender, RoutedEventArgs e)
		{
			// Resets the editor to empty metadata; rebinding is needed because the lists are bound
			// to the old collections.
			ViewModel = new MetaInfoViewModel_t();
			SetDataSource();
		}

		private void ButtonCreate_Click(object sender, RoutedEventArgs e)
		{
			// Package creation only shows a message box here.
			MessageBox.Show("This function is not supported in the Demo version of the Application.");
		}

		private void ButtonOpenBlob_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog { Title = "Select the BLOB", Filter = string.Empty, FileName = string.Empty };
			if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// A file already listed as an additional resource cannot also be the BLOB. Paths
				// are compared as exact, case-sensitive strings.
				foreach (AdditionalResourceViewModel_t additionalResource in ViewModel.AdditionalResourceCollection)
				{
					if (additionalResource.FilePath == openFileDialog.FileName)
					{
						MessageBox.Show("Cannot add this file as BLOB because it is already added in the additional resource collection!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}
				}

				ViewModel.FullFilePath = openFileDialog.FileName;
			}
		}

		private void ButtonNewInfoMesage_Click(object sender, RoutedEventArgs e)
		{
			//new info message
			IolfwAddResourceWindow iolfwAddResource = new IolfwAddResourceWindow(ViewModel.InfoMessageCollection);
			// The window gets the same collection instance the list view is bound to, so anything
			// added to it shows up without rebinding.
			iolfwAddResource.ShowDialog();
		}

		private void ButtonEditInfoMesage_Click(object sender, RoutedEventArgs e)
		{
			//edit info message
			InfoMessageViewModel_t infoMessage = ListViewInfoMesages.SelectedItem as InfoMessageViewModel_t;

			// SelectedItem is null when nothing is selected, and the button then does nothing.
			if (infoMessage != null)
			{
				IolfwAddResourceWindow iolfwAddResource = new IolfwAddResourceWindow(ViewModel.InfoMessageCollection, infoMessage);
				iolfwAddResource.ShowDialog();
			}
		}

		private void ButtonRemoveInfoMesage_Click(object sender, RoutedEventArgs e)
		{
			InfoMessageViewModel_t infoMessage = ListViewInfoMesages.SelectedItem as InfoMessageViewModel_t;

			if (infoMessage != null)
			{
				ViewModel.InfoMessageCollection.Remove(infoMessage);
			}
		}

		private void ButtonNewResource_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog { Title = "Select the additional resource file.", Filter = string.Empty, FileName = string.Empty };
			if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// The BLOB and the resources must be different files; this is the other half of
				// the check in ButtonOpenBlob_Click.
				if (ViewModel.FullFilePath == openFileDialog.FileName)
				{
					MessageBox.Show("Cannot add this file to the additional resource collection, because it is already added as the BLOB file!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
					return;
				}

				foreach (AdditionalResourceViewModel_t additionalResource in ViewModel.AdditionalResourceCollection)
				{
					if (additionalResource.FilePath.Equals(openFileDialog.FileName))
					{
						MessageBox.Show("Cannot add this file to the additional resource collection, because it is already present in the collection!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}
				}

				//get the new resource
				string resourceFileName = Path.GetFileName(openFileDialog.FileName);
				string resourcePath = GetFilePathWithoutName(openFileDialog.FileName);

				// Splitting the path and joining it again in the constructor rebuilds the selected
				// full path, e.g. "C:\fw\notes.pdf", so later duplicate checks compare like with
				// like.
				ViewModel.AdditionalResourceCollection.Add(new AdditionalResourceViewModel_t(new ResourceT(resourceFileName), resourcePath));
			}
		}

		private void ButtonRemoveResource_Click(object sender, RoutedEventArgs e)
		{
			//remove resource file
			AdditionalResourceViewModel_t additionalResource = ListViewAdditionalResources.SelectedItem as AdditionalResourceViewModel_t;

			if (additionalResource != null)
			{
				// Removing the item from the bound collection updates the list; the file on disk
				// is left alone.
				ViewModel.AdditionalResourceCollection.Remove(additionalResource);
			}
		}


		private void ButtonNewDescriptor_Click(object sender, RoutedEventArgs e)
		{
			//new firmware descriptor
			IolfwAddResourceWindow iolfwAddResource = new IolfwAddResourceWindow(ViewModel.FirmwareDescriptorCollection);
			iolfwAddResource.ShowDialog();
		}

		private void ButtonEditDescriptor_Click(object sender, RoutedEventArgs e)
		{
			//edit firmware descriptor
			FirmwareDescriptorViewModel_t firmwareDescriptor = ListViewFirmwareDescriptors.SelectedItem as FirmwareDescriptorViewModel_t;

			if (firmwareDescriptor != null)
			{
				IolfwAddResourceWindow iolfwAddResource = new IolfwAddResourceWindow(ViewModel.FirmwareDescriptorCollection, firmwareDescriptor);
				iolfwAddResource.ShowDialog();
			}
		}

		private void ButtonRemoveDescriptor_Click(object sender, RoutedEventArgs e)
		{
			FirmwareDescriptorViewModel_t firmwareDescriptor = ListViewFirmwareDescriptors.SelectedItem as FirmwareDescriptorViewModel_t;

			if (firmwareDescriptor != null)
			{
				ViewModel.FirmwareDescriptorCollection.Remove(firmwareDescriptor);
			}
		}


		private void ButtonNewIdKey_Click(object sender, RoutedEventArgs e)
		{
			//new hardware ID
			IolfwAddResourceWindow iolfwAddResource = new IolfwAddResourceWindow(ViewModel.HardwareIdKeyCollection);
			iolfwAddResource.ShowDialog();
		}

		private void ButtonEditIdKey_Click(object sender, RoutedEventArgs e)
		{
			//edit hardware ID
			HardwareIdKeyViewModel_t hardwareIdKey = ListViewHardwareIdKeys.SelectedItem as HardwareIdKeyViewModel_t;

			if (hardwareIdKey != null)
			{
				// The selected key is passed so the window works on that existing instance.
				IolfwAddResourceWindow iolfwAddResource = new IolfwAddResourceWindow(ViewModel.HardwareIdKeyCollection, hardwareIdKey);
				iolfwAddResource.ShowDialog();
			}
		}

		private void ButtonRemoveIdKey_Click(object sender, RoutedEventArgs e)
		{
			//remove hardware ID
			HardwareIdKeyViewModel_t hardwareIdKey = ListViewHardwareIdKeys.SelectedItem as HardwareIdKeyViewModel_t;

			if (hardwareIdKey != null)
			{
				ViewModel.HardwareIdKeyCollection.Remove(hardwareIdKey);
			}
		}
		#endregion Private Events

	}
}
