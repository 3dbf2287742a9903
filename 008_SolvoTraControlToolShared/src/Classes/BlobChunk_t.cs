/*
 * Stores a header byte and a copied payload, and converts to and from one flat array with the
 * header first; new BlobChunk_t(chunk.BlobData) rebuilds an equal chunk.
 */
using System;

namespace SolvoTra.ControlTool.Shared.Classes
{
    [Serializable]
    public sealed class BlobChunk_t
    {
        #region (hidden) attributes
        private Byte[] _data;
        private Byte _header;
        #endregion

        #region Properties

        public Byte Header
        {
            get { return _header; }
        }

        public Byte[] Data
        {
            get { return _data; }
        }

        public Byte[] BlobData
        {
            get
            {
                // Header 0x05 with Data {0xAA, 0xBB} gives {0x05, 0xAA, 0xBB}; a new array is
                // built on each read.
                Byte[] blob = new Byte[Data.Length + 1];
                blob[0] = Header;
                Array.Copy(Data, 0, blob, 1, Data.Length);
                return blob;
            }
        }

        #endregion

        #region Constructors
        public BlobChunk_t(Byte header, Byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            _header = header;

            _data = new Byte[data.Length];
            Array.Copy(data, 0, _data, 0, _data.Length);
        }

        public BlobChunk_t(Byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // The array must hold at least the header byte: an empty one throws here, and a
            // one-byte one leaves Data empty.
            _header = data[0];

            _data = new Byte[data.Length - 1];
            Array.Copy(data, 1, _data, 0, _data.Length);
        }
        #endregion
    }
}
