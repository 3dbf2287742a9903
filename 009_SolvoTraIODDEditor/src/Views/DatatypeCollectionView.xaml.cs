/*
 * Shows the datatypes of a device description as view models in a data grid with a search filter,
 * and keeps a list of what refers to each one. SetDatatypeCollection loads the items and finds,
 * for each datatype id, the variables, process data and records or arrays that use it;
 * UpdateDatatypeReferences rebuilds those lists later. Toolbar handlers add, edit, clone, import,
 * remove and reorder entries. After such edits the control raises CollectionChanged, TypeChanged
 * and TextRefCollectionUpdateNeeded. Id renames, edited datatypes and deletions are reported
 * through their own events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;


namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for DatatypeCollectionView.xaml
    /// </summary>
    public partial class DatatypeCollectionView : UserControl, ICheckable, IEditor<Datatype_t>
    {
        /// <summary>
        /// Raised with a lazily evaluated projection of the current models, so a handler that
        /// enumerates it later sees the list as it is at that moment.
        /// </summary>
        public event EventHandler<IEnumerable<Datatype_t>> CollectionChanged;
        public event EventHandler<CheckerEventArgs> TypeChanged;
        public event EventHandler<EventArgs> TextRefCollectionUpdateNeeded;

        /// <summary>
        /// Carries the old id first and the new id second.
        /// </summary>
        public delegate void OnDatatypeIdChanged(string id, string newId);
        public event OnDatatypeIdChanged DatatypeIdChanged;

        /// <summary>
        /// Carries the model before the edit and the model the editor dialog returned.
        /// </summary>
        public delegate void OnReferencedDatatypeChanged(Datatype_t oldDatatype, Datatype_t newDatatype);
        public event OnReferencedDatatypeChanged ReferencedDatatypeChanged;

        /// <summary>
        /// Raised once for each removed datatype, with that datatype's id.
        /// </summary>
        public delegate void OnReferencedDatatypeDeleted(string deletedId);
        public event OnReferencedDatatypeDeleted ReferencedDatatypeDeleted;

        /// <summary>
        /// Built on every read by concatenating each model's text references in list order;
        /// duplicates between datatypes are kept.
        /// </summary>
        public List<TextRef_t> TextRefs
        {
            get
            {
                var textRefs = new List<TextRef_t>();
                foreach (var datatypeView in _datatypeCollection)
                {
                    var datatype = datatypeView.DatatypeModel;
                    textRefs.AddRange(datatype.GetTextRefs());
                }
                return textRefs;
            }
        }

        /// <summary>
        /// Backing list bound to the grid; its order is both the display order and the order of
        /// DatatypeCollection.Items.
        /// </summary>
        private ObservableCollection<DatatypeViewModel_t> _datatypeCollection = new ObservableCollection<DatatypeViewModel_t>();

        public IOLinkProcessDataCollection_t ProcessDataCollection { get; private set; }

        public VariableCollection_t VariableCollection { get; private set; }

        /// <summary>
        /// Creates a new container on every read, filled with the current models in list order, so
        /// repeated reads cost one pass over the list each.
        /// </summary>
        public DatatypeCollection_t DatatypeCollection
        {
            get
            {
                var datatypeCollection = new DatatypeCollection_t();
                foreach (DatatypeViewModel_t datatype in _datatypeCollection)
                {
                    datatypeCollection.Items.Add(datatype.DatatypeModel);
                }
                return datatypeCollection;
            }
        }

        /// <summary>
        /// Passes a text id rename to every datatype model so references to the old text id follow
        /// the new one.
        /// </summary>
        public void OnTextIdChanged(string textId, string newValue)
        {
            foreach (var datatype in _datatypeCollection)
            {
                datatype.DatatypeModel.ChangeTextId(textId, newValue);
            }
        }

        /// <summary>
        /// Passes a changed text value to every datatype model.
        /// </summary>
        public void OnTextChanged(string textId, string newValue)
        {
            foreach (var datatype in _datatypeCollection)
            {
                datatype.DatatypeModel.ChangeTextValue(textId, newValue);
            }
        }

        /// <summary>
        /// A null datatype is ignored and raises no events; otherwise it is wrapped in a view
        /// model, appended, and the three change events follow.
        /// </summary>
        public void InsertDatatype(Datatype_t datatype)
        {
            if (datatype == null) return;
            _datatypeCollection.Add(new DatatypeViewModel_t(datatype));
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _datatypeCollection.Select(o => o.DatatypeModel));
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.DatatypeCollectionChangedEventArgs);
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject,
                CheckerEventArgs.DatatypeCollectionChangedEventArgs);
        }

        /// <summary>
        /// Asks each view model to refresh itself from its model.
        /// </summary>
        public void UpdateBinding()
        {
            foreach (var datatypeViewModel in _datatypeCollection)
            {
                datatypeViewModel.Update();
            }
        }

        /// <summary>
        /// Empties the list and the search box but leaves VariableCollection and
        /// ProcessDataCollection as they were.
        /// </summary>
        public void Reset()
        {
            ClearItems();
            FilterListView.ClearSearch();
        }

        public void ClearItems()
        {
            _datatypeCollection.Clear();
        }

        /// <summary>
        /// Replaces the whole list. Variable and process data collections are stored first because
        /// the Find helpers read these properties. A null datatype collection leaves the list empty
        /// and skips rebinding. No change events are raised here.
        /// </summary>
        public void SetDatatypeCollection(DatatypeCollection_t datatypeCollection, VariableCollection_t variableCollection,
            IOLinkProcessDataCollection_t processDataCollection)
        {
            ClearItems();
            FilterListView.ClearSearch();
            VariableCollection = variableCollection;
            ProcessDataCollection = processDataCollection;
            if (datatypeCollection != null)
            {
                foreach (Datatype_t datatype in datatypeCollection.Items)
                {
                    // Each new view model gets its references in a fixed order: variables, then
                    // process data, then complex datatypes.
                    var datatypeViewModel = new DatatypeViewModel_t(datatype);
                    var referencedByVariables = FindVariablesReferencingDatatype(datatypeViewModel.Id);
                    var referencedByProcessDatas = FindProcessDatasReferencingDatatype(datatypeViewModel.Id);
                    var referencedByDatatypes = FindComplexDatatypesReferencingDatatype(datatypeViewModel.Id);
                    foreach (var variable in referencedByVariables)
                    {
                        datatypeViewModel.References.Add(new DatatypeVariableReference_t(variable));
                    }

                    foreach (var processData in referencedByProcessDatas)
                    {
                        datatypeViewModel.References.Add(new DatatypeProcessDataReference_t(processData));
                    }

                    foreach (var referencedDatatype in referencedByDatatypes)
                    {
                        datatypeViewModel.References.Add(new DatatypeReference_t(referencedDatatype));
                    }
                    _datatypeCollection.Add(datatypeViewModel);
                }

                // Bind Itemssource after item collection has been create ... much faster :-)
                ListViewDatatypes.ItemsSource = _datatypeCollection;
                // The filter is re-attached to the grid and reset to matching on Id.
                FilterListView.SetDataGrid(ListViewDatatypes);
                SetDefaultFilter();
            }
        }

        public void SetDatatypeCollection(DatatypeCollection_t datatypeCollection, VariableCollection_t variableCollection,
            ProcessDataCollection_t processDataCollection)
        {
            // Wraps the plain process data collection and delegates to the overload above.
            SetDatatypeCollection(datatypeCollection, variableCollection, new IOLinkProcessDataCollection_t(processDataCollection));
        }

        /// <summary>
        /// Recomputes every datatype's reference list against new variable and process data
        /// collections without touching the datatypes themselves.
        /// </summary>
        public void UpdateDatatypeReferences(VariableCollection_t variableCollection,
            IOLinkProcessDataCollection_t processDataCollection)
        {
            VariableCollection = variableCollection;
            ProcessDataCollection = processDataCollection;
            foreach (var datatypeViewModel in _datatypeCollection)
            {
                // All lookups run before References is cleared.
                var referencedByVariables = FindVariablesReferencingDatatype(datatypeViewModel.Id);
                var referencedByProcessDatas = FindProcessDatasReferencingDatatype(datatypeViewModel.Id);
                var referencedByDatatypes = FindComplexDatatypesReferencingDatatype(datatypeViewModel.Id);
                datatypeViewModel.References.Clear();
                foreach (var variable in referencedByVariables)
                {
                    datatypeViewModel.References.Add(new DatatypeVariableReference_t(variable));
                }

                foreach (var processData in referencedByProcessDatas)
                {
                    datatypeViewModel.References.Add(new DatatypeProcessDataReference_t(processData));
                }

                foreach (var referencedDatatype in referencedByDatatypes)
                {
                    datatypeViewModel.References.Add(new DatatypeReference_t(referencedDatatype));
                }
            }

        }

        /// <summary>
        /// Appends view models as given, with no id uniqueness check and no events;
        /// ImportButton_Click raises the events afterwards.
        /// </summary>
        public void ImportDatatypes(List<DatatypeViewModel_t> datatypesToImport)
        {
            foreach (DatatypeViewModel_t datatype in datatypesToImport)
            {
                _datatypeCollection.Add(datatype);
            }
        }

        #region private methods 
        /// <summary>
        /// Returns records that have a record item whose DatatypeRef id equals datatypeId, and
        /// arrays whose element DatatypeRef id equals it. Other datatype kinds are never returned,
        /// and the comparison is case sensitive.
        /// </summary>
        private List<Datatype_t> FindComplexDatatypesReferencingDatatype(string datatypeId)
        {
            var referencingDatatypes = new List<Datatype_t>();
            foreach (var datatype in DatatypeCollection.Items)
            {
                if (datatype is Record_t record)
                {
                    if (record.RecordItems.FindItem(x => x.DatatypeRef != null && x.DatatypeRef.DatatypeId!=null && x.DatatypeRef.DatatypeId.Equals(datatypeId), out var found))
                    {
                        referencingDatatypes.Add(datatype);
                    }
                }
                else if(datatype is Array_t array)
                {
                    if(array.DatatypeRef!=null && array.DatatypeRef.DatatypeId!=null && array.DatatypeRef.DatatypeId.Equals(datatypeId))
                    {
                        referencingDatatypes.Add(datatype);
                    }
                }
            }
            return referencingDatatypes;
        }

        /// <summary>
        /// A variable matches when its own DatatypeRef points at the id. Otherwise it matches when
        /// its inline record or array refers to the id the same way. The else branch keeps each
        /// variable in the result at most once.
        /// </summary>
        private List<Variable_t> FindVariablesReferencingDatatype(string datatypeId)
        {
            var referencingVariables = new List<Variable_t>();
            foreach (var variable in VariableCollection.Variables)
            {
                if (variable.DatatypeRef != null && variable.DatatypeRef.DatatypeId != null && variable.DatatypeRef.DatatypeId.Equals(datatypeId))
                    referencingVariables.Add(variable);
                else
                {
                    if (variable.Datatype is Record_t record)
                    {
                        if (record.RecordItems.FindItem(x => x.DatatypeRef!=null && x.DatatypeRef.DatatypeId!=null && x.DatatypeRef.DatatypeId.Equals(datatypeId), out var found))
                        {
                            referencingVariables.Add(variable);
                        }
                    }
                    else if(variable.Datatype is Array_t array)
                    {
                        if(array.DatatypeRef!=null && array.DatatypeRef.DatatypeId!=null && array.DatatypeRef.DatatypeId.Equals(datatypeId))
                        {
                            referencingVariables.Add(variable);
                        }
                    }
                }
            }
            return referencingVariables;
        }

        /// <summary>
        /// A null ProcessDataCollection gives an empty list. The input and output halves of each
        /// entry are checked independently, and the matching half is added rather than the
        /// container. One entry can therefore contribute up to two results.
        /// </summary>
        private List<ProcessDataInOut_t> FindProcessDatasReferencingDatatype(string datatypeId)
        {
            var referencingProcessDatas = new List<ProcessDataInOut_t>();
            if (ProcessDataCollection != null)
            {
                foreach (var processData in ProcessDataCollection.Items)
                {
                    if (processData.ProcessDataIn != null)
                    {
                        if (processData.ProcessDataIn.DatatypeRef != null && processData.ProcessDataIn.DatatypeRef.DatatypeId != null && processData.ProcessDataIn.DatatypeRef.DatatypeId.Equals(datatypeId))
                            referencingProcessDatas.Add(processData.ProcessDataIn);
                        else
                        {
                            if (processData.ProcessDataIn.Datatype is Record_t record)
                            {
                                if (record.RecordItems.FindItem(x => x.DatatypeRef != null && x.DatatypeRef.DatatypeId != null && x.DatatypeRef.DatatypeId.Equals(datatypeId), out var found))
                                {
                                    referencingProcessDatas.Add(processData.ProcessDataIn);
                                }
                            }
                            else if(processData.ProcessDataIn.Datatype is Array_t array)
                            {
                                if(array.DatatypeRef!= null && array.DatatypeRef.DatatypeId!=null && array.DatatypeRef.DatatypeId.Equals(datatypeId))
                                {
                                    referencingProcessDatas.Add(processData.ProcessDataIn);
                                }
                            }
                        }
                    }

                    if (processData.ProcessDataOut != null)
                    {
                        if (processData.ProcessDataOut.DatatypeRef != null && processData.ProcessDataOut.DatatypeRef.DatatypeId != null && processData.ProcessDataOut.DatatypeRef.DatatypeId.Equals(datatypeId))
                            referencingProcessDatas.Add(processData.ProcessDataOut);
                        else
                        {
                            if (processData.ProcessDataOut.Datatype is Record_t record)
                            {
                                if (record.RecordItems.FindItem(x => x.DatatypeRef != null && x.DatatypeRef.DatatypeId != null && x.DatatypeRef.DatatypeId.Equals(datatypeId), out var found))
                                {
                                    referencingProcessDatas.Add(processData.ProcessDataOut);
                                }
                            }
                            else if(processData.ProcessDataOut.Datatype is Array_t array)
                            {
                                if(array.DatatypeRef!=null && array.DatatypeRef.DatatypeId!=null && array.DatatypeRef.DatatypeId.Equals(datatypeId))
                                {
                                    referencingProcessDatas.Add(processData.ProcessDataOut);
                                }
                            }
                        }
                    }
                }
            }
            return referencingProcessDatas;
        }


        #endregion

        
        /// <summary>
        /// Binds the empty collection at once so the grid, the filter and the buttons work before
        /// any data is loaded.
        /// </summary>
        public DatatypeCollectionView()
        {
            InitializeComponent();
            ListViewDatatypes.ItemsSource = _datatypeCollection;
            FilterListView.SetDataGrid(ListViewDatatypes);
            SetDefaultFilter();
        }

        private void ButtonRemoveDatatype_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied to a list first, because removing items from the bound
            // collection changes SelectedItems while the loop runs.
            var selection = ListViewDatatypes.SelectedItems.Cast<DatatypeViewModel_t>().ToList();
            string deletedId = "";
            if (selection.Count > 0)
            {
                foreach (var item in selection)
                {
                    deletedId = item.Id;
            
                    _datatypeCollection.Remove(item);
                    ReferencedDatatypeDeleted?.Invoke(deletedId);
                }
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _datatypeCollection.Select(o => o.DatatypeModel));
                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.DatatypeCollectionChangedEventArgs);
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject,
                    CheckerEventArgs.DatatypeCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// The dialog receives the live collection and this method adds nothing itself; on OK it
        /// only announces the change.
        /// </summary>
        private void ButtonNewDatatype_Click(object sender, RoutedEventArgs e)
        {
            // New Button
            var window = new DatatypeEditorDialog(EditorType.Datatype, _datatypeCollection);
            var result = window.ShowDialog();
            if (result != null && result.Value)
            {
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _datatypeCollection.Select(o => o.DatatypeModel));
                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.DatatypeCollectionChangedEventArgs);
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject,
                    CheckerEventArgs.DatatypeCollectionChangedEventArgs);

            }
        }

        /// <summary>
        /// Only the single SelectedItem is edited, even when several rows are selected.
        /// </summary>
        private void ButtonEditDatatype_Click(object sender, RoutedEventArgs e)
        {

            var selected_dt = ListViewDatatypes.SelectedItem as DatatypeViewModel_t;
            if (selected_dt != null)
            {
                var window = new DatatypeEditorDialog(EditorType.Datatype, _datatypeCollection, selected_dt);
                var result = window.ShowDialog();
                if (result != null && result.Value)
                {
                    // The rename is broadcast only when the dialog reports an id change and the
                    // user setting ReplaceDatatypeId is on.
                    if (window.IsIdChanged && ApplicationSettings_t.GetInstance().UserSettings.ReplaceDatatypeId)
                    {
                        DatatypeIdChanged?.Invoke(selected_dt.Id, window.DatatypeModel.Id);
                    }
                    // Raised on every accepted edit, whether or not the id changed.
                    ReferencedDatatypeChanged?.Invoke(selected_dt.DatatypeModel, window.DatatypeModel);
                    CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _datatypeCollection.Select(o => o.DatatypeModel));
                    TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.DatatypeCollectionChangedEventArgs);

                    TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject,
                        CheckerEventArgs.DatatypeCollectionChangedEventArgs);
                }
            }
        }

        /// <summary>
        /// Deep-copies the selected model and gives the copy an id not used by any other entry, so
        /// the list never gets a duplicate from cloning.
        /// </summary>
        private void ButtonCloneDatatype_Click(object sender, RoutedEventArgs e)
        {
            var selected_dt = ListViewDatatypes.SelectedItem as DatatypeViewModel_t;
            if (selected_dt != null)
            {
                var copiedDatatype = SolvoTra.IOLink.IODD.Helper.Utility.Clone(selected_dt.DatatypeModel);
                copiedDatatype.Id = SolvoTra.IODD_Editor.Classes.Utility.CreateUniqueName(copiedDatatype.Id, _datatypeCollection.Select(x => x.Id)); ;
                var copiedViewModel = new DatatypeViewModel_t(copiedDatatype);
                _datatypeCollection.Add(copiedViewModel);
                // The copy is appended, so its index is Count - 1; with three entries the clone
                // lands at index 3 and becomes the selected row.
                ListViewDatatypes.SelectedIndex = _datatypeCollection.Count - 1;
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _datatypeCollection.Select(o => o.DatatypeModel));
                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.DatatypeCollectionChangedEventArgs);

                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject,
                    CheckerEventArgs.DatatypeCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Handles committed edits of the Id column only. Listeners are told of the rename while
        /// the view model still holds the old id. The binding is then pushed to the source
        /// explicitly.
        /// </summary>
        private void ListViewDatatypes_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var changed = false;
            int index;
            BindingExpression bindingExpression = null;
            if (e.EditAction == DataGridEditAction.Commit)
            {
                var textBoxColumn = e.Column as DataGridBoundColumn;
                if (textBoxColumn != null)
                {
                    // The binding path serves as the column key; columns with other paths fall
                    // through with nothing changed.
                    string header = ((Binding)textBoxColumn.Binding).Path.Path;
                    index = e.Row.GetIndex();

                    // The row index is looked up in the grid's Items, which follow the filtered
                    // view, so it names the row actually edited.
                    var datatypeViewModel = ListViewDatatypes.Items[index] as DatatypeViewModel_t;
                    if (header == "Id")
                    {
                        var textBox = ((TextBox)e.EditingElement);
                        bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                        // The comparison is case sensitive, so renaming "Temp" to "temp" counts as
                        // a change.
                        changed = !datatypeViewModel.Id.Equals(textBox.Text);
                        if (changed && ApplicationSettings_t.GetInstance().UserSettings.ReplaceDatatypeId)
                        {
                            DatatypeIdChanged?.Invoke(datatypeViewModel.Id, textBox.Text);
                        }
                    }
                }
               
            }
            // Only an Id edit sets bindingExpression, so other columns are not pushed here.
            if(bindingExpression != null)
            {
                bindingExpression.UpdateSource();
            }
            // TypeChanged fires only for an Id change, and CollectionChanged is not raised for
            // inline edits.
            if (changed) TypeChanged?.Invoke(new object(), CheckerEventArgs.DatatypeCollectionChangedEventArgs);

        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            // Import happens only when the window reports IsSaving after it closes; cancelling
            // leaves the list unchanged.
            var importWindow = new ImportWindow("Datatypes");
            importWindow.ShowDialog();
            if (importWindow.IsSaving)
            {
                ImportDatatypes(importWindow.DatatypesToImport);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _datatypeCollection.Select(o => o.DatatypeModel));
                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.DatatypeCollectionChangedEventArgs);

                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject,
                    CheckerEventArgs.DatatypeCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// The neighbour is taken from the grid's view, but both positions are looked up in the
        /// backing collection because the filter can hide items. Example: with B hidden in A, B, C,
        /// selecting C gives view index 1, target A, and moves C from index 2 to 0.
        /// </summary>
        private void ButtonMoveUpDatatype_Click(object sender, RoutedEventArgs e)
        {
            var target = ListViewDatatypes.Items[ListViewDatatypes.SelectedIndex - 1] as DatatypeViewModel_t;
            _datatypeCollection.Move(_datatypeCollection.IndexOf(ListViewDatatypes.SelectedItem as DatatypeViewModel_t), _datatypeCollection.IndexOf(target));
            // The move does not change the selection, so the button state is refreshed by calling
            // the handler directly; it ignores its arguments.
            ListViewDatatypes_SelectionChanged(null, null);
        }

        private void ButtonMoveDownDatatype_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the move up, taking the next visible row as the target.
            var target = ListViewDatatypes.Items[ListViewDatatypes.SelectedIndex + 1] as DatatypeViewModel_t;
            _datatypeCollection.Move(_datatypeCollection.IndexOf(ListViewDatatypes.SelectedItem as DatatypeViewModel_t), _datatypeCollection.IndexOf(target));
            ListViewDatatypes_SelectionChanged(null, null);
        }

        private void ListViewDatatypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Up is disabled on the first visible row and Down on the last visible row, so the
            // move handlers get a valid neighbour index.
            ButtonMoveUpDatatype.IsEnabled = ListViewDatatypes.SelectedItem != null && ListViewDatatypes.SelectedIndex != 0;
            ButtonMoveDownDatatype.IsEnabled = ListViewDatatypes.SelectedItem != null && ListViewDatatypes.SelectedIndex != ListViewDatatypes.Items.Count - 1;
        }

        private void SetDefaultFilter()
        {
            // Keeps a row when the search text occurs anywhere in its Id, ignoring case; "temp"
            // matches "MaxTemperature". An empty search string matches every row because IndexOf
            // returns 0 for it.
            FilterListView.ModelFilter = (object x, string s) =>
            {
                var datatypeModel = x as DatatypeViewModel_t;
                return (datatypeModel.Id.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0);
            };
        }

    }
}
