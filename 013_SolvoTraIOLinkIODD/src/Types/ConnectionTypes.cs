/*
 * Lists device connector kinds. Each member carries a System.ComponentModel DescriptionAttribute
 * with readable text, which can be read through reflection to show a label instead of the member
 * name.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable()]
    public enum ConnectionTypes : int
    {
        [Description("M5 Connection")]
        M5ConnectionT = 0,
        [Description("M8 Connection")]
        M8ConnectionT = 1,
        [Description("M12-4 Connection")]
        M12_4ConnectionT = 2,
        [Description("M12-5 Connection")]
        M12_5ConnectionT = 3,
        [Description("Cable Connection")]
        CableConnectionT = 4,
        [Description("Other Connection")]
        OtherConnectionT = 5
    }

}
