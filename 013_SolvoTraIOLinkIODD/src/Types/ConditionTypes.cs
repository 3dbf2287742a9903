using System;
using System.Xml.Serialization;

namespace SolvoTra.IOLink.IODD.Types
{
     /// <summary>
     /// MenuAndProcessData equals Menu | ProcessData, so testing it for either flag returns true.
     /// None is 0 and matches no flag.
     /// </summary>
     [Flags]
    [Serializable()]
    public enum ConditionTypes : int
    {
        None = 0,
        /// <summary>
        /// Select entires where condition type is MenuRef
        /// </summary>
         Menu = 1,
        /// <summary>
        /// Select entires where condition type is ProcessDataIn
        /// </summary>
        ProcessData = 2,
        /// <summary>
        /// Select entires where condition type is MenuRef or ProcessDataIn
        /// </summary>
        MenuAndProcessData = 3
    }
}
