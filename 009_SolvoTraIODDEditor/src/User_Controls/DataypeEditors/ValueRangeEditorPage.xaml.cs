/*
 * Lets the user add a value range to a numeric datatype editor's list, or change one of its
 * ranges, and checks the entered bounds before the list is touched. The first constructor starts
 * from a new range with bounds "0" and "0", wrapped by ValueRangeViewModelFactory. The second
 * keeps the original entry and edits the object returned by Clone. On OK the bounds must pass
 * their bindings, be non-empty, have lower not above upper and be confirmed if they overlap
 * another range. Then the range is added or swapped in for the original, the page navigates back
 * and DatatypeChanged is raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Views.Pages;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;
using Utility = SolvoTra.IODD_Editor.Classes.Utility;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Adds a value range to a numeric datatype or edits one of its value ranges (the value range counterpart of
    /// <see cref="SingleValueEditorPage"/>).
    /// </summary>
    public partial class ValueRangeEditorPage : Page, INavigablePage
    {
        private readonly NumericTypeEditorViewModel_t _numericTypeEditorViewModel;
        /// <summary>
        /// Null when adding. When editing, it is the list entry that OK replaces and that the
        /// overlap test skips.
        /// </summary>
        private readonly ValueRangeViewModel_t _originalValueRange;

        protected ValueRangeViewModel_t ViewModel { get; set; }

        public bool IsEditing { get; }

        public OnDatatypeChanged DatatypeChanged;

        public event EventHandler<Page> NavigateRequested;

        public ValueRangeEditorPage(NumericTypeEditorViewModel_t numericTypeEditorViewModel)
        {
            _numericTypeEditorViewModel = numericTypeEditorViewModel ?? throw new ArgumentNullException(nameof(numericTypeEditorViewModel));
            IsEditing = false;
            InitializeComponent();
            // The factory picks the view model class from the datatype: one for UInteger_t, one
            // for Integer_t, and the base class for any other numeric type.
            ViewModel = ValueRangeViewModelFactory.CreateViewModel(numericTypeEditorViewModel.NumericType, new ValueRange_t("0", "0"));
            DataContext = ViewModel;
            TextBoxName.InitializeDataContext(ViewModel.ValueRange.Name);
        }

        /// <summary>
        /// Use this constructor for a view where an existing value range is adjusted.
        /// </summary>
        public ValueRangeEditorPage(NumericTypeEditorViewModel_t numericTypeEditorViewModel, ValueRangeViewModel_t valueRange)
        {
            _numericTypeEditorViewModel = numericTypeEditorViewModel ?? throw new ArgumentNullException(nameof(numericTypeEditorViewModel));
            _originalValueRange = valueRange ?? throw new ArgumentNullException(nameof(valueRange));
            IsEditing = true;
            InitializeComponent();
            // From here on the page binds to and edits the object returned by Clone, not
            // valueRange itself; valueRange stays in _originalValueRange as the entry to replace.
            ViewModel = SolvoTra.IOLink.IODD.Helper.Utility.Clone(valueRange);
            DataContext = ViewModel;
            TextBoxName.InitializeDataContext(ViewModel.ValueRange.Name);
        }

        /// <summary>
        /// Compares the bounds as UInt64 for UInteger_t, as Int64 for Integer_t and as float for
        /// any other numeric type, so equal bounds pass and only a strictly greater lower bound is
        /// refused.
        /// </summary>
        private bool IsLowerAboveUpper(NumericType_t datatype, ValueRange_t range)
        {
            if (datatype is UInteger_t)
                return range.LowerValueToUInt64() > range.UpperValueToUInt64();
            if (datatype is Integer_t)
                return range.LowerValueToInt64() > range.UpperValueToInt64();
            return range.LowerValueToFloat() > range.UpperValueToFloat();
        }

        /// <summary>
        /// Two closed ranges overlap when each lower bound is at most the other's upper bound. For
        /// example, 1..5 and 5..9 overlap because 1 &lt;= 9 and 5 &lt;= 5, while 1..4 and 5..9 do
        /// not because 5 &lt;= 4 fails. The edited entry is skipped by reference so a range is not
        /// matched against itself.
        /// </summary>
        private bool OverlapsOtherRange(NumericType_t datatype, ValueRange_t range)
        {
            if (datatype is UInteger_t)
                return _numericTypeEditorViewModel.ValueRanges.ExistsEx(x => x != _originalValueRange && range.LowerValueToUInt64() <= x.ValueRange.UpperValueToUInt64() && x.ValueRange.LowerValueToUInt64() <= range.UpperValueToUInt64());
            if (datatype is Integer_t)
                return _numericTypeEditorViewModel.ValueRanges.ExistsEx(x => x != _originalValueRange && range.LowerValueToInt64() <= x.ValueRange.UpperValueToInt64() && x.ValueRange.LowerValueToInt64() <= range.UpperValueToInt64());
            return _numericTypeEditorViewModel.ValueRanges.ExistsEx(x => x != _originalValueRange && range.LowerValueToFloat() <= x.ValueRange.UpperValueToFloat() && x.ValueRange.LowerValueToFloat() <= range.UpperValueToFloat());
        }

        /// <summary>
        /// Goes back only when the page sits in a navigation host with a previous entry; otherwise
        /// the page stays shown.
        /// </summary>
        private void ClosePage()
        {
            if (NavigationService != null && NavigationService.CanGoBack)
                NavigationService.GoBack();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Invalid bindings or empty text stop here, before the numeric comparisons below read
            // the bounds.
            if (!Utility.IsBindingValid(TextBoxLowerValue) || !Utility.IsBindingValid(TextBoxUpperValue)
                || string.IsNullOrEmpty(TextBoxLowerValue.Text) || string.IsNullOrEmpty(TextBoxUpperValue.Text))
            {
                MessageBox.Show("The specified value is not valid.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            NumericType_t datatype = _numericTypeEditorViewModel.NumericType;
            if (IsLowerAboveUpper(datatype, ViewModel.ValueRange))
            {
                MessageBox.Show("The lower value must not be greater than the upper value.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // An overlap is only a warning: Yes goes on and stores the range, while any other
            // answer returns with the list unchanged and the page still open.
            if (OverlapsOtherRange(datatype, ViewModel.ValueRange)
                && MessageBox.Show("The value range overlaps another value range, do you want to add it anyway?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
            {
                return;
            }

            // The name is optional: an empty name box stores null rather than an empty text
            // reference.
            ViewModel.ValueRange.Name = TextBoxName.HasValue ? TextBoxName.TextRef : null;

            if (IsEditing)
            {
                // Editing puts the edited copy where the original entry was, instead of appending
                // it.
                Utility.ReplaceItem(_numericTypeEditorViewModel.ValueRanges, _originalValueRange, ViewModel);
            }
            else
            {
                _numericTypeEditorViewModel.ValueRanges.Add(ViewModel);
            }

            // DatatypeChanged is raised after going back, when the list already holds the new or
            // replaced entry.
            ClosePage();
            DatatypeChanged?.Invoke();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            ClosePage();
        }

        private void ButtonSelectName_Click(object sender, RoutedEventArgs e)
        {
            // The selector page receives TextBoxName, and the event is raised with a null sender.
            NavigateRequested?.Invoke(null, new TextRefSelectorPage(TextBoxName));
        }
    }
}
