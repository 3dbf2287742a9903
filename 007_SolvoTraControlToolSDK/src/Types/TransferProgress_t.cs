using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The progress of a BLOB transfer.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class TransferProgress_t
    {
    }
}
