using System;
using System.ComponentModel;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// A named closed range [Minimum-Maximum] (allowed event ranges, reserved index ranges). Its text form
    /// "[min-max]" is the one the checker settings store and read back.
    /// </summary>
    [Serializable]
    public class Range_t<T> : IDataErrorInfo
        where T : IComparable<T>
    {
        public T Minimum { get; set; }

        public T Maximum { get; set; }

        public string Name { get; set; }

        public Range_t(T minimum, T maximum)
            : this(minimum, maximum, string.Empty)
        {
        }

        public Range_t(T minimum, T maximum, string name)
        {
            Minimum = minimum;
            Maximum = maximum;
            Name = name;
        }

        public override string ToString()
        {
            return $"[{Minimum}-{Maximum}]";
        }

        public override bool Equals(object obj)
        {
            return obj is Range_t<T> other && Minimum.CompareTo(other.Minimum) == 0 && Maximum.CompareTo(other.Maximum) == 0;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Minimum, Maximum);
        }

        public string Error => this[nameof(Minimum)];

        /// <summary>
        /// The validation message of a bound value: the minimum must not exceed the maximum.
        /// </summary>
        public string this[string columnName] =>
            (columnName == nameof(Minimum) || columnName == nameof(Maximum)) && Minimum.CompareTo(Maximum) > 0
                ? "The minimum must not be greater than the maximum."
                : string.Empty;
    }
}
