/*
 * Dialog for adding a single value to a standard variable's SingleValues collection, or for
 * editing one already in it. The OK handler parses the entered value as decimal or, failing that,
 * as hexadecimal. It writes the name and value into a working copy held by the view model and
 * checks for another entry with the same value before storing. New values are appended, and edited
 * values replace the original object in the collection, which stays unchanged until OK succeeds. A
 * duplicate value is stored only after the user confirms it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.User_Controls;
using SolvoTra.IODD_Editor.User_Controls.DataypeEditors;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for SingleValueDialogWindow.xaml
    /// </summary>
    public partial class SingleValueDialogWindow
    {
        /// <summary>
        /// Holds the working SingleValue that OK writes into. In edit mode it is a clone of the
        /// value being edited.
        /// </summary>
        protected SingleValueViewModel_t ViewModel { get; set; }
        /// <summary>
        /// Set by the constructor: false when adding, true when an existing single value was passed
        /// in.
        /// </summary>
        public bool IsEditing { get; protected set; }

        /// <summary>
        /// The object from the collection being edited. ReplaceItem uses it to find the slot to
        /// overwrite.
        /// </summary>
        protected SingleValue_t _originalSingleValue;
        protected SingleValue_t OriginalSingleValue
        {
            get { return _originalSingleValue; }
        }
        private StandardVariableViewModel_t _standardVariableViewModel;
        private SingleValueEditorPage SingleValueEditorPage;

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            int value;

            // Decimal input is taken as it is; for example "12" gives 12.
            if (int.TryParse(TextBoxValue.Text, out value))
            {

            }
            else
            {
                TextBoxValue.Text.Replace("0x", string.Empty);

                int hex = 0;
                try
                {
                    // Anything else is read as hexadecimal with an optional 0x prefix, so "0x1F"
                    // or "1F" gives 31. Text that is not valid hex ends the handler with an error.
                    hex = Convert.ToInt32(TextBoxValue.Text.Replace("0x", string.Empty), 16);
                }
                catch
                {
                    MessageBox.Show("The specified value is not valid.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // A nonzero hex result is used directly. A zero result passes only if the text box
                // binding is valid and the text is not empty, and it then keeps the 0 that the
                // failed decimal parse left in value.
                if (hex != 0)
                {
                    value = hex;
                }

                else if (!SolvoTra.IODD_Editor.Classes.Utility.IsBindingValid(TextBoxValue) || string.IsNullOrEmpty(TextBoxValue.Text) || value > 255)
                {
                    MessageBox.Show("The specified value is not valid.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            ViewModel.SingleValue.Name = TextBoxName.TextRef;
            // The value is stored as a decimal string, so "0x1F" is saved as "31".
            ViewModel.SingleValue.Value = value.ToString();

            if (IsEditing)
            {
                // When the value is unchanged the duplicate check is skipped, since it would
                // otherwise find the original entry itself.
                if (OriginalSingleValue.Value.Equals(ViewModel.SingleValue.Value))
                {
                    SolvoTra.IODD_Editor.Classes.Utility.ReplaceItem(_standardVariableViewModel.SingleValues, OriginalSingleValue, ViewModel.SingleValue);
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    
                    // A changed value is checked for duplicates. On a clash the user decides, and
                    // answering No leaves the dialog open for another try.
                    bool singleValueExists = SingleValueExists(this.ViewModel.Datatype, ViewModel.SingleValue);

                    if (!singleValueExists)
                    {
                        SolvoTra.IODD_Editor.Classes.Utility.ReplaceItem(_standardVariableViewModel.SingleValues, OriginalSingleValue, ViewModel.SingleValue);
                        this.DialogResult = true;
                        this.Close();
                    }
                    else if (singleValueExists)
                    {
                        MessageBoxResult messageBoxResult = MessageBox.Show("The single value is already defined, do you want to add it?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        if (messageBoxResult == MessageBoxResult.Yes)
                        {
                            SolvoTra.IODD_Editor.Classes.Utility.ReplaceItem(_standardVariableViewModel.SingleValues, OriginalSingleValue, ViewModel.SingleValue);
                            this.DialogResult = true;
                            this.Close();
                        }
                    }
                }

            }
            else
            {
                bool singleValueExists = SingleValueExists(this.ViewModel.Datatype, ViewModel.SingleValue);

                if (!singleValueExists)
                {
                    StoreSingleValue(ViewModel.SingleValue);
                    this.DialogResult = true;
                    this.Close();
                }
                else if (singleValueExists)
                {
                    MessageBoxResult messageBoxResult = MessageBox.Show("The single value is already defined, do you want to add it?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        StoreSingleValue(ViewModel.SingleValue);
                        this.DialogResult = true;
                        this.Close();
                    }

                }
            }
        }

        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog returns false and nothing is stored.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public SingleValueDialogWindow(StandardVariableViewModel_t standardVariableViewModel)
        {
            if (standardVariableViewModel is null) throw new ArgumentNullException("_standardVariableViewModel");
            // Makes sure the collection exists so StoreSingleValue can add to it.
            if (standardVariableViewModel.SingleValues is null) standardVariableViewModel.SingleValues = new ObservableCollection<SingleValue_t>();
            _standardVariableViewModel = standardVariableViewModel;

            IsEditing = false;

            InitializeComponent();

            // New values start from a view model created for an unsigned integer datatype.
            this.ViewModel = SingleValueViewModelFactory.CreateViewModel(new UInteger_t());
            this.DataContext = this.ViewModel;

            TextBoxName.InitializeDataContext(this.ViewModel.SingleValue.Name);

        }

        public SingleValueDialogWindow(StandardVariableViewModel_t standardVariableViewModel, SingleValue_t singleValue)
        {
            if (standardVariableViewModel is null) throw new ArgumentNullException("standardVariableViewModel");
            if (singleValue is null) throw new ArgumentNullException("singleValue");

            this._standardVariableViewModel = standardVariableViewModel;

            this._originalSingleValue = singleValue;
            IsEditing = true;

            InitializeComponent();

            this.ViewModel = SingleValueViewModelFactory.CreateViewModel(new UInteger_t());
            // The clone keeps edits away from the original until OK replaces it in the collection.
            this.ViewModel.SingleValue = SolvoTra.IOLink.IODD.Helper.Utility.Clone<SingleValue_t>(singleValue);
            this.DataContext = this.ViewModel;

            TextBoxName.InitializeDataContext(this.ViewModel.SingleValue.Name);

        }

        private void StoreSingleValue(SingleValue_t singleValue)
        {
            this._standardVariableViewModel.SingleValues.Add(singleValue);
        }


        /// <summary>
        /// Matches only on the Value string, so entries with different names but the same value
        /// count as duplicates.
        /// </summary>
        private bool SingleValueExists(NumericType_t datatype, SingleValue_t singleValue)
        {
            return _standardVariableViewModel.SingleValues.ExistsEx(x => x.Value.Equals(singleValue.Value));
        }

    }
}
