namespace SolvoTra.IOLink.IODD.Helper
{
    /// <summary>
    /// Every setting is static, so a change is seen process-wide by every reader of this class.
    /// </summary>
    public class ParserSettings
    {
        /// <summary>
        /// This setting is used to account for Datatypes in IODD (v1.0.1) which are incorrectly referenced in IddReferenced section.
        /// In this case the referenced Datatype is missing.
        /// </summary>
        public static bool TolerateMissingReferencedDatatype { get; set; }

        /// <summary>
        /// This setting is used to account for Datatypes, Variables, ValueRanges, Datatypes which are incorrectly referenced in unconventional ways.
        /// In this case the referenced Datatype is missing and no Resolution can be made.
        /// NOTE: Another important attribute is ParserSettings.TolerateParsingExceptions
        /// </summary>
        public static bool TolerateMissingMembers { get; set; }

        /// <summary>
        /// This setting is used to account for Elements that only seem create working IODDs but exhibit questionable setup from a strict standards point of view.
        /// In tis case an Element can be of the expected type but is missing attributes like id or href.
        /// NOTE: Another important attribute is ParserSettings.TolerateParsingExceptions
        /// </summary>
        public static bool TolerateMissingAttributes { get; set; }

        /// <summary>
        /// This setting controls whether to perform validation of IODD
        /// </summary>
        public static bool ValidateInput { get; set; }

        /// <summary>
        /// This setting controls whether to resolve cross-references from resulting Datatype
        /// </summary>
        public static bool ResolveReferencedDatatypes { get; set; }

        /// <summary>
        /// This setting handles any Parser-Exceptions by forming an Error-Status Object. 
        /// In this case the API calling function needs to handle the ErrorStatus Object.
        /// </summary>
        public static bool TolerateParsingExceptions { get; set; }

        /// <summary>
        /// Initializes static members of the <see cref="T:SolvoTra.IOLink.IODD.Helper.ParserSettings"/> class.
        /// </summary>
        static ParserSettings ()
        {
            // Strict by default: nothing is tolerated, input is validated and referenced datatypes
            // are resolved.
            TolerateMissingReferencedDatatype = false;
            TolerateMissingMembers = false;
            TolerateMissingAttributes = false;
            ValidateInput = true;
            ResolveReferencedDatatypes = true;
            TolerateParsingExceptions = false;
        }

        /// <summary>
        /// An instance holds no settings of its own; all members are static.
        /// </summary>
        public ParserSettings ()
        {
        }
    }
}
