/*
 * Provides a WPF editor for error types that keeps two lists, each shown in its own DataGrid. One
 * list holds the standard errors from StandardDefinitionsParser_t, which the user only switches in
 * or out through their IsIncluded flag. The other holds custom errors, which the user can create,
 * edit, clone, import and remove. Reset or SetErrorCollection rebuilds both lists.
 * ErrorTypeCollection merges the included standard errors with the custom ones for output. Edits
 * to the custom list raise TypeChanged, CollectionChanged and TextRefCollectionUpdateNeeded, while
 * OnTextIdChanged and OnTextChanged push text changes from outside back into the custom errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using Utility = SolvoTra.IODD_Editor.Classes.Utility;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for ErrorsView.xaml
    /// </summary>
    public partial class ErrorsView : UserControl, ICheckable, IEditor<ErrorType_t>
    {
        #region Events
        /// <summary>
        /// Event is fired every time an error value is modified(e.g. Name, Description, AddedCode)
        /// </summary>
        public event EventHandler<CheckerEventArgs> TypeChanged;

        /// <summary>
        /// Event is fired when a new custom error is added or an existing one is removed
        /// </summary>
        public event EventHandler<IEnumerable<ErrorType_t>> CollectionChanged;

        /// <summary>
        /// Event is fired when a textId or a text value is modified
        /// </summary>
        public event EventHandler<EventArgs> TextRefCollectionUpdateNeeded;
        #endregion

        #region properties
        /// <summary>
        /// Guards the three collection-reading properties and Reset, SetErrorCollection,
        /// ImportErrors and AddProfileSupport; the button handlers and cell-edit handler change the
        /// collections without taking it.
        /// </summary>
        readonly object _lockObject = new object();
        /// <summary>
        /// Custom errors; this same instance is the ItemsSource of ListViewSupportedErrors and is
        /// handed to ErrorDialog, so it is cleared in place rather than replaced.
        /// </summary>
        private ObservableCollection<ErrorViewModel_t> _errorTypeCollection = new ObservableCollection<ErrorViewModel_t>();
        /// <summary>
        /// One view model per standard definition, rebuilt by InitializeStandardErrors; membership
        /// never changes through the UI, only each item's IsIncluded flag does.
        /// </summary>
        private readonly ObservableCollection<ErrorViewModel_t> _standardErrorTypeCollection = new ObservableCollection<ErrorViewModel_t>();

        /// <summary>
        /// This property provide list of TextRef
        /// </summary>
        public List<TextRef_t> TextRefs
        {
            get
            {
                lock (_lockObject)
                {
                    // Only custom errors contribute text references; standard errors are not
                    // scanned here.
                    List<TextRef_t> list = new List<TextRef_t>();                    
                    foreach(var error in _errorTypeCollection)
                    {
                        // Name and Description may each be null, and only the non-null ones are
                        // cloned into the result, so one error adds zero, one or two entries.
                        if (error.ErrorType.Name != null)
                            list.Add(error.ErrorType.Name.Clone());
                        if (error.ErrorType.Description != null)
                            list.Add(error.ErrorType.Description.Clone());
                    }                    
                    return list;
                }
            }
        }
        
        /// <summary>
        /// Get the collection of the custom ErrorType_t objects
        /// </summary>
        public IEnumerable<ErrorType_t> Errors
        {
            get
            {
                lock (_lockObject)
                {
                    // A new list is built on every read, so callers may enumerate it while the
                    // ObservableCollection changes later.
                    var list = new List<ErrorType_t>();                    
                    foreach (var errorViewModel in _errorTypeCollection)
                    {
                        list.Add(errorViewModel.ErrorType);
                    }
                    return list;
                }
            }
        }

        /// <summary>
        /// This property provide ErrorCollection_t object 
        /// </summary>
        public ErrorCollection_t ErrorTypeCollection
        {
            get
            {
                lock (_lockObject)
                {
                    // Included standard errors come first and custom errors after, each group in
                    // its collection's current order, independent of any grid sorting.
                    var errorCollection = new ErrorCollection_t();
                    foreach (ErrorViewModel_t standardErrorViewModel in _standardErrorTypeCollection)
                    {
                        // A standard error is written out only while its IsIncluded flag is set;
                        // the include, exclude and select-all handlers toggle just this flag.
                        if (standardErrorViewModel.IsIncluded)
                            errorCollection.ErrorTypes.Add(standardErrorViewModel.ErrorType);
                    }
                    foreach (var errorViewModel in _errorTypeCollection)
                    {
                        errorCollection.ErrorTypes.Add(errorViewModel.ErrorType);
                    }
                    return errorCollection;
                }
            }          
        }
        #endregion  

        #region Contructor
        /// <summary>
        /// Default constructor InitializeComponent and set default filters
        /// </summary>
        public ErrorsView()
        {
            InitializeComponent();

            // Both grids bind directly to the observable collections, so adding or removing items
            // updates the rows without reassigning ItemsSource.
            ListViewSupportedErrors.ItemsSource = _errorTypeCollection;
            ListViewStandardErrors.ItemsSource = _standardErrorTypeCollection;
            // Each search box is attached to its grid before SetDefaultFilters assigns the filter
            // predicates it applies.
            SearchTextBoxErrors.SetDataGrid(ListViewSupportedErrors);
            SearchTextBoxStandardErrors.SetDataGrid(ListViewStandardErrors);

            SetDefaultFilters();
        }
        #endregion
        #region Events 
        /// <summary>
        /// Implementation of the sorter based on the DataGrid columns
        /// </summary>
        /// <param name="e"></param>
        private void DataGridSorter(DataGridSortingEventArgs e)
        {
            // Only the four code columns get a custom sort; for any other column e.Handled stays
            // false and the DataGrid sorts in its default way.
            var column = e.Column;
            if (column == DataGridColumnStdEventCode || column == DataGridColumnEventCode || column == DataGridColumnStdEventAdditionalCode || column == DataGridColumnEventAdditionalCode)
            {
                // Marking the event handled stops the built-in sort, which would otherwise replace
                // the CustomSort set below.
                e.Handled = true;

                
                IComparer sorter;                
                // Toggles the direction: a column that is unsorted or descending becomes
                // ascending, and an ascending one becomes descending, so the first click sorts
                // ascending.
                ListSortDirection direction = (column.SortDirection != ListSortDirection.Ascending) ? ListSortDirection.Ascending : ListSortDirection.Descending;
                // The comparers order the numeric Code or AdditionalCode values, so 0x02 sorts
                // before 0x10 whatever text form the grid shows.
                if (column == DataGridColumnStdEventCode || column == DataGridColumnEventCode)                
                    sorter = new CustomGridColumnSorter<ErrorViewModel_t>(direction, (a, b) => a.ErrorType.Code.CompareTo(b.ErrorType.Code));                
                else                
                    sorter = new CustomGridColumnSorter<ErrorViewModel_t>(direction, (a, b) => a.ErrorType.AdditionalCode.CompareTo(b.ErrorType.AdditionalCode));                
                // Storing the direction on the column shows the sort arrow and gives the next
                // click the state it needs to toggle.
                column.SortDirection = direction;

                ListCollectionView lcv;
                // Standard-list columns sort the standard grid's view, and all others sort the
                // custom grid's view; the cast assumes that default view is a ListCollectionView.
                if (column == DataGridColumnStdEventCode || column == DataGridColumnStdEventAdditionalCode)                
                    lcv = (ListCollectionView)CollectionViewSource.GetDefaultView(ListViewStandardErrors.ItemsSource);                
                else                
                    lcv = (ListCollectionView)CollectionViewSource.GetDefaultView(ListViewSupportedErrors.ItemsSource);                
                lcv.CustomSort = sorter;
            }
        }

        /// <summary>
        /// Method contain the default filters called just after the initialization 
        /// </summary>
        private void SetDefaultFilters()
        {
            //Error events search filter addition code, name and description
            SearchTextBoxErrors.ModelFilter = (x, s) =>
            {
                // Any row object that is not an ErrorViewModel_t is filtered out.
                if (!(x is ErrorViewModel_t e))
                    return false;

                // Case-insensitive substring match on additional code text, name or description; a
                // row is kept if any one of the three contains the search text.
                return e.ErrorAdditionalCode.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 || e.Name.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 || e.Description.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0;
            };

            //StandardError events search filter addition code, name and description
            SearchTextBoxStandardErrors.ModelFilter = (x, s) =>
            {
                if (!(x is ErrorViewModel_t e))
                    return false;

                return e.ErrorAdditionalCode.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 || e.Name.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 || e.Description.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0;
            };
        }

        /// <summary>
        /// This methods initialised the standard error list
        /// </summary>
        private void InitializeStandardErrors()
        {
            // Clearing first means each call replaces every standard view model with a new one,
            // dropping all earlier IsIncluded state.
            _standardErrorTypeCollection.Clear();
            // Standard errors appear in the order StandardDefinitionsParser_t.StandardErrors
            // supplies them.
            foreach (var standardError in StandardDefinitionsParser_t.StandardErrors)
            {
                _standardErrorTypeCollection.Add(new ErrorViewModel_t(standardError));
            }
        }

        /// <summary>
        /// Method that deselected all the standard errors
        /// </summary>
        private void DeselectAllError()
        {
            // Changes only the flags; the collection's items stay the same.
            foreach (var e in _standardErrorTypeCollection)
            {
                e.IsIncluded = false;
            }
        }

        /// <summary>
        /// Method that marked all the standard errors as selected
        /// </summary>
        private void SelectAllError()
        {
            foreach (var e in _standardErrorTypeCollection)
            {
                e.IsIncluded = true;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Method to run on the textid of the errortype
        /// </summary>
        /// <param name="textId"></param>
        /// <param name="newValue"></param>
        public void OnTextIdChanged(string textId, string newValue)
        {
            // Rewrites the TextId of every Name and Description that uses the old id, so several
            // errors sharing one id are all renamed together.
            var hasChanged = false;
            foreach (var error in _errorTypeCollection)
            {
                if (error.ErrorType.Name != null)
                {
                    // Equals is called on the stored TextId, so the comparison is exact and
                    // case-sensitive.
                    if (error.ErrorType.Name.TextId.Equals(textId))
                    {
                        error.ErrorType.Name.TextId = newValue;
                    }
                }
                if (error.ErrorType.Description != null)
                {
                    if (error.ErrorType.Description.TextId.Equals(textId))
                    {
                        error.ErrorType.Description.TextId = newValue;
                    }
                }
            }
            // The renamed ids live in the underlying ErrorType objects, and any grid refresh
            // depends on this flag.
            if (hasChanged)
                UpdateBinding();
        }
        /// <summary>
        /// Method to run on the textid text value
        /// </summary>
        /// <param name="textId"></param>
        /// <param name="newValue"></param>
        public void OnTextChanged(string textId, string newValue)
        {
            // Sets the shown text of every Name or Description that references textId, so errors
            // sharing one id all get the new text.
            var hasChanged = false;
            foreach (var error in _errorTypeCollection)
            {
                if (error.ErrorType.Name != null)
                {
                    if (error.ErrorType.Name.TextId.Equals(textId))
                    {
                        error.ErrorType.Name.Value = newValue;
                        // The flag records that at least one text matched, so UpdateBinding runs
                        // at most once per call.
                        hasChanged = true;
                    }
                }
                if (error.ErrorType.Description != null)
                {
                    if (error.ErrorType.Description.TextId.Equals(textId))
                    {
                        error.ErrorType.Description.Value = newValue;
                        hasChanged = true;
                    }
                }
            }

            if (hasChanged)
            {
                // Rebuilding the grids makes the rows read the new text from the ErrorType
                // objects.
                UpdateBinding();
            }
        }

        /// <summary>
        /// Method forcing the refresh the error datagrid
        /// </summary>
        public void UpdateBinding()
        {
            // Search texts are cleared before the grids are rebound.
            SearchTextBoxErrors.ClearSearch();
            SearchTextBoxStandardErrors.ClearSearch();
            // Setting ItemsSource to null and back to the same collection forces each DataGrid to
            // regenerate its rows, which re-reads values that changed outside property
            // notification.
            ListViewSupportedErrors.ItemsSource = null;
            ListViewStandardErrors.ItemsSource = null;
            ListViewSupportedErrors.ItemsSource = _errorTypeCollection;
            ListViewStandardErrors.ItemsSource = _standardErrorTypeCollection;
        }
        ///<summary>
        /// Method to initilize the standard error list and clear the view model
        /// </summary>
        public void Reset()
        {
            // Reset runs the same clearing sequence as the start of SetErrorCollection but loads
            // no errors.
            lock (_lockObject)
            {
                // Rebuilding the standard list first means no view model from an earlier document
                // survives.
                InitializeStandardErrors();
                _errorTypeCollection.Clear();
                // Deselecting after the rebuild ensures every standard error starts excluded,
                // whatever flag a new view model starts with.
                DeselectAllError();
                SearchTextBoxErrors.ClearSearch();
                SearchTextBoxStandardErrors.ClearSearch();
            }
        }
        /// <summary>
        /// Method that take the error collection as parameter and display it correctly in the UI
        /// </summary>
        /// <param name="errorCollection"></param>
        public void SetErrorCollection(ErrorCollection_t errorCollection)
        {
            // Loading is a full replace: both lists are reset before the incoming errors are
            // sorted into them.
            lock (_lockObject)
            {
                InitializeStandardErrors();
                _errorTypeCollection.Clear();
                DeselectAllError();
                SearchTextBoxErrors.ClearSearch();
                SearchTextBoxStandardErrors.ClearSearch();
                // Each incoming error goes to exactly one place: it either marks a matching
                // standard entry included or becomes a custom entry.
                foreach (var errorT in errorCollection.ErrorTypes)
                {
                    // A match needs code 0x80 and an equal additional code in the standard list;
                    // for example, code 0x80 with an additional code that no standard entry has
                    // falls to the custom branch.
                    if (errorT.Code == 0x80 && Utility.FindItem(_standardErrorTypeCollection, x => x.Code == 0x80 && x.AdditionalCode == errorT.AdditionalCode, out var standardError)) //if it is a standard error type 0x8000 => 0x80: Device Application Error
                    {
                        standardError.IsIncluded = true; //we only need to invert the IsIncluded variable of the viewmodel
                    }
                    else
                    {
                        // Custom errors are wrapped in new view models in input order, and two
                        // identical inputs give two rows.
                        _errorTypeCollection.Add(new ErrorViewModel_t(errorT));
                    }
                }
                // Reassigns the same collection instance that is already bound.
                ListViewSupportedErrors.ItemsSource = _errorTypeCollection;
            }
        }

        /// <summary>
        /// Method that imports the given list of errors to the error list
        /// </summary>
        /// <param name="errorsToImport"></param>
        public void ImportErrors(List<ErrorViewModel_t> errorsToImport)
        {
            // Unlike SetErrorCollection, importing adds to the current state and clears nothing.
            lock (_lockObject)
            {   
                    foreach (var error in errorsToImport)
                    {
                        // Here a standard match needs both Code and AdditionalCode to be equal,
                        // not just code 0x80 as when loading.
                        if (Utility.FindItem(_standardErrorTypeCollection, e => e.Code == error.Code && e.AdditionalCode == error.AdditionalCode, out var errorV))
                        {
                            // An already included standard error is left unchanged, so importing
                            // it again has no effect.
                            if (!errorV.IsIncluded)
                                errorV.IsIncluded = true;
                        }
                        else
                        {
                            // The imported view model instance itself is added, and the custom
                            // list is not searched, so importing an error already present adds a
                            // second row.
                            _errorTypeCollection.Add(error);
                        }

                    }
           
            }
        }

        /// <summary>
        /// Method that include all the errors associated to the given profile
        /// </summary>
        /// <param name="profile"></param>
        public void AddProfileSupport(Profile profile)
        {
            // Only Profile.CommonProfileDevice has an effect; any other profile leaves both lists
            // unchanged.
            lock (_lockObject)
            {
                // This turns on the standard errors whose additional code is in
                // _commonProfileStandardErrors and never turns any off.
                if (profile == Profile.CommonProfileDevice)
                {
                    foreach (var errorAdditionalCode in _commonProfileStandardErrors)
                    {
                        // The lookup compares AdditionalCode only, so the first standard entry
                        // with that additional code is taken whatever its Code; codes with no
                        // standard entry are skipped.
                        if (Utility.FindItem(_standardErrorTypeCollection, e => e.AdditionalCode == errorAdditionalCode, out var error) && !error.IsIncluded)
                        {
                            error.IsIncluded = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method that the list of the common profile standard error additional code
        /// </summary>
        private readonly List<byte> _commonProfileStandardErrors = new List<byte>()
        {
            0x11,
            0x12,
            0x20,
            0x21,
            0x22,
            0x23,
            0x30,
            0x31,
            0x32,
            0x33,
            0x34,
            0x35,
            0x36,
            0x40,
            0x41,
            0x82
        };
        #endregion

        #region EventHandler
        /// <summary>
        /// Check or uncheck all the standard error
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Handler for the select-all checkbox being checked; it includes every standard error.
            SelectAllError();
        }

        /// <summary>
        /// Check or uncheck all the standard error
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxUnselectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // Handler for the checkbox being unchecked; it excludes every standard error,
            // including ones included one by one before.
            DeselectAllError();
        }        

        /// <summary>
        /// Remove the selected error from the list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonRemoveError_Click(object sender, RoutedEventArgs e)
        {
            // Works on the grid's current selection, so several rows can be removed at once.
            var selectedItems = Utility.GetSelectedItems<ErrorViewModel_t>(ListViewSupportedErrors);
            // With nothing selected the method returns without raising any event.
            if (selectedItems.Any())
            {
                foreach (var selectedItem in selectedItems)
                {
                    // Removing from the bound collection removes the rows from the grid.
                    _errorTypeCollection.RemoveEx(selectedItem);                 
                }
                // Refreshing the default view reapplies the current filter and custom sort after
                // the removals.
                CollectionViewSource.GetDefaultView(_errorTypeCollection).Refresh();
                // All three events are raised in the same order as in the other handlers that
                // change the custom list: type change first, then the new collection, then the
                // text-reference update.
                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ErrorsChangedEventArgs);
                // The collection argument is a lazy projection of the live collection, so a
                // listener that enumerates it later sees the state at that time.
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _errorTypeCollection.Select(o => o.ErrorType));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ErrorsChangedEventArgs);
            }
           
        }

        /// <summary>
        /// Create a new error
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonNewError_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives the live custom collection; this view adds nothing itself, so
            // any new row comes from the dialog.
            var errorDialog = new ErrorDialog(_errorTypeCollection);

            // ShowDialog returns a nullable bool, and only an explicit true counts as confirmed;
            // cancel or close raises no events.
            if (errorDialog.ShowDialog() == true)
            {
                if (errorDialog.ErrorModel != null)
                {
                    // Selecting the model the dialog returns highlights the new error in the grid.
                    ListViewSupportedErrors.SelectedItem = errorDialog.ErrorModel;
                }

                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ErrorsChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _errorTypeCollection.Select(o => o.ErrorType));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ErrorsChangedEventArgs);
            }
        }

        /// <summary>
        /// Edit a selected error
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEditError_Click(object sender, RoutedEventArgs e)
        {            
            // Works only when the selected item is an ErrorViewModel_t; with no selection the
            // button does nothing.
            if (ListViewSupportedErrors.SelectedItem is ErrorViewModel_t error)
            {
                // The dialog gets the collection plus the selected view model to edit.
                var errorDialog = new ErrorDialog(_errorTypeCollection, error);

                if (errorDialog.ShowDialog() == true)
                {
                    if (errorDialog.ErrorModel != null)
                    {
                        ListViewSupportedErrors.SelectedItem = errorDialog.ErrorModel;
                    }

                    TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ErrorsChangedEventArgs);
                    CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _errorTypeCollection.Select(o => o.ErrorType));
                    TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ErrorsChangedEventArgs);
                }

            }
        }

        /// <summary>
        /// Add a standard error to the error list and then to the device configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonIncludeError_Click(object sender, RoutedEventArgs e)
        {
            // ToList copies the selection first, so changing flags cannot disturb the enumeration
            // of SelectedItems.
            foreach (var standardErrorViewModel in ListViewStandardErrors.SelectedItems.Cast<ErrorViewModel_t>().ToList())
            {
                // Only flags change, and ErrorTypeCollection shows them the next time it is read.
                standardErrorViewModel.IsIncluded = true;
            }
        }

        /// <summary>
        /// Remove a standard error from the error list and then from the device configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonExcludeError_Click(object sender, RoutedEventArgs e)
        {            
            // Same snapshot as the include handler; excluded errors stay in the standard grid.
            foreach (var standardErrorViewModel in ListViewStandardErrors.SelectedItems.Cast<ErrorViewModel_t>().ToList())
            {                               
                standardErrorViewModel.IsIncluded = false;                
            }
        }                

        /// <summary>
        /// Clone a error item in the error list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCloneError_Click(object sender, RoutedEventArgs e)
        {
            // Only the single SelectedItem is cloned, even when several rows are selected.
            var item = ListViewSupportedErrors.SelectedItem;
            if (item != null)
            {
                if (item is ErrorViewModel_t error)
                {
                    // The ErrorType is cloned before wrapping, so editing the copy does not change
                    // the source error.
                    var cloneError = new ErrorViewModel_t(error.ErrorType.Clone());
                    // The clone is appended at the end and then selected.
                    _errorTypeCollection.Add(cloneError);
                    ListViewSupportedErrors.SelectedItem = cloneError;
                    TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ErrorsChangedEventArgs);
                    CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _errorTypeCollection.Select(o => o.ErrorType));
                    TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ErrorsChangedEventArgs);
                }
            }
        }

        /// <summary>
        /// Edit an existing error from the error list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewSupportedErrors_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var hasChanged = false;
            var hasNameDescriptionChanged = false;
            BindingExpression be = null;

            // Cancelled edits skip all checks, but the events below still depend on the flags,
            // which stay false.
            if (e.EditAction == DataGridEditAction.Commit)
            {
                if (e.Column is DataGridBoundColumn column)
                {
                    // The edited field is identified by the binding path of the column.
                    var bindingPath = ((Binding)column.Binding).Path.Path;
                    // The row index counts in Items, which follows the grid's current sort and
                    // filter, so it finds the edited view model even when the order differs from
                    // the collection.
                    var rowIndex = e.Row.GetIndex();
                    var editedItem = this.ListViewSupportedErrors.Items[rowIndex] as ErrorViewModel_t;

                    if (bindingPath == "ErrorAdditionalCodeDataGrid")
                    {
                        var textBox = e.EditingElement as TextBox;
                        be = textBox.GetBindingExpression(TextBox.TextProperty);
                        // Decimal is tried first, then hex with "0x" removed: "17" gives 17,
                        // "0x11" gives 17, "1F" gives 31, and "11" gives 11, not 17. "300" fails
                        // both because 0x300 exceeds a byte.
                        if (byte.TryParse(textBox.Text, out var value) || byte.TryParse(textBox.Text.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                            hasChanged = !(value == editedItem.AdditionalCode);
                    }
                    else if (bindingPath == "Name")
                    {
                        var textBox = e.EditingElement as TextBox;
                        be = textBox.GetBindingExpression(TextBox.TextProperty);
                        hasChanged = !textBox.Text.Equals(editedItem.Name);
                        if (hasChanged)
                        {
                            // When the text id is shared elsewhere, the error gets a new unique
                            // "T_" id before the binding writes the text, so the other references
                            // keep their text; clearing the text keeps the shared id.
                            if (!string.IsNullOrEmpty(textBox.Text) && editedItem.ErrorType.Name != null && TextRefCounter.HasMultiReference(editedItem.ErrorType.Name.TextId))
                                editedItem.ErrorType.Name.TextId = IOLink.IODD.Helper.Utility.CreateUniqueId("T_");

                            // Name and description edits also ask for the text references to be
                            // rebuilt, since they affect TextRefs.
                            hasNameDescriptionChanged = true;
                        }
                    }
                    else if (bindingPath == "Description")
                    {
                        var textBox = e.EditingElement as TextBox;
                        be = textBox.GetBindingExpression(TextBox.TextProperty);
                        hasChanged = !textBox.Text.Equals(editedItem.Description);
                        if (hasChanged)
                        {
                            // Same id split as for Name, applied to the description text
                            // reference.
                            if (!string.IsNullOrEmpty(textBox.Text) && editedItem.ErrorType.Description != null && TextRefCounter.HasMultiReference(editedItem.ErrorType.Description.TextId))
                                editedItem.ErrorType.Description.TextId = IOLink.IODD.Helper.Utility.CreateUniqueId("T_");

                            hasNameDescriptionChanged = true;
                        }
                    }

                }
            }

            // The binding source is updated here for any of the three handled columns, after the
            // id split, whether or not the value changed; other columns leave be null.
            if (be != null)
                be.UpdateSource();

            // Raised only when the committed value differs from the previous one, so confirming an
            // unchanged cell raises nothing.
            if (hasChanged)
                TypeChanged?.Invoke(new object(), CheckerEventArgs.ErrorsChangedEventArgs);

            if (hasNameDescriptionChanged)
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
        }
        /// <summary>
        /// Button open an importing window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            // The import window is modal; its IsSaving flag, read after it closes, tells whether
            // the user confirmed.
            var importWindow = new ImportWindow("Errors");
            importWindow.ShowDialog();
            if (importWindow.IsSaving)
            {
                // ImportErrors may add custom rows or include standard ones; the three events are
                // raised in either case.
                ImportErrors(importWindow.ErrorsToImport);
                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ErrorsChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _errorTypeCollection.Select(o => o.ErrorType));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ErrorsChangedEventArgs);
            }
        }
        /// <summary>
        /// Set the value of the data grid sorter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Called for both grids; DataGridSorter chooses the view and comparer from the column
            // that raised the event.
            DataGridSorter(e);
        }
        #endregion
    }
}
