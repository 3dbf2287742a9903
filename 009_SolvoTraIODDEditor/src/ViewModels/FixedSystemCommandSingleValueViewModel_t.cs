/*
 * Wraps one SingleValue_t of a fixed system command together with an IsIncluded flag that raises
 * change notifications. The value is given to the constructor; its setter is protected and raises
 * no notification.
 */
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    public class FixedSystemCommandSingleValueViewModel_t : ViewModelBase_t
    {
        private bool _isIncluded;
        private SingleValue_t _singleValue;

        public bool IsIncluded
        {
            get
            {
                return _isIncluded;
            }
            set
            {
                // The equality check means bindings hear about the flag only when it actually
                // changes.
                if (_isIncluded != value)
                {
                    _isIncluded = value;
                    OnPropertyChanged("IsIncluded");
                }
            }
        }

        public SingleValue_t SingleValue
        {
            get
            {
                return _singleValue;
            }
            protected set
            {
                _singleValue = value;
            }
        }

        public FixedSystemCommandSingleValueViewModel_t(SingleValue_t singleValue)
        {
            _singleValue = singleValue;
        }
    }
}
