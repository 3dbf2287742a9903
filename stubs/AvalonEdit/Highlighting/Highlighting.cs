// Stand-in for AvalonEdit's highlighting types (the AvalonEdit library is not available here):
// a definition is a name and its named colours, read from an .xshd file by HighlightingLoader.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// A colour of a highlighting definition.
    /// </summary>
    public sealed class HighlightingColor
    {
        public string Name { get; set; }
        public Color? Foreground { get; set; }
        public FontWeight? FontWeight { get; set; }
    }

    /// <summary>
    /// A syntax highlighting definition.
    /// </summary>
    public interface IHighlightingDefinition
    {
        string Name { get; }
        IEnumerable<HighlightingColor> NamedHighlightingColors { get; }
        HighlightingColor GetNamedColor(string name);
    }

    /// <summary>
    /// Finds a definition by name, for references of one definition into another ("Name/Color").
    /// </summary>
    public interface IHighlightingDefinitionReferenceResolver
    {
        IHighlightingDefinition GetDefinition(string name);
    }

    /// <summary>
    /// The registered highlighting definitions.
    /// </summary>
    public sealed class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        private readonly Dictionary<string, IHighlightingDefinition> _definitions = new Dictionary<string, IHighlightingDefinition>(StringComparer.OrdinalIgnoreCase);

        private HighlightingManager()
        {
        }

        public static HighlightingManager Instance { get; } = new HighlightingManager();

        public void RegisterHighlighting(string name, IHighlightingDefinition highlighting)
        {
            lock (_definitions)
            {
                _definitions[name] = highlighting;
            }
        }

        public IHighlightingDefinition GetDefinition(string name)
        {
            lock (_definitions)
            {
                IHighlightingDefinition definition;
                return _definitions.TryGetValue(name, out definition) ? definition : null;
            }
        }
    }
}
