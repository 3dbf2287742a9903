/*
 * Lists the three communication speed classes, numbered from zero, slowest first.
 */
using System;
using System.Xml.Serialization;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable()]
    public enum Bitrate : int
    {
        COM1 = 0,   //4.8 kbit/s
        COM2 = 1,   //38.4 kbit/s
        COM3 = 2    //230.4 kbit/s
    }
}
