using SolvoTra.ControlTool.SDK.Communication;

namespace Ixbeza.AdvancedModuleAccessPlugin.ViewModels
{
    /// <summary>
    /// ViewModel for the plugin ontop layer.
    /// </summary>
    internal class PluginMainViewModel : ViewModelBase
    {
        /// <summary>
        /// Separate from the InBootloaderMode of GeneralViewModel. Nothing in this class copies one
        /// value to the other.
        /// </summary>
        private bool _inBootloaderMode;

        /// <summary>
        /// The public property contains an instance to the GARTARO API
        /// </summary>
        public IGartaroCommunication ExtendedApi { get; set; }

        /// <summary>
        /// Contains the value, whether the master is in bootloader mode or not.
        /// </summary>
        public bool InBootloaderMode
        {
            get => _inBootloaderMode;
            set => SetField(ref _inBootloaderMode, value, nameof(InBootloaderMode));
        }

        /// <summary>
        /// The constructor creates all relevant instances.
        /// </summary>
        public PluginMainViewModel():
            base()
        {
        }
    }
}
