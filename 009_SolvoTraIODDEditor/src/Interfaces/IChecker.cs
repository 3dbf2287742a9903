/*
 * Contract for a checker. It receives the sections of a device description, from the document info
 * and device identity through the datatypes and variables to the user interface, and returns the
 * issues it finds as a list.
 */
using System.Collections.Generic;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Interfaces
{
    public interface IChecker
    {
        List<CustomIssue_t> Validate(
            DocumentInfo_t documentInfo,
            DeviceIdentity_t deviceIdentity,
            Features_t features,
            CommNetworkProfileBase_t commNetworkProfileBase,
            DatatypeCollection_t datatypeCollection,
            VariableCollection_t variableCollection,
            IOLinkUserInterface_t userInterface);
    }
}
