/*
 * Lets a view edit one connection wire of a device: function, color, wire name and the optional
 * name text are read and written straight through to a Wire_t. InUse, IsEnabled and IsEditable are
 * kept only in this view model and are not stored on the wire. Each setter except Wire raises a
 * change notification.
 */
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    public sealed class PinViewModel_t : ViewModelBase_t
    {
        /// <summary>
        /// The wrapped wire; Function, Color, Pin and Name all read and write through it.
        /// </summary>
        private Wire_t _wire;
        private bool _use;
        private bool _isEnabled;
        private bool _isEditable;

        public Wire_t Wire
        {
            get { return _wire;}
            // Replacing the wire raises no notification, so bound wire properties are not
            // refreshed.
            set { _wire = value;}
        }

        public bool InUse
        {
            get { return _use; }
            set
            {
                _use = value;
                OnPropertyChanged(nameof(InUse));
            }
        }

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                OnPropertyChanged(nameof(IsEditable));
            }
        }

        public WireFunction Function { get { return _wire.Function; } set { _wire.Function = value; OnPropertyChanged(nameof(Function)); } }
        public WireColor Color { get { return _wire.Color; } set { _wire.Color = value; OnPropertyChanged(nameof(Color)); } }
        public WireType Pin { get { return _wire.WireName; } set { _wire.WireName = value; OnPropertyChanged(nameof(Pin)); } }
        public bool IsEnabled
        { 
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public string Name
        {
            get
            {
                if(Wire.Name == null)
                {
                    return string.Empty;
                }

                return Wire.Name.Value;
            }
            set
            {
                // An empty name removes the text reference. A first name creates one, and later
                // edits change its Value in place.
                if (string.IsNullOrEmpty(value))
                {
                    Wire.Name = null;
                }
                else if (Wire.Name == null)
                {
                    Wire.Name = new TextRef_t(value);
                }
                else
                {
                    Wire.Name.Value = value;
                }

                OnPropertyChanged(nameof(Name));
            }
        }


        /// <summary>
        /// The wire is stored as given, without a null check.
        /// </summary>
        public PinViewModel_t(Wire_t wire, bool use = true, bool isEnabled = false, bool isEditable = false)
        {
            _use = use;
            _isEditable = isEditable;
            _isEnabled = isEnabled;

            _wire = wire;
        }

        /// <summary>
        /// A new standalone wire is created with WH color, function Other and name Wire1, and it
        /// starts enabled. InUse and IsEditable keep their default false.
        /// </summary>
        public PinViewModel_t()
        {
            _isEnabled = true;
            _wire = new Wire_t(WireColor.WH, WireFunction.Other) { WireName = WireType.Wire1 };
        }
    }
}
