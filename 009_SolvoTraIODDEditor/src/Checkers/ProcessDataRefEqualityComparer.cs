/*
 * Treats two process data references as equal when both name and subindex match, so hashed
 * collections merge such references.
 */
namespace SolvoTra.IODD_Editor.Checkers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using SolvoTra.IODD_Editor.Classes;

    class ProcessDataRefEqualityComparer : IEqualityComparer<IOLinkProcessDataRef_t>
    {
        public bool Equals(IOLinkProcessDataRef_t x, IOLinkProcessDataRef_t y)
        {
            return x.ProcessDataName.Equals(y.ProcessDataName) && x.Subindex.Equals(y.Subindex);
        }

        public int GetHashCode(IOLinkProcessDataRef_t obj)
        {
            // Summing both hashes gives equal references the same code, as Equals requires.
            return obj.ProcessDataName.GetHashCode() + obj.Subindex.GetHashCode();
        }
    }
}
