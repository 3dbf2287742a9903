// Stand-in for AvalonEdit's folding (the AvalonEdit library is not available here): the brace folding
// strategy computes the foldable {...} blocks of a document and the folding manager keeps them.
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>
    /// A foldable section of a document: from StartOffset up to (not including) EndOffset.
    /// </summary>
    public sealed class NewFolding
    {
        public NewFolding(int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
    }

    /// <summary>
    /// Keeps the foldings of a text area.
    /// </summary>
    public sealed class FoldingManager
    {
        private List<NewFolding> _foldings = new List<NewFolding>();

        private FoldingManager(TextArea textArea)
        {
            TextArea = textArea;
        }

        public TextArea TextArea { get; private set; }

        public static FoldingManager Install(TextArea textArea)
        {
            if (textArea == null) throw new ArgumentNullException("textArea");
            return new FoldingManager(textArea);
        }

        /// <summary>
        /// Replaces the foldings; those that start at or after firstErrorOffset (when not -1) are left out.
        /// </summary>
        public void UpdateFoldings(IEnumerable<NewFolding> newFoldings, int firstErrorOffset)
        {
            _foldings = newFoldings.Where(f => firstErrorOffset < 0 || f.StartOffset < firstErrorOffset).OrderBy(f => f.StartOffset).ToList();
        }
    }

    /// <summary>
    /// Folds every {...} block that spans more than one line.
    /// </summary>
    public class BraceFoldingStrategy
    {
        public void UpdateFoldings(FoldingManager manager, TextDocument document)
        {
            int firstErrorOffset;
            IEnumerable<NewFolding> foldings = CreateNewFoldings(document, out firstErrorOffset);
            manager.UpdateFoldings(foldings, firstErrorOffset);
        }

        /// <summary>
        /// Finds the blocks; firstErrorOffset is the offset of the first unmatched closing brace, or -1.
        /// </summary>
        public IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset)
        {
            List<NewFolding> foldings = new List<NewFolding>();
            Stack<int> openings = new Stack<int>();
            int lastLineStart = 0;
            firstErrorOffset = -1;

            for (int offset = 0; offset < document.TextLength; offset++)
            {
                char c = document.GetCharAt(offset);
                if (c == '{')
                {
                    openings.Push(offset);
                }
                else if (c == '}')
                {
                    if (openings.Count == 0)
                    {
                        if (firstErrorOffset < 0) firstErrorOffset = offset;
                        continue;
                    }
                    int start = openings.Pop();
                    if (start < lastLineStart)
                    {
                        foldings.Add(new NewFolding(start, offset + 1));
                    }
                }
                else if (c == '\n')
                {
                    lastLineStart = offset + 1;
                }
            }
            return foldings;
        }
    }
}
