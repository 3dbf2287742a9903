using System;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// Page Command
    /// Specific Object for PageCommands with limited range of Indices (1)
    /// </summary>
    [Serializable]
    public sealed class PageObject_t
    {
        public readonly UInt16 Index;
        public readonly UInt16 Subindex;
        public readonly byte Data;

        /// <summary>
        /// Index is always 1; callers choose only the subindex and one data byte.
        /// </summary>
        public PageObject_t(UInt16 subindex, byte data)
        {
            Index = 1;
            Subindex = subindex;
            Data = data;
        }
    }
}
