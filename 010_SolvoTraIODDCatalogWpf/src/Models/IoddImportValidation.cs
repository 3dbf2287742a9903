/*
 * Combinable validation flags: None is 0, Checked is 1, ValidCrc is 2, so both together give 3.
 */
using System;

namespace SolvoTra.IODDCatalogWpf.Models
{
    [Flags]
    public enum IoddImportValidation
    {
        None,
        Checked,
        ValidCrc,
    }
}
