using System;

namespace SolvoTra.Common.Utility.Types
{
    /// <summary>
    ///     A closed range of comparable values: both bounds belong to the range.
    /// </summary>
    /// <typeparam name="T">Type of the values, for example a number type.</typeparam>
    [Serializable]
    public class Range_t<T>
        where T : IComparable<T>
    {
        /// <summary>
        ///     Lowest value of the range.
        /// </summary>
        public T Min { get; }

        /// <summary>
        ///     Highest value of the range.
        /// </summary>
        public T Max { get; }

        /// <summary>
        ///     Constructor of the range.
        /// </summary>
        /// <param name="min">Lowest value of the range.</param>
        /// <param name="max">Highest value of the range.</param>
        public Range_t(T min, T max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        ///     Tells whether the value lies between the bounds, the bounds included.
        /// </summary>
        /// <param name="value">Value to be checked.</param>
        /// <returns>True when min &lt;= value &lt;= max.</returns>
        public bool ContainsValue(T value)
        {
            return value.CompareTo(Min) >= 0 && value.CompareTo(Max) <= 0;
        }

        /// <summary>
        ///     Range as text, "[min, max]".
        /// </summary>
        public override string ToString()
        {
            return $"[{Min}, {Max}]";
        }
    }
}
