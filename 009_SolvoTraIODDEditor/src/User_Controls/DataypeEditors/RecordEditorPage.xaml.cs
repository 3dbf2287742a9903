/*
 * Edits a record datatype as a grid of record items plus a bit length and a subindex-access flag.
 * A RecordViewModel_t wraps the record being edited and is the page's DataContext; it is rebuilt
 * on construction, reset and SetDatatype. Adding and editing items navigates to a
 * RecordItemEditorPage through NavigateRequested, and that page changes the shared view model.
 * GetDatatype then assembles a new Record_t from the view model, with items sorted by subindex.
 * The page also keeps text ids unique when a grid edit renames a shared name or description.
 */
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Interaction logic for RecordEditorPage.xaml
    /// </summary>
    public partial class RecordEditorPage : Page, INavigablePage, IDatatypeEditor
    {
        #region Data members

        private RecordViewModel_t _recordViewModel;
        private List<Datatype_t> _datatypeCollection;
        private bool _isDefaultValueEnabled;

        #endregion

        #region Event Handler

        public event EventHandler<Page> NavigateRequested;
        public event OnDatatypeChanged DatatypeChanged;

        #endregion

        #region Constructor(s)

        public RecordEditorPage(List<Datatype_t> datatypeCollection, bool isDefaultValueEnabled = false)
        {
            InitializeComponent();
            _isDefaultValueEnabled = isDefaultValueEnabled;
            _datatypeCollection = datatypeCollection;
            // The same constructor receives Bitlength in GetDatatype, so a fresh record starts
            // with a bit length of 8 and no items.
            _recordViewModel = new RecordViewModel_t(new Record_t(8), datatypeCollection);
            this.DataContext = _recordViewModel;
        }

        #endregion

        #region Interface implementations

        public void ResetEditor()
        {
            _recordViewModel = new RecordViewModel_t(new Record_t(8), _datatypeCollection);
            this.DataContext = _recordViewModel;
        }

        public Datatype_t GetDatatype()
        {
            // Returns a new record each time, so changes the caller makes to the result do not
            // flow back into the editor.
            var recordType = new Record_t(_recordViewModel.Bitlength);
            recordType.SubindexAccessSupported = _recordViewModel.SubindexAccessSupported;
            
            // Items are ordered by subindex here, so grid order and clone order do not matter. For
            // example, grid subindices 3, 1 and 2 produce items 1, 2, 3.
            foreach (RecordItemViewModel_t recordItemViewModel in _recordViewModel.RecordItems.OrderBy(x => x.Subindex))
            {
                recordType.RecordItems.Add(recordItemViewModel.RecordItemModel);
            }

            return recordType;
        }

        public void SetDatatype(Datatype_t datatype)
        {
            // Anything other than a Record_t is ignored and the current view model is kept.
            if (datatype is Record_t record)
            {
                _recordViewModel = new RecordViewModel_t(record, _datatypeCollection);
                this.DataContext = _recordViewModel;
            }
        }

        #endregion

        #region Private event handlers

        private void ButtonRemoveRecordItem_OnClick(object sender, RoutedEventArgs e)
        {
            if (DataGridRecordItems.SelectedItem is RecordItemViewModel_t recordItem)
            {
                // This removes the item only from the view model's collection; the removal appears
                // in the result of the next GetDatatype call.
                _recordViewModel.RecordItems.Remove(recordItem);
                DatatypeChanged?.Invoke();
            }
        }

        private void ButtonNewRecordItem_OnClick(object sender, RoutedEventArgs e)
        {
            var recordItemEditorPage = new RecordItemEditorPage(_recordViewModel, _datatypeCollection,_isDefaultValueEnabled);
            // Adding the event's current value forwards only the handlers attached at this moment,
            // because delegates are immutable; if none are attached, nothing is forwarded.
            recordItemEditorPage.DatatypeChanged += DatatypeChanged;

            // The sender is null; the hosting container is expected to show the page passed as the
            // argument.
            NavigateRequested?.Invoke(null, recordItemEditorPage);
        }

        private void ButtonEditRecordItem_OnClick(object sender, RoutedEventArgs e)
        {
            if (DataGridRecordItems.SelectedItem is RecordItemViewModel_t recordItem)
            {
                var recordItemEditorPage = new RecordItemEditorPage(_recordViewModel, recordItem, _datatypeCollection,_isDefaultValueEnabled);
                recordItemEditorPage.DatatypeChanged += DatatypeChanged;

                NavigateRequested?.Invoke(null, recordItemEditorPage);
            }
        }

        private void ButtonCloneRecordItem_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridRecordItems.SelectedItem is RecordItemViewModel_t recordItem)
            {
                // Utility.Clone supplies the copy, so the new grid row is backed by a different
                // RecordItem_t from the selected one.
                RecordItem_t clone = IOLink.IODD.Helper.Utility.Clone<RecordItem_t>(recordItem.RecordItemModel);
                
                RecordItemViewModel_t clonedRecordItem = new RecordItemViewModel_t(clone, _datatypeCollection);
                _recordViewModel.RecordItems.Add(clonedRecordItem);

                DatatypeChanged?.Invoke();
            }

        }

        private void UserInterface_Changed(object sender, EventArgs e)
        {
            DatatypeChanged?.Invoke();
        }

        private void DataGridRecordItems_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            BindingExpression be = null;
            if (e.EditAction == DataGridEditAction.Commit)
            {
                if (e.Column is DataGridBoundColumn dataGridBoundColumn)
                {
                    // The binding path of the edited column identifies which property was changed,
                    // for example "Name" or "Description".
                    string propertyName = ((Binding)dataGridBoundColumn.Binding).Path.Path;
                    int row = e.Row.GetIndex();

                    // The row index is looked up in the grid's Items, which matches the visible
                    // order of rows.
                    RecordItemViewModel_t item = DataGridRecordItems.Items[row] as RecordItemViewModel_t;
                    switch (propertyName)
                    {
                        case "Name":
                            {
                                TextBox txt = e.EditingElement as TextBox;
                                be = txt.GetBindingExpression(TextBox.TextProperty);
                                // Only a real change to non-empty text on an item that has a Name
                                // text reference is checked.
                                if (!txt.Text.Equals(item.Name) && !string.IsNullOrEmpty(txt.Text) && item.RecordItemModel.Name != null)
                                {
                                    // When the text id is shared by several references, a new "T_"
                                    // id is assigned before the text is written, so the rename
                                    // does not change the other references.
                                    if (TextRefCounter.HasMultiReference(item.RecordItemModel.Name.TextId))
                                    {
                                        item.RecordItemModel.Name.TextId = IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
                                    }
                                }
                            }
                            break;
                        case "Description":
                            {
                                TextBox txt = e.EditingElement as TextBox;
                                be = txt.GetBindingExpression(TextBox.TextProperty);
                                if (!txt.Text.Equals(item.Description) && !string.IsNullOrEmpty(txt.Text) && item.RecordItemModel.Description != null)
                                {
                                    // Unlike the Name case, this also checks the text id for null
                                    // before looking up its reference count.
                                    if (item.RecordItemModel.Description.TextId != null && TextRefCounter.HasMultiReference(item.RecordItemModel.Description.TextId))
                                    {
                                        item.RecordItemModel.Description.TextId = IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            // Pushes the edited text right away, after any id reassignment, so the new text goes
            // under the new id; for cancelled edits or other columns be stays null and nothing is
            // pushed here.
            be?.UpdateSource();

        }

        private void DataGridRecordItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }



        #endregion

        #region Classes
        [Serializable]
        public class RecordViewModel_t : ViewModelBase_t
        {
            #region Data Members
            private Record_t _recordType;

            #endregion

            #region Properties
            public ushort Bitlength
            {
                get => _recordType.BitLength;
                set
                {
                    // Notifies only on real changes, so bindings that write back an equal value
                    // raise no change.
                    if (value != _recordType.BitLength)
                    {
                        _recordType.BitLength = value;
                        OnPropertyChanged(nameof(Bitlength));
                    }
                }
            }
            public bool SubindexAccessSupported
            {
                get => _recordType.SubindexAccessSupported;
                set
                {
                    if (value != _recordType.SubindexAccessSupported)
                    {
                        _recordType.SubindexAccessSupported = value;
                        OnPropertyChanged(nameof(SubindexAccessSupported));
                    }
                }
            }
            /// <summary>
            /// Changing this collection does not change the wrapped record's item list; GetDatatype
            /// reads the items from here.
            /// </summary>
            public ObservableCollection<RecordItemViewModel_t> RecordItems { get; } = new ObservableCollection<RecordItemViewModel_t>();

            #endregion

            #region Constructor(s)
            public RecordViewModel_t(Record_t recordType, List<Datatype_t> dataTypeCollection)
            {
                // A null record fails immediately instead of failing later inside the property
                // getters.
                _recordType = recordType ?? throw new ArgumentNullException(nameof(recordType));
                foreach (var recordItem in recordType.RecordItems)
                {
                    RecordItems.Add(new RecordItemViewModel_t(recordItem, dataTypeCollection));
                }
            }
            #endregion
        }
        #endregion
    }
}
