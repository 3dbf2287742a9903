/*
 * Holds the display format of a value and converts it between the displayFormat XML attribute and
 * the DisplayFormats_t enum. The attribute constructor parses the text, setting Format and, for
 * Dec.0 to Dec.9, the decimal precision. ToXmlAttribute writes it back, spelling Dec.N in full for
 * V1.1 but reducing it to plain "Dec" for other versions. Two formats are equivalent only when
 * Format and DecimalPrecision both match.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// DisplayFormatRecord_t Datatype
    /// </summary>
    [Serializable]
    public sealed class DisplayFormat_t : IEquivalent<DisplayFormat_t>
    {
        private DisplayFormats_t _format;
        /// <summary>
        /// ParseDisplayFormat also writes this field directly, bypassing the range check in
        /// DecimalPrecision; it only ever stores 0 to 9.
        /// </summary>
        private Byte _precision;

        public const String AttributeName = "displayFormat";

        /// <summary>
        /// Gets or sets the format of the data display
        /// </summary>
        public DisplayFormats_t Format
        {
            get { return _format; }
            set { _format = value; }
        }

        ///<summary>
        ///Gets or sets the decimal precision of the data display
        ///</summary>
        public Byte DecimalPrecision
        {
            get
            {
                return _precision;
            }
            set
            {
                // Values 0 through 9 are accepted and 10 or more throw. Setting it does not change
                // Format, so Format Dec2 with precision 5 can occur.
                if (value <= 9) {
                    _precision = value;
                } else {
                    throw new System.ArgumentOutOfRangeException("The precision must be between 0 and 9.");
                }
            }
        }

        /// <summary>
        /// Serializes the Datatype to am xml attribute
        /// </summary>
        /// <returns></returns>
        public XmlAttribute ToXmlAttribute(XmlDocument xDoc, IODDVersion version = IODDVersion.V11)
        {
            // The Default format yields null instead of an attribute, so nothing is written for
            // it.
            if (Format != DisplayFormats_t.Default) {
                if (version == IODDVersion.V11) {
                    return XmlHelper.CreateXmlAttribute(xDoc, DisplayFormat_t.AttributeName, DisplayFormatToString());
                } else {
                    // Any version other than V11 uses the reduced spelling, which drops the digit
                    // after "Dec.".
                    return XmlHelper.CreateXmlAttribute(xDoc, DisplayFormat_t.AttributeName, DisplayFormatToStringV101());
                }

            }
            return null;

        }

        /// <summary>
        /// Translates the Display format enum to string
        /// </summary>
        /// <returns>The string value of the display format</returns>
        public String DisplayFormatToString()
        {
            // Gives the V1.1 attribute text; an enum value outside the listed cases falls through
            // to "Default".
            switch (Format) {
                case DisplayFormats_t.Bin: return "Bin";
                case DisplayFormats_t.Hex: return "Hex";
                case DisplayFormats_t.Dec: return "Dec";
                case DisplayFormats_t.Dec0: return "Dec.0";
                case DisplayFormats_t.Dec1: return "Dec.1";
                case DisplayFormats_t.Dec2: return "Dec.2";
                case DisplayFormats_t.Dec3: return "Dec.3";
                case DisplayFormats_t.Dec4: return "Dec.4";
                case DisplayFormats_t.Dec5: return "Dec.5";
                case DisplayFormats_t.Dec6: return "Dec.6";
                case DisplayFormats_t.Dec7: return "Dec.7";
                case DisplayFormats_t.Dec8: return "Dec.8";
                case DisplayFormats_t.Dec9: return "Dec.9";
                case DisplayFormats_t.Button: return "Button";
                case DisplayFormats_t.Default: return "Default";
            }

            //if we are here the Format is not specified so returns the default value.
            return "Default";
        }

        /// <summary>
        /// Equivalency check between two display format constraints
        /// </summary>
        /// <param name="other">The other display format constraint</param>
        /// <returns>True if the other constraint is the same</returns>
        public bool EquivalentTo(DisplayFormat_t other)
        {
            if (other == null) {
                return false;
            }

            // Both parts must match, so Dec with precision 0 and Dec0 with precision 0 are not
            // equivalent.
            return Format == other.Format && DecimalPrecision == other.DecimalPrecision;
        }

        private String DisplayFormatToStringV101()
        {
            // Every Dec.N maps to "Dec", so writing Dec3 this way and parsing it again gives Dec
            // with precision 0.
            switch (Format) {
                case DisplayFormats_t.Bin: return "Bin";
                case DisplayFormats_t.Hex: return "Hex";
                case DisplayFormats_t.Dec: return "Dec";
                case DisplayFormats_t.Dec0: return "Dec";
                case DisplayFormats_t.Dec1: return "Dec";
                case DisplayFormats_t.Dec2: return "Dec";
                case DisplayFormats_t.Dec3: return "Dec";
                case DisplayFormats_t.Dec4: return "Dec";
                case DisplayFormats_t.Dec5: return "Dec";
                case DisplayFormats_t.Dec6: return "Dec";
                case DisplayFormats_t.Dec7: return "Dec";
                case DisplayFormats_t.Dec8: return "Dec";
                case DisplayFormats_t.Dec9: return "Dec";
                case DisplayFormats_t.Button: return "Button";
                case DisplayFormats_t.Default: return "Default";
            }

            //if we are here the Format is not specified so returns the default value.
            return "Default";
        }


        /// <summary>
        /// Matching is exact and case-sensitive: "dec.2" or any unknown text gives Default.
        /// </summary>
        private DisplayFormats_t ParseDisplayFormat(String sformat, out Byte precision)
        {

            // The only caller passes the _precision field as precision, so this line and the
            // assignments below write the same storage. "Dec.3" gives Dec3 with precision 3, and
            // "Hex" gives Hex with precision 0.
            precision = 0;
            if (sformat.Equals("Bin")) {
                return DisplayFormats_t.Bin;
            } else if (sformat.Equals("Hex")) {
                return DisplayFormats_t.Hex;
            } else if (sformat.Equals("Dec")) {
                return DisplayFormats_t.Dec;
            } else if (sformat.Equals("Dec.0")) {
                _precision = 0;
                return DisplayFormats_t.Dec0;
            } else if (sformat.Equals("Dec.1")) {
                _precision = 1;
                return DisplayFormats_t.Dec1;
            } else if (sformat.Equals("Dec.2")) {
                _precision = 2;
                return DisplayFormats_t.Dec2;
            } else if (sformat.Equals("Dec.3")) {
                _precision = 3;
                return DisplayFormats_t.Dec3;
            } else if (sformat.Equals("Dec.4")) {
                _precision = 4;
                return DisplayFormats_t.Dec4;
            } else if (sformat.Equals("Dec.5")) {
                _precision = 5;
                return DisplayFormats_t.Dec5;
            } else if (sformat.Equals("Dec.6")) {
                _precision = 6;
                return DisplayFormats_t.Dec6;
            } else if (sformat.Equals("Dec.7")) {
                _precision = 7;
                return DisplayFormats_t.Dec7;
            } else if (sformat.Equals("Dec.8")) {
                _precision = 8;
                return DisplayFormats_t.Dec8;
            } else if (sformat.Equals("Dec.9")) {
                _precision = 9;
                return DisplayFormats_t.Dec9;
            } else if (sformat.Equals("Button")) {
                return DisplayFormats_t.Button;
            } else {
                return DisplayFormats_t.Default;
            }

        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public DisplayFormat_t()
        {
            // Precision keeps its default of 0.
            _format = DisplayFormats_t.Default;
        }

        /// <summary>
        /// Constructor that parses the xml attribute
        /// </summary>
        /// <param name="attribute">The xml attribute that has the DisplayFormat</param>
        public DisplayFormat_t(XmlAttribute attribute)
        {
            // A missing attribute means Default, which matches the null that ToXmlAttribute
            // returns for Default.
            if (attribute == null) {
                _format = DisplayFormats_t.Default;
            } else {
                _format = ParseDisplayFormat(attribute.Value, out _precision);
            }

        }
    }
}
