/*
 * Runs the checker configuration screen. It turns the CheckerSettings lookup tables into two
 * bindable lists of rule rows and property rows, and lets the user edit them in place, through
 * range dialogs, or as JSON text in an AvalonEdit editor. RefreshSettings builds the row lists
 * from the settings. UpdateSettings goes the other way: it rebuilds the settings and their
 * JsonSettings from the rows, hands the result to each static checker, saves it to the user's
 * settings path and reloads the editor text. The edit handlers and buttons end in UpdateSettings,
 * so the two row collections are the working copy that each save starts from. SetupTextEditor has
 * to run before any UpdateSettings call, because that method uses the folding objects it creates.
 */
using IODD_Editor;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Indentation;
using ICSharpCode.AvalonEdit.Search;
using System;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.Common.Utility.Extensions;
using SolvoTra.IODD_Editor;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Windows.Media;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for CheckerSettingsView.xaml
    /// </summary>
    public partial class CheckerSettingsView : UserControl
    {
        /// <summary>
        /// Starts as a plain new CheckerSettings, so members that read it have an object before one
        /// is assigned through the property.
        /// </summary>
        private CheckerSettings _checkerSettings = new CheckerSettings();
        /// <summary>
        /// Rebuilt each time a non-null CheckerSettings is assigned, and then made the control's
        /// DataContext.
        /// </summary>
        private CheckerSettingsViewModel_t _checkerSettingsViewModel;
        /// <summary>
        /// Bound to ItemsControlRulesForIssues. RefreshSettings replaces it with a new collection,
        /// and UpdateSettings reads it back when rebuilding the rules.
        /// </summary>
        private ObservableCollection<RuleProperty_t> _issueRuleList = new ObservableCollection<RuleProperty_t>();
        /// <summary>
        /// Holds the regular expression rows, then the maximum value rows, then the allowed range
        /// rows. It is bound to ItemsControlProperties and read by UpdateSettings, the range
        /// buttons and the focus handlers.
        /// </summary>
        private ObservableCollection<BaseProperty_t> _propertiesList = new ObservableCollection<BaseProperty_t>();
        /// <summary>
        /// Snapshot of a combo box's SelectedIndex taken on focus, so ComboBox_LostFocus can tell
        /// whether the selection changed.
        /// </summary>
        private int _displayFormatSelectedIndex;
        /// <summary>
        /// Snapshot of a text box's text taken on focus, compared on losing focus to decide whether
        /// to save.
        /// </summary>
        private string _textBoxEditingText;
        private bool _advancedSettingsToggle;
        /// <summary>
        /// Created in SetupTextEditor together with foldingManager, and run again by UpdateSettings
        /// each time the editor text is replaced.
        /// </summary>
        private BraceFoldingStrategy foldingStrategy;
        private FoldingManager foldingManager;

        /// <summary>
        /// Gets or sets the checker settings.
        /// </summary>
        /// <value>
        /// The checker settings.
        /// </value>
        public CheckerSettings CheckerSettings
        {
            // Null assignments are ignored, so the previous settings and view model stay in place.
            get => _checkerSettings; set
            {
                if (value != null)
                {
                    _checkerSettings = value;
                    // A fresh view model per assignment means the bindings see the new settings
                    // object.
                    this._checkerSettingsViewModel = new CheckerSettingsViewModel_t(_checkerSettings);
                    this.DataContext = this._checkerSettingsViewModel;
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is content not modified.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is content not modified; otherwise, <c>false</c>.
        /// </value>
        public bool IsContentNotModified {
            get
            {
                /* always return true as CheckerSettings are applied instantly */
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the settings changed.
        /// </summary>
        /// <value>
        /// The settings changed.
        /// </value>
        public Action<object, EventArgs> SettingsChanged { get; internal set; }

        /// <summary>
        /// Gets the user settings.
        /// </summary>
        /// <value>
        /// The user settings.
        /// </value>
        public UserSettings_t UserSettings
        {
            get
            {
                // Reads the shared application settings instance on every access rather than
                // keeping its own copy.
                return ApplicationSettings_t.GetInstance().UserSettings;
            }
        }
        /// <summary>
        /// Occurs when [checker settings changed].
        /// </summary>
        public event EventHandler<CheckerEventArgs> CheckerSettingsChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckerSettingsView"/> class.
        /// </summary>
        public CheckerSettingsView()
        {
            // InitializeComponent must come first because SetupTextEditor uses the TextEditor
            // element it creates.
            InitializeComponent();

            SetupTextEditor();

            // Binds the tab control to the view itself, separately from the view model that the
            // CheckerSettings setter puts in the control's own DataContext.
            TabControlCheckerSettings.DataContext = this;
        }

        /// <summary>
        /// Refreshes the settings.
        /// </summary>
        private void RefreshSettings()
        {

            // New collections are made instead of clearing the old ones, so the ItemsSource
            // assignments below are what bring them into the UI.
            _propertiesList = new ObservableCollection<BaseProperty_t>();
            _issueRuleList = new ObservableCollection<RuleProperty_t>();

            foreach (var rule in CheckerSettings.Rules.LookupTable)
            {
                // Each row carries its id, its current value and the id's enum description for
                // display.
                _issueRuleList.Add(new RuleProperty_t(rule.Key, rule.Value, rule.Key.GetEnumDescription()));
            }
            foreach (var property in CheckerSettings.RegularExpressions.LookupTable)
            {
                _propertiesList.Add(new RegularExpressionProperty_t(property.Key, property.Value, property.Key.GetEnumDescription()));
            }
            foreach (var property in CheckerSettings.UpperLimits.LookupTable)
            {
                _propertiesList.Add(new MaximumValueProperty_t(property.Key, property.Value, property.Key.GetEnumDescription()));
            }
            foreach (var property in CheckerSettings.AllowedEventRanges.LookupTable)
            {
                _propertiesList.Add(new AllowedRangeProperty_t(property.Key, property.Value, property.Key.GetEnumDescription()));
            }

            this.ItemsControlRulesForIssues.ItemsSource = _issueRuleList;
            this.ItemsControlProperties.ItemsSource = _propertiesList;

            // The search boxes are attached after the sources are set, so they filter the new
            // collections.
            SearchTextBoxProperties.SetItemsControl(this.ItemsControlProperties);
            SearchTextBoxRules.SetItemsControl(this.ItemsControlRulesForIssues);

            // The filters are installed again on every refresh.
            SetDefaultFilterRules();
            SetDefaultFilterProperties();
        }
        /// <summary>
        /// Deserializes the settings.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        private void DeserializeSettings(bool toDefault, string fileName)
        {
            // The reset path discards the current settings, builds the defaults through
            // SetNewCheckerSettings(true), then saves them with UpdateSettings.
            if(toDefault == true)
            {
                SetNewCheckerSettings(toDefault);
                UpdateSettings();
            }
            else // deserialize user settings
            {
                try
                {
                    // Reads the JSON from the editor text, not from the file.
                    String tmpJsonStr = TextEditor.Text;
                    JsonSettings tmpJsonSettings = JsonConvert.DeserializeObject<JsonSettings>(tmpJsonStr);
                    // If the text deserializes to null, the defaults are restored and saved, just
                    // as on a reset.
                    if (tmpJsonSettings == null)
                    {
                        SetNewCheckerSettings(true);
                        UpdateSettings();
                    }
                    else
                    {
                        // Only the JSON object is replaced here; the row values are copied from it
                        // in the finally block below.
                        CheckerSettings.JsonSettings = tmpJsonSettings;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged, and the finally block still runs with the JsonSettings
                    // already held. UpdateSettings last filled that object from the rows, so on a
                    // parse error the rows keep their values.
                    global::IODD_Editor.MainWindow.MessageLogger?.AddNotification(new UnhandledExceptionNotification_t(ex));
                }
                finally // update issue rules and paraemeters in UI
                {
                    // Both lists are taken before the closing UpdateSettings call, because that
                    // call replaces JsonSettings with a new object rebuilt from the rows.
                    List<KeyValuePair<IssueId, string>> tmpUserIssuesList = CheckerSettings.JsonSettings.issues.ToList();
                    List<KeyValuePair<PropertyId, string>> tmpUserPropertiesList = CheckerSettings.JsonSettings.properties.ToList();

                    foreach (RuleProperty_t r in _issueRuleList)
                    {
                        // Rows without an entry in the JSON keep their current type.
                        if (!tmpUserIssuesList.Exists(x => x.Key.Equals(r.Id))) continue;
                        KeyValuePair<IssueId, string> tmpRule = tmpUserIssuesList.Find(x => x.Key.Equals(r.Id));
                        IssueType tmpIssueType = IssueType.Disabled;
                        // Matches the enum names that UpdateSettings writes. Any other string, for
                        // example "error" in lower case, falls to the default branch and leaves
                        // the rule Disabled.
                        switch (tmpRule.Value)
                        {
                            case "Error":
                                tmpIssueType = IssueType.Error;
                                break;
                            case "Warning":
                                tmpIssueType = IssueType.Warning;
                                break;
                            case "Notification":
                                tmpIssueType = IssueType.Notification;
                                break;
                            case "Disabled":
                                tmpIssueType = IssueType.Disabled;
                                break;
                            default:
                                break;
                        }
                        r.Type = tmpIssueType;
                    }
                    foreach (BaseProperty_t p in _propertiesList)
                    {
                        if (!tmpUserPropertiesList.Exists(x => x.Key.Equals(p.PropertyId))) continue;
                        KeyValuePair<PropertyId, string> tmpProperty = tmpUserPropertiesList.Find(x => x.Key.Equals(p.PropertyId));
                        // The switch compares the full runtime type name, so only these three
                        // exact types are updated and any other row type is left unchanged.
                        switch (p.GetType().ToString())
                        {
                            case "SolvoTra.IODD_Editor.Checkers.RegularExpressionProperty_t":
                                // The value passes through a temporary RegularExpressionProperty_t
                                // and only its RegularExpression is copied, so the row object
                                // bound in the UI stays the same instance.
                                RegularExpressionProperty_t tmpRegEx = new RegularExpressionProperty_t(tmpProperty.Key, tmpProperty.Value, tmpProperty.Key.GetEnumDescription());
                                (p as RegularExpressionProperty_t).RegularExpression = tmpRegEx.RegularExpression;
                                break;
                            case "SolvoTra.IODD_Editor.Checkers.MaximumValueProperty_t":
                                int tmpMaxValue;
                                // A value that is not an integer leaves tmpMaxValue at 0, and 0 is
                                // then stored as the maximum.
                                int.TryParse(tmpProperty.Value, out tmpMaxValue);
                                MaximumValueProperty_t tmpMax = new MaximumValueProperty_t(tmpProperty.Key, tmpMaxValue, tmpProperty.Key.GetEnumDescription());
                                (p as MaximumValueProperty_t).MaximumValue = tmpMax.MaximumValue;
                                break;
                            case "SolvoTra.IODD_Editor.Checkers.AllowedRangeProperty_t":
                                AllowedRangeProperty_t tmpAllowedRange = new AllowedRangeProperty_t();
                                tmpAllowedRange.PropertyId = tmpProperty.Key;
                                tmpAllowedRange.AllowedRange = new ObservableCollection<Range_t<int>>();
                                // Splitting on both brackets separates the ranges. For "[1-5]
                                // [10-20] " the pieces are "", "1-5", " ", "10-20" and " ", and
                                // the blank ones are skipped below.
                                string[] splitAllowedRanges = tmpProperty.Value.Split(']', '[');
                                foreach (string range in splitAllowedRanges)
                                {
                                    if (!string.IsNullOrEmpty(range) && !string.IsNullOrWhiteSpace(range))
                                    {
                                        string[] limits = range.Split('-');
                                        // A piece without a dash is skipped. "10-20" gives the
                                        // limits 10 and 20, and a limit that fails to parse
                                        // becomes 0.
                                        if (limits.Length < 2) continue;
                                        int lower, upper;
                                        int.TryParse(limits[0], out lower);
                                        int.TryParse(limits[1], out upper);
                                        tmpAllowedRange.AllowedRange.Add(new Range_t<int>(lower, upper));
                                    }
                                }
                                (p as AllowedRangeProperty_t).AllowedRange = tmpAllowedRange.AllowedRange;
                                break;
                            default:
                                break;
                        }
                    }
                    // Writes the updated rows back into CheckerSettings, the checkers, the file
                    // and the editor.
                    UpdateSettings();
                }
            }
        }

        /// <summary>
        /// Updates the settings.
        /// </summary>
        public void UpdateSettings()
        {
            /* clean lists */
            CheckerSettings.Rules.SetRules = new List<RuleProperty_t>();
            CheckerSettings.RegularExpressions.SetRegex = new List<RegularExpressionProperty_t>();
            CheckerSettings.UpperLimits.SetMaxVals = new List<MaximumValueProperty_t>();
            CheckerSettings.AllowedEventRanges.SetRanges = new ObservableCollection<AllowedRangeProperty_t>();
            // The JSON object is rebuilt from scratch here, so anything it held without a matching
            // row is dropped.
            CheckerSettings.JsonSettings = new JsonSettings();

            /* create new lists */
            foreach (BaseProperty_t prop in _propertiesList)
            {   
                // Uses the same full-type-name dispatch as DeserializeSettings; a row of any other
                // type is neither kept in the settings nor written to JSON.
                var typ = prop.GetType().ToString();
                switch (typ)
                {
                    case "SolvoTra.IODD_Editor.Checkers.RegularExpressionProperty_t":
                        CheckerSettings.RegularExpressions.SetRegex.Add(prop as RegularExpressionProperty_t);
                        // Each property id becomes one entry in JsonSettings.properties, with its
                        // value stored as text.
                        CheckerSettings.JsonSettings.properties.Add(prop.PropertyId, (prop as RegularExpressionProperty_t).RegularExpression);
                        break;
                    case "SolvoTra.IODD_Editor.Checkers.MaximumValueProperty_t":
                        CheckerSettings.UpperLimits.SetMaxVals.Add(prop as MaximumValueProperty_t);
                        CheckerSettings.JsonSettings.properties.Add(prop.PropertyId, (prop as MaximumValueProperty_t).MaximumValue.ToString());
                        break;
                    case "SolvoTra.IODD_Editor.Checkers.AllowedRangeProperty_t":
                        CheckerSettings.AllowedEventRanges.SetRanges.Add(prop as AllowedRangeProperty_t);
                        string AllowedRanges = "";
                        foreach (var rs in (prop as AllowedRangeProperty_t).AllowedRange)
                        {
                            // Each range is followed by a space. DeserializeSettings later cuts
                            // this text at '[' and ']' and each piece at '-', so the text reads
                            // back only if Range_t renders a range in that form.
                            AllowedRanges = AllowedRanges + rs.ToString() + " ";
                        }

                        CheckerSettings.JsonSettings.properties.Add(prop.PropertyId, AllowedRanges);
                        break;
                    default:
                        break;
                }
            }

            foreach (RuleProperty_t rule in _issueRuleList)
            {
                CheckerSettings.Rules.SetRules.Add(rule);
                // rule.Type.ToString() writes the enum name, which is what the switch in
                // DeserializeSettings and Enum.Parse in the file loader read back.
                CheckerSettings.JsonSettings.issues.Add(rule.Id, rule.Type.ToString());
            }

            /* update static lists */
            DatatypeChecker.CheckerSettings = CheckerSettings;
            // Every checker class and Issue_t receive the same CheckerSettings object, so they all
            // work from the rebuilt settings at once.
            DeviceIdentityChecker.CheckerSettings = CheckerSettings;
            GenericChecker.CheckerSettings = CheckerSettings;
            DocumentInfoChecker.CheckerSettings = CheckerSettings;
            Issue_t.CheckerSettings = CheckerSettings;
            VariableChecker.CheckerSettings = CheckerSettings;
            ExternalTextChecker.CheckerSettings = CheckerSettings;
            MenuChecker.CheckerSettings = CheckerSettings;
            CommNetworkChecker.CheckerSettings = CheckerSettings;
            EventChecker.CheckerSettings = CheckerSettings;
            FeaturesChecker.CheckerSettings = CheckerSettings;
            ProcessDataCollectionChecker.CheckerSettings = CheckerSettings;

            // Setting the sources to null first makes the ItemsControls regenerate their items;
            // assigning the same collection again by itself would not register as a change.
            ItemsControlRulesForIssues.ItemsSource = null;
            ItemsControlProperties.ItemsSource = null;
            ItemsControlRulesForIssues.ItemsSource = _issueRuleList;
            ItemsControlProperties.ItemsSource = _propertiesList;

            /* update serialized settings */
            SerializeSettings(ApplicationSettings_t.GetInstance().UserSettings.CheckerSettingsPath);
            // The editor text is regenerated from the rebuilt JSON, so edits in the editor that
            // were not applied are replaced.
            string tmpJsonStr = JsonConvert.SerializeObject(CheckerSettings.JsonSettings, Newtonsoft.Json.Formatting.Indented);
            TextEditor.Text = tmpJsonStr;
            // Foldings are recalculated because the document text was just replaced.
            foldingStrategy.UpdateFoldings(foldingManager, TextEditor.Document);

            // Raised with a new plain object as the sender.
            this.CheckerSettingsChanged?.Invoke(new object(), CheckerEventArgs.CheckerSettingsChangedEventArgs);
        }

        #region Events + Methods

        /// <summary>
        /// Sets the default filter for the issue rules.
        /// </summary>
        private void SetDefaultFilterRules()
        {
            // Keeps a rule when the search text appears anywhere in its id's enum name, ignoring
            // case. For example, typing "name" keeps every rule whose id name contains "Name" or
            // "name".
            SearchTextBoxRules.ModelFilter = (x, s) =>
            {
                var rule = x as RuleProperty_t;
                if (x is RuleProperty_t)
                {
                    return rule.Id.ToString().IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0;
                }

                // Items that are not RuleProperty_t are filtered out.
                return false;
            };
        }

        /// <summary>
        /// Sets the default filter for the checker parameters.
        /// </summary>
        private void SetDefaultFilterProperties()
        {
            // Uses the same matching as for rules, applied to the property id's enum name; items
            // of any other type are filtered out.
            SearchTextBoxProperties.ModelFilter = (x, s) =>
            {
                BaseProperty_t property = x as BaseProperty_t;
                if (x is BaseProperty_t)
                {
                    return property.PropertyId.ToString().IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0;
                }

                return false;
            };
        }

        /// <summary>
        /// Sets up the text editor.
        /// </summary>
        private void SetupTextEditor()
        {
            try
            {
                // The folding strategy must exist before UpdateSettings runs, since that method
                // calls it directly.
                foldingStrategy = new BraceFoldingStrategy();
                // Display text formatting mode is set on the whole view, not only on the editor.
                this.SetValue(TextOptions.TextFormattingModeProperty, TextFormattingMode.Display);
                 
                TextEditor.TextArea.IndentationStrategy = new DefaultIndentationStrategy();
                foldingManager = FoldingManager.Install(TextEditor.TextArea);
                foldingStrategy.UpdateFoldings(foldingManager, TextEditor.Document);

                // The JSON highlighting definition is read from an embedded resource in the
                // assembly that contains MainWindow.
                var stream = Assembly.GetAssembly(typeof(MainWindow)).GetManifestResourceStream("SolvoTra.IODD_Editor.Files.JsonSyntax.xshd");
                using (Stream s = stream)
                using (XmlTextReader reader = new XmlTextReader(s))
                {
                    TextEditor.SyntaxHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
                    // Installs AvalonEdit's search panel on the editor.
                    SearchPanel.Install(TextEditor);
                }
            }
            catch (Exception ex)
            {
                // A failure is logged, and any setup steps after the failing one are not done.
                global::IODD_Editor.MainWindow.MessageLogger?.AddNotification(new UnhandledExceptionNotification_t(ex));
            }
        }

        /// <summary>
        /// Sets the new checker settings.
        /// </summary>
        public void SetNewCheckerSettings(bool toDefault = false)
        {
            if (toDefault == true)
            {
                // The true argument selects the CheckerSettings constructor used for the defaults;
                // the property setter also rebuilds the view model.
                CheckerSettings = new CheckerSettings(true);
            }
            else
            {
                CheckerSettings = new CheckerSettings();
            }
            // Rebuilds the row lists from the new settings without saving them; callers save
            // through UpdateSettings.
            RefreshSettings();
        }

        /// <summary>
        /// Serializes the settings.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void SerializeSettings(string fileName)
        {
            // The JSON is built before the try, so only the file write is guarded.
            string jsonString = JsonConvert.SerializeObject(CheckerSettings.JsonSettings, Newtonsoft.Json.Formatting.Indented);
            try
            {
                // Any exception from the write is caught and dropped, so UpdateSettings carries on
                // even when the path cannot be written.
                File.WriteAllText(fileName, jsonString);
            }
            catch { };
        }
        /// <summary>
        /// Deserializes the settings.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void DeserializeSettings(string fileName)
        {
            // Reading and parsing exceptions are not caught here and reach the caller.
            JsonSettings tmpJsonSettings = JsonConvert.DeserializeObject<JsonSettings>(File.ReadAllText(fileName));
            // overwrite settings if preset is available
            if (tmpJsonSettings.issues != null)
            {
                // Only ids already present in the rules table are overwritten, and Enum.Parse
                // throws on a name that is not an IssueType member.
                foreach (var item in tmpJsonSettings.issues)
                {
                    if (CheckerSettings.Rules.LookupTable.ContainsKey(item.Key))
                        CheckerSettings.Rules.LookupTable[item.Key] = (IssueType)Enum.Parse(typeof(IssueType), item.Value);
                }
            }

            if (tmpJsonSettings.properties != null)
            {
                // Each property id is tried against the regular expression, maximum value and
                // allowed range tables in that order, and the first table holding it takes the
                // value. An upper limit is set only when the text parses as an integer. Ranges
                // keep only pieces with exactly one dash and use int.Parse, which throws on a
                // non-number; "[0-7][9-12]" gives 0 to 7 and 9 to 12.
                foreach (var item in tmpJsonSettings.properties)
                {
                    if (CheckerSettings.RegularExpressions.LookupTable.ContainsKey(item.Key))
                        CheckerSettings.RegularExpressions.LookupTable[item.Key] = item.Value;
                    else if (CheckerSettings.UpperLimits.LookupTable.ContainsKey(item.Key) && int.TryParse(item.Value, out int maximumValue))
                        CheckerSettings.UpperLimits.LookupTable[item.Key] = maximumValue;
                    else if (CheckerSettings.AllowedEventRanges.LookupTable.ContainsKey(item.Key))
                        CheckerSettings.AllowedEventRanges.LookupTable[item.Key] = new ObservableCollection<Range_t<int>>(item.Value.Split(']', '[').Select(x => x.Split('-')).Where(x => x.Length == 2).Select(x => new Range_t<int>(int.Parse(x[0]), int.Parse(x[1]))));
                }
            }
            // Rebuilds the rows from the updated tables; nothing is saved until UpdateSettings
            // runs.
            RefreshSettings();
        }

        /// <summary>
        /// TextBoxs the select_ got focus.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Remembers the text as it was when editing started.
            _textBoxEditingText = (sender as TextBox)?.Text;
        }
        /// <summary>
        /// TextBoxs the select_ lost focus.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only regular expression rows are checked; other text boxes using this handler never
            // cause a save here.
            TextBox tmpTextBox = sender as TextBox;
            if(tmpTextBox != null)
            {
                if (tmpTextBox.DataContext is RegularExpressionProperty_t)
                {
                    // Compares the bound RegularExpression with the focus snapshot, so leaving a
                    // box unchanged does not rewrite the settings.
                    if (!(tmpTextBox.DataContext as RegularExpressionProperty_t).RegularExpression.Equals(_textBoxEditingText))
                    {
                        this.UpdateSettings();
                        this.CheckerSettingsChanged?.Invoke(new object(), CheckerEventArgs.CheckerSettingsChangedEventArgs);
                    }
                }
            }
        }

        private void ButtonAddAllowedRange_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the allowed range row it was rendered for.
            var btn = sender as Button;
            var allowedRangestruct = btn.DataContext as AllowedRangeProperty_t;
            bool? DialogResult = false;
            foreach (BaseProperty_t data in _propertiesList)
            {
                // Looks the row up in _propertiesList and passes the dialog that object along with
                // the whole list.
                if (data.Equals(allowedRangestruct))
                {
                    AllowedRangeDialog allowedRangeDialog = new AllowedRangeDialog((data as AllowedRangeProperty_t), _propertiesList, false, null);
                    DialogResult = allowedRangeDialog.ShowDialog();
                    // The list is rebound after the dialog closes, whatever its result.
                    this.ItemsControlProperties.ItemsSource = null;
                    this.ItemsControlProperties.ItemsSource = _propertiesList;
                    break;
                }
            }
            // Settings are saved and the event raised only when the dialog returns true.
            if (DialogResult == true)
            {
                this.UpdateSettings();
                this.CheckerSettingsChanged?.Invoke(new object(), CheckerEventArgs.CheckerSettingsChangedEventArgs);
            }
        }

        private void ButtonRemoveRange_Click(object sender, RoutedEventArgs e)
        {
            // The sender is the Border around a single range, and its DataContext is that
            // Range_t<int>.
            var border = sender as Border;
            var range = border.DataContext;
            var currentRange = range as Range_t<int>;
            foreach (BaseProperty_t data in _propertiesList)
            {
                // Finds the first allowed range row whose collection contains the clicked range.
                if (data is AllowedRangeProperty_t && (data as AllowedRangeProperty_t).AllowedRange.Contains(range as Range_t<int>))
                {
                    AllowedRangeProperty_t allowedRange = (data as AllowedRangeProperty_t);
                    foreach (Range_t<int> item in allowedRange.AllowedRange)
                    {
                        if (item.Equals(currentRange))
                        {
                            // The loop breaks right after Remove, because changing a collection
                            // while enumerating it makes the enumerator's next step throw.
                            allowedRange.AllowedRange.Remove(item);
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    break;
                }
                else
                {
                    continue;
                }
            }
            // Saves and notifies even when no matching range was found.
            this.UpdateSettings();
            this.CheckerSettingsChanged?.Invoke(new object(), CheckerEventArgs.CheckerSettingsChangedEventArgs);
        }

        private void ButtonEditRange_Click(object sender, RoutedEventArgs e)
        {
            var border = sender as Border;
            var currentRange = border.DataContext as Range_t<int>;
            bool? DialogResult = false;
            foreach (BaseProperty_t data in _propertiesList)
            {
                if (data is AllowedRangeProperty_t && (data as AllowedRangeProperty_t).AllowedRange.Contains(currentRange))
                {
                    // The dialog gets the row, the full list, true and the clicked range, whereas
                    // the add button passes false and null.
                    AllowedRangeDialog allowedRangeDialog = new AllowedRangeDialog((data as AllowedRangeProperty_t), _propertiesList, true, currentRange);
                    DialogResult = allowedRangeDialog.ShowDialog();
                    break;
                }
            }
            if (DialogResult == true)
            {
                this.UpdateSettings();
                this.CheckerSettingsChanged?.Invoke(new object(), CheckerEventArgs.CheckerSettingsChangedEventArgs);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs a full UpdateSettings on load, so the checkers receive the settings, the file
            // is written and the editor gets its JSON.
            this.UpdateSettings();
        }

        private void ComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox)
            {
                // Remembers the selection when the combo box gains focus.
                _displayFormatSelectedIndex = (sender as ComboBox).SelectedIndex;
            }
        }

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ComboBox tmpComboBox = sender as ComboBox;
            if (tmpComboBox != null)
            {
                int tmpSelectedIndex = tmpComboBox.SelectedIndex;
                // Only a changed index triggers a save; keeping the same choice does nothing.
                if (_displayFormatSelectedIndex != tmpSelectedIndex)
                {
                    this.UpdateSettings();
                    this.CheckerSettingsChanged?.Invoke(new object(), CheckerEventArgs.CheckerSettingsChangedEventArgs);
                }
            }
        }

        #endregion Events + Methods

        private void ButtonResetConfig_Clicked(object sender, RoutedEventArgs e)
        {
            // Restores the defaults and saves them through the reset branch of the private
            // DeserializeSettings.
            DeserializeSettings(true, ApplicationSettings_t.GetInstance().UserSettings.CheckerSettingsPath);
            this.CheckerSettingsChanged?.Invoke(new object(), CheckerEventArgs.CheckerSettingsChangedEventArgs);
        }

        /// <summary>
        /// Applies the JSON typed in the editor to the rows and saves the result.
        /// </summary>
        private void ButtonSetConfig_Clicked(object sender, RoutedEventArgs e)
        {
            // use text editor text to deserialize
            DeserializeSettings(false, ApplicationSettings_t.GetInstance().UserSettings.CheckerSettingsPath);
            this.UpdateSettings();
            this.CheckerSettingsChanged?.Invoke(new object(), CheckerEventArgs.CheckerSettingsChangedEventArgs);
        }

        private void ButtonResetToDefault_Click(object sender, RoutedEventArgs e)
        {
            // Behaves the same as the reset configuration button.
            ButtonResetConfig_Clicked(sender, e);
        }

    }
}
