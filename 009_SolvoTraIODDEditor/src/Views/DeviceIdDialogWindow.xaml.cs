/*
 * Edits one additional device id on a device info view model, either adding a new id or replacing
 * an existing one. The constructor that receives an original puts the dialog in edit mode and
 * binds the window to a clone. OK writes the bound object into AdditionalDeviceIds by adding or
 * replacing it. Cancel writes nothing.
 */
using System.Windows;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for DeviceIdDialogWindow.xaml
    /// </summary>
    public partial class DeviceIdDialogWindow : Window
    {
        private DeviceIdViewModel_t _deviceIdViewModel;
        private readonly DeviceIdViewModel_t _originalDeviceIdViewModel;
        private readonly DeviceInfoViewModel_t _deviceInfoViewModel;

        public bool IsEditing
        {
            get
            {
                // Only the two-argument constructor sets the original, so this tells adding apart
                // from editing.
                return _originalDeviceIdViewModel != null;
            }
        }

        public DeviceIdDialogWindow(DeviceInfoViewModel_t deviceInfoViewModel)
        {
            InitializeComponent();
            _deviceInfoViewModel = deviceInfoViewModel;
            _deviceIdViewModel = new DeviceIdViewModel_t(1);
            DataContext = _deviceIdViewModel;
        }

        public DeviceIdDialogWindow(DeviceInfoViewModel_t deviceInfoViewModel, DeviceIdViewModel_t originalDeviceId)
        {
            InitializeComponent();
            _deviceInfoViewModel = deviceInfoViewModel;
            _originalDeviceIdViewModel = originalDeviceId;
            // Edits go to a copy, so closing with Cancel leaves the original in the collection
            // unchanged.
            _deviceIdViewModel = Utility.Clone(originalDeviceId);
            DataContext = _deviceIdViewModel;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            if (!IsEditing)
            {
                _deviceInfoViewModel.AdditionalDeviceIds.Add(_deviceIdViewModel);
            }
            else
            {
                // The edited copy takes the original's place in the collection.
                Classes.Utility.ReplaceItem(_deviceInfoViewModel.AdditionalDeviceIds, _originalDeviceIdViewModel, _deviceIdViewModel);
            }
            DialogResult = true;
            Close();
        }
    }
}
