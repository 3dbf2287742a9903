// Stand-in for AvalonEdit's XSHD loader (the AvalonEdit library is not available here): reads the
// name and the named colours of an .xshd (2008 format) and checks that every colour a rule names exists.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    /// <summary>
    /// Loads highlighting definitions from XSHD.
    /// </summary>
    public static class HighlightingLoader
    {
        /// <summary>
        /// Only the 2008-namespace XSHD format is read here, while AvalonEdit also loads the older
        /// XSHD format.
        /// </summary>
        private static readonly XNamespace Xshd = "http://icsharpcode.net/sharpdevelop/syntaxdefinition/2008";

        public static IHighlightingDefinition Load(XmlReader reader, IHighlightingDefinitionReferenceResolver resolver)
        {
            XElement root = XDocument.Load(reader).Root;
            if (root == null || root.Name != Xshd + "SyntaxDefinition")
                throw new FormatException("The file is no XSHD syntax definition (SyntaxDefinition in " + Xshd.NamespaceName + ").");

            Dictionary<string, HighlightingColor> colors = new Dictionary<string, HighlightingColor>();
            foreach (XElement color in root.Elements(Xshd + "Color"))
            {
                string name = (string)color.Attribute("name");
                string foreground = (string)color.Attribute("foreground");
                string fontWeight = (string)color.Attribute("fontWeight");
                colors[name] = new HighlightingColor
                {
                    Name = name,
                    Foreground = foreground == null ? (Color?)null : (Color)ColorConverter.ConvertFromString(foreground),
                    FontWeight = fontWeight == null ? (FontWeight?)null : (FontWeight)new FontWeightConverter().ConvertFromInvariantString(fontWeight),
                };
            }

            XshdDefinition definition = new XshdDefinition((string)root.Attribute("name"), colors);
            // Only colour references are checked here: AvalonEdit builds rule sets, spans and
            // keywords, but this definition has nothing beyond a name and its named colours.
            foreach (XAttribute reference in root.Descendants(Xshd + "RuleSet").Descendants().Attributes("color"))
            {
                string[] parts = reference.Value.Split('/');
                IHighlightingDefinition owner = parts.Length == 2 ? resolver?.GetDefinition(parts[0]) : definition;
                if (owner == null || owner.GetNamedColor(parts[parts.Length - 1]) == null)
                    throw new FormatException("The color '" + reference.Value + "' is not defined.");
            }
            return definition;
        }

        private sealed class XshdDefinition : IHighlightingDefinition
        {
            private readonly Dictionary<string, HighlightingColor> _colors;

            public XshdDefinition(string name, Dictionary<string, HighlightingColor> colors)
            {
                Name = name;
                _colors = colors;
            }

            public string Name { get; private set; }

            public HighlightingColor GetNamedColor(string name)
            {
                HighlightingColor color;
                return _colors.TryGetValue(name, out color) ? color : null;
            }
        }
    }
}
