// Stand-in for AvalonEdit's TextDocument (the AvalonEdit library is not available here): the text
// of an editor, with a change notification.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// The text shown by a text editor.
    /// </summary>
    public sealed class TextDocument
    {
        private string _text = string.Empty;

        public event EventHandler TextChanged;

        public string Text
        {
            get { return _text; }
            set
            {
                string text = value ?? string.Empty;
                if (text != _text)
                {
                    _text = text;
                    TextChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public int TextLength
        {
            get { return _text.Length; }
        }

        public int LineCount
        {
            get
            {
                int count = 1;
                foreach (char c in _text)
                {
                    if (c == '\n') count++;
                }
                return count;
            }
        }

        public void Insert(int offset, string text)
        {
            Text = _text.Insert(offset, text);
        }
    }
}
