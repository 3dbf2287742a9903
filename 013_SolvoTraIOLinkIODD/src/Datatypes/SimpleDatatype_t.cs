using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// Common structure of the simple datatypes (BooleanT, UIntegerT, IntegerT, Float32T,
    /// StringT, OctetStringT, TimeT, TimeSpanT): a single value with its value states.
    /// </summary>
    [Serializable]
    public abstract class SimpleDatatype_t : Datatype_t
    {
        #region Fields

        private ValueState _valueState;
        private DataStorageValueState _dsValueState;
        private byte[] _actualValue;

        #endregion

        #region Constants

        /// <summary>
        /// The text shown for a value that is not known yet.
        /// </summary>
        public const string UnkownValue = "?";

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the state of the current value.
        /// </summary>
        public ValueState ValueState
        {
            get { return _valueState; }
            set { _valueState = value; }
        }

        /// <summary>
        /// Gets or sets the state of the data storage value.
        /// </summary>
        public DataStorageValueState DsValueState
        {
            get { return _dsValueState; }
            set { _dsValueState = value; }
        }

        /// <summary>
        /// Gets or sets the raw value last communicated with the device.
        /// </summary>
        public byte[] ActualValue
        {
            get { return _actualValue; }
            set { _actualValue = value; }
        }

        #endregion

        #region Public functions

        public override byte[] GetActualRawValue()
        {
            return ActualValue;
        }

        public override ValueState GetValueState()
        {
            return ValueState;
        }

        public override DataStorageValueState GetDataStorageValueState()
        {
            return DsValueState;
        }

        /// <summary>
        /// Checks whether two simple datatypes are of the same type and equivalent.
        /// </summary>
        public static bool AreEquivalent(SimpleDatatype_t first, SimpleDatatype_t second)
        {
            if (first == null || second == null)
            {
                return first == null && second == null;
            }

            if (first is Boolean_t && second is Boolean_t)
                return ((Boolean_t)first).EquivalentTo((Boolean_t)second);
            if (first is UInteger_t && second is UInteger_t)
                return ((UInteger_t)first).EquivalentTo((UInteger_t)second);
            if (first is Integer_t && second is Integer_t)
                return ((Integer_t)first).EquivalentTo((Integer_t)second);
            if (first is Float32_t && second is Float32_t)
                return ((Float32_t)first).EquivalentTo((Float32_t)second);
            if (first is String_t && second is String_t)
                return ((String_t)first).EquivalentTo((String_t)second);
            if (first is OctetString_t && second is OctetString_t)
                return ((OctetString_t)first).EquivalentTo((OctetString_t)second);
            if (first is Time_t && second is Time_t)
                return ((Time_t)first).EquivalentTo((Time_t)second);
            if (first is TimeSpan_t && second is TimeSpan_t)
                return ((TimeSpan_t)first).EquivalentTo((TimeSpan_t)second);

            return false;
        }

        /// <summary>
        /// Creates a new instance with the same type definition (without values).
        /// </summary>
        public abstract override SimpleDatatype_t Clone();

        /// <summary>
        /// Tries to set the current value from its string representation.
        /// </summary>
        /// <param name="svalue">The new value.</param>
        /// <param name="errorMessage">Why the value was refused.</param>
        /// <returns>True if the value was set.</returns>
        public abstract bool TrySetValue(string svalue, out string errorMessage);

        /// <summary>
        /// Gets the current value as string, or <see cref="UnkownValue"/>.
        /// </summary>
        public abstract string GetValue();

        /// <summary>
        /// Gets the value last communicated with the device as formatted string.
        /// </summary>
        public abstract string GetActualValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1);

        /// <summary>
        /// Gets the data storage value as formatted string.
        /// </summary>
        public abstract string GetDataStorageValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1);

        #endregion

        #region Constructors

        protected SimpleDatatype_t()
        {
            _valueState = ValueState.Default;
            _dsValueState = DataStorageValueState.Unknown;
        }

        protected SimpleDatatype_t(XmlNode node)
            : base(node)
        {
            _valueState = ValueState.Default;
            _dsValueState = DataStorageValueState.Unknown;
        }

        #endregion
    }
}
