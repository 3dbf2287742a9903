/*
 * A WPF page that creates or edits one menu and its ordered list of menu and parameter references.
 * The constructor chosen sets the mode: one builds a fresh menu, and the others edit a clone of
 * the selected menu while keeping the original so it can be replaced on save. The reference
 * buttons navigate to MenuRefPage or ParameterRefPage, which change the same _menuViewModel in
 * place. Save checks the id, asks before allowing a duplicate id, writes into the caller's
 * collection through SaveMenu, and then raises OnClose with true. Cancel raises OnClose with false
 * and leaves the collection untouched.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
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
    /// Interaction logic for MenuEditorPage.xaml
    /// </summary>
    public partial class MenuEditorPage : Page
    {
        /// <summary>
        /// The working menu, bound as DataContext. In edit mode it is a clone, so nothing reaches
        /// _menuCollection until SaveMenu runs.
        /// </summary>
        private MenuViewModel_t _menuViewModel;
        /// <summary>
        /// Null in create mode. In edit mode it is the instance inside _menuCollection that
        /// SaveMenu replaces, and the id baseline for IsMenuIdChanged and the duplicate check.
        /// </summary>
        private MenuViewModel_t _originalMenuViewModel;
        private Boolean _isEditing;
        /// <summary>
        /// The caller's collection, which SaveMenu changes in place. A null argument is swapped for
        /// a private empty collection, so saves would then go nowhere visible.
        /// </summary>
        private ObservableCollection<MenuViewModel_t> _menuCollection;
        private VariableCollection_t _variableCollection;
        private readonly List<Datatype_t> _datatypeCollection;
        /// <summary>
        /// Index of a child reference whose editor opens as soon as the page loads. It is cleared
        /// after first use.
        /// </summary>
        private int? _selectedMenuItemIndex;


        public bool IsEditing => _isEditing;
        public MenuViewModel_t MenuViewModel => _menuViewModel;

        public bool IsMenuIdChanged
        {
            get
            {
                if (!IsEditing)
                    return false;

                // True only in edit mode when the working id differs from the original's id, for
                // example "M_1" renamed to "M_2".
                return (!_originalMenuViewModel.Id.Equals(_menuViewModel.Id));
            }
        }


        public event EventHandler<bool?> OnClose;

        /// <summary>
        /// Syncs the working menu's model before storing it. With removableObject it swaps the
        /// original for the edited copy through Utility.ReplaceItem; without it the menu is
        /// appended.
        /// </summary>
        private void SaveMenu(MenuViewModel_t savingObject, MenuViewModel_t removableObject = null)
        {
            // Reordering and removing references only touch ReferenceCollection, so the model is
            // synced here before the menu lands in the collection.
            savingObject.UpdateModelReferenceCollection();

            if (removableObject != null)
            {
                Utility.ReplaceItem(_menuCollection, removableObject, savingObject);
            }
            else
            {
                _menuCollection.Add(savingObject);
            }
        }


        private bool ValidateId()
        {
            // Only a null or empty id fails; no pattern is checked here.
            return (!string.IsNullOrEmpty(_menuViewModel.Id));
        }

        private bool ValidateItems()
        {
            return (_menuViewModel.ReferenceCollection.Count > 0);
        }

        public MenuEditorPage(ObservableCollection<MenuViewModel_t> menuCollection, VariableCollection_t variableCollection, List<Datatype_t> datatypeCollection)
        {
            if (menuCollection == null)
                menuCollection = new ObservableCollection<MenuViewModel_t>();

            InitializeComponent();

            _variableCollection = variableCollection;
            _datatypeCollection = datatypeCollection ?? new List<Datatype_t>();
            _menuCollection = menuCollection;
            // A new menu is built from the user's configured menu prefix.
            _menuViewModel = new MenuViewModel_t(new IOLinkMenu_t(ApplicationSettings_t.GetInstance().UserSettings.MenuPrefix));
            _originalMenuViewModel = null;
            _isEditing = false;

            DataContext = _menuViewModel;
        }

        public MenuEditorPage(ObservableCollection<MenuViewModel_t> menuCollection, MenuViewModel_t selectedMenu, VariableCollection_t variableCollection, List<Datatype_t> datatypeCollection)
        {
            if (menuCollection == null)
                menuCollection = new ObservableCollection<MenuViewModel_t>();

            InitializeComponent();

            _variableCollection = variableCollection;
            _datatypeCollection = datatypeCollection ?? new List<Datatype_t>();
            _menuCollection = menuCollection;
            // Edits go to a clone, so Cancel leaves the original menu unchanged.
            _menuViewModel = SolvoTra.IOLink.IODD.Helper.Utility.Clone(selectedMenu);
            _originalMenuViewModel = selectedMenu;
            _isEditing = true;

            DataContext = _menuViewModel;
        }

        public MenuEditorPage(ObservableCollection<MenuViewModel_t> menuCollection, MenuViewModel_t selectedMenu, VariableCollection_t variableCollection, List<Datatype_t> datatypeCollection, int selectedChildIndex)
        {
            if (menuCollection == null)
                menuCollection = new ObservableCollection<MenuViewModel_t>();

            InitializeComponent();

            _variableCollection = variableCollection;
            _datatypeCollection = datatypeCollection ?? new List<Datatype_t>();
            _menuCollection = menuCollection;
            _menuViewModel = SolvoTra.IOLink.IODD.Helper.Utility.Clone(selectedMenu);
            _originalMenuViewModel = selectedMenu;
            _isEditing = true;
            _selectedMenuItemIndex = selectedChildIndex;

            DataContext = _menuViewModel;

            // Navigation waits for Loaded because NavigationService can be null until the page is
            // hosted.
            Loaded += MenuEditorPage_Loaded;
        }

        private void MenuEditorPage_Loaded(object sender, RoutedEventArgs e)
        {
            // An index at or past the end of ReferenceCollection is silently ignored.
            if (_selectedMenuItemIndex.HasValue && _selectedMenuItemIndex.Value < _menuViewModel.ReferenceCollection.Count)
            {
                var selectedItem = _menuViewModel.ReferenceCollection[_selectedMenuItemIndex.Value];

                if (selectedItem is IOLinkMenuRef_t)
                {
                    NavigationService?.Navigate(new MenuRefPage(_menuCollection, _variableCollection, _menuViewModel, (IOLinkMenuRef_t)selectedItem));
                }
                else if (selectedItem is IOLinkParameterRef_t)
                {
                    NavigationService?.Navigate(new ParameterRefPage(_variableCollection, _datatypeCollection, _menuViewModel, (IOLinkParameterRef_t)selectedItem));
                }

                // Cleared so that when the child page navigates back and Loaded fires again, the
                // editor does not reopen.
                _selectedMenuItemIndex = null;
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // The sender and a false result go to the host, which decides how to close.
            OnClose?.Invoke(sender, false);
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The id check runs before any duplicate check, so an empty id never reaches FindItem.
            if (!ValidateId())
            {
                MessageBox.Show("The id must be specified and follow the pattern.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            }
            
            if (IsEditing)
            {
                // The duplicate check runs only when the id changed; with an unchanged id the only
                // match would be the original itself.
                if (!_menuViewModel.Id.Equals(_originalMenuViewModel.Id))
                {
                    MenuViewModel_t findingObject = null;
                    // For example, renaming "M_1" to "M_2" while "M_2" exists asks first.
                    // Answering Yes replaces the original, leaving two menus with id "M_2".
                    // Answering No keeps the page open.
                    if (Utility.FindItem(_menuCollection, x => x.Id.Equals(_menuViewModel.Id), out findingObject))
                    {
                        if (MessageBox.Show("The collection already contains a menu with this id.\nDo you want to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question)
                                == MessageBoxResult.Yes)
                        {
                            SaveMenu(_menuViewModel, _originalMenuViewModel);
                            OnClose?.Invoke(sender, true);
                        }

                        return;
                    }

                    SaveMenu(_menuViewModel, _originalMenuViewModel);
                    OnClose?.Invoke(sender, true);
                    
                    return;
                }

                // Unchanged id: the original is replaced directly.
                SaveMenu(_menuViewModel, _originalMenuViewModel);
                OnClose?.Invoke(sender, true);
                
                return;
            }

            // In create mode the same duplicate prompt applies, but a confirmed save appends
            // instead of replacing.
            MenuViewModel_t findedObject = null;
            if (Utility.FindItem(_menuCollection, x => x.Id.Equals(_menuViewModel.Id), out findedObject))
            {
                if (MessageBox.Show("The collection already contains a menu with this id.\nDo you want to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question)
                        == MessageBoxResult.Yes)
                {
                    SaveMenu(_menuViewModel);
                    OnClose?.Invoke(sender, true);
                }

                return;
            }

            SaveMenu(_menuViewModel);
            OnClose?.Invoke(sender, true);
        }


        private void ButtonRemoveReference_Click(object sender, RoutedEventArgs e)
        {
            var items = ListViewReferences.GetSelectedItems<IMenuItem>();

            if (items.Count > 0)
            {
                // The model is resynced after each removal, so it matches the list even when
                // several items are removed.
                foreach (var item in items)
                {
                    _menuViewModel.ReferenceCollection.Remove(item);
                    _menuViewModel.UpdateModelReferenceCollection();
                }
            }
        }

        private void ButtonNewMenuReference_Click(object sender, RoutedEventArgs e)
        {
            NavigationService?.Navigate(new MenuRefPage(_menuCollection, _variableCollection, _menuViewModel));
        }

        private void ButtonNewParameterReference_Click(object sender, RoutedEventArgs e)
        {
            NavigationService?.Navigate(new ParameterRefPage(_variableCollection, _datatypeCollection, _menuViewModel));
        }

        private void ButtonEditReference_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, or an item of another type, nothing happens.
            var selectedItem = ListViewReferences.SelectedItem;

            if (selectedItem is IOLinkMenuRef_t)
            {
                NavigationService?.Navigate(new MenuRefPage(_menuCollection, _variableCollection, _menuViewModel, (IOLinkMenuRef_t)selectedItem));
            }
            else if (selectedItem is IOLinkParameterRef_t)
            {
                NavigationService?.Navigate(new ParameterRefPage(_variableCollection, _datatypeCollection, _menuViewModel, (IOLinkParameterRef_t)selectedItem));
            }
        }

        private void ButtonUp_Click(object sender, RoutedEventArgs e)
        {
            int selectedIndex = ListViewReferences.SelectedIndex;

            // Index 0 cannot move up and -1 means no selection, so both are ignored. The list view
            // index is used directly as the ReferenceCollection index.
            if(selectedIndex > 0)
            {
                var selectedItem = _menuViewModel.ReferenceCollection[selectedIndex];

                _menuViewModel.ReferenceCollection[selectedIndex] = _menuViewModel.ReferenceCollection[selectedIndex - 1];
                _menuViewModel.ReferenceCollection[selectedIndex - 1] = selectedItem;

                // Reselecting the moved item lets repeated clicks keep moving it. The model is
                // only resynced when the menu is saved.
                ListViewReferences.SelectedIndex = selectedIndex - 1;
            }
        }

        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            int selectedIndex = ListViewReferences.SelectedIndex;

            // Needs a selection that is not the last item, for example index 2 of 4 swaps with
            // index 3.
            if (selectedIndex > -1 && selectedIndex < (_menuViewModel.ReferenceCollection.Count - 1))
            {
                var selectedItem = _menuViewModel.ReferenceCollection[selectedIndex];

                _menuViewModel.ReferenceCollection[selectedIndex] = _menuViewModel.ReferenceCollection[selectedIndex + 1];
                _menuViewModel.ReferenceCollection[selectedIndex + 1] = selectedItem;

                ListViewReferences.SelectedIndex = selectedIndex + 1;
            }
        }
        
    }
}
