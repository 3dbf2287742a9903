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
