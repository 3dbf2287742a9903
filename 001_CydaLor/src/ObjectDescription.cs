using System;
using CydaLor.Frame;

namespace CydaLor
{
    /// <summary>
    /// Description of an object of the object dictionary (INFO_OBJDESC)
    /// </summary>
    public class ObjectDescription
    {
        public UInt16 ObjIdx { get; }
        public byte MaxSubIndex { get; }
        public ObjCode ObjCode { get; }

        public ObjectDescription(UInt16 objIdx, byte maxSubIndex, ObjCode objCode)
        {
            ObjIdx = objIdx;
            MaxSubIndex = maxSubIndex;
            ObjCode = objCode;
        }
    }
}
