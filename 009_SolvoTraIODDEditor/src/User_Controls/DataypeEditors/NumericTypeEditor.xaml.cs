/*
 * Edits an unsigned integer, integer or 32-bit float datatype together with its lists of single
 * values and value ranges. The control keeps one NumericTypeEditorViewModel_t as its DataContext,
 * and the constructors, ResetEditor and SetDatatype replace it whole. GetDatatype builds a fresh
 * datatype object from that view model's numeric type and rows. The add and edit buttons build
 * editor pages that share the view model and hand them to the host through NavigateRequested.
 * Removals, mouse-driven changes and the pages themselves report edits through DatatypeChanged.
 * Grid handlers give a new text id to shared names when they are edited, and sort the value
 * columns by number.
 */
namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using SolvoTra.IODD_Editor.Classes;
    using SolvoTra.IODD_Editor.Interfaces;
    using SolvoTra.IODD_Editor.ViewModels;

    using SolvoTra.IOLink.IODD.Datatypes;
    using SolvoTra.IOLink.IODD.Helper;

    /// <summary>
    /// Interaction logic for NumericTypeEditor.xaml.
    /// </summary>
    public partial class NumericTypeEditor : UserControl, IDatatypeEditor, INavigablePage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NumericTypeEditor()
        {
            this.InitializeComponent();

            // Starts with an empty view model, the same state ResetEditor produces later.
            this.ViewModel = new NumericTypeEditorViewModel_t();

            this.DataContext = this.ViewModel;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="numericType"></param>
        public NumericTypeEditor(NumericType_t numericType)
        {
            this.InitializeComponent();
            // The view model is built from the given numeric type, so the grids start out showing
            // its values and ranges.
            this.ViewModel = new NumericTypeEditorViewModel_t(numericType);
            this.DataContext = this.ViewModel;
        }

        /// <summary>
        /// ViewModel binded as DataContext.
        /// </summary>
        protected NumericTypeEditorViewModel_t ViewModel { get; private set; }

        /// <summary>
        /// Navigation request.
        /// </summary>
        public event EventHandler<System.Windows.Controls.Page>? NavigateRequested;

        /// <summary>
        /// Indicates that the current datatype has been changed.
        /// </summary>
        public event OnDatatypeChanged? DatatypeChanged;

        /// <summary>
        /// Resets the editor completely.
        /// </summary>
        public void ResetEditor()
        {
            // The DataContext has to be set again as well, because the bindings follow DataContext
            // and not the ViewModel property.
            this.ViewModel = new NumericTypeEditorViewModel_t();
            this.DataContext = this.ViewModel;
        }

        /// <summary>
        /// Returns the datatype specified in the view elements.
        /// </summary>
        /// <returns></returns>
        public Datatype_t GetDatatype()
        {
            // Builds a new object of the same concrete type and copies over only BitLength (where
            // the type has one), the single values and the value ranges taken from the view model
            // rows. The types are tested in order, and the first match decides the result.
            if (this.ViewModel.NumericType is UInteger_t uint_t)
            {
                // The bit length comes from the view model's numeric type, not from a grid, so
                // this editor does not change it.
                UInteger_t result = new UInteger_t() { BitLength = uint_t.BitLength };

                foreach (SingleValueViewModel_t singleValueViewModel in this.ViewModel.SingleValues)
                {
                    result.SingleValues.Add(singleValueViewModel.SingleValue);
                }

                foreach (ValueRangeViewModel_t valueRangeViewModel in this.ViewModel.ValueRanges)
                {
                    result.ValueRanges.Add(valueRangeViewModel.ValueRange);
                }

                return result;
            }
            else if (this.ViewModel.NumericType is Integer_t int_t)
            {
                Integer_t result = new Integer_t() { BitLength = int_t.BitLength };

                foreach (SingleValueViewModel_t singleValueViewModel in this.ViewModel.SingleValues)
                {
                    result.SingleValues.Add(singleValueViewModel.SingleValue);
                }

                foreach (ValueRangeViewModel_t valueRangeViewModel in this.ViewModel.ValueRanges)
                {
                    result.ValueRanges.Add(valueRangeViewModel.ValueRange);
                }

                return result;
            }
            else if (this.ViewModel.NumericType is Float32_t)
            {
                // Float32_t gets no BitLength assignment here, only the copied values and ranges.
                Float32_t result = new Float32_t();

                foreach (SingleValueViewModel_t singleValueViewModel in this.ViewModel.SingleValues)
                {
                    result.SingleValues.Add(singleValueViewModel.SingleValue);
                }

                foreach (ValueRangeViewModel_t valueRangeViewModel in this.ViewModel.ValueRanges)
                {
                    result.ValueRanges.Add(valueRangeViewModel.ValueRange);
                }

                return result;
            }

            // When NumericType is none of the three types, for example null, an empty UInteger_t
            // is returned and any rows in the view model are dropped.
            return new UInteger_t();
        }

        /// <summary>
        /// Sets the datatype for the view elements to review or edit.
        /// </summary>
        /// <param name="datatype">The datatype to set.</param>
        public void SetDatatype(Datatype_t datatype)
        {
            // A datatype that is not a NumericType_t is ignored, and the editor keeps its current
            // view model and content.
            if (datatype is NumericType_t numeric)
            {
                this.ViewModel = new NumericTypeEditorViewModel_t(numeric);
                this.DataContext = this.ViewModel;
            }
        }

        private void ButtonNewSingleValue_Click(object sender, RoutedEventArgs e)
        {
            // The page gets the shared view model, so the value it creates ends up in the list
            // this control displays.
            SingleValueEditorPage singleValueEditorPage = new SingleValueEditorPage(this.ViewModel);
            // Adds the subscribers present at this moment. A handler attached to this control
            // later is not called by the page, and nothing is added when there are none.
            singleValueEditorPage.DatatypeChanged += this.DatatypeChanged;
            // The sender is passed as null. The host receives only the page to show.
            this.NavigateRequested?.Invoke(null, singleValueEditorPage);
        }

        private void ButtonEditSingleValue_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no row, or a row of another type, is selected.
            if (this.ListViewSingleValues.SelectedItem is SingleValueViewModel_t singleValueViewModel)
            {
                SingleValueEditorPage singleValueEditorPage = new SingleValueEditorPage(this.ViewModel, singleValueViewModel);
                singleValueEditorPage.DatatypeChanged += this.DatatypeChanged;
                this.NavigateRequested?.Invoke(null, singleValueEditorPage);
            }
        }

        private void ButtonRemoveSingleValue_Click(object sender, RoutedEventArgs e)
        {
            if (this.ListViewSingleValues.SelectedItem is SingleValueViewModel_t singleValueViewModel)
            {
                // Removing the row from the view model is enough to drop the value from the next
                // GetDatatype result.
                this.ViewModel.SingleValues.Remove(singleValueViewModel);
                // Removal happens here, without a page, so this control raises the change event
                // itself.
                this.DatatypeChanged?.Invoke();
            }
        }

        private void ButtonNewValueRange_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as for single values: the page gets the shared view model and the current
            // DatatypeChanged subscribers.
            ValueRangeEditorPage valueRangeEditorPage = new ValueRangeEditorPage(this.ViewModel);
            valueRangeEditorPage.DatatypeChanged += this.DatatypeChanged;
            this.NavigateRequested?.Invoke(null, valueRangeEditorPage);
        }

        private void ButtonEditValueRange_Click(object sender, RoutedEventArgs e)
        {
            // Opens the page with the selected range. Nothing happens without a selection.
            if (this.ListViewValueRanges.SelectedItem is ValueRangeViewModel_t valueRangeViewModel)
            {
                ValueRangeEditorPage valueRangeEditorPage = new ValueRangeEditorPage(this.ViewModel, valueRangeViewModel);
                valueRangeEditorPage.DatatypeChanged += this.DatatypeChanged;
                this.NavigateRequested?.Invoke(null, valueRangeEditorPage);
            }
        }

        private void ButtonRemoveValueRange_Click(object sender, RoutedEventArgs e)
        {
            if (this.ListViewValueRanges.SelectedItem is ValueRangeViewModel_t valueRangeViewModel)
            {
                // Removing the row from the view model drops the range from the next GetDatatype
                // result.
                this.ViewModel.ValueRanges.Remove(valueRangeViewModel);
                this.DatatypeChanged?.Invoke();
            }
        }

        private void UserInterface_Changed(object sender, MouseEventArgs e)
        {
            // Raises DatatypeChanged for every mouse event wired to this handler, whether or not a
            // value actually changed.
            this.DatatypeChanged?.Invoke();
        }

        private void ListViewSingleValues_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Set only when a Name cell is committed, so UpdateSource at the end runs only in that
            // case.
            BindingExpression? textboxBindingExpression = null;

            // Cancelled edits skip the id handling and leave the expression null.
            if (e.EditAction == DataGridEditAction.Commit)
            {
                if (e.Column is DataGridBoundColumn dataGridBoundColumn)
                {
                    // The bound property path identifies the column, so only the column bound to
                    // "Name" gets the id handling.
                    string dataBindingColumnPropertyName = (dataGridBoundColumn.Binding as Binding).Path.Path;
                    int rowIndex = e.Row.GetIndex();
                    // The row index from the event selects the view model in the grid's current
                    // item order.
                    SingleValueViewModel_t? singleValueViewModel = this.ListViewSingleValues.Items[rowIndex] as SingleValueViewModel_t;
                    if (dataBindingColumnPropertyName == "Name")
                    {
                        TextBox textbox = e.EditingElement as TextBox;
                        textboxBindingExpression = textbox.GetBindingExpression(TextBox.TextProperty);
                        // The id is considered only when the text really changed, is not empty,
                        // and the value already has a Name object. Clearing the name or retyping
                        // the same text keeps the old id.
                        if (!textbox.Text.Equals(singleValueViewModel.Name) && !string.IsNullOrEmpty(textbox.Text) && singleValueViewModel.SingleValue.Name != null)
                        {
                            // When HasMultiReference returns true for the current id, the name
                            // gets a new id built with the "T_" prefix.
                            if (TextRefCounter.HasMultiReference(singleValueViewModel.SingleValue.Name.TextId))
                            {
                                singleValueViewModel.SingleValue.Name.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
                            }
                        }
                    }
                }
            }

            // Runs after any id change, so the committed text reaches the view model after the
            // TextId has been replaced.
            textboxBindingExpression?.UpdateSource();
        }

        private void ListViewValueRanges_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Same steps as the single-value handler, applied to the value-range rows and their
            // Name.
            BindingExpression? textboxBindingExpression = null;

            if (e.EditAction == DataGridEditAction.Commit)
            {
                if (e.Column is DataGridBoundColumn dataGridBoundColumn)
                {
                    string dataBindingColumnPropertyName = (dataGridBoundColumn.Binding as Binding).Path.Path;
                    int rowIndex = e.Row.GetIndex();
                    ValueRangeViewModel_t? valueRangeViewModel = this.ListViewValueRanges.Items[rowIndex] as ValueRangeViewModel_t;
                    if (dataBindingColumnPropertyName == "Name")
                    {
                        TextBox? textbox = e.EditingElement as TextBox;
                        textboxBindingExpression = textbox.GetBindingExpression(TextBox.TextProperty);
                        // The same three conditions as for single values decide whether the
                        // range's text id may be replaced.
                        if (!textbox.Text.Equals(valueRangeViewModel.Name) && !string.IsNullOrEmpty(textbox.Text) && valueRangeViewModel.ValueRange.Name != null)
                        {
                            if (TextRefCounter.HasMultiReference(valueRangeViewModel.ValueRange.Name.TextId))
                            {
                                valueRangeViewModel.ValueRange.Name.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
                            }
                        }
                    }
                }
            }

            // Pushes the committed name only after the possible id change above.
            textboxBindingExpression?.UpdateSource();
        }

        private void ListViewValueRanges_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ListViewSingleValues_Sorting(object sender, DataGridSortingEventArgs e)
        {
            DataGridColumn dataGridColumn = e.Column;
            // Only the three numeric columns are sorted here. Any other column keeps the
            // DataGrid's built-in sorting.
            if (dataGridColumn == this.DataGridColumnValue || dataGridColumn == this.DataGridColumnLowerValue || dataGridColumn == this.DataGridColumnUpperValue)
            {
                // Marking the event handled stops the DataGrid from applying its own sort to these
                // columns.
                e.Handled = true;

                ListCollectionView listCollectionView = null;
                IComparer? iComparer = null;

                // Toggles the direction. A column with no direction yet, or with Descending,
                // becomes Ascending, and an Ascending column becomes Descending. Repeated clicks
                // therefore give Ascending, Descending, Ascending.
                ListSortDirection listSortDirection = dataGridColumn.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;

                if (dataGridColumn == this.DataGridColumnValue)
                {
                    // The numeric type picks how stored values are compared: as UInt64 for
                    // UInteger_t, as float for Float32_t, otherwise as Int64. For example, two
                    // unsigned values 9 and 10 compare as 9 < 10.
                    if (this.ViewModel.NumericType is UInteger_t)
                    {
                        iComparer = new CustomGridColumnSorter<SingleValueViewModel_t>(
                        listSortDirection,
                        (SingleValueViewModel_t a, SingleValueViewModel_t b) =>
                        {
                            return a.SingleValue.ToUInt64().CompareTo(b.SingleValue.ToUInt64());
                        });
                    }
                    else if (this.ViewModel.NumericType is Float32_t)
                    {
                        iComparer = new CustomGridColumnSorter<SingleValueViewModel_t>(
                        listSortDirection,
                        (SingleValueViewModel_t a, SingleValueViewModel_t b) =>
                        {
                            return a.SingleValue.ToFloat().CompareTo(b.SingleValue.ToFloat());
                        });
                    }
                    else
                    {
                        // Every type other than UInteger_t and Float32_t, including Integer_t,
                        // falls through to the Int64 comparison.
                        iComparer = new CustomGridColumnSorter<SingleValueViewModel_t>(
                        listSortDirection,
                        (SingleValueViewModel_t a, SingleValueViewModel_t b) =>
                        {
                            return a.SingleValue.ToInt64().CompareTo(b.SingleValue.ToInt64());
                        });
                    }
                }
                else if (dataGridColumn == this.DataGridColumnLowerValue)
                {
                    // Lower bounds of ranges are compared with the same three-way choice of
                    // numeric conversion.
                    if (this.ViewModel.NumericType is UInteger_t)
                    {
                        iComparer = new CustomGridColumnSorter<ValueRangeViewModel_t>(
                        listSortDirection,
                        (ValueRangeViewModel_t a, ValueRangeViewModel_t b) =>
                        {
                            return a.ValueRange.LowerValueToUInt64().CompareTo(b.ValueRange.LowerValueToUInt64());
                        });
                    }
                    else if (this.ViewModel.NumericType is Float32_t)
                    {
                        iComparer = new CustomGridColumnSorter<ValueRangeViewModel_t>(
                        listSortDirection,
                        (ValueRangeViewModel_t a, ValueRangeViewModel_t b) =>
                        {
                            return a.ValueRange.LowerValueToFloat().CompareTo(b.ValueRange.LowerValueToFloat());
                        });
                    }
                    else
                    {
                        iComparer = new CustomGridColumnSorter<ValueRangeViewModel_t>(
                        listSortDirection,
                        (ValueRangeViewModel_t a, ValueRangeViewModel_t b) =>
                        {
                            return a.ValueRange.LowerValueToInt64().CompareTo(b.ValueRange.LowerValueToInt64());
                        });
                    }
                }
                else if (dataGridColumn == this.DataGridColumnUpperValue)
                {
                    // Upper bounds use the same rule, read through the upper-value conversions.
                    if (this.ViewModel.NumericType is UInteger_t)
                    {
                        iComparer = new CustomGridColumnSorter<ValueRangeViewModel_t>(
                        listSortDirection,
                        (ValueRangeViewModel_t a, ValueRangeViewModel_t b) =>
                        {
                            return a.ValueRange.UpperValueToUInt64().CompareTo(b.ValueRange.UpperValueToUInt64());
                        });
                    }
                    else if (this.ViewModel.NumericType is Float32_t)
                    {
                        iComparer = new CustomGridColumnSorter<ValueRangeViewModel_t>(
                        listSortDirection,
                        (ValueRangeViewModel_t a, ValueRangeViewModel_t b) =>
                        {
                            return a.ValueRange.UpperValueToFloat().CompareTo(b.ValueRange.UpperValueToFloat());
                        });
                    }
                    else
                    {
                        iComparer = new CustomGridColumnSorter<ValueRangeViewModel_t>(
                        listSortDirection,
                        (ValueRangeViewModel_t a, ValueRangeViewModel_t b) =>
                        {
                            return a.ValueRange.UpperValueToInt64().CompareTo(b.ValueRange.UpperValueToInt64());
                        });
                    }
                }

                // Stores the new direction on the column, so the next click toggles from it and
                // the header shows it.
                dataGridColumn.SortDirection = listSortDirection;

                // The Value column belongs to the single-value grid, and the other two columns to
                // the value-range grid, so the column decides which collection view is sorted.
                if (dataGridColumn == this.DataGridColumnValue)
                {
                    listCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.ListViewSingleValues.ItemsSource);
                }
                else
                {
                    listCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.ListViewValueRanges.ItemsSource);
                }

                // Setting CustomSort makes the view sort with the comparer chosen above. The
                // underlying collections keep their order.
                listCollectionView.CustomSort = iComparer;
            }
        }
    }
}
