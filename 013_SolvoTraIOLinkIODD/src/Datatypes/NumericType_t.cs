using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// Implementation of the simpleDatatype "NumericT" (an abstract type).
    /// </summary>
    [Serializable]
    public abstract class NumericType_t : SimpleDatatype_t
    {
        #region Public methods

        /// <summary>
        /// Get formatted value.
        /// <param name="displayFormat">Display format taken from "Variable" element.</param>
        /// <param name="offset">Offset value taken from the "Variable" element.</param>
        /// <param name="gradient">Gradient value taken from the "Variable" element.</param>
        /// <returns>The string which contains the value.</returns>
        /// </summary>
        public abstract string GetFormattedValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1);

        /// <summary>
        /// Try to set a new value.
        /// </summary>
        /// <param name="svalue">The new formatted value to set.</param>
        /// <param name="errorMessage">If an error occurs a description of this error.</param>
        /// <param name="displayFormat">Display format taken from "Variable" element.</param>
        /// <param name="offset">Offset value taken from the "Variable" element.</param>
        /// <param name="gradient">Gradient value taken from the "Variable" element.</param>
        /// <returns>True if successfully, otherwise false.</returns>
        public abstract bool TrySetFormattedValue(string svalue, out string errorMessage, DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1);

        /// <summary>
        /// Convert the value to byte array.
        /// </summary>
        /// <param name="value">The value as string.</param>
        /// <returns>The value as byte array.</returns>
        public abstract byte[] ConvertToByteArray(string value);

        /// <summary>
        /// Convert the button value to byte array.
        /// </summary>
        /// <param name="value">The button value as string.</param>
        /// <returns>The button value as byte array.</returns>
        public abstract byte[] ConvertButtonValueToByteArray(string value);

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Extract the value from the PDIn or PDOut element structure.
        /// <param name="svalue">Text string that contains the value.</param>
        /// <returns>The value (as string) taken from the pattern defined by PDIn or PDOut elements.</returns>
        /// </summary>
        protected static string ExtractSingleValueFromString(string svalue)
        {
            // extract the second entry from e.g. "2 (4)"
            var split = svalue.Split(new[] { '(', ')' });
            // Splitting on both brackets puts the bracketed text second to last: "2 (4)" gives ["2
            // ", "4", ""] and yields "4", and "A (b) (4)" gives five parts and also yields "4".
            // With fewer than three parts, such as "2 (4" or plain "4", the text is returned
            // unchanged. Spaces around the extracted number are kept.
            if (split.Length > 2)
                svalue = split[split.Length -2];
            return svalue;
        }

        #endregion Protected methods

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        protected NumericType_t()
        {
        }

        /// <summary>
        /// Constructor that will receive the Xml node element and gather the data from it.
        /// <param name="node">The Xml node element from which to get the data from.</param>
        /// </summary>
        protected NumericType_t(XmlNode node) : base(node)
        {
        }

        #endregion Constructors
    }
}
