// Stand-in for AvalonEdit's highlighting types (the AvalonEdit library is not available here):
// a definition is a name and its named colours, read from an .xshd file by HighlightingLoader.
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
    /// The registered highlighting definitions (the editor registers none).
    /// </summary>
    public sealed class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        private HighlightingManager()
        {
        }

        public static HighlightingManager Instance { get; } = new HighlightingManager();

        public IHighlightingDefinition GetDefinition(string name)
        {
            return null;
        }
    }
}
