/*
 * A dialog window for choosing an image from a list supplied by an ImageManagerViewModel_t. Each
 * constructor builds that view model from different sources: none, device variants with an image
 * type, or connections. The view model is bound as the DataContext. On Select, the chosen item is
 * passed through Utility.Clone and exposed through SelectedImage, and the dialog result is true.
 * Close sets the dialog result to false and leaves SelectedImage null. Callers show it with
 * ShowDialog and read SelectedImage only after a true result.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using static SolvoTra.IODD_Editor.Classes.Enums;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for ImageManagerView.xaml
    /// </summary>
    public partial class ImageManagerView : Window
    {
        private ImageViewModel_t _selectedImage = null;
        public ImageViewModel_t SelectedImage
        {
            get
            {
                return this._selectedImage;
            }
        }

        private ImageManagerViewModel_t _imageManagerViewModel;

        public ImageManagerView(bool iconStyle)
        {
            this.InitializeComponent();
            this._imageManagerViewModel = new ImageManagerViewModel_t();
            this.DataContext = this._imageManagerViewModel;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceVariantCollection">The collection of available device variants</param>
        /// <param name="imageType">The type of image to manage.</param>
        public ImageManagerView(ObservableCollection<DeviceVariantViewModel_t> deviceVariantCollection, ImageType imageType)
        {
            this.InitializeComponent();
            this._imageManagerViewModel = new ImageManagerViewModel_t(deviceVariantCollection, imageType);
            this.DataContext = this._imageManagerViewModel;
        }

        public ImageManagerView(ObservableCollection<ConnectionViewModel_t> connectionCollection)
        {
            this.InitializeComponent();
            this._imageManagerViewModel = new ImageManagerViewModel_t(connectionCollection);
            this.DataContext = this._imageManagerViewModel;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is only valid for a window opened with ShowDialog, which then
            // returns false to the caller.
            this.DialogResult = false;
            this.Close();
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            object tag = this.ListBoxImages.SelectedItem;
            // With no selection or a non-image item, a warning is shown and the window stays open
            // with SelectedImage unchanged.
            if (tag != null && tag is ImageViewModel_t)
            {
                // SelectedImage holds the result of Utility.Clone applied to the selected list
                // item, not the list item reference itself.
                this._selectedImage =
                IOLink.IODD.Helper.Utility.Clone((this.ListBoxImages.SelectedItem as ImageViewModel_t));
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                MessageBox.Show("Please select an image first...", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
