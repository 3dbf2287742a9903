// Stand-in for AvalonEdit's SearchPanel (the AvalonEdit library is not available here): Ctrl+F opens a
// small search box over the editor; Enter selects the next match (case-insensitive), Escape closes it.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ICSharpCode.AvalonEdit.Search
{
    /// <summary>
    /// Search box of a text editor.
    /// </summary>
    public class SearchPanel
    {
        private readonly TextEditor _editor;
        private readonly TextBox _searchBox = new TextBox { MinWidth = 160 };
        private readonly Popup _popup;

        private SearchPanel(TextEditor editor)
        {
            _editor = editor;
            _popup = new Popup { Child = _searchBox, PlacementTarget = editor, Placement = PlacementMode.Top, StaysOpen = false };
            _searchBox.KeyDown += SearchBox_KeyDown;
            editor.CommandBindings.Add(new CommandBinding(ApplicationCommands.Find, (sender, e) => Open()));
        }

        public static SearchPanel Install(TextEditor editor)
        {
            if (editor == null) throw new ArgumentNullException("editor");
            return new SearchPanel(editor);
        }

        public void Open()
        {
            _popup.IsOpen = true;
            _searchBox.SelectAll();
            _searchBox.Focus();
        }

        /// <summary>
        /// Selects the next occurrence of the text after the current selection, from the start again at the end.
        /// </summary>
        public bool FindNext(string text)
        {
            TextBox box = _editor.TextArea.Box;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            int from = Math.Min(box.SelectionStart + box.SelectionLength, box.Text.Length);
            int index = box.Text.IndexOf(text, from, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                index = box.Text.IndexOf(text, 0, StringComparison.OrdinalIgnoreCase);
            }
            if (index < 0)
            {
                return false;
            }
            box.Select(index, text.Length);
            return true;
        }

        private void SearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                FindNext(_searchBox.Text);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                _popup.IsOpen = false;
                _editor.TextArea.Box.Focus();
                e.Handled = true;
            }
        }
    }
}
