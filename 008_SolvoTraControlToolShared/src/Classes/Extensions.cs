/*
 * Turns bytes into "0x"-prefixed uppercase hex text without padding, so 10 becomes "0xA" and 255
 * "0xFF"; evaluation is deferred.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolvoTra.ControlTool.Shared.Classes
{
    public static class Extensions
    {
        public static IEnumerable<String> ToHexValues(this IEnumerable<Byte> data)
        {
            return data.Select(x => String.Format("0x{0}", x.ToString("X")));
        }
    }
}
