using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace SolvoTra.IODDSimplifier
{
    /// <summary>
    /// Provides extension methods for simplifying IODD files and XML documents.
    /// </summary>
    public static class IODDExtensions
    {
        /// <summary>
        /// Simplifies an IODD file by replacing specific text identifiers with simplified values.
        /// </summary>
        /// <param name="ioddPath">The file path of the IODD file to be simplified.</param>
        /// <returns>The simplified IODD file contents.</returns>
        public static string Simplify(string ioddPath)
        {
            if (ioddPath == null)
            {
                throw new ArgumentNullException(nameof(ioddPath));
            }

            if (!File.Exists(ioddPath))
            {
                throw new FileNotFoundException($"The specified file: '{ioddPath}' does not exists.");
            }

            // This is an ordinal, case-sensitive comparison, so ".XML" is rejected.
            if (!Path.GetExtension(ioddPath).Equals(".xml"))
            {
                throw new ArgumentException($"The specified file: '{ioddPath}' must be an xml file.", nameof(ioddPath));        
            }

            // Any file name ending in these suffixes is accepted, and all other .xml files are
            // rejected.
            if (ioddPath.EndsWith("IODD1.1.xml") || ioddPath.EndsWith("IODD1.0.1.xml"))
            {
                // The replacement runs on the raw text rather than the loaded document, so
                // everything except the matched values is returned exactly as read. The XML load
                // is used only to collect the IDs.
                var ioddContent = File.ReadAllText(ioddPath);
                var textIds = GetTextIdCollection(LoadXml(ioddPath));

                ioddContent = ReplaceTextIds(ioddContent, textIds);

                return ioddContent;
            }

            throw new ArgumentException($"The specified file is not an IODD file.", nameof(ioddPath));
        }

        /// <summary>
        /// Simplifies an IODD file by replacing specific text identifiers from the specified string identifier list with simplified values.
        /// </summary>
        /// <param name="ioddPath">The file path of the IODD file to be simplified.</param>
        /// <param name="textIds">An enumerable collection of string identifiers to be replaced with simplified values.</param>
        /// <returns>The simplified IODD file contents.</returns>
        public static string Simplify(string ioddPath, List<string> textIds)
        {
            if (ioddPath == null)
            {
                throw new ArgumentNullException(nameof(ioddPath));
            }

            if (textIds == null)
            {
                throw new ArgumentNullException(nameof(textIds));
            }

            if (!File.Exists(ioddPath))
            {
                throw new FileNotFoundException($"The specified file: '{ioddPath}' does not exists.");
            }

            if (!Path.GetExtension(ioddPath).Equals(".xml"))
            {
                throw new ArgumentException($"The specified file: '{ioddPath}' must be an xml file.", nameof(ioddPath));
            }

            if (ioddPath.EndsWith("IODD1.1.xml") || ioddPath.EndsWith("IODD1.0.1.xml"))
            {
                var ioddContent = File.ReadAllText(ioddPath);

                ioddContent = ReplaceTextIds(ioddContent, textIds);

                return ioddContent;
            }

            throw new ArgumentException($"The specified file is not an IODD file.", nameof(ioddPath));
        }

        /// <summary>
        /// Simplifies iodd string contents by replacing specific text identifiers from the specified 
        /// string identifier list with simplified values.
        /// </summary>
        /// <param name="iodd">The iodd string contents to be simplified.</param>
        /// <param name="textIds">An enumerable collection of string identifiers to be replaced with simplified values.</param>
        /// <returns>The simplified string contents.</returns>
        public static string Simplify(string iodd, IEnumerable<string> textIds)
        {
            // An argument typed as List<string> binds to the file-path overload above, so raw
            // content must be passed with textIds typed as some other IEnumerable<string>.
            if (iodd == null)
            {
                throw new ArgumentNullException(nameof(iodd));
            }

            if (textIds == null)
            {
                throw new ArgumentNullException(nameof(textIds));
            }

            iodd = ReplaceTextIds(iodd, textIds);

            return iodd;
        }

        /// <summary>
        /// Simplifies an XML document by replacing the attributes that have a value of string identifiers with simplified values.
        /// </summary>
        /// <param name="iodd">The <see cref="XmlDocument"/>.</param>
        /// <param name="textIds">The string identifier list.</param>
        public static void SimplifyXml(XmlDocument iodd, List<string> textIds)
        {
            void Func(XmlNode node)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Attributes != null)
                    {
                        foreach (XmlAttribute attribute in childNode.Attributes)
                        {
                            // FindIndex returns the first match, so a duplicated ID gets the
                            // number of its first occurrence.
                            var position = textIds.FindIndex(x => x.Equals(attribute.Value));
                            if (position != -1)
                            {
                                attribute.Value = $"TI_{position}";
                            }
                        }
                    }

                    Func(childNode);
                }
            }

            if (iodd == null)
            {
                throw new ArgumentNullException(nameof(iodd));
            }

            if (textIds == null)
            {
                throw new ArgumentNullException(nameof(textIds));
            }

            // The loop starts at the root's children, so attributes on the root element itself are
            // never rewritten.
            if (iodd.DocumentElement != null)
            {
                foreach (XmlNode node in iodd.DocumentElement.ChildNodes)
                {
                    if (node.Attributes != null)
                    {
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            var position = textIds.FindIndex(x => x.Equals(attribute.Value));
                            if (position != -1)
                            {
                                attribute.Value = $"TI_{position}";
                            }
                        }
                    }

                    // This loop already rewrote this node's own attributes, so Func only has to
                    // handle its descendants. The recursion depth follows the document's nesting
                    // depth.
                    Func(node);
                }
            }
        }

        /// <summary>
        /// Loads an XML document from a specified file path.
        /// </summary>
        /// <param name="path">The file path of the XML document to load.</param>
        /// <returns>The loaded XML document.</returns>
        private static XmlDocument LoadXml(string path)
        {
            var xmlDocument = new XmlDocument();
            var settings = new XmlReaderSettings()
            {
                IgnoreComments = true,
                ValidationType = ValidationType.None
            };

            using (var reader = XmlReader.Create(path, settings))
            {
                xmlDocument.Load(reader);
            }
            return xmlDocument;
        }

        /// <summary>
        /// Replaces each attribute value that is one of the text IDs with TI_ and the position of its first occurrence.
        /// </summary>
        /// <param name="iodd">The iodd string contents.</param>
        /// <param name="textIds">The string identifier list.</param>
        /// <returns>The string contents with the replaced text IDs.</returns>
        private static string ReplaceTextIds(string iodd, IEnumerable<string> textIds)
        {
            var positions = new Dictionary<string, int>();
            var position = 0;
            foreach (var textId in textIds)
            {
                // TryAdd keeps the first index of a duplicate ID, but position still advances, so
                // every TI number equals the ID's index in the input sequence, as FindIndex gives
                // in SimplifyXml. Example: ["A","B","A","C"] maps A=0, B=1, C=3.
                positions.TryAdd(textId, position);
                position++;
            }

            // Only double-quoted values that follow '=' are matched, and only when the whole value
            // equals an ID, compared case-sensitively. The '=', any whitespace and both quotes are
            // written back unchanged. Single-quoted values are never matched.
            return Regex.Replace(iodd, "(=\\s*\")([^\"]*)(\")",
                m => positions.TryGetValue(m.Groups[2].Value, out var p) ? $"{m.Groups[1].Value}TI_{p}{m.Groups[3].Value}" : m.Value);
        }

        /// <summary>
        /// Retrieves the collection of text IDs from the XML document.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <returns>The collection of text IDs.</returns>
        private static List<string> GetTextIdCollection(XmlDocument xmlDocument)
        {
            var textIds = new List<string>();

            var primaryLanguageCollection = xmlDocument.GetElementsByTagName("PrimaryLanguage");
            // IDs are taken only when exactly one PrimaryLanguage element exists. Otherwise the
            // list is empty and Simplify returns the file text unchanged.
            if (primaryLanguageCollection.Count == 1)
            {
                // Only direct children that have an id attribute are taken, in document order, and
                // that order sets the TI numbers.
                foreach (XmlNode node in primaryLanguageCollection[0].ChildNodes)
                {
                    if (node.Attributes != null && 
                        node.Attributes["id"] != null)
                    {
                        textIds.Add(node.Attributes["id"].Value);
                    }
                }
            }

            return textIds;
        }
    }
}
