/*
 * Selects what an extraction pulls out; only IODD variables exist.
 */
namespace SolvoTra.IODDExtractor.Enum
{
    public enum EXTRACTION_MODE : byte
    {
        IODD_VARIABLES,
    }
}
