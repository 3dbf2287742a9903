/*
 * Holds one language's information message from an InfoMessage element. The xml:lang attribute
 * names the language and the inner text carries the message. It is built from a language and text
 * pair or read from a node; reading rejects a null node or one without a language.
 */
using System;
using System.Xml;

namespace SolvoTra.IOLFWLibrary.Metadata_types
{
    /// <summary>
    /// An information message to the user in one language
    /// </summary>
    public sealed class InfoMessageT : NodeBase
    {
        public const string NodeName = "InfoMessage";

        /// <summary>
        /// Language of the text (xml:lang), for example "en"
        /// </summary>
        public string Language { get; set; }
        public string Description { get; set; }

        public override XmlNode ToXmlNode(XmlDocument xDoc)
        {
            XmlNode node = Utility.Helper.CreateXmlNode(InfoMessageT.NodeName, xDoc);
            if (node.Attributes != null)
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("xml:lang", Language, xDoc));
            // With a null Description the node gets empty text, so a written and reread message
            // has "" instead of null
            node.InnerText = Description ?? string.Empty;

            return node;
        }

        /// <summary>
        /// Language and Description are taken as given; no null check runs here
        /// </summary>
        public InfoMessageT(string language, string description)
        {
            Language = language;
            Description = description;
        }

        public InfoMessageT(XmlNode infoMessageNode)
        {
            if (infoMessageNode == null)
                throw new ArgumentNullException("infoMessageNode", "InfoMessage xml node can't be NULL.");

            // Only the language is required; the message text may be empty and is read as an empty
            // string
            XmlAttribute language = infoMessageNode.Attributes?["xml:lang"];
            if (language == null)
                throw new MissingFieldException("The attribute 'xml:lang' is missing from the InfoMessage node.");

            Language = language.Value;
            Description = infoMessageNode.InnerText;
        }
    }
}
