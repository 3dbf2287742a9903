/*
 * A modal dialog that adds or edits one single value of a numeric datatype, either unsigned,
 * signed or float, through a view model built by a factory from that datatype. In edit mode it
 * binds a clone of the value, so Cancel leaves the original untouched. On OK the bound text must
 * pass validation; then the value is checked against the datatype's existing single values and its
 * value ranges, a clash asks the user, and storing removes the original when editing, adds the
 * copy and sorts. The dialog closes with a DialogResult of true after storing and false on Cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Interaction logic for SingleValueEditor.xaml
    /// </summary>
    public partial class SingleValueEditor : Window
    {
        /* Properties */

        protected SingleValueViewModel_t ViewModel { get; set; }

        /// <summary>
        /// Set only by the editing constructor; stays false when adding.
        /// </summary>
        public Boolean IsEditing { get; protected set; }

        /// <summary>
        /// Null when adding; in edit mode it is the instance passed in, removed from the list
        /// before the edited copy is stored.
        /// </summary>
        protected SingleValue_t OriginalSingleValue { get { return _originalSingleValue; } }

        /* protected members */

        protected SingleValue_t _originalSingleValue;

        /// <summary>
        /// constructor for adding 
        /// </summary>
        public SingleValueEditor(NumericType_t datatype)
        {
            if (datatype == null)
                throw new ArgumentNullException("datatype");

            //Instantiate the view
            InitializeComponent();

            //create the view model
            ViewModel = SingleValueViewModelFactory.CreateViewModel(numericType: datatype);

            //set the data context
            this.DataContext = ViewModel;
        }

        /// <summary>
        /// constructor for editing
        /// </summary>
        public SingleValueEditor(NumericType_t datatype,SingleValue_t singleValue)
        {
            if (datatype == null)
                throw new ArgumentNullException("datatype");

            if (singleValue == null)
                throw new ArgumentNullException("singleValue");

            //Instantiate the view
            InitializeComponent();

            //set the editing mode
            IsEditing = true;

            //store the original single value
            _originalSingleValue = singleValue;

            //create the view model
            ViewModel = SingleValueViewModelFactory.CreateViewModel(numericType: datatype);

            //create a copy of the single value
            ViewModel.SingleValue = IOLink.IODD.Helper.Utility.Clone(singleValue);

            //set the data context
            this.DataContext = ViewModel;
        }

        /// <summary>
        /// WPF allows DialogResult to be set only on a window opened with ShowDialog, so this
        /// dialog expects modal use.
        /// </summary>
        private void CloseWindow(Boolean? dialogResult = true)
        {
            DialogResult = dialogResult;

            Close();
        }

        /// <summary>
        /// Looks for an existing single value equal to the given one by Value. Only unsigned,
        /// signed and float datatypes are searched; any other kind returns false.
        /// </summary>
        Boolean SingleValueExists(NumericType_t datatype, SingleValue_t singleValue)
        {
            //check uinteger
            if (datatype is UInteger_t)
            {
                return ((UInteger_t)datatype).SingleValues.Exists(x => x.Value.Equals(singleValue.Value));
            }

            //check integer
            if (datatype is Integer_t)
            {
                return ((Integer_t)datatype).SingleValues.Exists(x => x.Value.Equals(singleValue.Value));
            }

            //check float
            if (datatype is Float32_t)
            {
                return ((Float32_t)datatype).SingleValues.Exists(x => x.Value.Equals(singleValue.Value));
            }

            return false;
        }

        /// <summary>
        /// Reports whether the value falls inside any value range, both bounds inclusive: with a
        /// range 10 to 20, both 10 and 20 count and 21 does not. Each kind compares in its own
        /// width, unsigned as 64-bit unsigned, signed as 64-bit signed and float as float.
        /// </summary>
        Boolean SingleValueReservedInValueRange(NumericType_t datatype, SingleValue_t singleValue)
        {
            //check uinteger
            if (datatype is UInteger_t)
            {
                return ((UInteger_t)datatype).ValueRanges.Exists(x => singleValue.ToUInt64() >= x.LowerValueToUInt64() &&
                                                                      singleValue.ToUInt64() <= x.UpperValueToUInt64());
            }

            //check integer
            if (datatype is Integer_t)
            {
                return ((Integer_t)datatype).ValueRanges.Exists(x => singleValue.ToInt64() >= x.LowerValueToInt64() &&
                                                                      singleValue.ToInt64() <= x.UpperValueToInt64());
            }

            //check float
            if (datatype is Float32_t)
            {
                return ((Float32_t)datatype).ValueRanges.Exists(x => singleValue.ToFloat() >= x.LowerValueToFloat() &&
                                                                      singleValue.ToFloat() <= x.UpperValueToFloat());
            }

            // Other numeric kinds are never treated as reserved.
            return false;
        }



        /// <summary>
        /// Adds then sorts. In edit mode the callers remove the original first, so an edit does not
        /// leave both the old and the new entry.
        /// </summary>
        void StoreSingleValue(SingleValue_t singleValue)
        {
            //save to the list
            ViewModel.AddSingleValue(singleValue);

            //sort the list
            ViewModel.SortSingleValues();
        }

        // Event Handlers ///////////////////////

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            //close the dialog with close
            CloseWindow(false);
        }

        /// <summary>
        /// Refuses to continue while the textbox binding has a validation error; otherwise it
        /// stores the value, asks the user or does nothing, depending on the duplicate and range
        /// checks.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            //check the textfield for value
            if (!Classes.Utility.IsBindingValid(TextBoxValue))
            {
                MessageBox.Show("The specified value is not valid.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // In edit mode an unchanged value is stored without any checks, since the only match
            // would be the original itself.
            if (IsEditing)
            {
                //if the same value, simply replace
                if (OriginalSingleValue.Value.Equals(ViewModel.SingleValue.Value))
                {
                    //remove original
                    ViewModel.RemoveSingleValue(OriginalSingleValue);

                    //store
                    StoreSingleValue(ViewModel.SingleValue);

                    //close 
                    CloseWindow();
                    return;
                }

                //otherwise , we have to consider the changes
                var singleValueExists = SingleValueExists(datatype: ViewModel.Datatype,
                                                          singleValue: ViewModel.SingleValue);

                // Both checks run while the original is still in the list; it cannot match the
                // duplicate check because its value differs at this point.
                var singleValueInReservedRange = SingleValueReservedInValueRange(datatype: ViewModel.Datatype,
                                                                                  singleValue: ViewModel.SingleValue);

                //if the value and the ranges are free, proceed
                if (!singleValueExists && !singleValueInReservedRange)
                {
                    //remove original
                    ViewModel.RemoveSingleValue(OriginalSingleValue);

                    //store
                    StoreSingleValue(ViewModel.SingleValue);

                    //close 
                    CloseWindow();
                    return;
                }

                //if the values are not free
                if (singleValueExists && !singleValueInReservedRange)
                {
                    //ask for confirmation
                    var result = MessageBox.Show(
                          "The single value is already defined, do you want to add it?",
                          "Warning",
                          MessageBoxButton.YesNo,
                          MessageBoxImage.Warning
                      );

                    // Yes replaces the original even though another single value with the same
                    // value stays in the list.
                    if (result == MessageBoxResult.Yes)
                    {
                        //replace the item
                        ViewModel.RemoveSingleValue(OriginalSingleValue);

                        //store the item
                        StoreSingleValue(ViewModel.SingleValue);

                        //close
                        CloseWindow();
                    }
                    // On No the dialog stays open so the value can be changed.
                    return;
                }

                // A range hit is checked after the duplicate-only case, so when both are true only
                // the range question is shown.
                if (singleValueInReservedRange)
                {
                    //ask for confirmation
                    var result = MessageBox.Show(
                        "The single value is in a reserved value range, do you want to add it anyway?",
                        "Warning",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Warning
                    );

                    if (result == MessageBoxResult.Yes)
                    {
                        //replace the item
                        ViewModel.RemoveSingleValue(OriginalSingleValue);

                        //store the item
                        StoreSingleValue(ViewModel.SingleValue);

                        //close
                        CloseWindow();
                    }
                    return;
                }
            }
            else
            {
                //check the value and the ranges
                var singleValueExists = SingleValueExists(datatype: ViewModel.Datatype,
                                                          singleValue: ViewModel.SingleValue);

                var singleValueInReservedRange = SingleValueReservedInValueRange(datatype: ViewModel.Datatype,
                                                                                  singleValue: ViewModel.SingleValue);

                //if the value and the ranges are free, proceed
                if (!singleValueExists && !singleValueInReservedRange)
                {
                    //add new
                    StoreSingleValue(ViewModel.SingleValue);

                    //close 
                    CloseWindow();
                    return;
                }

                //if the values are not free
                if (singleValueExists && !singleValueInReservedRange)
                {
                    //ask for confirmation
                    var result = MessageBox.Show(
                        "The single value is already defined, do you want to add it?",
                        "Warning",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Warning
                    );

                    // Yes adds a second entry with the same value.
                    if (result == MessageBoxResult.Yes)
                    {
                        //store the item
                        StoreSingleValue(ViewModel.SingleValue);

                        //close
                        CloseWindow();
                    }
                    return;
                }

                // As in edit mode, a range hit with a duplicate shows only the range question.
                if (singleValueInReservedRange)
                {
                    //ask for confirmation
                    var result = MessageBox.Show(
                        "The single value is in a reserved value range, do you want to add it anyway?",
                        "Warning",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Warning
                    );

                    if (result == MessageBoxResult.Yes)
                    {
                        //store the item
                        StoreSingleValue(ViewModel.SingleValue);

                        //close
                        CloseWindow();
                    }
                    // On No the dialog stays open and nothing is added.
                    return;
                }

            }
        }

        // the end //////////////////////////////////
    }
}
