/*
 * Runs a dialog that edits the single values of a standard variable with index 2 or 0. It splits
 * them into vendor-specific values and predefined values, which come from the standard variable
 * with index 2. The constructor builds the predefined list first. It then clones the passed
 * variable and fills the vendor-specific list and the predefined IsIncluded flags from the clone's
 * model. New, Edit and Remove work on an unsigned-integer datatype resolved from the clone and
 * refresh the vendor-specific list from it. OK writes both lists back into the clone's model,
 * which callers read through VariableViewModel after a true dialog result.
 */
namespace SolvoTra.IODD_Editor.Views
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;

    using IOLink.IODD;
    using IOLink.IODD.Datatypes;
    using IOLink.IODD.Types;
    using ViewModels;
    using User_Controls.DataypeEditors;
    using Classes;

    using IOLink.IODD.Helper;

    /// <summary>
    /// Interaction logic for SystemCommandEditor.xaml
    /// </summary>
    public partial class SystemCommandEditor : Window
    {
        #region Private Fields

        /// <summary>
        /// Result of Utility.Clone on the constructor's argument; every edit and the OK write-back
        /// go to this object.
        /// </summary>
        private StandardVariableViewModel_t _variableViewModel;

        #endregion

        #region Public Properties

        public StandardVariableViewModel_t VariableViewModel
        {
            get { return _variableViewModel; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Setting DialogResult is what ShowDialog hands back to the opener; the default false
        /// reports a cancel.
        /// </summary>
        private void CloseWindow(bool? dialogResult = false)
        {
            this.DialogResult = dialogResult;
            this.Close();
        }

        /// <summary>
        /// Fills PredefinedSingleValues from the standard variable with index 2 found by
        /// StandardDefinitionsParser_t. When no such variable exists, or its datatype is not
        /// UInteger_t, the list stays empty. It does not read the edited variable, so it can run
        /// before that variable is cloned or checked.
        /// </summary>
        private void InitializePredefinedSingleValues()
        {
            Variable_t uintVariable = StandardDefinitionsParser_t.StandardVariables.Find((x) =>
            {
                return x.Index == 2;
            });

            if (uintVariable != null && uintVariable.Datatype is UInteger_t uintDatatype)
            {
                foreach (SingleValue_t singleValue in uintDatatype.GetSingleValues())
                {
                    UintSingleValueViewModel_t viewModel = new UintSingleValueViewModel_t()
                    {
                        Datatype = uintVariable.Datatype as UInteger_t,
                        SingleValue = singleValue
                    };

                    this.PredefinedSingleValues.Add(viewModel);
                }
            }
        }

        private void InitializeSingleValues()
        {
            // Only index 2 and index 0 are handled; for any other index both lists stay as they
            // are. The constructor rejects other indices before calling this.
            if (this._variableViewModel.StandardVariableModel.Variable.Index == 2 || this._variableViewModel.StandardVariableModel.Variable.Index == 0)
            {
                foreach (SingleValue_t singleValue in this._variableViewModel.StandardVariableModel.SingleValues)
                {
                    UintSingleValueViewModel_t viewModel = new UintSingleValueViewModel_t()
                    {
                        Datatype = this._variableViewModel.StandardVariableModel.Variable.Datatype as UInteger_t,
                        SingleValue = singleValue
                    };

                    this.VendorSpecificSingleValues.Add(viewModel);
                }

                // Each standard reference marks the predefined entry whose Value equals the
                // reference's Value, so a saved reference appears checked. A reference matching no
                // predefined entry marks nothing, and OK will not write it back, because OK
                // rebuilds the references only from checked predefined entries.
                foreach (StdSingleValueRef_t singleValue in this._variableViewModel.StandardVariableModel.StdSingleValueRefs)
                {
                    if
                    (
                        Classes.Utility.FindItem
                        (
                            this.PredefinedSingleValues,
                            new Predicate<UintSingleValueViewModel_t>((x) =>
                            {
                                return x.Value.Equals(singleValue.Value);
                            }),
                            out UintSingleValueViewModel_t singleValueViewModel
                        )
                    )
                    {
                        singleValueViewModel.IsIncluded = true;
                    }
                }
            }
        }

        #endregion

        #region Public Fields

        /// <summary>
        /// Entries shown in the custom list; New and Edit rebuild it, Remove shrinks it, and OK
        /// copies it into the model's SingleValues.
        /// </summary>
        public ObservableCollection<UintSingleValueViewModel_t> VendorSpecificSingleValues { get; protected set; } = new ObservableCollection<UintSingleValueViewModel_t>();

        /// <summary>
        /// Built once in the constructor. Afterwards only each entry's IsIncluded flag changes, and
        /// that flag decides which entries become standard references on OK.
        /// </summary>
        public List<UintSingleValueViewModel_t> PredefinedSingleValues { get; protected set; } = new List<UintSingleValueViewModel_t>();

        #endregion

        #region Constructor

        public SystemCommandEditor(StandardVariableViewModel_t variable)
        {
            if (variable == null)
            {
                throw new ArgumentNullException(nameof(variable));
            }

            InitializeComponent();

            InitializePredefinedSingleValues();

            // The clone is taken after the predefined list is built; from here on, every read and
            // write uses the clone.
            _variableViewModel = IOLink.IODD.Helper.Utility.Clone(variable);

            if
            (
                this._variableViewModel.StandardVariableModel.Variable.Index == 2
                ||
                this._variableViewModel.StandardVariableModel.Variable.Index == 0
            )
            {
                InitializeSingleValues();
                this.ListViewCustomCommands.ItemsSource = VendorSpecificSingleValues;
                this.ListViewPredefinedCommands.ItemsSource = PredefinedSingleValues;
            }
            else
            {
                // Other indices end construction with an exception after InitializeComponent and
                // the predefined list have already run.
                throw new ArgumentException("Only the direct parameter page or system command variable can be passed to the constructor.", nameof(variable));
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Checking sets IsIncluded on every predefined entry.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            foreach (UintSingleValueViewModel_t vm in PredefinedSingleValues)
            {
                vm.IsIncluded = true;
            }
        }

        /// <summary>
        /// Unchecking clears IsIncluded on every predefined entry.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (UintSingleValueViewModel_t vm in PredefinedSingleValues)
            {
                vm.IsIncluded = false;
            }
        }

        /// <summary>
        /// Removes the selected entry from the custom list. It also removes every single value with
        /// the same Value from the resolved datatype, so a later New or Edit refresh does not bring
        /// it back.
        /// </summary>
        private void ButtonRemove_Click(object sender, RoutedEventArgs e)
        {
            if (this.ListViewCustomCommands.SelectedItem is UintSingleValueViewModel_t selectedSingleValue)
            {
                this.VendorSpecificSingleValues.Remove(selectedSingleValue);

               UInteger_t dataype = null;

                // For index 0 the values live on the last record item; for example, a record with
                // three items uses RecordItems[2]. Other indices use the variable's own datatype.
                if (this._variableViewModel.StandardVariableModel.Variable.Index == 0)
                {
                    if (this._variableViewModel.StandardVariableModel.Variable.Datatype is Record_t record_t)
                    {
                        dataype = record_t.RecordItems[record_t.RecordItems.Count - 1].SimpleDatatype as UInteger_t;
                    }
                }
                else
                {
                    dataype = this._variableViewModel.StandardVariableModel.Variable.Datatype as UInteger_t;
                }

                if (dataype != null)
                {
                    dataype.SingleValues.RemoveAll((x) => { return x.Value == selectedSingleValue.Value; });
                }
            }
        }

        /// <summary>
        /// Resolves the datatype as Remove does and opens SingleValueEditor on it. After a true
        /// result, the custom list is rebuilt from that datatype's SingleValues.
        /// </summary>
        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            UInteger_t dataype = null;

            if (this._variableViewModel.StandardVariableModel.Variable.Index == 0)
            {
                if (this._variableViewModel.StandardVariableModel.Variable.Datatype is Record_t record_t)
                {
                    // An empty record leaves the datatype null, so no dialog opens.
                    if (record_t.RecordItems.Count > 0)
                    {
                        dataype = record_t.RecordItems[record_t.RecordItems.Count - 1].SimpleDatatype as UInteger_t;
                    }
                }
            }
            else
            {
                dataype = this._variableViewModel.StandardVariableModel.Variable.Datatype as UInteger_t;
            }

            if (dataype != null)
            {
                SingleValueEditor dlg = new SingleValueEditor(dataype);

                if (dlg.ShowDialog() is bool result && result == true)
                {
                    this.VendorSpecificSingleValues.Clear();

                    foreach (SingleValue_t singleValue in dataype.SingleValues)
                    {
                        // Values whose ToUInt64 equals a predefined entry's are left out, so a
                        // predefined command never appears in the custom list. For example, a
                        // datatype holding two values equal to predefined entries plus one other
                        // lists only the other.
                        if
                        (
                            !this.PredefinedSingleValues.Exists((x) => { return x.SingleValue.ToUInt64() == singleValue.ToUInt64(); })
                        )
                        {
                            // The rebuilt view models carry only SingleValue; their Datatype is
                            // not set here.
                            this.VendorSpecificSingleValues.Add(new UintSingleValueViewModel_t() { SingleValue = singleValue });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same flow as New, but the dialog also receives the selected single value.
        /// The whole custom list is rebuilt afterwards, so the previous selection object is gone.
        /// </summary>
        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            if (this.ListViewCustomCommands.SelectedItem is UintSingleValueViewModel_t selectedSingleValue)
            {
                UInteger_t dataype = null;

                if (this._variableViewModel.StandardVariableModel.Variable.Index == 0)
                {
                    if (this._variableViewModel.StandardVariableModel.Variable.Datatype is Record_t record_t)
                    {
                        if (record_t.RecordItems.Count > 0)
                        {
                            dataype = record_t.RecordItems[record_t.RecordItems.Count - 1].SimpleDatatype as UInteger_t;
                        }
                    }
                }
                else
                {
                    dataype = this._variableViewModel.StandardVariableModel.Variable.Datatype as UInteger_t;
                }

                if (dataype != null)
                {
                    SingleValueEditor dlg = new SingleValueEditor(dataype, selectedSingleValue.SingleValue);

                    if (dlg.ShowDialog() is bool result && result == true)
                    {
                        this.VendorSpecificSingleValues.Clear();

                        foreach (SingleValue_t singleValue in dataype.SingleValues)
                        {
                            if
                            (
                                !this.PredefinedSingleValues.Exists((x) => { return x.SingleValue.ToUInt64() == singleValue.ToUInt64(); })
                            )
                            {
                                this.VendorSpecificSingleValues.Add(new UintSingleValueViewModel_t() { SingleValue = singleValue });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both model collections are cleared first, so OK replaces their contents rather than
        /// appending to them. Vendor-specific entries become SingleValues, and each checked
        /// predefined entry becomes a StdSingleValueRef_t carrying its Value.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            this.VariableViewModel.StandardVariableModel.SingleValues.Clear();
            this.VariableViewModel.StandardVariableModel.StdSingleValueRefs.Clear();

            foreach (UintSingleValueViewModel_t vendorSpecific in this.VendorSpecificSingleValues)
            {
                this.VariableViewModel.StandardVariableModel.SingleValues.Add(vendorSpecific.SingleValue);
            }

            foreach (UintSingleValueViewModel_t predefined in this.PredefinedSingleValues)
            {
                if (predefined.IsIncluded)
                {
                    this.VariableViewModel.StandardVariableModel.StdSingleValueRefs.Add(new StdSingleValueRef_t(predefined.SingleValue.Value));
                }
            }

            this.CloseWindow(true);
        }

        /// <summary>
        /// The model's SingleValues and StdSingleValueRefs are left as they are, and the opener
        /// sees false.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow(false);
        }

        #endregion

    }
}
