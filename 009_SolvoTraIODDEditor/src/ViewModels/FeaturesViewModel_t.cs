/*
 * Adapts an IODD Features_t model for editing. Block parametrization, data storage and the access
 * lock flags are read and written straight through to the model, while supported profiles are kept
 * as an ObservableCollection of ProfileId_t entries. The constructor builds that collection by
 * passing each distinct profile id of the model to AddProfileId, which routes known ids to the
 * profile flag setters. Those setters add or remove entries, including the identification and
 * diagnosis entry that blob and firmware download support pull in, and then call Update to keep
 * the list sorted. The smart sensor subtype flags swap the entries in the 0x8000 to 0x8002 range
 * through UpdateSmartSensorPids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    #region Features

    [Serializable]
    public sealed class FeaturesViewModel_t : ViewModelBase_t
    {
        #region Features

        /// <summary>
        /// Wrapped model. Whether its SupportedAccessLocks is null decides whether access locks
        /// exist at all.
        /// </summary>
        private Features_t _features;
        /// <summary>
        /// Profile entries shown in the UI. They are filled from the model's ushort ids in the
        /// constructor and then changed by the profile flags, AddProfileId and RemoveProfileId.
        /// </summary>
        private ObservableCollection<ProfileId_t> _profileCharacteristic;
        private bool _enableAccessLocks;
        /// <summary>
        /// Backing flags for the profile checkboxes. They change only through the setters below or,
        /// for the sensor subtypes, directly in the constructor.
        /// </summary>
        private bool _isSmartSensor;
        private bool _analogSensor;
        private bool _binarySensor;
        private bool _analogBinarySensor;
        private bool _commonProfileDevice;
        private bool _blobTransferProfile;
        private bool _firmwareDownloadProfile;
        private bool _safetyProfile;

        #endregion

        #region Properties

        /// <summary>
        /// Read from the user settings on every access; no change notification is raised when that
        /// setting changes.
        /// </summary>
        public bool EnableDirectDataGridEditing
        {
            get
            {
                return !ApplicationSettings_t.GetInstance().UserSettings.DirectDataGridEditingDisabled;
            }
        }

        public bool BlockParametrization
        {
            get
            {
                return _features.BlockParameter;
            }
            set
            {
                _features.BlockParameter = value;
                OnPropertyChanged("BlockParametrization");
            }
        }

        public bool DataStorage
        {
            get
            {
                return _features.DataStorage;
            }
            set
            {
                _features.DataStorage = value;
                OnPropertyChanged("DataStorage");
            }
        }

        /// <summary>
        /// Only a getter is offered, so bindings always see the single collection instance created
        /// in the constructor.
        /// </summary>
        public ObservableCollection<ProfileId_t> ProfileCharacteristic
        {
            get
            {
                return _profileCharacteristic;
            }
        }

        #region AccessLocks

        public bool EnableAccessLocks
        {
            get
            {
                return _enableAccessLocks;
            }
            set
            {
                // Enabling creates an empty SupportedAccessLocks_t only when none exists, so
                // existing lock values survive when locks are switched on again.
                _enableAccessLocks = value;

                if (value)
                {
                    if (_features.SupportedAccessLocks == null)    //null
                    {
                        _features.SupportedAccessLocks = new SupportedAccessLocks_t();    //erstellen
                    }
                }
                else
                {

                    // Disabling drops the whole lock object and its four values. The lock getters
                    // then read false, which is why their notifications are raised here.
                    _features.SupportedAccessLocks = null; //löschen
                    OnPropertyChanged("DataStorageAccessLock");
                    OnPropertyChanged("ParameterAccessLock");
                    OnPropertyChanged("LocalParametrizationAccessLock");
                    OnPropertyChanged("LocalUserInterfaceAccessLock");
                }

                OnPropertyChanged("EnableAccessLocks");
            }
        }

        public bool DataStorageAccessLock
        {
            get
            {
                // Reads false whenever no lock object exists; the other three lock getters follow
                // the same rule.
                return this._features.SupportedAccessLocksDefined() ? _features.SupportedAccessLocks.DataStorage : false;
            }
            set
            {
                // No null check here or in the other three lock setters: EnableAccessLocks must be
                // true first, or this line throws NullReferenceException.
                _features.SupportedAccessLocks.DataStorage = value;
                OnPropertyChanged("DataStorageAccessLock");
            }
        }

        public bool ParameterAccessLock
        {
            get
            {
                return this._features.SupportedAccessLocksDefined() ? _features.SupportedAccessLocks.Parameter : false;
            }
            set
            {
                _features.SupportedAccessLocks.Parameter = value;
                OnPropertyChanged("ParameterAccessLock");
            }
        }

        public bool LocalParametrizationAccessLock
        {
            get
            {
                return this._features.SupportedAccessLocksDefined() ? _features.SupportedAccessLocks.LocalParametrization : false;
            }
            set
            {
                _features.SupportedAccessLocks.LocalParametrization = value;
                OnPropertyChanged("LocalParametrizationAccessLock");
            }
        }

        public bool LocalUserInterfaceAccessLock
        {
            get
            {
                return this._features.SupportedAccessLocksDefined() ? _features.SupportedAccessLocks.LocalUserInterface : false;
            }
            set
            {
                _features.SupportedAccessLocks.LocalUserInterface = value;
                OnPropertyChanged("LocalUserInterfaceAccessLock");
            }
        }

        #endregion

        #region Supported Profiles
        public bool CommonProfileDeviceSupported
        {
            get
            {
                return _commonProfileDevice;
            }
            set
            {
                _commonProfileDevice = value;

                if (value == true)
                {
                    // The ExistsEx check by Id keeps a single identification and diagnosis entry,
                    // because the firmware download and blob setters may already have added one.
                    if (!_profileCharacteristic.ExistsEx(pid => pid.Id == Profiles.IdentificationAndDiagnosisProfile.Id))
                    {
                        _profileCharacteristic.Add(Profiles.IdentificationAndDiagnosisProfile);
                    }
                }
                else
                {
                    // Clearing removes the entry by ProfileId_t equality even if blob or firmware
                    // download support is still set; those flags are left unchanged.
                    _profileCharacteristic.Remove(Profiles.IdentificationAndDiagnosisProfile);
                }

                // Update sorts the collection so a new entry takes its ordered place.
                this.Update();
                OnPropertyChanged("CommonProfileDeviceSupported");
            }
        }

        public bool FirmwareDownloadProfileSupported
        {
            get
            {
                return _firmwareDownloadProfile;
            }
            set
            {
                _firmwareDownloadProfile = value;

                if (value == true)
                {
                    // Enabling firmware download also pulls in the identification and diagnosis
                    // entry but leaves CommonProfileDeviceSupported false. AddProfileId relies on
                    // that to still set the flag if the model lists that id later.
                    _profileCharacteristic.Add(Profiles.FirmwareDownloadProfile);

                    if (!_profileCharacteristic.ExistsEx(pid => pid.Id == Profiles.IdentificationAndDiagnosisProfile.Id))
                    {
                        _profileCharacteristic.Add(Profiles.IdentificationAndDiagnosisProfile);
                    }
                }
                else
                {
                    _profileCharacteristic.Remove(Profiles.FirmwareDownloadProfile);
                }

                this.Update();
                OnPropertyChanged("FirmwareDownloadProfileSupported");
            }
        }

        public bool BlobTransferProfileSupported
        {
            get
            {
                return _blobTransferProfile;
            }
            set
            {
                _blobTransferProfile = value;

                if (value == true)
                {
                    // Same pattern as firmware download: the blob entry, plus an identification
                    // and diagnosis entry if none with that Id exists.
                    _profileCharacteristic.Add(Profiles.BlobTransferProfile);

                    if (!_profileCharacteristic.ExistsEx(pid => pid.Id == Profiles.IdentificationAndDiagnosisProfile.Id))
                    {
                        _profileCharacteristic.Add(Profiles.IdentificationAndDiagnosisProfile);
                    }
                }
                else
                {
                    _profileCharacteristic.Remove(Profiles.BlobTransferProfile);
                }

                this.Update();
                OnPropertyChanged("BlobTransferProfileSupported");
            }
        }

        public bool SafetyProfileSupported
        {
            get
            {
                return _safetyProfile;
            }
            set
            {
                _safetyProfile = value;

                if (value == true)
                {
                    // Safety support adds only its own entry and pulls in no other profiles.
                    _profileCharacteristic.Add(Profiles.SafetyProfile);
                }
                else
                {
                    _profileCharacteristic.Remove(Profiles.SafetyProfile);
                }

                this.Update();
                OnPropertyChanged("SafetyProfileSupported");
            }
        }
        #endregion

        #region Smart Sensor
        public bool AnalogSensor
        {
            get
            {
                // Subtype flags read false while IsSmartSensor is off, but their backing fields
                // keep their last values. Turning the smart sensor on again makes those values
                // visible once more.
                return IsSmartSensor ? _analogSensor : false;
            }
            set
            {
                _analogSensor = value;
                OnPropertyChanged("AnalogSensor");
                // Called after the notification, so the range entries are rebuilt from the new
                // flag state.
                UpdateSmartSensorPids();
            }
        }

        public bool BinarySensor
        {
            get
            {
                return IsSmartSensor ? _binarySensor : false;
            }
            set
            {
                _binarySensor = value;
                OnPropertyChanged("BinarySensor");
                UpdateSmartSensorPids();
            }
        }

        public bool AnalogBinarySensor
        {
            get
            {
                return IsSmartSensor ? _analogBinarySensor : false;
            }
            set
            {
                _analogBinarySensor = value;
                OnPropertyChanged("AnalogBinarySensor");
                UpdateSmartSensorPids();
            }
        }

        public bool IsSmartSensor
        {
            get
            {
                return _isSmartSensor;
            }
            set
            {
                _isSmartSensor = value;

                if (value)
                {
                    _profileCharacteristic.Add(Profiles.SmartSensorProfile);
                }
                else
                {
                    ProfileId_t smartsensorProfileId = null;

                    foreach (ProfileId_t pId in _profileCharacteristic)
                    {
                        // The entry with Id 1 is remembered and removed after the loop, because
                        // removing inside a foreach over an ObservableCollection throws
                        // InvalidOperationException.
                        if (pId.Id == 1)
                        {
                            smartsensorProfileId = pId;
                        }
                    }

                    if (smartsensorProfileId != null)
                    {
                        _profileCharacteristic.Remove(smartsensorProfileId);
                    }

                    // Each entry of AnalogBinarySensorProfiles is removed by equality; entries
                    // that are not present are skipped without error.
                    int count = Profiles.AnalogBinarySensorProfiles.Count;

                    for (int i = 0; i < count; i++)
                    {
                        _profileCharacteristic.Remove(Profiles.AnalogBinarySensorProfiles[i]);
                    }

                    // The subtype getters now read false, so their bindings are told to refresh.
                    OnPropertyChanged("AnalogSensor");
                    OnPropertyChanged("BinarySensor");
                    OnPropertyChanged("AnalogBinarySensor");
                }

                this.Update();
                OnPropertyChanged("IsSmartSensor");
            }
        }

        #endregion

        /// <summary>
        /// Kept only in this view model, starts as true and notifies only on a real change.
        /// </summary>
        public bool IsIsduSupported
        {
            get { return _isIsduSupported; }
            set
            {
                if (_isIsduSupported != value)
                {
                    _isIsduSupported = value;
                    OnPropertyChanged("IsIsduSupported");
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// When the identification and diagnosis entry is present, entries matching the device
        /// identification, device diagnosis and process data variable Ids are removed. Nothing
        /// changes otherwise.
        /// </summary>
        public void RemoveAlreadyIncorporatedFunctionClasses()
        {
            if (ConstainsProfileId(Profiles.IdentificationAndDiagnosisProfile.Id))
            {
                _profileCharacteristic.RemoveEx(pid => pid.Id.Equals(Profiles.DeviceIdentificationProfile.Id));
                _profileCharacteristic.RemoveEx(pid => pid.Id.Equals(Profiles.DeviceDiagnosisProfile.Id));
                _profileCharacteristic.RemoveEx(pid => pid.Id.Equals(Profiles.ProcessDataVariableProfile.Id));
            }
        }


        /// <summary>
        /// Turns on the flags for one profile choice. None, and any value without a case, leave
        /// everything unchanged.
        /// </summary>
        public void AddProfileSupport(Profile profile)
        {
            switch (profile)
            {
                case Profile.None:
                    {
                        return;
                    }

                case Profile.Blob:
                    {
                        BlobTransferProfileSupported = true;
                        break;
                    }

                case Profile.FirmwareDownload:
                    {
                        FirmwareDownloadProfileSupported = true;
                        break;
                    }

                case Profile.CommonProfileDevice:
                    {
                        CommonProfileDeviceSupported = true;

                        // configured all things for max usage
                        DataStorage = true;
                        BlockParametrization = true;
                        // Set before the four lock flags because their setters need the lock
                        // object it creates; all locks then start out cleared.
                        EnableAccessLocks = true;
                        DataStorageAccessLock = false;
                        ParameterAccessLock = false;
                        LocalParametrizationAccessLock = false;
                        LocalUserInterfaceAccessLock = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Only sorts. Every profile setter and UpdateSmartSensorPids call it after changing the
        /// collection.
        /// </summary>
        public override void Update()
        {
            _profileCharacteristic.Sort();
        }

        /// <summary>
        /// Removes one entry, then clears the flag that owns it so the checkboxes match the list.
        /// The flag setter tries to remove the entry again, which does nothing since it is gone. A
        /// null id is ignored.
        /// </summary>
        public void RemoveProfileId(ProfileId_t profileId)
        {
            if (profileId != null)
            {
                _profileCharacteristic.Remove(profileId);

                if (profileId.Id == Profiles.BlobTransferProfile.Id)
                {
                    BlobTransferProfileSupported = false;
                    return;
                }

                if (profileId.Id == Profiles.FirmwareDownloadProfile.Id)
                {
                    FirmwareDownloadProfileSupported = false;
                    return;
                }

                if (profileId.Id == Profiles.SafetyProfile.Id)
                {
                    SafetyProfileSupported = false;
                    return;
                }

                if (profileId.Id == Profiles.SmartSensorProfile.Id)
                {
                    IsSmartSensor = false;
                    return;
                }

                if (profileId.Id == Profiles.IdentificationAndDiagnosisProfile.Id)
                {
                    CommonProfileDeviceSupported = false;
                    return;
                }

                // For other ids, a smart sensor subtype is cleared once none of its profiles
                // remain. Example: an analog sensor loses one analog entry; while another remains,
                // the count is nonzero and AnalogSensor stays true. Removing the last one sets it
                // false, which runs UpdateSmartSensorPids.
                if (AnalogBinarySensor)
                {
                    // Count all Analog/Binary Profiles
                    int count = Profiles.AnalogBinarySensorProfiles.FindAll(x => _profileCharacteristic.ContainsEx(y => y.Id == x.Id)).Count;

                    if (count == 0)
                    {
                        AnalogBinarySensor = false;
                        return;
                    }
                }
                else if (AnalogSensor)
                {
                    // Count all Analog Profiles
                    int count = Profiles.AnalogSensorProfiles.FindAll(x => _profileCharacteristic.ContainsEx(y => y.Id == x.Id)).Count;

                    if (count == 0)
                    {
                        AnalogSensor = false;
                        return;
                    }
                }
                else if (BinarySensor)
                {
                    // Count all Binary Profiles
                    int count = Profiles.BinarySensorProfiles.FindAll(x => _profileCharacteristic.ContainsEx(y => y.Id == x.Id)).Count;

                    if (count == 0)
                    {
                        BinarySensor = false;
                        return;
                    }
                }
            }
        }

        public void AddProfileId(ushort profileId)
        {
            // Adds an id only if no entry has it yet. The identification and diagnosis id still
            // passes when it is present but CommonProfileDeviceSupported is false. If the blob id
            // is processed first, the blob setter has added the entry, this condition still sets
            // the flag, and the setter's ExistsEx check prevents a second entry.
            if (!ConstainsProfileId(profileId) ||
                (profileId == Profiles.IdentificationAndDiagnosisProfile.Id && !_commonProfileDevice))
            {
                // Ids that own a flag go through its setter, so dependent entries and flags stay
                // in step.
                if (profileId == Profiles.BlobTransferProfile.Id)
                {
                    BlobTransferProfileSupported = true;
                }
                else if (profileId == Profiles.FirmwareDownloadProfile.Id)
                {
                    FirmwareDownloadProfileSupported = true;
                }
                else if (profileId == Profiles.SmartSensorProfile.Id)
                {
                    IsSmartSensor = true;
                }
                else if (profileId == Profiles.SafetyProfile.Id)
                {
                    SafetyProfileSupported = true;
                }
                else if (profileId == Profiles.IdentificationAndDiagnosisProfile.Id)
                {
                    CommonProfileDeviceSupported = true;
                }
                else if (profileId == Profiles.DeviceIdentificationProfile.Id)
                {
                    // Function class ids like this one are added as plain entries without any
                    // flag.
                    _profileCharacteristic.Add(Profiles.DeviceIdentificationProfile);
                }
                else if (profileId == Profiles.DeviceDiagnosisProfile.Id)
                {
                    _profileCharacteristic.Add(Profiles.DeviceDiagnosisProfile);
                }
                else if (profileId == Profiles.BinaryDataChannelProfile.Id)
                {
                    _profileCharacteristic.Add(Profiles.BinaryDataChannelProfile);
                }
                else if (profileId == Profiles.ProcessDataVariableProfile.Id)
                {
                    _profileCharacteristic.Add(Profiles.ProcessDataVariableProfile);
                }
                else if (profileId == Profiles.ExtendedIdentificationProfile.Id)
                {
                    _profileCharacteristic.Add(Profiles.ExtendedIdentificationProfile);
                }
                else
                {
                    ProfileId_t foundPid = null;

                    // Any other id is looked up in the English profile catalogue. An id not found
                    // there still gets an entry with an empty name, so no id from the model is
                    // dropped.
                    if (ProfileCharacteristicCollection_t.TryGetProfileId(profileId, UILanguages.English, out foundPid))
                    {
                        _profileCharacteristic.Add(foundPid);
                    }
                    else
                    {
                        _profileCharacteristic.Add(new ProfileId_t(profileId, string.Empty));
                    }
                }

                // Sorted after each addition, so the list stays ordered whatever order the ids
                // arrive in.
                _profileCharacteristic.Sort();
            }
        }

        /// <summary>
        /// Linear search by Id, not by entry equality; returns false for an empty collection.
        /// </summary>
        public bool ConstainsProfileId(ushort profileId)
        {
            foreach (ProfileId_t pid in _profileCharacteristic)
            {
                if (pid.Id == profileId)
                {
                    return true;
                }
            }

            return false;
        }

        private void UpdateSmartSensorPids()
        {
            // Matching entries are collected first and removed afterwards, because removing inside
            // the foreach would throw InvalidOperationException.
            List<ProfileId_t> toRemove = new List<ProfileId_t>();

            // Delete all profiles in range 0x8000 to 0x8002
            foreach (ProfileId_t i in _profileCharacteristic)
            {
                if (i.Id >= 0x8000 && i.Id <= 0x8002)
                {
                    toRemove.Add(i);
                }
            }

            foreach (ProfileId_t i in toRemove)
            {
                _profileCharacteristic.Remove(i);
            }

            // List with the profiles we have to add
            List<ProfileId_t> toAdd = null;

            // Find the profiles we have to add
            if (AnalogSensor)
            {
                // Only one list is added, chosen in the order analog, binary, analog/binary. All
                // three getters read false while IsSmartSensor is off, so in that case the range
                // is only cleared.
                toAdd = Profiles.AnalogSensorProfiles;
            }
            else if (BinarySensor)
            {
                toAdd = Profiles.BinarySensorProfiles;
            }
            else if (AnalogBinarySensor)
            {
                toAdd = Profiles.AnalogBinarySensorProfiles;
            }

            if (toAdd != null)
            {
                // Add them
                foreach (ProfileId_t pid in toAdd)
                {
                    _profileCharacteristic.Add(pid);
                }
            }

            // Sorted because the added entries were appended at the end of the collection.
            this.Update();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// ISDU support starts out enabled in both constructors.
        /// </summary>
        private bool _isIsduSupported = true;

        /// <summary>
        /// Wraps a new, empty Features_t with no profile entries and all flags false.
        /// </summary>
        public FeaturesViewModel_t()
        {
            _features = new Features_t();
            _profileCharacteristic = new ObservableCollection<ProfileId_t>();
        }

        public FeaturesViewModel_t(Features_t features)
        {
            if (features == null)
            {
                throw new ArgumentNullException("features");
            }

            _features = features;
            _profileCharacteristic = new ObservableCollection<ProfileId_t>();

            // Access locks count as enabled exactly when the model already holds a lock object.
            _enableAccessLocks = features.SupportedAccessLocksDefined();

            // Sorts the model's own id list in place, so building this view model changes the
            // model. The sorted order also fixes the order in which AddProfileId receives the ids.
            _features.ProfileCharacteristic.Sort();

            // Distinct drops repeated ids before they reach AddProfileId.
            IEnumerable<ushort> distinctProfileIds = _features.ProfileCharacteristic.Distinct();
            foreach (ushort profileId in distinctProfileIds)
            {
                AddProfileId(profileId);
            }

            // The subtype is inferred from the function class ids the model lists. The three-id
            // test comes first because it also satisfies each two-id test. Backing fields are set
            // directly so UpdateSmartSensorPids does not run and rebuild the entries just loaded
            // from the model.
            if (IsSmartSensor == true)
            {
                if (_features.ProfileCharacteristic.Contains(Profiles.DeviceIdentificationProfile.Id) &&
                    _features.ProfileCharacteristic.Contains(Profiles.BinaryDataChannelProfile.Id) &&
                    _features.ProfileCharacteristic.Contains(Profiles.ProcessDataVariableProfile.Id))
                {
                    _analogBinarySensor = true;
                }
                else if (_features.ProfileCharacteristic.Contains(Profiles.DeviceIdentificationProfile.Id) &&
                         _features.ProfileCharacteristic.Contains(Profiles.ProcessDataVariableProfile.Id))
                {
                    _analogSensor = true;
                }
                else if (_features.ProfileCharacteristic.Contains(Profiles.DeviceIdentificationProfile.Id) &&
                         _features.ProfileCharacteristic.Contains(Profiles.BinaryDataChannelProfile.Id))
                {
                    _binarySensor = true;
                }
            }
        }

        #endregion
    }
    #endregion
}
