/*
 * Revision codes; 0 is Undefined, which is also the default value.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum IOLinkRevision
    {
        Undefined = 0,
        V10 = 1,
        V11 = 2,
    }
}
