/*
 * Holds one language's firmware description from an FWDescription element. The xml:lang attribute
 * gives the language and the inner text gives the description. Reading throws on a null node or a
 * missing language; writing puts both back on a new node.
 */
using System;
using System.Xml;

namespace SolvoTra.IOLFWLibrary.Metadata_types
{
    /// <summary>
    /// A description of the firmware in one language
    /// </summary>
    public sealed class FwDescriptionT : NodeBase
    {
        public const string NodeName = "FWDescription";

        /// <summary>
        /// Language of the text (xml:lang), for example "en"
        /// </summary>
        public string Language { get; set; }
        public string Description { get; set; }

        public override XmlNode ToXmlNode(XmlDocument xDoc)
        {
            XmlNode node = Utility.Helper.CreateXmlNode(FwDescriptionT.NodeName, xDoc);
            if (node.Attributes != null)
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("xml:lang", Language, xDoc));
            // A null Description is written as empty text, so reading the node back gives an empty
            // string rather than null
            node.InnerText = Description ?? string.Empty;

            return node;
        }

        /// <summary>
        /// Both values are stored as given, with no null or format checks
        /// </summary>
        public FwDescriptionT(string language, string description)
        {
            Language = language;
            Description = description;
        }

        public FwDescriptionT(XmlNode descriptionNode)
        {
            if (descriptionNode == null)
                throw new ArgumentNullException("descriptionNode", "FWDescription xml node can't be NULL.");

            // The language is looked up by its qualified name; an empty inner text is accepted and
            // becomes an empty Description
            XmlAttribute language = descriptionNode.Attributes?["xml:lang"];
            if (language == null)
                throw new MissingFieldException("The attribute 'xml:lang' is missing from the FWDescription node.");

            Language = language.Value;
            Description = descriptionNode.InnerText;
        }
    }
}
