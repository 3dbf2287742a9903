/*
 * Edits one device variable for the variable list, either a new one or a copy of an existing
 * entry. The constructor builds the working view model and hosts a DatatypeEditorUserControl in
 * FrameDatatype. That control gets the datatype list and the current datatype or reference, and
 * its navigation requests are forwarded. Save checks id, name, index, standard indexes and
 * datatype in that order, writes text, access and datatype into the working model, and asks before
 * keeping a duplicate id or index. It then adds or replaces the entry and raises OnClose with
 * true; Cancel raises it with false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.User_Controls.DataypeEditors;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Edits a device variable: id, index, name, description, access rights, flags and its datatype (defined in
    /// place or referenced, in the datatype editor), and adds it to or replaces it in the variable list on save.
    /// </summary>
    public partial class VariableEditorPage : Page, INavigablePage
    {
        /// <summary>
        /// The three choices of the access combo box; Save turns the selected one back into the two
        /// flags of AccessRights_t.
        /// </summary>
        private static readonly Access[] AccessRightsItems = { Access.ReadOnly, Access.WriteOnly, Access.ReadWrite };

        private readonly ObservableCollection<VariableViewModel_t> _variables;
        /// <summary>
        /// Index texts of the standard variables; Save refuses any index that one of these parses
        /// to.
        /// </summary>
        private readonly List<string> _standardVariableIndexes;
        private readonly DatatypeEditorUserControl _datatypeEditor;

        public event EventHandler<Page> NavigateRequested;
        public event EventHandler<bool?> OnClose;

        /// <summary>
        /// The variable being edited (a copy of <see cref="OriginalVariableModel"/> while editing).
        /// </summary>
        public VariableViewModel_t VariableModel { get; }

        public VariableViewModel_t OriginalVariableModel { get; }

        public bool IsEditing { get; }

        public VariableEditorPage(ObservableCollection<VariableViewModel_t> variables, List<Datatype_t> datatypeCollection, List<string> standardVariableIndexes)
            : this(variables, datatypeCollection, null, standardVariableIndexes)
        {
        }

        /// <summary>
        /// A null variableEdited means a new variable. Otherwise the working model wraps the object
        /// returned by Clone of its Variable_t, not the listed variable itself.
        /// </summary>
        public VariableEditorPage(ObservableCollection<VariableViewModel_t> variables, List<Datatype_t> datatypeCollection, VariableViewModel_t variableEdited, List<string> standardVariableIndexes)
        {
            InitializeComponent();

            _variables = variables ?? throw new ArgumentNullException(nameof(variables));
            // A null list becomes an empty one, so the standard index check on Save needs no null
            // test.
            _standardVariableIndexes = standardVariableIndexes ?? new List<string>();
            IsEditing = variableEdited != null;
            OriginalVariableModel = variableEdited;

            if (IsEditing)
            {
                VariableModel = new VariableViewModel_t(variableEdited.VariableModel.Clone());
            }
            else
            {
                // A new variable starts with the id prefix from the user settings, an empty name
                // and access rights built from (true, true), the same flags ReadWrite gives on
                // Save.
                var variable = new Variable_t
                {
                    Id = ApplicationSettings_t.GetInstance().UserSettings.VariablePrefix,
                    Name = new TextRef_t(),
                    AccessRights = new AccessRights_t(true, true)
                };
                VariableModel = new VariableViewModel_t(variable);
            }

            // The datatype editor works on view model wrappers of the given datatypes; a null
            // collection gives an empty list.
            var datatypes = new ObservableCollection<DatatypeViewModel_t>((datatypeCollection ?? new List<Datatype_t>()).Select(x => new DatatypeViewModel_t(x)));
            _datatypeEditor = new DatatypeEditorUserControl(EditorType.Variable, datatypes, VariableModel.DefaultValue, VariableModel);
            // A reference takes precedence over an inline datatype, as in DatatypeDescriptor of
            // the view model.
            if (VariableModel.VariableModel.DatatypeRef != null)
            {
                _datatypeEditor.SetDatatypeRef(VariableModel.VariableModel.DatatypeRef);
            }
            else if (VariableModel.VariableModel.Datatype != null)
            {
                _datatypeEditor.SetDatatype(VariableModel.VariableModel.Datatype);
            }
            // The datatype editor's navigation requests are passed on with this page as sender.
            _datatypeEditor.NavigateRequested += (sender, page) => NavigateRequested?.Invoke(this, page);
            FrameDatatype.Navigate(_datatypeEditor);

            ComboBoxAccessRights.ItemsSource = AccessRightsItems;
            // A variable without access rights shows ReadWrite.
            ComboBoxAccessRights.SelectedItem = VariableModel.VariableModel.AccessRights?.GetAccessRightsDescription() ?? Access.ReadWrite;

            TextBoxName.InitializeDataContext(VariableModel.VariableModel.Name);
            TextBoxDescription.InitializeDataContext(VariableModel.VariableModel.Description);
            DataContext = VariableModel;
        }

        private void TextRefSelectorButton_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves both selector buttons: any sender other than ButtonSelectName
            // opens the selector for the description.
            var textBox = sender == ButtonSelectName ? TextBoxName : TextBoxDescription;
            NavigateRequested?.Invoke(this, new TextRefSelectorPage(textBox));
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(VariableModel.Id))
            {
                MessageBox.Show("The id is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!TextBoxName.HasValue)
            {
                MessageBox.Show("The name is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!Utility.IsBindingValid(TextBoxIndex))
            {
                MessageBox.Show("The index must be a number between 0 and 65535.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Reads the index last stored by the Index setter, which keeps the previous value for
            // text it cannot parse.
            ushort index = VariableModel.VariableModel.Index;
            // Each standard index text goes through the same StringToNumber as user input, so
            // "0x10" and "16" both block index 16. Texts that fail to parse never match.
            if (_standardVariableIndexes.Exists(x => Utility.StringToNumber(x, out ushort standardIndex) && standardIndex == index))
            {
                MessageBox.Show("The index is used by a standard variable.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // && binds tighter than ||, so the datatype counts as missing when inline mode has no
            // model or reference mode has no reference.
            if (!_datatypeEditor.IsDatatypeRef && _datatypeEditor.DatatypeModel == null || _datatypeEditor.IsDatatypeRef && _datatypeEditor.DatatypeRefModel == null)
            {
                MessageBox.Show("The datatype is mandatory.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            Variable_t variable = VariableModel.VariableModel;
            variable.Name = TextBoxName.TextRef;
            variable.Description = TextBoxDescription.HasValue ? TextBoxDescription.TextRef : null;
            // Maps the selection to the constructor flags: ReadOnly gives (true, false), WriteOnly
            // gives (false, true), and ReadWrite or no selection gives (true, true).
            Access access = ComboBoxAccessRights.SelectedItem is Access selected ? selected : Access.ReadWrite;
            variable.AccessRights = new AccessRights_t(access != Access.WriteOnly, access != Access.ReadOnly);
            // Only one of Datatype and DatatypeRef stays set. The inline datatype also has its Id
            // cleared.
            if (_datatypeEditor.IsDatatypeRef)
            {
                variable.DatatypeRef = _datatypeEditor.DatatypeRefModel;
                variable.Datatype = null;
            }
            else
            {
                variable.Datatype = _datatypeEditor.DatatypeModel;
                variable.Datatype.Id = null;
                variable.DatatypeRef = null;
            }
            // An empty default value is stored as null.
            variable.DefaultValue = string.IsNullOrEmpty(_datatypeEditor.DefaultValue) ? null : _datatypeEditor.DefaultValue;

            // Compares with every other entry, skipping the original by reference when editing. A
            // match on the id alone or on the index alone counts as a duplicate.
            bool duplicate = _variables.Any(x => x != OriginalVariableModel && (x.Id == variable.Id || x.VariableModel.Index == index));
            if (duplicate && MessageBox.Show("The collection already contains a variable with this id or index.\nDo you want to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            // Editing puts the working model where the original entry was; a new variable is
            // appended to the end.
            if (IsEditing)
            {
                Utility.ReplaceItem(_variables, OriginalVariableModel, VariableModel);
            }
            else
            {
                _variables.Add(VariableModel);
            }
            // OnClose with true follows a change to the list; Cancel sends false without touching
            // the list.
            OnClose?.Invoke(this, true);
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            OnClose?.Invoke(this, false);
        }
    }
}
