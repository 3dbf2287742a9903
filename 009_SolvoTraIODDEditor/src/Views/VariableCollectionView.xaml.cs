/*
 * Edits a device description's variable collection in a WPF control: user variables in a data
 * grid, and predefined standard variables in an items control. Reset rebuilds the standard
 * variable view models from StandardDefinitionsParser_t, and SetVariableCollection then maps a
 * loaded VariableCollection_t onto them and onto _variables. Reading VariableCollection turns the
 * current view model state back into a new VariableCollection_t, rewriting record item and single
 * value references as it goes. IsIsduSupported switches between the full layout and a reduced one
 * that shows only direct parameter and overlay entries. Edit handlers change _variables or
 * _standardVariables and then raise TypeChanged, CollectionChanged and
 * TextRefCollectionUpdateNeeded so the owner can re-check and refresh; _lockObject serializes
 * loading, resetting, rebuilding and profile or wireless setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Microsoft.Win32;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.CustomControls;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.User_Controls.DataypeEditors;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using TextBlock = System.Windows.Controls.TextBlock;
using TextBox = System.Windows.Controls.TextBox;
using Utility = SolvoTra.IODD_Editor.Classes.Utility;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for VariableCollectionView.xaml
    /// </summary>
    public partial class VariableCollectionView : UserControl, ICheckable, IEditor<Variable_t>
    {
        #region PrivateMembers

        /// <summary>
        /// Model last handed to SetVariableCollection. AddProfileSupport and AddStandardVariable
        /// append standard variable models to it directly, but the VariableCollection getter never
        /// reads it; that getter builds a fresh instance from the view models.
        /// </summary>
        private VariableCollection_t _variableCollection = new VariableCollection_t();
        /// <summary>
        /// User variable view models bound to ListViewVariables. Their list order is the order in
        /// which the VariableCollection getter emits them, and the drag-and-drop and move buttons
        /// change that order.
        /// </summary>
        private ObservableCollection<VariableViewModel_t> _variables = new ObservableCollection<VariableViewModel_t>();
        /// <summary>
        /// One view model per standard variable definition, with the overlay entry appended last.
        /// The field is readonly and Reset clears and refills it in place, so the ItemsControl
        /// binding keeps pointing at the same collection.
        /// </summary>
        private readonly ObservableCollection<StandardVariableViewModel_t> _standardVariables = new ObservableCollection<StandardVariableViewModel_t>();
        /// <summary>
        /// Backing field for IsIsduSupported. SetVariableCollection writes it directly to skip the
        /// property setter's InitializeLayout call, and then calls InitializeLayout itself once
        /// loading is done.
        /// </summary>
        private bool _isIsduSupported = true;
        /// <summary>
        /// Rebuilt from DatatypeCollection each time the overlay frame initializes, and handed to
        /// the overlay datatype editor as its list of selectable datatypes.
        /// </summary>
        private ObservableCollection<DatatypeViewModel_t> _datatypeCollection = new ObservableCollection<DatatypeViewModel_t>();
        /// <summary>
        /// Guards loading, Reset, importing, profile setup, wireless setup and the
        /// VariableCollection rebuild against running at the same time. Monitor locks are
        /// reentrant, so a method holding it may call another locked method on the same thread.
        /// </summary>
        private object _lockObject = new object();
        /// <summary>
        /// Index strings of every standard variable view model. The list is filled lazily the first
        /// time a dialog or the Index cell edit finds it empty, and is not refilled after that.
        /// Typed indexes are refused when they match one of these strings exactly.
        /// </summary>
        private List<string> _standardVariableIndexes = new List<string>();
        /// <summary>
        /// Standard variable ids that the CommonProfileDevice profile marks as included and appends
        /// to _variableCollection. CommonProfileVariableIds exposes this array.
        /// </summary>
        private static readonly string[] _commonProfileStandardVariableIds = new[]
            {
                "V_VendorName",
                "V_VendorText",
                "V_ProductName",
                "V_ProductID",
                "V_ProductText",
                "V_SerialNumber",
                "V_HardwareRevision",
                "V_FirmwareRevision",
                "V_ApplicationSpecificTag",
                "V_DeviceStatus",
                "V_DetailedDeviceStatus"
            };
        /// <summary>
        /// Combo box selection recorded in ComboBox_GotFocus and compared in ComboBox_LostFocus, so
        /// TypeChanged is raised only when the selection actually changed while the box had focus.
        /// </summary>
        private int _accessRightSelectedIndex;
        /// <summary>
        /// Current item of the single value grid that last received focus. The edit and remove
        /// handlers for standard variable single values and direct parameter system commands act on
        /// this value, not on the grid next to the clicked button.
        /// </summary>
        private SingleValue_t _selectedSingleValue;
        /// <summary>
        /// Set by the VariableCollection getter when an included overlay entry is emitted in the
        /// non-ISDU branch.
        /// </summary>
        private DirectParameterOverlay DirectParameterOverlay;
        private Datatype_t _datatype;
        /// <summary>
        /// Frame that hosts the overlay datatype editor. Navigation requests from that editor are
        /// routed into this frame.
        /// </summary>
        private Frame _datatypeFrame;
        public const string DatatypeTitle = "Datatype";
        public DirectParameterOverlayDatatypeEditorUserControl DirectParameterOverlayDatatypeEditorUserControl;
        #endregion

        #region Properties
        /// <summary>
        /// Collects clones of the text references owned by the variables, so callers get copies
        /// rather than the live objects. For user variables it takes the name, the description and
        /// the texts of an inline datatype. For standard variables it takes the names of single
        /// values and value ranges, both on the variable itself and on each StdRecordItemRef.
        /// </summary>
        public List<TextRef_t> TextRefs
        {
            get
            {
                var textrefs = new List<TextRef_t>();

                foreach (var variable in _variables)
                {
                    var value = variable.VariableModel;
                    if (value.Name != null)
                    {
                        textrefs.Add(value.Name.Clone());
                    }
                    
                    if (value.Description != null)
                    {
                        textrefs.Add(value.Description.Clone());
                    }

                    // Only inline datatypes add texts here. A variable with a DatatypeRef
                    // contributes none. The code expects Datatype to be set whenever DatatypeRef
                    // is null.
                    if (value.DatatypeRef == null)
                    {
                        textrefs.AddRange(value.Datatype.GetTextRefs());
                    }
                }

                // Standard variables contribute only single value and value range names. Their own
                // name and description texts are not collected by this loop.
                foreach (var standardVariable in _standardVariables)
                {
                    var value = standardVariable.StandardVariableModel;

                    foreach (var singleValue in value.SingleValues)
                    {
                        if (singleValue.Name != null)
                        {
                            textrefs.Add(singleValue.Name.Clone());
                        }
                    }

                    foreach (var valueRange in value.ValueRanges)
                    {
                        if (valueRange.Name != null)
                        {
                            textrefs.Add(valueRange.Name.Clone());
                        }
                    }

                    foreach (var item in value.StdRecordItemRefs)
                    {
                        foreach (var singleValue in item.SingleValues)
                        {
                            if (singleValue.Name != null)
                            {
                                textrefs.Add(singleValue.Name.Clone());
                            }
                        }

                        foreach (var valueRange in item.ValueRanges)
                        {
                            if (valueRange.Name != null)
                            {
                                textrefs.Add(valueRange.Name.Clone());
                            }
                        }
                    }
                }

                return textrefs;
            }
        }

        /// <summary>
        /// Builds a new VariableCollection_t on every read. The read has side effects: it rewrites
        /// StdRecordItemRefs and StdSingleValueRefs on the standard variable view models and
        /// RecordItemInfos on the variable models, and it caches the result in
        /// VariableCollectionWithoutRegenertion. The output depends on IsIsduSupported: the full
        /// set in ISDU mode, only the index 0 and 1 entries otherwise.
        /// </summary>
        public VariableCollection_t VariableCollection
        {
            get
            {
                lock (_lockObject)
                {
                    var variableCollection = new VariableCollection_t();
                    // ISDU branch: every included standard variable is emitted, followed by every
                    // user variable.
                    if (IsIsduSupported)
                    {
                        foreach (var viewModel in _standardVariables)
                        {
                            if (viewModel.IsIncluded)
                            {
                                // Direct parameters emit record item refs only for entries flagged
                                // IsSpecified. For example, if two direct parameters are
                                // specified, exactly two refs are added after the clear.
                                var directParametersStandardVariable = viewModel as DirectParametersViewModel_t;
                                if (directParametersStandardVariable != null)
                                {
                                    directParametersStandardVariable.StdRecordItemRefs.Clear();

                                    foreach (var value in directParametersStandardVariable.DirectParameters)
                                    {
                                        if (value.IsSpecified)
                                        {
                                            directParametersStandardVariable.StdRecordItemRefs.Add(value.StdRecordItemRef);
                                        }
                                    }
                                }
                                
                                // Set Standard Variable V_DeviceAccessLocks StdRecordItemRef
                                var deviceAccessLocksStandardVariable = viewModel as DeviceAccessLocksViewModel_t;
                                // Device access locks emit a record item ref only for record items
                                // whose DefaultValue is non-empty. Items left blank produce no
                                // ref.
                                if (deviceAccessLocksStandardVariable != null)
                                {
                                    deviceAccessLocksStandardVariable.StdRecordItemRefs.Clear();

                                    foreach (var value in deviceAccessLocksStandardVariable.RecordItems)
                                    {
                                        if (!string.IsNullOrEmpty(value.DefaultValue))
                                        {
                                            deviceAccessLocksStandardVariable.StdRecordItemRefs.Add(value.StdRecordItemRef);
                                        }
                                    }
                                }
                                
                                // Set Standard Variable V_SystemCommand StdSingleValueRefs
                                var systemCommandStandardVariable = viewModel as SystemCommandViewModel_t;
                                // System command single value refs are rebuilt from the fixed
                                // commands marked IsIncluded, keyed by their value string. For
                                // example, included fixed commands with values 128 and 130 yield
                                // two StdSingleValueRef_t entries.
                                if (systemCommandStandardVariable != null)
                                {
                                    viewModel.StdSingleValueRefs.Clear();

                                    foreach (var value in systemCommandStandardVariable.FixedSystemCommands)
                                    {
                                        if (value.IsIncluded)
                                        {
                                            viewModel.StdSingleValueRefs.Add(new StdSingleValueRef_t(value.SingleValue.Value));
                                        }
                                    }
                                }

                                // The model is added only after the type-specific refs above have
                                // been rebuilt on its view model.
                                variableCollection.StandardVariables.Add(viewModel.StandardVariableModel);
                            }
                        }
                        // User variables are emitted in their current list order, whatever sort is
                        // shown in the grid.
                        foreach (var value1 in _variables)
                        {
                            variableCollection.Variables.Add(value1.VariableModel);
                            // check if Record Item Infos is needed
                            if (value1.DatatypeDescriptor == "Record")
                            {
                                value1.VariableModel.RecordItemInfos.Clear();
                                foreach (var recordItem in ((Record_t)value1.VariableModel.Datatype).RecordItems)
                                {
                                    if (recordItem.RecordItemInfo != null)
                                    {
                                        if (!string.IsNullOrEmpty(recordItem.RecordItemInfo.DefaultValue) ||
                                            recordItem.RecordItemInfo.ModifiesOtherVariables ||
                                            recordItem.RecordItemInfo.ExcludedFromDataStorage)
                                        {
                                            value1.VariableModel.RecordItemInfos.Add(recordItem.RecordItemInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-ISDU branch: only included standard variables with index 0 or 1 are
                        // emitted, and user variables are left out entirely. The list holds both a
                        // plain index-1 entry and the overlay entry, which is built from the same
                        // definition.
                        foreach (var variable in _standardVariables)
                        {
                            if (variable.StandardVariableModel.Variable.Index <= 1 && variable.IsIncluded)
                            {
                                var directParameterStandardVariable = variable as DirectParametersViewModel_t;
                                if (directParameterStandardVariable != null)
                                {
                                    // Gathers the system command data for the direct parameters:
                                    // custom single values are copied as they are, and fixed
                                    // commands are turned into value refs only when included.
                                    var fixedSystemCommands = new List<StdSingleValueRef_t>();
                                    var singleValues = new List<SingleValue_t>();
                                    Utility.FindItem<ViewModelBase_t>(directParameterStandardVariable.DirectParametersViewModel, x => x.GetType() == typeof(DirectParameterSystemCommandViewModel_t), out var viewModel);
                                    var systemCommand =
                                        viewModel as DirectParameterSystemCommandViewModel_t;
                                    if (systemCommand != null)
                                    {
                                        foreach (var singleValue in systemCommand.SingleValues)
                                        {
                                            singleValues.Add(singleValue);
                                        }     
                                        
                                        foreach (var fixedSysComm in systemCommand.FixedSystemCommands)
                                        {
                                            if (fixedSysComm.IsIncluded)
                                            {
                                                fixedSystemCommands.Add(new StdSingleValueRef_t(fixedSysComm.SingleValue.Value));
                                            }
                                        }
                                    }
                                    // A fresh list replaces the old one. Each specified direct
                                    // parameter becomes a ref at its subindex with empty single
                                    // value lists.
                                    directParameterStandardVariable.StdRecordItemRefs = new List<StdRecordItemRef_t>();
                                    foreach (var value in directParameterStandardVariable.DirectParameters)
                                    {
                                        if (value.IsSpecified)
                                        {
                                            directParameterStandardVariable.StdRecordItemRefs.Add(new StdRecordItemRef_t((ushort)value.Subindex, new List<StdSingleValueRef_t>(), new List<SingleValue_t>(), null, null));

                                        }

                                    }
                                    
                                    
                                    // The system command ref is placed at subindex 16 and is added
                                    // only when there is at least one included fixed command or
                                    // custom single value. For example, with only "Device Reset"
                                    // (128) included, one subindex-16 ref holding a single
                                    // StdSingleValueRef_t "128" is appended.
                                    if (fixedSystemCommands.Any() || singleValues.Any())
                                    {
                                        directParameterStandardVariable.StdRecordItemRefs.Add(new StdRecordItemRef_t((ushort)16, fixedSystemCommands, singleValues, null, null));
                                    }
                                }
                                
                                variableCollection.StandardVariables.Add(variable.StandardVariableModel);

                                
                                // The overlay entry was added above like any other standard
                                // variable. It is removed again and stored as the collection's
                                // DirectParameterOverlay, and also kept in the field.
                                var ov = variable as DirectParameterOverlayViewModel_t;
                                if (ov != null)
                                {
                                    // can't add DirectParameterOverlayViewModel to StandardVariables
                                    // remove then -> add to DirectParameterOverlay
                                    variableCollection.StandardVariables.Remove(variable.StandardVariableModel);
                                    variableCollection.DirectParameterOverlay = ov.DirectParameterOverlay;
                                    DirectParameterOverlay = ov.DirectParameterOverlay;
                                }
                            }
                        }
                    }


                    // Caches this build so callers can read the last result through
                    // VariableCollectionWithoutRegenertion without triggering the side effects
                    // again.
                    VariableCollectionWithoutRegenertion = variableCollection;
                    return variableCollection;
                }
            }
        }

        /// <summary>
        /// Result of the most recent VariableCollection read. It is null until that getter has run
        /// once.
        /// </summary>
        public VariableCollection_t VariableCollectionWithoutRegenertion { get; private set; }

        public static string[] CommonProfileVariableIds => _commonProfileStandardVariableIds;

        /// <summary>
        /// The setter calls InitializeLayout on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsIsduSupported
        {
            get { return _isIsduSupported; }
            set
            {
                _isIsduSupported = value;
                InitializeLayout();
            }
        }

        /// <summary>
        /// Datatypes passed to the variable editor dialogs, the datatype move dialog and the
        /// overlay editor. SetVariableCollection assigns datatypeCollection?.Items, so this becomes
        /// null when a null datatype collection is loaded.
        /// </summary>
        public List<Datatype_t> DatatypeCollection { get; set; } = new List<Datatype_t>();
        #endregion

        #region PublicDelegates

        /// <summary>
        /// Raised by ButtonMoveDatatype_OnClick with the datatype just taken out of a variable, so
        /// the owner can store it in the datatype collection.
        /// </summary>
        public delegate void OnDatatypeStoreRequest(Datatype_t datatype);

        /// <summary>
        /// Arguments are the old id, then the new id.
        /// </summary>
        public delegate void OnVariableIdChanged(string id, string newId);
        #endregion

        #region PublicEvents
        /// <summary>
        /// Raised after edits to signal that the variable data changed. The sender is always a new
        /// object.
        /// </summary>
        public event EventHandler<CheckerEventArgs> TypeChanged;
        public event EventHandler<Page> NavigateRequested;
        /// <summary>
        /// The payload is every user variable model, followed by the Variable of every standard
        /// variable view model, whether that view model is included or not.
        /// </summary>
        public event EventHandler<IEnumerable<Variable_t>> CollectionChanged;
        public event EventHandler<EventArgs> TextRefCollectionUpdateNeeded;
        public event OnDatatypeChanged DatatypeChanged;
        public event OnDatatypeStoreRequest DatatypeStoreRequest;
        public event OnVariableIdChanged VariableIdChanged;
        #endregion

        #region PublicMethods
        
        /// <summary>
        /// Replaces a datatype id in three places: a variable's own DatatypeRef, the DatatypeRefs
        /// of items in an inline Record_t, and the DatatypeRef of an inline Array_t. Each
        /// replacement logs a notification. The branches form an else-if chain, so a variable whose
        /// own DatatypeRef is set but does not match is still checked as record or array.
        /// </summary>
        public void DatatypeIdChanged(string id, string newId)
        {
            // documentation: Disregarding special cases for some StandardVariables, any DatatypeRef/DatatypeId has to use this. <-- always
            var hasChanged = false;
            foreach (var variable in _variables)
            {
                if ((variable.VariableModel.DatatypeRef != null) && (variable.VariableModel.DatatypeRef.DatatypeId.Equals(id)))
                {
                    variable.VariableModel.DatatypeRef.DatatypeId = newId;

                    // Only a match on a variable's own DatatypeRef sets hasChanged. Replacements
                    // inside records or arrays therefore do not trigger UpdateBinding.
                    hasChanged = true;

                    var notification = new Notification_t
                    {
                        Title = Utility.Combine("Variables", variable.Id),
                        Description = $"The referenced data type with id: \'{id}\' was replaced to: \'{newId}\'.",
                        
                    };
                    
                    global::IODD_Editor.MainWindow.MessageLogger.AddNotification(notification);
                }
                else if (variable.VariableModel.Datatype is Record_t recordDatatype)
                {
                    foreach (var item in recordDatatype.RecordItems)
                    {
                        if ((item.DatatypeRef != null) && (item.DatatypeRef.DatatypeId.Equals(id)))
                        {
                            item.DatatypeRef.DatatypeId = newId;

                            var notification = new Notification_t
                            {
                                Title = Utility.Combine("Variables", variable.Id),
                                Description = $"The referenced data type with id: \'{id}\' was replaced to: \'{newId}\'."
                            };

                            global::IODD_Editor.MainWindow.MessageLogger.AddNotification(notification);
                        }
                    }
                }
                else if (variable.VariableModel.Datatype is Array_t arrayDatatype)
                {
                    if ((arrayDatatype.DatatypeRef != null) && (arrayDatatype.DatatypeRef.DatatypeId.Equals(id)))
                    {
                        arrayDatatype.DatatypeRef.DatatypeId = newId;

                        var notification = new Notification_t
                        {
                            Title = Utility.Combine("Variables", variable.Id),
                            Description = $"The referenced data type with id: '{id}' was replaced to: '{newId}'."
                        };

                        global::IODD_Editor.MainWindow.MessageLogger.AddNotification(notification);
                    }
                }
            }

            if (hasChanged)
            {
                UpdateBinding();
            }
        }

        /// <summary>
        /// Renames a text id everywhere TextRefs collects from, and also inside any non-null
        /// datatype through ChangeTextId, which reports whether it changed anything. The grids are
        /// rebound only if at least one reference was renamed.
        /// </summary>
        public void OnTextIdChanged(string textId, string newValue)
        {
            var isChanged = false;
            foreach (var value in _variables)
            {
                var variable = value.VariableModel;
                
                if (variable.Name != null)
                {
                    if (variable.Name.TextId.Equals(textId))
                    {
                        variable.Name.TextId = newValue;
                        isChanged = true;
                    }
                }

                if (variable.Description != null)
                {
                    if (variable.Description.TextId.Equals(textId))
                    {
                        variable.Description.TextId = newValue;
                        isChanged = true;
                    }
                }
                
                if (variable.Datatype != null)
                {
                    if (variable.Datatype.ChangeTextId(textId, newValue))
                    {
                        isChanged = true;
                    }
                }
            }

            foreach (var standardVariable in _standardVariables)
            {
                var variable = standardVariable.StandardVariableModel;

                foreach (var singleValue in variable.SingleValues)
                {
                    if (singleValue.Name != null)
                    {
                        if (singleValue.Name.TextId.Equals(textId))
                        {
                            singleValue.Name.TextId = newValue;
                            isChanged = true;
                        }
                    }
                }

                foreach (var valueRange in variable.ValueRanges)
                {
                    if (valueRange.Name != null)
                    {
                        if (valueRange.Name.TextId.Equals(textId))
                        {
                            valueRange.Name.TextId = newValue;
                            isChanged = true;
                        }
                    }
                }

                foreach (var item in variable.StdRecordItemRefs)
                {
                    foreach (var singleValue in item.SingleValues)
                    {
                        if (singleValue.Name != null)
                        {
                            if (singleValue.Name.TextId.Equals(textId))
                            {
                                singleValue.Name.TextId = newValue;
                                isChanged = true;
                            }
                        }
                    }

                    foreach (var valueRange in item.ValueRanges)
                    {
                        if (valueRange.Name != null)
                        {
                            if (valueRange.Name.TextId.Equals(textId))
                            {
                                valueRange.Name.TextId = newValue;
                                isChanged = true;
                            }
                        }
                    }
                }
            }

            if (isChanged)
            {
                UpdateBinding();
            }
        }

        /// <summary>
        /// Walks the same places as OnTextIdChanged, but updates the Value of every reference whose
        /// TextId matches, so text edited elsewhere shows up in these grids. Inline datatypes
        /// update themselves through ChangeTextValue.
        /// </summary>
        public void OnTextChanged(string textId, string newValue)
        {
            var isChanged = false;
            foreach (var value in _variables)
            {
                var variable = value.VariableModel;

                if (variable.Name != null)
                {
                    if (variable.Name.TextId.Equals(textId))
                    {
                        variable.Name.Value = newValue;
                        isChanged = true;
                    }
                }
                
                if (variable.Description != null)
                {
                    if (variable.Description.TextId.Equals(textId))
                    {
                        variable.Description.Value = newValue;
                        isChanged = true;
                    }
                }

                if (variable.Datatype != null)
                {
                    if (variable.Datatype.ChangeTextValue(textId, newValue))
                    {
                        isChanged = true;
                    }
                }
            }

            foreach (var standardVariable in _standardVariables)
            {
                var variable = standardVariable.StandardVariableModel;

                foreach (var singleValue in variable.SingleValues)
                {
                    if (singleValue.Name != null)
                    {
                        if (singleValue.Name.TextId.Equals(textId))
                        {
                            singleValue.Name.Value = newValue;
                            isChanged = true;
                        }
                    }
                }

                foreach (var valueRange in variable.ValueRanges)
                {
                    if (valueRange.Name != null)
                    {
                        if (valueRange.Name.TextId.Equals(textId))
                        {
                            valueRange.Name.Value = newValue;
                            isChanged = true;
                        }
                    }
                }

                foreach (var item in variable.StdRecordItemRefs)
                {
                    foreach (var singleValue in item.SingleValues)
                    {
                        if (singleValue.Name != null)
                        {
                            if (singleValue.Name.TextId.Equals(textId))
                            {
                                singleValue.Name.Value = newValue;
                                isChanged = true;
                            }
                        }
                    }

                    foreach (var valueRange in item.ValueRanges)
                    {
                        if (valueRange.Name != null)
                        {
                            if (valueRange.Name.TextId.Equals(textId))
                            {
                                valueRange.Name.Value = newValue;
                                isChanged = true;
                            }
                        }
                    }
                }
            }

            if (isChanged)
            {
              UpdateBinding();
            }
        }

        /// <summary>
        /// Clears the search first, so a filtered view does not hide refreshed rows. Setting
        /// ItemsSource to null and back forces both views to rebuild their rows, so values changed
        /// directly on the models show up.
        /// </summary>
        public void UpdateBinding()
        {
            FilterListView.ClearSearch();
            ListViewVariables.ItemsSource = null;
            ItemsControlStandardvariables.ItemsSource = null;
            ListViewVariables.ItemsSource = _variables;
            ItemsControlStandardvariables.ItemsSource = _standardVariables;
        }

        /// <summary>
        /// Reset runs first and takes the lock itself, so the standard view models are rebuilt from
        /// their definitions before any loaded data is applied. If variableCollection is null, only
        /// the Reset takes effect and the bindings are not reassigned.
        /// </summary>
        public void SetVariableCollection(VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection, bool isduSupported = true)
        {
            Reset();

            lock (_lockObject)
            {
                if (variableCollection != null)
                {
                    _variableCollection = variableCollection;
                    DatatypeCollection = datatypeCollection?.Items;

                    _isIsduSupported = isduSupported;

                    // A loaded variable whose index matches a standard variable definition is not
                    // added to _variables. Because the VariableCollection getter builds only from
                    // _variables and the standard view models, such a variable is not written back
                    // out.
                    foreach (var variable in variableCollection.Variables)
                    {
                        // check if variables have standard variable indexes
                        // if so -> they are for ISDU transfers only and therefore not shown in the variable view
                        if (!StandardDefinitionsParser_t.StandardVariables.Exists(x => x.Index == variable.Index))
                        {
                            _variables.Add(new VariableViewModel_t(variable));
                        }
                    }

                    SystemCommandViewModel_t systemCommandView = null;

                    // Each loaded standard variable is matched to a view model by Id, and an
                    // unknown Id is ignored. For indexes 0, 2, 12 and 48, the generic view model
                    // is replaced by a typed one built from the loaded entry, so it starts with
                    // the loaded record item and single value refs.
                    foreach (var stdVariable in variableCollection.StandardVariables)
                    {
                        Utility.FindItem(_standardVariables,
                            x => x.Id.Equals(stdVariable.Id), out var stdVariableView);

                        if (stdVariableView != null)
                        {
                            // create ViewModel if necessary
                            if (stdVariableView.StandardVariableModel.Variable.Index == 0)
                            {
                                var directParametersView =
                                    new DirectParametersViewModel_t(stdVariable);
                                Utility.ReplaceItem(_standardVariables,
                                    stdVariableView, directParametersView);
                                stdVariableView = directParametersView;
                            }
                            else if (stdVariableView.StandardVariableModel.Variable.Index == 2)
                            {
                                systemCommandView = new SystemCommandViewModel_t(stdVariable);
                                Utility.ReplaceItem(_standardVariables,
                                    stdVariableView, systemCommandView);
                                stdVariableView = systemCommandView;
                            }
                            else if (stdVariableView.StandardVariableModel.Variable.Index == 12)
                            {
                                var deviceAccessLocksView =
                                    new DeviceAccessLocksViewModel_t(stdVariable);
                                Utility.ReplaceItem(_standardVariables,
                                    stdVariableView, deviceAccessLocksView);
                                stdVariableView = deviceAccessLocksView;
                            }
                            else if (stdVariableView.StandardVariableModel.Variable.Index == 48)
                            {
                                var offsetTimeView =
                                    new OffsetTimeViewModel_t(stdVariable);
                                Utility.ReplaceItem(_standardVariables,
                                    stdVariableView, offsetTimeView);
                                stdVariableView = offsetTimeView;
                            }

                            // Marks the entry as included and copies the loaded optional
                            // attributes onto it. For entries that were not replaced above, the
                            // view model still holds its definition's model, so these assignments
                            // are how the loaded values reach it.
                            stdVariableView.IsIncluded = true;
                            // optional infos
                            stdVariableView.StandardVariableModel.DefaultValue = stdVariable.DefaultValue;
                            stdVariableView.StandardVariableModel.FixedLengthRestriction = stdVariable.FixedLengthRestriction;
                            stdVariableView.StandardVariableModel.ExcludedFromDataStorage = stdVariable.ExcludedFromDataStorage;
                        }
                    }

                    // Include "V_DirectParameters_1" and add its system command view model
                    Utility.FindItem(_standardVariables,
                        x => x.Id.Equals("V_DirectParameters_1"),
                        out var directParametersStandardVariableView);
                    directParametersStandardVariableView.IsIncluded = true;
                    
                    // The system command view model is filled from every record item ref of the
                    // loaded direct parameters, not only one subindex. Each StdSingleValueRef
                    // becomes an included fixed command, and custom single values are copied.
                    var systemCommand =
                        new DirectParameterSystemCommandViewModel_t(new RecordItem_t());
                    var directParamsModel = variableCollection.StandardVariables.Find(x =>
                        x.Id.Equals("V_DirectParameters_1"));
                    if (directParametersStandardVariableView is DirectParametersViewModel_t &&
                        directParamsModel != null)
                    {
                        foreach (var recordItem in directParamsModel
                            .StdRecordItemRefs)
                        {
                            foreach (var stdSingleValueRef in recordItem.StdSingleValueRefs)
                            {
                                systemCommand.FixedSystemCommands.Add(new FixedSystemCommandSingleValueViewModel_t(new SingleValue_t(value: stdSingleValueRef.Value, new TextRef_t()))
                                {
                                    IsIncluded = true
                                });
                            }
                            
                            foreach (var singleValue in recordItem.SingleValues)
                            {
                                systemCommand.SingleValues.Add(singleValue);
                            }
                        }
                    }

                    // When nothing was loaded, the three fixed commands 128, 129 and 130 are added
                    // with their labels but without setting IsIncluded. In both branches the
                    // system command view model is appended to the direct parameters' sub-view
                    // models.
                    if (systemCommand.FixedSystemCommands.Any())
                    {
                        ((directParametersStandardVariableView as DirectParametersViewModel_t)
                            .DirectParametersViewModel).Add(systemCommand);
                    }
                    else
                    {
                        systemCommand.FixedSystemCommands.Add(new FixedSystemCommandSingleValueViewModel_t(new SingleValue_t(value: "128", new TextRef_t("Device Reset"))));

                        systemCommand.FixedSystemCommands.Add(new FixedSystemCommandSingleValueViewModel_t(new SingleValue_t(value: "129", new TextRef_t("Application Reset"))));

                        systemCommand.FixedSystemCommands.Add(new FixedSystemCommandSingleValueViewModel_t(new SingleValue_t(value: "130", new TextRef_t("Restore Factory Settings"))));

                        ((directParametersStandardVariableView as DirectParametersViewModel_t)
                            .DirectParametersViewModel).Add(systemCommand);
                    }

                    // In non-ISDU mode a loaded overlay also marks the overlay entry as included.
                    // In ISDU mode it is attached but stays excluded.
                    if (variableCollection.DirectParameterOverlay != null)
                    {
                        Utility.FindItem(_standardVariables,
                            x => x.GetType() == typeof(DirectParameterOverlayViewModel_t),
                            out var overlayStandardVariableView);
                        if (overlayStandardVariableView is DirectParameterOverlayViewModel_t ov)
                        {
                            // for down compatibility
                            if (!IsIsduSupported)
                            {
                                ov.IsIncluded = true;
                            }
                            ov.DirectParameterOverlay = variableCollection.DirectParameterOverlay;
                        }
                    }

                    // The bindings, the filter hook and the layout are refreshed at the end, after
                    // all view model replacements are done.
                    ListViewVariables.ItemsSource = _variables;
                    ItemsControlStandardvariables.ItemsSource = _standardVariables;
                    FilterListView.SetDataGrid(ListViewVariables);
                    SetDefaultFilter();
                    InitializeLayout();
                }
            }
        }

        /// <summary>
        /// Clears the user variables and the search, rebuilds the standard variables from their
        /// definitions, and re-applies the layout. _variableCollection and DatatypeCollection are
        /// left as they are.
        /// </summary>
        public void Reset()
        {
            lock (_lockObject)
            {
                _variables.Clear();
                FilterListView.ClearSearch();
                InitializeStandardVariables();
                InitializeLayout();
            }
        }

        /// <summary>
        /// Appends the given view models as they are, with no check for duplicate ids or indexes.
        /// The caller raises the change notifications.
        /// </summary>
        public void ImportVariables(List<VariableViewModel_t> variablesToImport)
        {
            lock (_lockObject)
            {
                foreach (var variable in variablesToImport)
                {
                    _variables.Add(variable);
                }
            }
        }
        
        /// <summary>
        /// Adds preset content for a profile. None of the branches checks for existing variables,
        /// so calling it twice for the same profile adds its user variables twice. The Blob branch
        /// adds V_BLOB_ID at index 49 as a read-only 16-bit Integer_t with the single value 0
        /// labeled idle.
        /// </summary>
        public void AddProfileSupport(Classes.Enums.Profile profile)
        {
            lock (_lockObject)
            {
                if (profile == Classes.Enums.Profile.Blob)
                {
                    var singleValue = new SingleValue_t(value: "0", new TextRef_t(id: "TN_BLOB_ID_Idle",
                        value: "Idle, no BLOB transfer active"));
                    var datatype = new Integer_t { BitLength = 16 };
                    datatype.SingleValues.Add(singleValue);

                    _variables.Add(new VariableViewModel_t(new Variable_t
                    {
                        Id = "V_BLOB_ID",
                        Index = (ushort)49,
                        AccessRights = new AccessRights_t(read: true, write: false),
                        Datatype = datatype,
                        Name = new TextRef_t(id: "TN_BLOB_ID", value: "ID of BLOB that is currently transferred")
                    }));
                }
                else if (profile == Classes.Enums.Profile.FirmwareDownload)
                {
                    // FirmwareDownload includes V_SystemCommand and adds custom single values 80,
                    // 81 and 82 to it, then adds three variables at indexes 17341 to 17343.
                    Utility.FindItem(_standardVariables, x => x.Id.Equals("V_SystemCommand"), out var variableViewModel);
                    if (variableViewModel != null)
                    {
                        variableViewModel.IsIncluded = true;

                        variableViewModel.SingleValues.Add(new SingleValue_t("80", new TextRef_t("TN_SystemCommand_BM_UNLOCK_S", "Start unlocking sequence")));
                        variableViewModel.SingleValues.Add(new SingleValue_t("81", new TextRef_t("TN_SystemCommand_BM_UNLOCK_F", "Unlocking command 1")));
                        variableViewModel.SingleValues.Add(new SingleValue_t("82", new TextRef_t("TN_SystemCommand_BM_UNLOCK_T", "Unlocking command 2")));
                    }

                    // The password variable is write-only (read false, write true) and is a
                    // 16-character UTF-8 string.
                    _variables.Add(new VariableViewModel_t(new Variable_t
                    {
                        Index = (ushort)17341,
                        AccessRights = new AccessRights_t(false, true),
                        Id = "V_FW-Password",
                        Datatype = new String_t{ FixedLength = 16, Encoding = StringEncoding.UTF8},
                        Name = new TextRef_t(id: "TN_FW-Password", value: "Firmware password")
                    }));
                    
                    _variables.Add(new VariableViewModel_t(new Variable_t
                    {
                        Index = (ushort)17342,
                        AccessRights = new AccessRights_t(true, false),
                        Id = "V_HW_ID_Key",
                        Datatype = new String_t{ FixedLength = 16, Encoding = StringEncoding.UTF8},
                        Name = new TextRef_t(id: "TN_HW_ID_Key", value: "Hardware Identification Key")
                    }));

                    var single1 =
                        new SingleValue_t("0", new TextRef_t("TN_BootmodeStatus_Inactive",
                            "Bootloader is inactive"));
                    var single2 =
                        new SingleValue_t("1",
                            new TextRef_t("TN_BootmodeStatus_Active", "Bootloader is active"));

                    // Bootmode status is an 8-bit UInteger_t whose single values 0 and 1 name the
                    // inactive and active states.
                    var datatype1 = new UInteger_t {BitLength = 8};
                    datatype1.SingleValues.Add(single1);
                    datatype1.SingleValues.Add(single2);

                    _variables.Add(new VariableViewModel_t(new Variable_t
                    {
                        Index = (ushort)17343,
                        AccessRights = new AccessRights_t(true, false),
                        Id = "V_BootmodeStatus",
                        Datatype = datatype1,
                        Name = new TextRef_t(id: "TN_BootmodeStatus", value: "Bootmode status")
                    }));
                }
                else if (profile == Classes.Enums.Profile.CommonProfileDevice)
                {
                    // Add SystemCommand
                    Utility.FindItem(_standardVariables, x => x.Id.Equals("V_SystemCommand"), out var variableViewModel);
                    if (variableViewModel != null)
                    {
                        variableViewModel.IsIncluded = true;
                        // The fixed commands 131 and 129 are included only if the system command
                        // view model already has them. A missing one is skipped silently.
                        if (variableViewModel is SystemCommandViewModel_t systemCommandView)
                        {
                            var fixedSystemCommand =
                                systemCommandView.FixedSystemCommands.Find(x =>
                                    x.SingleValue != null && x.SingleValue.Value.Equals("131"));
                            if (fixedSystemCommand != null)
                            {
                                fixedSystemCommand.IsIncluded = true;
                            }
                            fixedSystemCommand = systemCommandView.FixedSystemCommands.Find(x =>
                                x.SingleValue != null && x.SingleValue.Value.Equals("129"));
                            if (fixedSystemCommand != null)
                            {
                                fixedSystemCommand.IsIncluded = true;
                            }
                        }
                    }

                    // Add common profile standard variables
                    foreach (var id in _commonProfileStandardVariableIds)
                    {
                        // Each common profile id is included and its model appended to
                        // _variableCollection. FindItem's result is used without a null check, so
                        // every id is expected to exist among the standard variables.
                        Utility.FindItem(_standardVariables, x => x.Id.Equals(id), out var viewModel);
                        viewModel.IsIncluded = true;
                        _variableCollection.StandardVariables.Add(viewModel.StandardVariableModel);
                    }

                    // The function tag and location tag are added at indexes 25 and 26 as
                    // read-write 32-character strings defaulting to "***".
                    _variables.Add(new VariableViewModel_t(new Variable_t()
                    {
                        Id = "V_CP_FunctionTag",
                        Index = (ushort)25,
                        AccessRights = new AccessRights_t(read: true, write: true),
                        Datatype = new String_t() {FixedLength = 32},
                        Name = new TextRef_t(id: "TN_FunctionTag", value: "Function Tag"),
                        DefaultValue = "***"
                    }));

                    _variables.Add(new VariableViewModel_t(new Variable_t()
                    {
                        Id = "V_CP_LocationTag",
                        Index = (ushort)26,
                        AccessRights = new AccessRights_t(read: true, write: true),
                        Datatype = new String_t() {FixedLength = 32},
                        Name = new TextRef_t(id: "TN_LocationTag", value: "Location Tag"),
                        DefaultValue = "***"
                    }));
                }
            }
        }

        /// <summary>
        /// Includes a standard variable by id. An unknown id returns without any change. The model
        /// is appended to _variableCollection even if an entry for it is already there.
        /// </summary>
        public void AddStandardVariable(string id)
        {
            Utility.FindItem(_standardVariables, x => x.Id.Equals(id), out var viewModel);
            if (viewModel == null)
            {
                return;
            }

            viewModel.IsIncluded = true;
            _variableCollection.StandardVariables.Add(viewModel.StandardVariableModel);
        }

        /// <summary>
        /// Includes the three standard variables listed below. It then adds six wireless parameter
        /// variables, each only if no user variable already has its index, so repeated calls do not
        /// duplicate them. Finally it raises all three change notifications while still holding the
        /// lock.
        /// </summary>
        public void SetupWirelessDevice()
        {
            lock (_lockObject)
            {
                // must be included:
                // V_DirectParameters_1 (Index = 0)
                // V_SystemCommand (Index = 2)
                // V_SerialNumber (Index = 21)

                StandardVariableViewModel_t viewModel = null;

                if (Utility.FindItem(_standardVariables,
                    (item) => item.Id.Equals("V_DirectParameters_1"),
                    out viewModel))
                {
                    viewModel.IsIncluded = true;
                }

                if (Utility.FindItem(_standardVariables,
                    (item) => item.Id.Equals("V_SystemCommand"),
                    out viewModel))
                {
                    viewModel.IsIncluded = true;
                }

                if (Utility.FindItem(_standardVariables,
                    (item) => item.Id.Equals("V_SerialNumber"),
                    out viewModel))
                {
                    viewModel.IsIncluded = true;
                }

                // add variables to collection

                var variableModel = WirelessHelper.CreateDeviceModeParameter();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                variableModel = WirelessHelper.CreateSystemManagementParameter();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                variableModel = WirelessHelper.CreateSystemConfigurationParameter();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                variableModel = WirelessHelper.CreateRadioInfoParameter();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                variableModel = WirelessHelper.CreateLinkQuality();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                variableModel = WirelessHelper.CreateWirelessCycleTimeParameter();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Same sequence as SetupWirelessDevice, except that the last parameter added is the bridge
        /// info parameter instead of the wireless cycle time parameter.
        /// </summary>
        public void SetupWirelessBridge()
        {
            lock (_lockObject)
            {
                // must be included:
                // V_DirectParameters_1 (Index = 0)
                // V_SystemCommand (Index = 2)
                // V_SerialNumber (Index = 21)

                StandardVariableViewModel_t viewModel = null;

                if (Utility.FindItem(_standardVariables,
                    (item) => item.Id.Equals("V_DirectParameters_1"),
                    out viewModel))
                {
                    viewModel.IsIncluded = true;
                }

                if (Utility.FindItem(_standardVariables,
                    (item) => item.Id.Equals("V_SystemCommand"),
                    out viewModel))
                {
                    viewModel.IsIncluded = true;
                }

                if (Utility.FindItem(_standardVariables,
                    (item) => item.Id.Equals("V_SerialNumber"),
                    out viewModel))
                {
                    viewModel.IsIncluded = true;
                }

                // add variables to collection

                var variableModel = WirelessHelper.CreateDeviceModeParameter();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                variableModel = WirelessHelper.CreateSystemManagementParameter();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                variableModel = WirelessHelper.CreateSystemConfigurationParameter();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                variableModel = WirelessHelper.CreateRadioInfoParameter();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                variableModel = WirelessHelper.CreateLinkQuality();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                variableModel = WirelessHelper.CreateBridgeInfoParameter();
                // check index
                if (!Utility.ExistsEx(_variables, x => x.VariableModel.Index == variableModel.Index))
                {
                    _variables.Add(new VariableViewModel_t(variableModel));
                }

                TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Removes at most one user variable for each index from 20480 through 20487, since
        /// FindItem returns a single match. The notifications are raised after the lock is
        /// released.
        /// </summary>
        public void RemoveWirelessParameters()
        {
            lock (_lockObject)
            {
                VariableViewModel_t variableViewModel = null;

                if (Utility.FindItem(_variables, x => x.VariableModel.Index == 20480,
                    out variableViewModel))
                {
                    _variables.Remove(variableViewModel);
                }

                if (Utility.FindItem(_variables,
                    x => x.VariableModel.Index == 20481,
                    out variableViewModel))
                {
                    _variables.Remove(variableViewModel);
                }

                if (Utility.FindItem(_variables,
                    x => x.VariableModel.Index == 20482,
                    out variableViewModel))
                {
                    _variables.Remove(variableViewModel);
                }

                if (Utility.FindItem(_variables, x => x.VariableModel.Index == 20483,
                    out variableViewModel))
                {
                    _variables.Remove(variableViewModel);
                }

                if (Utility.FindItem(_variables, x => x.VariableModel.Index == 20484,
                    out variableViewModel))
                {
                    _variables.Remove(variableViewModel);
                }

                if (Utility.FindItem(_variables,
                    x => x.VariableModel.Index == 20485,
                    out variableViewModel))
                {
                    _variables.Remove(variableViewModel);
                }

                if (Utility.FindItem(_variables,
                    x => x.VariableModel.Index == 20486,
                    out variableViewModel))
                {
                    _variables.Remove(variableViewModel);
                }

                if (Utility.FindItem(_variables,
                    x => x.VariableModel.Index == 20487,
                    out variableViewModel))
                {
                    _variables.Remove(variableViewModel);
                }
            }

            TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
        }

        /// <summary>
        /// Shows or hides the Variables tab and sets IsVisible on each standard variable entry. In
        /// ISDU mode every entry except the overlay is shown, and the direct parameters' system
        /// command sub-view is hidden. In non-ISDU mode only the direct parameters (with that
        /// sub-view shown), the overlay and the plain index-1 entry are visible.
        /// </summary>
        public void InitializeLayout()
        {
            if (IsIsduSupported)
            {
                if (!TabControlVariableTypes.Items.Contains(TabItemVariables))
                {
                    TabControlVariableTypes.Items.Add(TabItemVariables);
                }

                foreach (var item in _standardVariables)
                {
                    if (item is DirectParametersViewModel_t requiredStandardVariable)
                    {
                        Utility.FindItem(requiredStandardVariable.DirectParametersViewModel,
                            x => x.GetType() == typeof(DirectParameterSystemCommandViewModel_t),
                            out var commandViewModel);
                        if (commandViewModel is DirectParameterSystemCommandViewModel_t systemCommandViewModel)
                        {
                            systemCommandViewModel.IsVisible = false;
                        }
                    }

                    item.IsVisible = true;
                    if (item is DirectParameterOverlayViewModel_t)
                    {
                        item.IsVisible = false;
                    }
                }
            }
            else
            {
                if (TabControlVariableTypes.Items.Contains(TabItemVariables))
                {
                    // Dispatcher.Invoke runs the removal synchronously on the control's UI thread.
                    Dispatcher.Invoke(delegate { TabControlVariableTypes.Items.Remove(TabItemVariables); });
                }
                
                foreach (var item in _standardVariables)
                {
                    if (item is DirectParametersViewModel_t requiredStandardVariable)
                    {
                        if (requiredStandardVariable != null)
                        {
                            Utility.FindItem(requiredStandardVariable.DirectParametersViewModel,
                                x => x.GetType() == typeof(DirectParameterSystemCommandViewModel_t),
                                out var commandViewModel);
                            if (commandViewModel is DirectParameterSystemCommandViewModel_t systemCommandViewModel)
                            {
                                systemCommandViewModel.IsVisible = true;
                            }
                        }

                        item.IsVisible = true;
                    }
                    else if (item is DirectParameterOverlayViewModel_t)
                    {
                        item.IsVisible = true;
                    }
                    else if (item.StandardVariableModel.Variable.Index == 1)
                    {
                        item.IsVisible = true;
                    }
                    else
                    {
                        item.IsVisible = false;
                    }
                }
            }
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Binds both views and the filter, but does not fill _standardVariables. That list stays
        /// empty until Reset or SetVariableCollection runs.
        /// </summary>
        public VariableCollectionView()
        {
            InitializeComponent();
            ListViewVariables.ItemsSource = _variables;
            ItemsControlStandardvariables.ItemsSource = _standardVariables;
            FilterListView.SetDataGrid(ListViewVariables);
            SetDefaultFilter();
        }

        /// <summary>
        /// Case-insensitive substring match over Id, the Index text and Name. For example, the
        /// search text "temp" keeps a row whose Id is "V_Temperature". The ! operator only silences
        /// null warnings, so any row that is not a VariableViewModel_t would throw here.
        /// </summary>
        private void SetDefaultFilter()
        {
            FilterListView.ModelFilter = (x, s) =>
            {
                return (((x as VariableViewModel_t)!.Id.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0)
                        || ((x as VariableViewModel_t)!.Index.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0)
                        || ((x as VariableViewModel_t)!.Name.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0));
            };
        }

        /// <summary>
        /// Builds one view model per definition, choosing the typed view model for indexes 0, 2, 12
        /// and 48 and the generic one for the rest. Before wrapping it, the
        /// V_ApplicationSpecificTag definition gets "***" as its default value.
        /// </summary>
        private void InitializeStandardVariables()
        {
            _standardVariables.Clear();
            foreach (var variable in StandardDefinitionsParser_t.StandardVariables)
            {
                if (variable.Index == 0)
                {
                    var rootRecordItem = new StdRecordItemRef_t();
                    _standardVariables.Add(new DirectParametersViewModel_t(new StdVariableRef_t(variable)));
                    // The empty root ref goes to whichever view model is first in the list at this
                    // point, which is the direct parameters entry only when the index-0 definition
                    // comes first.
                    _standardVariables.First().StdRecordItemRefs.Add(rootRecordItem);
                }
                else if (variable.Index == 2)
                {
                    _standardVariables.Add(new SystemCommandViewModel_t(new StdVariableRef_t(variable)));
                }
                else if (variable.Index == 12)
                {
                    _standardVariables.Add(new DeviceAccessLocksViewModel_t(new StdVariableRef_t(variable)));
                }
                else if (variable.Index == 48)
                {
                    _standardVariables.Add(new OffsetTimeViewModel_t(new StdVariableRef_t(variable)));
                }
                else
                {
                    if (variable.Id == "V_ApplicationSpecificTag")
                    {
                        variable.DefaultValue = "***";
                    }
                    _standardVariables.Add(new StandardVariableViewModel_t(new StdVariableRef_t(variable)));
                }
            }

            // The first entry is included by default, but only when the list has more than one
            // entry.
            if (_standardVariables.Count > 1)
            {
                _standardVariables[0].IsIncluded = true;
            }

            // The overlay entry is built from the index-1 definition, so that definition appears
            // twice in the list: once as a plain entry from the loop above and once as this
            // overlay, which is appended last and excluded.
            Utility.FindItem(StandardDefinitionsParser_t.StandardVariables, x => x.Index == 1, out var variableOverlay);

            var directParameterOverlayViewModel = new DirectParameterOverlayViewModel_t(new StdVariableRef_t(variableOverlay));
            _standardVariables.Add(directParameterOverlayViewModel);
            _standardVariables.Last().IsIncluded = false;
        }

        
        /// <summary>
        /// Only the first column gets a custom sort; e.Handled stops the default text sort. Any
        /// state other than ascending becomes ascending, and ascending becomes descending. Rows are
        /// compared by the numeric VariableModel.Index, so 9 sorts before 10, where a text sort
        /// would put "10" first.
        /// </summary>
        private void ListViewVariables_Sorting(object sender, DataGridSortingEventArgs e)
        {
            var column = e.Column;
            if (column.DisplayIndex == 0)
            {
                e.Handled = true;
                ListSortDirection direction =
                    (column.SortDirection != ListSortDirection.Ascending)
                        ? ListSortDirection.Ascending
                        : ListSortDirection.Descending;

                IComparer comparer = new CustomGridColumnSorter<VariableViewModel_t>(direction,
                    (a, b) => a.VariableModel.Index.CompareTo(b.VariableModel.Index));

                column.SortDirection = direction;
                ((ListCollectionView)CollectionViewSource.GetDefaultView(ListViewVariables.ItemsSource)).CustomSort = comparer;
            }
        }


        /// <summary>
        /// These four check box handlers raise the same three notifications, so the owner re-checks
        /// and refreshes texts after a standard variable is included or excluded.
        /// </summary>
        private void CheckBoxStandardVariableIncluded_Checked(object sender, RoutedEventArgs e)
        {
            TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
        }

        private void CheckBoxStandardVariableIncluded_Unchecked(object sender, RoutedEventArgs e)
        {
            TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
        }

        private void CheckBoxIncludeStandardVariable(object sender, RoutedEventArgs e)
        {
            TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
        }

        private void CheckBoxExcludeStandardVariable(object sender, RoutedEventArgs e)
        {
            TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
        }

        /// <summary>
        /// Nothing happens when no rows are selected. Otherwise the selected rows are removed, the
        /// layout is re-applied and all three notifications are raised once.
        /// </summary>
        private void ButtonRemoveVariable_Click(object sender, RoutedEventArgs e)
        {
            var selectedItems = Utility.GetSelectedItems<VariableViewModel_t>(ListViewVariables);
            if (selectedItems.Count > 0)
            {
                foreach (var variableViewModel in selectedItems)
                {
                    _variables.Remove(variableViewModel);
                }

                InitializeLayout();
                TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Takes a snapshot of the Index strings. Matching later is by exact text, so a typed index
        /// is refused only when it is written the same way as a standard entry's Index string.
        /// </summary>
        private void SetStandardVariableIndexes()
        {
            _standardVariableIndexes.Clear();
            foreach (var stdViewVariable in _standardVariables)
            {
                _standardVariableIndexes.Add(stdViewVariable.Index);
            }
        }

        /// <summary>
        /// The dialog receives the live _variables collection. This handler adds nothing itself and
        /// only raises the notifications when the dialog returns true.
        /// </summary>
        private void ButtonNewVariable_Click(object sender, RoutedEventArgs e)
        {
            if ((_standardVariableIndexes == null) || (_standardVariableIndexes.Count == 0))
            {
                SetStandardVariableIndexes();
            }
            
            var newWindow = new VariableEditorDialog(_variables, DatatypeCollection, _standardVariableIndexes);
            var dialogResult = newWindow.ShowDialog();
            
            if ((dialogResult != null) && (bool)dialogResult)
            {
                TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Does nothing unless a user variable is selected. If the dialog reports a changed id and
        /// the ReplaceVariableId user setting is on, VariableIdChanged is raised with the
        /// selection's id and the dialog model's id.
        /// </summary>
        private void ButtonEditVariable_Click(object sender, RoutedEventArgs e)
        {
            if (!(ListViewVariables.SelectedItem is VariableViewModel_t selection))
            {
                return;
            }
            
			if ((_standardVariableIndexes == null) || (_standardVariableIndexes.Count == 0))
            {
                SetStandardVariableIndexes();
            }			

            var window = new VariableEditorDialog(_variables, DatatypeCollection, selection, _standardVariableIndexes);
            var dialogResult = window.ShowDialog();
            
            if ((dialogResult != null) && (bool)dialogResult)
            {
                if (window.IsVariableIdChanged)
                {
                    if (ApplicationSettings_t.GetInstance().UserSettings.ReplaceVariableId)
                    {
                        VariableIdChanged?.Invoke(selection.Id, window.VariableModel.Id);
                    }
                }

                TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
            }
        }


        /// <summary>
        /// These two plain check box handlers raise TypeChanged and CollectionChanged but not
        /// TextRefCollectionUpdateNeeded.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
        }

        /// <summary>
        /// Opens the system command editor for the standard variable of the clicked row. On OK,
        /// that entry in _standardVariables is replaced by the editor's view model.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            var viewModel = button.DataContext as StandardVariableViewModel_t;

            var editorWindows = new SystemCommandEditor(viewModel);

            var dialogResult = editorWindows.ShowDialog();
            if ((dialogResult != null) && (bool)dialogResult)
            {
                Utility.ReplaceItem(_standardVariables, viewModel, editorWindows.VariableViewModel);
                TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Adds a clone of the selected variable's model with " (Cloned)" appended to its name,
        /// then selects it and scrolls it into view. Nothing else about the clone is changed here.
        /// </summary>
        private void ButtonCloneVariable_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((ListViewVariables.SelectedItem is VariableViewModel_t viewModel))
            {
                var cloneViewModel = new VariableViewModel_t(viewModel.VariableModel.Clone());
                cloneViewModel.Name += " (Cloned)";
                _variables.Add(cloneViewModel);
                ListViewVariables.SelectedItem = cloneViewModel;
                ListViewVariables.ScrollIntoView(cloneViewModel);
                
                TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
            }
        }

        /// <summary>
        /// Runs only for committed edits in bound columns. For each known field it compares the
        /// edited value with the view model, pushes the binding with UpdateSource, and raises
        /// TypeChanged only when the value differs. Name and Description changes also raise
        /// TextRefCollectionUpdateNeeded.
        /// </summary>
        private void ListViewVariables_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var commit = false;
            var textRefCollectionUpdate = false;

            BindingExpression bindingExpression = null;

            if (e.EditAction == DataGridEditAction.Commit)
            {
                if (e.Column is DataGridBoundColumn column)
                {
                    var binding = column.Binding as Binding;
                    var fieldName = binding!.Path.Path;
                    // The row index refers to ListViewVariables.Items, the sorted and filtered
                    // view, so the view model is looked up there and not in _variables.
                    var rowIndex = e.Row.GetIndex();
                    var variableViewModel = ListViewVariables.Items[rowIndex] as VariableViewModel_t;

                    switch (fieldName)
                    {
                        case "Id":
                            var textBox = e.EditingElement as TextBox;
                            bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                            commit = !textBox.Text.Equals(variableViewModel.Id);
                            // VariableIdChanged fires before UpdateSource, so handlers still see
                            // the old id on the view model.
                            if (commit && ApplicationSettings_t.GetInstance().UserSettings.ReplaceVariableId)
                            {
                                VariableIdChanged?.Invoke(variableViewModel.Id, textBox.Text);
                            }
                            break;
                        case "Index":
                            if ((_standardVariableIndexes == null) || (_standardVariableIndexes.Count == 0))
                            {
                                SetStandardVariableIndexes();
                            }

                            // A standard variable index is refused: the text box is reset and the
                            // method returns before UpdateSource, so the model keeps its old index
                            // and no notification is raised.
                            if (_standardVariableIndexes.Contains((e.EditingElement as TextBox).Text))
                            {
                                MessageBox.Show(
                                    "This index is not usable here.\nLook for it in Standard Variables.\nThe index value has been reset to its original value",
                                    "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                (e.EditingElement as TextBox).Text = variableViewModel.Index;
                                return;
                            }

                            var textBox1 = e.EditingElement as TextBox;
                            bindingExpression = textBox1.GetBindingExpression(TextBox.TextProperty);
                            ushort value = 0;

                            // Decimal parsing is tried first, then hex after removing "0x". For
                            // example, "20" gives 20, "0x20" gives 32 and "1A" gives 26. If
                            // neither parse succeeds, commit stays false, but UpdateSource still
                            // runs below.
                            if (ushort.TryParse(textBox1.Text, out value) || ushort.TryParse(textBox1.Text.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value))
                            {
                                commit = !(value == variableViewModel.VariableModel.Index);
                            }

                            break;
                        case "Name":
                            var textBox2 = e.EditingElement as TextBox;
                            bindingExpression = textBox2.GetBindingExpression(TextBox.TextProperty);
                            commit = !textBox2.Text.Equals(variableViewModel.Name);
                            if (commit)
                            {
                                // If the old text id is referenced elsewhere, the name gets a new
                                // unique id before the source updates, so the edit does not change
                                // the shared text. An empty new name keeps the old id.
                                if (!string.IsNullOrEmpty(textBox2.Text) && variableViewModel.VariableModel.Name != null && TextRefCounter.HasMultiReference(variableViewModel.VariableModel.Name.TextId))
                                {
                                    variableViewModel.VariableModel.Name.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
                                }
                                textRefCollectionUpdate = true;
                            }
                            break;
                        case "Description":
                            var textBox3 = e.EditingElement as TextBox;
                            bindingExpression = textBox3.GetBindingExpression(TextBox.TextProperty);
                            commit = !textBox3.Text.Equals(variableViewModel.Description);
                            if (commit)
                            {
                                // Same rule as for Name: a shared description text id is replaced
                                // with a new unique one before the edited text is written back.
                                if (!string.IsNullOrEmpty(textBox3.Text) && variableViewModel.VariableModel.Description != null && TextRefCounter.HasMultiReference(variableViewModel.VariableModel.Description.TextId))
                                {
                                    variableViewModel.VariableModel.Description.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
                                }
                                textRefCollectionUpdate = true;
                            }
                            break;
                        case "Dynamic":
                            var checkBox = e.EditingElement as CheckBox;
                            bindingExpression = checkBox.GetBindingExpression(ToggleButton.IsCheckedProperty);
                            // IsChecked is a nullable bool. An indeterminate (null) state never
                            // equals the view model's flag, so it counts as a change.
                            commit = !(checkBox.IsChecked  == variableViewModel.Dynamic);
                            break;
                        case "ModifiesOtherVariables":
                            var checkBox1 = e.EditingElement as CheckBox;
                            bindingExpression = checkBox1.GetBindingExpression(ToggleButton.IsCheckedProperty);
                            commit = !(checkBox1.IsChecked == variableViewModel.ModifiesOtherVariables);
                            break;
                        case "ExcludedFromDataStorage":
                            var checkBox2 = e.EditingElement as CheckBox;
                            bindingExpression = checkBox2.GetBindingExpression(ToggleButton.IsCheckedProperty);
                            commit = !(checkBox2.IsChecked == variableViewModel.ExcludedFromDataStorage);
                            break;
                    }
                }
            }

            // UpdateSource runs for every matched field, even when the value is unchanged. The
            // commit flag only gates the notifications.
            bindingExpression?.UpdateSource();

            if (commit)
            {
                TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
            }

            if (textRefCollectionUpdate)
            {
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
            }
        }

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox)
            {
                var selectedIndex = (sender as ComboBox)!.SelectedIndex;
                // Compares against the index recorded when the box got focus. Switching a value
                // and back before leaving the box raises nothing.
                if (_accessRightSelectedIndex != selectedIndex)
                {
                    TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                }
            }
        }

        private void ComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox)
            {
                _accessRightSelectedIndex = (sender as ComboBox)!.SelectedIndex;
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Raises all three notifications on every focus loss, whether or not the text changed.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
        }

        // Standard Variables with Single Values
        private void ButtonEditSingleValue_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until a single value grid has received focus and recorded a current
            // item.
            if (_selectedSingleValue != null)
            {
                var dataContext = (sender as Button).DataContext as StandardVariableViewModel_t;
                var window = new SingleValueDialogWindow(dataContext, _selectedSingleValue);
                var dialogResult = window.ShowDialog();
                if ((dialogResult != null) && (bool) dialogResult)
                {
                    TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                    CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                    TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
                }
            }
        }

        private void ButtonRemoveSingleValue_Click(object sender, RoutedEventArgs e)
        {
            // Removes the last focused single value from the clicked row's standard variable, then
            // raises the notifications whether or not anything was removed.
            var model = (sender as Button).DataContext as StandardVariableViewModel_t;
            model.SingleValues.Remove(_selectedSingleValue);

            TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
        }

        private void ButtonNewSingleValue_Click(object sender, RoutedEventArgs e)
        {
            var dataContext = (sender as Button).DataContext as StandardVariableViewModel_t;
            var window = new SingleValueDialogWindow(dataContext);
            var dialogResult = window.ShowDialog();
            if ((dialogResult != null) && (bool) dialogResult)
            {
                TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
            }
        }

        private void SingleValuesDataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // If the grid's current item is not a SingleValue_t, the selection becomes null, which
            // disables the edit handlers.
            _selectedSingleValue = (e.Source as DataGrid).CurrentItem as SingleValue_t;
        }

        private void ButtonRemoveCommand_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when the clicked button belongs to a direct parameter system command view
            // model, and removes the last focused single value from it.
            var model = (sender as Button).DataContext as DirectParameterSystemCommandViewModel_t;
            if (model != null)
            {
                model.SingleValues.Remove(_selectedSingleValue);

                TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
            }
        }

        private void ButtonNewCommand_Click(object sender, RoutedEventArgs e)
        {
            var model = (sender as Button).DataContext as DirectParameterSystemCommandViewModel_t;
            if (model != null)
            {
                var window = new DirectParameterSystemCommandSingleValueWindow(model);
                var dialogResult = window.ShowDialog();
                if ((dialogResult != null) && (bool) dialogResult)
                {
                    TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                    CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                    TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
                }
            }
        }

        private void ButtonEditCommand_Click(object sender, RoutedEventArgs e)
        {
            // Edits the last focused single value through the direct parameter system command
            // dialog. The notifications are raised only when the dialog returns true.
            if (_selectedSingleValue != null)
            {
                var model = (sender as Button).DataContext as DirectParameterSystemCommandViewModel_t;
                var window = new DirectParameterSystemCommandSingleValueWindow(model, _selectedSingleValue);
                var dialogResult = window.ShowDialog();
                if ((dialogResult != null) && (bool) dialogResult)
                {
                    TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                    CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                    TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
                }
            }
        }

        // Direct Parameter Overlay
        private void DirectParameterOverlay_Initialized(object sender, EventArgs e)
        {
            // The frame's DataContext is the overlay view model. An editor is built for the
            // overlay's datatype, with a fresh list of datatype view models from
            // DatatypeCollection. Its events are wired to this control, and the frame navigates to
            // it.
            _datatypeFrame = sender as Frame;

            if (_datatypeFrame.DataContext is DirectParameterOverlayViewModel_t viewModel && viewModel != null)
            {
                var datatype = viewModel.DirectParameterOverlay.Datatype;
                _datatype = datatype;

                var datatypeViewModel = new DatatypeViewModel_t(datatype);
                _datatypeCollection = DatatypeCollection.ToObservableCollection(x => new DatatypeViewModel_t(x));

                var editor = new DirectParameterOverlayDatatypeEditorUserControl(ViewModels.EditorType.DirectParameterOverlay, _datatypeCollection, datatypeViewModel, viewModel);
                editor.DatatypeChanged += DirectParameterOverlayDatatypeEditorUserControl_DatatypeChanged;
                editor.NavigateRequested += DirectParameterOverlayDatatypeEditorUserControl_NavigateRequested;
                _datatypeFrame.Navigate(editor);
            }
        }

        private void Overlay_Changed(object sender, EventArgs e)
        {
            TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
        }

        private void DirectParameterOverlayDatatypeEditorUserControl_NavigateRequested(object sender,
            Page e)
        {
            // A null page or a frame that has not initialized yet is ignored.
            if ((e != null) && (_datatypeFrame != null))
            {
                _datatypeFrame.Navigate(e);
            }
        }

        private void DirectParameterOverlayDatatypeEditorUserControl_DatatypeChanged()
        {
            // Forwards the overlay editor's datatype change to this control's subscribers.
            DatatypeChanged?.Invoke();
        }

        /// <summary>
        /// Repoints variables from oldDatatype's id to newDatatype's id. For a record target it
        /// clears the default value and removes RecordItemInfos whose subindex no longer exists.
        /// For example, infos at subindexes 1 and 3 with new record items 1 and 2 keep 1 and drop
        /// 3. Infos are marked with subindex 0 and then removed, so an info already at 0 is removed
        /// too.
        /// </summary>
        public void ReferencedDatatypeRef_Changed(Datatype_t oldDatatype, Datatype_t newDatatype)
        {
            if ((oldDatatype != null) && (newDatatype != null))
            {
                foreach (var variable in _variables)
                {
                    if (variable.VariableModel?.DatatypeRef != null && variable.VariableModel.DatatypeRef.DatatypeId.Equals(oldDatatype.Id))
                    {
                        variable.VariableModel.DatatypeRef.DatatypeId = newDatatype.Id;

                        if (newDatatype is Record_t record)
                        {
                            variable.VariableModel.DefaultValue = null;

                            // remove references not available anymore
                            foreach (var item in variable.VariableModel.RecordItemInfos)
                            {
                                if (!record.RecordItems.Exists(x => x.Subindex == item.Subindex))
                                {
                                    item.Subindex = 0;
                                }
                            }                           
                            variable.VariableModel.RecordItemInfos.RemoveAll(x => x.Subindex == 0);
                        }
                        else
                        {
                            // For a non-record target every RecordItemInfo is cleared, but the
                            // default value is kept.
                            variable.VariableModel.RecordItemInfos.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each variable referencing the deleted id becomes an inline Boolean_t with id
        /// "Boolean_t", and its RecordItemInfos and default value are cleared. The grids are
        /// rebound even if nothing matched.
        /// </summary>
        public void ReferencedDatatypeRef_Deleted(string deletedId)
        {
            foreach (var variable in _variables)
            {
                if (variable.VariableModel.DatatypeRef?.DatatypeId.Equals(deletedId) == true)
                {
                    variable.VariableModel.DatatypeRef = null;
                    variable.VariableModel.RecordItemInfos.Clear();
                    variable.VariableModel.DefaultValue = null;
                    variable.VariableModel.Datatype = new Boolean_t() { Id = "Boolean_t" };
                }
            }

            UpdateBinding();
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            var importWindow = new ImportWindow("Variables");
            importWindow.ShowDialog();

            // Imports and notifies only when the window reports IsSaving. Closing the window any
            // other way imports nothing.
            if (importWindow.IsSaving)
            {
                ImportVariables(importWindow.VariablesToImport);
                TypeChanged?.Invoke(new object(), CheckerEventArgs.VariableCollectionChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _variables.Select(o => o.VariableModel).Concat(_standardVariables.Select(o => o.StandardVariableModel.Variable)));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.VariableCollectionChangedEventArgs);
            }
        }

        private void ListViewVariables_DragAndDropSwapEvent(object sender, DataGridWithDragAndDrop.DragAndDropSwapItemsEventArgs e)
        {
            // The drag and drop indexes are positions in the displayed, possibly sorted or
            // filtered, items. They are mapped to _variables positions through the item objects
            // before moving.
            _variables.Move(_variables.IndexOf(ListViewVariables.Items[e.DragIndex] as VariableViewModel_t), _variables.IndexOf(ListViewVariables.Items[e.DropIndex] as VariableViewModel_t));
        }
        private void ButtonButtonMoveUpVariable_Click(object sender, RoutedEventArgs e)
        {
            // The button is enabled only when the selected index is above 0, so the row above
            // exists. Move places the selected item at the target's position in _variables, and
            // the button states are then refreshed.
            var target = ListViewVariables.Items[ListViewVariables.SelectedIndex - 1] as VariableViewModel_t;
            _variables.Move(_variables.IndexOf(ListViewVariables.SelectedItem as VariableViewModel_t), _variables.IndexOf(target));
            ListViewVariables_SelectionChanged(null, null);
        }

        private void ButtonMoveDownVariable_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of move up: the button is enabled only when a row below the selection exists
            // in the displayed list.
            var target = ListViewVariables.Items[ListViewVariables.SelectedIndex + 1] as VariableViewModel_t;
            _variables.Move(_variables.IndexOf(ListViewVariables.SelectedItem as VariableViewModel_t), _variables.IndexOf(target));
            ListViewVariables_SelectionChanged(null, null);
        }

        private void ListViewVariables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Up is disabled on the first row and down on the last row, and both are disabled when
            // nothing is selected.
            ButtonButtonMoveUpVariable.IsEnabled = ListViewVariables.SelectedItem != null && ListViewVariables.SelectedIndex != 0;
            ButtonMoveDownVariable.IsEnabled = ListViewVariables.SelectedItem != null && ListViewVariables.SelectedIndex != ListViewVariables.Items.Count - 1;
        }

        private void ButtonMoveDatatype_OnClick(object sender, RoutedEventArgs e)
        {
            // Only inline datatypes (IsDatatypeDefined) can be moved. The suggested id is the
            // variable id with every "V_" removed; for example "V_Temperature" becomes
            // "Temperature", and a null or empty id gives no suggestion.
            if ((ListViewVariables.SelectedItem is VariableViewModel_t viewModel) && viewModel.IsDatatypeDefined)
            {
                var genDatatypeId = string.IsNullOrEmpty(viewModel.Id) ? null : viewModel.Id.Replace("V_", string.Empty);
                var window = new DatatypeIdWindow(viewModel.VariableModel.Datatype, DatatypeCollection, genDatatypeId);

                if (window.ShowDialog() == true)
                {
                    // On OK the variable switches from its inline datatype to a DatatypeRef with
                    // the dialog's id, and the datatype is passed on through DatatypeStoreRequest
                    // for the owner to store.
                    viewModel.VariableModel.Datatype = null;
                    viewModel.VariableModel.DatatypeRef = new DatatypeRef_t(window.DatatypeModel.Id);

                    viewModel.Update();

                    DatatypeStoreRequest?.Invoke(window.DatatypeModel);
                }
            }
        }
        #endregion
    }
}
