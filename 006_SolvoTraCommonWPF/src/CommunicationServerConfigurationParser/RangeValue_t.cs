/*
 * Holds an unsigned minimum and maximum, given directly or parsed from "min, max" text.
 */
using System;

namespace SolvoTra.Common.WPF.CommunicationServerConfigurationParser
{
    [Serializable]
    public class RangeValue_t
        : ValueBase_t
    {
        #region PROPERTIES
        public ulong Min { get; private set; }
        public ulong Max { get; private set; }
        #endregion PROPERTIES

        #region INSTANCE INITIALIZING
        public RangeValue_t(
            ulong min,
            ulong max)
        {
            Min = min;
            Max = max;
        }

        public RangeValue_t(
            string rangeValue)
        {
            var parts = rangeValue.Split(',');
            // ulong.Parse throws for negative or non-numeric text and for values above
            // ulong.MaxValue, and a missing comma makes parts[1] throw.
            Min = ulong.Parse(parts[0].Trim());
            Max = ulong.Parse(parts[1].Trim());
        }
        #endregion INSTANCE INITIALIZING
    }
}
