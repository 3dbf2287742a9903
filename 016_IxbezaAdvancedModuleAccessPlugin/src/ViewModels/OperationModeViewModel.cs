/*
 * Wraps one operation mode for a checkbox list and exposes its ID and name. It tracks whether the
 * user has enabled the mode and compares that flag with a starting value to report a change.
 * ButtonText is derived from the enabled flag, so both are notified together.
 */
using SolvoTra.ControlTool.SDK.Types;

namespace Ixbeza.AdvancedModuleAccessPlugin.ViewModels
{
    class OperationModeViewModel : ViewModelBase
    {
        // operation mode
        public OperateMode_t OperationModeInstance { get; set; }

        public byte ModeID => OperationModeInstance.Mode;

        public string Name => OperationModeInstance.Name;

        // enable operation mode check box
        private bool _isEnabled;
        public bool IsModeEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Only a real change notifies. ButtonText is raised as well because it is computed
                // from this flag.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsModeEnabled");
                    OnPropertyChanged("ButtonText");
                }
            }
        }

        private bool _initValue = false;
        /// <summary>
        /// The setter raises no notification. This value is the baseline that IsModeChanged
        /// compares against.
        /// </summary>
        public bool InitValue
        {
            get { return _initValue; }
            set { _initValue = value; }
        }

        public bool IsModeChanged
        {
            get { return !_initValue.Equals(_isEnabled); }
        }

        public string ButtonText
        {
            get
            {
                return IsModeEnabled ? "Disable" : "Enable";
            }
        }

        public OperationModeViewModel(OperateMode_t opmode)
        {
            OperationModeInstance = opmode;
            // False matches the field default, so no change notification fires here. InitValue
            // also starts false, so IsModeChanged stays false until one of the two is set.
            IsModeEnabled = false;
        }


    }
}
