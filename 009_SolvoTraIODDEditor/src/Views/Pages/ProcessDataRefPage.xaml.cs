/*
 * Lets the user add or edit one process data reference entry in a shared observable collection.
 * The constructor that is used decides the mode: add mode starts from an empty view model, while
 * edit mode keeps the original entry and binds a clone made from it. The process data id combo box
 * is filled once at construction. When it loses focus, the record item combo box is refilled with
 * the subindexes of the chosen process data's record. Save validates the inputs, checks for a
 * duplicate ProcessDataId and Subindex pair, updates the collection, and raises OnClose with true;
 * Cancel raises it with false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;

using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaction logic for ProcessDataRefPage.xaml
    /// </summary>
    public partial class ProcessDataRefPage : Page
    {
        #region Fields

        /// <summary>
        /// Source for the id combo box and for the id lookup when that box loses focus; Datatype_t
        /// entries are searched by id to resolve DatatypeRef.
        /// </summary>
        private readonly List<ProcessDataInOut_t> _processDataCollection;
        private readonly List<Datatype_t> _datatypeCollection;
        private readonly ObservableCollection<ProcessDataRefViewModel_t> _processDataRefCollection;

        /// <summary>
        /// Process data matched by the id text when the id box last lost focus, or null when the
        /// text is empty or matches no Id.
        /// </summary>
        private ProcessDataInOut_t _selectedProcessData;

        /// <summary>
        /// The object bound as DataContext; Save adds it to the collection or puts it in place of
        /// the original.
        /// </summary>
        private readonly ProcessDataRefViewModel_t _processDataRefViewModel;
        /// <summary>
        /// Null in add mode; in edit mode it is the collection item that Save replaces and compares
        /// against.
        /// </summary>
        private readonly ProcessDataRefViewModel_t _originalProcessDataRefViewModel;

        #endregion

        #region Properties

        public bool IsEditing
        {
            // Only the editing constructor assigns a non-null original, so this flag tells the two
            // modes apart.
            get => _originalProcessDataRefViewModel != null;
        }

        #endregion

        #region Events

        /// <summary>
        /// The sender is always null; the argument is true after a successful save and false on
        /// cancel.
        /// </summary>
        public event EventHandler<bool?> OnClose;

        #endregion

        #region Constructor

        /// <summary>
        /// Add mode; missing lists become empty ones, which leaves the id combo box empty.
        /// </summary>
        public ProcessDataRefPage
        (
            ObservableCollection<ProcessDataRefViewModel_t> processDataRefCollection,
            List<ProcessDataInOut_t> processDataCollection = null,
            List<Datatype_t> datatypeCollection = null
        )
        {
            _processDataRefCollection = processDataRefCollection ?? throw new ArgumentNullException(nameof(processDataRefCollection));

            _processDataCollection = processDataCollection ?? new List<ProcessDataInOut_t>();
            _datatypeCollection = datatypeCollection ?? new List<Datatype_t>();

            _processDataRefViewModel = new ProcessDataRefViewModel_t();
            _originalProcessDataRefViewModel = null;

            // The combo boxes exist only after InitializeComponent, so SetProcessDataIds must run
            // after it.
            InitializeComponent();

            this.SetProcessDataIds();
            this.DataContext = _processDataRefViewModel;
        }

        public ProcessDataRefPage
        (
            ObservableCollection<ProcessDataRefViewModel_t> processDataRefCollection,
            List<ProcessDataInOut_t> processDataCollection,
            List<Datatype_t> datatypeCollection,
            ProcessDataRefViewModel_t originalViewModel
        )
        {
            _processDataRefCollection = processDataRefCollection ?? throw new ArgumentNullException(nameof(processDataRefCollection));

            _processDataCollection = processDataCollection ?? new List<ProcessDataInOut_t>();
            _datatypeCollection = datatypeCollection ?? new List<Datatype_t>();

            _originalProcessDataRefViewModel = originalViewModel ?? throw new ArgumentNullException(nameof(originalViewModel));
            // The original reference is kept unchanged for ReplaceItem and for the unchanged-key
            // check in Save.
            _processDataRefViewModel = SolvoTra.IOLink.IODD.Helper.Utility.Clone(_originalProcessDataRefViewModel);

            InitializeComponent();

            this.SetProcessDataIds();
            this.DataContext = _processDataRefViewModel;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds ids in list order; a duplicate Id shows up twice.
        /// </summary>
        private void SetProcessDataIds()
        {           
            foreach (var processData in _processDataCollection)
            {
                this.ComboBoxProcessDataIds.Items.Add(processData.Id);
            }
        }

        /// <summary>
        /// Lists only numeric record items, with subindexes formatted by the user's number format
        /// with a prefix, because only those can be offered as a subindex.
        /// </summary>
        private void SetRecordItems(Record_t record)
        {
            // Clearing Items can change the editable text, so the current text is saved and put
            // back afterwards.
            var previousSelectedValue = this.ComboBoxRecordItems.Text;

            this.ComboBoxRecordItems.Items.Clear();

            foreach (var recordItem in record.RecordItems)
            {
                //Assures that the numeric record item is being displayed
                if (recordItem.SimpleDatatype is NumericType_t)
                {
                    var subindex = Utility.FormatNumber(recordItem.Subindex, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, withPrefix: true);
                    this.ComboBoxRecordItems.Items.Add(subindex);
                }
            }  
            
            this.ComboBoxRecordItems.Text = previousSelectedValue;
        }

        /// <summary>
        /// Checks run in a fixed order: the id, then the subindex, offset, gradient and unit code
        /// bindings. The first failure shows a message and returns, so the page stays open and the
        /// collection is untouched.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(_processDataRefViewModel.ProcessDataId))
            {
                MessageBox.Show("The process data id is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (!Utility.IsBindingValid(this.ComboBoxRecordItems))
            {
                MessageBox.Show("The subindex is invalid.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (!Utility.IsBindingValid(this.TextBoxOffset))
            {
                MessageBox.Show("The offset is invalid.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (!Utility.IsBindingValid(this.TextBoxGradient))
            {
                MessageBox.Show("The gradient is invalid.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (!Utility.IsBindingValid(this.TextBoxUnitCode))
            {
                MessageBox.Show("The unit code is invalid.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (this.IsEditing)
            {
                // If neither part of the key changed, the only matching entry is the original
                // itself, so it is replaced without asking.
                if (_originalProcessDataRefViewModel.ProcessDataId.Equals(_processDataRefViewModel.ProcessDataId) &&
                    _originalProcessDataRefViewModel.Subindex.Equals(_processDataRefViewModel.Subindex))
                {                    
                    Utility.ReplaceItem(_processDataRefCollection, _originalProcessDataRefViewModel, _processDataRefViewModel);
                }
                else if (Utility.ExistsEx(_processDataRefCollection, (x => x.ProcessDataId.Equals(_processDataRefViewModel.ProcessDataId) && x.Subindex.Equals(_processDataRefViewModel.Subindex))))
                {
                    var result = MessageBox.Show("The collection already contains a display format defined for this process data input / output." + Environment.NewLine +
                                                 "Do you want to add it anyway?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (result.Equals(MessageBoxResult.Yes))
                    {
			            Utility.ReplaceItem(_processDataRefCollection, _originalProcessDataRefViewModel, _processDataRefViewModel);						
                    }
                    else
                    {
                        // Declining leaves the collection and the page as they were.
                        return;
                    }
                }
                else
                {
                    Utility.ReplaceItem(_processDataRefCollection, _originalProcessDataRefViewModel, _processDataRefViewModel);  
                }
            }
            else if (Utility.ExistsEx(_processDataRefCollection, (x => x.ProcessDataId.Equals(_processDataRefViewModel.ProcessDataId) && x.Subindex.Equals(_processDataRefViewModel.Subindex))))
            {
                var result = MessageBox.Show("The collection already contains a display format defined for this process data input / output." + Environment.NewLine +
                                             "Do you want to add it anyway?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (result.Equals(MessageBoxResult.Yes))
                {
                    _processDataRefCollection.Add(_processDataRefViewModel);
                }
                else
                {
                    return;
                }
            }
            else
            {
                _processDataRefCollection.Add(_processDataRefViewModel);
            }

            // Reached only after the collection has been updated.
            this.OnClose?.Invoke(null, true);
        }

        private void ButtonSelectUnitCode_Click(object sender, RoutedEventArgs e)
        {
            // The unit code selector gets the bound view model itself, so its choice lands on the
            // object that Save stores.
            this.NavigationService?.Navigate(new UnitCodeSelectorPage(_processDataRefViewModel));
        }

        /// <summary>
        /// When the typed or chosen id matches a process data whose datatype is a record, the
        /// subindex list is refreshed. A DatatypeRef takes precedence over an inline Datatype, and
        /// a non-record datatype leaves the old list in place.
        /// </summary>
        private void ComboBoxProcessDataIds_LostFocus(object sender, RoutedEventArgs e)
        {
            var previousSelectedValue = this.ComboBoxRecordItems.Text;

            if (!string.IsNullOrEmpty(this.ComboBoxProcessDataIds.Text))
            {
                string selectedId = this.ComboBoxProcessDataIds.Text;
                var processData = _processDataCollection.Find(x => x.Id.Equals(selectedId));

                //If process data input / output is not null.
                //Record items available only if process data input / output contains a record
                if (processData != null)
                {                    
                    _selectedProcessData = processData;
                    
                    //Process Data contains a Datatype record
                    if (processData.DatatypeRef != null)
                    {
                        // Entries with a null Id are skipped so the comparison never calls Equals
                        // on null.
                        var datatype = _datatypeCollection.Find(x => x.Id != null && x.Id.Equals(processData.DatatypeRef.DatatypeId));

                        //If the found datatype is not null.
                        if (datatype != null)
                        {
                            //Is the referenced datatype a record?
                            if (datatype is Record_t datatypeRecord)
                            {
                                SetRecordItems(datatypeRecord);
                            }
                        }
                    }
                    else
                    {
                        //Is the referenced datatype a record?
                        if (processData.Datatype is Record_t processDataRecord)
                        {
                            SetRecordItems(processDataRecord);
                        }
                    }
                }
                else
                {
                    _selectedProcessData = null;
                }
            }
            else
            {
                _selectedProcessData = null;
            }
            
            // An empty subindex defaults to "0"; for example, if the box was empty it now shows
            // "0", while any other text is kept as it was.
            this.ComboBoxRecordItems.Text = previousSelectedValue == string.Empty ? "0" : previousSelectedValue;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Leaves the collection unchanged.
            this.OnClose?.Invoke(null, false);
        }

        #endregion
    }
}
