/*
 * Edits one record item of a record on a navigation page, working either on a deep copy of an
 * existing item or on a new one, and writes the result into the record's item list only on Save.
 * The combobox index decides everything: 0 to 5 map to the embedded simple-type editors, 6 and 7
 * to Time and TimeSpan with no editor, and 8 to the datatype reference selector.
 * SetSimpleDatatype, GetSimpleDatatype and the SelectionChanged handler must keep this mapping
 * identical. Save checks the subindex for duplicates, may ask the user, then replaces or adds the
 * item, sorts the list, navigates back and raises DatatypeChanged, but only on paths where no
 * question was asked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Views.Pages;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Interaction logic for RecordItemEditorPage.xaml
    /// </summary>
    public partial class RecordItemEditorPage : Page, Interfaces.INavigablePage
    {
        /* private members */

        private readonly RecordEditorPage.RecordViewModel_t _recordViewModel;
        /// <summary>
        /// True when the page edits an existing item; Save uses it to choose between replacing
        /// _originalRecordItem and adding a new item.
        /// </summary>
        private readonly Boolean _isEditing;
        /// <summary>
        /// The item as it sits in the record's list. It is not modified here and serves only as the
        /// key for ReplaceItem and as the source of the old subindex; null when adding.
        /// </summary>
        private readonly RecordItemViewModel_t _originalRecordItem;
        /// <summary>
        /// The working copy bound as DataContext. All edits land here, so leaving with Back changes
        /// nothing in the record's list.
        /// </summary>
        private readonly RecordItemViewModel_t _recordItemViewModel;

        /* public members */

        public event EventHandler<Page> NavigateRequested;

        /// <summary>
        /// Invoked at the end of Save only when the item was stored without a duplicate-subindex
        /// question; after a Yes answer to that question it is not raised.
        /// </summary>
        public Interfaces.OnDatatypeChanged DatatypeChanged;

        /* private members */

        BooleanEditor _booelanEditor = new BooleanEditor();
        /// <summary>
        /// Each editor is created once per page and reused when the combobox switches back to it,
        /// so values typed into it are kept.
        /// </summary>
        NumericTypeEditor _integerEditor = new NumericTypeEditor(new Integer_t());
        NumericTypeEditor _uIntegerEditor = new NumericTypeEditor(new UInteger_t());
        NumericTypeEditor _floatEditor = new NumericTypeEditor(new Float32_t());
        StringEditor _stringEditor = new StringEditor();
        OctetStringEditor _octetStringEditor = new OctetStringEditor();
        /// <summary>
        /// The reference selector is always created with a configurable default value, whatever
        /// canHaveDefaultValue says.
        /// </summary>
        DatatypeRefSelector _datatypeRefEditor = new DatatypeRefSelector(isDefaultValueConfigurable: true);

        /// <summary>
        /// constructor for editing a record item
        /// </summary>
        /// <param name="recordViewModel"></param>
        /// <param name="recordItem"></param>
        /// <param name="datatypeCollection"></param>
        public RecordItemEditorPage(RecordEditorPage.RecordViewModel_t recordViewModel,
                                    RecordItemViewModel_t recordItem,
                                    List<Datatype_t> datatypeCollection,
                                    Boolean canHaveDefaultValue = false)
        {
            InitializeComponent();
            // Subscribes to the sub-editors' navigation requests so their sub-pages reach this
            // page's listeners.
            InitializeEventHandlers();

            //keep storage vars
            _isEditing = true;
            _recordViewModel = recordViewModel;
            _originalRecordItem = recordItem;

            //datatype refs references the datatype collection
            _datatypeRefEditor.DatatypeCollection = datatypeCollection;

            //deep copy of the record item
            _recordItemViewModel = IOLink.IODD.Helper.Utility.Clone(recordItem);
            // The clone is what gets edited and bound, so canceling leaves recordItem and the list
            // untouched; the default-value flag is set on the copy only.
            _recordItemViewModel.IsDefaultValueEnabled = canHaveDefaultValue;

            //set the data cotext
            DataContext = _recordItemViewModel;

            //satisfy the text ref controls
            TextBoxName.InitializeDataContext(_recordItemViewModel.RecordItemModel.Name);
            TextBoxDescription.InitializeDataContext(_recordItemViewModel.RecordItemModel.Description);

            //display the datatype
            if (_recordItemViewModel.RecordItemModel.DatatypeRef != null)
            {
                //set the datatype ref
                ComboboxDatatypes.SelectedIndex = 8;
                // Index 8 is the reference entry; a non-null DatatypeRef takes precedence over any
                // SimpleDatatype still stored on the item.
                _datatypeRefEditor.SetDatatypeRef(_recordItemViewModel.RecordItemModel.DatatypeRef);
            }
            else
            {
                //display the simple datatype
                SetSimpleDatatype(_recordItemViewModel.RecordItemModel.SimpleDatatype);
            }
        }

        /// <summary>
        /// constructor for adding a record item
        /// </summary>
        /// <param name="recordViewModel"></param>
        /// <param name="datatypeCollection"></param>
        public RecordItemEditorPage(RecordEditorPage.RecordViewModel_t recordViewModel,
                                    List<Datatype_t> datatypeCollection,
                                    Boolean canHaveDefaultValue = false)
        {
            InitializeComponent();
            InitializeEventHandlers();

            //keep storage vars
            _isEditing = false;
            _recordViewModel = recordViewModel;
            // Null marks add mode; Save never reads it then, because _isEditing is false.
            _originalRecordItem = null;

            //datatype refs references the datatype collection
            _datatypeRefEditor.DatatypeCollection = datatypeCollection;

            //create a new record item
            _recordItemViewModel = new RecordItemViewModel_t(recordItem: new RecordItem_t(),
                                                             dataTypeCollection: datatypeCollection);
            _recordItemViewModel.IsDefaultValueEnabled = canHaveDefaultValue;

            //set the data cotext
            DataContext = _recordItemViewModel;

            //satisfy the text ref controls
            TextBoxName.InitializeDataContext(_recordItemViewModel.RecordItemModel.Name);
            TextBoxDescription.InitializeDataContext(_recordItemViewModel.RecordItemModel.Description);

            //display the datatype
            if (_recordItemViewModel.RecordItemModel.DatatypeRef != null)
            {
                //set the datatype ref
                ComboboxDatatypes.SelectedIndex = 8;
                // Same display logic as the editing constructor; for a fresh item the branch
                // depends on the defaults of RecordItem_t.
                _datatypeRefEditor.SetDatatypeRef(_recordItemViewModel.RecordItemModel.DatatypeRef);
            }
            else
            {
                //display the simple datatype
                SetSimpleDatatype(_recordItemViewModel.RecordItemModel.SimpleDatatype);
            }
        }

        /// <summary>
        /// Only the integer, unsigned, float and boolean editors are subscribed here; the string,
        /// octet string and reference editors do not forward navigation requests through this page.
        /// </summary>
        void InitializeEventHandlers()
        {
            //event bubbling eventhandlers 
            _uIntegerEditor.NavigateRequested += OnNavigateRequested;
            _integerEditor.NavigateRequested += OnNavigateRequested;
            _floatEditor.NavigateRequested += OnNavigateRequested;
            _booelanEditor.NavigateRequested += OnNavigateRequested;
        }

        /* private methods */

        private void NavigateBack()
        {
            // Listeners get a null sender and the page currently shown, before GoBack runs.
            NavigateRequested?.Invoke(null, NavigationService.Content as Page);

            if (NavigationService != null && NavigationService.CanGoBack)
                NavigationService.GoBack();
        }

        /// <summary>
        /// Inverse of GetSimpleDatatype: selects the editor and combobox index for a datatype. Time
        /// and TimeSpan only select their index because they have no editor; any other type,
        /// including null, leaves the selection as it was.
        /// </summary>
        private void SetSimpleDatatype(Datatype_t datatype)
        {
            if(datatype is Boolean_t)
            {
                _booelanEditor.SetDatatype((Boolean_t)datatype);
                ComboboxDatatypes.SelectedIndex = 0;
                return;
            }

            if(datatype is Integer_t)
            {
                _integerEditor.SetDatatype((Integer_t)datatype);
                ComboboxDatatypes.SelectedIndex = 1;
                return;
            }

            if (datatype is UInteger_t)
            {
                _uIntegerEditor.SetDatatype((UInteger_t)datatype);
                ComboboxDatatypes.SelectedIndex = 2;
                return;
            }

            if (datatype is Float32_t)
            {
                _floatEditor.SetDatatype((Float32_t)datatype);
                ComboboxDatatypes.SelectedIndex = 3;
                return;
            }

            if (datatype is String_t)
            {
                _stringEditor.SetDatatype((String_t)datatype);
                ComboboxDatatypes.SelectedIndex = 4;
                return;
            }

            if (datatype is OctetString_t)
            {
                _octetStringEditor.SetDatatype((OctetString_t)datatype);
                ComboboxDatatypes.SelectedIndex = 5;
                return;
            }

            if (datatype is Time_t)
            {
                ComboboxDatatypes.SelectedIndex = 6;
                return;
            }

            if(datatype is IOLink.IODD.Datatypes.TimeSpan_t)
            {
                ComboboxDatatypes.SelectedIndex = 7;
                return;
            }
        }

        /// <summary>
        /// Reads the datatype from the editor matching the selected index, e.g. index 2 returns
        /// whatever the unsigned editor holds. Any index outside 0 to 7, such as -1 with nothing
        /// selected, falls through to a new UInteger_t; the as-cast gives null if an editor returns
        /// a non-simple type.
        /// </summary>
        private SimpleDatatype_t GetSimpleDatatype()
        {
            if (ComboboxDatatypes.SelectedIndex == 0)
            {
                return _booelanEditor.GetDatatype() as SimpleDatatype_t;
            }

            if (ComboboxDatatypes.SelectedIndex == 1)
            {
                return _integerEditor.GetDatatype() as SimpleDatatype_t;
            }

            if (ComboboxDatatypes.SelectedIndex == 2)
            {
                return _uIntegerEditor.GetDatatype() as SimpleDatatype_t; ;
            }

            if (ComboboxDatatypes.SelectedIndex == 3)
            {
                return _floatEditor.GetDatatype() as SimpleDatatype_t;
            }

            if (ComboboxDatatypes.SelectedIndex == 4)
            {
                return _stringEditor.GetDatatype() as SimpleDatatype_t;
            }

            if (ComboboxDatatypes.SelectedIndex == 5)
            {
                return _octetStringEditor.GetDatatype() as SimpleDatatype_t;
            }

            if (ComboboxDatatypes.SelectedIndex == 6)
            {
                return new Time_t();
            }

            if (ComboboxDatatypes.SelectedIndex == 7)
            {
                return new IOLink.IODD.Datatypes.TimeSpan_t();
            }

            return new UInteger_t();
        }

        /// <summary>
        /// Passes sub-editor requests on with their original sender and page.
        /// </summary>
        private void OnNavigateRequested(object sender, Page e)
        {
            //forward private pages
            NavigateRequested?.Invoke(sender, e);
        }

        /* control event handlers */

        private void TextRefSelectorButton_Click(object sender, RoutedEventArgs e)
        {
            //determine the textref texbox
            var textbox = ((Button)sender).Name.Equals("ButtonSelectName") ? TextBoxName : TextBoxDescription;

            //navigate to the text ref selector
            NavigationService?.Navigate(new TextRefSelectorPage(textRefTextBox: textbox));
        }

        /// <summary>
        /// Writes name, description and datatype into the working copy, then stores it according to
        /// the subindex. Editing with an unchanged subindex replaces directly; a changed or new
        /// subindex that already exists prompts the user, where Yes stores a second item with that
        /// subindex and No keeps the page open with the copy already updated.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (!TextBoxName.HasValue)
            {
                // Returns before anything is written, so the working copy stays as it was.
                MessageBox.Show("The record item's name is mandatory.", "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            //refresh the record item
            _recordItemViewModel.RecordItemModel.Name = TextBoxName.TextRef;
            _recordItemViewModel.RecordItemModel.Description = TextBoxDescription.TextRef;
            
            //get the datatype from the editors
            if (ComboboxDatatypes.SelectedIndex == 8)
            {
                //datatyperef
                _recordItemViewModel.RecordItemModel.DatatypeRef = _datatypeRefEditor.GetDatatypeRef();
            }
            else
            {
                //remove the datatyperef
                _recordItemViewModel.RecordItemModel.DatatypeRef = null;

                //simpledatatype
                _recordItemViewModel.RecordItemModel.SimpleDatatype = GetSimpleDatatype();
            }

            //first validate the record items subindex
            if (_isEditing)
            {
                // An unchanged subindex skips the duplicate check, because the only match would be
                // the original item itself.
                if(_recordItemViewModel.Subindex != _originalRecordItem.Subindex)
                {
                    // The original item is still in the list, but its subindex differs from the
                    // edited one here, so any match is a different item.
                    if (_recordViewModel.RecordItems.ExistsEx(x => x.Subindex == _recordItemViewModel.Subindex))
                    {
                        //ask whether to add it anyway or cancel
                        var result = MessageBox.Show(
                            "The record item collection already contains an item with this subindex.\nDo you want to add it?",
                            "Question",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question
                        );

                        // Yes replaces the original despite the clash, leaving two items with the
                        // same subindex.
                        if (result == MessageBoxResult.Yes)
                        {
                            //replace the original record item
                            _recordViewModel.RecordItems.ReplaceItem(_originalRecordItem, _recordItemViewModel);

                            //sort all items
                            _recordViewModel.RecordItems.Sort();

                            //navigate back
                            NavigateBack();
                        }
                        // Returns for both answers, so DatatypeChanged is skipped on this path; on
                        // No the page stays open for another attempt.
                        return;
                    }
                    else
                    {
                        //replace the original record item
                        _recordViewModel.RecordItems.ReplaceItem(_originalRecordItem, _recordItemViewModel);

                        //sort all items
                        _recordViewModel.RecordItems.Sort();

                        //navigate back
                        NavigateBack();
                    }
                }
                else
                {
                    //replace the original record item
                    _recordViewModel.RecordItems.ReplaceItem(_originalRecordItem, _recordItemViewModel);

                    //sort all items
                    _recordViewModel.RecordItems.Sort();

                    //navigate back
                    NavigateBack();
                }
            }
            else
            {
                // In add mode any match is a clash, because the new item is not in the list yet.
                if (_recordViewModel.RecordItems.ExistsEx(x => x.Subindex == _recordItemViewModel.Subindex)) 
                {
                    //ask whether to add it anyway or cancel
                    var result = MessageBox.Show(
                        "The record item collection already contains an item with this subindex.\nDo you want to add it?",
                        "Question",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question
                    );

                    // Yes adds the item alongside the existing one with the same subindex.
                    if (result == MessageBoxResult.Yes)
                    {
                        //add without overwriting
                        _recordViewModel.RecordItems.Add(_recordItemViewModel);

                        //sort all items
                        _recordViewModel.RecordItems.Sort();

                        //navigate back
                        NavigateBack();
                    }

                    // As in editing, DatatypeChanged is not raised after the question, whichever
                    // answer was given.
                    return;
                }
                else
                {
                    //add without overwriting
                    _recordViewModel.RecordItems.Add(_recordItemViewModel);

                    //sort all items
                    _recordViewModel.RecordItems.Sort();

                    //navigate back
                    NavigateBack();
                }
            }

            //raise the notification
            DatatypeChanged?.Invoke();
        }

        /// <summary>
        /// Leaves without storing; the working copy is discarded and the record's list keeps its
        /// previous content.
        /// </summary>
        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            //navigate back
            NavigateBack();
        }

        /// <summary>
        /// Shows the editor for the chosen index in the frame; an index of -1, a cleared selection,
        /// leaves the frame as it is.
        /// </summary>
        private void ComboboxDatatypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboboxDatatypes.SelectedIndex > -1)
            {
                if (ComboboxDatatypes.SelectedIndex == 0)
                {
                    FrameDatatype.Content = _booelanEditor;
                    return;
                }

                if (ComboboxDatatypes.SelectedIndex == 1)
                {
                    FrameDatatype.Content = _integerEditor;
                    return;
                }

                if (ComboboxDatatypes.SelectedIndex == 2)
                {
                    FrameDatatype.Content = _uIntegerEditor;
                    return;
                }

                if (ComboboxDatatypes.SelectedIndex == 3)
                {
                    FrameDatatype.Content = _floatEditor;
                    return;
                }

                if (ComboboxDatatypes.SelectedIndex == 4)
                {
                    FrameDatatype.Content = _stringEditor;
                    return;
                }

                if (ComboboxDatatypes.SelectedIndex == 5)
                {
                    FrameDatatype.Content = _octetStringEditor;
                    return;
                }

                if (ComboboxDatatypes.SelectedIndex == 6)
                {
                    // Time has no settings to edit, so the frame is emptied.
                    FrameDatatype.Content = null;
                    return;
                }

                if (ComboboxDatatypes.SelectedIndex == 7)
                {
                    // TimeSpan likewise has no editor.
                    FrameDatatype.Content = null;
                    return;
                }

                // Any index above 7 shows the reference selector; Save treats only index 8 as a
                // reference.
                FrameDatatype.Content = _datatypeRefEditor;
            }
        }
    }
}
