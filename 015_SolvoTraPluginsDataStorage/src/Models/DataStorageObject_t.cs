using System;
using System.Linq;

namespace SolvoTra.Plugins.DataStorage.Models
{
    /// <summary>
    /// Represents a dataStorageData (µFID element type) object, which is described in the 
    /// IO-Link System Extension Data Storage document. This object contains the given index and
    /// sub-index, and the associated data.
    /// </summary>
    [Serializable]
    public class DataStorageObject_t
    {
        /// <summary>
        /// Never null, because the constructor replaces null with an empty array.
        /// </summary>
        private readonly byte[] _data;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DataStorageObject_t"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="subindex">The subindex.</param>
        /// <param name="data">The data.</param>
        public DataStorageObject_t(UInt16 index, byte subindex, byte[] data)
        {
            Index = index;
            Subindex = subindex;
            _data = (data ?? new byte[0]);
        }

        /// <summary>
        /// Gets index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public UInt16 Index { get; }

        /// <summary>
        /// Gets subindex.
        /// </summary>
        /// <value>
        /// The subindex.
        /// </value>
        public byte Subindex { get; }

        /// <summary>
        /// Gets data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public byte[] Data { get { return _data.ToArray(); } }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public int Length
        {
            get
            {
                // Data hands out a copy on every access, so callers cannot change the stored bytes
                // through it.
                if (Data == null) return 0;
                return Data.Length;
            }
        }

        /// <summary>
        /// Converts this instance to array.
        /// </summary>
        /// <returns>Array of bytes.</returns>
        public byte[] ToArray()
        {
            var result = new byte[4 + Length];
            // This is the same layout ProcessDataStorageContent reads: the index high byte first
            // (0x1234 gives 0x12, 0x34), then the subindex, one length byte and the data.
            result[0] = (byte)(Index >> 8);
            result[1] = (byte)Index;
            result[2] = Subindex;
            // The length field is a single byte, so this layout only holds for data up to 255
            // bytes.
            result[3] = (byte)Length;
            for (int i = 0; i < (byte)Length; i++) result[i + 4] = _data[i];
            return result;
        }
    }
}
