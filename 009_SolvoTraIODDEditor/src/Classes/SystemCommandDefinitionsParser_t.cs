using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// Reads the V1.1.3 system command definitions: for each command value the text a button that sends the
    /// command must show as its description. The file lists elements with a "value" attribute whose Description
    /// (or Name) child names a text id, and the texts themselves as Text elements (id, value) as in an IODD.
    /// </summary>
    public static class SystemCommandDefinitionsParser_t
    {
        private static Dictionary<string, TextRef_t> _definitions;

        /// <summary>
        /// The definitions by command value ("129"); read from
        /// <see cref="StandardsSettings_t.IODD_SystemCommandDefinitions_V113"/> at the first use (empty when the file is missing).
        /// </summary>
        public static Dictionary<string, TextRef_t> SystemCommandDefinitonDictionary
        {
            get
            {
                if (_definitions == null)
                {
                    Parse(ApplicationSettings_t.GetInstance().Standards.IODD_SystemCommandDefinitions_V113);
                }
                return _definitions;
            }
        }

        /// <summary>
        /// Reads the definitions from the file; an empty dictionary when the file is missing or cannot be read.
        /// </summary>
        public static void Parse(string path)
        {
            Dictionary<string, TextRef_t> definitions = new Dictionary<string, TextRef_t>();
            try
            {
                if (File.Exists(path))
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(path);
                    Dictionary<string, string> texts = new Dictionary<string, string>();
                    foreach (XmlElement text in document.GetElementsByTagName("*").OfType<XmlElement>().Where(x => x.LocalName == "Text" && x.HasAttribute("id")))
                    {
                        texts.TryAdd(text.GetAttribute("id"), text.GetAttribute("value"));
                    }

                    foreach (XmlElement command in document.GetElementsByTagName("*").OfType<XmlElement>().Where(x => x.HasAttribute("value") && x.LocalName != "Text"))
                    {
                        XmlElement textRef = command.ChildNodes.OfType<XmlElement>().FirstOrDefault(x => x.LocalName == "Description")
                                             ?? command.ChildNodes.OfType<XmlElement>().FirstOrDefault(x => x.LocalName == "Name");
                        string textId = textRef?.GetAttribute(TextRef_t.AttributeTextId);
                        if (!string.IsNullOrEmpty(textId) && texts.TryGetValue(textId, out string value))
                        {
                            definitions[command.GetAttribute("value")] = new TextRef_t(textId, value);
                        }
                    }
                }
            }
            catch (Exception)
            {
                definitions.Clear();
            }
            _definitions = definitions;
        }
    }
}
