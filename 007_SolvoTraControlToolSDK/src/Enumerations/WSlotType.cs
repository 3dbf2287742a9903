/*
 * Two slot sizes with implicit values: Single is 0 and Double is 1.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum WSlotType
    {
        Single,
        Double
    }
}
