using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Views.Pages;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Interaction logic for BooleanSingleValueEditor.xaml
    /// </summary>
    public partial class BooleanSingleValueEditor : Page, INavigablePage
    {
        #region Properties

        /// <summary>
        /// Gets or sets the view model .
        /// </summary>
        protected BooleanSingleValueViewModel_t ViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the original view model.
        /// </summary>
        protected BooleanSingleValueViewModel_t OriginalSingleValue
        {
            get { return _originalSingleValue; }
        }

        /// <summary>
        /// Gets a value indicating whether an existing item is edited.
        /// </summary>
        public bool IsEditing { get; protected set; } = false;

        #endregion Properties

        #region Weak Reference Methods

        /// <summary>
        /// Closes the window.
        /// </summary>
        private void CloseWindow()
        {
            // NavigateRequested is raised with the current page before going back.
            NavigateRequested?.Invoke(null, NavigationService.Content as Page);

            if (NavigationService != null)
            {
                // NavigationService.GoBack throws when there is no back entry, so CanGoBack is
                // checked first.
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();

                }
            }
        }

        #endregion Weak Reference Methods

        #region User Interface Events

        /// <summary>
        /// Event is fired when the user clicks on the "OK" button. A new single value item is added or edited to the list of item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // The chosen name is copied onto the working item before any comparison or list
            // update.
            ViewModel.SingleValue.Name = TextBoxName.TextRef;

            // In edit mode the working item replaces the original in the list. Otherwise it is
            // appended.
            if (IsEditing)
            {
                // check if its the same single value
                if (OriginalSingleValue.SingleValue.ToBoolean().Equals(ViewModel.SingleValue.ToBoolean()))
                {
                    // The value is unchanged, so the item only replaces itself and no duplicate
                    // check is needed.
                    Classes.Utility.ReplaceItem(_booleanTypeEditorViewModel.SingleValues, OriginalSingleValue, ViewModel);
                    CloseWindow();
                }
                else
                // check if it already exists
                if (Classes.Utility.ExistsEx(_booleanTypeEditorViewModel.SingleValues, x => { return x.SingleValue.ToBoolean() == ViewModel.SingleValue.ToBoolean(); }))
                {
                    // Duplicate values are allowed once the user confirms. Answering No leaves the
                    // page open.
                    if (MessageBox.Show("The single value is already defined. Add it anyway?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        Classes.Utility.ReplaceItem(_booleanTypeEditorViewModel.SingleValues, OriginalSingleValue, ViewModel);
                        CloseWindow();
                    }
                    else
                    {
                        // Returning here skips DatatypeChanged, so no change is reported.
                        return;
                    }
                }
                else
                {
                    Classes.Utility.ReplaceItem(_booleanTypeEditorViewModel.SingleValues, OriginalSingleValue, ViewModel);
                    CloseWindow();
                }
            }
            else
            {
                // check if it already exists
                if (Classes.Utility.ExistsEx(_booleanTypeEditorViewModel.SingleValues, x => { return x.SingleValue.ToBoolean() == ViewModel.SingleValue.ToBoolean(); }))
                {
                    if (MessageBox.Show("The single value is already defined. Add it anyway?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        // The instance bound to this page is the one added to the list.
                        _booleanTypeEditorViewModel.SingleValues.Add(ViewModel);
                        CloseWindow();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    _booleanTypeEditorViewModel.SingleValues.Add(ViewModel);
                    CloseWindow();
                }
            }

            // This is reached on every path that changed the list, because both No answers return
            // before it.
            DatatypeChanged?.Invoke();
        }

        /// <summary>
        /// Event is fired when the user clicks on the "cancel" button. The naviagtion is cancelled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            
            // Cancel goes back without touching the list, so DatatypeChanged is not raised.
            CloseWindow();
            
        }

        /// <summary>
        /// Event is fired whenm the user clicks on the "Text" button. The user is navigated to the <see cref="TextRefSelectorPage"/> page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSelectName_Click(object sender, RoutedEventArgs e)
        {
            // TextBoxName is handed to the selector page, and ButtonOk_Click later reads its
            // TextRef.
            NavigateRequested?.Invoke(null, new TextRefSelectorPage(TextBoxName));
        }
        #endregion User Interface Events

        /// <summary>
        /// Holds the original single value of the view model.
        /// </summary>
        protected BooleanSingleValueViewModel_t _originalSingleValue = null;

        /// <summary>
        /// Holds the boolean type editor view model.
        /// </summary>
        private BooleanTypeEditorViewModel_t _booleanTypeEditorViewModel = null;

        /// <summary>
        /// Event is fired when the given datatype has changed.
        /// </summary>
        public OnDatatypeChanged DatatypeChanged;

        /// <summary>
        /// Event is fired when the navigation is requested.
        /// </summary>
        public event EventHandler<Page> NavigateRequested;

        /// <summary>
        /// Initializes a new <see cref="BooleanSingleValueEditor"/> class.
        /// </summary>
        /// <param name="booleanTypeEditorViewModel">TThe boolean type editor view model.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public BooleanSingleValueEditor(BooleanTypeEditorViewModel_t booleanTypeEditorViewModel)
        {
            // The argument is checked before InitializeComponent, so a null value fails before any
            // UI is built.
            if (booleanTypeEditorViewModel == null)
            {
                throw new ArgumentNullException(nameof(booleanTypeEditorViewModel));
            }

            this.InitializeComponent();

            this._booleanTypeEditorViewModel = booleanTypeEditorViewModel;
            // A new item starts with the value "false".
            this.ViewModel = new BooleanSingleValueViewModel_t()
            {
                SingleValue = new SingleValue_t() { Value = "false" }
            };
            this.DataContext = this.ViewModel;
            this.TextBoxName.InitializeDataContext(this.ViewModel.SingleValue.Name);
        }

        /// <summary>
        /// Initializes a new <see cref="BooleanSingleValueEditor"/> class.
        /// </summary>
        /// <param name="booleanTypeEditorViewModel">The boolean type editor view model.</param>
        /// <param name="singleValue">The single value to edit.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public BooleanSingleValueEditor(BooleanTypeEditorViewModel_t booleanTypeEditorViewModel, BooleanSingleValueViewModel_t singleValue)
        {
            if (booleanTypeEditorViewModel == null)
            {
                throw new ArgumentNullException(nameof(booleanTypeEditorViewModel));
            }

            if (singleValue == null)
            {
                throw new ArgumentNullException(nameof(singleValue));
            }

            this.InitializeComponent();

            // IsEditing makes ButtonOk_Click replace _originalSingleValue instead of appending.
            this.IsEditing = true;
            this._originalSingleValue = singleValue;
            this._booleanTypeEditorViewModel = booleanTypeEditorViewModel;
            
            // ViewModel comes from Utility.Clone and is kept separate from _originalSingleValue.
            // ButtonOk_Click replaces the original with it, and the compare in ButtonOk_Click
            // reads both.
            this.ViewModel = Utility.Clone(singleValue);
            this.DataContext = this.ViewModel;
            this.TextBoxName.InitializeDataContext(this.ViewModel.SingleValue.Name);
        }
    }
}
