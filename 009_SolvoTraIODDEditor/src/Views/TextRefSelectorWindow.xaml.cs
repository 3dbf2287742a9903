/*
 * Lets the user pick one entry from the primary language's external text collection and hands it
 * back as a text reference. The constructor loads the entries into the list and binds the filter
 * control to it. Double-clicking an entry or pressing the select button builds the reference from
 * the selected key and value, sets a true dialog result and closes the window. Callers read
 * SelectedTextReference after a true result.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Views
{
	public partial class TextRefSelectorWindow : Window
	{
		public TextRef_t SelectedTextReference { get; protected set; }

		public TextRefSelectorWindow()
		{
			InitializeComponent();

			InitializeListView();

			SetDefaultFilter();
		}

		private void SetDefaultFilter()
		{
			// Matches only the entry's value, anywhere and ignoring case, so "temp" keeps a value
			// "Max Temperature" but never matches on the key.
			FilterListView.ModelFilter = (x, s) =>
			{
				KeyValuePair<string, string> kvp = (KeyValuePair<string, string>)x;

				if (kvp.Value.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return true;
				}

				return false;
			};
		}

		private void InitializeListView()
		{
			var textCol = IOLinkDeviceDescriptionBase_t.ExternalTextCollection;
			// With no collection or no primary language, the list gets no items and the filter is
			// never bound to it.
			if (textCol == null)
				return;

			var primaryLang = textCol.PrimaryLanguage;
			if (primaryLang == null)
				return;

			Dictionary<string, string> textSource = primaryLang.TextCollection.ToDictionary(entry => entry.Key, entry => entry.Value);

			this.ListViewTexts.ItemsSource = textSource;
			this.FilterListView.SetDataGrid(this.ListViewTexts);
		}

		private void ListViewTexts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// A double-click with nothing selected does nothing and leaves the window open.
			if (this.ListViewTexts.SelectedItem is KeyValuePair<string, string> kvp)
			{
				this.SelectedTextReference = new TextRef_t(kvp.Key, kvp.Value);
				this.DialogResult = true;
				this.Close();
			}
		}

		private void ButtonClose_Click(object sender, RoutedEventArgs e)
		{
			// Cancelling leaves SelectedTextReference unchanged.
			this.DialogResult = false;
			this.Close();
		}

		private void ButtonSelect_Click(object sender, RoutedEventArgs e)
		{
			if (this.ListViewTexts.SelectedItem is KeyValuePair<string, string> kvp)
			{
				this.SelectedTextReference = new TextRef_t(kvp.Key, kvp.Value);
				this.DialogResult = true;
				this.Close();
			}
			else
			{
				// Without a selection the window stays open after the warning.
				MessageBox.Show("Please select a text to reference first.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}
	}
}
