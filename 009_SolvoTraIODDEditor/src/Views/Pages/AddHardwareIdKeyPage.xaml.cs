using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLFWLibrary.Metadata_types;
using static SolvoTra.IODD_Editor.User_Controls.IolfwPackagerControl;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaktionslogik für AddHardwareIdKeyPage.xaml
    /// </summary>
    public partial class AddHardwareIdKeyPage : Page
    {
        /// <summary>
        /// Private usecase variables.
        /// </summary>
        private ObservableCollection<HardwareIdKeyViewModel_t> _collection;
        /// <summary>
        /// In edit mode this is the item that gets removed and replaced on save. In add mode it is
        /// only a placeholder.
        /// </summary>
        private HardwareIdKeyViewModel_t _hardwareIdKey;
        private bool _isEditing;

        /// <summary>
        /// Is invoked when we edit a hardwareId.
        /// </summary>
        /// <param name="collection">Collection containing all hardwareIdKeys.</param>
        /// <param name="hardwareId">Object of the hardware id key remebered in case we need to delete it from the collection.</param>
        public AddHardwareIdKeyPage(ObservableCollection<HardwareIdKeyViewModel_t> collection, HardwareIdKeyViewModel_t hardwareId)
        {
            _hardwareIdKey = hardwareId;
            _collection = collection;
            _isEditing = true;

            // construct the ui elements
            InitializeComponent();

            // set ui values
            IdPatternTextBox.Text = _hardwareIdKey.IdPattern;
            ProductIdTextBox.Text = _hardwareIdKey.ProductId;
            ProductNameTextBox.Text = _hardwareIdKey.ProductName;
        }

        /// <summary>
        /// Is invoked when we add a new hardwareId.
        /// </summary>
        /// <param name="collection">Collection containing all hardwareIdKeys.</param>
        public AddHardwareIdKeyPage(ObservableCollection<HardwareIdKeyViewModel_t> collection)
        {
            // Placeholder only: saving always creates a new HardwareIdKeyT from the textbox
            // values.
            _hardwareIdKey = new HardwareIdKeyViewModel_t(new HardwareIdKeyT(""));
            _collection = collection;
            _isEditing = false;

            // construct the ui elements
            InitializeComponent();
        }

        /// <summary>
        /// Raised with true after a successful save and false on close. The hosting window uses the
        /// value as its DialogResult.
        /// </summary>
        public event EventHandler<bool?> OnClose;

        /// <summary>
        /// Function allowing to close this page and informe the subscribers.
        /// </summary>
        private void ClosePage(bool? result)
        {
            OnClose?.Invoke(this, result);
        }

#region IDValidation

        // allows to validate the current id pattern for correctnes
        private bool ValidateIdPattern(string idPattern)
        {
            // Regular expression to check compliance with the described id pattern
            string regexPattern = @"^[A-Za-z][A-Za-z0-9 _-]*[A-Za-z0-9]$";

            // Check if idPattern respects the pattern
            return Regex.IsMatch(idPattern, regexPattern);
        }

        #endregion

        #region Events

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Input that is only whitespace counts as missing.
            if (string.IsNullOrEmpty(IdPatternTextBox.Text) || string.IsNullOrWhiteSpace(IdPatternTextBox.Text))
            {
                System.Windows.MessageBox.Show("The Id pattern field is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // validate pattern
            if (!ValidateIdPattern(IdPatternTextBox.Text))
            {
                // For example "Sensor-01" passes, while "1abc", "abc-" and any single character
                // fail, because the pattern needs at least two characters.
                System.Windows.MessageBox.Show("The Id pattern is invalid. It must satisfy the following regular expression: [A-Za-z][A-Za-z0-9 _-]*[A-Zaz0-9*] ", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // validate id pattern duplicate
            foreach (HardwareIdKeyViewModel_t item in _collection)
            {
                // The comparison is case-sensitive. The edited item's own pattern is skipped so
                // that saving without a change is not reported as a duplicate.
                if (item.IdPattern == IdPatternTextBox.Text && item.IdPattern != _hardwareIdKey.IdPattern)
                {
                    System.Windows.MessageBox.Show("There is an item added already with the same Id pattern. The Id must be unique.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            // Editing removes the old item and appends a new one, so the edited entry moves to the
            // end of the collection.
            if (_isEditing)
            {
                // delete this item
                _collection.Remove(_hardwareIdKey);
            }

            // Create new item and add it to the ui
            _collection.Add(new HardwareIdKeyViewModel_t(new HardwareIdKeyT(IdPatternTextBox.Text, ProductIdTextBox.Text, ProductNameTextBox.Text)));

            // close this page and trigger close event
            ClosePage(true);
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // A false result tells the host window that nothing was saved.
            ClosePage(false);
        }

#endregion
    }
}
