/*
 * Lets the user drag one row of the grid onto another and reports the pair of row indexes, leaving
 * the move to whoever handles the event. A left press remembers the pointer position and the row
 * under it. A move past the system drag distance starts a drag that carries that row's index as an
 * int. A drop onto a different row raises the swap event. The pressed row index is the state
 * shared between the press and move handlers, and it is cleared to -1 once a drag starts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SolvoTra.IODD_Editor.CustomControls
{
    /// <summary>
    /// A data grid whose rows the user drags onto another row; the grid does not move the items itself but
    /// raises <see cref="DragAndDropSwapEvent"/> with the two row indexes, and the owner of the items moves them.
    /// </summary>
    public class DataGridWithDragAndDrop : DataGrid
    {
        /// <summary>
        /// The rows of a finished drag and drop.
        /// </summary>
        public class DragAndDropSwapItemsEventArgs : EventArgs
        {
            public int DragIndex { get; }

            public int DropIndex { get; }

            public DragAndDropSwapItemsEventArgs(int dragIndex, int dropIndex)
            {
                DragIndex = dragIndex;
                DropIndex = dropIndex;
            }
        }

        public event EventHandler<DragAndDropSwapItemsEventArgs> DragAndDropSwapEvent;

        private Point _dragStart;
        /// <summary>
        /// -1 means no row is armed for dragging; a press on a row sets it, and starting a drag
        /// clears it, so one press starts at most one drag.
        /// </summary>
        private int _dragIndex = -1;

        public DataGridWithDragAndDrop()
        {
            // Without this the grid would never receive drops, and OnDrop would not run.
            AllowDrop = true;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            _dragStart = e.GetPosition(this);
            _dragIndex = RowIndexAt(e.OriginalSource as DependencyObject);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            // Nothing starts when the button is up, the press was not on a row, or a cell's text
            // box has focus, so selecting text while editing does not turn into a row drag.
            if (e.LeftButton != MouseButtonState.Pressed || _dragIndex < 0 || IsEditingCell())
            {
                return;
            }

            Vector moved = e.GetPosition(this) - _dragStart;
            // Only a move beyond the system's minimum drag distance on either axis counts, so a
            // plain click with a slight jitter still just selects the row.
            if (Math.Abs(moved.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(moved.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                // The index is copied and the field cleared before the drag begins, because
                // DoDragDrop runs until the drop ends.
                int dragIndex = _dragIndex;
                _dragIndex = -1;
                DragDrop.DoDragDrop(this, new DataObject(typeof(int), dragIndex), DragDropEffects.Move);
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            // Drops whose data holds no int payload are left unhandled.
            if (e.Data.GetData(typeof(int)) is int dragIndex)
            {
                int dropIndex = RowIndexAt(e.OriginalSource as DependencyObject);
                // Dropping on empty space (-1) or on the dragged row itself raises nothing, yet
                // the drop is still marked handled.
                if (dropIndex >= 0 && dropIndex != dragIndex)
                {
                    DragAndDropSwapEvent?.Invoke(this, new DragAndDropSwapItemsEventArgs(dragIndex, dropIndex));
                }
                e.Handled = true;
            }
        }

        private bool IsEditingCell()
        {
            return CurrentCell.Column != null && Keyboard.FocusedElement is TextBox;
        }

        private int RowIndexAt(DependencyObject element)
        {
            // Walks up from the hit element to the enclosing DataGridRow, using the logical parent
            // for elements that are not visuals, such as text runs; with no enclosing row the
            // result is -1.
            while (element != null && !(element is DataGridRow))
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return element is DataGridRow row ? ItemContainerGenerator.IndexFromContainer(row) : -1;
        }
    }
}
