/*
 * Enumerates four configuration kinds; Config7 has the value 3, so the values do not follow the
 * names.
 */
using System;
using System.Xml.Serialization;

namespace SolvoTra.IOLink.IODD.Types

{
    [Serializable()]
    public enum ConfigType : int
    {
        Config1 = 0,
        Config2 = 1,
        Config3 = 2,
        Config7 = 3,
    }
}
