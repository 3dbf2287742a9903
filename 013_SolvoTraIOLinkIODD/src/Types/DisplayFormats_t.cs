/*
 * Lists value display formats; Dec0 through Dec9 are contiguous (4..13), so code such as
 * UInteger_t.ApplyFormatting tests them as one range with >= and <=.
 */
using System;
using System.Xml.Serialization;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable()]
    public enum DisplayFormats_t : int
    {
        Default = 0,
        Bin = 1,
        Hex = 2,
        Dec = 3,
        Dec0 = 4,
        Dec1 = 5,
        Dec2 = 6,
        Dec3 = 7,
        Dec4 = 8,
        Dec5 = 9,
        Dec6 = 10,
        Dec7 = 11,
        Dec8 = 12,
        Dec9 = 13,
        Button = 14
    }
}
