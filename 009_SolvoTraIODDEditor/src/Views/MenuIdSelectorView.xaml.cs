/*
 * Lets the user pick one menu from a filterable grid and returns it through SelectedMenu with
 * DialogResult true. The constructor copies the given menus into a local collection, binds the
 * grid to it and installs a text filter on name or id.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for MenuIdSelectorView.xaml
    /// </summary>
    public partial class MenuIdSelectorView : Window
    {
        private ObservableCollection<MenuViewModel_t> _menuCollection = new ObservableCollection<MenuViewModel_t>();
        private MenuViewModel_t _selectedMenu = null;

        public ObservableCollection<MenuViewModel_t> MenuCollection { get { return _menuCollection; } }
        public MenuViewModel_t SelectedMenu { get { return _selectedMenu; } }

        public MenuIdSelectorView(ObservableCollection<MenuViewModel_t> menuCollection)
        {
            InitializeComponent();
            CopyMenuViewModels(menuCollection);
            ListViewMenus.ItemsSource = _menuCollection;
            FilterListView.SetDataGrid((DataGrid)ListViewMenus);
            SetDefaultFilter();
        }

        /// <summary>
        /// Fills the local collection with the same items, so the grid works on its own list rather
        /// than on the caller's collection.
        /// </summary>
        private void CopyMenuViewModels(ObservableCollection<MenuViewModel_t> menuCollection)
        {
            _menuCollection.Clear();
            foreach (var item in menuCollection)
                _menuCollection.Add(item);
        }

        private void SetDefaultFilter()
        {
            // Matches when the filter text occurs anywhere in Name or Id, ignoring case; a menu
            // with a null Name is matched on Id alone. For example, "temp" matches a Name of
            // "Temperature".
            FilterListView.ModelFilter = (x, s) =>
            {
                var menuModel = (MenuViewModel_t)x;
                if(menuModel.Name != null)
                    return (menuModel.Name.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0) ||
                    (menuModel.Id.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0);
                else
                {
                    return menuModel.Id.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0;
                }
            };
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            // Without a selected menu, the window stays open and SelectedMenu keeps its previous
            // value.
            var obj = ListViewMenus.SelectedItem;
            if(obj != null && obj is MenuViewModel_t)
            {
                _selectedMenu = (MenuViewModel_t)obj;
                DialogResult = true;
                Close();
            }
            else
            {
                MessageBox.Show("Please select a menu...", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
