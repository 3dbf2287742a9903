using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Interaction logic for BooleanEditor.xaml
    /// </summary>
    public partial class BooleanEditor : UserControl, IDatatypeEditor, INavigablePage
    {
        #region Constants

        /// <summary>
        /// Holds the user control title.
        /// </summary>
        public const String Title = "BooleanEditor";

        #endregion Constants

        /// <summary>
        /// Holds the boolean editor view model.
        /// </summary>
        private ViewModels.BooleanTypeEditorViewModel_t ViewModel { get; set; } = new ViewModels.BooleanTypeEditorViewModel_t();

        #region Interface Implementations

        /// <summary>
        /// Returns the editor's generated boolean datatype.
        /// </summary>
        /// <returns></returns>
        public Datatype_t GetDatatype()
        {
            return ViewModel.BooelanDatatype;
        }

        /// <summary>
        /// Resets the editor and thus clears all set datatype information.
        /// </summary>
        public void ResetEditor()
        {
            // The new view model carries a new list of single values, so the DataContext has to
            // point to it for the bindings to follow.
            ViewModel = new ViewModels.BooleanTypeEditorViewModel_t();
            this.DataContext = ViewModel;
        }

        /// <summary>
        /// Sets the editor to edit the provided datatype.
        /// </summary>
        /// <param name="datatype"></param>
        public void SetDatatype(Datatype_t datatype)
        {
            // Anything other than Boolean_t is ignored.
            if (datatype is Boolean_t boolean)
            {
                ViewModel = new ViewModels.BooleanTypeEditorViewModel_t(boolean);
                this.DataContext = ViewModel;
            }
        }

        /// <summary>
        /// Event is fired when a navigation is requested.
        /// </summary>
        public event EventHandler<Page> NavigateRequested;

        /// <summary>
        /// Event is fired when the datatype has changed.
        /// </summary>
        public event OnDatatypeChanged DatatypeChanged;
        #endregion Interface Implementations

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="BooleanEditor"/> instance.
        /// </summary>
        public BooleanEditor()
        {
            this.InitializeComponent();
            // ViewModel is created by its initializer before the constructor body runs, so it
            // already exists when it is bound here.
            this.DataContext = ViewModel;
        }

        #endregion Constructors
        #region User Interface Events

        /// <summary>
        /// Event is fired when the user clicks on the "New" button. The <see cref="NavigateRequested"/> event is fired to navigate to the <see cref="BooleanSingleValueEditor"/> page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonNewSingleValue_Click(object sender, RoutedEventArgs e)
        {
            // The new page receives this editor's view model and adds its result to that view
            // model's list.
            var editor = new BooleanSingleValueEditor(ViewModel);
            // This copies the invocation list DatatypeChanged has at this moment. Handlers added
            // to this editor later are not called by the child page, and if no handler is
            // subscribed now, the child gets none.
            editor.DatatypeChanged += this.DatatypeChanged;
            NavigateRequested?.Invoke(null, editor);
        }

        /// <summary>
        /// Event is fired when the user clicks on the "Edit" button. The <see cref="NavigateRequested"/> event is fired to navigate to the <see cref="BooleanSingleValueEditor"/> page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEditSingleValue_Click(object sender, RoutedEventArgs e)
        {
            // The cast yields null both when nothing is selected and when the selected item is of
            // another type. In either case nothing happens.
            var item = ListViewSingleValues.SelectedItem as ViewModels.BooleanSingleValueViewModel_t;

            if (item != null)
            {
                var editor = new BooleanSingleValueEditor(ViewModel, item);
                editor.DatatypeChanged += this.DatatypeChanged;
                NavigateRequested?.Invoke(null, editor);
            }
        }

        /// <summary>
        /// Event is fired when the user clicks on the "Remove" button. The selected single value item is removed from the list of items.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonRemoveSingleValue_Click(object sender, RoutedEventArgs e)
        {
            var item = ListViewSingleValues.SelectedItem as ViewModels.BooleanSingleValueViewModel_t;

            if (item != null)
            {
                // Removing the item from the view model list updates the bound list, and listeners
                // are then told that the datatype changed.
                ViewModel.SingleValues.Remove(item);
                this.DatatypeChanged?.Invoke();
            }
        }

        /// <summary>
        /// Event is fired when a user edit is finished. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewSingleValues_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // be stays null unless a Name cell edit is committed, so only that case pushes the
            // text to the source.
            System.Windows.Data.BindingExpression be = null;

            if (e.EditAction == DataGridEditAction.Commit)
            {
                var column = e.Column as DataGridBoundColumn;

                if (column != null)
                {
                    // This assumes the column binding is a Binding. Path.Path is the bound
                    // property name, e.g. "Name".
                    String bindingPropertyPath = (column.Binding as System.Windows.Data.Binding).Path.Path;
                    int row_index = e.Row.GetIndex();
                    // The row index is used to look up the view model of the edited row in Items.
                    ViewModels.BooleanSingleValueViewModel_t singleValue = ListViewSingleValues.Items[row_index] as ViewModels.BooleanSingleValueViewModel_t;

                    if (bindingPropertyPath == "Name")
                    {
                        var editedTextbox = e.EditingElement as System.Windows.Controls.TextBox;
                        be = editedTextbox.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);

                        // If the text box content isn't changed, forget it!
                        if (!editedTextbox.Text.Equals(singleValue.Name) && !String.IsNullOrEmpty(editedTextbox.Text))
                        {
                            if (singleValue.SingleValue.Name != null)
                            {
                                // When the text ID is shared with other elements, a new ID
                                // starting with "T_" is assigned, so the new name does not change
                                // the other texts.
                                if (Classes.TextRefCounter.HasMultiReference(singleValue.SingleValue.Name.TextId))
                                {
                                    singleValue.SingleValue.Name.TextId = IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
                                }
                            }
                        }
                    }
                }
            }

            if (be != null)
            {
                // UpdateSource is called explicitly so the edited name reaches the view model.
                be.UpdateSource();
            }
       }
        #endregion User Interface Events
    }
}
