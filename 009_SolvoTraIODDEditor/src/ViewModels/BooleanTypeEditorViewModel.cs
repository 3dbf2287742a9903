/*
 * Edits the single values of a boolean datatype. BooleanSingleValueViewModel_t wraps one
 * SingleValue_t, translates between its stored lowercase "true"/"false" text, a 0/1 integer and a
 * display string, and manages its optional name. BooleanTypeEditorViewModel_t wraps each single
 * value of a Boolean_t when constructed, and on request builds a fresh Boolean_t from whatever
 * wrappers the collection holds at that moment.
 */
using System;
using System.Windows;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public sealed class BooleanSingleValueViewModel_t : ViewModelBase_t
    {
        private SingleValue_t _singleValueModel;

        /// <summary>
        /// Replacing the wrapped model raises Value and Name so bound text refreshes; IntValue is
        /// not notified here.
        /// </summary>
        public SingleValue_t SingleValue
        {
            get
            {
                return _singleValueModel;
            }
            set
            {
                _singleValueModel = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Reads 1 whenever ToBoolean returns nonzero. Writing 0 stores "false", and any other
        /// number, for example 5, stores "true".
        /// </summary>
        public int IntValue
        {
            get
            {
                return _singleValueModel.ToBoolean() != 0 ? 1 : 0;
            }
            set
            {
                if (value == 0)
                {
                    _singleValueModel.Value = "false";
                }
                else
                {
                    _singleValueModel.Value = "true";
                }
                   
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Display reads "True" or "False". The setter treats only "false" in any letter case, or
        /// "0", as false, so "FALSE" stores "false" while "no" or "1" stores "true".
        /// </summary>
        public string Value
        {
            get
            {
                if (_singleValueModel.ToBoolean() != 0)
                {
                    return "True";
                }
                return "False";
            }
            set
            {
                if (value.Equals("false", StringComparison.OrdinalIgnoreCase) || value.Equals("0"))
                {
                    _singleValueModel.Value = "false";
                }
                else
                {
                    _singleValueModel.Value = "true";
                }
                OnPropertyChanged("Value");
            }
        }

        public string Name
        {
            get
            {
                if (_singleValueModel.Name != null)
                {
                    return _singleValueModel.Name.Value;
                }
                return String.Empty;
            }
            set
            {
                // An empty or null name removes the name reference entirely rather than keeping
                // empty text, so in that case the TextRef_t created just above is dropped.
                if (_singleValueModel.Name == null)
                {
                    _singleValueModel.Name = new TextRef_t();
                }
                if (String.IsNullOrEmpty(value))
                {
                    _singleValueModel.Name = null;
                }
                else
                {
                    _singleValueModel.Name.Value = value;
                }
                OnPropertyChanged("Name");
            }
        }

        public BooleanSingleValueViewModel_t()
        {
            this._singleValueModel = new SingleValue_t();
        }

        public BooleanSingleValueViewModel_t(SingleValue_t singleValue)
        {
            _singleValueModel = singleValue;
        }
    }

    [Serializable]
    public class BooleanTypeEditorViewModel_t
    {
        private Boolean_t _boolean;

        public Boolean_t BooelanDatatype
        {
            get 
            {
                // Builds a new Boolean_t on every read from the current wrappers, so added,
                // removed or reordered entries appear in it; the _boolean field is not consulted
                // here.
                var boolean = new Boolean_t();
                foreach (var singleValueViewModel in SingleValues)
                {
                    boolean.SingleValues.Add(singleValueViewModel.SingleValue);
                }
                return boolean;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<BooleanSingleValueViewModel_t> SingleValues
        { get; protected set; } = new System.Collections.ObjectModel.ObservableCollection<BooleanSingleValueViewModel_t>();

        public BooleanTypeEditorViewModel_t()
        {
            _boolean = new Boolean_t();
        }

        public BooleanTypeEditorViewModel_t(Boolean_t boolean)
        {
            // A null datatype is treated as one with no single values.
            _boolean = boolean ?? new Boolean_t();
            foreach (var singleValue in _boolean.SingleValues)
            {
                SingleValues.Add(new BooleanSingleValueViewModel_t(singleValue));
            }
        }
    }
}
