using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODDCatalogWpf.Helper;
using SolvoTra.IODDCatalogWpf.Models;
using SolvoTra.IODDCatalogWpf.ViewModels;

namespace SolvoTra.IODDCatalogWpf.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private MainWindowViewModel_t _mainWindowViewModel = new MainWindowViewModel_t();
        /// <summary>
        /// Shared by all windows and read by IODDFinder through MainWindow.Settings.
        /// </summary>
        public static Settings_t Settings { get; set; } = new Settings_t();
        /// <summary>
        /// Each flag in tabPage makes the matching tab visible.
        /// </summary>
        public MainWindow(TabPages tabPage)
        {
            InitializeComponent();

            //remove the IODD tab, if it is not to be shown.
            _mainWindowViewModel.DevicesVisible = tabPage.HasFlag(TabPages.DevicesTab);
            _mainWindowViewModel.IoddFinderVisible = tabPage.HasFlag(TabPages.IoddFinderTab);
            this.DataContext = _mainWindowViewModel;
            ProfileCharacteristicCollection_t.ParseIOLinkProfiles();
            
            //The IODD downloaded from the IODDfinder
            IoddFinderUserControl.IODDDownloaded += (ioddPath, importIodd) =>
            {
                // May be raised from a pool thread via DownloadIodd(ushort, ...), so the tree
                // rebuild goes through the dispatcher.
                if (importIodd)
                {
                    DevicesUserControl.ImportIodd(ioddPath, false, Settings.CopyIodd, true);
                    DevicesUserControl.Dispatcher.Invoke(() => { DevicesUserControl.BuildIoddTree(); });
                }
            };
        }

        #region Public methods that are used by the Connect product
        /// <summary>
        /// Sets the device info in the IODDFinder.
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="deviceId"></param>
        /// <param name="productId"></param>
        public void SetDeviceInfo(ushort vendorId, uint deviceId, string productId, SolvoTra.IOLink.IODD.Types.IODDVersion version)
        {
            IoddFinderUserControl.SetDeviceInfo(vendorId, deviceId, productId, version);
        }

        /// <summary>
        /// Gets the IODD with the specified parameters. If the IODD does not exist in the catalog returns a default.
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="deviceId"></param>
        /// <param name="productId"></param>
        /// <returns></returns>
        public IODD_t GetIODD(ushort vendorId, uint deviceId, string productId)
        {
            return DevicesUserControl.SearchForDevice(vendorId, deviceId, productId);
        }

        /// <summary>
        /// Checks if the IODD is available on the IODDfinder.
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="deviceId"></param>
        /// <param name="productId"></param>
        /// <returns></returns>
        public bool IsIODDFoundOnIODDFinder(ushort vendorId, uint deviceId, string ioLinkRevision, string productId)
        {
            return IoddFinderUserControl.IoddAvailable(vendorId, deviceId, ioLinkRevision, productId);
        }

        /// <summary>
        /// Gets the local path of the IODD that is present in the local catalog.
        /// </summary>
        /// <param name="iodd"></param>
        /// <returns></returns>
        public HashSet<string> GetIODDFiles(SolvoTra.IOLink.IODD.Types.IOLinkDeviceDescription_t iodd)
        {
            return DevicesUserControl.GetIODDFiles(iodd);
        }

        public bool IODDExistsInCatalog(ushort vendorId, uint deviceId)
        {
            return DevicesUserControl.DeviceExists(vendorId, deviceId);
        }

        /// <summary>
        /// Imports the IODD file into the catalog.
        /// </summary>
        /// <param name="filePath"></param>
        public void ImportIODD(string filePath)
        {
            DevicesUserControl.ImportIodd(filePath, false, true, false);
        }
        #endregion


        internal void EnableUI(bool uiEnabled)
        {
            _mainWindowViewModel.UIEnabled = uiEnabled;
        }

        /// <summary>
        /// The window is never closed, only hidden, so the same instance and its controls are
        /// reused. The selected IODD is cleared unless the window was closed by selecting one.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
           if(!this.DevicesUserControl.ClosedByIODDSelection)
           {
                DevicesUserControl.DeselectSelectedIodd();
           }

            e.Cancel = true;
            this.Hide();
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every show. Repeated vendor parsing adds nothing once the list is filled.
            if (this.IsVisible)
            {
                this.DevicesUserControl.InitializeDevices();
                this.IoddFinderUserControl.InitializeIoddFinder();
            }
        }
    }
}
