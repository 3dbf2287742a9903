/*
 * Converts IO-Link connection types to and from integer indices 0 to 5 through the WPF
 * IValueConverter pair, and defines a two-level tree of named items. Convert and ConvertBack share
 * one numbering, so each switch mirrors the other. A RootItem_t holds a list of ChildItem_t
 * leaves, and its count is read from that list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace SolvoTra.IODD_Editor.Classes
{
    public class ConnectionTypeToIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value or any type other than ConnectionTypes gives index 0, the same as COM1.
            if (value is null || value.GetType() != typeof(IOLink.IODD.Types.ConnectionTypes))
            {
                return 0;
            }
            var con = (IOLink.IODD.Types.ConnectionTypes)value;
            // COM1 through Undefined map to 0 through 5. Adding or reordering a case means
            // changing ConvertBack to match.
            switch (con)
            {
                case IOLink.IODD.Types.ConnectionTypes.COM1:
                    return 0;
                case IOLink.IODD.Types.ConnectionTypes.COM2:
                    return 1;
                case IOLink.IODD.Types.ConnectionTypes.COM3:
                    return 2;
                case IOLink.IODD.Types.ConnectionTypes.SDCI:
                    return 3;
                case IOLink.IODD.Types.ConnectionTypes.IOL:
                    return 4;
                case IOLink.IODD.Types.ConnectionTypes.Undefined:
                    return 5;
                default:
                    return 0;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Value must be a boxed int, or the cast throws. Index 5 and out-of-range values such
            // as -1 or 7 give Undefined, whereas Convert falls back to 0.
            int val = (int)value;
            switch (val)
            {
                case 0:
                    return IOLink.IODD.Types.ConnectionTypes.COM1;
                case 1:
                    return IOLink.IODD.Types.ConnectionTypes.COM2;
                case 2:
                    return IOLink.IODD.Types.ConnectionTypes.COM3;
                case 3:
                    return IOLink.IODD.Types.ConnectionTypes.SDCI;
                case 4:
                    return IOLink.IODD.Types.ConnectionTypes.IOL;
                case 5:
                default:
                    return IOLink.IODD.Types.ConnectionTypes.Undefined;
            }
        }
    }

    public class RootItem_t
    {
        private string _name;
        /// <summary>
        /// The list starts empty. Count reads through Childs, so assigning null via the setter
        /// makes Count throw.
        /// </summary>
        private List<ChildItem_t> _childs = new List<ChildItem_t>();
        public List<ChildItem_t> Childs { get { return _childs; } set { _childs = value; } }
        public int Count { get { return this.Childs.Count; } }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public RootItem_t(string name)
        {
            _name = name;
        }
    }

    /// <summary>
    /// Holds only a name and serves as a leaf entry in RootItem_t.Childs.
    /// </summary>
    public class ChildItem_t
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public ChildItem_t(string name)
        {
            _name = name;
        }
    }
}
