// Stand-in for AvalonEdit's TextArea (the AvalonEdit library is not available here): a WPF TextBox kept
// in step with the document, a line number column, and the indentation strategy applied on Enter.
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Indentation;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>
    /// The editing surface of a text editor.
    /// </summary>
    public class TextArea
    {
        private readonly TextBlock _lineNumbers = new TextBlock { Foreground = Brushes.Gray, TextAlignment = TextAlignment.Right, Margin = new Thickness(4, 0, 6, 0), Visibility = Visibility.Collapsed };
        private TextDocument _document;
        private bool _updatingBox;

        public TextArea()
        {
            Box = new TextBox { AcceptsReturn = true, AcceptsTab = true, BorderThickness = new Thickness(0), Padding = new Thickness(0), IsInactiveSelectionHighlightEnabled = true };
            Box.TextChanged += (sender, e) => { if (!_updatingBox) Document.Text = Box.Text; };
            Box.PreviewKeyDown += Box_PreviewKeyDown;

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(_lineNumbers, Dock.Left);
            panel.Children.Add(_lineNumbers);
            panel.Children.Add(Box);
            View = new ScrollViewer { Content = panel, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };

            Document = new TextDocument();
        }

        public TextDocument Document
        {
            get { return _document; }
            set
            {
                if (_document != null) _document.TextChanged -= Document_TextChanged;
                _document = value ?? new TextDocument();
                _document.TextChanged += Document_TextChanged;
                Document_TextChanged(_document, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Indents a new line when Enter is pressed; null leaves the line as the TextBox makes it.
        /// </summary>
        public IIndentationStrategy IndentationStrategy { get; set; }

        /// <summary>
        /// The TextBox that shows and edits the text.
        /// </summary>
        internal TextBox Box { get; private set; }

        /// <summary>
        /// The line numbers and the TextBox in a scroll viewer, which the text editor shows.
        /// </summary>
        internal ScrollViewer View { get; private set; }

        internal bool ShowLineNumbers
        {
            get { return _lineNumbers.Visibility == Visibility.Visible; }
            set
            {
                _lineNumbers.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                UpdateLineNumbers();
            }
        }

        private void Document_TextChanged(object sender, EventArgs e)
        {
            if (Box.Text != _document.Text)
            {
                _updatingBox = true;
                Box.Text = _document.Text;
                _updatingBox = false;
            }
            UpdateLineNumbers();
        }

        private void UpdateLineNumbers()
        {
            if (_lineNumbers.Visibility != Visibility.Visible)
            {
                return;
            }
            StringBuilder numbers = new StringBuilder();
            for (int line = 1; line <= _document.LineCount; line++)
            {
                numbers.Append(line).Append('\n');
            }
            _lineNumbers.Text = numbers.ToString(0, numbers.Length - 1);
        }

        private void Box_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter || IndentationStrategy == null || Keyboard.Modifiers != ModifierKeys.None)
            {
                return;
            }
            int start = Box.SelectionStart;
            Document.Text = Document.Text.Remove(start, Box.SelectionLength).Insert(start, Environment.NewLine);
            int lineStart = start + Environment.NewLine.Length;
            int length = Document.TextLength;
            IndentationStrategy.IndentLine(Document, lineStart);
            Box.Select(lineStart + Document.TextLength - length, 0);
            e.Handled = true;
        }
    }
}
