namespace SolvoTra.Common.Utility.Types
{
    /// <summary>
    ///     Defines endianness for communication related operations.
    /// </summary>
    public enum Endianness
    {
        /// <summary>
        ///     Most significant bytes are coming first on communication lines.
        /// </summary>
        BIG,

        /// <summary>
        ///     Least significant bytes are coming first on communication lines.
        /// </summary>
        LITTLE,
    }
}
