using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SolvoTra.ControlTool.SDK.Communication;
using SolvoTra.ControlTool.SDK.Types;
using Ixbeza.AdvancedModuleAccessPlugin.Resources;
using Ixbeza.AdvancedModuleAccessPlugin.ViewModels.Commands;
using Ixbeza.AdvancedModuleAccessPlugin.ViewModels.Singletons;

namespace Ixbeza.AdvancedModuleAccessPlugin.ViewModels
{
    /// <summary>
    /// ViewModel for the tab page 'General info'.
    /// </summary>
    internal class GeneralViewModel : ViewModelBase
    {
        /// <summary>
        /// Null until a file is read. OpenFileFunctionBody resets it to null first, and
        /// CanUpdateFirmwareExecute requires it to be non-null and non-empty.
        /// </summary>
        private byte[] _firmwareImageBinary;
        private string _fileNameAndPath = string.Empty;
        private ushort _locateTimeInSeconds;
        private bool _isActivateButtonEnabled;
        private bool _isOnline;
        private bool _inBootloaderMode;
        private bool _locateRunning;
        private ICommand _locateMaster;
        private ICommand _factoryReset;
        private ICommand _switchMode;
        private ICommand _clearModes;
        private ICommand _refreshModes;
        private ICommand _openFile;
        private ICommand _updateFirmware;

        /// <summary>
        /// The public property contains an instance to the GARTARO API
        /// </summary>
        public IGartaroCommunication ExtendedApi { get; set; }

        /// <summary>
        /// The public property contains a reference to a class which implements the ControlTool ILogger interface.
        /// It offers the ability to report information to the main application logger. 
        /// </summary>
        public ILogger LoggerInstance { get; set; }

        /// <summary>
        /// Reference to the singleton instance handling the button enable states.
        /// </summary>
        public IButtonEnabler ButtonEnablerInstance { get; set; }

        /// <summary>
        /// Event which can be fired to synchronize the plugin UI and the application after executing a FactoryReset with general plugin layer state variables.
        /// </summary>
        public event EventHandler FactoryResetPerformed;

        /// <summary>
        /// Event which can be fired to synchronize the plugin UI and the application, when the Firmware update procedure has finished.
        /// </summary>
        public event OnFirmwareUpdateFinished FirmwareUpdateFinished;

        /// <summary>
        /// Contains the firmware update bytes content.
        /// </summary>
        internal byte[] FirmwareImageBinary
        {
            get => _firmwareImageBinary;
            set => _firmwareImageBinary = value;
        }

        /// <summary>
        /// Contains the value, when the Locate service shall no longer be executed. 0, when endless.
        /// </summary>
        public ushort LocateTimeInSeconds
        {
            get => _locateTimeInSeconds;
            set
            {
                _locateTimeInSeconds = value;
                OnPropertyChanged(nameof(LocateTimeInSeconds));
            }
        }

        /// <summary>
        /// This property contains the value which indiciates, whether the plugin shall run in offline mode or in online mode.
        /// </summary>
        public bool IsOnline
        {
            get => _isOnline;
            set => SetField(ref _isOnline, value, nameof(IsOnline));
        }

        /// <summary>
        /// Contains the value, whether the master is in bootloader mode or not.
        /// </summary>
        public bool InBootloaderMode
        {
            get => _inBootloaderMode;
            set => SetField(ref _inBootloaderMode, value, nameof(InBootloaderMode));
        }

        /// <summary>
        /// This property reflects the <see cref="LocateTimeInSeconds"/> value as string.
        /// </summary>
        public string LocateTimeInSecondsString
        {
            get
            {
                return LocateTimeInSeconds.ToString();
            }
            set
            {
                // Null, unparsable or out-of-range text is ignored without feedback, and the
                // previous number stays. For example, "70000" is above 65535 and fails to parse.
                if (value != null)
                {
                    if (ushort.TryParse(value, out ushort tmp))
                    {
                        LocateTimeInSeconds = tmp;
                        // LocateTimeInSeconds raises its own notification. This one refreshes
                        // bound text, so a string that parses to the same number is shown in its
                        // canonical form.
                        OnPropertyChanged(nameof(LocateTimeInSecondsString));
                    }
                }
            }
        }

