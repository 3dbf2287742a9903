/*
 * WPF page for creating or editing an IO-Link parameter reference that belongs to a menu. The
 * constructor fills the variable-id combo box. Leaving that box looks up the variable and resolves
 * its datatype, either inline or by id through the datatype collection. It then fills the subindex
 * box with numeric record subindices, or the button-value box with single values. Leaving the
 * subindex box loads button values from the chosen record item's type. All edits go into a view
 * model, and Save checks the bindings, copies the button text refs, then replaces or appends the
 * reference in the menu and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.User_Controls;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaktionslogik für ParameterRefPage.xaml
    /// </summary>
    public partial class ParameterRefPage : Page
    {
        /// <summary>
        /// The reference passed to the edit constructor. It stays null for a new reference and is
        /// the entry replaced on save.
        /// </summary>
        private readonly IOLinkParameterRef_t _originalMenuItem;
        private readonly bool _isEditing;
        private readonly VariableCollection_t _variableCollection;
        private readonly List<Datatype_t> _datatypeCollection;
        /// <summary>
        /// Set by the variable-id LostFocus handler and read by the subindex LostFocus handler. It
        /// is null when the typed id is empty or not found.
        /// </summary>
        private Variable_t _selectedVariable;
        private readonly MenuViewModel_t _currentMenu;
        private readonly IOLinkParameterRef_t _referenceItem;
        private readonly ParameterRefViewModel_t _viewModel;

        public bool IsEditing => _isEditing;

        /// <summary>
        /// Adds the ids of standard variables first, then those of the other variables, so the
        /// combo box keeps that order. Items are neither cleared nor de-duplicated, which is why
        /// each constructor calls this once, right after InitializeComponent.
        /// </summary>
        private void SetVariables(VariableCollection_t variableCollection)
        {
            var stdVariables = variableCollection.StandardVariables;
            foreach (var item in stdVariables)
            {
                ComboBoxVariableIds.Items.Add(item.Id);
            }
            var variables = variableCollection.Variables;
            foreach (var item in variables)
            {
                ComboBoxVariableIds.Items.Add(item.Id);
            }
        }

        /// <summary>
        /// Rebuilds the subindex list from the variable's record, taken from its inline Datatype or
        /// found in the datatype collection by DatatypeRef id. The typed text is saved first and
        /// written back at the end, so a subindex the user entered survives the rebuild.
        /// </summary>
        private void SetSelectedVariable(Variable_t variable)
        {
            string previousValue = ComboBoxRecordItems.Text;

            ComboBoxRecordItems.Items.Clear();
            if (variable.Datatype is Record_t record)
            {
                ComboBoxRecordItems.IsEnabled = true;
                foreach (var recordItem in record.RecordItems)
                {
                    // Only record items with a numeric simple datatype are offered. The subindex
                    // is stored as text, which the subindex LostFocus handler later matches with
                    // ToString.
                    if (recordItem.SimpleDatatype is NumericType_t numericType)
                    {
                        ComboBoxRecordItems.Items.Add(recordItem.Subindex.ToString());
                    }
                }
            }
            else if (variable.DatatypeRef != null && variable.DatatypeRef.DatatypeId != null)
            {
                var datatype = _datatypeCollection.Find(x => x.Id.Equals(variable.DatatypeRef.DatatypeId));
                if (datatype != null)
                {
                    if (datatype is Record_t recordRef)
                    {
                        ComboBoxRecordItems.IsEnabled = true;
                        foreach (var recordItem in recordRef.RecordItems)
                        {
                            if (recordItem.SimpleDatatype is NumericType_t numericType)
                            {
                                ComboBoxRecordItems.Items.Add(recordItem.Subindex.ToString());
                            }
                        }
                    }
                }
            }
            else
            {
                ComboBoxRecordItems.IsEnabled = false;
            }
            ComboBoxRecordItems.Text = previousValue;
        }

        /// <summary>
        /// Replaces the button-value choices with the single values of the given numeric type. The
        /// text typed before the rebuild is restored last, so it wins over the first entry selected
        /// just above.
        /// </summary>
        private void SetSingleValues(NumericType_t simpleDatatype)
        {
            string previousValue = ComboBoxButtonValues.Text;
            ComboBoxButtonValues.Items.Clear();
            var sv = ((Datatype_t)simpleDatatype).GetSingleValues();
            foreach (var item in sv)
            {
                ComboBoxButtonValues.Items.Add(item.Value);
            }
            if (ComboBoxButtonValues.Items.Count > 0)
            {
                ComboBoxButtonValues.SelectedIndex = 0;
            }
            ComboBoxButtonValues.Text = previousValue;
        }

        /// <summary>
        /// Constructor for a new reference. The view model wraps a fresh IOLinkParameterRef_t, and
        /// a null datatype collection becomes an empty list so the later Find calls have a list to
        /// search.
        /// </summary>
        public ParameterRefPage(VariableCollection_t variableCollection, List<Datatype_t> datatypeCollection, MenuViewModel_t currentMenuModel)
        {
            InitializeComponent();
            SetVariables(variableCollection);
            _isEditing = false;
            _currentMenu = currentMenuModel;
            _variableCollection = variableCollection;
            _datatypeCollection = datatypeCollection ?? new List<Datatype_t>();
            _viewModel = new ParameterRefViewModel_t(new IOLinkParameterRef_t());
            DataContext = _viewModel;
            _viewModel.PropertyChanged += _viewModel_PropertyChanged;
        }

        /// <summary>
        /// Ignores every property except ButtonValue. When the reference is a button, the
        /// description box is repointed to the button's current Description.
        /// </summary>
        private void _viewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ParameterRefViewModel_t.ButtonValue)) return;
            if (DataContext != null)
            {
                if (DataContext is ParameterRefViewModel_t vm && vm.IsButton)
                {
                    TextBoxDescription.SetTextRef(vm.ParameterReference.Button.Description);
                }
            }
        }

        /// <summary>
        /// Edit constructor. The view model wraps the result of Utility.Clone on originalItem, but
        /// both text boxes are initialized from originalItem's own button texts. DataContext is
        /// assigned only after that setup.
        /// </summary>
        public ParameterRefPage(VariableCollection_t variableCollection, 
            List<Datatype_t> datatypeCollection, 
            MenuViewModel_t currentMenuModel, 
            IOLinkParameterRef_t originalItem)
        {
            InitializeComponent();
            SetVariables(variableCollection);
            _isEditing = true;
            _currentMenu = currentMenuModel;
            _originalMenuItem = originalItem;
            _variableCollection = variableCollection;
            _datatypeCollection = datatypeCollection ?? new List<Datatype_t>();
            _viewModel = new ParameterRefViewModel_t(SolvoTra.IOLink.IODD.Helper.Utility.Clone<IOLinkParameterRef_t>(originalItem));
            _viewModel.PropertyChanged += _viewModel_PropertyChanged;
            if (_viewModel.IsButton)
            {
                TextBoxDescription.InitializeDataContext(originalItem.Button.Description);
                TextBoxActionStartedMessage.InitializeDataContext(originalItem.Button.ActionStartedMessage);
            }
            DataContext = _viewModel;
        }

        /// <summary>
        /// The inline Datatype is checked first, and DatatypeRef is resolved only when the inline
        /// type is neither a record nor numeric. A record variable fills the subindex list. A
        /// numeric variable fills the button values and empties the subindex list. Button values
        /// are cleared up front, so any other type leaves none. The typed texts are captured
        /// beforehand because the rebuilds change the boxes.
        /// </summary>
        private void ComboBoxVariableIds_LostFocus(object sender, RoutedEventArgs e)
        {
            var recItemValue = ComboBoxRecordItems.Text;
            var buttonValValue = ComboBoxButtonValues.Text;
            ComboBoxButtonValues.Items.Clear();
            if (!string.IsNullOrEmpty(ComboBoxVariableIds.Text))
            {
                var varId = ComboBoxVariableIds.Text;
                var variable = _variableCollection.GetVariable(varId);
                if (variable != null)
                {
                    _selectedVariable = variable;
                    if (variable.Datatype is Record_t recordModel)
                    {
                        SetSelectedVariable(variable);
                    }
                    else if (variable.Datatype is NumericType_t numericModel)
                    {
                        SetSingleValues(numericModel);
                        ComboBoxRecordItems.Items.Clear();
                    }
                    else if (variable.DatatypeRef != null && variable.DatatypeRef.DatatypeId != null)
                    {
                        var datatype = _datatypeCollection.Find(x => x.Id.Equals(variable.DatatypeRef.DatatypeId));
                        if (datatype != null)
                        {
                            if (datatype is Record_t recordRef)
                            {
                                SetSelectedVariable(variable);
                            }
                            else if (datatype is NumericType_t numeric)
                            {
                                SetSingleValues(numeric);
                                ComboBoxRecordItems.Items.Clear();
                            }
                        }
                    }
                }
                else _selectedVariable = null;
            }
            else _selectedVariable = null;
            // An empty subindex falls back to "0". For example, choosing a plain numeric variable
            // with no subindex typed leaves an empty subindex list showing "0".
            ComboBoxRecordItems.Text = recItemValue == string.Empty ? "0" : recItemValue;
            ComboBoxButtonValues.Text = buttonValValue;
        }

        /// <summary>
        /// Looks up the record behind _selectedVariable the same way as SetSelectedVariable. It
        /// then picks the first record item whose subindex text equals the box text, so "3" matches
        /// Subindex 3. If nothing matches, or the variable is not a record, the button values stay
        /// as they were.
        /// </summary>
        private void ComboBoxRecordItems_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ComboBoxRecordItems.Text))
            {
                if (_selectedVariable != null)
                {
                    Record_t record = null;
                    string recordItemName = ComboBoxRecordItems.Text;
                    RecordItem_t selectedRecordItem = null;
                    if (_selectedVariable.Datatype is Record_t recordModel)
                    {
                        record = recordModel;
                    }
                    else if (_selectedVariable.DatatypeRef != null && _selectedVariable.DatatypeRef.DatatypeId != null)
                    {
                        var datatype = _datatypeCollection.Find(x => x.Id.Equals(_selectedVariable.DatatypeRef.DatatypeId));
                        if (datatype != null)
                        {
                            if (datatype is Record_t recordRef)
                            {
                                record = recordRef;
                            }
                        }
                    }
                    if (record != null)
                    {
                        foreach (var recordItem in record.RecordItems)
                        {
                            if (recordItem.Subindex.ToString() == recordItemName)
                            {
                                selectedRecordItem = recordItem;
                                break;
                            }
                        }
                        if (selectedRecordItem != null)
                        {
                            // The item's DatatypeRef takes precedence. SimpleDatatype is used only
                            // when there is no reference id. Either way, only numeric types
                            // provide button values.
                            if (selectedRecordItem.DatatypeRef != null && selectedRecordItem.DatatypeRef.DatatypeId != null)
                            {
                                var datatype = _datatypeCollection.Find(x => x.Id.Equals(selectedRecordItem.DatatypeRef.DatatypeId));
                                if (datatype != null)
                                {
                                    if (datatype is NumericType_t numeric)
                                    {
                                        SetSingleValues(numeric);
                                    }
                                }
                            }
                            else if (selectedRecordItem.SimpleDatatype is NumericType_t numeric)
                            {
                                SetSingleValues(numeric);
                            }
                        }
                    }
                }
            }
        }

        private void ButtonSelectUnitCode_Click(object sender, RoutedEventArgs e)
        {
            // The selector page gets the same view model, so a unit code picked there is already
            // set when this page is shown again.
            this.NavigationService?.Navigate(new UnitCodeSelectorPage(_viewModel));
        }
        private void ButtonSelectTextRef_Click(object sender, RoutedEventArgs e)
        {
            // The button named ButtonSelectActionStartedMessage opens the selector for the
            // action-started text box. Any other button opens it for the description box.
            if (sender.GetType() != typeof(Button)) return;

            TextRefSelectorPage page;
            TextRefTextBox temp = ((Button)sender).Name.Equals("ButtonSelectActionStartedMessage") ?
                TextBoxActionStartedMessage : TextBoxDescription;
            page = new TextRefSelectorPage(temp);
            this.NavigationService?.Navigate(page);
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in this order. The first failure shows its message and returns before
            // the menu is touched.
            if (string.IsNullOrEmpty(_viewModel.VariableId))
            {
                MessageBox.Show("The variable id is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!Utility.IsBindingValid(ComboBoxRecordItems))
            {
                MessageBox.Show("The subindex is invalid.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!Utility.IsBindingValid(TextBoxOffset))
            {
                MessageBox.Show("The offset is invalid.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!Utility.IsBindingValid(TextBoxGradient))
            {
                MessageBox.Show("The gradient is invalid.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!Utility.IsBindingValid(TextBoxUnitCode))
            {
                MessageBox.Show("The unit code is invalid.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (_viewModel.IsButton)
            {
                if (string.IsNullOrEmpty(_viewModel.ButtonValue))
                {
                    MessageBox.Show("The button value is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // The text refs are held by the text boxes rather than the view model, so they are
                // copied into the button before the reference is stored.
                _viewModel.ParameterReference.Button.Description = TextBoxDescription.TextRef;
                _viewModel.ParameterReference.Button.ActionStartedMessage = TextBoxActionStartedMessage.TextRef;
            }
            // When editing, the original entry in ReferenceCollection is replaced. Otherwise the
            // new reference is appended. Both paths then call UpdateModelReferenceCollection.
            if (IsEditing)
            {
                Utility.ReplaceItem<IMenuItem>(_currentMenu.ReferenceCollection, _originalMenuItem, _viewModel.ParameterReference);
                _currentMenu.UpdateModelReferenceCollection();
            }
            else
            {
                _currentMenu.ReferenceCollection.Add(_viewModel.ParameterReference);
                _currentMenu.UpdateModelReferenceCollection();
            }
            // Goes back only if there is navigation history, and otherwise stays on this page
            // after saving.
            if (this.NavigationService?.CanGoBack ?? false)
            {
                this.NavigationService?.GoBack();
            }
        }
    }
}
