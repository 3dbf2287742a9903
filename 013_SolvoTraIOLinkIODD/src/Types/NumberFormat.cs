/*
 * Display radix choice; Decimal is 0, so an unset field means Decimal.
 */
using System;

namespace SolvoTra.IOLink.IODD.Types
{
    // Fehlt? -> Decimal
    [Serializable]
    public enum NumberFormat 
    {
        Decimal, Hexadecimal
    }
}
