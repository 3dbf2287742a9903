/*
 * Hosts a page that edits the datatype of a direct parameter overlay: a combo box picks the kind
 * of datatype and swaps a matching sub-editor into MainContent. The constructor builds the record,
 * array and reference editors from the datatype collection, wires their events, and then loads the
 * incoming datatype through SetDatatype. SetDatatype picks the editor and sets the combo index,
 * and the selection handler then records the kind in _selectedDatatype. Each change in a
 * sub-editor or in the combo selection ends in Datatype_Changed. It rebuilds DatatypeModel from
 * the active editor, stores it on the overlay and raises DatatypeChanged. The overlay's Title is
 * kept as a breadcrumb that grows and shrinks with navigation and type changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    public partial class DirectParameterOverlayDatatypeEditorUserControl : Page, INavigablePage
    {
        public event EventHandler<Interfaces.CheckerEventArgs> TypeChanged;
        public event EventHandler<IEnumerable<Variable_t>> CollectionChanged;
        public event EventHandler<EventArgs> TextRefCollectionUpdateNeeded;
        public event OnDatatypeStoreRequest DatatypeStoreRequest;
        public event EventHandler<Page> NavigateRequested;
        public event OnDatatypeChanged DatatypeChanged;
        public event EventHandler<bool?> OnClose;

        public delegate void OnDatatypeStoreRequest(Datatype_t datatype);
        private SolvoTra.IODD_Editor.ViewModels.DatatypeViewModel_t _originalDatatype;
        private ObservableCollection<SolvoTra.IODD_Editor.ViewModels.DatatypeViewModel_t> _datatypeCollection;

        /// <summary>
        /// Starts as UInteger and holds that until the combo box raises its first SelectionChanged;
        /// only the selection handler changes it.
        /// </summary>
        private DataTypes _selectedDatatype = DataTypes.UInteger;
        private SolvoTra.IODD_Editor.ViewModels.DatatypeEditorViewModel_t _viewModel = new SolvoTra.IODD_Editor.ViewModels.DatatypeEditorViewModel_t();

        /// <summary>
        /// One editor instance per kind is kept for the page's lifetime, so switching kinds back
        /// and forth shows the same editor with its earlier values.
        /// </summary>
        private BooleanEditor _booelanEditor = new BooleanEditor();
        private NumericTypeEditor _integerEditor = new NumericTypeEditor(new Integer_t());
        private NumericTypeEditor _uIntegerEditor = new NumericTypeEditor(new UInteger_t());
        private NumericTypeEditor _floatEditor = new NumericTypeEditor(new Float32_t());
        private StringEditor _stringEditor = new StringEditor();
        private OctetStringEditor _octetStringEditor = new OctetStringEditor();
        /// <summary>
        /// The record and array editors need the datatype list, so they are created in the
        /// constructor rather than here; InitializeEventHandlers depends on them being assigned
        /// first.
        /// </summary>
        private RecordEditorPage _recordEditor;
        private ArrayEditorPage _arrayEditor;
        private DatatypeRefSelector _datatypeRefEditor = new DatatypeRefSelector(true);

        readonly UInteger_t _defaultDatatype = new UInteger_t 
                                                        { Id = ApplicationSettings_t.GetInstance().UserSettings.DatatypePrefix,
                                                          BitLength = 16 };

        readonly ProcessDataInOut_t _processData;
        public string DefaultValue { get { return ViewModel.DefaultValue; } }

        public SolvoTra.IODD_Editor.ViewModels.DatatypeViewModel_t OriginalDatatypeModel
        {
            get => _originalDatatype;
            set => _originalDatatype = value;
        }
        

        public Datatype_t DatatypeModel
        {
            // Builds a fresh result from whichever editor matches _selectedDatatype. Time and
            // TimeSpan have no editor, so a new empty instance is returned on every get.
            // DatatypeRef has no case, so the result is null; IsDatatypeRef and DatatypeRefModel
            // cover that kind instead.
            get
            {
                var ret = null as Datatype_t;

                switch (_selectedDatatype)
                {
                    case DataTypes.Boolean:
                        ret = _booelanEditor.GetDatatype();
                        break;
                    case DataTypes.UInteger:
                        ret = _uIntegerEditor.GetDatatype();
                        break;
                    case DataTypes.Integer:
                        ret = _integerEditor.GetDatatype();
                        break;
                    case DataTypes.Float:
                        ret = _floatEditor.GetDatatype();
                        break;
                    case DataTypes.String:

                        ret = _stringEditor.GetDatatype();
                        break;
                    case DataTypes.OctetString:
                        ret = _octetStringEditor.GetDatatype();
                        break;
                    case DataTypes.Time:
                        ret = new Time_t();
                        break;
                    case DataTypes.TimeSpan:
                        ret = new TimeSpan_t();
                        break;
                    case DataTypes.Array:
                        ret = _arrayEditor.GetDatatype();
                        break;
                    case DataTypes.Record:
                        ret = _recordEditor.GetDatatype();
                        break;
                }
                // The Id always comes from the view model, so an Id typed on this page overrides
                // whatever the sub-editor's datatype carried.
                if (ret != null)
                {
                    ret.Id = ViewModel.Id;
                }

                return ret;
            }
        }

        public DatatypeRef_t DatatypeRefModel => _datatypeRefEditor.GetDatatypeRef();
        public bool IsDatatypeRef => _selectedDatatype == DataTypes.DatatypeRef;

        public DatatypeEditorViewModel_t ViewModel => _viewModel;
        public bool IsEditing { get; private set; }

        private DirectParameterOverlayViewModel_t _directParameterOverlay;
        

        /// <summary>
        /// A null datatypeCollection is replaced by an empty one. A null datatypeViewModel throws
        /// when its DatatypeModel is read.
        /// </summary>
        public DirectParameterOverlayDatatypeEditorUserControl(SolvoTra.IODD_Editor.ViewModels.EditorType editorType, ObservableCollection<SolvoTra.IODD_Editor.ViewModels.DatatypeViewModel_t> datatypeCollection, SolvoTra.IODD_Editor.ViewModels.DatatypeViewModel_t datatypeViewModel, DirectParameterOverlayViewModel_t directParameterOverlay)
        {
            InitializeComponent();
            // Must be set before SetDatatype below, which writes to the overlay's Title.
            _directParameterOverlay = directParameterOverlay;
            _datatypeCollection = datatypeCollection ?? new ObservableCollection<SolvoTra.IODD_Editor.ViewModels.DatatypeViewModel_t>();
            IsEditing = true;
            
            OriginalDatatypeModel = datatypeViewModel; 
            // ToList takes a snapshot: the record, array and reference editors share this list,
            // and datatypes added to the collection later are not seen by them.
            var list = _datatypeCollection.Select(o => o.DatatypeModel).ToList();
            _recordEditor = new RecordEditorPage(list, editorType == SolvoTra.IODD_Editor.ViewModels.EditorType.DirectParameterOverlay);
            _arrayEditor = new ArrayEditorPage(list);
            _datatypeRefEditor.DatatypeCollection = list;

            // Handlers are attached before SetDatatype, so changes that the initial load causes
            // already flow through Datatype_Changed.
            InitializeEventHandlers();
            ViewModel.EditingType = editorType;
            // The datatype is passed through Utility.Clone instead of handing the view model's own
            // DatatypeModel instance to the editors.
            SetDatatype(SolvoTra.IOLink.IODD.Helper.Utility.Clone(datatypeViewModel.DatatypeModel));
          
            // Set last, after the view model's Id and EditingType have been filled in.
            DataContext = ViewModel;
        }

        

        public void SetDatatype(Datatype_t datatype)
        {
            // The Id is stored before the type checks, so even an unrecognised datatype keeps its
            // Id on the view model.
            ViewModel.Id = datatype.Id;
            if (datatype is Boolean_t booleanDatatype)
            {
                _booelanEditor.SetDatatype(booleanDatatype);
                // The combo index differs from the DataTypes enum order: for example Integer is
                // index 1 but UInteger is index 2. Setting the index can raise
                // ComboboxDatatypes_SelectionChanged, which sets _selectedDatatype and
                // MainContent.
                ComboboxDatatypes.SelectedIndex = 0;
                _directParameterOverlay.Title.ExtendTitle("Boolean");
                return;
            }

            if (datatype is Integer_t integerDatatype)
            {
                _integerEditor.SetDatatype(integerDatatype);
                ComboboxDatatypes.SelectedIndex = 1;
                _directParameterOverlay.Title.ExtendTitle("Integer");
                return;
            }

            if (datatype is UInteger_t uintegerDatatype)
            {
                _uIntegerEditor.SetDatatype(uintegerDatatype);
                ComboboxDatatypes.SelectedIndex = 2;
                _directParameterOverlay.Title.ExtendTitle("Unsigned");
                return;
            }

            if (datatype is Float32_t floatDatatype)
            {
                _floatEditor.SetDatatype(floatDatatype);
                ComboboxDatatypes.SelectedIndex = 3;
                _directParameterOverlay.Title.ExtendTitle("Float32");
                return;
            }

            if (datatype is String_t stringDatatype)
            {
                _stringEditor.SetDatatype(stringDatatype);
                ComboboxDatatypes.SelectedIndex = 4;
                _directParameterOverlay.Title.ExtendTitle("String");
                return;
            }

            if (datatype is OctetString_t octetStringDatatype)
            {
                _octetStringEditor.SetDatatype(octetStringDatatype);
                ComboboxDatatypes.SelectedIndex = 5;
                _directParameterOverlay.Title.ExtendTitle("OctetString");
                return;
            }

            // Time and TimeSpan carry nothing to edit, so only the combo index and the title are
            // set.
            if (datatype is Time_t)
            {
                ComboboxDatatypes.SelectedIndex = 6;
                _directParameterOverlay.Title.ExtendTitle("Time");
                return;
            }

            if (datatype is TimeSpan_t)
            {
                ComboboxDatatypes.SelectedIndex = 7;
                _directParameterOverlay.Title.ExtendTitle("TimeSpan");
                return;
            }

            if (datatype is Array_t arrayDatatype)
            {
                _arrayEditor.SetDatatype(arrayDatatype);
                ComboboxDatatypes.SelectedIndex = 8;
                _directParameterOverlay.Title.ExtendTitle("Array");
                return;
            }

            if (datatype is Record_t recordDatatype)
            {
                _recordEditor.SetDatatype(recordDatatype);
                ComboboxDatatypes.SelectedIndex = 9;
                _directParameterOverlay.Title.ExtendTitle("Record");
                return;
            }

            // The fallback clears the editor area but leaves the combo selection and
            // _selectedDatatype as they were.
            MainContent.Content = null;
        }

        public void SetDatatypeRef(DatatypeRef_t datatypeRef)
        {
            _datatypeRefEditor.SetDatatypeRef(datatypeRef);
            // Index 10 is the last combo entry and maps to DataTypes.DatatypeRef in the selection
            // handler.
            ComboboxDatatypes.SelectedIndex = 10;
            _directParameterOverlay.Title.ExtendTitle("DatatypeRef");
        }

        private void InitializeEventHandlers()
        {
            // Six editors forward navigation here. The string, octet-string and reference editors
            // have no NavigateRequested subscription in this method.
            _recordEditor.NavigateRequested += RecordEditor_NavigateRequested;
            _arrayEditor.NavigateRequested += RecordEditor_NavigateRequested;
            _uIntegerEditor.NavigateRequested += RecordEditor_NavigateRequested;
            _integerEditor.NavigateRequested += RecordEditor_NavigateRequested;
            _floatEditor.NavigateRequested += RecordEditor_NavigateRequested;
            _booelanEditor.NavigateRequested += RecordEditor_NavigateRequested;

            // Eight editors report changes here; the reference editor is not subscribed, so only a
            // combo switch to DatatypeRef triggers Datatype_Changed for that kind.
            _booelanEditor.DatatypeChanged += Datatype_Changed;
            _floatEditor.DatatypeChanged += Datatype_Changed;
            _integerEditor.DatatypeChanged += Datatype_Changed;
            _uIntegerEditor.DatatypeChanged += Datatype_Changed;
            _recordEditor.DatatypeChanged += Datatype_Changed;
            _stringEditor.DatatypeChanged += Datatype_Changed;
            _octetStringEditor.DatatypeChanged += Datatype_Changed;
            _arrayEditor.DatatypeChanged += Datatype_Changed;
        }

        private void ClosePage(bool? dialogResult)
        {
            // Listeners are told about the close first, then DatatypeChanged is raised with the
            // current state.
            OnClose?.Invoke(null, dialogResult);
            DatatypeChanged?.Invoke();
        }

        private void Datatype_Changed()
        {
            // Reads the DatatypeModel getter, so the overlay receives a newly built datatype each
            // time; for DatatypeRef this is null.
            _directParameterOverlay.DirectParameterOverlay.Datatype = DatatypeModel;
            DatatypeChanged?.Invoke();
        }

        private void RecordEditor_NavigateRequested(object sender, Page e)
        {
            if (e is Interfaces.INavigablePage page)
            {
                // Subscribing to the nested page makes any navigation it requests come back
                // through this same handler, so the breadcrumb tracks deeper levels.
                page.NavigateRequested += RecordEditor_NavigateRequested;
                // The page's runtime type name is the breadcrumb key. If it is already in the
                // title, the title is rewound with JumpBackTo followed by StepBack instead of
                // being appended again.
                if (_directParameterOverlay.Title.TitleText.Contains(e.DependencyObjectType.Name))
                {
                    _directParameterOverlay.Title.JumpBackTo(e.DependencyObjectType.Name);
                    _directParameterOverlay.Title.StepBack();
                }
                else
                    _directParameterOverlay.Title.ExtendTitle(e.DependencyObjectType.Name);
            }
            // Raised with a null sender whether or not the page is navigable.
            NavigateRequested?.Invoke(null, e);
        }

        /// <summary>
        /// Internal tag for the active editor. Its order does not follow the combo indices; the
        /// mapping lives in SetDatatype and the selection handler.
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
        private void ComboboxDatatypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reset on every selection so that leaving Record restores the default-value field
            // according to the editing mode.
            _viewModel.IsDefaultValueVisible = !_viewModel.IsNotVariableEditing;
            if (ComboboxDatatypes.SelectedIndex == 0)
            {
                _selectedDatatype = DataTypes.Boolean;
                MainContent.Content = _booelanEditor;
                // StepBack followed by ExtendTitle swaps the last breadcrumb segment for the newly
                // selected item's text rather than adding another segment.
                _directParameterOverlay.Title.StepBack();
                _directParameterOverlay.Title.ExtendTitle((sender as ComboBox).SelectedItem.ToString());
            }
            else if (ComboboxDatatypes.SelectedIndex == 1)
            {
                _selectedDatatype = DataTypes.Integer;
                MainContent.Content = _integerEditor;
                _directParameterOverlay.Title.StepBack();
                _directParameterOverlay.Title.ExtendTitle((sender as ComboBox).SelectedItem.ToString());
            }
            else if (ComboboxDatatypes.SelectedIndex == 2)
            {
                _selectedDatatype = DataTypes.UInteger;
                MainContent.Content = _uIntegerEditor;
                _directParameterOverlay.Title.StepBack();
                _directParameterOverlay.Title.ExtendTitle((sender as ComboBox).SelectedItem.ToString());
            }
            else if (ComboboxDatatypes.SelectedIndex == 3)
            {
                _selectedDatatype = DataTypes.Float;
                MainContent.Content = _floatEditor;
                _directParameterOverlay.Title.StepBack();
                _directParameterOverlay.Title.ExtendTitle((sender as ComboBox).SelectedItem.ToString());
            }
            else if (ComboboxDatatypes.SelectedIndex == 4)
            {
                _selectedDatatype = DataTypes.String;
                MainContent.Content = _stringEditor;
                _directParameterOverlay.Title.StepBack();
                _directParameterOverlay.Title.ExtendTitle((sender as ComboBox).SelectedItem.ToString());
            }
            else if (ComboboxDatatypes.SelectedIndex == 5)
            {
                _selectedDatatype = DataTypes.OctetString;
                MainContent.Content = _octetStringEditor;
                _directParameterOverlay.Title.StepBack();
                _directParameterOverlay.Title.ExtendTitle((sender as ComboBox).SelectedItem.ToString());
            }
            else if (ComboboxDatatypes.SelectedIndex == 6)
            {
                _selectedDatatype = DataTypes.Time;
                // No sub-editor exists for Time or TimeSpan, so the editor area is emptied.
                MainContent.Content = null;
                _directParameterOverlay.Title.StepBack();
                _directParameterOverlay.Title.ExtendTitle((sender as ComboBox).SelectedItem.ToString());
            }
            else if (ComboboxDatatypes.SelectedIndex == 7)
            {
                _selectedDatatype = DataTypes.TimeSpan;
                MainContent.Content = null;
                _directParameterOverlay.Title.StepBack();
                _directParameterOverlay.Title.ExtendTitle((sender as ComboBox).SelectedItem.ToString());
            }
            else if (ComboboxDatatypes.SelectedIndex == 8)
            {
                _selectedDatatype = DataTypes.Array;
                MainContent.Content = _arrayEditor;
                _directParameterOverlay.Title.StepBack();
                _directParameterOverlay.Title.ExtendTitle((sender as ComboBox).SelectedItem.ToString());
            }
            else if (ComboboxDatatypes.SelectedIndex == 9)
            {
                _selectedDatatype = DataTypes.Record;
                MainContent.Content = _recordEditor;
                _directParameterOverlay.Title.StepBack();
                _directParameterOverlay.Title.ExtendTitle((sender as ComboBox).SelectedItem.ToString());
                // Records have no single default value, so the field is hidden after the reset at
                // the top of the handler.
                _viewModel.IsDefaultValueVisible = false;
            }
            else if (ComboboxDatatypes.SelectedIndex == 10)
            {
                _selectedDatatype = DataTypes.DatatypeRef;
                MainContent.Content = _datatypeRefEditor;
                _directParameterOverlay.Title.StepBack();
                _directParameterOverlay.Title.ExtendTitle((sender as ComboBox).SelectedItem.ToString());
            }
            else
                MainContent.Content = null;

            // Runs for every selection, including the fallback, so the overlay always holds the
            // datatype matching the combo.
            Datatype_Changed();
        }
    }
}
