/*
 * Adds, on top of a standard-variable view model, the pieces used to edit a direct parameter
 * overlay: a title, a datatype editor control, a new DirectParameterOverlay model and a
 * VariableViewModel_t bound to that overlay. The constructor builds them in order, because the
 * variable view model wraps the overlay created just before it.
 */
using System;
using System.Collections.ObjectModel;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.User_Controls.DataypeEditors;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    /// <summary>
    /// Represents a DirectParameterOverlayViewModel_t 
    /// </summary>
    [Serializable]
    public class DirectParameterOverlayViewModel_t : StandardVariableViewModel_t
    {
        #region Private variables

        /// <summary>
        /// Starts with the caption "Datatype"; the setter replaces the whole Title object.
        /// </summary>
        private Title _title = new Title("Datatype");
        private DirectParameterOverlay _directParameterOverlay;
        private VariableViewModel_t _directParameterOverLayVariableViewModel;

        /// <summary>
        /// User control for editing direct parameter overlay its datatype
        /// </summary>
        public DatatypeEditorUserControl DatatypeEditorUserControl;
        #endregion
        #region Properties

        /// <summary>
        /// Get or set title 
        /// </summary>
        public Title Title
        {
            get { return _title; }
            set
            {
                // The setter notifies only when the new value differs; the same rule holds for the
                // overlay and variable view model setters.
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Get or set OverlayVisibility property
        /// </summary>
        public bool OverlayVisibility { get; set; } = false;

        /// <summary>
        /// Get or set the DirectParameterOverlay
        /// </summary>
        public DirectParameterOverlay DirectParameterOverlay
        {
            get
            {
                return _directParameterOverlay;
            }
            set
            {
                if (_directParameterOverlay != value)
                {
                    _directParameterOverlay = value;
                    OnPropertyChanged("DirectParameterOverlay");
                }
            }
        }

        /// <summary>
        /// Viewmodel used for data bindings for direct parameter overlay
        /// </summary>
        public VariableViewModel_t DirectParameterOverLayVariableViewModel
        {
            get
            {
                return _directParameterOverLayVariableViewModel;
            }
            set
            {
                if (_directParameterOverLayVariableViewModel != value)
                {
                    _directParameterOverLayVariableViewModel = value;
                    OnPropertyChanged("DirectParameterOverLayVariableViewModel");
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stdVariable">StdVariable reference</param>
        public DirectParameterOverlayViewModel_t(StdVariableRef_t stdVariable)
          : base(stdVariable)
        {
            // The editor gets an empty list of available datatypes and a view model for the
            // standard variable's own datatype, so stdVariable.Variable must be non-null here.
            DatatypeEditorUserControl = new DatatypeEditorUserControl(EditorType.Datatype, new ObservableCollection<DatatypeViewModel_t>(), new DatatypeViewModel_t(stdVariable.Variable.Datatype));
            DirectParameterOverlay = new DirectParameterOverlay();
            // Must follow the overlay assignment because it reads the DirectParameterOverlay
            // property; swapping the two lines would pass null.
            DirectParameterOverLayVariableViewModel = new VariableViewModel_t(DirectParameterOverlay);
        }

        #endregion
    }
}
