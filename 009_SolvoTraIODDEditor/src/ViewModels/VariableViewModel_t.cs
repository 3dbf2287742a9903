/*
 * Wraps a Variable_t and exposes its fields as bindable properties for the variable list and
 * editor. Each setter writes through to the wrapped model and then raises PropertyChanged with the
 * property's name. Fields held as TextRef_t appear as plain strings, which are empty when the
 * reference is null. Index is shown and read in the user's number format. IsIncluded is the only
 * value kept in this class instead of in the model.
 */
using System;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    /// <summary>
    /// View model of a device specific variable (a row of the variable list and the variable editor).
    /// </summary>
    [Serializable]
    public sealed class VariableViewModel_t : ViewModelBase_t
    {
        /// <summary>
        /// Set once by the constructor and never null. Every setter changes this same instance, and
        /// VariableModel returns it.
        /// </summary>
        private readonly Variable_t _variableModel;
        private bool _isIncluded;

        public Variable_t VariableModel
        {
            get { return _variableModel; }
        }

        public string Id
        {
            get { return _variableModel.Id; }
            set
            {
                _variableModel.Id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// The index in the user's number format; decimal or "0x" hexadecimal text is taken.
        /// </summary>
        public string Index
        {
            get { return _variableModel.Index.ToUserFormat(); }
            set
            {
                // Text that StringToNumber rejects leaves the stored index unchanged.
                // PropertyChanged is still raised, so a bound view can read the previous value
                // back. For example, "0x10" stores 16.
                if (Utility.StringToNumber(value, out ushort index))
                {
                    _variableModel.Index = index;
                }
                OnPropertyChanged("Index");
            }
        }

        public string Name
        {
            get { return _variableModel.Name == null ? string.Empty : _variableModel.Name.Value; }
            set
            {
                // Unlike Description, an empty value does not clear the name. A null reference is
                // replaced by a new TextRef_t holding the text, and an existing one has its Value
                // overwritten.
                if (_variableModel.Name == null)
                {
                    _variableModel.Name = new TextRef_t(value);
                }
                else
                {
                    _variableModel.Name.Value = value;
                }
                OnPropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return _variableModel.Description == null ? string.Empty : _variableModel.Description.Value; }
            set
            {
                // Null or empty text removes the description, so the getter then returns an empty
                // string. Otherwise an existing reference is updated in place rather than
                // replaced.
                if (string.IsNullOrEmpty(value))
                {
                    _variableModel.Description = null;
                }
                else if (_variableModel.Description == null)
                {
                    _variableModel.Description = new TextRef_t(value);
                }
                else
                {
                    _variableModel.Description.Value = value;
                }
                OnPropertyChanged("Description");
            }
        }

        public string AccessRights
        {
            // This property is read-only; its text is built from the model's access description
            // each time it is read.
            get { return _variableModel.AccessRights == null ? string.Empty : _variableModel.AccessRights.GetAccessRightsDescription().ToString(); }
        }

        /// <summary>
        /// The datatype's description, or the id of the referenced datatype.
        /// </summary>
        public string DatatypeDescriptor
        {
            get
            {
                // A datatype reference wins over an inline datatype: when both are set, the id of
                // the reference is shown.
                if (_variableModel.DatatypeRef != null)
                {
                    return _variableModel.DatatypeRef.DatatypeId;
                }
                return _variableModel.Datatype == null ? string.Empty : _variableModel.Datatype.GetTypeInfo();
            }
        }

        /// <summary>
        /// True when the variable defines its datatype itself (no datatype reference).
        /// </summary>
        public bool IsDatatypeDefined
        {
            // Both conditions must hold, so a variable that carries both an inline datatype and a
            // reference counts as not defined.
            get { return _variableModel.Datatype != null && _variableModel.DatatypeRef == null; }
        }

        public string DefaultValue
        {
            get { return _variableModel.DefaultValue; }
            set
            {
                _variableModel.DefaultValue = value;
                OnPropertyChanged("DefaultValue");
            }
        }

        public bool Dynamic
        {
            get { return _variableModel.Dynamic; }
            set
            {
                _variableModel.Dynamic = value;
                OnPropertyChanged("Dynamic");
            }
        }

        public bool ExcludedFromDataStorage
        {
            get { return _variableModel.ExcludedFromDataStorage; }
            set
            {
                _variableModel.ExcludedFromDataStorage = value;
                OnPropertyChanged("ExcludedFromDataStorage");
            }
        }

        public bool ModifiesOtherVariables
        {
            get { return _variableModel.ModifiesOtherVariables; }
            set
            {
                _variableModel.ModifiesOtherVariables = value;
                OnPropertyChanged("ModifiesOtherVariables");
            }
        }

        /// <summary>
        /// Marks the variable as chosen (for example for an import).
        /// </summary>
        public bool IsIncluded
        {
            get { return _isIncluded; }
            set
            {
                _isIncluded = value;
                OnPropertyChanged("IsIncluded");
            }
        }

        /// <summary>
        /// A null variable throws here, so the properties can use the model without null checks.
        /// </summary>
        public VariableViewModel_t(Variable_t variable)
        {
            _variableModel = variable ?? throw new ArgumentNullException(nameof(variable));
        }
    }
}
