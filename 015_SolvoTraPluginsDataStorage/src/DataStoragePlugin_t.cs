using System.Windows.Controls;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Plugin;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.Plugins.DataStorage.Resources;
using SolvoTra.Plugins.DataStorage.ViewModels;
using SolvoTra.Plugins.DataStorage.Views;

namespace SolvoTra.Plugins.DataStorage
{
    /// <summary>
    /// The Data Storage port plugin: shows the data storage the master holds for the port's device, reads, writes and
    /// clears it through the port handler the host hands over, and opens and saves it as a file.
    /// It serves every device (vendor id 0, device id null).
    /// </summary>
    public class DataStoragePlugin_t : IPortPlugin
    {
        private readonly DataStorageViewModel_t _viewModel = new DataStorageViewModel_t();
        private UserControl _view;

        public string Name => "Data Storage";

        public string Description => TextResources.ParametersstoredintheDataStorage;

        public IPortPluginType PluginType { get; } = new PortPluginType_t(0, null);

        /// <summary>
        /// Gets the plugin's view (created on first use).
        /// </summary>
        public UserControl View => _view ?? (_view = new DataStorageView(_viewModel));

        /// <summary>
        /// Sets whether the device is in operate; the data storage services of the master do not depend on it.
        /// </summary>
        public bool IsOperating
        {
            set { }
        }

        public bool IsConnected
        {
            set { _viewModel.IsConnected = value; }
        }

        public IIsduHandler IsduHandler { get; set; }

        public IBlobHandler BlobHandler { get; set; }

        /// <summary>
        /// Gets or sets the port handler, through which the data storage is read and written.
        /// </summary>
        public IPortHandler PortHandler
        {
            get { return _viewModel.PortHandler; }
            set { _viewModel.PortHandler = value; }
        }

        public IOLinkDeviceDescriptionBase_t IODD { get; set; }

        public void Initialize(ILogger messageLogger)
        {
            _viewModel.Logger = messageLogger;
        }

        public void Dispose()
        {
            _viewModel.PortHandler = null;
            _view = null;
        }

        /// <summary>
        /// The devices a port plugin is made for: the vendor id and the device id (null: every device of the vendor).
        /// </summary>
        private class PortPluginType_t : IPortPluginType
        {
            public PortPluginType_t(ushort vendorId, uint? deviceId)
            {
                VendorId = vendorId;
                DeviceId = deviceId;
            }

            public ushort VendorId { get; }

            public uint? DeviceId { get; }
        }
    }
}
