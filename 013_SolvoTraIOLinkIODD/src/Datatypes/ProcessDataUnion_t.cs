using System;
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// A ProcessDataUnionT built-in datatype.
    /// </summary>
    [Serializable]
    public sealed class ProcessDataUnion_t : Datatype_t
    {
        #region Members
        /// <summary>
        /// Every value and type member delegates to the datatype of ProcessDataInOut.
        /// ProcessDataCollection is only stored, and no member here reads it.
        /// </summary>
        private ProcessDataInOut_t _processDataInOut;
        private ProcessDataCollection_t _processDataCollection;
        #endregion

        #region Properties
        /// <summary>
        /// The pdIn or pdOut type.
        /// </summary>
        public ProcessDataInOut_t ProcessDataInOut
        {
            get { return _processDataInOut; }
            set { _processDataInOut = value; }
        }
        /// <summary>
        /// The pdInCOL or pdOutCOL type.
        /// </summary>
        public ProcessDataCollection_t ProcessDataCollection
        {
            get { return _processDataCollection; }
            set { _processDataCollection = value; }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Creates an instance of a ProcessDataUnionT. This is by default the process data of an IO-Link device.
        /// </summary>
        public ProcessDataUnion_t()
            : base()
        {
            // While this is null, each member returns a neutral fallback: null, an empty array or
            // list, 0, an empty string, or Default.
            _processDataInOut = null;
        }
        #endregion

        /// <summary>
        /// Gets the actual value of a process data union as pure byte array.
        /// </summary>
        /// <returns>An octet sequence with the current values of a process data.</returns>
        public override byte[] GetActualRawValue()
        {
            if (ProcessDataInOut != null)
            {
                // Returns null when unset, whereas GetRawValue returns an empty array. Callers
                // have to handle both.
                return ProcessDataInOut.Datatype.GetActualRawValue();
            }

            return null;
        }

        /// <summary>
        /// Resets the current value of a process data union to its type default.
        /// </summary>
        public override void ResetToTypeDefault()
        {
        }

        /// <summary>
        /// Gets the data storage value state of the process data union.
        /// </summary>
        /// <returns></returns>
        public override DataStorageValueState GetDataStorageValueState()
        {
            // Process data is always reported as outside data storage, whatever the inner datatype
            // reports.
            return DataStorageValueState.NotInDataStorage;
        }

        /// <summary>
        /// Sets the value of a process data union with raw data received from the IO-Link master.
        /// </summary>
        /// <param name="value"> A byte array to wrapp in a process data.</param>
        public override void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
        {
            if (ProcessDataInOut != null)
            {
                // Always forwards the data as a device value, whatever received type was passed
                // in. With no ProcessDataInOut set, the data is dropped without an error.
                ProcessDataInOut.Datatype.SetRawValue(value, ReceivedValueType.DeviceValue);
            }
        }
        /// <summary>
        /// Gets the raw value of a process data union.
        /// </summary>
        /// <returns>The raw data of a process data union.</returns>
        public override byte[] GetRawValue()
        {
            if (ProcessDataInOut != null)
            {
                return ProcessDataInOut.Datatype.GetRawValue();
            }

            return new byte[] { };
        }

        /// <summary>
        /// Gets a random value fitting for a process data union.
        /// </summary>
        /// <returns>A random value fitting for a process data union.</returns>
        public override byte[] GetRandomValue()
        {
            if (ProcessDataInOut != null)
            {
                return ProcessDataInOut.Datatype.GetRandomValue();
            }

            return new byte[] { };
        }

        /// <summary>
        /// Determines the type length of a process data union in octet.
        /// </summary>
        /// <returns>The raw data length in octet.</returns>
        public override int GetLength()
        {
            if (ProcessDataInOut != null)
            {
                return ProcessDataInOut.Datatype.GetLength();
            }

            return 0;
        }

        /// <summary>
        /// Gets the bit length of a process data union. 
        /// </summary>
        /// <returns>The raw data bit length of a process data union.</returns>
        public override int GetBitLength()
        {
            if (ProcessDataInOut != null)
            {
                return ProcessDataInOut.Datatype.GetBitLength();
            }

            return 0;
        }

        /// <summary>
        /// Gets the type information of a process data union. A process data union is in this context a key word.
        /// </summary>
        /// <returns>A string containing the type information.</returns>
        public override string GetTypeInfo()
        {
            if (ProcessDataInOut != null)
            {
                return ProcessDataInOut.Datatype.GetTypeInfo();
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the additional type information of a process data union.
        /// </summary>
        /// <returns>A string containing the additional type information.</returns>
        public override string GetTypeAdditionalInfo()
        {
            if (ProcessDataInOut != null)
            {
                return ProcessDataInOut.Datatype.GetTypeAdditionalInfo();
            }

            return string.Empty;
        }

        /// <summary>
        /// Get the current ValueState of a ProcessDataUnion.
        /// </summary>
        /// <returns></returns>
        public override ValueState GetValueState()
        {
            if (ProcessDataInOut != null)
            {
                return ProcessDataInOut.Datatype.GetValueState();
            }

            // An unset union reports Default, never Synchronized.
            return Types.ValueState.Default;
        }

        /// <summary>
        /// Sets the value state of a process data union.
        /// </summary>
        /// <param name="valueState">The value state to set.</param>
        /// <param name="subindex">Subindex is ignored.</param>
        public override void SetValueState(ValueState valueState, ushort subindex = 0)
        {
            if (ProcessDataInOut != null)
            {
                // The subindex is passed through unchanged, so a record inside the union can still
                // target a single item.
                ProcessDataInOut.Datatype.SetValueState(valueState, subindex);
            }
        }

        /// <summary>
        /// Gets a list of single values of a process data union.
        /// </summary>
        /// <returns>The list of single values of a process data union.</returns>
        public override List<SingleValue_t> GetSingleValues()
        {
            if (ProcessDataInOut != null)
            {
                return ProcessDataInOut.Datatype.GetSingleValues();
            }

            return new List<SingleValue_t>();
        }

        /// <summary>
        /// Gets a list of value ranges of a process data union.
        /// </summary>
        /// <returns>The list of value ranges of a process data union.</returns>
        public override List<ValueRange_t> GetValueRanges()
        {
            if (ProcessDataInOut != null)
            {
                return ProcessDataInOut.Datatype.GetValueRanges();
            }

            return new List<ValueRange_t>(); 
        }

    }
}
