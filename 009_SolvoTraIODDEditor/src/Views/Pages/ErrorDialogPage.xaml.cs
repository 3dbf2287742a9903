/*
 * Adds an error type to a collection owned by the caller, or edits one in it, and reports the
 * outcome through OnClose. The single-argument constructor starts from an empty ErrorType_t. The
 * other constructor edits the object returned by Clone and keeps the original for ReplaceItem.
 * ButtonSave_Click validates the name and additional code, then copies the text references into
 * the model. It can also derive text ids from the additional code, checks for a duplicate, and
 * finally stores the entry and, if enabled, sorts the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaction logic for ErrorDialogPage.xaml
    /// </summary>
    public partial class ErrorDialogPage : Page
    {
        private readonly ObservableCollection<ErrorViewModel_t> _errorCollection;
        private readonly ErrorViewModel_t _errorViewModel;
        /// <summary>
        /// Null when adding; when editing, it is the entry replaced on save and the source of the
        /// additional code compared against.
        /// </summary>
        private readonly ErrorViewModel_t _originalErrorViewModel;
        private bool _isEditing;

        public ErrorViewModel_t ErrorModel
        {
            get { return _errorViewModel; }
        }

        public bool IsEditing
        {
            get { return _isEditing; }
        }

        public ErrorDialogPage(ObservableCollection<ErrorViewModel_t> errorCollection)
        {
            InitializeComponent();
            _errorCollection = errorCollection;
            _errorViewModel = new ErrorViewModel_t(new IOLink.IODD.Types.ErrorType_t());
            _originalErrorViewModel = null;
            _isEditing = false;
            
            this.DataContext = _errorViewModel;
            TextBoxErrorName.InitializeDataContext(_errorViewModel.ErrorType.Name);
            TextBoxErrorDescription.InitializeDataContext(_errorViewModel.ErrorType.Description);
        }

        public ErrorDialogPage(ObservableCollection<ErrorViewModel_t> errorCollection, ErrorViewModel_t originalErrorViewModel)
        {
            InitializeComponent();
            _errorCollection = errorCollection;
            _errorViewModel = IOLink.IODD.Helper.Utility.Clone(originalErrorViewModel);
            _originalErrorViewModel = originalErrorViewModel;
            _isEditing = true;
            
            this.DataContext = _errorViewModel;
            TextBoxErrorName.InitializeDataContext(_errorViewModel.ErrorType.Name);
            TextBoxErrorDescription.InitializeDataContext(_errorViewModel.ErrorType.Description);
        }

        /// <summary>
        /// Static, so this one switch is shared by every instance of the page; it defaults to true.
        /// It is read on saves that add an entry or change the additional code.
        /// </summary>
        public static bool SortCollection = true;

        public event EventHandler<bool?> OnClose;

        private bool ValidateInput()
        {
            // Fails when the additional code box is empty or no name is set; the description is
            // optional here.
            return (string.IsNullOrEmpty(TextBoxErrorAdditionalCode.Text) || !TextBoxErrorName.HasValue) ? false : true;
        }

        private void ClosePage(bool? result)
        {
            OnClose?.Invoke(this, result);
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            ErrorViewModel_t existingItem = null;

            if (ValidateInput() == false)
            {
                MessageBox.Show("The name and additional code must be specified.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            _errorViewModel.ErrorType.Name = TextBoxErrorName.TextRef;
            _errorViewModel.ErrorType.Description = TextBoxErrorDescription.TextRef;

            // An additional code of 16 gives the text id TN_Event_16 for the name and TD_Event_16
            // for the description, the latter only when a description exists.
            if (_errorViewModel.AutogenerateTextRefIds)
            {
                _errorViewModel.ErrorType.Name.TextId = $"TN_Event_{_errorViewModel.AdditionalCode}";
                if (_errorViewModel.ErrorType.Description != null)
                {
                    _errorViewModel.ErrorType.Description.TextId = $"TD_Event_{_errorViewModel.AdditionalCode}";
                }
            }

            if (IsEditing)
            {
                // Only a changed additional code is checked for duplicates.
                if (_errorViewModel.AdditionalCode != _originalErrorViewModel.AdditionalCode)
                {
                    existingItem = null;
                    if (_errorCollection.ContainsItem(_errorViewModel, out existingItem))
                    {
                        // Yes replaces the entry despite the match; No leaves the page open with
                        // nothing stored.
                        if (MessageBox.Show("The collection already contains an error type with this additional code.\nDo you want to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            _errorCollection.ReplaceItem(_originalErrorViewModel, _errorViewModel);
                            if (SortCollection) _errorCollection.Sort();
                            ClosePage(true);
                        }
                    }
                    else
                    {
                        _errorCollection.ReplaceItem(_originalErrorViewModel, _errorViewModel);
                        if (SortCollection) _errorCollection.Sort();
                        ClosePage(true);
                    }
                }
                else
                {
                    // With an unchanged code, the working object takes the original's place with
                    // no duplicate check and no sort.
                    _errorCollection.ReplaceItem(_originalErrorViewModel, _errorViewModel);
                    ClosePage(true);
                }
            }
            else
            {
                existingItem = null;
                // New entries are always checked, and a match needs confirmation before it is
                // added.
                if (_errorCollection.ContainsItem(_errorViewModel, out existingItem))
                {
                    if (MessageBox.Show("The collection already contains an error type with this additional code.\nDo you want to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        _errorCollection.Add(_errorViewModel);
                        if (SortCollection) _errorCollection.Sort();
                        ClosePage(true);
                    }
                }
                else
                {
                    _errorCollection.Add(_errorViewModel);
                    if (SortCollection) _errorCollection.Sort();
                    ClosePage(true);
                }
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            ClosePage(false);
        }

        private void TextRefSelectorButton_Click(object sender, RoutedEventArgs e)
        {
            // Any button other than ButtonSelectErrorName targets the description box; if there is
            // no navigation host, nothing opens.
            var owner = ((Button)sender).Name.Equals("ButtonSelectErrorName") == true ? TextBoxErrorName : TextBoxErrorDescription;
            NavigationService?.Navigate(new TextRefSelectorPage(owner));
        }
    }
}
