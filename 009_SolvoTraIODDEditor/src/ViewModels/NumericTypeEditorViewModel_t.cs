/*
 * Edits a numeric datatype. It exposes the bit length and a min..max text for the unsigned and
 * signed integer kinds, plus view models for the type's single values and value ranges. The bit
 * length is writable only for the two integer kinds, while a 32-bit float type reports its length
 * read-only. The single-value and value-range lists are filled once, at construction, from the
 * datatype's own lists. Derived classes may override the virtual properties or replace NumericType
 * through its protected setter, which refreshes the dependent bindings.
 */
namespace SolvoTra.IODD_Editor.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using SolvoTra.IOLink.IODD.Datatypes;
    using SolvoTra.IOLink.IODD.Types;

    [Serializable]
    public class NumericTypeEditorViewModel_t : ViewModelBase_t
    {
        private NumericType_t _numericType;
        public NumericType_t NumericType
        {
            get { return _numericType; }
            // Replacing the type notifies the three derived properties. It does not rebuild
            // SingleValues or ValueRanges, which keep what the constructor filled.
            protected set
            {
                _numericType = value;
                OnPropertyChanged("MinMax");
                OnPropertyChanged("Bitlength");
                OnPropertyChanged("BitlengthEnabled");
            }
        }

        /// <summary>
        /// Returns true only for UInteger_t or Integer_t. Float32_t, any other type and null all
        /// give false.
        /// </summary>
        public virtual Boolean BitlengthEnabled
        {
            get 
            {
                if (NumericType != null)
                {
                    if (NumericType is UInteger_t)
                    {
                        return true;
                    }
                    else if (NumericType is Integer_t)
                    {
                        return true;
                    }
                    else if (NumericType is Float32_t)
                    {
                        return false;
                    }
                }

                return false;
            }
        }

        public virtual Int32 Bitlength
        {
            get
            {
                if (NumericType != null)
                {
                    UInteger_t uintType = NumericType as UInteger_t;
                    if (uintType != null)
                    {
                        return uintType.BitLength;

                    }
                    else
                    {
                        Integer_t sint = NumericType as Integer_t;
                        if (sint != null)
                        {
                            return sint.BitLength;
                        }
                        else 
                        {
                            Float32_t f32 = NumericType as Float32_t;
                            if (f32 != null)
                            {
                                return f32.BitLength;
                            }
                        }
                    }
                }
                // Falls back to 2 when the type is null or is none of the three checked kinds.
                return 2;
            }
            // Only the unsigned and signed integer types take the value. For any other type it is
            // dropped, but the notifications still fire, so bound views can reread the unchanged
            // length.
            set
            {
                if (NumericType != null)
                {
                    UInteger_t uintType = NumericType as UInteger_t;
                    if (uintType != null)
                    {
                        uintType.BitLength = value;
                    }
                    else
                    {
                        Integer_t sint = NumericType as Integer_t;
                        if (sint != null)
                        {
                            sint.BitLength = value;
                        }
                    }
                }

                // MinMax is re-raised with Bitlength so that the displayed range is read again
                // after the length changes.
                OnPropertyChanged("MinMax");
                OnPropertyChanged("Bitlength");
            }
        }

        /// <summary>
        /// Formats the type's bounds, so a minimum of 0 and a maximum of 255 give "[0 .. 255]".
        /// Float types and null give an empty string.
        /// </summary>
        public virtual String MinMax
        {
            get
            {
                if (_numericType != null)
                {
                    UInteger_t uintType = _numericType as UInteger_t;
                    if (uintType != null)
                    {
                        return string.Format("[{0} .. {1}]", uintType.MinValue.ToString(), uintType.MaxValue.ToString());
                    }
                    else
                    {
                        Integer_t sint = _numericType as Integer_t;
                        if (sint != null)
                        {
                            return string.Format("[{0} .. {1}]", sint.MinValue.ToString(), sint.MaxValue.ToString());
                        }
                    }
                }
                return string.Empty;
            }
        }

        public ObservableCollection<SingleValueViewModel_t> SingleValues { get; protected set; } = new ObservableCollection<SingleValueViewModel_t>();
        public ObservableCollection<ValueRangeViewModel_t> ValueRanges { get; protected set; } = new ObservableCollection<ValueRangeViewModel_t>();
        
        public NumericTypeEditorViewModel_t()
        {
            // With no type given, the editor starts on a new UInteger_t, and both value lists are
            // empty.
            _numericType = new UInteger_t();
        }

        public NumericTypeEditorViewModel_t(NumericType_t numericType)
        {
            _numericType = numericType;

            // numericType must be non-null here, or calling the method on the cast result throws
            // NullReferenceException. Each entry is wrapped by its factory together with the
            // owning type.
            foreach (SingleValue_t singleValue in ((Datatype_t)_numericType).GetSingleValues())
            {
                SingleValues.Add(SingleValueViewModelFactory.CreateViewModel(numericType, singleValue));
            }

            foreach (ValueRange_t valueRange in ((Datatype_t)_numericType).GetValueRanges())
            {
                ValueRanges.Add(ValueRangeViewModelFactory.CreateViewModel(numericType, valueRange));
            }
        }
    }
}
