/*
 * One element of an array, pairing a subindex with the simple datatype that holds its value. Value
 * and raw data calls pass straight to that datatype. When the datatype is null they do nothing or
 * return a fallback, so a caller gets UnkownValue, an empty array or null depending on the method.
 */
using System;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IOLink.IODD.Types
{

    [Serializable]
    public sealed class ArrayItem_t
    {
        #region Private Fields

        private byte _subindex;
        private SimpleDatatype_t _simpleDatatype;

        #endregion

        #region Public Properties

        public byte Subindex
        {
            get { return _subindex; }
            set { _subindex = value; }
        }

        public SimpleDatatype_t SimpleDatatype
        {
            get { return _simpleDatatype; }
            set { _simpleDatatype = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Throws if SimpleDatatype is null, unlike the value methods below.
        /// </summary>
        public int GetBitLength()
        {
            return SimpleDatatype.GetBitLength();
        }

        /// <summary>
        /// Subindices start at 1: with 8-bit elements, subindex 1 starts at bit 0 and subindex 3
        /// starts at bit 16.
        /// </summary>
        public int GetBitOffset()
        {
            var len = SimpleDatatype.GetBitLength();
            return ((Subindex - 1) * len);
        }

        /// <summary>
        /// Returns null when there is no datatype, whereas GetRawData returns an empty array.
        /// </summary>
        public byte[] GetActualRawValue()
        {
            if (SimpleDatatype != null)
            {
                return SimpleDatatype.GetActualRawValue();
            }
            return null;
        }

        /// <summary>
        /// errorMessage stays empty when there is no datatype, and the value is then dropped
        /// without notice.
        /// </summary>
        public void SetValue(String svalue, out String errorMessage)
        {
            errorMessage = String.Empty;
            if (SimpleDatatype != null)
            {
                SimpleDatatype.TrySetValue(svalue, out errorMessage);
            }             
        }

        public string GetValue()
        {
            // Falls back to UnkownValue both when there is no datatype and when the datatype has
            // no value.
            return SimpleDatatype != null ? (SimpleDatatype.GetValue() ?? SimpleDatatype_t.UnkownValue) : SimpleDatatype_t.UnkownValue; 
        }

        /// <summary>
        /// ReceivedValueType defaults to DeviceValue and is passed to the datatype unchanged.
        /// </summary>
        public void SetRawData(byte[] data, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
        {
            if (SimpleDatatype != null)
            {
                SimpleDatatype.SetRawValue(data, ReceivedValueType);
            } 
        }

      
        public byte[] GetRawData()
        {
            if (SimpleDatatype != null)
            {
                return SimpleDatatype.GetRawValue();
            }
            return new byte[0];
        }

        /// <summary>
        /// Returns the same bytes as GetRawData.
        /// </summary>
        public byte[] GetRandomData()
        {
            if (SimpleDatatype != null)
            {
                return SimpleDatatype.GetRawValue();
            }
            return new byte[0];
        }

        #endregion

        #region C'tors

        public ArrayItem_t(byte subindex, SimpleDatatype_t simpleDatatype)
        {
            _subindex = subindex;
            _simpleDatatype = simpleDatatype;
        }
        #endregion
    }
}
