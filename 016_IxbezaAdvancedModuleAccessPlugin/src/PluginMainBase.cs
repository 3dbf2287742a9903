using System;
using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Communication;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Plugin;
using SolvoTra.ControlTool.SDK.Types;
using Ixbeza.AdvancedModuleAccessPlugin.ViewModels;
using SdkLogger = SolvoTra.ControlTool.SDK.Interfaces.ILogger;

namespace Ixbeza.AdvancedModuleAccessPlugin
{
    /// <summary>
    /// The master plugin of the Gartaro Ethernet IO-Link master module without its view: the view models of the tab pages
    /// General (locate, factory reset, firmware update, modes), Process Data (PQI, toggle bit interval, port mapping) and
    /// Diagnosis (diagnosis buffer), their settings and configuration jobs. <see cref="PluginMain"/> adds the view.
    /// <para>A class implementing <see cref="IMasterPlugin"/> needs WPF to be loaded (its View is a UserControl); this one
    /// does not. The process data view model (whose stream view is made of WPF brushes) is created on first use; until
    /// then the port count and the process data settings are kept here.</para>
    /// <para>The host calls, once connected: Initialize, Deserialize (a saved configuration), SetConnectionState(true),
    /// IsConfigurationRequired and the jobs of GetConfigurationJobs, then Run; at the end Serialize,
    /// SetConnectionState(false) and Dispose.</para>
    /// </summary>
    public class PluginMainBase
    {
        /// <summary>
        /// The vendor id the Gartaro module reports in its master identification.
        /// </summary>
        public const ushort MasterVendorId = 0x05A1;

        private const string GeneralSettingName = "General";
        private const string ProcessDataSettingName = "ProcessData";

        private protected readonly PluginMainViewModel _mainViewModel = new PluginMainViewModel();
        private protected readonly GeneralViewModel _generalViewModel = new GeneralViewModel();
        private protected readonly DiagnosticInfoViewModel _diagnosticInfoViewModel = new DiagnosticInfoViewModel();
        private ProcessDataViewModel _processDataViewModel;
        private Setting_t _processDataSettings;
        private byte _numberOfPorts;
        private bool _isOnline;
        private bool _modesRestored;

        /// <summary>
        /// The logger of the Control Tool, handed to <see cref="Initialize"/>; the view models report to it.
        /// </summary>
        public static SdkLogger ApplicationMessageLogger { get; set; }

        /// <summary>
        /// Creates the plugin with its General and Diagnosis view models.
        /// </summary>
        public PluginMainBase()
        {
            _generalViewModel.FirmwareUpdateFinished += () => FirmwareUpdateFinished?.Invoke();
            _generalViewModel.FactoryResetPerformed += GeneralViewModel_FactoryResetPerformed;
        }

        public IMasterPluginType PluginType { get; } = new MasterPluginType(MasterVendorId, null);

        public string Name => "Advanced Module Access";

        public string Description => "Locate, factory reset, firmware update and modes of the Gartaro Ethernet IO-Link master module, its process data mapping and its diagnosis buffer.";

        /// <summary>
        /// The communication interface of the connected master; the plugin's services need an <see cref="IGartaroCommunication"/>.
        /// </summary>
        public IUnifiedCommunication CommunicationInterface
        {
            set
            {
                IGartaroCommunication extendedApi = value as IGartaroCommunication;
                _mainViewModel.ExtendedApi = extendedApi;
                _generalViewModel.ExtendedApi = extendedApi;
                _diagnosticInfoViewModel.ExtendedApi = extendedApi;
                if (_processDataViewModel != null)
                {
                    _processDataViewModel.ExtendedApi = extendedApi;
                }
            }
        }

        public event OnFirmwareUpdateFinished FirmwareUpdateFinished;

        /// <summary>
        /// Takes the logger and the port count of the connected master and reads the modes the master supports.
        /// </summary>
        public void Initialize(SdkLogger messageLogger, byte numberOfPorts)
        {
            ApplicationMessageLogger = messageLogger;
            _numberOfPorts = numberOfPorts;
            _processDataViewModel?.InitializeProcessDataMappings(numberOfPorts);
            if (_mainViewModel.ExtendedApi != null)
            {
                _generalViewModel.InitializeSupportedModes();
            }
        }

        public void Dispose()
        {
            _generalViewModel.FactoryResetPerformed -= GeneralViewModel_FactoryResetPerformed;
            CommunicationInterface = null;
        }

        /// <summary>
        /// Sets the tab pages online or offline. When connected, the configuration of the master is read, to which
        /// <see cref="IsConfigurationRequired"/> compares the plugin's own.
        /// </summary>
        public void SetConnectionState(bool connected)
        {
            _isOnline = connected;
            _generalViewModel.IsOnline = connected;
            _diagnosticInfoViewModel.IsOnline = connected;
            if (ProcessDataInUse)
            {
                ProcessData.IsOnline = connected;
            }
            if (connected)
            {
                ReadMasterConfiguration();
            }
        }

