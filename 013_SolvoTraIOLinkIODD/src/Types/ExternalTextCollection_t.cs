using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The texts of an IODD: the primary language of the document and further languages
    /// (inline or from the language files beside the IODD).
    /// </summary>
    [Serializable]
    public sealed class ExternalTextCollection_t
    {
        private List<Language_t> _languages;
        private Language_t _primaryLanguage;

        public const string NodeName = "ExternalTextCollection";
        public const string ElementPrimaryLanguage = "PrimaryLanguage";
        public const string ElementLanguage = "Language";

        /// <summary>
        /// Gets all languages. The first one is the primary language of the document.
        /// </summary>
        public List<Language_t> Languages
        {
            get { return _languages; }
        }

        /// <summary>
        /// Gets or sets the language in which text references are resolved.
        /// </summary>
        public Language_t PrimaryLanguage
        {
            get { return _primaryLanguage; }
            set { _primaryLanguage = value; }
        }

        /// <summary>
        /// Returns the text of the given id in the current language; a text missing there
        /// is taken from the primary language of the document. Null if the id is not defined.
        /// </summary>
        /// <param name="textId">The text id.</param>
        public string GetText(string textId)
        {
            if (textId == null)
            {
                return null;
            }

            string text;
            if (PrimaryLanguage != null && PrimaryLanguage.TextCollection.TryGetValue(textId, out text))
            {
                return text;
            }

            if (Languages.Count > 0 && Languages[0].TextCollection.TryGetValue(textId, out text))
            {
                return text;
            }

            return null;
        }

        /// <summary>
        /// Creates the ExternalTextCollection element: the first language as PrimaryLanguage, the others as Language.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);

            for (int i = 0; i < Languages.Count; i++)
            {
                node.AppendChild(Languages[i].ToXmlNode(xDoc, i == 0 ? ElementPrimaryLanguage : ElementLanguage, namespaceUri));
            }

            return node;
        }

        public ExternalTextCollection_t()
        {
            _languages = new List<Language_t>();
        }

        /// <summary>
        /// Parses the ExternalTextCollection element.
        /// </summary>
        /// <param name="externalTextCollectionNode">The ExternalTextCollection element.</param>
        /// <param name="language">The language to resolve texts in, if the collection holds it; otherwise the primary language is used.</param>
        public ExternalTextCollection_t(XmlNode externalTextCollectionNode, Languages language)
            : this()
        {
            if (externalTextCollectionNode == null)
            {
                throw new MissingMemberException("ExternalTextCollection node is missing from the IODD xml file.");
            }

            foreach (XmlNode node in externalTextCollectionNode.ChildNodes)
            {
                if (node.LocalName.Equals(ElementPrimaryLanguage))
                {
                    _languages.Insert(0, new Language_t(node));
                }
                else if (node.LocalName.Equals(ElementLanguage))
                {
                    _languages.Add(new Language_t(node));
                }
            }

            if (_languages.Count == 0 && !ParserSettings.TolerateMissingMembers)
            {
                throw new MissingMemberException("The PrimaryLanguage element is missing from the ExternalTextCollection node.");
            }

            _primaryLanguage = _languages.Find(x => x.Language == language);
            if (_primaryLanguage == null && _languages.Count > 0)
            {
                _primaryLanguage = _languages[0];
            }
        }
    }
}
