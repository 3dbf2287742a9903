/*
 * ushort result codes: 0 is NoError, 1 to 14 name specific failures, and GeneralError takes
 * 0xFFFF, the top of the range. Casting an unlisted ushort gives an unnamed value rather than
 * throwing, so a switch on this type needs a default branch to stay complete.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum ServiceResult : ushort
    {
        NoError                                     =   0,
        MasterNotConnected                          =   1,
        ServiceTimeout                              =   2,
        ServiceNotSupported                         =   3,
        ServiceTemporaryUnavailable                 =   4,
        MemoryOverrun                               =   5,
        DeviceNotInOperate                          =   6,
        DeviceNotAccessible                         =   7,
        InvalidPortNumber                           =   8,
        MasterBusy                                  =   9,
        InvalidConnectionConfiguration              =   10,
        ProtocolRelatedError                        =   11,
        IncorrectPortConfig                         =   12,
        InconsistentDsData                          =   13,
        Failed                                      =   14,

        GeneralError                                = 0xFFFF
    }
}
