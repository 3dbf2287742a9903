/*
 * Holds a device identifier as a positive unsigned number. It exposes the identifier as text
 * formatted according to the user's number-format setting, and accepts either "0x"-prefixed hex or
 * decimal input.
 */
using System;
using System.Globalization;
using System.Windows;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public class DeviceIdViewModel_t : ViewModelBase_t
    {
        private uint _id;
        public uint Id
        {
            get
            {
                return _id;
            }
            set
            {
                // Zero and unchanged values are ignored, so Id keeps its old value; only the
                // constructor writes the field directly and can store zero.
                if (value != _id && value > 0)
                {
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }
        }
        
        public string Value
        {
            get
            {
                var settings = ApplicationSettings_t.GetInstance().UserSettings;
                return Utility.FormatNumber(Id, settings.NumberFormat, true);
            }
            set
            {
                // For example, "0x1A" parses as hex 26 and "26" as decimal 26, while "0", "-3" or
                // "abc" leave Id unchanged.
                if (value.StartsWith("0x") &&
                    UInt32.TryParse(value.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var tmp) &&
                    tmp > 0)
                {
                    Id = tmp;
                }
                else if (UInt32.TryParse(value, out tmp) && tmp > 0)
                {
                    Id = tmp;
                }
                   
                
                // Raised even when parsing failed, so bindings re-read Value, which reflects the
                // stored Id rather than the rejected text.
                OnPropertyChanged("Value");
            }
        }

        public DeviceIdViewModel_t(uint id)
        {
            _id = id;
        }
    }
}
