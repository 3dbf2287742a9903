using System;

namespace SolvoTra.IOLink.IODD.Types
{
    // Fehlt? -> Identification
    [Serializable]
    // Enum to decribe the top level menu (Identification, Observation, Parameter, Diagnosis).
    public enum TopLevelMenu
    {
        /// <summary>
        /// Identification must remain first, because value 0 is the stated fallback.
        /// </summary>
        Identification, Observation, Parameter, Diagnosis
    }
}
