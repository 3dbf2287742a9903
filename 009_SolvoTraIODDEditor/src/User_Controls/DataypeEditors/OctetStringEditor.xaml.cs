/*
 * Edits an OctetString_t whose only exposed setting is its fixed length. A nested view model
 * serves as the DataContext, and the XAML binds to FixedLength, which reads and writes the octet
 * string currently held. Every way the value can change raises DatatypeChanged: reset,
 * SetDatatype, and the numeric control losing mouse capture.
 */
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Interaction logic for OctetStringEditor.xaml
    /// </summary>
    public partial class OctetStringEditor : UserControl, IDatatypeEditor
    {
        #region Data Members

        protected OctetStringEditorViewModel_t ViewModel { get; set; } = new OctetStringEditorViewModel_t();
        public event OnDatatypeChanged DatatypeChanged;

        #endregion

        #region Constructor(s)

        public OctetStringEditor()
        {
            InitializeComponent();
            this.DataContext = ViewModel;
        }
        #endregion


        #region Methods

        public void ResetEditor()
        {
            // A new instance replaces the old one, so any reference previously returned by
            // GetDatatype is no longer edited.
            ViewModel.OctetStringDatatype = new OctetString_t();
            DatatypeChanged?.Invoke();
        }

        public Datatype_t GetDatatype()
        {
            // Returns the instance under edit itself, so later edits in the control still change
            // it.
            return ViewModel.OctetStringDatatype;
        }

        public void SetDatatype(Datatype_t datatype)
        {
            // The types must match exactly, so a type derived from OctetString_t is rejected as
            // well.
            if (datatype.GetType() != typeof(OctetString_t))
            {
                throw new Exception("Invalid datatype, OctetString_t is expected.");
            }

            ViewModel.OctetStringDatatype = (OctetString_t)datatype;
            DatatypeChanged?.Invoke();
        }

        #endregion

        #region Private event handler
        private void NumericUpDown_LostMouseCapture(object sender, MouseEventArgs e)
        {
            DatatypeChanged?.Invoke();
        }
        #endregion

        protected sealed class OctetStringEditorViewModel_t : ViewModelBase_t
        {
            #region Properties

            public int FixedLength
            {
                get => OctetStringDatatype.FixedLength;
                set
                {
                    OctetStringDatatype.FixedLength = value;
                    OnPropertyChanged(nameof(FixedLength));
                }
            }
            public OctetString_t OctetStringDatatype
            {
                get => _octetStringDatatype;
                set
                {
                    _octetStringDatatype = value;
                    // Replacing the whole datatype raises a FixedLength change so the bound
                    // control re-reads the length from the new instance.
                    OnPropertyChanged(nameof(FixedLength));
                }
            }

            #endregion

            #region Data Members
            private OctetString_t _octetStringDatatype = new OctetString_t();

            #endregion

        }
    }
}
