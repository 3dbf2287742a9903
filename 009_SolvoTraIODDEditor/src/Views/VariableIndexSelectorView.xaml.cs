using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;
using static System.Windows.Application;
using static System.Windows.MessageBox;
using static System.Windows.MessageBoxButton;
using static System.Windows.MessageBoxImage;
using static System.Windows.Data.CollectionViewSource;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for VariableIndexSelectorView.xaml
    /// </summary>
    public partial class VariableIndexSelectorView
    {
        private          ConfigType            _configType;
        private readonly List<VariableViewModel_t> _variableCollection = new List<VariableViewModel_t>();

        public Variable_t SelectedVariable => _selectedVariable;
        private Variable_t _selectedVariable;

        public VariableIndexSelectorView(IEnumerable<Variable_t> variableCollection, ConfigType configType)
        {
            InitializeComponent();
            this._configType = configType;

            // Filter the config variable depending that the web config or not and 
            // that if it's buildin or extra config type
            FilterVariables(variableCollection);

            // Refresh UI 
            ListViewVariables.ItemsSource = _variableCollection;
            FilterListView.SetDataGrid(ListViewVariables);
            SetDefaultFilter();
        }

        private void SetDefaultFilter()
        {
            // Case-insensitive substring match on Name, Id or Index. An empty search text matches
            // every row, because IndexOf of an empty string returns 0.
            FilterListView.ModelFilter = delegate(object x, string s)
                                         {
                                             var variable = (VariableViewModel_t) x;
                                             return variable.Name.IndexOf(s, System.StringComparison.OrdinalIgnoreCase) >= 0 ||
                                                    variable.Id.IndexOf(s, System.StringComparison.OrdinalIgnoreCase) >= 0 ||
                                                    variable.Index.IndexOf(s, System.StringComparison.OrdinalIgnoreCase) >= 0;
                                         };
        }

        private void FilterVariables(IEnumerable<Variable_t> variableCollection)
        {
            // Create the predicate to filter the variables
            System.Func<Variable_t, bool> predicate = null;
            // Index ranges: Config1 keeps indexes up to 255 and Config2 keeps 256..65535, both
            // requiring read and write access. Any other config type keeps every writable
            // variable, whatever its index or read access.
            if (_configType == ConfigType.Config1)
            {
                // Choose only the variables that are in the main section of manual 
                // and which are writable
                predicate = x => x.AccessRights.Read &&
                                 x.AccessRights.Write &&
                                 x.Index <= 255;
            }
            else if (_configType == ConfigType.Config2)
            {
                // Choose only the variables that are in the extra section of manual 
                // and which are readable and writable
                predicate = x => x.AccessRights.Read &&
                                 x.AccessRights.Write &&
                                 x.Index > 255 && x.Index <= 65535;
            }
            else
            {
                // Choose only the variables that are in the web config of manual
                // and which are writable
                predicate = x => x.AccessRights.Write;
            }

            foreach (var variable in variableCollection)
            {
                if (!predicate(variable))
                    continue;

                // Rows that pass keep the order of the source collection.
                _variableCollection.Add(new VariableViewModel_t(variable));
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            var currentSelectedItem = ListViewVariables.SelectedItem;
            // Only a VariableViewModel_t row produces a result. With nothing selected, a warning
            // is shown and the dialog stays open.
            if (currentSelectedItem != null && currentSelectedItem is VariableViewModel_t selectedVariableModel)
            {
                // release the selected variable
                _selectedVariable = selectedVariableModel.VariableModel;
                DialogResult      = true;
                Close();
            }
            else
            {
                MessageBox.Show("Please select a variable...", "Warning", OK, Warning);
            }
        }

        // Only sorting the index value instead of the formatted lexical string for index 
        private void ListViewVariables_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Only if the sort happens to index, 
            // to customized the comparer function, 
            // otherwise, fallback to default behavior
            var dataGridColumn = e.Column;
            // Only the index column gets the numeric sort. e.Handled suppresses the default sort
            // on the displayed string, and other columns keep the default behaviour.
            if (dataGridColumn == DataGridColumnIndex)
            {
                e.Handled = true;
                // This toggles the direction. A column that is not yet sorted (SortDirection null)
                // sorts ascending on the first click.
                var sortDirection = dataGridColumn.SortDirection == ListSortDirection.Ascending
                                        ? ListSortDirection.Descending
                                        : ListSortDirection.Ascending;
                // Compares the numeric Index of the underlying model, so 9 sorts before 10,
                // whereas the strings would order "10" before "9".
                var comparer = new CustomGridColumnSorter<VariableViewModel_t>(sortDirection,
                                                                              (a, b) =>
                                                                                  a.VariableModel.Index.CompareTo(b
                                                                                      .VariableModel.Index));
                dataGridColumn.SortDirection = sortDirection;
                var collectionView =
                    (ListCollectionView) GetDefaultView(ListViewVariables.ItemsSource);
                collectionView.CustomSort = comparer;
            }
        }
    }
}
