/*
 * Selects between two description format versions, V10 (0) and V11 (1).
 */
using System;
using System.Xml.Serialization;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable()]
    public enum IODDVersion : int
    {
        V10,

        V11
    }
}
