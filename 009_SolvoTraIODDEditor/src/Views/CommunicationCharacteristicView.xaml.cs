/*
 * Edits a device's communication characteristics in a WPF view: network type, operate and
 * preoperate modes, bitrate and the list of physical connections, all held in one
 * CommunicationViewModel_t that serves as DataContext. A loaded profile enters through
 * SetCommunicationNetworkProfile, which moves its connections out of the physical layer into
 * connection view models and empties that list. The CommNetworkProfileBase getter reverses this on
 * a clone for saving. Reset and SetCommunicationViewModel swap the view model and move the
 * OnPropChanged subscription with it. UI handlers and view-model changes report edits to the host
 * through TypeChanged, and connection add, edit, clone and remove also raise CollectionChanged and
 * TextRefCollectionUpdateNeeded so text references can be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Views
{
    public partial class CommunicationCharacteristicView : ICheckable, IEditor<Connection_t>
    {
        /// <summary>
        /// Signature for IsduSupportChanged; the flag is true only when the checkbox reports
        /// IsChecked == true, so an indeterminate state or a sender that is not a CheckBox counts
        /// as false.
        /// </summary>
        public delegate void OnIsduSupportChanged(bool isSupported);

        /// <summary>
        /// Signature for NetworkTypeChanged, which always passes the view model's current
        /// CommNetworkType rather than a value read from the control that fired.
        /// </summary>
        public delegate void OnNetworkTypeChanged(NetworkType networkType);

        public event OnNetworkTypeChanged NetworkTypeChanged;
        /// <summary>
        /// Raised on almost every edit in this view, with CheckerEventArgs.EmptyObject as sender
        /// (the grid cell-edit path passes a fresh object instead) and
        /// CommunicationChangedEventArgs as data.
        /// </summary>
        public event EventHandler<CheckerEventArgs> TypeChanged;
        /// <summary>
        /// Carries the current Connection_t objects after a connection is added, edited, cloned or
        /// removed; the argument is a lazy Select over the live collection, so enumerating it later
        /// reflects later changes.
        /// </summary>
        public event EventHandler<IEnumerable<Connection_t>> CollectionChanged;
        /// <summary>
        /// Asks the host to rebuild text references, because connection descriptions and wire names
        /// are collected by TextRefs.
        /// </summary>
        public event EventHandler<EventArgs> TextRefCollectionUpdateNeeded;
        public event OnIsduSupportChanged IsduSupportChanged;

        /// <summary>
        /// Serializes the methods that swap or rebuild the view model against the getters that read
        /// its connections.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// Replaced wholesale by Reset and SetCommunicationViewModel, so members read this field
        /// each time instead of keeping the instance.
        /// </summary>
        private CommunicationViewModel_t _communicationViewModel = new CommunicationViewModel_t();

        public CommunicationCharacteristicView()
        {
            InitializeComponent();

            // Forwards every view-model property change as TypeChanged; the replacement methods
            // unsubscribe and resubscribe this handler so a discarded instance no longer raises
            // events here.
            _communicationViewModel.OnPropChanged += CommunicationViewModel_OnPropertyChanged;
            DataContext = _communicationViewModel;

            // Links the search box to the grid so its filter applies to the grid's rows.
            SearchTextBoxConnections.SetDataGrid(ListViewConnections);

            SetDefaultFilter();
        }

        private void SetDefaultFilter()
        {
            // A row matches when the search text occurs anywhere in its ProductIds, ignoring case;
            // an empty search gives index 0 and so matches every row.
            SearchTextBoxConnections.ModelFilter = (ViewModel, search) => (ViewModel as ConnectionViewModel_t).ProductIds.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Product references handed to the connector designer dialog for new and edited
        /// connections; the host sets them before those dialogs open.
        /// </summary>
        public List<ProductRef_t> AvailableProductids { get; set; } = new List<ProductRef_t>();

        public CommunicationViewModel_t CommunicationViewModel => _communicationViewModel;
        public NetworkType NetworkType => _communicationViewModel.CommNetworkType;

        public bool IsWired => _communicationViewModel.IsWired;
        public bool IsWireless => _communicationViewModel.IsWireless;

        /// <summary>
        /// Builds the profile to save: a clone of the stored profile with each connection view
        /// model's Connection appended to the physical layer's Connections list, in collection
        /// order.
        /// </summary>
        public CommNetworkProfileBase_t CommNetworkProfileBase
        {
            get
            {
                lock (_lockObject)
                {
                    CommNetworkProfileBase_t commNetworkProfile = SolvoTra.IOLink.IODD.Helper.Utility.Clone<CommNetworkProfileBase_t>(_communicationViewModel.CommNetworkProfile);

                    // The type test runs per connection; with no connections, or a profile that is
                    // neither the wired nor the wireless type, the clone is returned without added
                    // connections.
                    foreach (ConnectionViewModel_t connectionViewModel in _communicationViewModel.Connections)
                        if (commNetworkProfile is CommNetworkProfile_t commNetworkProfileWired)
                            ((PhysicalLayer_t)commNetworkProfileWired.TransportLayers.PhysicalLayer).Connections.Add(connectionViewModel.Connection);
                        else if (commNetworkProfile is WirelessCommNetworkProfile_t commNetworkProfileWireless)
                            ((PhysicalLayer_t)commNetworkProfileWireless.TransportLayers.PhysicalLayer).Connections.Add(connectionViewModel.Connection);

                    return commNetworkProfile;
                }
            }
        }

        /// <summary>
        /// Collects clones of each connection's description and of every non-null wire name, in
        /// connection order; a connection without a description contributes only its wire names,
        /// and duplicates are kept.
        /// </summary>
        public List<TextRef_t> TextRefs
        {
            get
            {
                lock (_lockObject)
                {
                    List<TextRef_t> textRefs = new List<TextRef_t>();

                    foreach (ConnectionViewModel_t connectionViewModel in _communicationViewModel.Connections)
                    {
                        if (connectionViewModel.Connection.Description != null) textRefs.Add(connectionViewModel.Connection.Description.Clone());

                        if (connectionViewModel.Connection.Wires != null && connectionViewModel.Connection.Wires.Count > 0)
                            foreach (Wire_t wire in connectionViewModel.Connection.Wires)
                                if (wire.Name != null)
                                    textRefs.Add(wire.Name.Clone());
                    }

                    return textRefs;
                }
            }
        }

        /// <summary>
        /// Returns the symbol image of each connection whose SymbolExists is true, so the list can
        /// be shorter than Connections.
        /// </summary>
        public List<ImageViewModel_t> Images
        {
            get
            {
                List<ImageViewModel_t> images = new List<ImageViewModel_t>();

                foreach (ConnectionViewModel_t connectionViewModel in _communicationViewModel.Connections)
                    if (connectionViewModel.SymbolExists)
                        images.Add(connectionViewModel.Symbol);

                return images;
            }
        }

        /// <summary>
        /// Operate and preoperate modes come from the view model, where
        /// SetCommunicationNetworkProfile sets them only for wired profiles.
        /// </summary>
        public OperateModeType OperateModeType => _communicationViewModel.OperateType;

        public PreoperateModeType PreoperateModeType => _communicationViewModel.PreoperateType;

        /// <summary>
        /// Renames a text id in place: every connection whose description carries textId gets
        /// newValue as its id, then UpdateBinding refreshes the view models; wire names are not
        /// searched.
        /// </summary>
        public void OnTextIdChanged(string textId, string newValue)
        {
            foreach (ConnectionViewModel_t connectionViewModel in _communicationViewModel.Connections)
                if (connectionViewModel.Connection.Description != null && connectionViewModel.Connection.Description.TextId.Equals(textId))
                    connectionViewModel.Connection.Description.TextId = newValue;

            UpdateBinding();
        }

        /// <summary>
        /// Uses the same match as OnTextIdChanged but replaces the description's Value for every
        /// connection sharing textId.
        /// </summary>
        public void OnTextChanged(string textId, string newValue)
        {
            foreach (ConnectionViewModel_t connectionViewModel in _communicationViewModel.Connections)
                if (connectionViewModel.Connection.Description != null && connectionViewModel.Connection.Description.TextId.Equals(textId))
                    connectionViewModel.Connection.Description.Value = newValue;

            UpdateBinding();
        }

        /// <summary>
        /// Refreshes the communication view model first and then each connection view model, so
        /// grid rows reflect changes made directly on their Connection objects.
        /// </summary>
        public void UpdateBinding()
        {
            _communicationViewModel.Update();

            foreach (ConnectionViewModel_t connectionViewModel in _communicationViewModel.Connections)
                connectionViewModel.Update();
        }

        /// <summary>
        ///     Reset for a new Iodd File
        /// </summary>
        public void Reset(NetworkType networkType = NetworkType.Wired)
        {
            // Builds a fresh view model with ISDU support on, the bridge flag only for
            // WirelessBridge and the low-power flag for every non-wired type; e.g.
            // Reset(NetworkType.WirelessBridge) sets both IsABridge and IsLowPowerDevice, while
            // the default Wired sets neither.
            lock (_lockObject)
            {
                // The old instance is unsubscribed before it is replaced so its later property
                // changes no longer raise TypeChanged through this view.
                _communicationViewModel.OnPropChanged -= CommunicationViewModel_OnPropertyChanged;
                _communicationViewModel = new CommunicationViewModel_t();
                _communicationViewModel.OnPropChanged += CommunicationViewModel_OnPropertyChanged;
                _communicationViewModel.CommNetworkType = networkType;

                _communicationViewModel.IsduSupported = true;

                if (networkType == NetworkType.WirelessBridge)
                    _communicationViewModel.IsABridge = true;

                if (networkType != NetworkType.Wired)
                    _communicationViewModel.IsLowPowerDevice = true;

                // DataContext is reassigned because the bindings otherwise stay attached to the
                // discarded instance.
                DataContext = _communicationViewModel;

                // Clearing the search makes every row of the new collection visible.
                SearchTextBoxConnections.ClearSearch();
            }
        }

        /// <summary>
        /// Adopts an already-built view model and moves the property-change subscription to it;
        /// unlike Reset it applies no defaults.
        /// </summary>
        public void SetCommunicationViewModel(CommunicationViewModel_t communicationViewModel)
        {
            lock (_lockObject)
            {
                _communicationViewModel.OnPropChanged -= CommunicationViewModel_OnPropertyChanged;
                _communicationViewModel = communicationViewModel;
                _communicationViewModel.OnPropChanged += CommunicationViewModel_OnPropertyChanged;
                DataContext = _communicationViewModel;

                SearchTextBoxConnections.ClearSearch();
            }
        }

        /// <summary>
        /// Loads a profile: clears the search, stores the profile and rebuilds Connections from its
        /// physical layer, wrapping each Connection_t with the image database. A null profile
        /// leaves the current view model untouched.
        /// </summary>
        public void SetCommunicationNetworkProfile(CommNetworkProfileBase_t commNetworkProfile, int processDataInLength, int processDataOutLength, ImageDatabase imageDatabase)
        {
            lock (_lockObject)
            {
                SearchTextBoxConnections.ClearSearch();

                if (commNetworkProfile != null)
                {
                    _communicationViewModel.CommNetworkProfile = commNetworkProfile;
                    // Emptied after the new profile is stored, so connections of a previously
                    // loaded profile never mix with the new ones.
                    _communicationViewModel.Connections.Clear();

                    if (commNetworkProfile is CommNetworkProfile_t commNetworkProfileWired)
                    {
                        // Only wired profiles set the modes, derived from the physical layer's
                        // MSequenceCapability; OperateType also depends on the process data
                        // lengths. Wireless profiles keep whatever modes the view model already
                        // held.
                        _communicationViewModel.PreoperateType = Classes.Utility.GetPreoperateType(commNetworkProfileWired.TransportLayers.PhysicalLayer.MSequenceCapability);
                        _communicationViewModel.OperateType = Classes.Utility.GetOperateType(commNetworkProfileWired.TransportLayers.PhysicalLayer.MSequenceCapability, processDataInLength, processDataOutLength);

                        // Connections move from the physical layer into view models and the list
                        // is then emptied, so while editing they live only in the view models; the
                        // CommNetworkProfileBase getter appends them again on a clone.
                        foreach (Connection_t connection in ((PhysicalLayer_t)commNetworkProfileWired.TransportLayers.PhysicalLayer).Connections)
                            _communicationViewModel.Connections.Add(new ConnectionViewModel_t(connection, imageDatabase));

                        ((PhysicalLayer_t)commNetworkProfileWired.TransportLayers.PhysicalLayer).Connections.Clear();
                    }
                    else if (commNetworkProfile is WirelessCommNetworkProfile_t commNetworkProfileWireless)
                    {
                        // Same move as the wired branch, without touching operate or preoperate
                        // modes.
                        foreach (Connection_t connection in ((PhysicalLayer_t)commNetworkProfileWireless.TransportLayers.PhysicalLayer).Connections)
                            _communicationViewModel.Connections.Add(new ConnectionViewModel_t(connection, imageDatabase));

                        ((PhysicalLayer_t)commNetworkProfileWireless.TransportLayers.PhysicalLayer).Connections.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Bridges the view model's parameterless change callback to TypeChanged.
        /// </summary>
        private void CommunicationViewModel_OnPropertyChanged()
        {
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
        }

        /// <summary>
        /// Shows a fixed TBIT time text for the first three bitrate entries; any other index,
        /// including -1 when nothing is selected, clears the label.
        /// </summary>
        private void ComboBoxBitrate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxBitrate.SelectedIndex == 0)
                LabelTbitTime.Content = "TBIT time: 208,33 μs";
            else if (ComboBoxBitrate.SelectedIndex == 1)
                LabelTbitTime.Content = "TBIT time: 26,04 μs";
            else if (ComboBoxBitrate.SelectedIndex == 2)
                LabelTbitTime.Content = "TBIT time: 4,34 μs";
            else
                LabelTbitTime.Content = string.Empty;

            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
        }

        /// <summary>
        /// Shows the on-request data length for preoperate indices 0 to 3; any other index leaves
        /// the previous text in place.
        /// </summary>
        private void ComboBoxPreoperateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxPreoperateType.SelectedIndex == 0)
                TextBoxPreoperateOnRequestLength.Text = "1 byte";
            else if (ComboBoxPreoperateType.SelectedIndex == 1)
                TextBoxPreoperateOnRequestLength.Text = "2 byte";
            else if (ComboBoxPreoperateType.SelectedIndex == 2)
                TextBoxPreoperateOnRequestLength.Text = "8 byte";
            else if (ComboBoxPreoperateType.SelectedIndex == 3)
                TextBoxPreoperateOnRequestLength.Text = "32 byte";

            // Raised whether or not a branch matched, so the checker runs after every selection
            // change.
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
        }

        /// <summary>
        /// Fills three descriptive text boxes for the selected operate type: indices 0 to 3 show
        /// on-request data of 1, 2, 8 or 32 byte with no process data, and 4 to 14 add process data
        /// sizes. An index outside 0 to 14 leaves all three boxes unchanged.
        /// </summary>
        private void ComboBoxOperateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxOperateType.SelectedIndex == 0)
            {
                TextBoxOperateOnRequestLength.Text = "1 byte";
                TextBoxProcessDataInLength.Text = "0 byte";
                TextBoxProcessDataOutLength.Text = "0 byte";
            }
            else if (ComboBoxOperateType.SelectedIndex == 1)
            {
                TextBoxOperateOnRequestLength.Text = "2 byte";
                TextBoxProcessDataInLength.Text = "0 byte";
                TextBoxProcessDataOutLength.Text = "0 byte";
            }
            else if (ComboBoxOperateType.SelectedIndex == 2)
            {
                TextBoxOperateOnRequestLength.Text = "8 byte";
                TextBoxProcessDataInLength.Text = "0 byte";
                TextBoxProcessDataOutLength.Text = "0 byte";
            }
            else if (ComboBoxOperateType.SelectedIndex == 3)
            {
                TextBoxOperateOnRequestLength.Text = "32 byte";
                TextBoxProcessDataInLength.Text = "0 byte";
                TextBoxProcessDataOutLength.Text = "0 byte";
            }
            else if (ComboBoxOperateType.SelectedIndex == 4)
            {
                // Index 4 uses 2 byte on-request data and shows two alternative octet ranges for
                // input and output.
                TextBoxOperateOnRequestLength.Text = "2 byte";
                TextBoxProcessDataInLength.Text = "0..32 octet or 3..32 octet";
                TextBoxProcessDataOutLength.Text = "3..32 octet or 0..32 octet";
            }
            else if (ComboBoxOperateType.SelectedIndex == 5)
            {
                // Indices 5 to 9 use 1 byte on-request data with fixed process data of 1 or 2 byte
                // in one or both directions.
                TextBoxOperateOnRequestLength.Text = "1 byte";
                TextBoxProcessDataInLength.Text = "1 byte";
                TextBoxProcessDataOutLength.Text = "0 byte";
            }
            else if (ComboBoxOperateType.SelectedIndex == 6)
            {
                TextBoxOperateOnRequestLength.Text = "1 byte";
                TextBoxProcessDataInLength.Text = "2 byte";
                TextBoxProcessDataOutLength.Text = "0 byte";
            }
            else if (ComboBoxOperateType.SelectedIndex == 7)
            {
                TextBoxOperateOnRequestLength.Text = "1 byte";
                TextBoxProcessDataInLength.Text = "0 byte";
                TextBoxProcessDataOutLength.Text = "1 byte";
            }
            else if (ComboBoxOperateType.SelectedIndex == 8)
            {
                TextBoxOperateOnRequestLength.Text = "1 byte";
                TextBoxProcessDataInLength.Text = "0 byte";
                TextBoxProcessDataOutLength.Text = "2 byte";
            }
            else if (ComboBoxOperateType.SelectedIndex == 9)
            {
                TextBoxOperateOnRequestLength.Text = "1 byte";
                TextBoxProcessDataInLength.Text = "1 byte";
                TextBoxProcessDataOutLength.Text = "1 byte";
            }
            else if (ComboBoxOperateType.SelectedIndex == 10)
            {
                // Index 10 shows bit ranges; indices 11 to 14 repeat the on-request lengths of 0
                // to 3 (1, 2, 8, 32 byte) with open-ended process data sizes.
                TextBoxOperateOnRequestLength.Text = "1 byte";
                TextBoxProcessDataInLength.Text = "9..16 bit or 1..16 bit";
                TextBoxProcessDataOutLength.Text = "1..16 bit or 9..16 bit";
            }
            else if(ComboBoxOperateType.SelectedIndex == 11)
            {
                TextBoxOperateOnRequestLength.Text = "1 byte";
                TextBoxProcessDataInLength.Text = ">0 bit, octet or ≥0 bit, octet";
                TextBoxProcessDataOutLength.Text = "≥0 bit, octet or >0 bit, octet";
            }
            else if(ComboBoxOperateType.SelectedIndex == 12)
            {
                TextBoxOperateOnRequestLength.Text = "2 byte";
                TextBoxProcessDataInLength.Text = ">0 bit, octet or ≥0 bit, octet";
                TextBoxProcessDataOutLength.Text = "≥0 bit, octet or >0 bit, octet";
            }
            else if(ComboBoxOperateType.SelectedIndex == 13)
            {
                TextBoxOperateOnRequestLength.Text = "8 byte";
                TextBoxProcessDataInLength.Text = ">0 bit, octet or ≥0 bit, octet";
                TextBoxProcessDataOutLength.Text = "≥0 bit, octet or >0 bit, octet";
            }
            else if(ComboBoxOperateType.SelectedIndex == 14)
            {
                TextBoxOperateOnRequestLength.Text = "32 byte";
                TextBoxProcessDataInLength.Text = ">0 bit, octet or ≥0 bit, octet";
                TextBoxProcessDataOutLength.Text = "≥0 bit, octet or >0 bit, octet";
            }

            // Raised even when the index matched no branch, so the checker runs after every
            // selection change.
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
        }

        /// <summary>
        /// Passes the live Connections collection and product list to the designer dialog; on a
        /// confirmed dialog the grid selects the dialog's ConnectionViewModel and the three change
        /// events fire, while a cancelled dialog raises nothing.
        /// </summary>
        private void ButtonNewConnection_Click(object sender, RoutedEventArgs e)
        {
            ConnectorDesignerView connectorDesignerView = new ConnectorDesignerView(_communicationViewModel.Connections, AvailableProductids);
            if (connectorDesignerView.ShowDialog() == true)
            {
                ListViewConnections.SelectedItem = connectorDesignerView.ConnectionViewModel;

                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _communicationViewModel.Connections.Select(o => o.Connection));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
            }
        }

        private void ButtonRemoveConnection_Click(object sender, RoutedEventArgs e)
        {
            // Selected items are copied to a list first because removing rows from Connections
            // changes SelectedItems during the loop.
            List<ConnectionViewModel_t> connectionViewModels = ListViewConnections.SelectedItems.Cast<ConnectionViewModel_t>().ToList();

            // With nothing selected no event fires.
            if (connectionViewModels.Count > 0)
            {
                foreach (ConnectionViewModel_t connectionViewModel in connectionViewModels)
                    _communicationViewModel.Connections.Remove(connectionViewModel);

                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _communicationViewModel.Connections.Select(o => o.Connection));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
            }
        }

        /// <summary>
        /// Acts only on the focused selection; with nothing selected, or a selected item that is
        /// not a connection view model, the click does nothing.
        /// </summary>
        private void ButtonEditConnection_Click(object sender, RoutedEventArgs e)
        {
            if (ListViewConnections.SelectedItem is ConnectionViewModel_t selectedConnectionViewModel)
            {
                // Unlike the new-connection path, the dialog also receives the connection being
                // edited.
                ConnectorDesignerView connectorDesignerView = new ConnectorDesignerView(_communicationViewModel.Connections, selectedConnectionViewModel, AvailableProductids);
                if (connectorDesignerView.ShowDialog() == true)
                {
                    ListViewConnections.SelectedItem = connectorDesignerView.ConnectionViewModel;

                    TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
                    CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _communicationViewModel.Connections.Select(o => o.Connection));
                    TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
                }
            }
        }

        /// <summary>
        /// Shared handler that makes the checker run when a bound control loses focus.
        /// </summary>
        private void Control_LostFocus(object sender, RoutedEventArgs e)
        {
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
        }

        /// <summary>
        /// Commits a grid cell edit. Only the Description column is handled; a commit in any other
        /// bound column returns before UpdateSource or any event, and a cancelled edit or non-bound
        /// column falls through with no binding and both flags false, so nothing happens.
        /// </summary>
        private void ListViewConnections_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            bool count = false;
            bool updated = false;
            BindingExpression bindingExpression = null;

            if (e.EditAction == DataGridEditAction.Commit)
                if (e.Column is DataGridBoundColumn col)
                {
                    string bindingPath = (col.Binding as Binding).Path.Path;
                    int rowId = e.Row.GetIndex();

                    // The row index and Items use the same indexing, so this yields the edited
                    // row's view model.
                    ConnectionViewModel_t connectionViewModel = ListViewConnections.Items[rowId] as ConnectionViewModel_t;

                    if (bindingPath == "Description")
                    {
                        TextBox textBox = e.EditingElement as TextBox;
                        bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                        // An edit counts only when the typed text differs from the current
                        // description; e.g. retyping the same text raises no events and skips the
                        // id check.
                        count = !textBox.Text.Equals(connectionViewModel.Description);

                        if (count)
                        {
                            // When non-empty text is entered and HasMultiReference reports the
                            // description's id as shared, the connection gets a new unique id
                            // prefixed T_, so the new text is stored under its own id rather than
                            // the shared one.
                            if (!string.IsNullOrEmpty(textBox.Text))
                                if (connectionViewModel.Connection.Description != null && Classes.TextRefCounter.HasMultiReference(connectionViewModel.Connection.Description.TextId))
                                    connectionViewModel.Connection.Description.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
                            // Set even when the text was cleared, so the host rebuilds text
                            // references in that case too.
                            updated = true;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

            // The binding is pushed to the view model only after any id change above.
            bindingExpression?.UpdateSource();

            if (count) TypeChanged?.Invoke(new object(), CheckerEventArgs.CommunicationChangedEventArgs);
            // Here TextRefCollectionUpdateNeeded carries EventArgs.Empty instead of
            // CommunicationChangedEventArgs.
            if (updated) TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
        }

        /// <summary>
        /// Appends a clone of the selected connection view model, selects the last row and raises
        /// the same three events as adding or removing a connection; with nothing selected the
        /// click does nothing.
        /// </summary>
        private void ButtonCloneConnection_Click(object sender, RoutedEventArgs e)
        {
            if (ListViewConnections.SelectedItem is ConnectionViewModel_t selectedConnectionViewModel)
            {
                ConnectionViewModel_t cloneConnectionViewModel = SolvoTra.IOLink.IODD.Helper.Utility.Clone<ConnectionViewModel_t>(selectedConnectionViewModel);

                _communicationViewModel.Connections.Add(cloneConnectionViewModel);

                if (_communicationViewModel.Connections.Count > 0)
                    ListViewConnections.SelectedIndex = _communicationViewModel.Connections.Count - 1;

                TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
                CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _communicationViewModel.Connections.Select(o => o.Connection));
                TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
            }
        }

        /// <summary>
        /// Checked and Unchecked share one body and both read IsChecked rather than inferring the
        /// state from the event that fired.
        /// </summary>
        private void IsduSupported_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            IsduSupportChanged?.Invoke((sender as CheckBox)?.IsChecked == true);
        }

        private void IsduSupported_CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            IsduSupportChanged?.Invoke((sender as CheckBox)?.IsChecked == true);
        }

        /// <summary>
        /// Runs the checker when the compatibility checkbox loses focus.
        /// </summary>
        private void CheckBoxCompatibleWith_LostFocus(object sender, RoutedEventArgs e)
        {
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
        }

        /// <summary>
        /// Network-related checkboxes raise both events, TypeChanged first, and report the view
        /// model's CommNetworkType rather than the checkbox state.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
            NetworkTypeChanged?.Invoke(_communicationViewModel.CommNetworkType);
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
            NetworkTypeChanged?.Invoke(_communicationViewModel.CommNetworkType);
        }

        /// <summary>
        /// Reports the network type when the combo box loses focus rather than on each selection
        /// change, and raises NetworkTypeChanged before TypeChanged, the reverse of the checkbox
        /// handlers.
        /// </summary>
        private void ComboBoxNetworkProfile_OnLostFocus(object sender, RoutedEventArgs e)
        {
            NetworkTypeChanged?.Invoke(_communicationViewModel.CommNetworkType);
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.CommunicationChangedEventArgs);
        }
    }
}
