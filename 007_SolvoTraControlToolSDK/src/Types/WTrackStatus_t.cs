using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The status of a wireless track.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class WTrackStatus_t
    {
    }
}
