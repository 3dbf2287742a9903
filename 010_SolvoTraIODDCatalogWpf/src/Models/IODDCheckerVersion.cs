/*
 * Lists three selectable checker versions, numbered 0, 1 and 2 in declaration order.
 */
using System;

namespace SolvoTra.IODDCatalogWpf.Models
{
    [Serializable]
    public enum IODDCheckerVersion
    {
        V10,
        V11,
        V113,
    }
}
