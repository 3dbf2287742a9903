/*
 * A WPF page for creating or editing a single process-data entry before it goes into a collection
 * owned by the caller. The first constructor starts a new view model whose id is seeded from the
 * user settings, and the second works on the Utility.Clone result of an existing one while keeping
 * the passed instance for replacement on save. The variable-id, record-subindex and single-value
 * combo boxes are filled in a cascade from the variable collection and the datatype list, with
 * datatype references resolved by id. Save checks the inputs in a fixed order, then adds to or
 * replaces in the collection and raises OnClose with true. Datatype editing goes to a
 * DatatypeEditorUserControl that the host shows through NavigateRequested and removes through
 * NavigateBack.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Classes;
using System.Collections.ObjectModel;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IOLink.IODD.Datatypes;
using static System.Windows.Controls.CheckBox;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.User_Controls;
using System.Windows.Controls.Primitives;
using System.Security.AccessControl;
using SolvoTra.IODD_Editor.User_Controls.DataypeEditors;
using System.Windows.Media.Animation;


namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaction logic for ProcessDataEditorPage.xaml
    /// </summary>
    public partial class ProcessDataEditorPage : Page, INavigablePage
    {
        #region Events
        public event EventHandler<bool?> OnClose;
        public event EventHandler<Page> NavigateRequested;
        public event EventHandler NavigateBack;
        #endregion

        #region Fields
        /// <summary>
        /// Owned by the caller. Save either appends to it (create mode) or swaps the original entry
        /// for the edited one (edit mode).
        /// </summary>
        private readonly ObservableCollection<ProcessDataViewModel_t> _processDataCollection;
        /// <summary>
        /// Lookup table for resolving a variable's DatatypeRef.DatatypeId and for building the
        /// datatype editor's collection.
        /// </summary>
        private readonly List<Datatype_t> _datatypeCollection;
        private readonly VariableCollection_t _variableCollection;
        private readonly ProcessDataViewModel_t _processDataViewModel;
        /// <summary>
        /// Null in create mode. In edit mode this is the entry that Save replaces and whose Id
        /// decides whether the duplicate check runs.
        /// </summary>
        private readonly ProcessDataViewModel_t _originalViewModel;
        private readonly bool _isEditing;
        /// <summary>
        /// Set by VariableIdSelected. It is null when the variable-id text is empty or matches no
        /// variable, and ComboBoxRecordItems_LostFocus reads it.
        /// </summary>
        private Variable_t _selectedVariable;
        /// <summary>
        /// A new editor is created on every datatype button click, so this always refers to the
        /// most recent one.
        /// </summary>
        private DatatypeEditorUserControl _datatypeEditorUserControl;
        private OperateModeType? _mSeqType;
        #endregion

        #region Properties
        public ProcessDataViewModel_t ProcessDataViewModel
        {
            get { return _processDataViewModel; }
        }
        public ProcessDataViewModel_t OriginalProcessDataViewModel
        {
            get { return _originalViewModel; }
        }
        public bool IsEditing
        {
            get { return _isEditing; }
        }
        /// <summary>
        /// Bound by the constraint text blocks, whose DataContext is set to the page in the
        /// create-mode constructor.
        /// </summary>
        public string PdOutLengthConstraints { get; private set; }
        public string PdInLengthConstraints { get; private set; }
        #endregion

        /// <summary>
        /// Create mode: no original is kept and _isEditing is false, so Save appends instead of
        /// replacing.
        /// </summary>
        public ProcessDataEditorPage(ObservableCollection<ProcessDataViewModel_t> processDataCollection, List<Datatype_t> datatypeCollection, VariableCollection_t variableCollection, OperateModeType? mSeqType = null)
        {
            InitializeComponent();
            _processDataCollection = processDataCollection;
            _datatypeCollection = datatypeCollection;
            _variableCollection = variableCollection;
            _processDataViewModel = new ProcessDataViewModel_t(new Classes.ProcessDataModel_t());
            _processDataViewModel.Id = ApplicationSettings_t.GetInstance().UserSettings.ProcessDataPrefix;
            _originalViewModel = null;
            _isEditing = false;
            // The name text boxes get their data context only for directions already defined on
            // the new model.
            if (_processDataViewModel.ProcessDataInDefined)
            {
                TextBoxProcessDataInName.InitializeDataContext(_processDataViewModel.ProcessDataModel.ProcessDataIn.Name);
            }
            if (_processDataViewModel.ProcessDataOutDefined)
            {
                TextBoxProcessDataOutName.InitializeDataContext(_processDataViewModel.ProcessDataModel.ProcessDataOut.Name);
            }
            // Only variables whose inline Datatype is a record or numeric type are offered (see
            // SetVariables).
            SetVariables(_variableCollection);
            this.DataContext = _processDataViewModel;
            _mSeqType = mSeqType;
            // These two text blocks bind to page properties rather than to the view model that is
            // the page's DataContext.
            PdInLengthConstraintsTextBlock.DataContext = this;
            PdOutLengthConstraintsTextBlock.DataContext = this;
        }

        /// <summary>
        /// Edit mode: the form edits the object returned by Utility.Clone, and processDataViewModel
        /// is only touched by the replace step in Save.
        /// </summary>
        public ProcessDataEditorPage(ObservableCollection<ProcessDataViewModel_t> processDataCollection, ProcessDataViewModel_t processDataViewModel, List<Datatype_t> datatypeCollection, VariableCollection_t variableCollection, OperateModeType? mSeqType = null)
        {
            InitializeComponent();
            _mSeqType = mSeqType;
            _processDataCollection = processDataCollection;
            _datatypeCollection = datatypeCollection;
            _variableCollection = variableCollection;
            _processDataViewModel = SolvoTra.IOLink.IODD.Helper.Utility.Clone(processDataViewModel);
            _originalViewModel = processDataViewModel;
            _isEditing = true;
            if (_processDataViewModel.ProcessDataInDefined)
            {
                TextBoxProcessDataInName.InitializeDataContext(_processDataViewModel.ProcessDataModel.ProcessDataIn.Name);
            }
            if (_processDataViewModel.ProcessDataOutDefined)
            {
                TextBoxProcessDataOutName.InitializeDataContext(_processDataViewModel.ProcessDataModel.ProcessDataOut.Name);
            }
            SetVariables(_variableCollection);
            this.DataContext = _processDataViewModel;
            // Rebuilds the record-item and single-value lists from the variable id shown once the
            // page is loaded. Loaded can fire again when the page is shown again, which rebuilds
            // the lists each time.
            this.Loaded += (s, e) => VariableIdSelected();
        }

        #region GenericMethod
        /// <summary>
        /// Reacts to a variable-id choice by refilling the dependent combo boxes. The variable is
        /// resolved through DatatypeRef when present, otherwise through its inline Datatype. A
        /// record fills the subindex list, and a numeric type fills single values and empties the
        /// subindex list. The typed texts of both dependent boxes are saved first and written back
        /// at the end.
        /// </summary>
        private void VariableIdSelected()
        {
            var backupRecordItem = ComboBoxRecordItems.Text;
            var backupSingleValue = ComboBoxSingleValues.Text;
            // Single values are always cleared here. For a record variable they are only refilled
            // later, once a subindex loses focus.
            ComboBoxSingleValues.Items.Clear();
            if (!string.IsNullOrEmpty(ComboBoxVariableIds.Text))
            {
                var variableId = ComboBoxVariableIds.Text;
                Variable_t variable = null;
                // Linear scan with exact string comparison; the first variable with the id wins.
                foreach (var item in _variableCollection.Variables)
                {
                    if (item.Id == variableId)
                    {
                        variable = item;
                        break;
                    }
                }
                if (variable != null)
                {
                    _selectedVariable = variable;
                    if (variable.DatatypeRef != null)
                    {
                        // If the referenced id is not in the datatype list, nothing is refilled,
                        // so the single-value list stays empty and the subindex list keeps its old
                        // items.
                        var item = _datatypeCollection.Find(x => x.Id.Equals(variable.DatatypeRef.DatatypeId));
                        if (item != null)
                        {
                            if (item is Record_t)
                            {
                                SetSelectedVariable(variable);
                            }
                            else if (item is NumericType_t)
                            {
                                SetSingleValues((NumericType_t)item);
                                ComboBoxRecordItems.Items.Clear();
                            }
                        }
                    }
                    else if (variable.Datatype is Record_t)
                    {
                        SetSelectedVariable(variable);
                    }
                    else if (variable.Datatype is NumericType_t)
                    {
                        SetSingleValues((NumericType_t)variable.Datatype);
                        ComboBoxRecordItems.Items.Clear();
                    }
                }
                else
                {
                    _selectedVariable = null;
                }
            }
            else
            {
                _selectedVariable = null;
            }
            // An empty subindex text is replaced with "0". For example, picking a record variable
            // with no subindex typed yields "0".
            ComboBoxRecordItems.Text = backupRecordItem == string.Empty ? "0" : backupRecordItem;
            ComboBoxSingleValues.Text = backupSingleValue;
        }

        /// <summary>
        /// Fills the variable-id list once per constructor, with no de-duplication. A variable with
        /// a null or other inline Datatype is skipped even if it has a DatatypeRef.
        /// </summary>
        private void SetVariables(VariableCollection_t variableCollection)
        {
            foreach (var variable in variableCollection.Variables)
            {
                if (variable.Datatype is Record_t || variable.Datatype is NumericType_t)
                {
                    ComboBoxVariableIds.Items.Add(variable.Id);
                }
            }
        }
        /// <summary>
        /// Rebuilds the subindex list from the numeric record items only. A subindex whose
        /// SimpleDatatype is not numeric is never offered. The previously typed text is restored
        /// afterwards.
        /// </summary>
        private void SetSelectedVariable(Variable_t variable)
        {
            var backupRecordItem = ComboBoxRecordItems.Text;
            ComboBoxRecordItems.Items.Clear();
            if (variable.DatatypeRef != null)
            {
                var datatype = _datatypeCollection.Find(x => x.Id.Equals(variable.DatatypeRef.DatatypeId));
                // If the reference resolves to nothing or to a non-record, the list stays empty
                // and IsEnabled keeps whatever value it had before.
                if (datatype != null && datatype is Record_t)
                {
                    ComboBoxRecordItems.IsEnabled = true;
                    foreach (var recordItem in ((Record_t)datatype).RecordItems)
                    {
                        if (recordItem.SimpleDatatype is NumericType_t)
                        {
                            ComboBoxRecordItems.Items.Add(recordItem.Subindex.ToString());
                        }
                    }
                }
            }
            else if (variable.Datatype is Record_t)
            {
                ComboBoxRecordItems.IsEnabled = true;
                foreach (var recordItem in ((Record_t)variable.Datatype).RecordItems)
                {
                    if (recordItem.SimpleDatatype is NumericType_t)
                    {
                        ComboBoxRecordItems.Items.Add(recordItem.Subindex.ToString());
                    }
                }
            }
            else
            {
                ComboBoxRecordItems.IsEnabled = false;
            }
            ComboBoxRecordItems.Text = backupRecordItem;
        }
        /// <summary>
        /// Lists each single value's Value for the given numeric type.
        /// </summary>
        private void SetSingleValues(NumericType_t simpleDatatype)
        {
            var backup = ComboBoxSingleValues.Text;
            ComboBoxSingleValues.Items.Clear();
            foreach (var singleValue in ((Datatype_t)simpleDatatype).GetSingleValues())
            {
                ComboBoxSingleValues.Items.Add(singleValue.Value);
            }
            if (ComboBoxSingleValues.Items.Count > 0)
            {
                // Selecting the first entry is followed by restoring the saved text, so text that
                // was already typed takes precedence.
                ComboBoxSingleValues.SelectedIndex = 0;
            }
            ComboBoxSingleValues.Text = backup;
        }

        #endregion

        #region EventHandler

        private void ComboBoxVariableIds_LostFocus(object sender, RoutedEventArgs e)
        {
            VariableIdSelected();
        }
        /// <summary>
        /// Refreshes single values for the typed subindex. This runs only when the selected
        /// variable's inline Datatype is a record, so variables resolved through DatatypeRef are
        /// not handled here.
        /// </summary>
        private void ComboBoxRecordItems_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ComboBoxRecordItems.Text) && _selectedVariable != null && _selectedVariable.Datatype is Record_t)
            {
                var recordItemName = ComboBoxRecordItems.Text;
                RecordItem_t recordItem = null;
                foreach (var item in ((Record_t)_selectedVariable.Datatype).RecordItems)
                {
                    // Compared as strings, so the text "3" matches the item with Subindex 3.
                    if (item.Subindex.ToString() == recordItemName)
                    {
                        recordItem = item;
                        break;
                    }
                }
                if (recordItem != null && recordItem.SimpleDatatype is NumericType_t)
                {
                    SetSingleValues((NumericType_t)recordItem.SimpleDatatype);
                }
            }
        }

        /// <summary>
        /// Validates in order: id, then input and output id and name for each defined direction,
        /// then the condition fields. The first failure shows a message and returns with the page
        /// still open. After that, edit mode replaces the original entry and create mode appends.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(_processDataViewModel.Id))
            {
                MessageBox.Show("The id is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (_processDataViewModel.ProcessDataInDefined)
            {
                if (string.IsNullOrEmpty(_processDataViewModel.ProcessDataInId))
                {
                    MessageBox.Show("The process data input id is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (TextBoxProcessDataInName.HasValue == false)
                {
                    MessageBox.Show("The process data input name is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // The chosen text reference is copied into the model only after validation passes,
                // so a cancelled or failed save leaves the model name unchanged.
                _processDataViewModel.ProcessDataModel.ProcessDataIn.Name = TextBoxProcessDataInName.TextRef;
            }
            if (_processDataViewModel.ProcessDataOutDefined)
            {
                if (string.IsNullOrEmpty(_processDataViewModel.ProcessDataOutId))
                {
                    MessageBox.Show("The process data output id is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (TextBoxProcessDataOutName.HasValue == false)
                {
                    MessageBox.Show("The process data output name is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                _processDataViewModel.ProcessDataModel.ProcessDataOut.Name = TextBoxProcessDataOutName.TextRef;
            }
            if (_processDataViewModel.IsConditioned)
            {
                if (string.IsNullOrEmpty(_processDataViewModel.VariableId))
                {
                    MessageBox.Show("If the menu reference is bound to a condition the variable id must be specified.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // Relies on the subindex binding's validation result; the message states the
                // accepted range of 0 to 255.
                if (Utility.IsBindingValid(ComboBoxRecordItems) == false)
                {
                    MessageBox.Show("The subindex value must be between 0 and 255.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (string.IsNullOrEmpty(_processDataViewModel.Value))
                {
                    MessageBox.Show("The condition value must be specified.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            if (_isEditing)
            {
                // The duplicate check runs only when the id was changed, so saving an edit with an
                // unchanged id never asks.
                if (!_processDataViewModel.Id.Equals(_originalViewModel.Id))
                {
                    if (Utility.FindItem<ProcessDataViewModel_t>(_processDataCollection, x => x.Id.Equals(_processDataViewModel.Id), out _))
                    {
                        var result = MessageBox.Show("The collection already contains a process data with this id.\nDo you want to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        // Choosing No closes nothing and leaves the page open for another edit.
                        // Choosing Yes allows two entries with the same id.
                        if (result == MessageBoxResult.Yes)
                        {
                            Utility.ReplaceItem(_processDataCollection, _originalViewModel, _processDataViewModel);
                            OnClose?.Invoke(sender, true);
                        }
                    }
                    else
                    {
                        Utility.ReplaceItem(_processDataCollection, _originalViewModel, _processDataViewModel);
                        OnClose?.Invoke(sender, true);
                    }
                }
                else
                {
                    Utility.ReplaceItem(_processDataCollection, _originalViewModel, _processDataViewModel);
                    OnClose?.Invoke(sender, true);
                }
            }
            else
            {
                // Create mode always checks for an existing entry with the same id before
                // appending.
                if (Utility.FindItem<ProcessDataViewModel_t>(_processDataCollection, x => x.Id.Equals(_processDataViewModel.Id), out _))
                {
                    var result = MessageBox.Show("The collection already contains a process data with this id.\nDo you want to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        _processDataCollection.Add(_processDataViewModel);
                        OnClose?.Invoke(sender, true);
                    }
                }
                else
                {
                    _processDataCollection.Add(_processDataViewModel);
                    OnClose?.Invoke(sender, true);
                }
            }
        }

        /// <summary>
        /// Reports false to the owner and leaves the collection untouched.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            OnClose(sender, false);
        }
        private void TextRefSelectorButton_Click(object sender, RoutedEventArgs e)
        {
            // Any button other than the input-name button is treated as the output-name button.
            var textBox = ((Button)sender).Name.Equals(ButtonSelectPdInName.Name) ? TextBoxProcessDataInName : TextBoxProcessDataOutName;
            // Does nothing if the page is not hosted in a navigation container.
            NavigationService?.Navigate(new TextRefSelectorPage(textBox));
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            // A fresh collection of view-model wrappers around the datatype list is built on every
            // click.
            var _collection = _datatypeCollection.ToObservableCollection(x => new DatatypeViewModel_t(x));
            // Any button other than the input-datatype button edits the output side.
            if (button.Name.Equals(ButtonPdInDatatype.Name))
            {
                _datatypeEditorUserControl = new DatatypeEditorUserControl(_processDataViewModel.ProcessDataIn, _collection);
                _datatypeEditorUserControl.NavigateRequested += datatypeEditorPage_NavigateRequested;
                _datatypeEditorUserControl.OnClose += datatypeEditorPage_OnClose;
            }
            else
            {
                _datatypeEditorUserControl = new DatatypeEditorUserControl(_processDataViewModel.ProcessDataOut, _collection);
                _datatypeEditorUserControl.NavigateRequested += datatypeEditorPage_NavigateRequested;
                _datatypeEditorUserControl.OnClose += datatypeEditorPage_OnClose;
            }
            // The host is expected to show the editor. The sender is passed as null.
            NavigateRequested?.Invoke(null, _datatypeEditorUserControl);
        }
        /// <summary>
        /// Asks the host to remove the editor, then calls Update on the view model so the page
        /// picks up the datatype changes.
        /// </summary>
        private void datatypeEditorPage_OnClose(object sender, bool? b)
        {
            NavigateBack?.Invoke(sender, null);
            _processDataViewModel.Update();
        }

        /// <summary>
        /// Passes on pages that the nested editor wants shown, again with a null sender.
        /// </summary>
        private void datatypeEditorPage_NavigateRequested(object sender, Page e)
        {
            NavigateRequested?.Invoke(null, e);
        }

        /// <summary>
        /// Checked fires only when the box becomes checked, so the input bit length is cleared only
        /// on checking.
        /// </summary>
        private void CheckBoxProcessDataInDefined_Checked(object sender, RoutedEventArgs e)
        {
            TextBoxProcessDataInBitlength.Text = string.Empty;
        }
        /// <summary>
        /// Click fires on both checking and unchecking, so the output bit length is cleared either
        /// way.
        /// </summary>
        private void CheckBoxProcessDataOutDefined_Click(object sender, RoutedEventArgs e)
        {
            TextBoxProcessDataOutBitlength.Text = string.Empty;
        }
        #endregion
    }
}
