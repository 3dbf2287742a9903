using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaktionslogik für MenuRefDialog.xaml
    /// </summary>
    public partial class MenuRefDialog : Window
    {
        /// <summary>
        /// Only set by the editing constructor and stays null when adding.
        /// </summary>
        private IOLinkMenuRef_t _originalMenuRef;
        private bool _isEditing;

        /// <summary>
        /// Kept so that the id typed into ComboBoxVariableIds can be resolved back to its
        /// Variable_t on lost focus.
        /// </summary>
        private VariableCollection_t _variableCollection;
        /// <summary>
        /// Last variable resolved from ComboBoxVariableIds. It is null when the text is empty or
        /// matches no variable, and the subindex handler then does nothing.
        /// </summary>
        private Variable_t _selectedVariable;
        private MenuViewModel_t _currentMenu;
        /// <summary>
        /// When editing, this wraps a clone, so Cancel leaves the original menu ref untouched.
        /// </summary>
        private MenuRefViewModel_t _menuRefViewModel;

        /// <summary>
        /// Allows to determine whether this window acts for adding a new object or editing one.
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return _isEditing;
            }
        }

        /// <summary>
        /// Allows to validate whether the selected menu id was actually set in the combobox.
        /// </summary>
        /// <returns>true - if the selected menu id is valid</returns>
        private bool ValidateSelectedMenuId()
        {
            // Only checks that the text is non-empty, so a typed id that is not in the list still
            // passes.
            return !string.IsNullOrEmpty(ComboBoxMenuIds.Text);
        }

        #region SettingComboBoxes

        /// <summary>
        /// Allows to set the available menu ids, except the id of the current menu.
        /// </summary>
        /// <param name="menuCollection">Collection of all menus providing the available menu ids.</param>
        /// <param name="currentMenuModel">The menu the reference is added to.</param>
        private void SetMenuIds(ObservableCollection<MenuViewModel_t> menuCollection, MenuViewModel_t currentMenuModel)
        {
            // fill the combobox
            foreach (MenuViewModel_t _menuModel in menuCollection)
            {
                // try to add the ids
                if (_menuModel.Id != currentMenuModel.Id)
                {
                    // The current menu's own id is left out so a menu cannot reference itself.
                    ComboBoxMenuIds.Items.Add(_menuModel.Id);
                }
            }
        }

        /// <summary>
        /// Fills the variable id collection with all variables which equal a numeric type or a record.
        /// Adds the available variable ids to the list.
        /// </summary>
        /// <param name="variableCollection">Collection providing the currently available variable ids.</param>
        private void SetVariables(VariableCollection_t variableCollection)
        {
            // Only record and numeric variables are offered, because conditions are evaluated
            // against these types only.
            foreach (Variable_t _variable in variableCollection.Variables)
            {
                // try to add the ids
                if (_variable.Datatype is Record_t || _variable.Datatype is NumericType_t)
                {
                    ComboBoxVariableIds.Items.Add(_variable.Id);
                }
            }
        }
        /// <summary>
        /// Allows to set the record items to the selectable record items for the subindex combobox.
        /// </summary>
        /// <param name="variable">Selected variable by the variable id combobox.</param>
        private void SetSelectedVariable(Variable_t variable)
        {
            // save the value we have entered
            string tempCombobox = ComboBoxRecordItems.Text;

            // clear the combobox
            ComboBoxRecordItems.Items.Clear();

            // check if we have selected a variable with record datatype
            if (variable.Datatype is Record_t)
            {
                // Allow to enter a subindex
                ComboBoxRecordItems.IsEnabled = true;

                // Convert the variable datatype to record datatype as we have previously checked its type
                Record_t recordDatatype = (Record_t)variable.Datatype;

                // Iterate over all record items of the record datatype
                foreach (RecordItem_t recordItem in recordDatatype.RecordItems)
                {
                    // only allow to add simple recordtypes
                    if(recordItem.SimpleDatatype is NumericType_t)
                    {
                        // take the subindex of the record as selactable subindex
                        ComboBoxRecordItems.Items.Add(recordItem.Subindex.ToString());
                    }
                }
            }
            else
            {
                // Without a record there is no subindex to choose. The items were cleared above,
                // but the saved text is still written back below.
                ComboBoxRecordItems.IsEnabled = false;
            }

            // assign saved subindex to the combobox
            ComboBoxRecordItems.Text = tempCombobox;
        }

        /// <summary>
        /// Allows to set single values to the combobox for the referenced conditioned menu.
        /// </summary>
        /// <param name="simpleDatatype">The NumericType must be specified. Single values can only be set with this type.</param>
        private void SetSingleValues(NumericType_t simpleDatatype)
        {
            // save the text from the combobox
            string tempComboBox = ComboBoxSingleValues.Text;

            // clear the combobox
            ComboBoxSingleValues.Items.Clear();

            // iterate over all singlevalues referenced in the simple datatype
            foreach (var singleValue in simpleDatatype.GetSingleValues())
            {
                // add all values to the single value combobox
                ComboBoxSingleValues.Items.Add(singleValue.Value);
            }

            // Preselects the first single value when any exist. The text written back afterwards
            // then decides what the box shows.
            if(ComboBoxSingleValues.Items.Count > 0)
            {
                // select the first element to have a value selected
                ComboBoxSingleValues.SelectedIndex = 0;
            }

            // set the text in the combobox again
            ComboBoxSingleValues.Text = tempComboBox;
        }

        #endregion

        #region Functionality

        /// <summary>
        /// Setting DialogResult requires the dialog to have been opened with ShowDialog.
        /// </summary>
        private void CloseWindow(bool? dialogResult)
        {
            DialogResult = dialogResult;
            Close();
        }

        #endregion

        #region MainMethods
        /// <summary>
        /// Constructor used when adding a new element.
        /// </summary>
        /// <param name="menuCollection">Collection of all menus providing the available menu ids.</param>
        /// <param name="variableCollection">Collection providing the currently available variable ids.</param>
        /// <param name="currentMenuModel">The menu the reference is added to.</param>
        public MenuRefDialog(ObservableCollection<MenuViewModel_t> menuCollection, VariableCollection_t variableCollection, MenuViewModel_t currentMenuModel)
        {
            // The comboboxes are filled from the collections before the DataContext is assigned.
            InitializeComponent();
            SetMenuIds(menuCollection, currentMenuModel);
            SetVariables(variableCollection);

            _isEditing = false;
            _currentMenu = currentMenuModel;
            _variableCollection = variableCollection;

            // set the datacontext
            _menuRefViewModel = new MenuRefViewModel_t(new IOLinkMenuRef_t());
            // The new menu ref is only added to the menu when Save is pressed. Cancel discards it.
            DataContext = _menuRefViewModel;
        }


        /// <summary>
        /// Constructor used when editing an existing element.
        /// </summary>
        /// <param name="menuCollection">Collection of all menus providing the available menu ids.</param>
        /// <param name="variableCollection">Collection providing the currently available variable ids.</param>
        /// <param name="currentMenuModel">The menu containing the reference.</param>
        /// <param name="_originalMenuRef">The original menu ref object which we want to edit.</param>
        public MenuRefDialog(ObservableCollection<MenuViewModel_t> menuCollection, VariableCollection_t variableCollection, MenuViewModel_t currentMenuModel, IOLinkMenuRef_t _originalMenuRef)
        {
            // initialize the ui components
            InitializeComponent();
            SetMenuIds(menuCollection, currentMenuModel);
            SetVariables(variableCollection);

            // save parameters
            _isEditing = true;
            _currentMenu = currentMenuModel;
            // The parameter shadows the field, so "this" is required here.
            this._originalMenuRef = _originalMenuRef;
            _variableCollection = variableCollection;

            // set the datacontext
            _menuRefViewModel = new MenuRefViewModel_t(IOLink.IODD.Helper.Utility.Clone(_originalMenuRef));
            // The edits go to a clone. On Save the clone replaces the original in
            // ReferenceCollection, and on Cancel the original stays unchanged.
            DataContext = _menuRefViewModel;
        }

        #endregion

        #region Events

        /// <summary>
        /// Method invoked when pressing the cancel button. Discard the entered values.
        /// </summary>
        /// <param name="sender">Button cancel</param>
        /// <param name="e">Event</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }

        /// <summary>
        /// Method invoked when pressing the save button. Save the values and add the new object to the parent collection.
        /// </summary>
        /// <param name="sender">Button save</param>
        /// <param name="e">Event</param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // validate whether all required properties were set
            if (!ValidateSelectedMenuId())
            {
                // A menu id is required whether or not the reference is conditioned.
                System.Windows.MessageBox.Show("The referenced menu's id must be selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // validate the textbox entries
            // check conditions
            if (_menuRefViewModel.IsConditioned)
            {
                // if a condition exists, the variable id must be specified
                if (string.IsNullOrEmpty(_menuRefViewModel.VariableId))
                {
                    // A conditioned reference needs all three of a variable id, a valid subindex
                    // and a condition value, checked in this order.
                    System.Windows.MessageBox.Show("If the menu reference is bound to a condition the variable id must be specified.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // check subindex
                if (!Utility.IsBindingValid(ComboBoxRecordItems))
                {
                    System.Windows.MessageBox.Show("The subindex value must be between 0 and 255.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // check condition value
                if (string.IsNullOrEmpty(_menuRefViewModel.Value))
                {
                    System.Windows.MessageBox.Show("The condition value must be specified.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            // Editing swaps the original for the edited clone. Adding appends the new model to the
            // menu's references.
            if (IsEditing)
            {
                // update the current record
                Utility.ReplaceItem<IMenuItem>(_currentMenu.ReferenceCollection, _originalMenuRef, _menuRefViewModel.MenuRefModel);
                CloseWindow(true);
            }
            else
            {
                // add to ui to work
                _currentMenu.ReferenceCollection.Add(_menuRefViewModel.MenuRefModel);

                // add to parent in mvvm
                CloseWindow(true);
            }
        }

        /// <summary>
        /// Method invoked when lost focus on the combobox containing the variable ids.
        /// Fills the record item or single value combobox depending on the selected variable.
        /// </summary>
        /// <param name="sender">Combobox containing the variable ids</param>
        /// <param name="e">Event</param>
        private void ComboBoxVariableIds_LostFocus(object sender, RoutedEventArgs e)
        {
            // save the interface elements comboboxes temporarily in specific variables.
            string tempComboBoxRecordItems = ComboBoxRecordItems.Text;
            // Both texts are saved so the user's entries survive the item lists being rebuilt
            // below. An empty subindex is written back as "0".
            string tempComboBoxSingleValues = ComboBoxSingleValues.Text;

            // Clear all single values from the single value combobox.
            ComboBoxSingleValues.Items.Clear();

            // check if a variable id is set
            if (!string.IsNullOrEmpty(ComboBoxVariableIds.Text))
            {
                // if a variable is set, then select the variable and get its datatype
                string selectedVariableId = ComboBoxVariableIds.Text;
                Variable_t selectedVariable = null;
                // Linear search by id. If ids repeat, the first match wins.
                foreach (var var in _variableCollection.Variables)
                {
                    if(var.Id == selectedVariableId)
                    {
                        selectedVariable = var;
                        break;
                    }
                }

                if (selectedVariable != null)
                {
                    // if we have retrieved a variable
                    _selectedVariable = selectedVariable;

                    // A record fills the subindex choices, and its single values follow from the
                    // subindex handler. A numeric type fills the single values directly.
                    if (selectedVariable.Datatype is Record_t)
                    {
                        // if the datatype is a record, then we have to enable the record item combobox
                        SetSelectedVariable(selectedVariable);
                    }
                    // case no record item
                    else if(selectedVariable.Datatype is NumericType_t)
                    {
                        // always single values are to be applied
                        SetSingleValues((NumericType_t)selectedVariable.Datatype);

                        // no subindex values to offer
                        ComboBoxRecordItems.Items.Clear();
                    }
                }
                else
                {
                    // An unknown id clears the selection so that the subindex handler does
                    // nothing.
                    _selectedVariable = null;
                }
            }
            else
            {
                // If no variable is set, forget the selected variable
                _selectedVariable = null;
            }

            // save the combobox values again
            ComboBoxRecordItems.Text = tempComboBoxRecordItems == string.Empty ? "0" : tempComboBoxRecordItems;
            ComboBoxSingleValues.Text = tempComboBoxSingleValues;
        }

        /// <summary>
        /// Allows to set the necessary available single values when a new subindex was selected.
        /// The single item must contain a SingleValue_t list as value.
        /// </summary>
        /// <param name="sender">Interface element of the combobox containing the subindexes</param>
        /// <param name="e">The event</param>
        private void ComboBoxRecordItems_LostFocus(object sender, RoutedEventArgs e)
        {
            // check if a record item is set
            if (!string.IsNullOrEmpty(ComboBoxRecordItems.Text) && _selectedVariable != null)
            {
                // check if a record item exists in the variable
                if(_selectedVariable.Datatype is Record_t)
                {
                    // if a record item is set, then select the record item and get its datatype
                    string selectedRecordItemName = ComboBoxRecordItems.Text;
                    RecordItem_t selectedRecordItem = null;
                    foreach (var recordItem in ((Record_t)_selectedVariable.Datatype).RecordItems)
                    {
                        // The text must equal the subindex's ToString form exactly, as
                        // SetSelectedVariable lists it.
                        if (recordItem.Subindex.ToString() == selectedRecordItemName)
                        {
                            selectedRecordItem = recordItem;
                            break;
                        }
                    }

                    // An unmatched item or a non-numeric item leaves the single value combobox as
                    // it was.
                    if (selectedRecordItem != null && selectedRecordItem.SimpleDatatype is NumericType_t)
                    {
                        // if we have selected a record item, set the single values
                        SetSingleValues((NumericType_t)selectedRecordItem.SimpleDatatype);
                    }
                    
                }
            }


        }

        /// <summary>
        /// Used to set the correct cursor position after pressing return.
        /// </summary>
        /// <param name="sender">Interface element.</param>
        /// <param name="e">The event.</param>
        private void ComboBoxMenuIds_KeyUp(object sender, KeyEventArgs e)
        {
            // set the cursor to the end after pressing return
            if (e.Key == Key.Return)
            {
                // Relies on the template containing a part named PART_EditableTextBox, as the
                // standard editable ComboBox template does.
                var _tb = (TextBox)ComboBoxMenuIds.Template.FindName("PART_EditableTextBox", ComboBoxMenuIds);
                _tb.CaretIndex = _tb.Text.Length;
            }
        }

        #endregion
    }
}
