using System;
using System.Collections;
using System.ComponentModel;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// Sorts the rows of a data grid column by a comparison of their items (a ListCollectionView's CustomSort).
    /// </summary>
    public sealed class CustomGridColumnSorter<T> : IComparer
    {
        private readonly ListSortDirection _direction;
        private readonly Comparison<T> _comparison;

        public CustomGridColumnSorter(ListSortDirection direction, Comparison<T> comparison)
        {
            _direction = direction;
            _comparison = comparison ?? throw new ArgumentNullException(nameof(comparison));
        }

        public int Compare(object x, object y)
        {
            int result = _comparison((T)x, (T)y);
            return _direction == ListSortDirection.Ascending ? result : -result;
        }
    }
}
