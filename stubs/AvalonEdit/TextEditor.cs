// Stand-in for AvalonEdit's TextEditor (the AvalonEdit library is not available here): a text area
// built on a plain WPF TextBox, with its document, highlighting definition and line numbers.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]
[assembly: XmlnsPrefix("http://icsharpcode.net/sharpdevelop/avalonedit", "avalonedit")]

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// Text editor control: shows and edits the text of its document.
    /// </summary>
    public class TextEditor : Control
    {
        public TextEditor()
        {
            TextArea = new TextArea();
            AddVisualChild(TextArea.View);
        }

        public TextArea TextArea { get; private set; }

        public TextDocument Document
        {
            get { return TextArea.Document; }
            set { TextArea.Document = value; }
        }

        public string Text
        {
            get { return Document.Text; }
            set { Document.Text = value; }
        }

        public bool ShowLineNumbers
        {
            get { return TextArea.ShowLineNumbers; }
            set { TextArea.ShowLineNumbers = value; }
        }

        /// <summary>
        /// The highlighting definition of the text (kept with the editor; the TextBox draws one colour).
        /// </summary>
        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return TextArea.View;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            TextArea.View.Measure(constraint);
            return TextArea.View.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            TextArea.View.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }
}
