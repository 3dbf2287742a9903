using System;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Models
{
    /// <summary>
    /// This class contains view relevant data of a  <see cref="Types.ValueRange_t"/> object.
    /// </summary>
    [Serializable]
    public sealed class ValueRangeModel_t
    {
        private string _lowerValue;
        private string _upperValue;
        private string _name;

        /// <summary>
        /// The lower value of this value range.
        /// </summary>
        public String LowerValue  { get { return this._lowerValue; } }

        /// <summary>
        /// The upper value of this value rance.
        /// </summary>
        public String UpperValue  { get { return this._upperValue; } }

        /// <summary>
        /// The name of this value rance.
        /// </summary>
        public String Name { get { return this._name; } }


        public override string ToString()
        {
            // A named range prints as "name (lower - upper)" and an unnamed one in brackets. For
            // example, lower "0" and upper "100" give "[0 - 100]".
            if (!String.IsNullOrEmpty(Name))
                return String.Format("{0} ({1} - {2})", Name, LowerValue, UpperValue);
            else
                return String.Format("[{0} - {1}]", LowerValue, UpperValue);
        }

        /// <summary>
        /// Returns the <see cref="ValueRangeModel_t" /> with the actual values.
        /// </summary>
        /// <param name="name">If a localized name is found, it is stored here; otherwise it is empty.</param>
        /// <param name="lowerValue">The lower value of this value range.</param>
        /// <param name="upperValue">The upper value of this value range.</param>
        /// <returns>The <see cref="ValueRangeModel_t" /> with the actual values</returns>
        public ValueRangeModel_t(TextRef_t name, string lowerValue, string upperValue)
        {
            // sanity check
            if (lowerValue == null)
                throw new ArgumentNullException("lowerValue");

            // Both bounds must be non-null. They are kept as strings and their order is not
            // checked. Name is handled as in SingleValueModel_t, so it is never null.
            if (upperValue == null)
                throw new ArgumentNullException("upperValue");

            // name: see single value
            if (name == null || name.Value == null)
                this._name = String.Empty;
            else
                this._name = name.Value;

            this._lowerValue = lowerValue;
            this._upperValue = upperValue;
        }
    }
}
