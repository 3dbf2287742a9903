/*
 * Lets the user add a device variant to a collection owned by the caller, or edit one already in
 * it, and reports the outcome through OnClose. The two-argument constructor starts from an empty
 * DeviceVariant_t. The other constructor works on the object returned by Clone and keeps the
 * original for replacement on save. Either way, the working view model becomes the page's
 * DataContext. The image buttons check icon and symbol sizes and offer resizing before storing the
 * image on the view model. ButtonSave_Click validates the fields, writes the text references back
 * into the model and asks about duplicates; SaveVariant then relinks shared images and adds or
 * replaces the entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaction logic for DeviceVariantPage.xaml
    /// </summary>
    public partial class DeviceVariantPage : Page
    {
        /// <summary>
        /// Owned by the caller; this page only adds one entry to it or replaces one entry in it,
        /// and only from ButtonSave_Click.
        /// </summary>
        private readonly ObservableCollection<DeviceVariantViewModel_t> _deviceVariantCollection;
        /// <summary>
        /// The object the page edits; it is bound as DataContext and is the object finally stored
        /// in the collection.
        /// </summary>
        private readonly DeviceVariantViewModel_t _deviceVariantViewModel;
        /// <summary>
        /// Null in add mode; in edit mode it is the entry ReplaceItem swaps out and the source of
        /// the ProductId compared on save.
        /// </summary>
        private readonly DeviceVariantViewModel_t _originalDeviceVariantViewModel;
        private bool _isEditing;
        /// <summary>
        /// Written into an empty icon or symbol name when an image is accepted.
        /// </summary>
        private readonly string _defaultVendorName;
        
        /// <summary>
        /// Get the device variant viewmodel
        /// </summary>
        public DeviceVariantViewModel_t DeviceVariantViewModel
        {
            get { return _deviceVariantViewModel; }
        }

        /// <summary>
        /// True only when the page was built with an existing variant; SaveVariant and
        /// ButtonSave_Click branch on it.
        /// </summary>
        public bool IsEditing
        {
            get { return _isEditing; }
        }

        /// <summary>
        /// Raised with true after a successful save and with false on cancel; the handler decides
        /// how to close the page.
        /// </summary>
        public event EventHandler<bool?> OnClose;

        /// <summary>
        /// Add mode: the page builds a fresh view model over an empty DeviceVariant_t, and there is
        /// no original to replace.
        /// </summary>
        public DeviceVariantPage(ObservableCollection<DeviceVariantViewModel_t> deviceVariantCollection, string defaultVendorName)
        {
            InitializeComponent();
            _deviceVariantCollection = deviceVariantCollection;
            _deviceVariantViewModel = new DeviceVariantViewModel_t(new IOLink.IODD.Types.DeviceVariant_t());
            _originalDeviceVariantViewModel = null;
            _isEditing = false;
            this.DataContext = _deviceVariantViewModel;
            // These calls only seed the text-reference boxes; ButtonSave_Click later copies their
            // TextRef values back into the model.
            TextBoxVariantName.InitializeDataContext(_deviceVariantViewModel.DeviceVariantModel.Name);
            TextBoxVariantDescription.InitializeDataContext(_deviceVariantViewModel.DeviceVariantModel.Description);
            _defaultVendorName = defaultVendorName;
        }

        /// <summary>
        /// Edit mode: originalDeviceVariant is expected to be an entry of deviceVariantCollection,
        /// since ReplaceItem receives it on save.
        /// </summary>
        public DeviceVariantPage(ObservableCollection<DeviceVariantViewModel_t> deviceVariantCollection, DeviceVariantViewModel_t originalDeviceVariant, string defaultVendorName)
        {
            InitializeComponent();
            _deviceVariantCollection = deviceVariantCollection;
            // Edits go to the object returned by Clone, while the original reference is kept so it
            // can be swapped out on save.
            _deviceVariantViewModel = IOLink.IODD.Helper.Utility.Clone(originalDeviceVariant);
            _originalDeviceVariantViewModel = originalDeviceVariant;
            _isEditing = true;
            this.DataContext = _deviceVariantViewModel;
            TextBoxVariantName.InitializeDataContext(_deviceVariantViewModel.DeviceVariantModel.Name);
            TextBoxVariantDescription.InitializeDataContext(_deviceVariantViewModel.DeviceVariantModel.Description);
            _defaultVendorName = defaultVendorName;
        }

        /// <summary>
        /// Defaults to true so the save paths can call it without an argument; ButtonCancel_Click
        /// passes false.
        /// </summary>
        private void CloseWindow(bool? dialogResult = true)
        {
            OnClose?.Invoke(this, dialogResult);
        }

        /// <summary>
        /// The product id is checked through the raw box text; the name and description are checked
        /// through HasValue on the text-reference boxes.
        /// </summary>
        private bool ValidateMandatoryFields()
        {
            if (string.IsNullOrEmpty(TextBoxProductId.Text) || (!TextBoxVariantDescription.HasValue) || (!TextBoxVariantName.HasValue))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails when a symbol or icon image is loaded but its name box is empty. The symbol is
        /// tested first, and the icon is tested only if the symbol passed.
        /// </summary>
        private bool ValidateOptionalFields()
        {
            bool isValid = true;
            //icon or symbol is opened and filename is not specified
            if (_deviceVariantViewModel.VariantSymbol != null)
            {
                isValid = !string.IsNullOrEmpty(TextBoxDeviceSymbol.Text);
            }
            if (isValid && _deviceVariantViewModel.VariantIcon != null)
            {
                isValid = !string.IsNullOrEmpty(TextBoxDeviceIcon.Text);
            }
            return isValid;
        }

        /// <summary>
        /// A null savingObject does nothing; originalVariant is used only in edit mode.
        /// </summary>
        private void SaveVariant(DeviceVariantViewModel_t savingObject, DeviceVariantViewModel_t originalVariant = null)
        {
            if (savingObject != null)
            {
                // Runs before the add or replace, so in edit mode the original entry is still in
                // the collection while images are relinked.
                RenameImages();
                if (IsEditing)
                {
                    _deviceVariantCollection.ReplaceItem(originalVariant, savingObject);
                }
                else
                {
                    _deviceVariantCollection.Add(savingObject);
                }
            }
        }

        /// <summary>
        /// Rename images if the image is already selected in another variant
        /// </summary>
        private void RenameImages()
        {
            // Each entry whose icon or symbol has an image file and a file name, and Equals this
            // page's icon or symbol, is pointed at this page's object. The entry and this page
            // then share one instance, so a name set here also shows in that entry.
            foreach (var oldVariant in _deviceVariantCollection)
            {
                //check icon
                if (oldVariant.Icon != null && oldVariant.Icon.ImageFile != null && !string.IsNullOrEmpty(oldVariant.Icon.FileName))
                {
                    if (_deviceVariantViewModel.Icon != null && oldVariant.Icon.Equals(_deviceVariantViewModel.Icon))
                    {
                        oldVariant.Icon = _deviceVariantViewModel.Icon;
                    }
                }
                //check symbol
                if (oldVariant.Symbol != null && oldVariant.Symbol.ImageFile != null && !string.IsNullOrEmpty(oldVariant.Symbol.FileName))
                {
                    if (_deviceVariantViewModel.Symbol != null && oldVariant.Symbol.Equals(_deviceVariantViewModel.Symbol))
                    {
                        oldVariant.Symbol = _deviceVariantViewModel.Symbol;
                    }
                }
            }
        }        

        private void TextRefSelectorButton_Click(object sender, RoutedEventArgs e)
        {
            // Any button other than ButtonSelectVariantName targets the description box.
            var owner = ((Button)sender).Name.Equals("ButtonSelectVariantName") == true ? TextBoxVariantName : TextBoxVariantDescription;
            // Null-conditional: if the page is not hosted in a navigation container, the click
            // does nothing.
            NavigationService?.Navigate(new TextRefSelectorPage(owner));
        }

        /// <summary>
        /// Icons must be exactly 48x48. A 64x64 pick asks whether to resize and, on Yes, is scaled
        /// to 48x48. On No, or if the selector returns false, the current icon stays unchanged.
        /// </summary>
        private void ButtonOpenDeviceIcon_Click(object sender, RoutedEventArgs e)
        {
            System.Drawing.Image image = null;
            const int processImageSize = 48;
            if (Utility.ShowImageSelector(ref image))
            {
                if (image.Width == processImageSize && image.Height == processImageSize)
                {
                    // Enabling and focusing the name box lets the user name the icon; the name is
                    // prefilled with the vendor name only when it is empty.
                    _deviceVariantViewModel.VariantIcon = image;
                    TextBoxDeviceIcon.IsEnabled = true;
                    TextBoxDeviceIcon.Focus();
                    if (string.IsNullOrEmpty(_deviceVariantViewModel.VariantIconName))
                    {
                        _deviceVariantViewModel.VariantIconName = _defaultVendorName;
                    }
                }
                else
                {
                    if (MessageBox.Show(string.Format("The icon's size must be {0}x{0}px, do you allow to resize it?.", processImageSize.ToString()), "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        _deviceVariantViewModel.VariantIcon = Utility.ResizeImage(image, processImageSize, processImageSize);
                        TextBoxDeviceIcon.IsEnabled = true;
                        TextBoxDeviceIcon.Focus();
                        if (string.IsNullOrEmpty(_deviceVariantViewModel.VariantIconName))
                        {
                            _deviceVariantViewModel.VariantIconName = _defaultVendorName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each side must be from 160 to 320 inclusive, so 200x300 is taken as is. A 100x100 pick
        /// asks whether to rescale and then opens PictureResizeWindow; its NewSize is applied only
        /// when that dialog returns true.
        /// </summary>
        private void ButtonOpenDeviceSymbol_Click(object sender, RoutedEventArgs e)
        {
            //160 - 320 px
            System.Drawing.Image image = null;
            if (Utility.ShowImageSelector(ref image))
            {
                if (image.Width >= 160 && image.Width <= 320 && image.Height >= 160 && image.Height <= 320)
                {
                    _deviceVariantViewModel.VariantSymbol = image;
                    TextBoxDeviceSymbol.Focus();
                    if (string.IsNullOrEmpty(_deviceVariantViewModel.VariantSymbolName))
                    {
                        _deviceVariantViewModel.VariantSymbolName = _defaultVendorName;
                    }
                }
                else
                {
                    if (MessageBox.Show("The symbol's size must be 160 - 320px..160 - 320px, square. Do you want to rescale it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        var resizeWindow = new PictureResizeWindow(160, 320, 160, 320);
                        var resizeWindowResult = resizeWindow.ShowDialog();
                        if (resizeWindowResult != null && resizeWindowResult == true)
                        {
                            _deviceVariantViewModel.VariantSymbol = Utility.ResizeImage(image, resizeWindow.NewSize.Width, resizeWindow.NewSize.Height);
                            TextBoxDeviceSymbol.Focus();
                            if (string.IsNullOrEmpty(_deviceVariantViewModel.VariantSymbolName))
                            {
                                _deviceVariantViewModel.VariantSymbolName = _defaultVendorName;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the symbol object and empties its name box.
        /// </summary>
        private void ButtonRemoveDeviceSymbol_Click(object sender, RoutedEventArgs e)
        {
            _deviceVariantViewModel.Symbol = null;
            TextBoxDeviceSymbol.Text = string.Empty;
        }

        private void ButtonRemoveDeviceIcon_Click(object sender, RoutedEventArgs e)
        {
            _deviceVariantViewModel.Icon = null;
            TextBoxDeviceIcon.Text = string.Empty;
        }

        /// <summary>
        /// Reports false; nothing has been written to the collection before save, so nothing needs
        /// undoing here.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }

        /// <summary>
        /// Checks run in this order: mandatory fields, then image names, then the text references
        /// are copied into the model, then the duplicate check and store. Any failed check shows an
        /// error and returns with the page still open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            DeviceVariantViewModel_t existingItem = null;

            if (ValidateMandatoryFields() == false)
            {
                MessageBox.Show("Product Id, Name and Description is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (ValidateOptionalFields() == false)
            {
                MessageBox.Show("If device variant symbol/icon is opened the name of the image must be specified.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Done after validation and before saving, so the stored model carries the references
            // chosen in the boxes.
            _deviceVariantViewModel.DeviceVariantModel.Name = TextBoxVariantName.TextRef;
            _deviceVariantViewModel.DeviceVariantModel.Description = TextBoxVariantDescription.TextRef;


            if (IsEditing)
            {
                // Only a changed product id triggers the duplicate check; with the same id, the
                // working object replaces the original directly.
                if (_deviceVariantViewModel.ProductId != _originalDeviceVariantViewModel.ProductId)
                {
                    existingItem = null;
                    if (_deviceVariantCollection.ContainsItem(_deviceVariantViewModel, out existingItem))
                    {
                        // Yes saves despite the match; No returns with the page open and nothing
                        // stored.
                        if (MessageBox.Show("The collection already contains a device variant with this product id.\nDo you want to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            SaveVariant(_deviceVariantViewModel, _originalDeviceVariantViewModel);
                            CloseWindow(true);
                        }
                    }
                    else
                    {
                        SaveVariant(_deviceVariantViewModel,_originalDeviceVariantViewModel);
                        CloseWindow(true);
                    }
                }
                else
                {
                    SaveVariant(_deviceVariantViewModel, _originalDeviceVariantViewModel);
                    CloseWindow(true);
                }
            }
            else
            {
                existingItem = null;
                // In add mode, the duplicate check always runs.
                if (_deviceVariantCollection.ContainsItem(_deviceVariantViewModel, out existingItem))
                {
                    if (MessageBox.Show("The collection already contains a device variant with this product id.\nDo you want to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        SaveVariant(_deviceVariantViewModel);
                        CloseWindow(true);
                    }
                }
                else
                {
                    SaveVariant(_deviceVariantViewModel);
                    CloseWindow(true);
                }
            }
        }

        private void ButtonSelectIconImage_Click(object sender, RoutedEventArgs e)
        {
            // ImageSelectorPage receives the whole collection and the working view model along
            // with the kind of image to choose.
            NavigationService?.Navigate(new ImageSelectorPage(_deviceVariantCollection, ImageType.Icon, _deviceVariantViewModel));
        }

        private void ButtonSelectSymbolImage_Click(object sender, RoutedEventArgs e)
        {
            NavigationService?.Navigate(new ImageSelectorPage(_deviceVariantCollection, ImageType.Symbol, _deviceVariantViewModel));
        }
    }
}
