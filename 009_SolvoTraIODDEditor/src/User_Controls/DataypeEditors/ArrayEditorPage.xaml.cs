using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Interaction logic for ArrayEditorPage.xaml
    /// </summary>
    public partial class ArrayEditorPage : Page, INavigablePage, IDatatypeEditor
    {
        #region View Models

        /// <summary>
        /// Represents the <see cref="Array_t"/> view model.
        /// </summary>
        [Serializable()]
        public class ArrayViewModel_t : ViewModels.ViewModelBase_t
        {
            #region Veriables

            /// <summary>
            /// Holds the bound array datatype.
            /// </summary>
            private Array_t _arraytype = null;

            #endregion Veriables

            #region Properties

            /// <summary>
            /// Gets or sets a the value determining the number of array members.
            /// </summary>
            public UInt16 Count
            {
                // Count reads and writes straight through to the wrapped Array_t, so the view
                // model keeps no separate state and ArrayModel always shows the current count.
                get { return _arraytype.Count; }
                set
                {
                    // PropertyChanged is raised only on a real change, so writing back the same
                    // value does not trigger binding updates.
                    if (value != _arraytype.Count)
                    {
                        _arraytype.Count = value;
                        // The string must match the property name exactly, or bound controls will
                        // not refresh.
                        OnPropertyChanged("Count");

                    }

                }
            }

            /// <summary>
            /// Gets or sets The subindex access supported flag of the underlaying array datatype.
            /// </summary>
            public bool SubindexAccessSupported
            {
                get { return _arraytype.SubindexAccessSupported; }
                set
                {
                    if (value != _arraytype.SubindexAccessSupported)
                    {
                        _arraytype.SubindexAccessSupported = value;
                        OnPropertyChanged("SubindexAccessSupported");

                    }

                }
            }


            /// <summary>
            /// Gets the bound <see cref="Array_t"/> instance.
            /// </summary>
            public Array_t ArrayModel
            {
                // This is the same instance passed to the constructor, so changes made through
                // Count and SubindexAccessSupported show up here.
                get { return _arraytype; }
            }


            #endregion Properties

            #region Constructors

            /// <summary>
            /// Initializes a new <see cref="ArrayViewModel_t"/> instance.
            /// </summary>
            /// <param name="arrayType"></param>
            /// <exception cref="System.ArgumentNullException"></exception>
            public ArrayViewModel_t(Array_t arrayType)
            {
                // A null model is rejected here because every property uses _arraytype without a
                // null check.
                this._arraytype = arrayType ?? throw new System.ArgumentNullException(nameof(arrayType));
            }

            #endregion Constructors
        }

        #endregion View Models

        #region Events

        /// <summary>
        /// Event is fired when the user interface changes. Fires <see cref="IDatatypeEditor.DatatypeChanged"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserInterFace_Changed(object sender, MouseEventArgs e)
        {
            // Both change handlers only forward to DatatypeChanged, which carries no argument, so
            // subscribers must call GetDatatype to read the result.
            DatatypeChanged?.Invoke();
        }

        /// <summary>
        /// Event is fired when a navigation is requested.
        /// </summary>
        public event EventHandler<Page> NavigateRequested;

        /// <summary>
        /// Event is fired when the datatype has changed.
        /// </summary>
        public event OnDatatypeChanged DatatypeChanged;

        /// <summary>
        /// Event is fired when the datatype has changed. Fires <see cref="IDatatypeEditor.DatatypeChanged"/> event.
        /// </summary>
        private void Datatype_Changed()
        {
            DatatypeChanged?.Invoke();
        }

        /// <summary>
        /// Method is called when a navigation is requested. Fires the <see cref="NavigateRequested"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNavigateRequested(object sender, Page e)
        {
            NavigateRequested?.Invoke(sender, e);
        }

        #endregion Events

        #region Weak Reference Set Event Handlers

        /// <summary>
        /// Method initializes the event handling.
        /// </summary>
        private void InitializeEventHandlers()
        {
            // Navigation requests from the nested editors are passed on by this page so its host
            // can show the requested page. The string, octet string and reference editors are
            // wired only for change notification.
            _uIntegerEditor.NavigateRequested += OnNavigateRequested;
            _integerEditor.NavigateRequested += OnNavigateRequested;
            _floatEditor.NavigateRequested += OnNavigateRequested;
            _booelanEditor.NavigateRequested += OnNavigateRequested;

            // A change in any nested base-type editor is reported as a change of the array.
            _booelanEditor.DatatypeChanged += Datatype_Changed;
            _floatEditor.DatatypeChanged += Datatype_Changed;
            _integerEditor.DatatypeChanged += Datatype_Changed;
            _uIntegerEditor.DatatypeChanged += Datatype_Changed;
            _stringEditor.DatatypeChanged += Datatype_Changed;
            _octetStringEditor.DatatypeChanged += Datatype_Changed;
            _datatypeRefEditor.DatatypeChanged += Datatype_Changed;

        }
        #endregion Weak Reference Set Event Handlers

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="ArrayEditorPage"/> instance.
        /// </summary>
        /// <param name="datatypeCollection"></param>
        public ArrayEditorPage(List<Datatype_t> datatypeCollection)
        {
            // InitializeComponent must run first, because SetDatatype below uses
            // ComboboxDatatypes, and that control is created here.
            this.InitializeComponent();
            InitializeEventHandlers();

            // The reference selector is shown for index 8 and above.
            _datatypeRefEditor.DatatypeCollection = datatypeCollection;

            // The default is an array of one UInteger_t element. SetDatatype then selects index 2,
            // which shows the UInteger editor.
            _arrayViewModel = new ArrayViewModel_t(new Array_t(1, new UInteger_t()));
            // default
            SetDatatype(_arrayViewModel.ArrayModel);

            // SetDatatype replaced _arrayViewModel with a new wrapper, so the page is bound to
            // that instance here.
            this.DataContext = _arrayViewModel;
        }

        #endregion Constructors


        /// <summary>
        /// Flag to indicate if the editor is called to edit an existing object.
        /// </summary>
        private readonly bool _isEditing = false;

        /// <summary>
        /// Holds the user interface bound view model.
        /// </summary>
        private ArrayViewModel_t _arrayViewModel = null;

        /// <summary>
        /// Holds the boolean editor.
        /// </summary>
        private BooleanEditor _booelanEditor = new BooleanEditor();

        /// <summary>
        /// Holds the integer editor.
        /// </summary>
        private NumericTypeEditor _integerEditor = new NumericTypeEditor();

        /// <summary>
        /// Holds the UInteger editor.
        /// </summary>
        private NumericTypeEditor _uIntegerEditor = new NumericTypeEditor(new UInteger_t());

        /// <summary>
        /// Holds the float32 editor.
        /// </summary>
        private NumericTypeEditor _floatEditor = new NumericTypeEditor(new Float32_t());

        /// <summary>
        /// Holds the string editor.
        /// </summary>
        private StringEditor _stringEditor = new StringEditor();

        /// <summary>
        /// Holds the octet string editor.
        /// </summary>
        private OctetStringEditor _octetStringEditor = new OctetStringEditor();

        /// <summary>
        /// Holds the data type reference selector.
        /// </summary>
        private DatatypeRefSelector _datatypeRefEditor = new DatatypeRefSelector(isDefaultValueConfigurable: true);

        #region Interface Implementations

        /// <summary>
        /// Resets the editor and thus clears all set datatype information.
        /// </summary>
        public void ResetEditor()
        {
            // Only the array model and its binding are replaced. The nested editors and the
            // combobox selection keep their state, and GetDatatype still reads from whichever
            // editor is selected.
            _arrayViewModel = new ArrayViewModel_t(new Array_t(1, new UInteger_t()));
            this.DataContext = _arrayViewModel;
        }

        /// <summary>
        /// Returns the editor's generated array datatype.
        /// </summary>
        /// <returns></returns>
        public Datatype_t GetDatatype()
        {
            // clear DatatypeRef
            _arrayViewModel.ArrayModel.DatatypeRef = null;

            // These indices must match the item order of ComboboxDatatypes: 0 Boolean, 1 Integer,
            // 2 UInteger, 3 Float32, 4 String, 5 OctetString, 6 Time, 7 TimeSpan, and any other
            // value means a datatype reference. SetDatatype and ComboboxDatatypes_SelectionChanged
            // use the same mapping.
            if (ComboboxDatatypes.SelectedIndex == 0)
            {
                // The "as" cast yields null if the editor returns something other than a
                // SimpleDatatype_t, and BaseType is then set to null.
                _arrayViewModel.ArrayModel.BaseType = _booelanEditor.GetDatatype() as SimpleDatatype_t;
            }
            else
            if (ComboboxDatatypes.SelectedIndex == 1)
            {
                _arrayViewModel.ArrayModel.BaseType = _integerEditor.GetDatatype() as SimpleDatatype_t;
            }
            else
            if (ComboboxDatatypes.SelectedIndex == 2)
            {
                _arrayViewModel.ArrayModel.BaseType = _uIntegerEditor.GetDatatype() as SimpleDatatype_t;
            }
            else
            if (ComboboxDatatypes.SelectedIndex == 3)
            {
                _arrayViewModel.ArrayModel.BaseType = _floatEditor.GetDatatype() as SimpleDatatype_t;
            }
            else
            if (ComboboxDatatypes.SelectedIndex == 4)
            {
                _arrayViewModel.ArrayModel.BaseType = _stringEditor.GetDatatype() as SimpleDatatype_t;
            }
            else
            if (ComboboxDatatypes.SelectedIndex == 5)
            {
                _arrayViewModel.ArrayModel.BaseType = _octetStringEditor.GetDatatype() as SimpleDatatype_t;
            }
            else
            if (ComboboxDatatypes.SelectedIndex == 6)
            {
                // Time and TimeSpan have no settings, so a new instance is created on every call.
                _arrayViewModel.ArrayModel.BaseType = new Time_t();
            }
            else
            if (ComboboxDatatypes.SelectedIndex == 7)
            {
                _arrayViewModel.ArrayModel.BaseType = new TimeSpan_t();
            }
            else
            {
                // This branch also handles index -1, when nothing is selected. In that case the
                // result comes from the reference selector.
                _arrayViewModel.ArrayModel.DatatypeRef = _datatypeRefEditor.GetDatatypeRef();
            }

            // The array the view model wraps is returned itself, not a copy, so later edits on
            // this page change the returned object.
            return _arrayViewModel.ArrayModel;
        }

        /// <summary>
        /// Sets the editor to edit the provided datatype.
        /// </summary>
        /// <param name="datatype"></param>
        public void SetDatatype(Datatype_t datatype)
        {
            // Datatypes that are not Array_t are ignored, and the editor stays as it was.
            if (datatype is Array_t array)
            {
                // When a datatype reference is set, it takes precedence over BaseType.
                if (array.DatatypeRef != null)
                {
                    // The caller's array is wrapped directly, so edits on this page change the
                    // caller's object.
                    _arrayViewModel = new ArrayViewModel_t(array);
                    _datatypeRefEditor.SetDatatypeRef(array.DatatypeRef);
                    // Setting SelectedIndex raises SelectionChanged, which puts the reference
                    // selector into FrameDatatype.
                    ComboboxDatatypes.SelectedIndex = 8;
                }
                else
                {
                    _arrayViewModel = new ArrayViewModel_t(array);

                    if (array.BaseType is Boolean_t boolean)
                    {
                        // Each base-type editor is loaded before the index is set, so it is
                        // already filled in when SelectionChanged puts it into the frame.
                        _booelanEditor.SetDatatype(boolean);
                        ComboboxDatatypes.SelectedIndex = 0;
                    }
                    else
                    if (array.BaseType is Integer_t integer)
                    {
                        _integerEditor.SetDatatype(integer);
                        ComboboxDatatypes.SelectedIndex = 1;
                    }
                    else
                    if (array.BaseType is UInteger_t uinteger)
                    {
                        _uIntegerEditor.SetDatatype(uinteger);
                        ComboboxDatatypes.SelectedIndex = 2;
                    }
                    else
                    if (array.BaseType is Float32_t float32)
                    {
                        _floatEditor.SetDatatype(float32);
                        ComboboxDatatypes.SelectedIndex = 3;
                    }
                    else
                    if (array.BaseType is String_t astring)
                    {
                        _stringEditor.SetDatatype(astring);
                        ComboboxDatatypes.SelectedIndex = 4;
                    }
                    else
                    if (array.BaseType is OctetString_t octetString)
                    {
                        _octetStringEditor.SetDatatype(octetString);
                        ComboboxDatatypes.SelectedIndex = 5;
                    }
                    else
                    if (array.BaseType is Time_t)
                    {
                        // Time and TimeSpan carry no editable settings, so only the selection
                        // changes.
                        ComboboxDatatypes.SelectedIndex = 6;
                    }
                    else
                    if (array.BaseType is TimeSpan_t)
                    {
                        ComboboxDatatypes.SelectedIndex = 7;
                    }
                }

                // The DataContext must be set again because _arrayViewModel now refers to a new
                // instance.
                this.DataContext = _arrayViewModel;
            }
        }

        #endregion Interface Implementations

        #region Player Methods

        /// <summary>
        /// Navigates to the previous page.
        /// </summary>
        private void NavigateBack()
        {
            // NavigationService is null while the page is not hosted in a frame or navigation
            // window.
            if (this.NavigationService != null)
            {
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
        }

        #endregion Player Methods

        #region Combobox Datatypes

        /// <summary>
        /// Event is fired when the user selection in the datatype combobox changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboboxDatatypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and the frame then keeps its
            // current content.
            if (ComboboxDatatypes.SelectedIndex > -1)
            {
                if (ComboboxDatatypes.SelectedIndex == 0)
                {
                    
                    FrameDatatype.Content = _booelanEditor;
                }
                else
                if (ComboboxDatatypes.SelectedIndex == 1)
                {
                    FrameDatatype.Content = _integerEditor;
                }
                else
                if (ComboboxDatatypes.SelectedIndex == 2)
                {
                    FrameDatatype.Content = _uIntegerEditor;
                }
                else
                if (ComboboxDatatypes.SelectedIndex == 3)
                {
                    FrameDatatype.Content = _floatEditor;
                }
                else
                if (ComboboxDatatypes.SelectedIndex == 4)
                {
                    FrameDatatype.Content = _stringEditor;
                }
                else
                if (ComboboxDatatypes.SelectedIndex == 5)
                {
                    FrameDatatype.Content = _octetStringEditor;
                }
                else
                if (ComboboxDatatypes.SelectedIndex == 6)
                {
                    // Time and TimeSpan have no editor, so the frame is emptied.
                    FrameDatatype.Content = null;
                }
                else
                if (ComboboxDatatypes.SelectedIndex == 7)
                {
                    FrameDatatype.Content = null;
                }
                else
                {
                    // Every index from 8 upward shows the reference selector, which matches the
                    // fallback branch in GetDatatype.
                    FrameDatatype.Content = _datatypeRefEditor;
                }
            }
        }
        #endregion Combobox Datatypes
    }
}
