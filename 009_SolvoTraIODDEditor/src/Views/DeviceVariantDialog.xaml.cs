/*
 * Hosts a DeviceVariantPage inside MainFrame and turns the page's OnClose event into this window's
 * DialogResult. The second constructor also hands the page an existing variant; both pass the
 * collection and default vendor name on unchanged. Callers read DeviceVariantViewModel, which
 * forwards to the page's view model, once the dialog has returned.
 */
using System.Collections.ObjectModel;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Views.Pages;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    ///     Interaction logic for DeviceVariantDialog.xaml
    /// </summary>
    public partial class DeviceVariantDialog
    {
        private readonly DeviceVariantPage _deviceVariantPage;
        public DeviceVariantViewModel_t  DeviceVariantViewModel => _deviceVariantPage.DeviceVariantViewModel;

        public DeviceVariantDialog(ObservableCollection<DeviceVariantViewModel_t> deviceVariantCollection, string defaultVendorName = "VendorName")
        {
            this.InitializeComponent();
            _deviceVariantPage = new(deviceVariantCollection, defaultVendorName);
            _deviceVariantPage.OnClose += CloseWindow;
            MainFrame.Navigate(_deviceVariantPage);
        }

        public DeviceVariantDialog(ObservableCollection<DeviceVariantViewModel_t> deviceVariantCollection, DeviceVariantViewModel_t originalDeviceVariant, string defaultVendorName = "VendorName")
        {
            this.InitializeComponent();
            _deviceVariantPage = new(deviceVariantCollection, originalDeviceVariant, defaultVendorName);
            _deviceVariantPage.OnClose += CloseWindow;
            MainFrame.Navigate(_deviceVariantPage);
        }

        /// <summary>
        /// Setting DialogResult is only valid on a window opened with ShowDialog; the value the
        /// page raises with OnClose becomes that call's return value.
        /// </summary>
        private void CloseWindow(object sender, bool? dialogResult = true)
        {
            DialogResult = dialogResult;
            Close();
        }
    }
}
