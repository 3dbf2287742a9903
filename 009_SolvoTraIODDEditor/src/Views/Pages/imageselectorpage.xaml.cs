/*
 * Page that lets the user pick an image, assigns a clone of it as a device variant's symbol or
 * icon or as a connection's symbol, and then navigates back. Each constructor builds the
 * ImageManagerViewModel_t used as DataContext. It is built either from the variant collection plus
 * an image type or from the connection collection. The ImageType on that view model decides which
 * target Select writes to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Collections.ObjectModel;
using MahApps.Metro.Controls;

using static SolvoTra.IODD_Editor.Classes.Enums;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaction logic for ImageSelectorPage.xaml
    /// </summary>
    public partial class ImageSelectorPage : Page
    {
        /// <summary>
        /// Set only by the variant constructor; Select uses it for Symbol and Icon.
        /// </summary>
        private readonly DeviceVariantViewModel_t _variantViewModel;
        private readonly ImageManagerViewModel_t _imageManagerViewModel;
        /// <summary>
        /// Set only by the connection constructor; Select uses it for CommunicationSymbol.
        /// </summary>
        private readonly ConnectionViewModel_t _connectionViewModel;

        public ImageManagerViewModel_t ImageManagerViewModel
        {
            get
            {
                return _imageManagerViewModel;
            }
        }
        public ImageSelectorPage(bool iconStyle)
        {
            // to be used in design data context only
            InitializeComponent();
            this._imageManagerViewModel = new ImageManagerViewModel_t();

            this.DataContext = _imageManagerViewModel;
        }

        public ImageSelectorPage(ObservableCollection<DeviceVariantViewModel_t> deviceVariantCollection, ImageType imageType, DeviceVariantViewModel_t deviceVariantViewModel)
        {
            InitializeComponent();
            this._variantViewModel = deviceVariantViewModel;
            this._imageManagerViewModel = new ImageManagerViewModel_t(deviceVariantCollection, imageType);

            this.DataContext = _imageManagerViewModel;

        }

        public ImageSelectorPage(ObservableCollection<ConnectionViewModel_t> connectionCollection, ConnectionViewModel_t connectionViewModel)
        {
            InitializeComponent();
            this._connectionViewModel = connectionViewModel;
            this._imageManagerViewModel = new ImageManagerViewModel_t(connectionCollection);

            this.DataContext = _imageManagerViewModel;
        }

        /// <summary>
        /// Close leaves every target unchanged; with no back entry the page stays where it is.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            if (NavigationService != null && NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            ImageViewModel_t svModel = ListBoxImages.SelectedItem as ImageViewModel_t;

            if (svModel != null)
            {
                // The image type fixed at construction picks the target; a type outside these
                // three writes nothing but still navigates back.
                if (_imageManagerViewModel.ImageType == ImageType.Symbol)
                {
                    // Relies on the variant constructor having been used; with another constructor
                    // _variantViewModel is null here.
                    _variantViewModel.Symbol = Utility.Clone(svModel);
                }
                else if (_imageManagerViewModel.ImageType == ImageType.Icon)
                {
                    _variantViewModel.Icon = Utility.Clone(svModel);
                }
                else if (_imageManagerViewModel.ImageType == ImageType.CommunicationSymbol)
                {
                    _connectionViewModel.Symbol = Utility.Clone(svModel);
                }
                if (NavigationService != null && NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
            else
            {
                // With nothing selected the page stays open and no target is touched.
                MessageBox.Show("Please select an image first...", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

        }
    }
}
