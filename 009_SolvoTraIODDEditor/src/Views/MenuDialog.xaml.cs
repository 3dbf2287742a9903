/*
 * Hosts a MenuEditorPage in a window and turns the page's close request into the window's
 * DialogResult. Each constructor passes a different argument set to the page: a new menu, an
 * existing selected menu, or a selected menu with an item index preselected. Callers read Model
 * and IsMenuIdChanged from the page after the dialog returns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Views.Pages;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for MenuDialog.xaml
    /// </summary>
    public partial class MenuDialog : Window
    {
        private readonly MenuEditorPage _menuEditorPage;
        /// <summary>
        /// Forwards to the page, so it reflects whatever the page holds at the moment it is read.
        /// </summary>
        public ViewModels.MenuViewModel_t Model => _menuEditorPage.MenuViewModel;
        public bool IsMenuIdChanged => _menuEditorPage.IsMenuIdChanged;

        public MenuDialog(ObservableCollection<ViewModels.MenuViewModel_t> menuCollection, VariableCollection_t variableCollection,
            List<Datatype_t> datatypeCollection)
        {
            // A null collection is replaced by an empty one, so the page never receives null.
            if (menuCollection == null)
                menuCollection = new ObservableCollection<ViewModels.MenuViewModel_t>();

            InitializeComponent();
            _menuEditorPage = new MenuEditorPage(menuCollection, variableCollection, datatypeCollection);
            _menuEditorPage.OnClose += MenuEditorPageOnOnClose;
            MainFrame.Navigate(_menuEditorPage);
        }

        public MenuDialog(ObservableCollection<ViewModels.MenuViewModel_t> menuCollection, ViewModels.MenuViewModel_t selectedMenu,
            VariableCollection_t variableCollection, List<Datatype_t> datatypeCollection)
        {
            if (menuCollection == null)
                menuCollection = new ObservableCollection<ViewModels.MenuViewModel_t>();

            InitializeComponent();
            _menuEditorPage = new MenuEditorPage(menuCollection, selectedMenu, variableCollection, datatypeCollection);
            _menuEditorPage.OnClose += MenuEditorPageOnOnClose;
            MainFrame.Navigate(_menuEditorPage);
        }

        public MenuDialog(ObservableCollection<ViewModels.MenuViewModel_t> menuCollection, ViewModels.MenuViewModel_t selectedMenu,
            VariableCollection_t variableCollection, List<Datatype_t> datatypeCollection, int selectedMenuItemIndex)
        {
            if (menuCollection == null)
                menuCollection = new ObservableCollection<ViewModels.MenuViewModel_t>();

            InitializeComponent();
            _menuEditorPage = new MenuEditorPage(menuCollection, selectedMenu, variableCollection, datatypeCollection, selectedMenuItemIndex);
            _menuEditorPage.OnClose += MenuEditorPageOnOnClose;
            MainFrame.Navigate(_menuEditorPage);
        }

        /// <summary>
        /// Raised by the page with its result; setting DialogResult needs the window to have been
        /// opened with ShowDialog, otherwise WPF throws InvalidOperationException.
        /// </summary>
        private void MenuEditorPageOnOnClose(object sender, bool? dialogResult)
        {
            DialogResult = dialogResult;
            Close();
        }
    }
}
