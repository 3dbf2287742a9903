/*
 * Byte codes for fail-safe port modes, with ordinary modes at 0–4 and safety modes at 49–51. A
 * byte in the gaps casts without error.
 */
using System;
using System.Xml.Serialization;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum FSPortMode : byte
    {
        Deactivated     =0,
        Manual          =1,
        Autostart       =2,
        DigitalInput    =3,
        DigitalOutput   =4,
        Safety          =49,
        MixedSafety     =50,
        OSSDE           =51
    }
}
