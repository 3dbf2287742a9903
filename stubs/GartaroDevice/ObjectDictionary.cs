// Part of the stand-in GARTARO node: datatypes, objects and entries of a module's object dictionary.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GartaroDevice
{
    /// <summary>
    /// Datatype codes of the GARTARO object dictionary (the CANopen codes)
    /// </summary>
    public static class Datatype
    {
        public const ushort Boolean = 0x01;
        public const ushort Integer8 = 0x02;
        public const ushort Integer16 = 0x03;
        public const ushort Integer32 = 0x04;
        public const ushort Unsigned8 = 0x05;
        public const ushort Unsigned16 = 0x06;
        public const ushort Unsigned32 = 0x07;
        public const ushort VisibleString = 0x09;
        public const ushort OctetString = 0x0A;
        public const ushort Domain = 0x0F;
        public const ushort Integer64 = 0x15;
        public const ushort Unsigned64 = 0x1B;
        public const ushort Notification = 0x43;

        /// <summary>
        /// Length of a value of the type in bytes, 0 for values of variable length
        /// </summary>
        public static ushort Length(ushort datatype)
        {
            switch (datatype)
            {
                case Boolean:
                case Integer8:
                case Unsigned8:
                    return 1;
                case Integer16:
                case Unsigned16:
                    return 2;
                case Integer32:
                case Unsigned32:
                    return 4;
                case Integer64:
                case Unsigned64:
                case Notification:
                    return 8;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Object codes of the object dictionary
    /// </summary>
    public static class ObjCode
    {
        public const byte Var = 0x07;
        public const byte Array = 0x08;
        public const byte Record = 0x09;
    }

    /// <summary>
    /// Error codes the node answers with (the CANopen SDO abort codes)
    /// </summary>
    public static class SdoError
    {
        public const uint CommandUnknown = 0x05040001;
        public const uint WriteOnly = 0x06010001;
        public const uint ReadOnly = 0x06010002;
        public const uint ObjectMissing = 0x06020000;
        public const uint LengthTooHigh = 0x06070012;
        public const uint LengthTooShort = 0x06070013;
        public const uint SubindexMissing = 0x06090011;
        public const uint InvalidValue = 0x06090030;
        public const uint GeneralError = 0x08000000;
        public const uint DataNotStored = 0x08000020;
        public const uint DataNotStoredState = 0x08000022;
        public const uint NoObjectDictionary = 0x08000023;
    }

    /// <summary>
    /// Refuses a request: the node answers with an error frame carrying the code
    /// </summary>
    public class SdoAbortException : Exception
    {
        public uint Code { get; }

        public SdoAbortException(uint code) : base($"SDO abort 0x{code:X8}")
        {
            Code = code;
        }
    }

    /// <summary>
    /// One subindex: its datatype and what reading and writing it does (null = no such access)
    /// </summary>
    public class Entry
    {
        public ushort Datatype { get; }
        public Func<byte[]> Read { get; }
        public Action<byte[]> Write { get; }

        /// <summary>
        /// Access code: 1 read only, 2 write only, 3 read/write
        /// </summary>
        public ushort Access => (ushort)((Read != null ? 1 : 0) | (Write != null ? 2 : 0));

        public Entry(ushort datatype, Func<byte[]> read, Action<byte[]> write)
        {
            Datatype = datatype;
            Read = read;
            Write = write;
        }

        public static Entry Constant(ushort datatype, byte[] value)
        {
            return new Entry(datatype, () => value, null);
        }

        public static Entry Text(string value)
        {
            return Constant(GartaroDevice.Datatype.VisibleString, Value.Text(value));
        }
    }

    /// <summary>
    /// Encoding of values on the wire: little-endian numbers, strings as raw UTF-8 bytes
    /// </summary>
    public static class Value
    {
        public static byte[] U16(ushort v)
        {
            var b = new byte[2];
            BinaryPrimitives.WriteUInt16LittleEndian(b, v);
            return b;
        }

        public static byte[] U32(uint v)
        {
            var b = new byte[4];
            BinaryPrimitives.WriteUInt32LittleEndian(b, v);
            return b;
        }

        public static ushort ToU16(byte[] b, int offset)
        {
            return BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(offset));
        }

        public static uint ToU32(byte[] b)
        {
            return BinaryPrimitives.ReadUInt32LittleEndian(b);
        }

        public static byte[] Text(string s)
        {
            return System.Text.Encoding.UTF8.GetBytes(s);
        }

        public static string ToText(byte[] b)
        {
            return System.Text.Encoding.UTF8.GetString(b).TrimEnd('\0');
        }
    }

    /// <summary>
    /// An object of the dictionary: its subindices as entries. Sub 0 of an array or record answers the highest
    /// subindex (CANopen), unless an entry is registered for it.
    /// </summary>
    public class OdObject
    {
        private readonly SortedDictionary<byte, Entry> entries = new SortedDictionary<byte, Entry>();

        public ushort Index { get; }
        public byte ObjCode { get; }

        public OdObject(ushort index, byte objCode)
        {
            Index = index;
            ObjCode = objCode;
        }

        public OdObject Add(byte subIdx, Entry entry)
        {
            entries[subIdx] = entry;
            return this;
        }

        public virtual byte MaxSubIndex => entries.Count == 0 ? (byte)0 : entries.Keys.Max();

        /// <summary>
        /// The entry of the subindex, null if the object has none
        /// </summary>
        public virtual Entry Find(byte subIdx)
        {
            if (entries.TryGetValue(subIdx, out var entry))
            {
                return entry;
            }
            if (subIdx == 0 && ObjCode != GartaroDevice.ObjCode.Var)
            {
                return Entry.Constant(Datatype.Unsigned8, new[] { MaxSubIndex });
            }
            return null;
        }
    }

    /// <summary>
    /// An array whose length changes: sub 0 = number of elements, sub 1..n = the elements
    /// </summary>
    public class ArrayObject : OdObject
    {
        private readonly Func<int> count;
        private readonly Func<byte, Entry> element;

        public ArrayObject(ushort index, Func<int> count, Func<byte, Entry> element) : base(index, GartaroDevice.ObjCode.Array)
        {
            this.count = count;
            this.element = element;
        }

        public override byte MaxSubIndex => (byte)count();

        public override Entry Find(byte subIdx)
        {
            return subIdx >= 1 && subIdx <= count() ? element(subIdx) : base.Find(subIdx);
        }
    }

    /// <summary>
    /// A blob object: sub 1 size (writing it starts a download, reading it starts an upload), sub 2 data (one
    /// segment a frame), sub 3 control (write 0 = abort, 1 = finish; read 1 while a download runs).
    /// On finish the whole blob goes to accept (which may refuse it with an SdoAbortException) and becomes Content.
    /// </summary>
    public class BlobObject : OdObject
    {
        /// <summary>
        /// Bytes answered per read of the data subindex
        /// </summary>
        public const int SegmentSize = 1024;

        private readonly Func<bool> canWrite;
        private readonly Action<byte[]> accept;
        private MemoryStream download;
        private uint expected;
        private int uploadPosition;

        /// <summary>
        /// The blob the node holds (what an upload reads)
        /// </summary>
        public byte[] Content { get; set; } = new byte[0];

        public BlobObject(ushort index, Func<bool> canWrite = null, Action<byte[]> accept = null) : base(index, GartaroDevice.ObjCode.Record)
        {
            this.canWrite = canWrite ?? (() => true);
            this.accept = accept ?? (data => { });
            Add(1, new Entry(Datatype.Unsigned32, ReadSize, StartDownload));
            Add(2, new Entry(Datatype.Domain, ReadSegment, WriteSegment));
            Add(3, new Entry(Datatype.Unsigned8, () => new[] { (byte)(download != null ? 1 : 0) }, Control));
        }

        private byte[] ReadSize()
        {
            uploadPosition = 0;
            return Value.U32((uint)Content.Length);
        }

        private byte[] ReadSegment()
        {
            var length = Math.Min(SegmentSize, Content.Length - uploadPosition);
            var segment = new byte[Math.Max(length, 0)];
            Array.Copy(Content, uploadPosition, segment, 0, segment.Length);
            uploadPosition += segment.Length;
            return segment;
        }

        private void StartDownload(byte[] data)
        {
            if (!canWrite())
            {
                throw new SdoAbortException(SdoError.DataNotStoredState);
            }
            expected = Value.ToU32(data);
            download = new MemoryStream();
        }

        private void WriteSegment(byte[] data)
        {
            if (download == null)
            {
                throw new SdoAbortException(SdoError.DataNotStoredState);
            }
            if (download.Length + data.Length > expected)
            {
                throw new SdoAbortException(SdoError.LengthTooHigh);
            }
            download.Write(data, 0, data.Length);
        }

        private void Control(byte[] data)
        {
            switch (data[0])
            {
                case 0:
                    download = null;
                    break;
                case 1:
                    if (download == null || download.Length != expected)
                    {
                        download = null;
                        throw new SdoAbortException(SdoError.DataNotStored);
                    }
                    var blob = download.ToArray();
                    download = null;
                    accept(blob);
                    Content = blob;
                    break;
                default:
                    throw new SdoAbortException(SdoError.InvalidValue);
            }
        }
    }
}