        /// <summary>
        /// The settings of the tab pages General and Process Data.
        /// </summary>
        public PluginSetting_t Serialize()
        {
            PluginSetting_t settings = new PluginSetting_t();
            settings.Settings.Add(_generalViewModel.GetSettings());
            Setting_t processDataSettings = _processDataViewModel != null ? _processDataViewModel.GetSettings() : _processDataSettings;
            if (processDataSettings != null)
            {
                settings.Settings.Add(processDataSettings);
            }
            return settings;
        }

        /// <summary>
        /// Restores the settings of the tab pages; they are the configuration the jobs write to the master.
        /// </summary>
        public void Deserialize(PluginSetting_t settings)
        {
            if (settings == null)
            {
                return;
            }
            foreach (Setting_t setting in settings.Settings)
            {
                if (setting.Name == GeneralSettingName)
                {
                    _generalViewModel.SetSettings(setting);
                    _modesRestored = true;
                }
                else if (setting.Name == ProcessDataSettingName)
                {
                    if (_processDataViewModel != null)
                    {
                        _processDataViewModel.SetSettings(setting);
                    }
                    else
                    {
                        _processDataSettings = setting;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the new mode of a port into the process data mapping.
        /// </summary>
        public void PortConfigurationChanged(byte port, PortConfiguration_t portConfiguration)
        {
            ProcessData.PortModeChanged(port, portConfiguration.PortMode);
        }

        /// <summary>
        /// True, when the restored modes or the process data configured offline differ from the master's.
        /// </summary>
        public bool IsConfigurationRequired => IsModesConfigurationRequired || IsProcessDataConfigurationRequired;

        /// <summary>
        /// Brings the tab pages in line with the master, after the configuration jobs have run or were declined.
        /// </summary>
        public void Run()
        {
            _generalViewModel.InitializeModes();
            ProcessData.InitializeProcessData();
        }

        /// <summary>
        /// The jobs which write the plugin's configuration to the master: the modes and the process data mapping,
        /// each when it differs from the master's.
        /// </summary>
        public List<IConfigurationJob> GetConfigurationJobs()
        {
            List<IConfigurationJob> jobs = new List<IConfigurationJob>();
            if (IsModesConfigurationRequired)
            {
                jobs.Add(new ConfigurationJob("Modes", () =>
                {
                    Result_t result = _generalViewModel.ApplyModeConfigurations();
                    _modesRestored = result != Result_t.SuccessResult;
                    return result;
                }));
            }
            if (IsProcessDataConfigurationRequired)
            {
                jobs.Add(new ConfigurationJob("Process data mapping", () => ProcessData.ApplyProcessDataConfiguration()));
            }
            return jobs;
        }

        /// <summary>
        /// The Diagnosis tab page reads the diagnosis buffer from the master itself; the host's diagnosis information
        /// carries nothing it shows.
        /// </summary>
        public void SetDiagnosisInfo(DiagnosisInfo_t diagnosisInfo)
        {
        }

        /// <summary>
        /// The view model of the Process Data tab page, created on first use with the port count and settings kept so far.
        /// </summary>
        private protected ProcessDataViewModel ProcessData
        {
            get
            {
                if (_processDataViewModel == null)
                {
                    _processDataViewModel = new ProcessDataViewModel { ExtendedApi = _mainViewModel.ExtendedApi, IsOnline = _isOnline };
                    if (_numberOfPorts > 0)
                    {
                        _processDataViewModel.InitializeProcessDataMappings(_numberOfPorts);
                    }
                    _processDataViewModel.SetSettings(_processDataSettings);
                    _processDataSettings = null;
                }
                return _processDataViewModel;
            }
        }

        /// <summary>
        /// True, when the Process Data tab page has been used or has settings to apply.
        /// </summary>
        private bool ProcessDataInUse => _processDataViewModel != null || _processDataSettings != null;

        private bool IsModesConfigurationRequired => _modesRestored && !_generalViewModel.IsConfigurationActual;

        private bool IsProcessDataConfigurationRequired => ProcessDataInUse && ProcessData.IsConfigured && !ProcessData.IsConfigurationActual;

        /// <summary>
        /// Reads the master's modes, process data configuration and identification.
        /// </summary>
        private void ReadMasterConfiguration()
        {
            _generalViewModel.ReadModeConfigurations();
            if (ProcessDataInUse)
            {
                ProcessData.ReadProcessDataConfiguration();
            }
            _diagnosticInfoViewModel.ReadMasterIdentification();
        }

        /// <summary>
        /// After a factory reset the master's configuration is read again and shown.
        /// </summary>
        private void GeneralViewModel_FactoryResetPerformed(object sender, EventArgs e)
        {
            ReadMasterConfiguration();
            Run();
        }

        /// <summary>
        /// A named configuration job.
        /// </summary>
        private class ConfigurationJob : IConfigurationJob
        {
            public ConfigurationJob(string name, Func<Result_t> function)
            {
                Name = name;
                Function = function;
            }

            public string Name { get; }

            public Func<Result_t> Function { get; }
        }
    }
}
