/*
 * Lists the kinds of editor: datatype, variable, process data and direct parameter overlay.
 */
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IODD_Editor.ViewModels
{
    public enum EditorType
    {
        Datatype,
        Variable,
        ProcessData,
        DirectParameterOverlay
    }
}
