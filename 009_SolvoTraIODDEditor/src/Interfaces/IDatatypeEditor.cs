/*
 * Contract for a datatype editor that can be reset, given a Datatype_t and asked for it back, and
 * that signals edits through a delegate with no parameters.
 */
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IODD_Editor.Interfaces
{
    public delegate void OnDatatypeChanged();

    internal interface IDatatypeEditor
    {
        void ResetEditor();

        Datatype_t GetDatatype();

        void SetDatatype(Datatype_t datatype);

        event OnDatatypeChanged DatatypeChanged;
    }
}
