using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.ObjectModel;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    using Checkers;
    using Classes;
    using ViewModels;

    /// <summary>
    /// Interaction logic for RangesEditorPage.xaml
    /// </summary>
    public partial class RangesEditorPage : Page
    {
        #region Fields

        private AllowedRangeProperty_t _allowedRangeProperty;
        private readonly AllowedRangeProperty_t _originalAllowedRangeProperty;
        private readonly bool _isEditing;

        private ObservableCollection<BaseProperty_t> _checkerProperties;

        //Variables to change in propagation
        private AllowedRangeProperty_t _tempRangeProperty;

        //For adding
        private Range_t<int> _rangeToAdd;

        //For editing
        private Range_t<int> _rangeToEdit;
        private Range_t<int> _rangeToReplace;

        #endregion

        #region Properties

        public bool IsEditing => _isEditing;

        public AllowedRangeProperty_t AllowedRangeProperty => _allowedRangeProperty;

        #endregion

        #region Events

        public event EventHandler<bool?> OnClose;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Create RangesEditorPage object
        /// </summary>
        /// <param name="selectedProperty">Current selected property</param>
        /// <param name="propertiesList">List of checker properties</param>
        /// <param name="editing">Flag used to indicate edit</param>
        /// <param name="rangeToEdit">The range to be editied</param>
        public RangesEditorPage(AllowedRangeProperty_t selectedProperty, ObservableCollection<BaseProperty_t> propertiesList, bool editing = false, Range_t<int> rangeToEdit = null)
        {
            //Copy the ranges into a new collection so the original property stays untouched
            _tempRangeProperty = new AllowedRangeProperty_t(selectedProperty.PropertyId, new ObservableCollection<Range_t<int>>(), selectedProperty.Description);

            // Only the collection is new. The Range_t objects are shared with selectedProperty, so
            // they are not changed in place here.
            foreach (Range_t<int> range in selectedProperty.AllowedRange)
            {
                _tempRangeProperty.AllowedRange.Add(range);
            }
            
            // Must run before PopUpDataGrid is used below.
            this.InitializeComponent();

            _checkerProperties = propertiesList;
            
            _originalAllowedRangeProperty = _tempRangeProperty;
            _isEditing = editing;

            if (!IsEditing)
            {
                // New ranges start at 0 to 1 with an empty name.
                _rangeToAdd = new Range_t<int>(0, 1, "");
                _originalAllowedRangeProperty = null;
                this.PopUpDataGrid.ItemsSource = _tempRangeProperty.AllowedRange;
                this.DataContext = _rangeToAdd;
            }
            else
            {
                // The editor binds to a copy, so Cancel leaves rangeToEdit unchanged. In editing
                // mode rangeToEdit must not be null.
                _rangeToEdit = new Range_t<int>(rangeToEdit.Minimum, rangeToEdit.Maximum, rangeToEdit.Name);
                _originalAllowedRangeProperty = null;
                this.PopUpDataGrid.ItemsSource = _tempRangeProperty.AllowedRange;
                // Kept so Save can find the position to replace.
                _rangeToReplace = rangeToEdit;
                this.DataContext = _rangeToEdit;
            }
        }

        #endregion

        #region Method(s)

        private void RangesEditorPage_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Every generated column is cast to a text column with a Binding. Cells update and
        /// validate on each keystroke and report errors through the validation events.
        /// </summary>
        private void PopUpDataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            var binding = ((e.Column as DataGridTextColumn).Binding as Binding);
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.ValidatesOnDataErrors = true;
            binding.NotifyOnValidationError = true;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.OnClose?.Invoke(sender, false);
        }

        /// <summary>
        /// Stores the range without further checks and always reports true to the host.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (!IsEditing)
            {
                SaveRanges(_checkerProperties, _rangeToAdd);
                this.OnClose?.Invoke(sender, true);
            }
            else
            {
                SaveRanges(_checkerProperties, _rangeToEdit, _rangeToReplace);
                this.OnClose?.Invoke(sender, true);
            }
        }

        /// <summary>
        /// Saves the range whenever the ok button is pressed, either by adding it or by replacing the edited one
        /// </summary>
        /// <param name="checkerProperties">Used in order to obtain the position of the setable property</param>
        /// <param name="savingObject">Getting new object that needs to be saved</param>
        /// <param name="removableObject">Getting the object that needs to be replaced</param>
        private void SaveRanges(ObservableCollection<BaseProperty_t> checkerProperties,  Range_t<int> savingObject, Range_t<int> removableObject = null)
        {
            // Replacing keeps the edited range at its position in the list; adding appends it.
            if (removableObject != null)
            {
                Utility.ReplaceItem(_tempRangeProperty.AllowedRange, removableObject, savingObject);
            }
            else
            {
                _tempRangeProperty.AllowedRange.Add(savingObject);
            }

            // Swaps the copy into the first checker property with the same id. Assigning through
            // the indexer raises a replace notification. If no id matches, the list stays
            // unchanged.
            for (int i = 0; i < checkerProperties.Count; i++)
            {
                if (checkerProperties[i].PropertyId.Equals(_tempRangeProperty.PropertyId))
                {
                    checkerProperties[i] = _tempRangeProperty;
                    break;
                }
            }
        }

        #endregion
    }
}
