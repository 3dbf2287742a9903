/*
 * Dialog that creates or edits one single value, a name plus a number from 0 to 255, in a system
 * command view model's SingleValues collection. The constructor chosen sets the mode: without a
 * SingleValue_t it starts from a fresh UInteger_t-based view model, and with one it edits a clone
 * of it. ButtonOk_Click parses and range-checks the text and writes the name and the decimal value
 * into ViewModel.SingleValue. It then adds the value or swaps it in for the original through
 * ReplaceItem, asking first when another entry already holds the same value. Cancel closes without
 * touching the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    ///     Interaction logic for DirectParameterSystemCommandSingleValueWindow.xaml
    /// </summary>
    public partial class DirectParameterSystemCommandSingleValueWindow
    {
        protected SingleValueViewModel_t ViewModel { get; set; }

        /// <summary>
        /// Set by the constructor, false when creating and true when editing; on OK it selects
        /// ReplaceItem over Add.
        /// </summary>
        public bool IsEditing { get; protected set; }
        /// <summary>
        /// The instance passed in for editing, which ReplaceItem uses to find the entry to swap
        /// out; it stays null in create mode.
        /// </summary>
        protected SingleValue_t _originalSingleValue;
        protected SingleValue_t OriginalSingleValue => _originalSingleValue;
        private DirectParameterSystemCommandViewModel_t _systemCommandViewModel;


        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Parsing runs in order: decimal first, then hex with any "0x" removed, then
            // Convert.ToInt32 in base 16 as a last try. For example "0x1F" fails as decimal and
            // parses as hex to 31, while "300" parses as decimal and is rejected later by the
            // 0–255 check.
            var validationSucceededNumeric = int.TryParse(TextBoxValue.Text, out var value);
            var validationSucceededHex = !validationSucceededNumeric &&
                                         int.TryParse(TextBoxValue.Text.Replace("0x", string.Empty),
                                             NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);

            if (!validationSucceededNumeric && !validationSucceededHex)
            {
                TextBoxValue.Text.Replace("0x", string.Empty);
                var temp = 0;
                try
                {
                    temp = Convert.ToInt32(TextBoxValue.Text.Replace("0x", string.Empty), 16);
                }
                catch
                {
                    MessageBox.Show("The specified value is not valid.", "Error", MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    return;
                }


                // A fallback result of 0 is not copied; value then holds the 0 left by the failed
                // TryParse, and the binding and empty-text checks decide whether to go on.
                if (temp != 0)
                {
                    value = temp;
                }
                else if (!SolvoTra.IODD_Editor.Classes.Utility.IsBindingValid(TextBoxValue) ||
                         string.IsNullOrEmpty(TextBoxValue.Text) || value > 255)
                {
                    MessageBox.Show("The specified value is not valid.", "Error", MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    return;
                }
            }

            // Final gate for every parse path: the text box binding must be valid, the text
            // non-empty and the number within 0–255.
            if (!SolvoTra.IODD_Editor.Classes.Utility.IsBindingValid(TextBoxValue) ||
                string.IsNullOrEmpty(TextBoxValue.Text) || value < 0 || value > 255)
            {
                MessageBox.Show("The specified value is not valid.", "Error", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return;
            }

            ViewModel.SingleValue.Name = TextBoxName.TextRef;
            // Stored as a decimal string, so "0x1F" is saved as "31", and the duplicate checks
            // compare these strings.
            ViewModel.SingleValue.Value = value.ToString();

            if (IsEditing)
            {
                // When the value is unchanged the duplicate check is skipped, so an entry that
                // still holds the original value does not count as a clash with itself.
                if (OriginalSingleValue.Value.Equals(ViewModel.SingleValue.Value))
                {
                    _systemCommandViewModel.SingleValues.ReplaceItem(OriginalSingleValue, ViewModel.SingleValue);
                    this.DialogResult = true;
                    Close();
                    return;
                }

                var singleValueExists = SingleValueExists(ViewModel.Datatype, ViewModel.SingleValue);

                if (!singleValueExists)
                {
                    _systemCommandViewModel.SingleValues.ReplaceItem(OriginalSingleValue, ViewModel.SingleValue);
                    this.DialogResult = true;
                    Close();
                    return;
                }

                if (singleValueExists)
                {
                    // Answering No leaves the dialog open with the entered data, so the value can
                    // be changed and OK pressed again.
                    var result = MessageBox.Show("The single value is already defined, do you want to add it?",
                        "Warning", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

                    if (result == MessageBoxResult.Yes)
                    {
                        _systemCommandViewModel.SingleValues.ReplaceItem(OriginalSingleValue, ViewModel.SingleValue);
                        this.DialogResult = true;
                        Close();
                    }
                }
            }
            else
            {
                // Create mode appends the new value, after the same duplicate confirmation that
                // edit mode uses.
                var singleValueExists = SingleValueExists(ViewModel.Datatype, ViewModel.SingleValue);

                if (!singleValueExists)
                {
                    StoreSingleValue(ViewModel.SingleValue);
                    this.DialogResult = true;
                    Close();
                    return;
                }

                if (singleValueExists)
                {
                    var result = MessageBox.Show("The single value is already defined, do you want to add it?",
                        "Warning", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

                    if (result == MessageBoxResult.Yes)
                    {
                        StoreSingleValue(ViewModel.SingleValue);
                        this.DialogResult = true;
                        Close();
                    }
                }
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so a ShowDialog caller gets false and the
            // collection is left as it was.
            Close();
        }

        public DirectParameterSystemCommandSingleValueWindow(DirectParameterSystemCommandViewModel_t fixedSystemCommandViewModel)
        {
            _systemCommandViewModel = fixedSystemCommandViewModel ?? throw new ArgumentNullException(nameof(_systemCommandViewModel));
            // Makes sure a collection exists for StoreSingleValue and SingleValueExists to work on
            // when creating.
            _systemCommandViewModel.SingleValues ??= new ObservableCollection<SingleValue_t>();

            IsEditing = false;

            this.InitializeComponent();

            var uint_t = new UInteger_t();
            ViewModel = SingleValueViewModelFactory.CreateViewModel(uint_t);
            this.DataContext = ViewModel;

            TextBoxName.InitializeDataContext(ViewModel.SingleValue.Name);
        }

        public DirectParameterSystemCommandSingleValueWindow(DirectParameterSystemCommandViewModel_t fixedSystemCommandViewModel, SingleValue_t singleValue)
        {
            _systemCommandViewModel = fixedSystemCommandViewModel ?? throw new ArgumentNullException(nameof(fixedSystemCommandViewModel));
            _originalSingleValue = singleValue ?? throw new ArgumentNullException(nameof(singleValue));

            IsEditing = true;

            this.InitializeComponent();

            var uint_t = new UInteger_t();
            ViewModel = SingleValueViewModelFactory.CreateViewModel(uint_t);

            // ViewModel.SingleValue is set from Clone(singleValue), while _originalSingleValue
            // keeps the argument that ReplaceItem later uses to find the entry to replace.
            ViewModel.SingleValue = SolvoTra.IOLink.IODD.Helper.Utility.Clone(singleValue);

            this.DataContext = ViewModel;

            TextBoxName.InitializeDataContext(ViewModel.SingleValue.Name);
        }
        private void StoreSingleValue(SingleValue_t singleValue)
        {
            _systemCommandViewModel.SingleValues.Add(singleValue);
        }

        /// <summary>
        /// Matches entries on their Value string alone, so an existing "31" clashes with a new "31"
        /// whatever the names are.
        /// </summary>
        private bool SingleValueExists(NumericType_t datatype, SingleValue_t singleValue)
        {
            return _systemCommandViewModel.SingleValues.ExistsEx(x => x.Value.Equals(singleValue.Value));
        }
    }
}
