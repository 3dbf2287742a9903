/*
 * Lets the user create or edit one connector definition (its type, pin and wire layout, symbol
 * image, description and product references) and writes it into a caller-owned collection of
 * connections on save. One constructor starts from an empty Connection_t; the other works on the
 * result of Helper.Clone of an existing entry and fills the pin list from that connection's wires.
 * Changing the connection type rebuilds the pin list with defaults and picks a matching symbol
 * from the image selector's list, but in edit mode the first selection-changed event is skipped so
 * the loaded wires survive. Save validates, copies the in-use pins back as wires, adds or replaces
 * the entry and raises OnClose(true); cancel raises OnClose(false) and leaves the collection
 * alone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Types;
using Helper = SolvoTra.IOLink.IODD.Helper.Utility;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    public partial class ConnectorDesignerPage : Page
    {
        /// <summary>
        /// Working view model that the page binds to and edits; it only reaches _connections when
        /// Save succeeds.
        /// </summary>
        private ConnectionViewModel_t _connectionViewModel;
        /// <summary>
        /// Entry passed in for editing, kept so Save can find and replace it in _connections; null
        /// when creating a new connection.
        /// </summary>
        private ConnectionViewModel_t _originalConnectionViewModel;

        /// <summary>
        /// Pin rows shown in ListViewPinLayout; rebuilt from scratch whenever the layout is
        /// initialised, and the source of the wires written on Save. In create mode it stays null
        /// until a connection type is selected.
        /// </summary>
        private ObservableCollection<PinViewModel_t> _pins;
        /// <summary>
        /// Caller-owned collection; this page only appends to it or replaces an item in it, and
        /// only from ButtonSave_Click.
        /// </summary>
        private ObservableCollection<ConnectionViewModel_t> _connections;
        /// <summary>
        /// True when constructed with an existing connection; decides between replace and add on
        /// Save and gates the first type-selection event.
        /// </summary>
        private bool _isEditing;
        /// <summary>
        /// Text a pin text box had when it gained focus, compared on LostFocus to detect an edit.
        /// </summary>
        private string _textBoxValue;
        /// <summary>
        /// Starts true and is cleared by the first ComboBoxConnectionType selection change.
        /// </summary>
        private bool _firstLoad = true;

        /// <summary>
        /// Never null: the constructors substitute an empty list when no product ids are given.
        /// </summary>
        public List<ProductRef_t> AvailableProductids { get; }
        public ObservableCollection<PinViewModel_t> Pins => _pins;
        public ConnectionViewModel_t ConnectionViewModel => _connectionViewModel;
        public bool IsEditing => _isEditing;


        /// <summary>
        /// Raised by CloseWindow with true after a successful save and false on cancel.
        /// </summary>
        public event EventHandler<bool?> OnClose;

        #region Initializers
        /// <summary>
        /// Copies stored wire data from an existing connection onto the default pins built by
        /// InitializePinLayout(ConnectionTypes), so that method must run first. Only the pins
        /// listed per type are touched; the others keep their defaults.
        /// </summary>
        private void SetupPinLayout(Connection_t connection)
        {
            switch (connection.ConnectionType)
            {
                // For the four-pin types only Wire2 is taken from the stored connection, and its
                // colour is forced to WH whatever was stored; Wire1, Wire3 and Wire4 keep the
                // fixed defaults.
                case ConnectionTypes.M5ConnectionT:
                case ConnectionTypes.M8ConnectionT:
                case ConnectionTypes.M12_4ConnectionT:
                    // List.Find returns null when no stored wire has this name, in which case the
                    // default Wire2 pin is left as built.
                    var l_wire = connection.Wires.Find(wire => wire.WireName == WireType.Wire2);

                    if (l_wire != null)
                    {
                        if (Utility.FindItem(_pins, item => item.Pin == WireType.Wire2, out var outItem))
                        {
                            outItem.Color = WireColor.WH;
                            outItem.Function = l_wire.Function;

                            // Here the name is copied only when it has a non-empty value, unlike
                            // the other branches, which copy any non-null name, even an empty one.
                            if (l_wire.Name != null && !string.IsNullOrEmpty(l_wire.Name.Value))
                            {
                                outItem.Wire.Name = new TextRef_t(l_wire.Name.TextId, l_wire.Name.Value);
                            }
                        }
                    }
                    break;
                // For the five-pin type both Wire2 and Wire5 are restored, each keeping its stored
                // colour rather than a forced one.
                case ConnectionTypes.M12_5ConnectionT:
                    {
                        var l1_wire = connection.Wires.Find(wire => wire.WireName == WireType.Wire2);

                        if (l1_wire != null && Utility.FindItem(_pins, item => item.Pin == WireType.Wire2, out var l1WireViewModel))
                        {
                            l1WireViewModel.Color = l1_wire.Color;
                            l1WireViewModel.Function = l1_wire.Function;
                            if (l1_wire.Name != null)
                            {
                                l1WireViewModel.Wire.Name = new TextRef_t(l1_wire.Name.TextId, l1_wire.Name.Value);
                            }
                        }

                        var l2_wire = connection.Wires.Find(wire => wire.WireName == WireType.Wire5);

                        if (l2_wire != null && Utility.FindItem(_pins, item => item.Pin == WireType.Wire5, out var l2WireViewModel3Pin))
                        {
                            l2WireViewModel3Pin.Color = l2_wire.Color;
                            l2WireViewModel3Pin.Function = l2_wire.Function;

                            if (l2_wire.Name != null)
                            {
                                l2WireViewModel3Pin.Wire.Name = new TextRef_t(l2_wire.Name.TextId, l2_wire.Name.Value);
                            }
                        }
                        break;
                    }
                // Cable and Other types have nine free pins; each pin is marked in use exactly
                // when the stored connection has a wire with the same WireName, which in turn
                // controls whether Save writes it back.
                case ConnectionTypes.CableConnectionT:
                case ConnectionTypes.OtherConnectionT:
                    foreach (var wireViewModel in _pins)
                    {
                        var wire = connection.Wires.Find(x => x.WireName == wireViewModel.Pin);

                        if (wire != null)
                        {
                            // Without this flag the pin would be dropped by ButtonSave_Click,
                            // which keeps only pins with InUse set.
                            wireViewModel.InUse = true;
                            wireViewModel.Color = wire.Color;
                            wireViewModel.Function = wire.Function;

                            if (wire.Name != null)
                            {
                                wireViewModel.Wire.Name = new TextRef_t(wire.Name.TextId, wire.Name.Value);
                            }
                        }
                        else
                        {
                            wireViewModel.InUse = false;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds default pins from the combo box selection and also writes that selection into the
        /// connection's type. Does nothing when nothing is selected or there is no view model,
        /// leaving the previous pins in place.
        /// </summary>
        private void InitializePinLayout()
        {
            if (ComboBoxConnectionType.SelectedIndex > -1 && _connectionViewModel != null)
            {
                // The selected index is cast directly to ConnectionTypes, so the combo box items
                // must stay in the same order as the enum values.
                _connectionViewModel.Connection.ConnectionType = (ConnectionTypes)ComboBoxConnectionType.SelectedIndex;

                // Indexes 0 to 2 give the four-pin set, 3 the five-pin set and any other index the
                // nine generic black wires; e.g. index 3 yields pins Wire1 to Wire5 with Wire5
                // grey and NC.
                switch (ComboBoxConnectionType.SelectedIndex)
                {
                    case 0:
                    case 1:
                    case 2:
                        _pins = new ObservableCollection<PinViewModel_t>
                        {
                            new PinViewModel_t(CreateWire(WireColor.BN, WireFunction.Power_supply_positive, WireType.Wire1), true, false, false),
                            new PinViewModel_t(CreateWire(WireColor.WH, WireFunction.Other, WireType.Wire2), true, false, true),
                            new PinViewModel_t(CreateWire(WireColor.BU, WireFunction.Power_supply_negative, WireType.Wire3), true, false, false),
                            new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.CQ, WireType.Wire4), true, false, false)
                        };
                        break;
                    // Same pins as the four-pin case plus a grey NC Wire5.
                    case 3:
                        _pins = new ObservableCollection<PinViewModel_t>
                        {
                            new PinViewModel_t(CreateWire(WireColor.BN, WireFunction.Power_supply_positive, WireType.Wire1), true, false, false),
                            new PinViewModel_t(CreateWire(WireColor.WH, WireFunction.Other, WireType.Wire2), true, false, true),
                            new PinViewModel_t(CreateWire(WireColor.BU, WireFunction.Power_supply_negative, WireType.Wire3), true, false, false),
                            new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.CQ, WireType.Wire4), true, false, false),
                            new PinViewModel_t(CreateWire(WireColor.GY, WireFunction.NC, WireType.Wire5), true, false, true)
                        };
                        break;
                    // Generic layout: nine black wires of function Other, each built with a
                    // different flag pattern from the fixed layouts.
                    default:
                        _pins = new ObservableCollection<PinViewModel_t>
                        {
                            new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other, WireType.Wire1), false, true, true),
                            new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other, WireType.Wire2), false, true, true),
                            new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other, WireType.Wire3), false, true, true),
                            new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other, WireType.Wire4), false, true, true),
                            new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other, WireType.Wire5), false, true, true),
                            new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other, WireType.Wire6), false, true, true),
                            new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other, WireType.Wire7), false, true, true),
                            new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other, WireType.Wire8), false, true, true),
                            new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other, WireType.Wire9), false, true, true)
                        };
                        break;
                }

                // A new collection instance is created each time, so the list view must be
                // re-pointed at it to show the change.
                ListViewPinLayout.ItemsSource = _pins;
            }
        }

        /// <summary>
        /// Picks a default symbol for the selected connection type by scanning the image list of a
        /// freshly created ImageSelectorPage for a fixed file name. For Cable, Other or when no
        /// image matches, the current symbol is left unchanged.
        /// </summary>
        private void InitializeImage()
        {
            if (ComboBoxConnectionType.SelectedIndex > -1 && _connectionViewModel != null)
            {
                // The page is never navigated to here; it is created only to read its
                // ImageManagerViewModel.ImageList.
                var page = new ImageSelectorPage(_connections, _connectionViewModel);

                switch ((ConnectionTypes)ComboBoxConnectionType.SelectedIndex)
                {
                    case ConnectionTypes.M5ConnectionT:
                        foreach (var image in page.ImageManagerViewModel.ImageList)
                        {
                            // The first image whose FileName matches exactly wins; the inner break
                            // stops the scan at that match.
                            if (image.FileName == "m5")
                            {
                                // The symbol is set to the value Helper.Clone returns for the list
                                // entry rather than to the entry itself.
                                _connectionViewModel.Symbol = Helper.Clone(image);
                                break;
                            }
                        }
                        break;
                    case ConnectionTypes.M8ConnectionT:
                        foreach (var image in page.ImageManagerViewModel.ImageList)
                        {
                            if (image.FileName == "m8")
                            {
                                _connectionViewModel.Symbol = Helper.Clone(image);
                                break;
                            }
                        }
                        break;
                    case ConnectionTypes.M12_4ConnectionT:
                        foreach (var image in page.ImageManagerViewModel.ImageList)
                        {
                            if (image.FileName == "m12-4")
                            {
                                _connectionViewModel.Symbol = Helper.Clone(image);
                                break;
                            }
                        }
                        break;
                    case ConnectionTypes.M12_5ConnectionT:
                        foreach (var image in page.ImageManagerViewModel.ImageList)
                        {
                            if (image.FileName == "m12-5")
                            {
                                _connectionViewModel.Symbol = Helper.Clone(image);
                                break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the default pins for a given type; used by the edit constructor, where the type
        /// comes from the loaded connection instead of the combo box. The pin sets match those in
        /// the parameterless overload.
        /// </summary>
        private void InitializePinLayout(ConnectionTypes connectionType)
        {
            switch (connectionType)
            {
                case ConnectionTypes.M5ConnectionT:
                case ConnectionTypes.M8ConnectionT:
                case ConnectionTypes.M12_4ConnectionT:
                    _pins = new ObservableCollection<PinViewModel_t>
                    {
                        new PinViewModel_t(CreateWire(WireColor.BN,   WireFunction.Power_supply_positive,   WireType.Wire1),  true, false, false),
                        new PinViewModel_t(CreateWire(WireColor.WH,   WireFunction.Other, WireType.Wire2), true, false, true),
                        new PinViewModel_t(CreateWire(WireColor.BU,   WireFunction.Power_supply_negative,WireType.Wire3), true, false, false),
                        new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.CQ, WireType.Wire4), true, false, false)
                    };
                    break;

                case ConnectionTypes.M12_5ConnectionT:
                    _pins = new ObservableCollection<PinViewModel_t>
                    {
                        new PinViewModel_t(CreateWire(WireColor.BN,   WireFunction.Power_supply_positive,   WireType.Wire1),  true, false, false),
                        new PinViewModel_t(CreateWire(WireColor.WH,   WireFunction.Other, WireType.Wire2), true, false, true),
                        new PinViewModel_t(CreateWire(WireColor.BU,   WireFunction.Power_supply_negative,WireType.Wire3), true, false, false),
                        new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.CQ, WireType.Wire4), true, false, false),
                        new PinViewModel_t(CreateWire(WireColor.GY, WireFunction.NC, WireType.Wire5), true, false, true)
                    };
                    break;
                default:
                    _pins = new ObservableCollection<PinViewModel_t>
                    {
                        new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other,   WireType.Wire1),  false, true, true),
                        new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other,   WireType.Wire2), false, true, true),
                        new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other,   WireType.Wire3), false, true, true),
                        new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other,   WireType.Wire4), false, true, true),
                        new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other,   WireType.Wire5), false, true, true),
                        new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other,   WireType.Wire6), false, true, true),
                        new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other,   WireType.Wire7), false, true, true),
                        new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other,   WireType.Wire8), false, true, true),
                        new PinViewModel_t(CreateWire(WireColor.BK, WireFunction.Other,   WireType.Wire9), false, true, true)
                    };
                    break;
            }

            ListViewPinLayout.ItemsSource = _pins;
        }

        /// <summary>
        /// Wire_t is built from colour and function, with WireName set afterwards through an object
        /// initialiser.
        /// </summary>
        private Wire_t CreateWire(WireColor color, WireFunction function, WireType type)
        {
            return new Wire_t(color, function)
            {
                WireName = type
            };
        }

        #endregion

        #region Validators
        /// <summary>
        /// A connection without a symbol passes; otherwise the result is whatever the symbol's
        /// IsValid reports.
        /// </summary>
        private bool ValidateConnectionSymbol()
        {
            if (_connectionViewModel.Symbol != null)
            {
                return _connectionViewModel.Symbol.IsValid();
            }
            return true;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The default argument means a bare CloseWindow() reports false, just like cancel.
        /// </summary>
        private void CloseWindow(bool? dialogResult = false)
        {
            OnClose?.Invoke(this, dialogResult);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Create mode: starts from an empty Connection_t and sets no pin collection yet; pins
        /// appear once a connection type is selected.
        /// </summary>
        public ConnectorDesignerPage(ObservableCollection<ConnectionViewModel_t> connections, List<ProductRef_t> availableProductIds = null)
        {
            InitializeComponent();

            _isEditing = false;
            _connections = connections;
            _originalConnectionViewModel = null;
            _connectionViewModel = new ConnectionViewModel_t(new Connection_t(), null);
            this.DataContext = _connectionViewModel;
            TextBoxDescription.InitializeDataContext(_connectionViewModel.Connection.Description);
            this.AvailableProductids = availableProductIds ?? new List<ProductRef_t>();
            // _pins is still null here, so the pin list starts empty.
            ListViewPinLayout.ItemsSource = _pins;
        }

        /// <summary>
        /// Edit mode: works on a clone of the given view model, so changes reach _connections only
        /// through the replace in ButtonSave_Click; cancel leaves the original entry in the
        /// collection.
        /// </summary>
        public ConnectorDesignerPage(ObservableCollection<ConnectionViewModel_t> connections, ConnectionViewModel_t originalConnectionViewModel,
           List<ProductRef_t> availableProductIds = null)
        {
            InitializeComponent();

            _isEditing = true;
            _connections = connections;
            _originalConnectionViewModel = originalConnectionViewModel;
            // The page's DataContext, description box and pins all point at this copy, not at
            // originalConnectionViewModel.
            _connectionViewModel = Helper.Clone(originalConnectionViewModel);
            this.DataContext = _connectionViewModel;
            TextBoxDescription.InitializeDataContext(_connectionViewModel.Connection.Description);
            this.AvailableProductids = availableProductIds ?? new List<ProductRef_t>();
            // Defaults first, then stored wire data over them; SetupPinLayout looks up pins in
            // _pins and needs them to exist.
            InitializePinLayout(_connectionViewModel.ConnectionType);
            SetupPinLayout(_connectionViewModel.Connection);
        }
        #endregion

        #region Events
        /// <summary>
        /// Lets the user pick an image file and accepts it only if both width and height lie within
        /// 160 to 320 pixels inclusive; e.g. 200x300 is taken as is, while 400x200 leads to the
        /// rescale prompt.
        /// </summary>
        private void ButtonOpenDeviceSymbol_Click(object sender, RoutedEventArgs e)
        {
            System.Drawing.Image image = null;
            if (Utility.ShowImageSelector(ref image))
            {
                // Both bounds are inclusive, so exactly 160 or 320 pixels is accepted.
                if (image.Width >= 160 && image.Width <= 320 &&
                    image.Height >= 160 && image.Height <= 320)
                {
                    _connectionViewModel.ConnectionSymbol = image;
                    TextBoxConnectionSymbol.Focus();
                }
                else
                {
                    // Declining the prompt leaves the current symbol unchanged.
                    if (MessageBox.Show("The connection symbol's size must be 160 - 320px..160 - 320px, square. Do you want to rescale it?",
                        "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        var resizeWindow = new PictureResizeWindow(160, 320, 160, 320);
                        var result = resizeWindow.ShowDialog();

                        // ShowDialog returns a nullable bool; only an explicit true applies the
                        // resize, so closing or cancelling the resize window changes nothing.
                        if (result.HasValue && result.Value)
                        {
                            _connectionViewModel.ConnectionSymbol = Utility.ResizeImage(image, resizeWindow.NewSize.Width, resizeWindow.NewSize.Height);
                            TextBoxConnectionSymbol.Focus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears both the bound symbol and the text box showing it, so ValidateConnectionSymbol
        /// passes on Save.
        /// </summary>
        private void ButtonRemoveDeviceSymbol_Click(object sender, RoutedEventArgs e)
        {
            _connectionViewModel.Symbol = null;
            TextBoxConnectionSymbol.Text = string.Empty;
        }

        private void ButtonSelectSymbolImage_Click(object sender, RoutedEventArgs e)
        {
            // Opens the image selector on the same working view model; the null-conditional call
            // does nothing when the page is not hosted in a navigation container.
            NavigationService?.Navigate(new ImageSelectorPage(_connections, _connectionViewModel));
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }

        /// <summary>
        /// In create mode every selection rebuilds pins and symbol. In edit mode the first event is
        /// ignored so the pins the constructor restored from the stored connection are not replaced
        /// by defaults; later changes rebuild as usual.
        /// </summary>
        private void ComboBoxConnectionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_isEditing || !_firstLoad)
            {
                InitializePinLayout();
                InitializeImage();
            }
            // Cleared after the check above so only the very first event is skipped.
            if (_firstLoad)
            {
                _firstLoad = false;
            }
        }

        /// <summary>
        /// Checks run in order: product references, symbol, then the Other-type description. Any
        /// failure shows a message and returns without touching _connections or raising OnClose.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // At least one product reference is required before anything else is checked.
            if (_connectionViewModel.Connection.ProductRefs.Count == 0)
            {
                MessageBox.Show("At least one product id must be selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (!ValidateConnectionSymbol())
            {
                MessageBox.Show("If connection symbol is added the name must be specified.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Wires are rebuilt from the pins before the description check, so a save that fails
            // on the description still leaves the working copy's wires rewritten.
            _connectionViewModel.Connection.Wires.Clear();

            // Only pins marked in use become wires, in pin order; e.g. a cable with Wire1 and
            // Wire3 in use saves exactly those two wires.
            foreach (var wire in _pins)
            {
                if (wire.InUse)
                {
                    _connectionViewModel.Connection.Wires.Add(wire.Wire);
                }
            }

            // The description is taken from the text box's TextRef at save time rather than
            // through a binding.
            _connectionViewModel.Connection.Description = TextBoxDescription.TextRef;

            // Only the Other type requires a description; all other types may save with none.
            if (_connectionViewModel.ConnectionType == ConnectionTypes.OtherConnectionT && _connectionViewModel.Connection.Description == null)
            {
                MessageBox.Show("The description is mandatory for the 'Other' connection type.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Editing swaps the original entry for the working copy through Utility.ReplaceItem;
            // creating appends the new view model to the end.
            if (IsEditing)
            {
                Utility.ReplaceItem(_connections, _originalConnectionViewModel, _connectionViewModel);
            }
            else
            {
                _connections.Add(_connectionViewModel);
            }

            CloseWindow(true);
        }

        private void ButtonSelectConnectionDescription_Click(object sender, RoutedEventArgs e)
        {
            NavigationService?.Navigate(new TextRefSelectorPage(TextBoxDescription));
        }

        /// <summary>
        /// Does nothing unless the selected list item is a ProductIdViewModel_t; removal acts on
        /// the working view model's references.
        /// </summary>
        private void ButtonRemoveProductRef_Click(object sender, RoutedEventArgs e)
        {
            if (ListViewDeviceVariants.SelectedItem is ProductIdViewModel_t obj)
            {
                _connectionViewModel.ProductRefs.Remove(obj);
            }
        }

        /// <summary>
        /// Opens the product id selector to add a reference, limited to the ids passed into this
        /// page.
        /// </summary>
        private void ButtonNewProductRef_Click(object sender, RoutedEventArgs e)
        {
            NavigationService?.Navigate(new ProductIdSelectorPage(_connectionViewModel, AvailableProductids));
        }

        /// <summary>
        /// Editing requires a selected ProductIdViewModel_t; with no selection the button does
        /// nothing.
        /// </summary>
        private void ButtonEditProductRef_Click(object sender, RoutedEventArgs e)
        {
            if (ListViewDeviceVariants.SelectedItem is ProductIdViewModel_t obj)
            {
                NavigationService?.Navigate(new ProductIdSelectorPage(_connectionViewModel, obj, AvailableProductids));
            }
        }

        /// <summary>
        /// Remembers the text a box had on entry so TextBox_LostFocus can tell whether it was
        /// edited.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                _textBoxValue = textBox.Text;
            }
        }

        /// <summary>
        /// Applies only to text boxes bound to a PinViewModel_t. When the text differs from the
        /// value stored on focus, the wire's name gets a new id instead of keeping the one it was
        /// loaded with.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                if (textBox.DataContext is PinViewModel_t obj)
                {
                    // Ordinal comparison, so even a change of letter case counts as an edit.
                    if (!_textBoxValue.Equals(textBox.Text, StringComparison.Ordinal))
                    {
                        if (obj.Name != null)
                        {
                            // The new id comes from Helper.CreateUniqueId with the prefix "T_".
                            obj.Wire.Name.TextId = Helper.CreateUniqueId("T_");
                        }
                    }
                }
            }
        }
        #endregion
    }
}
