using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The configuration of a wireless track.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class WTrackConfig_t
    {
    }
}
