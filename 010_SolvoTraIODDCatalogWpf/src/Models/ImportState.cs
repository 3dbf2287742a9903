/*
 * Records an import's outcome as NotImported, Imported or ImportFailed, numbered 0, 1 and 2.
 */
using System;

namespace SolvoTra.IODDCatalogWpf.Models
{
    [Serializable]
    public enum ImportState
    {
        NotImported,
        Imported,
        ImportFailed
    }
}