        /// <summary>
        /// This property is used to manipulate the visibility of the Activate button.
        /// </summary>
        public bool IsActivateButtonEnabled
        {
            get => _isActivateButtonEnabled;
            set
            {
                _isActivateButtonEnabled = value;
                OnPropertyChanged(nameof(IsActivateButtonEnabled));
            }
        }

        /// <summary>
        /// This property contains the path of the selected firmware file.
        /// </summary>
        public string FileNameAndPath
        {
            get => _fileNameAndPath;
            set
            {
                _fileNameAndPath = value;
                OnPropertyChanged(nameof(FileNameAndPath));
            }
        }

        /// <summary>
        /// This property is used to store the execution state of the LocateMaster method.
        /// </summary>
        public bool LocateRunning
        {
            get => _locateRunning;
            set
            {
                _locateRunning = value;
                OnPropertyChanged(nameof(LocateRunning));
                // LocateButtonText is computed from LocateRunning and has no setter, so it must be
                // notified here or the button label stays stale.
                OnPropertyChanged(nameof(LocateButtonText));
            }
        }

        /// <summary>
        /// This property is used to Manipulate the Text property of the Locate button.
        /// </summary>
        public string LocateButtonText
        {
            get
            {
                if(LocateRunning)
                {
                    return TextResources.ButtonDeactivateLocatingText;
                }
                return TextResources.ButtonActivateLocatingText;
            }
        }

        /// <summary>
        /// Contains the value indicating whether the modes on the connected diagnosis plugin are in sync with the states of the checkboxes in the UI.
        /// </summary>
        public bool IsConfigurationActual => !Modes.Any(x => x.IsModeChanged);

        /// <summary>
        /// The collection containing the supported modes.
        /// </summary>
        public ObservableCollection<OperationModeViewModel> Modes { get; } = new ObservableCollection<OperationModeViewModel>();

        /// <summary>
        /// Constructor for the GeneralViewModel. Creates instances for properties which have no explicit creator.
        /// </summary>
        public GeneralViewModel() :
            base()
        {
            //Initialize for design.
            LoggerInstance = new MessageBoxLogger();
            // Every Can...Execute check that gates on IsActionAllowed reads it from this instance.
            // The action bodies set it to false while running and back to true in their finally
            // blocks.
            ButtonEnablerInstance = ButtonEnabler.Instance;
        }
        #region ICommand impl.

        /// <summary>
        /// ICommand backing field for the LocateMaster Button.
        /// </summary>
        public ICommand LocateMasterCommand => _locateMaster ?? (_locateMaster = new RelayCommand(async (p) => await LocateMaster(p), CanFactoryResetExecute));

        /// <summary>
        /// ICommand backing field for the FactoryReset Button.
        /// </summary>
        public ICommand FactoryResetCommand => _factoryReset ?? (_factoryReset = new RelayCommand(async (p) => await FactoryReset(p), CanFactoryResetExecute));

        /// <summary>
        /// ICommand backing field for the toogle CheckBox.
        /// </summary>
        public ICommand SwitchModeCommand => _switchMode ?? (_switchMode = new RelayCommand(async (p) => await SwitchMode(p), CanSwitchModeExecute));

        /// <summary>
        /// ICommand backing field for the ClearModes Button.
        /// </summary>
        public ICommand ClearModesCommand => _clearModes ?? (_clearModes = new RelayCommand(async (p) => await ClearModes(p), CanClearModesExecute));

        /// <summary>
        /// ICommand backing field for the RefreshModes Button.
        /// </summary>
        public ICommand RefreshModesCommand => _refreshModes ?? (_refreshModes = new RelayCommand(async (p) => await RefreshModes(p), CanRefreshModesExecute));

        /// <summary>
        /// ICommand backing field for the OpenFile Button.
        /// </summary>
        public ICommand OpenFileCommand => _openFile ?? (_openFile = new RelayCommand(async (p) => await OpenFile(p), CanOpenFileExecute));

        /// <summary>
        /// ICommand backing field for the UpdateFirmware Button.
        /// </summary>
        public ICommand UpdateFirmwareCommand => _updateFirmware ?? (_updateFirmware = new RelayCommand(async (p) => await UpdateFirmware(p), CanUpdateFirmwareExecute));
        #endregion

