/*
 * A WPF page for adding a menu reference to the menu passed in, or editing one of its references.
 * At construction the combo boxes are filled with the ids of the other menus and the ids of record
 * or numeric variables. LostFocus handlers then chain the choices: a variable fills either the
 * numeric record subindices or its own single values, and a subindex fills that record item's
 * single values. Save checks the menu id and, for a conditioned reference, the condition fields.
 * It then adds or replaces the reference in _currentMenu.ReferenceCollection, resyncs that menu's
 * model and navigates back.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;
using Utility = SolvoTra.IODD_Editor.Classes.Utility;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaction logic for MenuRefPage.xaml
    /// </summary>
    public partial class MenuRefPage : Page
    {
        /// <summary>
        /// Null in create mode. In edit mode it is the reference inside _currentMenu that Save
        /// replaces with the edited clone.
        /// </summary>
        private readonly IOLinkMenuRef_t _originalMenuRef;
        private readonly bool _isEditing;
        private readonly VariableCollection_t _variableCollection;
        /// <summary>
        /// Set by ComboBoxVariableIds_LostFocus. It is null when the typed id matches no variable,
        /// which disables the subindex lookup.
        /// </summary>
        private Variable_t _selectedVariable;
        /// <summary>
        /// The menu being edited by MenuEditorPage. Saved references are written straight into its
        /// ReferenceCollection.
        /// </summary>
        private readonly MenuViewModel_t _currentMenu;
        private readonly MenuRefViewModel_t _menuRefViewModel;


        public bool IsEditing => _isEditing;

        private bool ValidateSelectedMenuId()
        {
            // Checks the combo's text, so a typed id counts even if it is not in the list.
            return (!string.IsNullOrEmpty(ComboBoxMenuIds.Text));
        }

        private void SetMenuIds(ObservableCollection<MenuViewModel_t> menuCollection, MenuViewModel_t currentMenuModel)
        {
            foreach (var menu in menuCollection)
            {
                // Leaves out the current menu's own id, so a menu cannot be picked to reference
                // itself.
                if (menu.Id != currentMenuModel.Id)
                {
                    ComboBoxMenuIds.Items.Add(menu.Id);
                }
            }
        }

        private void SetVariables(VariableCollection_t variableCollection)
        {
            foreach (var variable in variableCollection.Variables)
            {
                // Only record and numeric variables can serve as a condition, so only they are
                // listed.
                if (variable.Datatype is Record_t || variable.Datatype is NumericType_t)
                {
                    ComboBoxVariableIds.Items.Add(variable.Id);
                }
            }
        }

        private void SetSelectedVariable(Variable_t variable)
        {
            // The typed subindex is saved here and restored after the list is rebuilt.
            var previousText = ComboBoxRecordItems.Text;

            ComboBoxRecordItems.Items.Clear();

            if (variable.Datatype is Record_t)
            {
                ComboBoxRecordItems.IsEnabled = true;

                foreach (var item in ((Record_t)variable.Datatype).RecordItems)
                {
                    // Only record items with a numeric simple type are offered, each shown by its
                    // subindex.
                    if (item.SimpleDatatype is NumericType_t)
                    {
                        ComboBoxRecordItems.Items.Add(item.Subindex.ToString());
                    }
                }
            }
            else
            {
                // Non-record variables have no subindex, so the box is disabled.
                ComboBoxRecordItems.IsEnabled = false;
            }

            ComboBoxRecordItems.Text = previousText;
        }

        private void SetSingleValues(NumericType_t simpleDatatype)
        {
            string previousText = ComboBoxSingleValues.Text;
            ComboBoxSingleValues.Items.Clear();

            // Lists each single value the numeric type defines.
            foreach (var item in ((Datatype_t)simpleDatatype).GetSingleValues())
            {
                ComboBoxSingleValues.Items.Add(item.Value);
            }

            if (ComboBoxSingleValues.Items.Count > 0)
            {
                ComboBoxSingleValues.SelectedIndex = 0;
            }

            // Selecting the first item and then restoring the previous text keeps the user's entry
            // when there was one.
            ComboBoxSingleValues.Text = previousText;
        }

        private void CloseWindow(bool? dialogResult)
        {
            // Goes back to the page that navigated here. Without a back entry the page stays open.
            if ((NavigationService != null) && NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        public MenuRefPage(ObservableCollection<MenuViewModel_t> menuCollection, VariableCollection_t variableCollection, MenuViewModel_t currentMenuModel)
        {
            InitializeComponent();

            SetMenuIds(menuCollection, currentMenuModel);
            SetVariables(variableCollection);

            _isEditing = false;
            _currentMenu = currentMenuModel;
            _variableCollection = variableCollection;
            // Create mode starts from an empty reference.
            _menuRefViewModel = new MenuRefViewModel_t(new IOLinkMenuRef_t());
            DataContext = _menuRefViewModel;
        }

        public MenuRefPage(ObservableCollection<MenuViewModel_t> menuCollection, VariableCollection_t variableCollection, MenuViewModel_t currentMenuModel, IOLinkMenuRef_t _originalMenuRef)
        {
            InitializeComponent();

            SetMenuIds(menuCollection, currentMenuModel);
            SetVariables(variableCollection);

            _isEditing = true;
            _currentMenu = currentMenuModel;
            this._originalMenuRef = _originalMenuRef;
            _variableCollection = variableCollection;
            // Edit mode works on a clone, so Cancel leaves the menu's reference unchanged.
            _menuRefViewModel = new MenuRefViewModel_t(SolvoTra.IOLink.IODD.Helper.Utility.Clone(_originalMenuRef));
            DataContext = _menuRefViewModel;
        }


        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidateSelectedMenuId())
            {
                MessageBox.Show("The referenced menu's id must be selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The variable, subindex and value are checked only for a conditioned reference, in
            // that order, stopping at the first failure.
            if (_menuRefViewModel.IsConditioned)
            {
                if (string.IsNullOrEmpty(_menuRefViewModel.VariableId))
                {
                    MessageBox.Show("If the menu reference is bound to a condition the variable id must be specified.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // Fails while the subindex combo's binding holds a validation error.
                if (!ComboBoxRecordItems.IsBindingValid())
                {
                    MessageBox.Show("The subindex value must be between 0 and 255.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (string.IsNullOrEmpty(_menuRefViewModel.Value))
                {
                    MessageBox.Show("The condition value must be specified.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            if (IsEditing)
            {
                // Puts the edited clone in place of the original reference.
                Utility.ReplaceItem(_currentMenu.ReferenceCollection, _originalMenuRef, _menuRefViewModel.MenuRefModel);
            }
            else
            {
                _currentMenu.ReferenceCollection.Add(_menuRefViewModel.MenuRefModel);
            }

            // Resyncs the menu's model so it sees the added or replaced reference.
            _currentMenu.UpdateModelReferenceCollection();
            CloseWindow(true);
        }


        private void ComboBoxVariableIds_LostFocus(object sender, RoutedEventArgs e)
        {
            string previousText = ComboBoxRecordItems.Text;
            string previousValue = ComboBoxSingleValues.Text;

            // The old single values are cleared first, so an unknown or record variable leaves the
            // value list empty until a subindex is chosen.
            ComboBoxSingleValues.Items.Clear();
            
            if (!string.IsNullOrEmpty(ComboBoxVariableIds.Text))
            {
                string variableId = ComboBoxVariableIds.Text;

                Variable_t selectedVariable = null;

                // An exact, case-sensitive id match picks the first variable with that id.
                foreach (var variable in _variableCollection.Variables)
                {
                    if (variable.Id == variableId)
                    {
                        selectedVariable = variable;
                        break;
                    }
                }

                if (selectedVariable != null)
                {
                    _selectedVariable = selectedVariable;

                    if (selectedVariable.Datatype is Record_t)
                    {
                        SetSelectedVariable(selectedVariable);
                    }
                    else if (selectedVariable.Datatype is NumericType_t)
                    {
                        SetSingleValues((NumericType_t)selectedVariable.Datatype);
                        // A numeric variable has no record items, so the subindex list is emptied.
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

            // An empty subindex defaults to "0". For example, picking a record variable with no
            // subindex typed shows "0".
            ComboBoxRecordItems.Text = previousText == String.Empty ? "0" : previousText;
            ComboBoxSingleValues.Text = previousValue;
        }

        private void ComboBoxRecordItems_LostFocus(object sender, RoutedEventArgs e)
        {
            if(!string.IsNullOrEmpty(ComboBoxRecordItems.Text) && _selectedVariable != null && _selectedVariable.Datatype is Record_t)
            {
                string recordItem = ComboBoxRecordItems.Text;
                RecordItem_t foundItem = null;

                foreach (var item in ((Record_t)_selectedVariable.Datatype).RecordItems)
                {
                    // Matched by string form, so a typed "3" finds subindex 3 but "03" does not.
                    if(item.Subindex.ToString() == recordItem)
                    {
                        foundItem = item;
                        break;
                    }
                }

                if(foundItem != null && foundItem.SimpleDatatype is NumericType_t)
                {
                    // Only a numeric record item refreshes the value list. A non-numeric item or
                    // an unknown subindex keeps the old values.
                    SetSingleValues((NumericType_t)foundItem.SimpleDatatype);
                }
            }
        }

        private void ComboBoxMenuIds_KeyUp(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                // move caret to the end of line
                var textbox = (TextBox)ComboBoxMenuIds.Template.FindName("PART_EditableTextBox", ComboBoxMenuIds);
                textbox.CaretIndex = textbox.Text.Length;
            }
        }
    }
}
