// Stand-in for AvalonEdit's indentation strategies (the AvalonEdit library is not available here).
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Indentation
{
    /// <summary>
    /// Indents a line of a document.
    /// </summary>
    public interface IIndentationStrategy
    {
        /// <summary>
        /// Indents the line that starts at the given offset.
        /// </summary>
        void IndentLine(TextDocument document, int lineStartOffset);
    }

    /// <summary>
    /// Gives a new line the indentation (spaces and tabs) of the line before it.
    /// </summary>
    public class DefaultIndentationStrategy : IIndentationStrategy
    {
        public void IndentLine(TextDocument document, int lineStartOffset)
        {
            string text = document.Text;
            int previousEnd = lineStartOffset;
            if (previousEnd > 0 && text[previousEnd - 1] == '\n') previousEnd--;
            if (previousEnd > 0 && text[previousEnd - 1] == '\r') previousEnd--;
            int previousStart = previousEnd == 0 ? 0 : text.LastIndexOf('\n', previousEnd - 1) + 1;

            int indentEnd = previousStart;
            while (indentEnd < previousEnd && (text[indentEnd] == ' ' || text[indentEnd] == '\t'))
            {
                indentEnd++;
            }
            if (indentEnd > previousStart)
            {
                document.Insert(lineStartOffset, text.Substring(previousStart, indentEnd - previousStart));
            }
        }
    }
}