        #region Actions
        /// <summary>
        /// Executes the FactoryReset function body. Is called from the RelayCommand.
        /// </summary>
        internal void FactoryResetFunctionBody()
        {
            try
            {
                // Any answer other than Yes leaves the master untouched. The finally still sets
                // IsActionAllowed to true.
                if (MessageBox.Show(@"Are you sure to reset to factory defaults?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    //First deactivate all running tasks onscreen, which may change the state of the variables.
                    ButtonEnablerInstance.IsActionAllowed = false;

                    //Execute function, check success state.
                    Result_t result = ExtendedApi.MasterFactoryReset();

                    // On failure there is no refresh and no event, so the cached mode states stay
                    // as they were.
                    if (result != Result_t.SuccessResult)
                    {
                        LoggerInstance.LogMessage($"The 'FactoryReset' service returned with negative result: {result.ServiceResult}.", "Error");
                    }
                    else
                    {
                        //Refresh job
                        RefreshMasterModesFunctionBody();

                        //Notify application
                        FactoryResetPerformed?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog or the API are logged and not rethrown, so the
                // command never faults.
                LoggerInstance.LogMessage($"An error occurred while executing the 'FactoryReset' function. Error message: {ex.Message}.", "Error");
            }
            finally
            {
                // Runs on every path, including the No answer, an error result and an exception.
                ButtonEnablerInstance.IsActionAllowed = true;
            }
        }

        /// <summary>
        /// Executes the OpenFile function body. Is called from the RelayCommand.
        /// </summary>
        internal void OpenFileFunctionBody()
        {
            // Cleared before the dialog opens, so a cancelled dialog leaves no file selected and
            // the update command disabled.
            FirmwareImageBinary = null;
            FileNameAndPath = string.Empty;

            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = @"Master firmware (*.bin)|*.bin|All files (*.*)|*.*",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                CheckFileExists = true,
                Title = @"Browse for firmware update binary",
                ValidateNames = true,
                CheckPathExists = true
            };

            // ShowDialog returns bool?. Comparing with true treats both false and null as cancel.
            if (true == openFileDialog.ShowDialog())
            {
                FileNameAndPath = openFileDialog.FileName;
                // The whole file is held in memory. This array is what UpdateFirmware sends to the
                // master.
                FirmwareImageBinary = File.ReadAllBytes(FileNameAndPath);
            }
        }

        /// <summary>
        /// Executes the SwitchMasterMode function body. Is called from the RelayCommand.
        /// </summary>
        /// <param name="masterMode">The master mode which is subject to change.</param>
        internal void SwitchMasterModeFunctionBody(byte masterMode)
        {
            try
            {
                //First deactivate all running tasks onscreen, which may change the state of the variables.
                ButtonEnablerInstance.IsActionAllowed = false;

                // The ID must match an entry in Modes. The lookup returns the first match.
                OperationModeViewModel singleMode = GetOperationModeFromCollection(masterMode);

                if (singleMode == null)
                {
                    LoggerInstance.LogMessage($"An error occurred during the execution of 'SwitchMasterMode' service where the selected ModeID: '{masterMode}' does not exist in the list of supported Modes.", "Error");
                    // The finally still runs, so actions are re-enabled after this early return.
                    return;
                }

                //Shall the function called in offline mode, only set the internal state of the radiobutton.
                if (!IsOnline)
                {
                    // Offline, only the cached flag is toggled and no service is called.
                    singleMode.IsModeEnabled = !singleMode.IsModeEnabled;
                    return;
                }

                Result_t result;

                // IsModeEnabled still holds the state from before the switch. Enabled leads to
                // ClearMode, disabled leads to SetMode.
                if (singleMode.IsModeEnabled)
                {
                    result = ExtendedApi.ClearMode(masterMode);
                }
                else
                {
                    result = ExtendedApi.SetMode(masterMode);
                }

                if (result != Result_t.SuccessResult)
                {
                    LoggerInstance.LogMessage($"The 'SwitchMasterMode' service with selected ModeID: '{masterMode}' and currently cached state: '{(singleMode.IsModeEnabled ? "Enabled" : "Disabled")}' returned with negative result: {result.ServiceResult}.", "Error");
                }
                else
                {
                    // A successful set or clear is verified by reading the mode back from the
                    // master.
                    result = ExtendedApi.CheckMode(masterMode, out bool retVal);

                    if (result != Result_t.SuccessResult)
                    {
                        LoggerInstance.LogMessage($"The 'SwitchMasterMode' service returned with negative result during the call of 'CheckMode' for ModeID: '{masterMode}' with the following result: {result.ServiceResult}.", "Error");
                    }
                    else
                    {
                        // The read-back differing from the cached pre-switch state counts as
                        // success, and only then is the cache updated. An unchanged value means
                        // the master kept its state, so an error is logged and the cache is left
                        // as is.
                        if (singleMode.IsModeEnabled != retVal)
                        {
                            singleMode.IsModeEnabled = retVal;
                        }
                        else
                        {
                            // The expected value is the inverse of the cached state.
                            LoggerInstance.LogMessage($"The 'SwitchMasterMode' service failed to set MasterMode with ModeID: '{masterMode}' to the expected value: '{(!singleMode.IsModeEnabled ? "Enabled" : "Disabled")}'.", "Error");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerInstance.LogMessage($"An error occurred during the execution of 'SwitchMasterMode' service where the selected ModeID is: '{masterMode}'. Error message: {ex.Message}.", "Error");
            }
            finally
            {
                ButtonEnablerInstance.IsActionAllowed = true;
            }
        }

        /// <summary>
        /// Executes the ClearModes function body. Is called from the RelayCommand.
        /// </summary>
        internal void ClearMasterModesFunctionBody()
        {
            try
            {
                //First deactivate all running tasks onscreen, which may change the state of the variables.
                ButtonEnablerInstance.IsActionAllowed = false;

                // Failures are collected and logged once after the loop. A failure for one mode
                // does not stop the remaining modes.
                string errorMessages = string.Empty;
                bool errorOccurred = false;

                for (int i = 0; i < Modes.Count; i++)
                {
                    OperationModeViewModel singleMode = Modes[i];

                    // ClearMode is sent for every mode, whatever its cached state.
                    Result_t result = ExtendedApi.ClearMode(singleMode.ModeID);

                    if (result != Result_t.SuccessResult)
                    {
                        errorOccurred = true;
                        errorMessages += $"The 'ClearMasterModes' service with selected ModeID: '{singleMode.ModeID}' and currently cached state: " +
                            $"'{(singleMode.IsModeEnabled ? "Enabled" : "Disabled")}' returned with negative result: {result.ServiceResult}." + Environment.NewLine;
                    }
                    else
                    {
                        result = ExtendedApi.CheckMode(singleMode.ModeID, out bool retVal);

                        if (result != Result_t.SuccessResult)
                        {
                            errorOccurred = true;
                            errorMessages += $"The 'ClearMasterModes' service returned with negative result during the call of 'CheckMode' for ModeID: " +
                                $"'{singleMode.ModeID}' with the following result: {result.ServiceResult}." + Environment.NewLine;
                        }
                        else
                        {
                            // True means the mode is still enabled after the clear. This case is
                            // logged immediately on its own and does not set errorOccurred.
                            if (retVal)
                            {
                                LoggerInstance.LogMessage($"The 'ClearMasterModes' service failed to set MasterMode with ModeID: {singleMode.ModeID}'" +
                                    $" to the expected value: 'Disabled'.", "Error");
                            }
                            else
                            {
                                // The cache is cleared only after the read-back confirms the mode
                                // is disabled.
                                singleMode.IsModeEnabled = false;
                            }
                        }
                    }
                }

                if (errorOccurred)
                {
                    LoggerInstance.LogMessage(errorMessages, "Error");
                }

            }
            catch (Exception ex)
            {
                LoggerInstance.LogMessage($"An error occurred during the execution of 'ClearMasterModes' service. Error message: {ex.Message}.", "Error");
            }
            finally
            {
                ButtonEnablerInstance.IsActionAllowed = true;
            }
        }

        /// <summary>
        /// Executes the RefreshModes function body. Is called from the RelayCommand.
        /// </summary>
        internal void RefreshMasterModesFunctionBody()
        {
            try
            {
                //First deactivate all running tasks onscreen, which may change the state of the variables.
                ButtonEnablerInstance.IsActionAllowed = false;

                string errorMessages = string.Empty;
                bool errorOccurred = false;

                // With an empty Modes collection nothing is called and nothing is logged.
                for (int i = 0; i < Modes.Count; i++)
                {
                    OperationModeViewModel singleMode = Modes[i];

                    Result_t result = ExtendedApi.CheckMode(singleMode.ModeID, out bool retVal);

                    if (result != Result_t.SuccessResult)
                    {
                        // A mode whose read fails keeps its previously cached value.
                        errorOccurred = true;
                        errorMessages += $"The 'RefreshModes' service returned with negative result during the call of 'CheckMode' for ModeID: " +
                            $"'{singleMode.ModeID}' with the following result: {result.ServiceResult}." + Environment.NewLine;
                    }
                    else
                    { 
                        singleMode.IsModeEnabled = retVal;
                    }
                }

                if (errorOccurred)
                {
                    LoggerInstance.LogMessage(errorMessages, "Error");
                }

            }
            catch (Exception ex)
            {
                LoggerInstance.LogMessage($"An error occurred during the execution of 'RefreshModes' service. Error message: {ex.Message}.", "Error");
            }
            finally
            {
                ButtonEnablerInstance.IsActionAllowed = true;
            }
        }

        #endregion

        #region async. Command wrapper functions as awaitable tasks
        /// <summary>
        /// This task function will be executed, when the locate service will be executed..
        /// </summary>
        /// <param name="parameter">The _locateMaster flag</param>
        /// <returns>(async) void result of the task.</returns>
        private async Task LocateMaster(object parameter)
        {
            Result_t result = Result_t.GeneralErrorResult;
            // The command parameter must be a boxed ushort. Unboxing any other type, or null,
            // throws before any try block.
            ushort timeout = (ushort)parameter;

            //Shall the service be disabled?
            if (LocateRunning)
            {
                // Switching off always sends 0, and the parameter value is ignored in this branch.
                timeout = 0;

                //Function is already running.. We switch off..
                try
                {
                    result = ExtendedApi.Locate(timeout);

                    if (result != Result_t.SuccessResult)
                    {
                        // The wording follows the timeout. For example, 0 gives "disabling", while
                        // 30 gives "enabling ... with timeout: 30seconds".
                        LoggerInstance.LogMessage($"The {(timeout == 0 ? "disabling" : "enabling")} of the 'Locate' service {(timeout > 0 ? $"with timeout: {timeout.ToString()}seconds" : "")} returned with negative result: {result.ServiceResult}.", "Error");
                        return;
                    }
                    // The flag flips only after a successful call, so on an error result or
                    // exception the button text keeps the previous state.
                    LocateRunning = false;
                }
                catch (Exception ex)
                {
                    LoggerInstance.LogMessage($"An error occurred while executing the {(timeout == 0 ? "disabling" : "enabling")} of the 'Locate' service {(timeout > 0 ? $"with timeout: {timeout.ToString()}seconds" : "")}. Error message: {ex.Message}.", "Error");
                }
            }
            else
            {
                //Function is not running..We switch it on
                try
                {
                    // The parameter value is sent unchanged.
                    result = ExtendedApi.Locate(timeout);

                    if (result != Result_t.SuccessResult)
                    {
                        LoggerInstance.LogMessage($"The {(timeout == 0 ? "disabling" : "enabling")} of the 'Locate' service {(timeout > 0 ? $"with timeout: {timeout.ToString()}seconds" : "")} returned with negative result: {result.ServiceResult}.", "Error");
                        return;
                    }
                    LocateRunning = true;
                }
                catch (Exception ex)
                {
                    LoggerInstance.LogMessage($"An error occurred while executing the {(timeout == 0 ? "disabling" : "enabling")} of the 'Locate' service {(timeout > 0 ? $"with timeout: {timeout.ToString()}seconds" : "")}. Error message: {ex.Message}.", "Error");
                }
            }
        }

        /// <summary>
        /// This task function will be executed, when the firmware update shall be performed.
        /// </summary>
        /// <param name="parameter">The updateFirmware flag</param>
        /// <returns>(async) void result of the task.</returns>
        private async Task UpdateFirmware(object parameter)
        {
            try
            {
                //First deactivate all running tasks onscreen, which may change the state of the variables.
                ButtonEnablerInstance.IsActionAllowed = false;

                // The blocking update runs on a thread-pool thread so the UI stays responsive. The
                // await resumes in the calling context before the message boxes are shown.
                Result_t result = await Task.Run(() =>
                {
                    return ExtendedApi.MasterFirmwareUpdate(FirmwareImageBinary);
                });

                // On success the user is notified first, and then FirmwareUpdateFinished is
                // raised.
                if (result == Result_t.SuccessResult)
                {
                    MessageBox.Show("Firmware update has finished.", "Notification");
                    FirmwareUpdateFinished?.Invoke();
                }
                else
                {
                    // The master's error text is preferred when present, and the service result
                    // name becomes the dialog title.
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        MessageBox.Show($"The firmware update failed with the following error message: {result.ErrorMessage}.", $"{result.ServiceResult.ToString()}");
                    }
                    else
                    {
                        MessageBox.Show($"The firmware update failed, the update service returned with result: {result.ServiceResult.ToString()}.", $"Error");
                    }
                }

            }
            catch (Exception ex)
            {
                LoggerInstance.LogMessage($"An error occurred while executing the 'UpdateFirmware' function. Error message: {ex.Message}.", "Error");
            }
            finally
            {
                // Reached only after the awaited update completes or throws, so actions stay
                // blocked for the whole update.
                ButtonEnablerInstance.IsActionAllowed = true;
            }
        }

        /// <summary>
        /// Function for updating the firmware is available.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanUpdateFirmwareExecute(object parameter)
        {
            // Both null and zero-length images keep the update command disabled.
            return (FirmwareImageBinary != null && FirmwareImageBinary.Length > 0);
        }

        /// <summary>
        /// This task function will be executed, when the FactoryReset service shall be executed.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>(async) void result of the task.</returns>
        private async Task FactoryReset(object parameter)
        {
            FactoryResetFunctionBody();
        }

        /// <summary>
        /// Function for automatically enabling or disabling the FactoryReset button.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanFactoryResetExecute(object parameter)
        {
            // The same check also gates LocateMasterCommand.
            return ButtonEnablerInstance.IsActionAllowed;
        }

        /// <summary>
        /// This task function will be executed, when the OpenFile service shall be executed.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>(async) void result of the task.</returns>
        private async Task OpenFile(object parameter)
        {
            OpenFileFunctionBody();
        }

        /// <summary>
        /// Function for automatically enabling or disabling the OpenFile button.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanOpenFileExecute(object parameter)
        {
            return ButtonEnablerInstance.IsActionAllowed;
        }

        /// <summary>
        /// This task function will be executed, when the SwitchMasterMode service shall be executed.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>(async) void result of the task.</returns>
        private async Task SwitchMode(object parameter)
        {
            byte masterMode = (byte)parameter;

            SwitchMasterModeFunctionBody(masterMode);
        }

        /// <summary>
        /// Function for automatically enabling or disabling the SwitchMode button.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanSwitchModeExecute(object parameter)
        {
            // A non-byte parameter disables the command, which guarantees the byte cast in
            // SwitchMode succeeds.
            return (parameter is byte) && ButtonEnablerInstance.IsActionAllowed;
        }

        /// <summary>
        /// This task function will be executed, when the ClearModes service shall be executed.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>(async) void result of the task.</returns>
        private async Task ClearModes(object parameter)
        {
            ClearMasterModesFunctionBody();
        }

        /// <summary>
        /// Function for automatically enabling or disabling the ClearModes button.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanClearModesExecute(object parameter)
        {
            // Depends only on IsOnline and not on IsActionAllowed.
            return this.IsOnline;
        }

        /// <summary>
        /// This task function will be executed, when the RefreshModes service shall be executed.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>(async) void result of the task.</returns>
        private async Task RefreshModes(object parameter)
        {
            RefreshMasterModesFunctionBody();
        }

        /// <summary>
        /// Function for automatically enabling or disabling the refresh button.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanRefreshModesExecute(object parameter)
        {
            // Depends only on IsOnline and not on IsActionAllowed.
            return this.IsOnline;
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Gets a reference to an GARTARO operation mode view model element from the modes list of this view model.
        /// </summary>
        /// <param name="ModeID"></param>
        /// <returns></returns>
        private OperationModeViewModel GetOperationModeFromCollection(byte ModeID)
        {
            // Linear search that returns the first match, or null when no mode has this ID.
            foreach (OperationModeViewModel mode in Modes)
            {
                if (mode.ModeID == ModeID)
                {
                    return mode;
                }
            }
            return null;
        }

        /// <summary>
        /// This operation initializes the supported modes in the UI tab page.
        /// </summary>
        public void InitializeSupportedModes()
        {
            Result_t result = Result_t.GeneralErrorResult;

            //Get supported modes
            try
            {
                //Read the modes from the master/device
                result = ExtendedApi.GetSupportedModes(out List<OperateMode_t> modes);

                // On failure the existing Modes collection is left unchanged.
                if (result == Result_t.SuccessResult)
                {
                    //Modification of the ObservableCollection but outside the collections own thread.
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        // The list is rebuilt, so any cached enabled states and pending changes of
                        // existing entries are discarded.
                        Modes.Clear();
                        foreach (OperateMode_t mode in modes)
                        {
                            OperationModeViewModel operation = new OperationModeViewModel(mode);
                            Modes.Add(operation);
                        }
                    }));
                }
                else
                {
                    string errorMessage = "The 'InitializeModes' service returned with negative result during" +
                        $" the call of 'GetSupportedModes' with the following result: {result.ServiceResult}." + Environment.NewLine;

                    PluginMain.ApplicationMessageLogger.LogError(errorMessage);
                }
            }
            catch (Exception ex)
            {
                PluginMain.ApplicationMessageLogger.LogError($"Not handled exception occurred while initializing the available modes, error message is: {ex.Message}.");
            }
        }

        /// <summary>
        /// This operation changes the checkboxes inside the Tab page to match the actual configuration of the master.
        /// </summary>
        public void ReadModeConfigurations()
        {
            Result_t result = Result_t.GeneralErrorResult;

            foreach (OperationModeViewModel operation in Modes)
            {
                // There is no try here, so an exception from CheckMode leaves the loop at that
                // mode.
                result = ExtendedApi.CheckMode(operation.ModeID, out bool enabled);

                if (result == Result_t.SuccessResult)
                {
                    // A failed read leaves the previous InitValue of that mode in place.
                    operation.InitValue = enabled;
                }
                else
                {
                    string errorMessage = "The 'ReadModeConfigurations' service returned with negative result during the call of 'CheckMode' for ModeID: " +
                            $"'{operation.ModeID}' with the following result: {result.ServiceResult}." + Environment.NewLine;

                    PluginMain.ApplicationMessageLogger.LogError(errorMessage);
                }
            }
        }

        /// <summary>
        /// This operation applies the mode configuration to the master in case of an OK from the controller.
        /// </summary>
        public Result_t ApplyModeConfigurations()
        {
            Result_t result = Result_t.SuccessResult;
            // The result stays SuccessResult only if every changed mode was applied. With no
            // pending changes it returns SuccessResult without calling the master.
            Result_t overallResult = Result_t.SuccessResult;

            //Only configure if there are actual changes.
            if (!IsConfigurationActual)
            {
                try
                {
                    foreach (OperationModeViewModel operation in Modes)
                    {
                        // Only modes with pending changes are sent to the master.
                        if (operation.IsModeChanged)
                        {
                            if (operation.IsModeEnabled)
                            {
                                result = ExtendedApi.SetMode(operation.ModeID);
                            }
                            else
                            {
                                result = ExtendedApi.ClearMode(operation.ModeID);
                            }

                            if (result != Result_t.SuccessResult)
                            {
                                PluginMain.ApplicationMessageLogger.LogError($"Could not configure the mode: {operation.Name} to the state: {(operation.IsModeEnabled ? "enabled" : "disabled")}, service result: {result.ServiceResult.ToString()}.");
                                // Later failures overwrite earlier ones, so the last failing
                                // result is returned. The loop continues with the remaining modes.
                                overallResult = result;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the loop, so modes after it are not applied.
                    overallResult = Result_t.GeneralErrorResult;
                    PluginMain.ApplicationMessageLogger.LogError($"Not handled exception occurred while configuring the Modes, error message is: {ex.Message}.");
                }
            }
            return overallResult;
        }

        /// <summary>
        /// This operation initializes the condition of the checkboxes in the UI tab page, which shows, whether the mode is enabled or disabled.
        /// </summary>
        public void InitializeModes()
        {
            Result_t result = Result_t.GeneralErrorResult;

            //Get supported modes, only on the UI thread context
            try
            {
                //Modification of the ObservableCollection but outside the collections own thread.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    foreach (OperationModeViewModel singleMode in Modes)
                    {
                        // Only modes with pending changes are re-read, which replaces unsaved
                        // checkbox edits with the master's state.
                        if (singleMode.IsModeChanged)
                        {
                            result = ExtendedApi.CheckMode(singleMode.ModeID, out bool retVal);

                            if (result == Result_t.SuccessResult)
                            {
                                singleMode.IsModeEnabled = retVal;
                            }
                            else
                            {
                                string errorMessage = "The 'InitializeModes' service returned with negative result during the call of 'CheckMode' for ModeID: " +
                                    $"'{singleMode.ModeID}' with the following result: {result.ServiceResult}." + Environment.NewLine;

                                PluginMain.ApplicationMessageLogger.LogError(errorMessage);
                            }
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                PluginMain.ApplicationMessageLogger.LogError($"Not handled exception occurred while initializing the available modes, error message is: {ex.Message}.");
            }
        }

        /// <summary>
        /// The function GetSettings provides the whole settings for the tab page 'General' inside one structure, when the
        /// file will be saved.
        /// </summary>
        /// <returns></returns>
        public Setting_t GetSettings()
        {
            //Initialize new settings.
            Setting_t settings = new Setting_t("General");

            //Get all settings (sub settings) for this tab page.
            if (Modes.Count > 0)
            {
                // Each mode becomes one "Mode" entry. For example, ID 5 enabled gives modeId "5"
                // and enabled "True", which SetSettings parses back with byte.Parse and
                // bool.Parse.
                foreach (OperationModeViewModel mode in Modes)
                {
                    Setting_t modeSetting = new Setting_t("Mode");
                    modeSetting.Attributes.Add(new Attribute_t("name", mode.Name));
                    modeSetting.Attributes.Add(new Attribute_t("modeId", mode.ModeID.ToString()));
                    modeSetting.Attributes.Add(new Attribute_t("enabled", mode.IsModeEnabled.ToString()));
                    settings.SubSettings.Add(modeSetting);
                }
            }
            // With no modes, the "General" setting has no sub settings.
            return settings;
        }

        /// <summary>
        /// This function restores the view model settings. The settings are always a blob. The settings object which will be saved by
        /// the plugin is always named as the tab page.
        /// </summary>
        /// <param name="settings">A sub setting object containing the blob of the tab page.</param>
        public void SetSettings(Setting_t settings)
        {
            // A null setting or one with a different name is ignored without logging.
            if (settings == null)
                return;

            if (!settings.Name.Equals("General"))
                return;

            try
            {
                foreach (Setting_t mode in settings.SubSettings)
                {
                    // Sub settings with other names are skipped.
                    if (mode.Name.Equals("Mode"))
                    {
                        Attribute_t modeName = mode.Attributes.Find(attr => attr.Name.Equals("name"));
                        Attribute_t modeId = mode.Attributes.Find(attr => attr.Name.Equals("modeId"));
                        Attribute_t modeEnabled = mode.Attributes.Find(attr => attr.Name.Equals("enabled"));

                        // A missing modeId or enabled attribute makes Find return null and the
                        // access below throw. An ID above 255 throws OverflowException. Either
                        // case is caught below, and entries after it are not processed.
                        byte convModeId = byte.Parse(modeId.Value);
                        bool convModeEnabled = bool.Parse(modeEnabled.Value);

                        // Entries are matched by ID, not by name.
                        OperationModeViewModel storedMode = Modes.FirstOrDefault(x => x.ModeID.Equals(convModeId));

                        if (storedMode != null)
                        {
                            storedMode.IsModeEnabled = convModeEnabled;
                        }
                        else
                        {
                            // An unknown ID is added as a new mode built from the saved name and
                            // ID.
                            OperationModeViewModel operationMode = new OperationModeViewModel(new OperateMode_t() { Mode = convModeId, Name = modeName.Value });
                            operationMode.IsModeEnabled = convModeEnabled;
                            Modes.Add(operationMode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PluginMain.ApplicationMessageLogger.LogError($"Not handled exception occurred while restoring the settings on the 'General' tab page. The error message is: {ex.Message}.");
            }
        }
        #endregion
    }
}
