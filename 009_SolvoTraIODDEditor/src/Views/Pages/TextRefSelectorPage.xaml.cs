/*
 * Shows the primary-language external texts of the device description as key/value rows. The list
 * can be narrowed with a case-insensitive filter on key or text. The chosen entry is written back
 * into the TextRefTextBox passed to the constructor. Double-clicking a row or pressing Select
 * builds a TextRef_t from the pair, hands it to the text box, and then navigates back when there
 * is a page to return to.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.User_Controls;
using SolvoTra.IODD_Editor.Classes;

using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaction logic for TextRefSelectorPage.xaml
    /// </summary>
    public partial class TextRefSelectorPage : Page
    {
        #region Members

        /// <summary>
        /// Receives the selected reference; it is required, so the constructor throws
        /// ArgumentNullException before any UI is built.
        /// </summary>
        public readonly TextRefTextBox _textRefTextBox;

        #endregion

        #region Constructors

        public TextRefSelectorPage(TextRefTextBox textRefTextBox)
        {
            if (textRefTextBox == null) throw new ArgumentNullException(nameof(textRefTextBox));
            _textRefTextBox = textRefTextBox;
            // Must run before InitializeListView and SetDefaultFilter, because ListViewTexts and
            // FilterListView are created by the XAML initialization.
            InitializeComponent();
            InitializeListView();
            SetDefaultFilter();
        }

        #endregion

        #region Private methods

        private void SetDefaultFilter()
        {
            // A row matches when the search string appears anywhere in the key or in the text,
            // ignoring case, so "temp" matches a key containing "Temp".
            FilterListView.ModelFilter = delegate (object x, string s)
            {
                KeyValuePair<string, string> textPair = (KeyValuePair<string, string>)x;
                return (bool)(textPair.Key.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    textPair.Value.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0
                );
            };
        }

        private void InitializeListView()
        {
            // Without an external text collection or primary language, the grid stays empty and
            // FilterListView is never bound to it.
            if( IOLinkDeviceDescriptionBase_t.ExternalTextCollection != null && IOLinkDeviceDescriptionBase_t.ExternalTextCollection.PrimaryLanguage != null )
            {
                // Copies the texts into a new Dictionary, so the grid shows the texts as they were
                // when the page opened; ToDictionary throws if two entries share a key.
                Dictionary<string, string> textDict = IOLinkDeviceDescriptionBase_t.ExternalTextCollection.PrimaryLanguage.TextCollection.ToDictionary(entry => entry.Key, entry => entry.Value);

                ListViewTexts.ItemsSource = textDict;
                FilterListView.SetDataGrid(ListViewTexts);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Unlike the Select button, a double-click with no selected pair does nothing and shows no
        /// warning.
        /// </summary>
        private void ListViewTexts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if( ListViewTexts.SelectedItem is KeyValuePair<string, string> kvp )
            {
                TextRef_t textRef = new TextRef_t(kvp.Key, kvp.Value);
                _textRefTextBox.SetTextRef(textRef);

                // When the page is hosted without navigation history, it stays open after the text
                // box has been updated.
                if (NavigationService != null && NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            if (ListViewTexts.SelectedItem is KeyValuePair<string, string> kvp)
            {
                TextRef_t textRef = new TextRef_t(kvp.Key, kvp.Value);
                _textRefTextBox.SetTextRef(textRef);

                if (NavigationService != null && NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
            else
            {
                MessageBox.Show("Please select a text to reference first.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        #endregion
    }
}
