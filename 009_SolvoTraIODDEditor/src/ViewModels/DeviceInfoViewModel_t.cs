using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using SolvoTra.Common.Utility.Extensions;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    /// <summary>
    /// Binding object for the device info properties
    /// </summary>
    [Serializable] // Needed for deep copy of object
    public sealed class DeviceInfoViewModel_t : ViewModelBase_t
    {
        #region Member variables

        /// <summary>
        /// Holds the trimmed base name. It stays null if the constructor's trimmed name is rejected
        /// by the IoddFileName setter.
        /// </summary>
        private string _ioddFileName;
        private DocumentInfo_t _documentInfo;
        private DeviceIdentity_t _deviceIdentity;
        private Image _vendorLogo;
        private ObservableCollection<DeviceVariantViewModel_t> _deviceVariantCollection;
        private ObservableCollection<DeviceIdViewModel_t> _additionalDeviceIds;

        /// <summary>
        /// Event that is raised when checker should be executed
        /// </summary>
        [field: NonSerialized] // Needed for deep copy of object
        public event EventHandler ExecuteChecker;

        #endregion //Member variables

        #region Properties

        /// <summary>
        /// The file name of the underlaying IODD file
        /// </summary>
        public string IoddFileName
        {
            get { return _ioddFileName; }
            set
            {
                // A null, unchanged or invalid name is ignored. The old value stays and no
                // notification is raised.
                if (_ioddFileName != value && value != null && value.IsValidFileName())
                {
                    _ioddFileName = value;
                    OnPropertyChanged("IoddFileName");
                }
            }
        }

        /// <summary>
        /// Return if direct data grid editing within the application is enabled
        /// </summary>
        public bool EnableDirectDataGridEditing => !ApplicationSettings_t.GetInstance().UserSettings.DirectDataGridEditingDisabled;

        /// <summary>
        /// The number of device variants
        /// </summary>
        public int DeviceVariantCount => _deviceVariantCollection.Count;

        /// <summary>
        /// Device specific attributes as describe in device identity
        /// </summary>
        public DeviceIdentity_t DeviceIdentity
        {
            get
            {
                return _deviceIdentity;
            }

            set
            {
                _deviceIdentity = value;
                // Setting the identity also derives the device name part. A null DeviceName or
                // Value gives null there, but a null identity throws.
                IoddFileNameDeviceNamePart = _deviceIdentity.DeviceName?.Value?.LatinizeGermanCharacters();
            }
        }

        /// <summary>
        /// Device version attribute as described in doc info
        /// </summary>
        public string Version
        {
            get
            {
                return _documentInfo.Version;
            }
            set
            {
                _documentInfo.Version = value;
                OnPropertyChanged("Version");
                ExecuteChecker?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copyright attribute as described in document info
        /// </summary>
        public string Copyright
        {
            get
            {
                return _documentInfo.CopyRight;
            }
            set
            {
                _documentInfo.CopyRight = value;
                OnPropertyChanged("Copyright");
                ExecuteChecker?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Release date as described in document info
        /// </summary>
        public DateTime ReleaseDate
        {
            get
            {
                return _documentInfo.ReleaseDate;
            }
            set
            {
                // Only a real change updates the model, notifies the view and runs the checker.
                if (_documentInfo.ReleaseDate != value)
                {
                    _documentInfo.ReleaseDate = value;
                    OnPropertyChanged("ReleaseDate");
                    ExecuteChecker?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Vendor name as described in device identity
        /// </summary>
        public string VendorName
        {
            get
            {
                return _deviceIdentity.VendorName;
            }
            set
            {
                _deviceIdentity.VendorName = value;
                OnPropertyChanged("VendorName");
                // VendorNameLatinized is derived from VendorName, so it must be notified along
                // with it.
                OnPropertyChanged("VendorNameLatinized");
                ExecuteChecker?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns this vendor name with the german umlaut characters replace with its latinized versions
        /// </summary>
        public string VendorNameLatinized
        {
            get
            {
                return VendorName.LatinizeGermanCharacters();
            }
        }

        private string _ioddFileNameDeviceNamePart;

        /// <summary>
        /// The device name for the naming convention (German umlauts already replaced)
        /// </summary>
        public string IoddFileNameDeviceNamePart
        {
            get
            {
                return _ioddFileNameDeviceNamePart;
            }

            set
            {
                if (value != _ioddFileNameDeviceNamePart)
                {
                    _ioddFileNameDeviceNamePart = value;
                    OnPropertyChanged("IoddFileNameDeviceNamePart");
                }
            }
        }

        /// <summary>
        /// Vendor ID attribute as described in device identity
        /// </summary>
        public string VendorId
        {
            get
            {
                return Utility.FormatNumber(_deviceIdentity.VendorId, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true); // Returns a fixed size 0x000C
            }
            set
            {
                UInt16 newValue;
                // Text that does not parse as UInt16 is ignored, and VendorId keeps its value.
                if (Utility.StringToNumber(value, out newValue)) // Value with or without format
                {
                    _deviceIdentity.VendorId = newValue;
                    OnPropertyChanged("VendorId");
                    ExecuteChecker?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Name of the vendor logo file
        /// </summary>
        public string VendorLogoName
        {
            get
            {
                return _deviceIdentity.VendorLogo;
            }
            set
            {
                _deviceIdentity.VendorLogo = value;
                OnPropertyChanged("VendorLogoName");
                ExecuteChecker?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Device ID attribute as described in device identity
        /// </summary>
        public string DeviceId
        {
            get
            {
                return Utility.FormatNumber(_deviceIdentity.DeviceId, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
            }
            set
            {
                UInt32 newValue;
                // Zero is rejected just like unparsable text, so DeviceId is never set to 0
                // through this setter.
                if (Utility.StringToNumber(value, out newValue) && newValue > 0) // Value with or without format
                {
                    _deviceIdentity.DeviceId = newValue;
                    OnPropertyChanged("DeviceId");
                    ExecuteChecker?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Image of the vendor logo (read from disk during binding construction)
        /// </summary>
        public Image VendorLogo
        {
            get
            {
                return _vendorLogo;
            }
            set
            {
                _vendorLogo = value;
                OnPropertyChanged("VendorLogo");
                ExecuteChecker?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// List of all device variants
        /// </summary>
        public ObservableCollection<DeviceVariantViewModel_t> DeviceVariantCollection
        {
            get
            {
                return _deviceVariantCollection;
            }
            set
            {
                _deviceVariantCollection = value;
                OnPropertyChanged("DeviceVariantCollection");
                ExecuteChecker?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// List of all additional device ids
        /// </summary>
        public ObservableCollection<DeviceIdViewModel_t> AdditionalDeviceIds
        {
            get
            {
                return _additionalDeviceIds;
            }
            set
            {
                _additionalDeviceIds = value;
                OnPropertyChanged("AdditionalDeviceIds");
                ExecuteChecker?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion //Properties

        #region Update/Reset the viewmodel

        /// <summary>
        /// Update the binding.
        /// Needed for updating the binding after the external model has been changed (e.g. RefreshEditor)
        /// </summary>
        public override void Update()
        {
            // Re-raise every model-backed property so the view rereads it after the model was
            // changed from outside. Variants refresh themselves through their own Update.
            OnPropertyChanged("Version");
            OnPropertyChanged("Copyright");
            OnPropertyChanged("VendorName");
            OnPropertyChanged("ReleaseDate");
            OnPropertyChanged("VendorId");
            OnPropertyChanged("VendorLogoName");
            OnPropertyChanged("DeviceId");
            OnPropertyChanged("VendorLogo");
            OnPropertyChanged("IoddFileName");
            OnPropertyChanged("IoddFileNameDeviceNamePart");
            // DeviceVariantCollection must not be null here. Both constructors create it.
            foreach (DeviceVariantViewModel_t variant in DeviceVariantCollection)
            {
                variant.Update();
            }
        }

        /// <summary>
        /// Reset the binding
        /// </summary>
        public override void Reset()
        {
            // This replaces only the model objects. The collections, the logo and the device name
            // part keep their values, and no notification is raised.
            _ioddFileName = string.Empty;
            _documentInfo = new DocumentInfo_t();
            _deviceIdentity = new DeviceIdentity_t();
        }

        #endregion //Update/Reset the viewmodel

        #region Private helper methods

        /// <summary>
        /// Trim the file name, if file name was already generated
        /// </summary>
        /// <returns>The trimmed file name</returns>
        private string TrimIoddFileName(string fileName)
        {
            // "-WBD" must be removed before "-WB", otherwise a stray "D" would remain. The last
            // two '-' segments are then dropped, e.g. "Vendor-Sensor-X-Y.xml" becomes
            // "Vendor-Sensor".
            string[] sliced = fileName.Replace("-WD", string.Empty).Replace("-WBD", string.Empty).Replace("-WB", string.Empty).Split('-');
            string trimmed = string.Empty;
            // A name with fewer than three segments gives an empty string. A null fileName throws
            // before this point.
            for (int i = 0; i < sliced.Length - 2; ++i)
            {
                if (i == 0)
                {
                    trimmed += sliced[i];
                }
                else
                {
                    trimmed += "-" + sliced[i];
                }
            }

            return trimmed;
        }

        #endregion //Private helper methods

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceInfoViewModel_t()
        {
            _ioddFileName = string.Empty;
            _documentInfo = new DocumentInfo_t();
            _deviceIdentity = new DeviceIdentity_t();
            _deviceVariantCollection = new ObservableCollection<DeviceVariantViewModel_t>();
            _additionalDeviceIds = new ObservableCollection<DeviceIdViewModel_t>();

            // A new DeviceIdentity_t may already hold variants. These get view models without an
            // image database, so their icon and symbol stay null.
            foreach (var variant in _deviceIdentity.DeviceVariantCollection.DeviceVariants)
            {
                _deviceVariantCollection.Add(new DeviceVariantViewModel_t(variant));
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceInfoViewModel_t(string ioddFileName, DocumentInfo_t documentInfo, DeviceIdentity_t deviceIdentity, ImageDatabase imageDatabase)
        {
            // This goes through the setter, so a rejected trimmed name leaves _ioddFileName null.
            IoddFileName = TrimIoddFileName(ioddFileName);
            _documentInfo = documentInfo;
            // This goes through the property so IoddFileNameDeviceNamePart is derived.
            // _deviceIdentity must be set before the logo check below reads it.
            DeviceIdentity = deviceIdentity;
            _deviceVariantCollection = new ObservableCollection<DeviceVariantViewModel_t>();
            _additionalDeviceIds = new ObservableCollection<DeviceIdViewModel_t>();

            // Read vendor logo
            if (!string.IsNullOrEmpty(_deviceIdentity.VendorLogo) && imageDatabase != null && File.Exists(Path.Combine(imageDatabase.DirectoryPath, _deviceIdentity.VendorLogo)))
            {
                _vendorLogo = Utility.OpenImage(Path.Combine(imageDatabase.DirectoryPath, _deviceIdentity.VendorLogo));
                // The file is opened with the full name first, then the stored name drops the
                // suffix, e.g. "vendor-logo.png" becomes "vendor".
                _deviceIdentity.VendorLogo = _deviceIdentity.VendorLogo.Replace("-logo.png", string.Empty);
            }
            else
            {
                // Without a loaded logo the name is cleared, so it never refers to an image that
                // was not read here.
                _deviceIdentity.VendorLogo = string.Empty;
            }

            // Create ViewModels
            foreach (var variant in _deviceIdentity.DeviceVariantCollection.DeviceVariants)
            {
                // Variants receive the database so that their icon and symbol file names resolve
                // to images.
                _deviceVariantCollection.Add(new DeviceVariantViewModel_t(variant, imageDatabase));
            }

            foreach (var additionalDeviceId in _deviceIdentity.AdditionalDeviceIds)
            {
                _additionalDeviceIds.Add(new DeviceIdViewModel_t(additionalDeviceId));
            }
        }

        #endregion //Constructors
    }
}
