/*
 * Code-behind for a WPF control that edits the multilingual text table of an IO-Link device
 * description. Each grid row holds a text id and a dictionary of values keyed by language code,
 * with "EN" as the primary language. SetExternalTextCollection loads rows from a model, and
 * UpdateExternalTextCollection rebuilds them from text references while keeping existing
 * translations. The ExternalTextCollection property builds a fresh model from the rows. Grid
 * columns bind to Values[code] and are added or removed as language checkboxes change, and edits
 * raise TextIdChanged, TextChanged and TypeChanged. The rows and the static
 * IOLinkDeviceDescriptionBase_t.ExternalTextCollection are both kept in step on update and on
 * English edits, and a language can be exported to or imported from a CSV file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using IColor = System.Drawing.Color;

namespace SolvoTra.IODD_Editor.Views
{
    public partial class LanguageView : ICheckable
    {
        /// <summary>
        /// Guards _textCollection and _supportedLanguages in the model methods, Reset and the
        /// ExternalTextCollection getter; the UI event handlers change the same lists without
        /// taking it.
        /// </summary>
        private object _objectLock = new object();
        #region Inner Class

        /// <summary>
        /// One grid row: a text id plus its texts keyed by the string form of Languages. Both
        /// constructors seed "EN", and later code reads Values["EN"] through the indexer on that
        /// assumption.
        /// </summary>
        private class ExpandableObject
        {
            public string Key { get; set; }

            public IColor Color => IColor.Red;

            public Dictionary<string, string> Values { get; set; } = new System.Collections.Generic.Dictionary<string, string>();

            public ExpandableObject(TextRef_t textRef)
            {
                Key = textRef.TextId;
                Values.Add("EN", textRef.Value);
            }

            public ExpandableObject(string key, string value)
            {
                Key = key;
                Values.Add("EN", value);
            }
        }

        /// <summary>
        /// One entry in the language list. IsChecked decides whether the language's grid column
        /// exists and whether the search filter looks at its values.
        /// </summary>
        private class SupportedLanguage_t
        {
            public Languages Lang { get; protected set; }
            public bool IsChecked { get; set; }

            /// <summary>
            /// Also used as the column header text, and GetDataGridColumn finds a column again by
            /// comparing its header to this string, so header and Name must be built the same way.
            /// </summary>
            public string Name => $"{Utility.GetEnumDescription(Lang)} ({Lang})";

            public SupportedLanguage_t(Languages lang)
            {
                Lang = lang;
            }
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Raised with the old text id first and the replacement id second, both on a key edit and
        /// when a merge drops a duplicate row.
        /// </summary>
        public delegate void OnTextIdChanged(string textId, string newValue);
        /// <summary>
        /// Raised with the text id and its new English text after a committed English cell edit.
        /// </summary>
        public delegate void OnTextChanged(string textId, string newValue);
        #endregion

        #region Fields

        public event OnTextIdChanged TextIdChanged;
        public event OnTextChanged TextChanged;
        /// <summary>
        /// Raised with ExternalTextCollectionChangedEventArgs after committed key or English edits,
        /// after a merge, and whenever the grid loses focus.
        /// </summary>
        public event EventHandler<CheckerEventArgs> TypeChanged;

        /// <summary>
        /// Code of the language most recently added through the dialog; the CSV import sets it to
        /// "" before opening the dialog and reads "" afterwards as a cancelled choice.
        /// </summary>
        private string _lastlyAddedLang = null;

        /// <summary>
        /// Non-English languages only in the load path: SetExternalTextCollection skips EN, and the
        /// EN column is created separately in the constructor.
        /// </summary>
        private readonly ObservableCollection<SupportedLanguage_t> _supportedLanguages = new ObservableCollection<SupportedLanguage_t>();
        private readonly List<ExpandableObject> _textCollection = new System.Collections.Generic.List<ExpandableObject>();
        /// <summary>
        /// True only while the CSV import runs the new-language dialog; it hides the copy option
        /// and makes the click handler leave the rows alone so the import can add the values
        /// itself.
        /// </summary>
        private bool _hideCopyFrom = false;

        #endregion
        #region Properties
        /// <summary>
        /// Builds a new model on each read. The primary language takes every row's "EN" text, then
        /// one Language_t per listed language gets every key, with an empty string where a row has
        /// no value. Example: two rows and DE listed give two languages, each with two keys.
        /// </summary>
        public ExternalTextCollection_t ExternalTextCollection
        {
            get
            {
                lock (_objectLock)
                {
                    ExternalTextCollection_t externalTextCollection = new ExternalTextCollection_t { PrimaryLanguage = new Language_t() };
                    foreach (ExpandableObject expandableObject in _textCollection)
                    {
                        if (expandableObject.Values.TryGetValue("EN", out string value))
                        {
                            externalTextCollection.PrimaryLanguage.TextCollection.Add(expandableObject.Key, value);
                        }
                        else
                        {
                            externalTextCollection.PrimaryLanguage.TextCollection.Add(expandableObject.Key, string.Empty);
                        }
                    }
                    // The primary language is also put first in Languages, so the list holds one
                    // more entry than _supportedLanguages.
                    externalTextCollection.Languages.Add(externalTextCollection.PrimaryLanguage);

                    foreach (SupportedLanguage_t supportedLanguage in _supportedLanguages)
                    {
                        Language_t language = new Language_t { Language = supportedLanguage.Lang };
                        foreach (ExpandableObject expandableObject in _textCollection)
                        {
                            if (expandableObject.Values.TryGetValue(supportedLanguage.Lang.ToString(), out string value))
                            {
                                language.TextCollection.Add(expandableObject.Key, value);
                            }
                            else
                            {
                                language.TextCollection.Add(expandableObject.Key, string.Empty);
                            }
                        }
                        externalTextCollection.Languages.Add(language);
                    }

                    return externalTextCollection;
                }

            }
        }

        #endregion
        #region IODD Model


        /// <summary>
        /// Replaces the whole view content. Reset clears columns and lists, then one row is made
        /// per primary text. For each non-English language, every row first gets an empty value so
        /// the key exists even where the language lacks that text. Matching ids are then
        /// overwritten, and ids absent from the primary texts are ignored. No language columns are
        /// added here; a column only appears once its checkbox is checked. A null model leaves the
        /// view unchanged.
        /// </summary>
        public void SetExternalTextCollection(ExternalTextCollection_t externalTextCollection)
        {
            if (externalTextCollection == null)
                return;

            lock (_objectLock)
            {
                Reset();
                foreach (KeyValuePair<string, string> pair in externalTextCollection.PrimaryLanguage.TextCollection)
                {
                    _textCollection.Add(new ExpandableObject(pair.Key, pair.Value));
                }

                foreach (Language_t language in externalTextCollection.Languages)
                {
                    if (language.Language != Languages.EN)
                    {
                        SupportedLanguage_t supportedLanguage = new SupportedLanguage_t(language.Language);
                        _textCollection.ForEach(x => x.Values.Add(supportedLanguage.Lang.ToString(), string.Empty));
                        foreach (var item in language.TextCollection)
                        {
                            ExpandableObject expandableObject = _textCollection.Find(x => x.Key == item.Key);
                            if (expandableObject != null)
                                expandableObject.Values[supportedLanguage.Lang.ToString()] = item.Value;
                        }
                        _supportedLanguages.Add(supportedLanguage);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows in the order of textRefs. A row whose id already existed is reused, so
        /// its translations survive and only "EN" is replaced. A new id gets an empty value for
        /// every listed language, and rows whose id is not in textRefs are dropped. The static
        /// primary text collection is rewritten in the same pass. Nothing happens when textRefs or
        /// the static collection is null.
        /// </summary>
        public void UpdateExternalTextCollection(List<TextRef_t> textRefs)
        {
            if (textRefs == null || IOLinkDeviceDescriptionBase_t.ExternalTextCollection == null)
                return;
            lock (_objectLock)
            {
                // Copied before clearing, because old rows are looked up after _textCollection has
                // been emptied.
                List<ExpandableObject> oldItems = _textCollection.ToList();
                _textCollection.Clear();
                IOLinkDeviceDescriptionBase_t.ExternalTextCollection.PrimaryLanguage.TextCollection.Clear();
                for (int i = 0; i < textRefs.Count; i++)
                {
                    ExpandableObject expandableObject = oldItems.Find(x => x.Key == textRefs[i].TextId);
                    if (expandableObject != null)
                    {
                        expandableObject.Values["EN"] = textRefs[i].Value;
                        _textCollection.Add(expandableObject);
                    }
                    else
                    {
                        ExpandableObject newItem = new ExpandableObject(textRefs[i]);
                        if (textRefs[i].Value != null)
                            newItem.Values["EN"] = textRefs[i].Value;
                        foreach (var item in _supportedLanguages)
                            newItem.Values.Add(item.Lang.ToString(), string.Empty);
                        _textCollection.Add(newItem);
                    }

                    IOLinkDeviceDescriptionBase_t.ExternalTextCollection.PrimaryLanguage.TextCollection.Add(textRefs[i].TextId, textRefs[i].Value);
                }

                //Restore DatagridLanguageView after update, since it is not automatically refreshed
                DatagridLanguage.ItemsSource = null;
                DatagridLanguage.ItemsSource = _textCollection;
                SearchTextBoxTexts.SetDataGrid(DatagridLanguage);
            }
        }

        #endregion

        /// <summary>
        /// The English column is added once here and is never removed later, because
        /// RemoveSupportedLanguageDataGridColumns skips EN; its visibility is switched by the
        /// English checkbox instead.
        /// </summary>
        public LanguageView()
        {
            InitializeComponent();
            DatagridLanguage.ItemsSource = _textCollection;
            ListViewSupportedLanguages.ItemsSource = _supportedLanguages;
            SearchTextBoxTexts.SetDataGrid(DatagridLanguage);
            SetModelFilter();


            AddLanguageGridColumn(new SupportedLanguage_t(Languages.EN));
        }

        /// <summary>
        /// Columns are removed before the language list is cleared, because the removal walks
        /// _supportedLanguages to find the headers.
        /// </summary>
        public void Reset()
        {
            lock (_objectLock)
            {
                RemoveSupportedLanguageDataGridColumns();
                _supportedLanguages.Clear();
                _textCollection.Clear();
                SearchTextBoxTexts.ClearSearch();

                //Restore DatagridLanguageView after update, since it is not automatically refreshed
                DatagridLanguage.ItemsSource = null;
                DatagridLanguage.ItemsSource = _textCollection;
                SearchTextBoxTexts.SetDataGrid(DatagridLanguage);
            }
        }

        /// <summary>
        /// Groups rows by their English text. In each group of two or more, the first row in
        /// collection order is kept and every other row is removed, with TextIdChanged raised as
        /// (removed id, kept id) so references can be redirected. Example: A="On", B="Off", C="On"
        /// removes C and raises ("C", "A").
        /// </summary>
        private void MergeIdenticalTexts(out string dumpLog)
        {
            IEnumerable<IGrouping<string, ExpandableObject>> expandableObjectCollection = from x in _textCollection group x by x.Values[Languages.EN.ToString()] into g where g.Count() > 1 select g;
            StringBuilder sb = new StringBuilder();
            dumpLog = string.Empty;
            foreach (var col in expandableObjectCollection)
            {
                int i = 0;
                ExpandableObject replacedExpandableObject = null;
                foreach (var item in col)
                {
                    if (i > 0)
                    {
                        _textCollection.Remove(item);
                        TextIdChanged?.Invoke(item.Key, replacedExpandableObject.Key);
                    }
                    else
                    {
                        replacedExpandableObject = item;
                    }
                    i++;
                }
            }
            dumpLog = sb.ToString();
        }

        /// <summary>
        /// Search filter: non-row items are hidden and an empty search shows every row. Ids are
        /// searched only while CheckBoxShowKey is checked. After that English and each checked
        /// language are searched case-insensitively for a substring, so "temp" matches an English
        /// "Temperature".
        /// </summary>
        private void SetModelFilter()
        {
            SearchTextBoxTexts.ModelFilter = (x, s) =>
            {
                if (!(x is ExpandableObject expandableObject))
                    return false;
                if (string.IsNullOrEmpty(s))
                    return true;

                if (CheckBoxShowKey.IsChecked == true)
                    if (expandableObject.Key.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0)
                        return true;

                List<SupportedLanguage_t> supportedLanguages = _supportedLanguages.ToList();
                // English is added to a copy, already checked, because it is not held in
                // _supportedLanguages but must always be searched.
                supportedLanguages.Add(new SupportedLanguage_t(Languages.EN) { IsChecked = true });

                string value = string.Empty;
                foreach (SupportedLanguage_t supportedLanguage in supportedLanguages)
                {
                    string lang = supportedLanguage.Lang.ToString();
                    if (supportedLanguage.IsChecked)
                        if (expandableObject.Values.TryGetValue(lang, out value))
                            if (value.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0)
                                return true;
                }

                return false;
            };
        }

        /// <summary>
        /// Returns the first column whose header equals the language's Name, or null when there is
        /// none; language columns get their header from AddLanguageGridColumn.
        /// </summary>
        private DataGridColumn GetDataGridColumn(SupportedLanguage_t lang)
        {
            DataGridColumn col = null;
            foreach (DataGridColumn column in DatagridLanguage.Columns)
            {
                if (column.Header.Equals(lang.Name))
                {
                    col = column;
                    break;
                }
            }

            return col;
        }

        /// <summary>
        /// Removes the column of each listed non-English language; HideLanguageGridColumn ignores
        /// languages that have no column.
        /// </summary>
        private void RemoveSupportedLanguageDataGridColumns()
        {
            foreach (LanguageView.SupportedLanguage_t supportedLanguage in this._supportedLanguages)
            {
                if ((supportedLanguage.Lang != Languages.EN))
                {
                    this.HideLanguageGridColumn(supportedLanguage);
                }
            }
        }

        /// <summary>
        /// Looks a column up by language. A header that is a Grid is matched by the text of its
        /// first TextBlock child, ignoring case, and other headers are compared directly with Name.
        /// Returns null when nothing matches; the English visibility handlers use it.
        /// </summary>
        private DataGridColumn GetDataGridColumn(Languages lang)
        {
            DataGridColumn col = null;
            SupportedLanguage_t supportedLanguage = new SupportedLanguage_t(lang);

            foreach (DataGridColumn column in DatagridLanguage.Columns)
            {
                if (column.Header is Grid grid)
                {
                    if (grid.Children.Count <= 0)
                        continue;

                    if (grid.Children[0] is TextBlock txtBx)
                    {
                        if (txtBx.Text.Equals(supportedLanguage.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            col = column;
                            break;
                        }
                    }
                }
                else if (column.Header.Equals(supportedLanguage.Name))
                {
                    col = column;
                    break;
                }
            }

            return col;
        }

        #region Event Handler
        /// <summary>
        /// Shows the key column; the filter also searches ids only while this box is checked.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            DataColumnKey.Visibility = Visibility.Visible;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            DataColumnKey.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The dialog receives the codes already listed. On OK the new language is added checked.
        /// Outside import mode every row gets a value under the new code, either copied from the
        /// chosen source language or empty.
        /// </summary>
        private void ButtonNewLanguage_Click(object sender, RoutedEventArgs e)
        {
            NewLanguageDialogWindow dlg = new NewLanguageDialogWindow(_supportedLanguages.Select(o => o.Lang).ToList(), this._hideCopyFrom);
            var result = dlg.ShowDialog();
            if (result == true)
            {
                SupportedLanguage_t supportedLanguage = new SupportedLanguage_t(dlg.SelectedLanguage) { IsChecked = true };
                if (this._hideCopyFrom == false)
                {
                    foreach (ExpandableObject expandableObject in _textCollection)
                    {
                        if (dlg.CopyValues)
                        {
                            // The source value is read through the indexer, so every row must
                            // already hold the source language's code.
                            expandableObject.Values.Add(supportedLanguage.Lang.ToString(), expandableObject.Values[dlg.CopyLanguageValues.ToString()]);
                        }
                        else
                        {
                            expandableObject.Values.Add(supportedLanguage.Lang.ToString(), string.Empty);
                        }
                    }
                }
                _supportedLanguages.Add(supportedLanguage);
                this._lastlyAddedLang = supportedLanguage.Lang.ToString();
            }
        }

        /// <summary>
        /// A column exists only for a checked language, so it is removed only then. The code is
        /// then dropped from every row before the list entry goes.
        /// </summary>
        private void ButtonRemoveLanguage_Click(object sender, RoutedEventArgs e)
        {
            SupportedLanguage_t lang = ListViewSupportedLanguages.SelectedItem as SupportedLanguage_t;
            if (lang != null)
            {
                if (lang.IsChecked)
                    HideLanguageGridColumn(lang);

                foreach (var expandableObject in _textCollection)
                {
                    expandableObject.Values.Remove(lang.Lang.ToString());
                }

                _supportedLanguages.Remove(lang);
            }
        }

        /// <summary>
        /// Fires when a language's checkbox in the list is checked; the checkbox's DataContext is
        /// the list entry.
        /// </summary>
        private void CheckBox_LanguageSelected(object sender, RoutedEventArgs e)
        {
            SupportedLanguage_t supportedLanguage = (sender as CheckBox).DataContext as SupportedLanguage_t;
            AddLanguageGridColumn(supportedLanguage);
        }

        /// <summary>
        /// Each column is 200 pixels wide and bound to Values[code]. CellEditEnding compares this
        /// exact path string to recognise the English column.
        /// </summary>
        private void AddLanguageGridColumn(SupportedLanguage_t supportedLanguage, bool readOnly = false)
        {
            DataGridTextColumn column = new DataGridTextColumn
            {
                Header = supportedLanguage.Name,
                Width = new DataGridLength(200, DataGridLengthUnitType.Pixel),
                IsReadOnly = readOnly,
                Binding = new System.Windows.Data.Binding( string.Format("Values[{0}]", supportedLanguage.Lang.ToString()))
            };
            DatagridLanguage.Columns.Add(column);
        }

        /// <summary>
        /// Null entries and languages without a column are ignored.
        /// </summary>
        private void HideLanguageGridColumn(SupportedLanguage_t supportedLanguage)
        {
            if (supportedLanguage != null)
            {
                DataGridColumn col = GetDataGridColumn(supportedLanguage);
                if (col != null)
                {
                    DatagridLanguage.Columns.Remove(col);
                }
            }
        }

        private void CheckBox_LanguageUnselected(object sender, RoutedEventArgs e)
        {
            SupportedLanguage_t supportedLanguage = (sender as CheckBox).DataContext as SupportedLanguage_t;
            HideLanguageGridColumn(supportedLanguage);
        }

        /// <summary>
        /// Reports a change whenever the grid loses focus, whether or not anything was edited.
        /// </summary>
        private void DatagridLanguage_LostFocus(object sender, RoutedEventArgs e)
        {
            this.TypeChanged?.Invoke(new object(), CheckerEventArgs.ExternalTextCollectionChangedEventArgs);
        }

        /// <summary>
        /// Makes the English column visible; it is found through GetDataGridColumn because it is
        /// not tracked in _supportedLanguages.
        /// </summary>
        private void CheckBoxEnglishLanguageVisible_Checked(object sender, RoutedEventArgs e)
        {
            DataGridColumn columnToHide = GetDataGridColumn(Languages.EN);
            if (columnToHide != null)
            {
                columnToHide.Visibility = Visibility.Visible;
            }
        }

        private void CheckBoxEnglishLanguageVisible_Unchecked(object sender, RoutedEventArgs e)
        {
            DataGridColumn columnToHide = GetDataGridColumn(Languages.EN);
            if (columnToHide != null)
            {
                columnToHide.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Checking the box here fires its Checked handler, so the English column starts visible.
        /// </summary>
        private void UserControl_Initialized(object sender, EventArgs e)
        {
            CheckBoxEnglishLanguageVisible.IsChecked = true;
        }

        /// <summary>
        /// Acts only on commits, and the row is taken from the grid's Items by row index. The
        /// binding has not written the new value yet, so the row still holds the old id or text
        /// here. A key edit is rejected when another row already uses the new id: the box is reset
        /// to the old id before the commit. Otherwise TextIdChanged(old, new) is raised. An English
        /// edit updates the static primary dictionary when it holds the id, then raises
        /// TextChanged.
        /// </summary>
        private void DatagridLanguage_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit)
            {
                if (e.Column is DataGridBoundColumn dataGridBoundColumn)
                {
                    var dataGridColumnPath = (dataGridBoundColumn.Binding as System.Windows.Data.Binding).Path.Path;
                    int rowIndex = e.Row.GetIndex();
                    var expandableObject = DatagridLanguage.Items[rowIndex] as ExpandableObject;
                    if (dataGridColumnPath == "Key")
                    {
                        string newText = (e.EditingElement as TextBox).Text;
                        if (!newText.Equals(expandableObject.Key)) // oldText != newText
                        {
                            if (_textCollection.Exists(item => item.Key.Equals(newText)))
                            {
                                MessageBox.Show("The new Key (" + newText + ") already exists in the text reference collection, please provide a unique Key.");
                                var box = (e.EditingElement as TextBox);
                                box.Text = expandableObject.Key;
                                return;
                            }

                            TextIdChanged?.Invoke(expandableObject.Key, newText);
                            this.TypeChanged?.Invoke(new object(), CheckerEventArgs.ExternalTextCollectionChangedEventArgs);
                        }
                    }
                    else if (dataGridColumnPath == string.Format("Values[{0}]", Languages.EN))
                    {
                        string newText = (e.EditingElement as TextBox).Text;
                        if (!newText.Equals(expandableObject.Values[Languages.EN.ToString()])) // oldText != newText
                        {
                            if (IOLinkDeviceDescriptionBase_t.ExternalTextCollection.PrimaryLanguage.TextCollection.ContainsKey(expandableObject.Key))
                            {
                                IOLinkDeviceDescriptionBase_t.ExternalTextCollection.PrimaryLanguage.TextCollection[expandableObject.Key] = newText;
                            }

                            TextChanged?.Invoke(expandableObject.Key, newText);
                            this.TypeChanged?.Invoke(new object(), CheckerEventArgs.ExternalTextCollectionChangedEventArgs);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the merge only after the user confirms with Yes.
        /// </summary>
        private void MergeTextsButton_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show("Are you sure to merge the same texts to the same id?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                this.MergeIdenticalTexts(out string outputDumpLog);
                this.TypeChanged?.Invoke(new object(), CheckerEventArgs.ExternalTextCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Imports one language from CSV. The file is split on both CR and LF characters and blank
        /// lines are dropped, so CRLF endings leave no empty rows. The new-language dialog then
        /// runs in import mode, and the import stops if no language was chosen. Each row receives
        /// the matched translation under the new code, or an empty string plus an entry in the
        /// not-found report.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var fileChoserDialog = new Microsoft.Win32.OpenFileDialog();
            fileChoserDialog.Title = "Export language translation .csv file.";
            fileChoserDialog.CheckFileExists = true;
            fileChoserDialog.DefaultExt = "csv";
            fileChoserDialog.Filter = "CSV files (*.csv)|*csv";
            fileChoserDialog.RestoreDirectory = true;

            if (fileChoserDialog.ShowDialog() == true)
            {
                string fileContent = "";
                try
                {
                    fileContent = File.ReadAllText(fileChoserDialog.FileName);
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Could not open the selected file. Error message: " + exc.Message, "Could not open file.", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                var rowList = fileContent.Split(Environment.NewLine.ToCharArray()).ToList();
                rowList.RemoveAll(String.IsNullOrWhiteSpace);

                _lastlyAddedLang = "";
                _hideCopyFrom = true;
                ButtonNewLanguage_Click(sender, e);
                _hideCopyFrom = false;

                if (_lastlyAddedLang == "")
                {
                    MessageBox.Show("Importing a language .csv file failed. You did not choose language.", "Importing language failed.", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                int notFoundEntriesCount = 0;
                string notFoundEntriesMessage = "";

                foreach (var expandableObject in _textCollection)
                {
                    bool found = false;
                    for (int i = 0; i < rowList.Count; i++)
                    {
                        // The current culture's list separator, ";" or "," for example, is the
                        // same one the export writes, so import and export must run under the same
                        // setting.
                        string listSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                        // The first test matches "id<sep>English<sep>" and takes the rest of the
                        // line. Because the prefix is built the same way as the export line, it
                        // still matches when the English text itself contains the separator.
                        // Example with ";": row T1/"Speed" and line "T1;Speed;Geschwindigkeit"
                        // gives "Geschwindigkeit".
                        string rowPrefix = expandableObject.Key + listSeparator + expandableObject.Values["EN"] + listSeparator;
                        if (rowList[i].StartsWith(rowPrefix, StringComparison.Ordinal))
                        {
                            expandableObject.Values.Add(this._lastlyAddedLang, rowList[i].Substring(rowPrefix.Length));
                            found = true;
                            break;
                        }
                        // The second test splits the line and matches the id alone, taking the
                        // third field. This catches lines whose English text differs from the
                        // current row: "T1;Old;X" yields "X".
                        var rowData = rowList[i].Split(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator.ToCharArray());
                        if (rowData.Length >= 3 && expandableObject.Key == rowData[0])
                        {
                            expandableObject.Values.Add(this._lastlyAddedLang, rowData[2]);
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        notFoundEntriesMessage += expandableObject.Values["EN"] + " (" + expandableObject.Key + ")" + Environment.NewLine;
                        notFoundEntriesCount++;
                        expandableObject.Values.Add(this._lastlyAddedLang, "");
                    }
                }

                if (notFoundEntriesCount != 0)
                {
                    MessageBox.Show("Total of " + notFoundEntriesCount.ToString() + " entries are not found in the .csv file. " + Environment.NewLine + " The not found keys are: " + Environment.NewLine + notFoundEntriesMessage, "Importing language information", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

            }
        }

        /// <summary>
        /// Exports the English texts for translation. It writes a header line, then one line per
        /// primary text as "id&lt;sep&gt;English&lt;sep&gt;", leaving the third column empty for
        /// the translator. The texts come from the ExternalTextCollection getter, so they reflect
        /// the current rows. Values are written without quoting, and the import's prefix match
        /// relies on that same layout.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            System.Text.StringBuilder fileContent = new StringBuilder();
            fileContent.AppendLine("Key" + System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator + "English" + System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator + "Translation");

            foreach (var text in ExternalTextCollection.PrimaryLanguage.TextCollection)
            {
                fileContent.AppendLine(text.Key + System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator + text.Value + System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator);
            }

            var saveDialog = new Microsoft.Win32.SaveFileDialog();
            saveDialog.Title = "Export language for translation to .csv file.";
            saveDialog.CheckPathExists = true;
            saveDialog.DefaultExt = "csv";
            saveDialog.Filter = "CSV files (*.csv)|*csv";
            saveDialog.RestoreDirectory = true;
            if (saveDialog.ShowDialog() == true)
            {
                try
                {
                    File.WriteAllText(saveDialog.FileName, fileContent.ToString());
                }
                catch (Exception exc)
                {
                    MessageBox.Show("The file could not be saved. Error message: " + exc.Message, "File could not be saved.", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // Shown only when writing succeeded; a failed write returns after its error
                // message.
                MessageBox.Show("File was saved to chosen location. Fill the third column (translation). Language should be specified during import. One file represents one language translation. Export multiple times, or make copies on PC to translate more. ", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        #endregion
    }
}
