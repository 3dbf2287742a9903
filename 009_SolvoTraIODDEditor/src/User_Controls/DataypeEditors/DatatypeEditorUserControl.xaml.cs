/*
 * Lets the user pick a data type kind in a combo box and edit it in a matching sub-editor page,
 * then hands the finished type back to its caller. The combo box selection drives everything.
 * SetDatatype and SetDatatypeRef choose an index, the selection handler records it in
 * _selectedDatatype and shows the matching editor, and DatatypeModel or DatatypeRefModel read the
 * result back from that editor. On Ok the result goes into the shared data type collection or into
 * a ProcessDataInOut_t, and OnClose reports the outcome. Navigation requests from nested editor
 * pages are passed up through NavigateRequested.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    public partial class DatatypeEditorUserControl : Page, INavigablePage
    {
        /// <summary>
        /// The view model being edited when the editing constructor is used, and null otherwise.
        /// ButtonOk_Click uses it for the Id comparison and as the item that ReplaceItem swaps out.
        /// </summary>
        private DatatypeViewModel_t _originalDatatype;
        /// <summary>
        /// Shared with the caller. ButtonOk_Click adds to it or replaces items in it, so changes
        /// show up in the caller's collection.
        /// </summary>
        private ObservableCollection<DatatypeViewModel_t> _datatypeCollection;

        /// <summary>
        /// Updated only by ComboboxDatatypes_SelectionChanged. DatatypeModel and IsDatatypeRef read
        /// it to decide which editor holds the current result.
        /// </summary>
        private DataTypes _selectedDatatype = DataTypes.UInteger;

        private DatatypeEditorViewModel_t _viewModel = new();
        private BooleanEditor _booelanEditor = new();
        /// <summary>
        /// Each sub-editor instance lives as long as the page. Switching the combo box swaps which
        /// one is displayed, so values entered in an editor stay there if the user switches away
        /// and back.
        /// </summary>
        private NumericTypeEditor _integerEditor = new NumericTypeEditor(new Integer_t() { BitLength = 8 });
        private NumericTypeEditor _uIntegerEditor = new NumericTypeEditor(new UInteger_t() { BitLength = 8 });
        private NumericTypeEditor _floatEditor = new NumericTypeEditor(new Float32_t());
        private StringEditor _stringEditor = new();
        private OctetStringEditor _octetStringEditor = new();
        /// <summary>
        /// The record and array editors need the list of existing data types, so they are created
        /// in the constructors instead of here.
        /// </summary>
        private RecordEditorPage _recordEditor;
        private ArrayEditorPage _arrayEditor;
        private DatatypeRefSelector _datatypeRefEditor = new(false);

        /// <summary>
        /// Shown when a new data type is created. Its Id starts as the configured prefix from the
        /// user settings, and the constructor copies it into ViewModel.Id through SetDatatype.
        /// </summary>
        private readonly UInteger_t _defaultDatatype = new UInteger_t { Id = ApplicationSettings_t.GetInstance().UserSettings.DatatypePrefix, BitLength = 8 };

        /// <summary>
        /// Set only by the ProcessDataInOut_t constructor. ButtonOk_Click writes the chosen type
        /// into it for any editing type other than Datatype.
        /// </summary>
        private readonly ProcessDataInOut_t? _processData;

        public event EventHandler<Page> NavigateRequested;
        public event EventHandler<bool?> OnClose;

        /// <summary>
        /// The order of this enum does not match the combo box indices; for example index 1 maps to
        /// Integer and index 2 to UInteger. The mapping lives only in the switch statements of
        /// SetDatatype and ComboboxDatatypes_SelectionChanged.
        /// </summary>
        enum DataTypes
        {
            Boolean,
            UInteger,
            Integer,
            Float,
            String,
            OctetString,
            Time,
            TimeSpan,
            Array,
            Record,
            DatatypeRef
        }

        public string DefaultValue => this.ViewModel.DefaultValue;

        public DatatypeViewModel_t OriginalDatatypeModel { get { return _originalDatatype; } set { _originalDatatype = value; } }

        /// <summary>
        /// Builds a new result from the selected editor on every access, so repeated reads call
        /// GetDatatype again. DatatypeRef has no case here and yields null; read DatatypeRefModel
        /// for it. Any non-null result gets its Id overwritten with ViewModel.Id, so the Id text
        /// box takes priority over whatever the sub-editor stores.
        /// </summary>
        public Datatype_t DatatypeModel
        {
            get
            {
                Datatype_t result = null;
                switch (_selectedDatatype)
                {
                    case DataTypes.Boolean:
                        result = _booelanEditor.GetDatatype();
                        break;
                    case DataTypes.UInteger:
                        result = _uIntegerEditor.GetDatatype();
                        break;
                    case DataTypes.Integer:
                        result = _integerEditor.GetDatatype();
                        break;
                    case DataTypes.Float:
                        result = _floatEditor.GetDatatype();
                        break;
                    case DataTypes.String:
                        result = _stringEditor.GetDatatype();
                        break;
                    case DataTypes.OctetString:
                        result = _octetStringEditor.GetDatatype();
                        break;
                    case DataTypes.Time:
                        // Time and TimeSpan have no settings to edit, so a fresh instance is
                        // returned and only its Id is filled in below.
                        result = new Time_t();
                        break;
                    case DataTypes.TimeSpan:
                        result = new TimeSpan_t();
                        break;
                    case DataTypes.Array:
                        result = _arrayEditor.GetDatatype();
                        break;
                    case DataTypes.Record:
                        result = _recordEditor.GetDatatype();
                        break;
                }

                if (result != null)
                {
                    result.Id = ViewModel.Id;
                }

                return result;
            }
        }

        /// <summary>
        /// Meaningful only when IsDatatypeRef is true; the Ok handler uses this value only in that
        /// case.
        /// </summary>
        public DatatypeRef_t DatatypeRefModel => this._datatypeRefEditor.GetDatatypeRef();
        public bool IsDatatypeRef => _selectedDatatype == DataTypes.DatatypeRef;

        public DatatypeEditorViewModel_t ViewModel => _viewModel;

        public bool IsEditing { get; private set; }

        /// <summary>
        /// Used to create a new data type, or to edit a variable's or process data's type. Variable
        /// mode hides the Id field and the Ok and Cancel buttons. Process data mode hides only the
        /// Id field. The record editor's second argument is true only in Variable mode. The
        /// starting selection is always the default UInteger type.
        /// </summary>
        public DatatypeEditorUserControl(EditorType editorType, ObservableCollection<DatatypeViewModel_t> datatypeCollection, string? defaultValue = null, VariableViewModel_t? variable = null)
        {
            this.InitializeComponent();

            this._datatypeCollection = datatypeCollection ?? new ObservableCollection<DatatypeViewModel_t>();
            this.IsEditing = false;
            this.OriginalDatatypeModel = null;
            // The sub-editors get a snapshot list of the models; items added to the collection
            // later are not in this list.
            List<Datatype_t> list = _datatypeCollection.Select(o => o.DatatypeModel).ToList();
            this._recordEditor = new RecordEditorPage(list, editorType == EditorType.Variable);
            this._arrayEditor = new ArrayEditorPage(list);
            this._datatypeRefEditor.DatatypeCollection = list;
            this._datatypeRefEditor.SetVariable(variable);
            // Handlers must be attached before SetDatatype, because the combo box change can
            // display an editor that raises navigation requests.
            InitializeEventHandlers();

            ViewModel.EditingType = editorType;
            this.ViewModel.DefaultValue = defaultValue;
            this.SetDatatype(_defaultDatatype);
            DataContext = ViewModel;

            if (editorType == EditorType.Variable)
            {
                this.TextBoxId.Visibility = Visibility.Collapsed;
                this.ButtonOk.Visibility = Visibility.Collapsed;
                this.ButtonCancel.Visibility = Visibility.Collapsed;
            }

            if (editorType == EditorType.ProcessData)
            {
                this.TextBoxId.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Loads either the reference or the inline type from the process data, checking the
        /// reference first, and fixes the editing type to ProcessData. An existing reference
        /// switches the combo box to index 10 and hides the default value.
        /// </summary>
        public DatatypeEditorUserControl(ProcessDataInOut_t processDataInOut, ObservableCollection<DatatypeViewModel_t> datatypeCollection)
        {
            this.InitializeComponent();
            this._processData = processDataInOut ?? throw new ArgumentNullException(nameof(processDataInOut));
            this._datatypeCollection = datatypeCollection ?? new ObservableCollection<DatatypeViewModel_t>();
            this.IsEditing = false;
            this.OriginalDatatypeModel = null;
            List<Datatype_t> list = _datatypeCollection.Select(o => o.DatatypeModel).ToList();
            this._recordEditor = new RecordEditorPage(list, false);
            this._arrayEditor = new ArrayEditorPage(list);
            this._datatypeRefEditor.DatatypeCollection = list;
            InitializeEventHandlers();
            ViewModel.EditingType = EditorType.ProcessData;
            if (processDataInOut.DatatypeRef != null)
            {
                this.SetDatatypeRef(_processData.DatatypeRef);
            }
            else
            {
                this.SetDatatype(_processData.Datatype);
            }
            TextBoxId.Visibility = Visibility.Collapsed;
            DataContext = ViewModel;
        }

        /// <summary>
        /// Opens an existing data type for editing. IsEditing is true, so Ok replaces
        /// OriginalDatatypeModel in the collection instead of adding. SetDatatype receives
        /// DatatypeModel.Clone(), and the stored view model is replaced only when the user confirms
        /// with Ok.
        /// </summary>
        public DatatypeEditorUserControl(EditorType editorType, ObservableCollection<DatatypeViewModel_t> datatypeCollection, DatatypeViewModel_t datatypeViewModel)
        {
            this.InitializeComponent();
            this._datatypeCollection = datatypeCollection ?? new ObservableCollection<DatatypeViewModel_t>();
            this.IsEditing = true;
            this.OriginalDatatypeModel = datatypeViewModel;
            
            List<Datatype_t> list = _datatypeCollection.Select(o => o.DatatypeModel).ToList();
            this._recordEditor = new RecordEditorPage(list, editorType == EditorType.Variable);
            this._arrayEditor = new ArrayEditorPage(list);
            this._datatypeRefEditor.DatatypeCollection = list;
            InitializeEventHandlers();
            ViewModel.EditingType = editorType;
            this.SetDatatype(datatypeViewModel.DatatypeModel.Clone());
            DataContext = ViewModel;
        }

        /// <summary>
        /// Loads the type into the matching sub-editor and selects its combo box index, which
        /// triggers the selection handler. The checks run in a fixed order and the first match
        /// wins. A type matching no branch leaves the current selection unchanged, but its Id is
        /// still copied. datatype must not be null, because its Id is read after the checks.
        /// </summary>
        public void SetDatatype(Datatype_t datatype)
        {
            if (datatype is Boolean_t booleanDatatype)
            {
                _booelanEditor.SetDatatype(booleanDatatype);
                this.ComboboxDatatypes.SelectedIndex = 0;
            }
            else if (datatype is Integer_t integerDatatype)
            {
                _integerEditor.SetDatatype(integerDatatype);
                this.ComboboxDatatypes.SelectedIndex = 1;
            }
            else if (datatype is UInteger_t uintegerDatatype)
            {
                _uIntegerEditor.SetDatatype(uintegerDatatype);
                this.ComboboxDatatypes.SelectedIndex = 2;
            }
            else if (datatype is Float32_t float32Datatype)
            {
                _floatEditor.SetDatatype(float32Datatype);
                this.ComboboxDatatypes.SelectedIndex = 3;
            }
            else if (datatype is String_t stringDatatype)
            {
                _stringEditor.SetDatatype(stringDatatype);
                this.ComboboxDatatypes.SelectedIndex = 4;
            }
            else if (datatype is OctetString_t octetStringDatatype)
            {
                _octetStringEditor.SetDatatype(octetStringDatatype);
                this.ComboboxDatatypes.SelectedIndex = 5;
            }
            else if (datatype is Time_t)
            {
                // Time and TimeSpan have no sub-editor, so only the index is set.
                this.ComboboxDatatypes.SelectedIndex = 6;
            }
            else if (datatype is TimeSpan_t)
            {
                this.ComboboxDatatypes.SelectedIndex = 7;
            }
            else if (datatype is Array_t arrayDatatype)
            {
                _arrayEditor.SetDatatype(arrayDatatype);
                this.ComboboxDatatypes.SelectedIndex = 8;
            }
            else if (datatype is Record_t recordDatatype)
            {
                _recordEditor.SetDatatype(recordDatatype);
                this.ComboboxDatatypes.SelectedIndex = 9;
            }

            // The Id goes to the view model's Id, and DatatypeModel later copies it back onto the
            // result.
            ViewModel.Id = datatype.Id;
        }

        /// <summary>
        /// Unlike SetDatatype, this does not touch ViewModel.Id. The default value is hidden after
        /// selecting index 10, which overrides whatever the selection handler chose.
        /// </summary>
        public void SetDatatypeRef(DatatypeRef_t datatypeRef)
        {
            this._datatypeRefEditor.SetDatatypeRef(datatypeRef);
            ComboboxDatatypes.SelectedIndex = 10;
            _viewModel.IsDefaultValueVisible = false;
        }

        /// <summary>
        /// The string, octet string and reference editors are not subscribed here. Every other
        /// editor shares one forwarding handler.
        /// </summary>
        private void InitializeEventHandlers()
        {
            _recordEditor.NavigateRequested += RecordEditor_NavigateRequested;
            _arrayEditor.NavigateRequested += RecordEditor_NavigateRequested;
            _uIntegerEditor.NavigateRequested += RecordEditor_NavigateRequested;
            _integerEditor.NavigateRequested += RecordEditor_NavigateRequested;
            _floatEditor.NavigateRequested += RecordEditor_NavigateRequested;
            _booelanEditor.NavigateRequested += RecordEditor_NavigateRequested;
        }

        /// <summary>
        /// The sender is always null. A dialogResult of true means a result was stored, and false
        /// means the user cancelled.
        /// </summary>
        private void ClosePage(bool? dialogResult)
        {
            OnClose?.Invoke(null, dialogResult);
        }

        /// <summary>
        /// When a child page being navigated to can itself navigate, it is subscribed to the same
        /// handler, so pages nested at any depth bubble their requests up to this page's listener.
        /// The sender is passed on as null.
        /// </summary>
        private void RecordEditor_NavigateRequested(object sender, Page? e)
        {
            if (e is INavigablePage r)
            {
                r.NavigateRequested += RecordEditor_NavigateRequested;
            }

            NavigateRequested?.Invoke(null, e);
        }

        /// <summary>
        /// Sets _selectedDatatype, the displayed editor and the default value visibility for the
        /// new index. The visibility starts from the editing mode, and Record, or a reference to a
        /// Record, then forces it off.
        /// </summary>
        private void ComboboxDatatypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _viewModel.IsDefaultValueVisible = !_viewModel.IsNotVariableEditing;

            switch (ComboboxDatatypes.SelectedIndex)
            {
                case 0:
                    _selectedDatatype = DataTypes.Boolean;
                    MainContent.Content = _booelanEditor;
                    break;

                case 1:
                    _selectedDatatype = DataTypes.Integer;
                    MainContent.Content = _integerEditor;
                    break;

                case 2:
                    _selectedDatatype = DataTypes.UInteger;
                    MainContent.Content = _uIntegerEditor;
                    break;

                case 3:
                    _selectedDatatype = DataTypes.Float;
                    MainContent.Content = _floatEditor;
                    break;

                case 4:
                    _selectedDatatype = DataTypes.String;
                    MainContent.Content = _stringEditor;
                    break;

                case 5:
                    _selectedDatatype = DataTypes.OctetString;
                    MainContent.Content = _octetStringEditor;
                    break;

                // Time and TimeSpan display no editor content.
                case 6:
                    _selectedDatatype = DataTypes.Time;
                    MainContent.Content = null;
                    break;

                case 7:
                    _selectedDatatype = DataTypes.TimeSpan;
                    MainContent.Content = null;
                    break;

                case 8:
                    _selectedDatatype = DataTypes.Array;
                    MainContent.Content = _arrayEditor;
                    break;

                case 9:
                    _selectedDatatype = DataTypes.Record;
                    MainContent.Content = _recordEditor;
                    _viewModel.IsDefaultValueVisible = false;
                    break;
                // With a reference set, the default value is hidden when the referenced Id matches
                // a Record in the collection. If no item matches, or the match is not a Record,
                // the visibility stays as set at the top of the method. Without a reference, the
                // default value is always shown.
                case 10:
                    _selectedDatatype = DataTypes.DatatypeRef;
                    MainContent.Content = this._datatypeRefEditor;
                    if (this._datatypeRefEditor.GetDatatypeRef() != null)
                    {
                        _datatypeCollection.FindItem(x => x.Id.Equals(this._datatypeRefEditor.GetDatatypeRef().DatatypeId), out DatatypeViewModel_t o);
                        if (o != null && o.DatatypeModel is Record_t)
                        {
                            _viewModel.IsDefaultValueVisible = false;
                        }
                    }
                    else
                    {
                        _viewModel.IsDefaultValueVisible = true;
                    }

                    // From here on, visibility changes from the reference editor reach
                    // DefaultValueVisibilityChanged. This subscription is added each time index 10
                    // is selected.
                    _datatypeRefEditor.DefaultValueVisibilityChanged += DefaultValueVisibilityChanged;
                    break;
                default:
                    MainContent.Content = null;
                    break;
            }
        }

        /// <summary>
        /// In Datatype mode this validates the Id and writes to the collection. In any other mode
        /// it stores the result in the process data. The page closes only after a successful store;
        /// declining the duplicate question keeps it open.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.EditingType == EditorType.Datatype)
            {
                // An empty Id stops here and the page stays open. This covers an unchanged default
                // Id only if the configured prefix is itself empty.
                if (string.IsNullOrEmpty(this.DatatypeModel.Id))
                {
                    MessageBox.Show("The data type id must be specified.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                DatatypeViewModel_t duplicatedDatatype = null;

                // When editing, an unchanged Id skips the duplicate check, since the only match
                // would be the item being edited. A changed Id is checked against every item, and
                // the user may confirm a duplicate anyway.
                if (this.IsEditing)
                {
                    if (!this.DatatypeModel.Id.Equals(this._originalDatatype.Id))
                    {
                        if (this._datatypeCollection.ContainsItem(x => x.Id != null && x.Id.Equals(this.DatatypeModel.Id), out duplicatedDatatype))
                        {
                            if (MessageBox.Show("The collection already contains a data type with the specified id.\nAre you sure to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                this._datatypeCollection.ReplaceItem(this._originalDatatype, new DatatypeViewModel_t(this.DatatypeModel));
                                this.ClosePage(true);
                            }
                        }
                        else
                        {
                            this._datatypeCollection.ReplaceItem(this._originalDatatype, new DatatypeViewModel_t(this.DatatypeModel));
                            this.ClosePage(true);
                        }
                    }
                    else
                    {
                        this._datatypeCollection.ReplaceItem(this._originalDatatype, new DatatypeViewModel_t(this.DatatypeModel));
                        this.ClosePage(true);
                    }
                }
                else
                {
                    // A new type is checked against every existing Id. If the user confirms a
                    // duplicate, it is added next to the existing item instead of replacing it.
                    if (this._datatypeCollection.ContainsItem(x => x.Id != null && x.Id.Equals(this.DatatypeModel.Id), out duplicatedDatatype))
                    {
                        if (MessageBox.Show("The collection already contains a data type with the specified id.\nAre you sure to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            _datatypeCollection.Add(new DatatypeViewModel_t(this.DatatypeModel));
                            this.ClosePage(true);
                        }
                    }
                    else
                    {
                        _datatypeCollection.Add(new DatatypeViewModel_t(this.DatatypeModel));
                        this.ClosePage(true);
                    }
                }
            }
            else
            {
                // Exactly one of Datatype and DatatypeRef is left non-null on the process data,
                // matching how the process-data constructor picks which one to load. This branch
                // assigns into _processData, which only the ProcessDataInOut_t constructor sets.
                if (this.IsDatatypeRef)
                {
                    this._processData!.Datatype = null;
                    this._processData.DatatypeRef = DatatypeRefModel;
                }
                else
                {
                    this._processData!.Datatype = DatatypeModel;
                    this._processData.DatatypeRef = null;
                }
                ClosePage(true);
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            ClosePage(false);
        }

        /// <summary>
        /// The signature that DefaultValueVisibilityChanged implements, so it can be attached to
        /// the reference editor's event.
        /// </summary>
        public delegate void OnDefaultValueVisibilityChanged(object source, EventArgs e, bool isVisible);
        /// <summary>
        /// Applies the visibility reported by the reference editor. Hiding the default value also
        /// clears it, so a hidden value is never kept.
        /// </summary>
        private void DefaultValueVisibilityChanged(object sender, EventArgs e, bool isVisible)
        {
            this._viewModel.IsDefaultValueVisible = isVisible;
            if (!isVisible)
            {
                this.ViewModel.DefaultValue = null;
            }
        }
    }
}
