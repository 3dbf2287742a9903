/*
 * Hosts a combo box of the datatypes that can be referenced and shows a matching detail control
 * for the chosen one. Picking a simple or array datatype navigates the content frame to the
 * simple-reference control, and picking a record navigates to the record-reference control. Either
 * case tells listeners whether a default value can be edited. Callers supply the datatype list
 * through DatatypeCollection and may attach a variable with SetVariable before a selection, so its
 * record item infos reach the record view.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Interaction logic for DatatypeRefSelector.xaml
    /// </summary>
    public partial class DatatypeRefSelector : UserControl
    {
        #region Data Members
        private List<Datatype_t> _datatypeCollection;
        public SimpleDatatypeRefUserControl SimpleDatatypeRefUserControl = new SimpleDatatypeRefUserControl();
        public RecordRefUserControl RecordRefUserControl = new RecordRefUserControl();
        public ViewModels.VariableViewModel_t Variable = null;
        public OnDatatypeChanged DatatypeChanged = null;
        #endregion

        #region Properties
        public List<Datatype_t> DatatypeCollection
        {
            get { return _datatypeCollection; }
            set
            {
                // A null assignment becomes an empty list, so the combo box is always bound to a
                // real collection after the first assignment.
                _datatypeCollection = value ?? new List<Datatype_t>();
                ComboBoxDatatypeIds.ItemsSource = _datatypeCollection;
            }
        }
        #endregion

        #region Constructor(s)

        public DatatypeRefSelector(bool isDefaultValueConfigurable = true)
        {
            InitializeComponent();
            ComboBoxDatatypeIds.ItemsSource = _datatypeCollection;
            // Hidden rather than Collapsed keeps the group box's layout space when default values
            // are not configurable.
            this.GroupBoxReferencedDatatypeInformation.Visibility = isDefaultValueConfigurable == true ? Visibility.Visible : Visibility.Hidden;
        }

        #endregion

        #region Methods

        public void SetVariable(ViewModels.VariableViewModel_t variable)
        {
            // A null argument is ignored, so any previously set variable stays in place.
            if(variable != null)
            {
                Variable = variable;
            }
        }

        public void SetDatatypeRef(DatatypeRef_t datatypeRef)
        {
            if(datatypeRef != null)
            {
                // Sets the displayed text to the referenced id and relies on the combo box to
                // match that text against its items.
                ComboBoxDatatypeIds.Text = datatypeRef.DatatypeId;
            }
        }

        public DatatypeRef_t GetDatatypeRef()
        {
            // Builds the reference from whatever text is shown, without checking that the id
            // exists in DatatypeCollection.
            return new DatatypeRef_t(ComboBoxDatatypeIds.Text);
        }

        #endregion

        #region Private event handlers

        public event DatatypeEditorUserControl.OnDefaultValueVisibilityChanged DefaultValueVisibilityChanged;
        private void ComboBoxDatatypeIds_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combobox = sender as ComboBox;
            var datatype = combobox?.SelectedItem;

            if (datatype is SimpleDatatype_t || datatype is Array_t)
            {
                SimpleDatatypeRefUserControl.SetDatatype(datatype as Datatype_t);
                MainContent.Navigate(SimpleDatatypeRefUserControl);
                // The third argument, true, tells listeners that the default value applies to
                // simple and array datatypes.
                DefaultValueVisibilityChanged?.Invoke(null, e, true);
            }
            else if (datatype is Record_t)
            {
                // When Variable is null the conditional access yields null, the comparison is
                // false, and the record control gets null item infos; an empty list also takes
                // that branch.
                if(Variable?.VariableModel.RecordItemInfos.Count > 0)
                    RecordRefUserControl.SetRecord(datatype as Record_t, Variable.VariableModel.RecordItemInfos);
                else
                    RecordRefUserControl.SetRecord(datatype as Record_t, null);
                MainContent.Navigate(RecordRefUserControl);
                // Records report false, so listeners hide the default value section.
                DefaultValueVisibilityChanged?.Invoke(null, e, false);
            }
            // Raised for every selection change, including datatypes that match neither branch and
            // cause no navigation.
            DatatypeChanged?.Invoke();
        }
        #endregion
    }
}
