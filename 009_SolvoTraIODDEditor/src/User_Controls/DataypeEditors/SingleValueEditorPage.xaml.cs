/*
 * Provides a page for adding a new single value to a numeric datatype, or for changing one already
 * in its list, and writes the result into the shared NumericTypeEditorViewModel_t. The constructor
 * used sets the mode: the one-argument form builds a fresh view model, the two-argument form edits
 * a clone of the existing entry. On OK, the entered value is checked for duplicates and for lying
 * inside a defined value range, and the user confirms either case before the list is changed.
 * Every successful store or replace navigates back and then raises DatatypeChanged, while
 * cancelling only navigates back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Views.Pages;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using Utility = SolvoTra.IODD_Editor.Classes.Utility;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Interaction logic for SingleValueEditorPage.xaml
    /// </summary>
    public partial class SingleValueEditorPage : Page, INavigablePage
	{
		protected SingleValueViewModel_t ViewModel { get; set; }

        /// <summary>
        /// The owning editor's view model, whose SingleValues list is changed by this page and
        /// whose ValueRanges are checked against.
        /// </summary>
        private NumericTypeEditorViewModel_t _numericTypeEditorViewModel;
        /// <summary>
        /// Set only in edit mode; it is the list entry that gets replaced, so it must stay the same
        /// reference that is held in SingleValues.
        /// </summary>
        protected SingleValueViewModel_t _originalSingleValue;
        public bool IsEditing { get; protected set; }
        protected SingleValueViewModel_t OriginalSingleValue { get { return _originalSingleValue; } }
        /// <summary>
        /// Raised only after the list has actually been changed, never on cancel or when the user
        /// declines a warning.
        /// </summary>
        public OnDatatypeChanged DatatypeChanged;
        /// <summary>
        /// Raised to ask the host to show a page: the current page when closing, or the text
        /// reference selector.
        /// </summary>
        public event EventHandler<Page> NavigateRequested;

        public SingleValueEditorPage(NumericTypeEditorViewModel_t numericTypeEditorViewModel)
        {
            _numericTypeEditorViewModel = numericTypeEditorViewModel ?? throw new ArgumentNullException(nameof(numericTypeEditorViewModel));
            IsEditing = false;
            InitializeComponent();
            // Add mode: the factory builds an empty view model suited to the numeric datatype of
            // the owning editor.
            ViewModel = SingleValueViewModelFactory.CreateViewModel(numericTypeEditorViewModel.NumericType);
            this.DataContext = ViewModel;
            TextBoxName.InitializeDataContext(ViewModel.SingleValue.Name);
        }

        /// <summary>
        /// Use this constructor for a view where an existing Single Value should be adjusted.
        /// </summary>
        public SingleValueEditorPage(NumericTypeEditorViewModel_t numericTypeEditorViewModel, SingleValueViewModel_t singleValue)
        {
            _numericTypeEditorViewModel = numericTypeEditorViewModel ?? throw new ArgumentNullException(nameof(numericTypeEditorViewModel));
            _originalSingleValue = singleValue ?? throw new ArgumentNullException(nameof(singleValue));
            IsEditing = true;
            InitializeComponent();
            // Edits a clone, so changes reach the list only when ReplaceItem swaps it in on OK,
            // and cancelling leaves the original untouched.
            ViewModel = SolvoTra.IOLink.IODD.Helper.Utility.Clone(singleValue);
            this.DataContext = ViewModel;
            TextBoxName.InitializeDataContext(ViewModel.SingleValue.Name);
        }

        private bool SingleValueExists(NumericType_t datatype, SingleValue_t singleValue)
        {
            // Compares only Value against every entry in the list, so entries with the same value
            // but different names count as duplicates.
            return _numericTypeEditorViewModel.SingleValues.ExistsEx(x => x.Value.Equals(singleValue.Value));
        }

        /// <summary>
        /// Bounds are inclusive and compared in the datatype's own numeric form. For example, with
        /// an unsigned range of 10 to 20, both 10 and 20 are reserved but 21 is not. Any other
        /// datatype reports false.
        /// </summary>
        private bool SingleValueReservedInValueRange(NumericType_t datatype, SingleValue_t singleValue)
        {
            if (datatype is UInteger_t)
                return _numericTypeEditorViewModel.ValueRanges.ExistsEx(x => (singleValue.ToUInt64() >= x.ValueRange.LowerValueToUInt64()) && (singleValue.ToUInt64() <= x.ValueRange.UpperValueToUInt64()));
            else if (datatype is Integer_t)
                return _numericTypeEditorViewModel.ValueRanges.ExistsEx(x => (singleValue.ToInt64() >= x.ValueRange.LowerValueToInt64()) && (singleValue.ToInt64() <= x.ValueRange.UpperValueToInt64()));
            else if (datatype is Float32_t)
                return _numericTypeEditorViewModel.ValueRanges.ExistsEx(x => (singleValue.ToFloat() >= x.ValueRange.LowerValueToFloat()) && (singleValue.ToFloat() <= x.ValueRange.UpperValueToFloat()));
            else
                return false;
        }

        private void StoreSingleValue(SingleValueViewModel_t singleValue)
        {
			_numericTypeEditorViewModel.SingleValues.Add(singleValue);
        }

        /// <summary>
        /// The host is notified with the current page before going back in the frame's history.
        /// </summary>
        private void CloseWindow()
        {
            // Reload the original page on the navigator frame
            NavigateRequested?.Invoke(null, NavigationService.Content as Page);

            if (NavigationService != null)
                if (NavigationService.CanGoBack)
                    NavigationService.GoBack();    
        }

        /// <summary>
        /// The text box must pass its binding validation and be non-empty before anything is
        /// stored.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Check control content
            if (!Utility.IsBindingValid(TextBoxValue) || string.IsNullOrEmpty(TextBoxValue.Text))
            {
                MessageBox.Show("The specified value is not valid.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // TextRef
            ViewModel.SingleValue.Name = TextBoxName.TextRef;

			// Depending if we are in editing mode add or replace the single value
			if (IsEditing)
            {
                // Existing Single Value was changed
                if (OriginalSingleValue.Value.Equals(ViewModel.SingleValue.Value))
                {
                    // Single Value was not changed
                    Utility.ReplaceItem(_numericTypeEditorViewModel.SingleValues, OriginalSingleValue, ViewModel);
                    CloseWindow();
                }
                else
                {
					bool isSingleValueExisting = SingleValueExists(ViewModel.Datatype, ViewModel.SingleValue);
					bool isSingleValueReserved = SingleValueReservedInValueRange(ViewModel.Datatype, ViewModel.SingleValue);

					// The three branches cover every combination. A reserved range wins over a
					// duplicate, so a value that is both only shows the range warning.
					if (!isSingleValueExisting && !isSingleValueReserved)
					{
						Utility.ReplaceItem(_numericTypeEditorViewModel.SingleValues, OriginalSingleValue, ViewModel);
						CloseWindow();
					}
					else if ( isSingleValueExisting && !isSingleValueReserved)
					{
						if (MessageBox.Show("The single value is already defined, do you want to add it?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
						{
							Utility.ReplaceItem(_numericTypeEditorViewModel.SingleValues, OriginalSingleValue, ViewModel);
							CloseWindow();
						}
						else
						{
							return;
						}
					}
					else if (isSingleValueReserved)
					{
						if (MessageBox.Show("The single value is in a reserved value range, do you want to add it anyway?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
						{
							Utility.ReplaceItem(_numericTypeEditorViewModel.SingleValues, OriginalSingleValue, ViewModel);
							CloseWindow();
						}
						else
						{
							return;
						}
					}
				}
            }
            else
            {
				bool isSingleValueExisting = SingleValueExists(ViewModel.Datatype, ViewModel.SingleValue);
				bool isSingleValueReserved = SingleValueReservedInValueRange(ViewModel.Datatype, ViewModel.SingleValue);

				// Add mode mirrors the edit checks but appends to the list instead of replacing an
				// entry.
				if (!isSingleValueExisting && !isSingleValueReserved)
				{
					StoreSingleValue(ViewModel);
					CloseWindow();
				}
				else if (isSingleValueExisting && !isSingleValueReserved)
				{
					if (MessageBox.Show("The single value is already defined, do you want to add it?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
					{
						StoreSingleValue(ViewModel);
						CloseWindow();
					}
					else
					{
						return;
					}
				}
				else if (isSingleValueReserved)
				{
					if (MessageBox.Show("The single value is in a reserved value range, do you want to add it anyway?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
					{
						StoreSingleValue(ViewModel);
						CloseWindow();
					}
					else
					{
						return;
					}					
				}
                else
                {
                    return;
                }
			}

			// Inform the caller about the modified datatype
			DatatypeChanged?.Invoke();
		}

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

		/// <summary>
		/// The selector receives the name text box itself, so the chosen text reference is written
		/// into it directly.
		/// </summary>
		private void ButtonSelectName_Click(object sender, RoutedEventArgs e)
		{
			NavigateRequested?.Invoke(null, new TextRefSelectorPage(TextBoxName));
		}
	}
}
