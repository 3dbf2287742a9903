/*
 * Lets the user edit a device's process data entries in a WPF control. Each entry is wrapped in a
 * view model held in an observable collection, which is bound to a data grid with a text filter.
 * SetProcessDataCollection fills the collection after clearing it, and import, clone,
 * wireless-bridge setup and the editor dialog add to it. The getters turn the collection back into
 * a model collection and gather the text references it uses. Other editors pass renames in through
 * VariableIdChanged, DatatypeIdChanged, OnTextIdChanged and OnTextChanged, which rewrite matching
 * ids in place. After an add, edit, remove, clone or import, the handlers raise CollectionChanged,
 * TypeChanged and TextRefCollectionUpdateNeeded in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using Utility = SolvoTra.IODD_Editor.Classes.Utility;

namespace SolvoTra.IODD_Editor.Views
{
    public partial class ProcessDataCollectionView : UserControl, IEditor<ProcessDataModel_t>, ICheckable
    {
        /// <summary>
        /// Holds the collection of process data view models.
        /// </summary>
        private readonly ObservableCollection<ProcessDataViewModel_t> _processDataCollection = new ObservableCollection<ProcessDataViewModel_t>();
        /// <summary>
        /// Holds the variable collection of the device.
        /// </summary>
        private VariableCollection_t _variableCollection = null;
        /// <summary>
        /// Lock object for thread safety.
        /// </summary>
        private readonly object _lockObject = new object();
        /// <summary>
        /// Handles updates to process data IDs.
        /// </summary>
        public delegate void OnProcessDataIdChanged(string id, string newId);

        /// <summary>
        /// Event handler for process data IDs changes.
        /// </summary>
        public event OnProcessDataIdChanged ProcessDataIdChanged;

        /// <summary>
        /// Gets the process data collection as a model.
        /// </summary>
        public IOLinkProcessDataCollection_t ProcessDataCollection
        {
            // Builds a new collection on every read by adding each view model's ProcessDataModel
            // in collection order. The lock keeps the walk from interleaving with
            // SetProcessDataCollection, which clears and refills under the same lock. An empty
            // view yields an empty collection, not null.
            get
            {
                lock (_lockObject)
                {
                    IOLinkProcessDataCollection_t collection = new IOLinkProcessDataCollection_t();
                    foreach (var processData in _processDataCollection)
                    {
                        collection.Items.Add(processData.ProcessDataModel);
                    }
                    return collection;
                }
            }
        }

        /// <summary>
        /// Gets the list of text references.
        /// </summary>
        public List<TextRef_t> TextRefs
        {
            // Gathers, for each entry and each direction that is set, the Name text reference and
            // the text references of the datatype. Datatypes given by reference add nothing here.
            // For example, an entry whose input has a name and an inline record, and whose output
            // has a name and a DatatypeRef, yields the input name, the record's refs and the
            // output name. Duplicates are not removed.
            get
            {
                lock (_lockObject)
                {
                    List<TextRef_t> resultTextRefs = new List<TextRef_t>();

                    foreach (var processDataModel in _processDataCollection)
                    {
                        if (processDataModel.ProcessDataIn is not null)
                        {
                            if (processDataModel.ProcessDataIn.Name is not null)
                                resultTextRefs.Add(processDataModel.ProcessDataIn.Name);

                            // The datatype's own refs are taken only when DatatypeRef is null, so
                            // only an inline Datatype contributes.
                            if (processDataModel.ProcessDataIn.DatatypeRef is null && processDataModel.ProcessDataIn.Datatype is not null)
                                resultTextRefs.AddRange(processDataModel.ProcessDataIn.Datatype.GetTextRefs());
                        }

                        if (processDataModel.ProcessDataOut is not null)
                        {
                            if (processDataModel.ProcessDataOut.Name is not null)
                                resultTextRefs.Add(processDataModel.ProcessDataOut.Name);

                            if (processDataModel.ProcessDataOut.DatatypeRef is null && processDataModel.ProcessDataOut.Datatype is not null)
                                resultTextRefs.AddRange(processDataModel.ProcessDataOut.Datatype.GetTextRefs());
                        }
                    }

                    return resultTextRefs;
                }
            }
        }

        /// <summary>
        /// Gets or sets the collection of data types.
        /// </summary>
        public List<Datatype_t> DatatypeCollection { get; set; }

        /// <summary>
        /// Gets or sets the operate mode type.
        /// </summary>
        public OperateModeType OperateModeType { get; set; }

        /// <summary>
        /// Event triggered when the collection is changed.
        /// </summary>
        public event EventHandler<IEnumerable<ProcessDataModel_t>> CollectionChanged;

        /// <summary>
        /// Event triggered when a text reference collection update is needed.
        /// </summary>
        public event EventHandler<EventArgs> TextRefCollectionUpdateNeeded;

        /// <summary>
        /// Event triggered when the type of checker changes.
        /// </summary>
        public event EventHandler<CheckerEventArgs> TypeChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessDataCollectionView"/> class.
        /// </summary>
        public ProcessDataCollectionView()
        {
            // Must run first, because it creates ListViewProcessDataCollection and FilterListView,
            // which the next lines use.
            InitializeComponent();

            // Binding the observable collection directly lets later Add and Remove calls show up
            // in the grid without a manual refresh.
            ListViewProcessDataCollection.ItemsSource = _processDataCollection;

            // The filter is attached to the grid before its predicate is set in SetDefaultFilter.
            this.FilterListView.SetDataGrid(this.ListViewProcessDataCollection);
            SetDefaultFilter();
        }

        /// <summary>
        /// Sets the default filter for the list view.
        /// </summary>
        private void SetDefaultFilter()
        {
            // Row predicate for the search box: it is a case-insensitive substring match against
            // Id, ProcessDataInId and ProcessDataOutId. For example, the search "temp" keeps a row
            // whose input id is "PD_Temperature".
            FilterListView.ModelFilter = (x, s) =>
            {
                if (x is ProcessDataViewModel_t processData)
                {
                    return processData.Id.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0
                       || processData.ProcessDataInId.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0
                       || processData.ProcessDataOutId.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0;
                }
                // Any item that is not a ProcessDataViewModel_t is always hidden by the filter.
                return false;
            };
        }

        /// <summary>
        /// Changes the variable ID in the process data.
        /// </summary>
        /// <param name="oldId">The old variable ID.</param>
        /// <param name="newId">The new variable ID.</param>
        public void VariableIdChanged(string oldId, string newId)
        {
            // Only entries with a condition are checked. Each one whose Condition.VariableId
            // exactly equals oldId (string Equals is ordinal and case-sensitive) is switched to
            // newId, and one notification is logged for each replacement. This method does not
            // take the lock and raises no change events.
            foreach (var processData in _processDataCollection)
            {
                if (processData.IsConditioned)
                {
                    if (processData.ProcessDataModel.Condition.VariableId.Equals(oldId))
                    {
                        processData.ProcessDataModel.Condition.VariableId = newId;
                        Notification_t notification = new Notification_t
                        {
                            Title = Utility.Combine("Process Data", processData.Id),
                            Description = "The variable id: '" + oldId + "' used for condition was replaced to: '" + newId + "'."
                        };
                        // Writes to the main window's message logger, so the user can see which
                        // entry's condition was rewritten.
                        global::IODD_Editor.MainWindow.MessageLogger.AddNotification(notification);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the datatype ID in the process data.
        /// </summary>
        /// <param name="id">The datatype ID to be replaced.</param>
        /// <param name="newId">The new datatype ID.</param>
        public void DatatypeIdChanged(string id, string newId)
        {
            // For each direction, the checks run in this order: a matching direct DatatypeRef,
            // then the item refs of an inline Record_t, then the element ref of an inline Array_t.
            // Because they are chained with else-if, once the direct reference matches, the inline
            // datatype is not examined. Only one level is searched, so refs inside nested records
            // are not reached from here.
            foreach (var processData in _processDataCollection)
            {
                var model = processData.ProcessDataModel;

                if (model.ProcessDataIn is not null)
                {
                    // DatatypeRef.DatatypeId is compared with exact ordinal Equals. A non-null
                    // DatatypeRef that does not match falls through to the inline checks below.
                    if (model.ProcessDataIn.DatatypeRef is not null && model.ProcessDataIn.DatatypeRef.DatatypeId.Equals(id))
                    {
                        model.ProcessDataIn.DatatypeRef.DatatypeId = newId;
                        Notification_t notification = new Notification_t
                        {
                            Title = Utility.Combine("Process Data", model.Id),
                            Description = "The data type id: '" + id + "' referenced by the process data input was replaced to: '" + newId + "'."
                        };
                        global::IODD_Editor.MainWindow.MessageLogger.AddNotification(notification);
                    }
                    else if (model.ProcessDataIn.Datatype is Record_t record)
                    {
                        // Every matching record item is rewritten and logged separately. A record
                        // with two items that reference id therefore produces two notifications.
                        foreach (var recordItem in record.RecordItems)
                        {
                            if (recordItem.DatatypeRef is not null)
                            {
                                if (recordItem.DatatypeRef.DatatypeId.Equals(id))
                                {
                                    recordItem.DatatypeRef.DatatypeId = newId;
                                    Notification_t notification = new Notification_t
                                    {
                                        Title = Utility.Combine("Process Data", model.Id),
                                        Description = "The data type id: '" + id + "' referenced by the process data input was replaced to: '" + newId + "'."
                                    };
                                    global::IODD_Editor.MainWindow.MessageLogger.AddNotification(notification);
                                }
                            }
                        }
                    }
                    else if (model.ProcessDataIn.Datatype is Array_t array)
                    {
                        // Only the array's element reference is checked, not any datatype defined
                        // inline for the array.
                        if(array.DatatypeRef is not null)
                        {
                            if (array.DatatypeRef.DatatypeId.Equals(id))
                            {
                                array.DatatypeRef.DatatypeId = newId;
                                Notification_t notification = new Notification_t
                                {
                                    Title = Utility.Combine("Process Data", model.Id),
                                    Description = "The data type id: '" + id + "' referenced by the process data input was replaced to: '" + newId + "'."
                                };
                                global::IODD_Editor.MainWindow.MessageLogger.AddNotification(notification);
                            }
                        }
                    }
                }
                // Mirrors the input branch for the output direction, with "output" in the
                // notification text.
                if (model.ProcessDataOut is not null)
                {
                    if (model.ProcessDataOut.DatatypeRef is not null && model.ProcessDataOut.DatatypeRef.DatatypeId.Equals(id))
                    {
                        model.ProcessDataOut.DatatypeRef.DatatypeId = newId;
                        Notification_t notification = new Notification_t
                        {
                            Title = Utility.Combine("Process Data", model.Id),
                            Description = "The data type id: '" + id + "' referenced by the process data output was replaced to: '" + newId + "'."
                        };
                        global::IODD_Editor.MainWindow.MessageLogger.AddNotification(notification);
                    }
                    else if (model.ProcessDataOut.Datatype is Record_t record)
                    {
                        foreach (var recordItem in record.RecordItems)
                        {
                            if (recordItem.DatatypeRef is not null)
                            {
                                if (recordItem.DatatypeRef.DatatypeId.Equals(id))
                                {
                                    recordItem.DatatypeRef.DatatypeId = newId;
                                    Notification_t notification = new Notification_t
                                    {
                                        Title = Utility.Combine("Process Data", model.Id),
                                        Description = "The data type id: '" + id + "' referenced by the process data output was replaced to: '" + newId + "'."
                                    };
                                    global::IODD_Editor.MainWindow.MessageLogger.AddNotification(notification);
                                }
                            }
                        }
                    }
                    else if (model.ProcessDataOut.Datatype is Array_t array)
                    {
                        if (array.DatatypeRef is not null)
                        {
                            if (array.DatatypeRef.DatatypeId.Equals(id))
                            {
                                array.DatatypeRef.DatatypeId = newId;
                                Notification_t notification = new Notification_t
                                {
                                    Title = Utility.Combine("Process Data", model.Id),
                                    Description = "The data type id: '" + id + "' referenced by the process data output was replaced to: '" + newId + "'."
                                };
                                global::IODD_Editor.MainWindow.MessageLogger.AddNotification(notification);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles changes to text IDs in the process data.
        /// </summary>
        /// <param name="textId">The text ID to handle.</param>
        /// <param name="newValue">The new value of the text.</param>
        public void OnTextIdChanged(string textId, string newValue)
        {
            // Renames textId to newValue on the Name of both directions, and asks each non-null
            // Datatype to do the same through ChangeTextId. Here the Datatype is checked whether
            // or not a DatatypeRef is set.
            bool change = false;

            foreach (var processDataVM in _processDataCollection)
            {
                if (processDataVM.ProcessDataIn is not null)
                {
                    if (processDataVM.ProcessDataIn.Name is not null)
                    {
                        if (processDataVM.ProcessDataIn.Name.TextId.Equals(textId))
                        {
                            // Renaming a Name alone does not set change, so only a rename reported
                            // by a datatype leads to UpdateBinding.
                            processDataVM.ProcessDataIn.Name.TextId = newValue;
                        }
                    }
                    if (processDataVM.ProcessDataIn.Datatype is not null)
                    {
                        // ChangeTextId returns whether anything in the datatype was renamed, and
                        // that result drives the UpdateBinding call at the end.
                        if (processDataVM.ProcessDataIn.Datatype.ChangeTextId(textId, newValue))
                            change = true;
                    }
                }
                if (processDataVM.ProcessDataOut is not null)
                {
                    if (processDataVM.ProcessDataOut.Name is not null)
                    {
                        if (processDataVM.ProcessDataOut.Name.TextId.Equals(textId))
                        {
                            processDataVM.ProcessDataOut.Name.TextId = newValue;
                        }
                    }
                    if (processDataVM.ProcessDataOut.Datatype is not null)
                    {
                        if (processDataVM.ProcessDataOut.Datatype.ChangeTextId(textId, newValue))
                            change = true;
                    }
                }
            }

            if(change)
            {
                this.UpdateBinding();
            }
        }

        /// <summary>
        /// Handles changes to text values in the process data.
        /// </summary>
        /// <param name="textId">The text ID to handle.</param>
        /// <param name="newValue">The new value of the text.</param>
        public void OnTextChanged(string textId, string newValue)
        {
            // Walks the entries the same way as OnTextIdChanged, but finds Names by TextId and
            // replaces their displayed Value. Datatype texts are updated through ChangeTextValue.
            bool change = false;
            foreach (var processDataVM in _processDataCollection)
            {
                if (processDataVM.ProcessDataIn is not null)
                {
                    if (processDataVM.ProcessDataIn.Name is not null)
                    {
                        if (processDataVM.ProcessDataIn.Name.TextId.Equals(textId))
                        {
                            processDataVM.ProcessDataIn.Name.Value = newValue;
                        }
                    }
                    if (processDataVM.ProcessDataIn.Datatype is not null)
                    {
                        if (processDataVM.ProcessDataIn.Datatype.ChangeTextValue(textId, newValue))
                            change = true;
                    }
                }
                if (processDataVM.ProcessDataOut is not null)
                {
                    if (processDataVM.ProcessDataOut.Name is not null)
                    {
                        if (processDataVM.ProcessDataOut.Name.TextId.Equals(textId))
                        {
                            processDataVM.ProcessDataOut.Name.Value = newValue;
                        }
                    }
                    if (processDataVM.ProcessDataOut.Datatype is not null)
                    {
                        // As in OnTextIdChanged, only a datatype reporting a change sets the flag
                        // for UpdateBinding.
                        if (processDataVM.ProcessDataOut.Datatype.ChangeTextValue(textId, newValue))
                            change = true;
                    }
                }
            }

            if (change)
            {
                this.UpdateBinding();
            }
        }

        /// <summary>
        /// Resets the collection.
        /// </summary>
        public void Reset()
        {
            // Clears only the entries and the search text. The variable and datatype collections
            // stay as they were until the next SetProcessDataCollection call.
            _processDataCollection.Clear();
            FilterListView.ClearSearch();
        }

        /// <summary>
        /// Updates the bindings to the UserControl
        /// </summary>
        public void UpdateBinding()
        {
        }

        /// <summary>
        /// Sets the process data collection from a given collection.
        /// </summary>
        /// <param name="processDataCollection">The process data collection to use.</param>
        /// <param name="variableCollection">Device's variable collection</param>
        /// <param name="datatypeCollection">Device's datatype collection</param>
        public void SetProcessDataCollection(ProcessDataCollection_t processDataCollection, VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection)
        {
            // Stores the device's variable and datatype collections for later editor dialogs
            // before reloading. The entries are then replaced under the lock, and no change event
            // is raised, so loading a device does not look like a user edit.
            _variableCollection = variableCollection;
            DatatypeCollection = datatypeCollection.Items;
            lock (_lockObject)
            {
                // Clearing first makes the load a replacement: calling this twice leaves only the
                // second set of entries.
                Reset();
                foreach (var processData in processDataCollection.Items)
                {
                    _processDataCollection.Add(new ProcessDataViewModel_t(processData));
                }
            }
        }

        /// <summary>
        /// Sets the process data collection from a given collection.
        /// </summary>
        /// <param name="processDataCollection">The process data collection to use.</param>
        /// <param name="variableCollection">Device's variable collection</param>
        /// <param name="datatypeCollection">Device's datatype collection</param>
        public void SetProcessDataCollection(IOLinkProcessDataCollection_t processDataCollection, VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection)
        {
            // Same steps as the other overload, for an IOLinkProcessDataCollection_t source, whose
            // items are wrapped by the matching view model constructor.
            _variableCollection = variableCollection;
            DatatypeCollection = datatypeCollection.Items;
            lock (_lockObject)
            {
                Reset();
                foreach (var processData in processDataCollection.Items)
                {
                    _processDataCollection.Add(new ProcessDataViewModel_t(processData));
                }
            }
        }

        /// <summary>
        /// Imports process data collection
        /// </summary>
        /// <param name="processDatasToImport"></param>
        public void ImportProcessDatas(List<ProcessDataViewModel_t> processDatasToImport)
        {
            // Appends the given view models as they are, with no duplicate-id check and no events.
            // ImportButton_Click raises the events after calling this.
            foreach (var v in processDatasToImport)
            {
                _processDataCollection.Add(v);
            }
        }

        /// <summary>
        /// Sets up the wireless bridge configuration.
        /// </summary>
        public void SetupWirelessBridge()
        {
            // Adds a single entry with only Id "ProcessData" set. No input or output is filled in
            // and no event is raised here.
            _processDataCollection.Add(new ProcessDataViewModel_t(new ProcessData_t() { Id = "ProcessData" }));
        }

        /// <summary>
        /// Handles the OnClick event of the ButtonRemoveProcessData control.
        /// Removes the selected process data from the list.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void ButtonRemoveProcessData_OnClick(object sender, RoutedEventArgs e)
        {
            // The selection is copied into a list first, because removing items from the
            // collection also changes SelectedItems while it would be enumerated.
            List<ProcessDataViewModel_t> selected = ListViewProcessDataCollection.SelectedItems.Cast<ProcessDataViewModel_t>().ToList();

            // With nothing selected, nothing is removed and no event is raised.
            if (selected.Count > 0)
            {
                foreach (var v in selected)
                {
                    _processDataCollection.Remove(v);
                }

                // Listeners get the models of all remaining entries. TypeChanged and
                // TextRefCollectionUpdateNeeded follow with the process data collection arguments.
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _processDataCollection.Select(o => o.ProcessDataModel));
                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ProcessDataCollectionChangedEventArgs);
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ProcessDataCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Handles the OnClick event of the ButtonNewProcessData control.
        /// Opens the window for the creation of new process datas.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void ButtonNewProcessData_OnClick(object sender, RoutedEventArgs e)
        {
            // The dialog gets the live collection together with the datatype and variable lists,
            // and this handler adds nothing itself. The three events are raised only when
            // ShowDialog returns true; a cancel or close returns false or null.
            ProcessDataEditorWindow editor = new ProcessDataEditorWindow(_processDataCollection, DatatypeCollection, _variableCollection);

            if (editor.ShowDialog() == true)
            {
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _processDataCollection.Select(o => o.ProcessDataModel));
                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ProcessDataCollectionChangedEventArgs);
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ProcessDataCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Handles the OnClick event of the ButtonEditProcessData control.
        /// Opens the window for the editing of the selected process data.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void ButtonEditProcessdata_OnClick(object sender, RoutedEventArgs e)
        {
            // Runs only when a single entry is selected as SelectedItem. Otherwise the click does
            // nothing.
            if (ListViewProcessDataCollection.SelectedItem is not ProcessDataViewModel_t processDataVM)
                return;

            ProcessDataEditorWindow editor = new ProcessDataEditorWindow(_processDataCollection, processDataVM, DatatypeCollection, _variableCollection);

            if (editor.ShowDialog() == true)
            {
                // Process input id changed
                if ((editor.ProcessDataInIdChanged || editor.ProcessDataOutIdChanged) && ApplicationSettings_t.GetInstance().UserSettings.ReplaceProcessDataId)
                {
                    // Each rename event pairs the id read from the selected entry with the id from
                    // the editor's view model. The events are sent only if the
                    // ReplaceProcessDataId user setting is on.
                    if (editor.ProcessDataInIdChanged)
                    {
                        ProcessDataIdChanged?.Invoke(processDataVM.ProcessDataInId, editor.ProcessDataViewModel.ProcessDataInId);
                    }
                    if (editor.ProcessDataOutIdChanged)
                    {
                        ProcessDataIdChanged?.Invoke(processDataVM.ProcessDataOutId, editor.ProcessDataViewModel.ProcessDataOutId);
                    }
                }

                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _processDataCollection.Select(o => o.ProcessDataModel));
                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ProcessDataCollectionChangedEventArgs);
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ProcessDataCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Handles the CellEditEnding event of the ListViewProcessDataCollection control.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void ListViewProcessDataCollection_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {

            bool change = false;
            // Only committed edits are handled. A cancelled edit leaves change false, so no event
            // is raised.
            if (e.EditAction == DataGridEditAction.Commit)
            {
                // https://stackoverflow.com/questions/33912843/what-happens-when-updatesourcetrigger-property-is-onexplicitupdatecheckboxexpres

                BindingExpression? bindingExpression = null;
                // Only bound columns whose binding path is Id, ProcessDataInId or ProcessDataOutId
                // are handled. For any other column, bindingExpression stays null and nothing is
                // pushed.
                if (e.Column is DataGridBoundColumn bc)
                {
                    string? bindingPath = (bc.Binding as Binding)?.Path.Path;
                    // The row index is looked up in the grid's Items, which is the filtered view,
                    // so it points to the row actually being edited even while a search hides
                    // other rows.
                    int rowIndex = e.Row.GetIndex();

                    var processDataViewModel = this.ListViewProcessDataCollection.Items[rowIndex] as ProcessDataViewModel_t;

                    if (bindingPath == "Id")
                    {
                        var textBox = e.EditingElement as TextBox;
                        bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                        // The comparison runs before UpdateSource, while the view model still
                        // holds the old value. For example, an old value of "PD1" and typed text
                        // "PD2" gives change true.
                        change = !textBox.Text.Equals(processDataViewModel.Id);
                    }
                    else if (bindingPath == "ProcessDataInId")
                    {
                        var textBox = e.EditingElement as TextBox;
                        bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                        change = !textBox.Text.Equals(processDataViewModel.ProcessDataInId);

                        // With the setting on, listeners get the old and the new id, for example
                        // ("PDIn1", "PDIn2"), before the new text is written into the view model.
                        if(change && ApplicationSettings_t.GetInstance().UserSettings.ReplaceProcessDataId)
                        {
                            ProcessDataIdChanged?.Invoke(processDataViewModel.ProcessDataInId, textBox.Text);
                        }
                    }
                    else if (bindingPath == "ProcessDataOutId")
                    {
                        var textBox = e.EditingElement as TextBox;
                        bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                        change = !textBox.Text.Equals(processDataViewModel.ProcessDataOutId);

                        if (change && ApplicationSettings_t.GetInstance().UserSettings.ReplaceProcessDataId)
                        {
                            ProcessDataIdChanged?.Invoke(processDataViewModel.ProcessDataOutId, textBox.Text);
                        }
                    }
                }

                // The edited text is written into the view model here, after the comparison and
                // any rename event.
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }
            }

            if (change)
            {
                // A cell edit raises only TypeChanged, with EventsChangedEventArgs and a fresh
                // sender object. CollectionChanged and the text reference event are not raised.
                TypeChanged?.Invoke(new object(), CheckerEventArgs.EventsChangedEventArgs);
            }
        }

        /// <summary>
        /// Handles the OnClick event of the ButtonCloneProcessdata control.
        /// Clones an existing process data.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void ButtonCloneProcessdata_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing unless a single entry is selected.
            if (ListViewProcessDataCollection.SelectedItem is not ProcessDataViewModel_t processDataVM)
                return;

            // Wraps the result of Utility.Clone over the selected model in a new view model. No id
            // is changed here, so the clone's ids are whatever Clone returns.
            ProcessDataViewModel_t cloned = new ProcessDataViewModel_t(SolvoTra.IOLink.IODD.Helper.Utility.Clone<ProcessDataModel_t>(processDataVM.ProcessDataModel));
            _processDataCollection.Add(cloned);
            // Selects the new entry, which was appended as the last item.
            ListViewProcessDataCollection.SelectedIndex = _processDataCollection.Count - 1;
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _processDataCollection.Select(o => o.ProcessDataModel));
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ProcessDataCollectionChangedEventArgs);
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ProcessDataCollectionChangedEventArgs);
        }

        /// <summary>
        /// Handles the OnClick event of the ImportButton control.
        /// Opens the window to select the process data to import.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            // The "ProcessDatas" argument is what the import window is given. Whether to import is
            // decided by IsSaving after the dialog closes, not by the ShowDialog result.
            ImportWindow importWindow = new ImportWindow("ProcessDatas");
            importWindow.ShowDialog();

            // Entries are added and the three events raised only when the import window reports
            // IsSaving.
            if (importWindow.IsSaving)
            {
                ImportProcessDatas(importWindow.ProcessDatasToImport);

                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _processDataCollection.Select(o => o.ProcessDataModel));
                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ProcessDataCollectionChangedEventArgs);
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.ProcessDataCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Handles the OnClick event of the ButtonGenerateDescriptors control.
        /// Shows a window with the option to generate generic datatype descriptors.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void ButtonGenerateDescriptors_Click(object sender, RoutedEventArgs e)
        {
            // The generator view model gets the live entry collection and the datatype list, and
            // the window opens with the view model's OutputData as its text.
            ViewModels.GenerateDescriptorWindowViewModel genWindowVM = new ViewModels.GenerateDescriptorWindowViewModel(_processDataCollection, DatatypeCollection);
            Views.GenerateDescriptorWindow descriptorWindow = new Views.GenerateDescriptorWindow(genWindowVM.OutputData);
            descriptorWindow.DataContext = genWindowVM;

            // The callback is assigned after the window exists, so the view model can push its
            // current OutputData into the window's text editor when it calls UpdateTextEditor.
            genWindowVM.UpdateTextEditor = () => { descriptorWindow.TextEditor.Text = genWindowVM.OutputData; };

            // This handler raises no change events after the dialog closes.
            descriptorWindow.ShowDialog();
        }
    }
}
