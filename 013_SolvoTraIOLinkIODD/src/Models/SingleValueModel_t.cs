using System;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Models
{
    /// <summary>
    /// This class contains view relevant data of a <see cref="Types.SingleValue_t"/> object.
    /// </summary>
    [Serializable]
    public sealed class SingleValueModel_t
    {
        private string _value;
        private string _name;

        /// <summary>
        /// The value of this single value.
        /// </summary>
        public String Value  { get { return this._value; } }

        /// <summary>
        /// The name of this single value.
        /// </summary>
        public String Name { get { return this._name; } }


        public override string ToString()
        {
            // With a name the text reads "name (value)", for example "Off (0)"; without one it is
            // the bare value.
            if (!string.IsNullOrEmpty(Name))
                return String.Format("{0} ({1})", Name, Value);
            else
                return Value;
        }

        /// <summary>
        /// Returns the <see cref="SingleValueModel_t" /> with the actual values.
        /// </summary>
        /// <param name="name">If a localized name is found, it is stored here; otherwise it is empty."/></param>
        /// <param name="value">The value of this single value.</param>
        /// <returns>The <see cref="SingleValueModel_t" /> with the actual values</returns>
        public SingleValueModel_t(TextRef_t name, string value)
        {
            // Value is required. A missing name, or a name without a Value, becomes an empty
            // string, so Name is never null.
            if (value == null)
                throw new ArgumentNullException("value");
            // anytime a name exists assume it's the localized one, since which other does the
            // single value normally contain

            if (name == null || name.Value == null)
                this._name = String.Empty;
            else
                this._name = name.Value;

            this._value = value;
        }
    }
}
