namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// Constants shared by all IODD model classes.
    /// </summary>
    public static class IODD_Constants
    {
        /// <summary>
        /// The namespace of the IODD 1.1 and 1.0.1 xml schema.
        /// </summary>
        public const string DefaultNamespaceUri = "http://www.io-link.com/IODD/2010/10";

        /// <summary>
        /// The namespace of the xml schema instance attributes (xsi:type).
        /// </summary>
        public const string XMLSchemaInstanceNamespaceUri = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>
        /// The namespace of the xml:lang attribute.
        /// </summary>
        public const string XmlNamespaceUri = "http://www.w3.org/XML/1998/namespace";
    }
}
