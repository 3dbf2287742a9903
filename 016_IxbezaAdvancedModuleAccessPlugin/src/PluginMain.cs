using System.Windows.Controls;
using SolvoTra.ControlTool.SDK.Plugin;
using SolvoTra.ControlTool.SDK.Types;
using Ixbeza.AdvancedModuleAccessPlugin.Views;

namespace Ixbeza.AdvancedModuleAccessPlugin
{
    /// <summary>
    /// The master plugin of the Gartaro Ethernet IO-Link master module, as the Control Tool loads it:
    /// <see cref="PluginMainBase"/> with the plugin's view.
    /// </summary>
    public class PluginMain : PluginMainBase, IMasterPlugin
    {
        private UserControl _view;

        /// <summary>
        /// The plugin's view with its three tab pages (created on first use).
        /// </summary>
        public UserControl View => _view ?? (_view = new PluginView(_mainViewModel, _generalViewModel, ProcessData, _diagnosticInfoViewModel));

        public event OnClosingRequested OnClose;
    }
}
