/*
 * Contract for a plugin tied to a master. It supplies its type, name, description and WPF view,
 * and receives a communication interface through a write-only property. It saves and restores its
 * settings as PluginSetting_t. Callers report connection state, port configuration changes and
 * diagnosis info to it, ask whether configuration is required, and collect configuration jobs. It
 * raises OnClose and FirmwareUpdateFinished.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.ControlTool.SDK.Communication;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;

namespace SolvoTra.ControlTool.SDK.Plugin
{
    public interface IMasterPlugin
    {
        IMasterPluginType PluginType { get; }

        string Name { get; }
        string Description { get; }
        UserControl View { get; }
        /// <summary>
        /// Write-only, so the plugin cannot be asked for its interface back.
        /// </summary>
        IUnifiedCommunication CommunicationInterface { set; }
        
        void Initialize(ILogger messageLogger, byte numberOfPorts);
        void Dispose();
        event OnClosingRequested OnClose;
        void SetConnectionState(bool connected);

        PluginSetting_t Serialize();

        void Deserialize(PluginSetting_t settings);

        void PortConfigurationChanged(byte port, PortConfiguration_t portConfiguration);

        event OnFirmwareUpdateFinished FirmwareUpdateFinished;

        bool IsConfigurationRequired { get; }

        void Run();

        List<IConfigurationJob> GetConfigurationJobs();

        void SetDiagnosisInfo(DiagnosisInfo_t diagnosisInfo);
    }
}
