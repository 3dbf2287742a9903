/*
 * Bit flags naming tabs: DevicesTab and IoddFinderTab combine to 0x03, and None (0x00) names
 * neither.
 */
using System;

namespace SolvoTra.IODDCatalogWpf.Views
{
    [Flags]
    public enum TabPages
    {
        None = 0x00,

        DevicesTab = 0x01,

        IoddFinderTab = 0x02,
    }
}
