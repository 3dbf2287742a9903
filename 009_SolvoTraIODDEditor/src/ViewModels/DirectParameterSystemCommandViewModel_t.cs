/*
 * Extends a standard record item view model for a system command with a visibility flag, a
 * collection of single values, a list of fixed system command view models and a record item
 * reference. The constructor only passes the record item to the base, so every added collection
 * and reference starts empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
   
    [Serializable]
    public class DirectParameterSystemCommandViewModel_t : StandardRecordItemViewModel_t
    {
        #region Private Variables and Properties
        private bool _isVisible;

        /// <summary>
        /// Checks for Visibility property
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // A notification is raised only on a real change, so setting the same value twice
                // is silent.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// SingleValues Collection 
        /// </summary>
        public ObservableCollection<SingleValue_t> SingleValues
        {
            get { return _singlevalues; }
            // Replacing the collection raises no notification, so bindings keep the old instance
            // until they re-read it.
            set { _singlevalues = value; }
        }
        private ObservableCollection<SingleValue_t> _singlevalues = new ObservableCollection<SingleValue_t>();

        /// <summary>
        /// Returns a list of fixed system commands
        /// </summary>
        public List<FixedSystemCommandSingleValueViewModel_t> FixedSystemCommands { get; set; } = new List<FixedSystemCommandSingleValueViewModel_t>();

        /// <summary>
        /// Returns the system command record item ref
        /// </summary>
        public StdRecordItemRef_t SystemCommandRecordItemRef { get; set; } = new StdRecordItemRef_t();

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="recordItem">RecordItem_t object</param>
        public DirectParameterSystemCommandViewModel_t(RecordItem_t recordItem)
            : base(recordItem)
        {

        }
        #endregion
    }
}
