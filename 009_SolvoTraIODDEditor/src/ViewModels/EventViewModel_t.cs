/*
 * Adapts one IODD Event_t model for data binding: each property reads from or writes into the
 * wrapped model and raises a change notification under its own name. Event codes are shown as
 * decimal or as four-digit hex, depending on the user's number format setting, and both forms are
 * accepted as input. Instances compare and sort by event code. Update re-raises the notifications
 * after the model has changed outside these setters.
 */
using System;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public sealed class EventViewModel_t : ViewModelBase_t, IComparable
    {
        #region Fields

        /// <summary>
        /// The constructor stores this reference, so the code, type, name and description
        /// properties read and write this same Event_t object.
        /// </summary>
        private SolvoTra.IOLink.IODD.Types.Event_t _event;
        /// <summary>
        /// Selection flag kept only in the view model; it is not written into the event.
        /// </summary>
        private bool _isIncluded;

        #endregion

        #region Properties

        public SolvoTra.IOLink.IODD.Types.Event_t EventModel
        {
            get
            {
                return _event;
            }
        }
        public bool IsIncluded
        {
            get
            {
                return _isIncluded;
            }
            set
            {
                _isIncluded = value;
                OnPropertyChanged("IsIncluded");
            }
        }
        public ushort Code
        {
            get
            {
                return _event.Code;
            }
            set
            {
                _event.Code = value;
                OnPropertyChanged("Code");
            }
        }

        public string EventCode
        {
            get
            {
                // With a non-decimal number format, a code of 42 is shown as "0x002A"; X4 pads to
                // four hex digits, so every value from 0 to 65535 fits.
                return (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == IOLink.IODD.Types.NumberFormat.Decimal) ? _event.Code.ToString() : $"0x{_event.Code.ToString("X4")}";
            }
            set
            {
                // Only a lowercase "0x" prefix selects hex parsing; anything else is parsed as
                // decimal with the current culture. A null value throws NullReferenceException
                // here.
                if (value.StartsWith("0x"))
                {
                    ushort result = 0;

                    // Replace strips every "0x", so "0xFFFF" parses to 65535, while "0x10000"
                    // overflows a ushort and ends in the exception below.
                    if (ushort.TryParse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out result))
                    {
                        _event.Code = result;
                    }
                    else
                    {
                        // When this is thrown, the stored code keeps its previous value.
                        throw new Exception("Invalid format, the value can not be converted to a 16bit unsigned integer. (Input format: 0xFFFF or 65535)");
                    }
                }
                else
                {
                    ushort result = 0;

                    // Out-of-range decimal input such as "65536" or "-1" fails here and throws
                    // below.
                    if (ushort.TryParse(value, out result))
                    {
                        _event.Code = result;
                    }
                    else
                    {
                        throw new Exception("Invalid format, the value can not be converted to a 16bit unsigned integer. (Input format: 0xFFFF or 65535)");
                    }
                }

                OnPropertyChanged("EventCode");
            }
        }

        /// <summary>
        /// Same conversion as EventCode, but invalid input is ignored instead of throwing. The code
        /// keeps its old value and the notification is still raised, so bindings reread the stored
        /// value.
        /// </summary>
        public string EventCodeGrid
        {
            get
            {
                return (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == IOLink.IODD.Types.NumberFormat.Decimal) ? _event.Code.ToString() : $"0x{_event.Code.ToString("X4")}";
            }
            set
            {
                if (value.StartsWith("0x"))
                {
                    ushort result = 0;

                    if (ushort.TryParse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out result))
                    {
                        _event.Code = result;
                    }
                }
                else
                {
                    ushort result = 0;

                    if (ushort.TryParse(value, out result))
                    {
                        _event.Code = result;
                    }
                }

                OnPropertyChanged("EventCodeGrid");
            }
        }
        public string EventType
        {
            get
            {
                return _event.EventType.ToString();
            }
            set
            {
                // Enum.Parse matches member names case-sensitively and throws ArgumentException
                // for an unknown name, leaving the type unchanged.
                _event.EventType = (EventType)Enum.Parse(typeof(EventType), value);
                OnPropertyChanged("EventType");
            }
        }
        public int EventTypeSelectedIndex
        {
            get
            {
                return (int)_event.EventType;
            }
            set
            {
                // The index is cast to EventType without a range check, so the list items must
                // follow the enum's numeric order.
                _event.EventType = (EventType)value;
                OnPropertyChanged("EventTypeSelectedIndex");
            }
        }
        public string Name
        {
            get
            {
                // Name must already exist on the model; unlike Description, it is never created or
                // cleared here.
                return _event.Name.Value;
            }
            set
            {
                _event.Name.Value = value;
                OnPropertyChanged("Name");
            }
        }
        public string Description
        {
            get
            {
                return (_event.Description != null) ? _event.Description.Value : string.Empty;
            }
            set
            {
                // Null or empty text removes the description object rather than keeping an empty
                // text reference; a later non-empty value creates a new TextRef_t.
                if (string.IsNullOrEmpty(value))
                {
                    _event.Description = null;
                }
                else if (_event.Description == null)
                {
                    _event.Description = new IOLink.IODD.Types.TextRef_t(value);
                }
                else
                {
                    _event.Description.Value = value;
                }

                OnPropertyChanged("Description");
            }
        }

        #endregion

        #region TextRef Autogenerate

        private bool _autogenerateTextRefIds = true;

        public bool AutogenerateTextRefIds
        {
            get { return _autogenerateTextRefIds; }
            set
            {
                // Notifies only on a real change. The two edit-enabled properties are notified
                // too, because they are computed from this flag.
                if (value != _autogenerateTextRefIds)
                {
                    _autogenerateTextRefIds = value;
                    OnPropertyChanged("AutogenerateTextRefIds");
                    OnPropertyChanged("TextRefNameEditEnabled");
                    OnPropertyChanged("TextRefDescriptionEditEnabled");
                }
            }
        }

        public bool TextRefNameEditEnabled { get { return !AutogenerateTextRefIds; } }
        public bool TextRefDescriptionEditEnabled { get { return TextRefNameEditEnabled; } }

        #endregion

        #region Constructors

        public EventViewModel_t(SolvoTra.IOLink.IODD.Types.Event_t eventObject)
        {
            _event = eventObject;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lets bindings reread every model-backed property after the wrapped event was changed
        /// without going through these setters.
        /// </summary>
        public override void Update()
        {
            OnPropertyChanged("Code");
            OnPropertyChanged("EventCode");
            OnPropertyChanged("EventType");
            OnPropertyChanged("EventTypeSelectedIndex");
            OnPropertyChanged("Name");
            OnPropertyChanged("Description");
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Equal when the object is of exactly this type and has the same code, even if it wraps a
        /// different Event_t instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null ||
               obj.GetType() != typeof(EventViewModel_t))
            {
                return false;
            }

            return ((EventViewModel_t)obj).Code == this.Code;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Orders by event code ascending; null or any other type makes this instance sort first
        /// (-1).
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null ||
               obj.GetType() != typeof(EventViewModel_t))
            {
                return -1;
            }

            return this.Code.CompareTo(((EventViewModel_t)obj).Code);
        }

        #endregion
    }
}
