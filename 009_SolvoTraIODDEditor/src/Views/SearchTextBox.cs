using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// A text box that filters the rows of a data grid (or the items of an items control) while the user types:
    /// a row stays visible when <see cref="ModelFilter"/> accepts its item for the typed text.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        private ItemsControl _itemsControl;

        /// <summary>
        /// Decides whether an item matches the search text; no filtering while null.
        /// </summary>
        public Func<object, string, bool> ModelFilter { get; set; }

        public SearchTextBox()
        {
            ToolTip = "Search";
        }

        /// <summary>
        /// Sets the data grid whose items are filtered and filters it with the current text.
        /// </summary>
        public void SetDataGrid(DataGrid dataGrid)
        {
            SetItemsControl(dataGrid);
        }

        /// <summary>
        /// Sets the items control whose items are filtered and filters it with the current text.
        /// </summary>
        public void SetItemsControl(ItemsControl itemsControl)
        {
            _itemsControl = itemsControl;
            Refresh();
        }

        /// <summary>
        /// Clears the search text, which shows every row again.
        /// </summary>
        public void ClearSearch()
        {
            Text = string.Empty;
            Refresh();
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            Refresh();
        }

        private void Refresh()
        {
            SearchFilter.Apply(_itemsControl?.ItemsSource, Text, ModelFilter);
        }
    }

    /// <summary>
    /// A text box that filters the items of an items control (see <see cref="SearchTextBox"/>).
    /// </summary>
    public class ItemsControlSearchTextBox : SearchTextBox
    {
    }

    internal static class SearchFilter
    {
        /// <summary>
        /// Filters the default view of an items source with a model filter and a search text.
        /// </summary>
        internal static void Apply(System.Collections.IEnumerable itemsSource, string text, Func<object, string, bool> modelFilter)
        {
            if (itemsSource == null)
            {
                return;
            }

            ICollectionView view = CollectionViewSource.GetDefaultView(itemsSource);
            if (view == null || !view.CanFilter)
            {
                return;
            }

            if (string.IsNullOrEmpty(text) || modelFilter == null)
            {
                view.Filter = null;
            }
            else
            {
                view.Filter = item => modelFilter(item, text);
            }
        }
    }
}
