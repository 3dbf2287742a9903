// Stand-in for AvalonEdit's folding (the AvalonEdit library is not available here): the folding manager
// and the brace folding strategy the editor installs; folds are neither computed nor shown.
using System;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>
    /// The foldings of a text area (the stand-in keeps none).
    /// </summary>
    public sealed class FoldingManager
    {
        public static FoldingManager Install(TextArea textArea)
        {
            if (textArea == null) throw new ArgumentNullException("textArea");
            return new FoldingManager();
        }
    }

    /// <summary>
    /// Folds the {...} blocks of a document (the stand-in folds none).
    /// </summary>
    public class BraceFoldingStrategy
    {
        public void UpdateFoldings(FoldingManager manager, TextDocument document)
        {
        }
    }
}
