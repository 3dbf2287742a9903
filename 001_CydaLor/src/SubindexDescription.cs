using System;
using CydaLor.Frame;

namespace CydaLor
{
    /// <summary>
    /// Description of a subindex of an object (INFO_SUBDESC)
    /// </summary>
    public class SubindexDescription
    {
        public UInt16 ObjIdx { get; }
        public byte SubIdx { get; }
        public Datatype Datatype { get; }

        /// <summary>
        /// Length of the value in bytes (0 for values of variable length)
        /// </summary>
        public UInt16 Length { get; }
        public AccessType Access { get; }

        public SubindexDescription(UInt16 objIdx, byte subIdx, Datatype datatype, UInt16 length, AccessType access)
        {
            ObjIdx = objIdx;
            SubIdx = subIdx;
            Datatype = datatype;
            Length = length;
            Access = access;
        }
    }
}
