/*
 * Code-behind for a WPF control that edits the device identity and document info of an IODD device
 * description, such as vendor, device IDs, text references, logo and device variants. It keeps one
 * DeviceInfoViewModel_t as its DataContext, supplied by SetDeviceInfo or SetDeviceInfoViewModel or
 * created empty by Reset. DocumentInfo and DeviceIdentity build fresh snapshots from that view
 * model and the four text-reference text boxes. User edits change the view model and then raise
 * TypeChanged, CollectionChanged and TextRefCollectionUpdateNeeded for the host. The host pushes
 * renamed text ids or new text values back through OnTextIdChanged and OnTextChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using SolvoTra.Common.Utility.Extensions;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Types;
using MessageBox = System.Windows.MessageBox;

namespace SolvoTra.IODD_Editor.Views
{
  /// <summary>
  /// Interaction logic for DeviceInfoView.xaml
  /// </summary>
  public partial class DeviceInfoView : UserControl, ICheckable, IEditor<DeviceVariant_t>
  {
    /// <summary>
    /// Monitor held by DocumentInfo, DeviceIdentity, SetDeviceInfo and Reset while they read or
    /// replace _deviceInfoViewModel.
    /// </summary>
    private object _lockObject = new object();

    /// <summary>
    /// Set by Reset in the constructor and afterwards only replaced with non-null instances (the
    /// setter and SetDeviceInfoViewModel both turn away null), so members dereference it without
    /// checks.
    /// </summary>
    DeviceInfoViewModel_t _deviceInfoViewModel;

    /// <summary>
    /// Defines the EventHandler for the TypeChanged event.
    /// </summary>
    public event EventHandler<CheckerEventArgs> TypeChanged;

    /// <summary>
    /// Defines the CollectionChanged event Stream.
    /// </summary>
    public event EventHandler<IEnumerable<DeviceVariant_t>> CollectionChanged;

    /// <summary>
    /// Raised after anything that may change the set or content of text references (text edits,
    /// reference selection, variant add, edit, clone or remove, view model ExecuteChecker), so the
    /// host can re-read TextRefs; the sender carries no meaning.
    /// </summary>
    public event EventHandler<EventArgs> TextRefCollectionUpdateNeeded;
    /// <summary>
    /// The constructor subscribes a handler that writes the latinized device name into the view
    /// model's IoddFileNameDeviceNamePart, so each raise also updates the file name.
    /// </summary>
    internal event EventHandler<NameChangedEventArgs> DeviceNameChanged;

    /// <summary>
    /// Collects the Clone() results of vendor text, vendor URL, the device name if set, device
    /// family, then each variant's name and description where present; e.g. a device name plus two
    /// variants with both texts gives 4 + 2*2 = 8 entries.
    /// </summary>
    public List<TextRef_t> TextRefs
    {
      get
      {
        List<TextRef_t> textRefs = new List<TextRef_t>();

        textRefs.Add(this.TextBoxVendorText.TextRef.Clone());
        textRefs.Add(this.TextBoxVendorURL.TextRef.Clone());
        if (this.TextBoxDeviceName.TextRef != null)
        {
          textRefs.Add(this.TextBoxDeviceName.TextRef.Clone());
        }

        textRefs.Add(this.TextBoxDeviceFamily.TextRef.Clone());

        foreach (DeviceVariantViewModel_t variant in _deviceInfoViewModel.DeviceVariantCollection)
        {
          DeviceVariant_t deviceVariant = variant.DeviceVariantModel;
          if (deviceVariant != null)
          {
            if (deviceVariant.Name != null)
              textRefs.Add(deviceVariant.Name.Clone());

            if (deviceVariant.Description != null)
              textRefs.Add(deviceVariant.Description.Clone());
          }
        }
        return textRefs;
      }
    }

    /// <summary>
    /// Joins vendor name, device-name part, ReleaseDate as eight digits (yyyyMMdd) and a fixed
    /// suffix, e.g. "VendorX-Sensor-&lt;yyyyMMdd&gt;-IODD1.1".
    /// </summary>
    public string IoddFileName { get => _deviceInfoViewModel.VendorName + "-" + _deviceInfoViewModel.IoddFileNameDeviceNamePart + "-" + _deviceInfoViewModel.ReleaseDate.ToString("yyyyMMdd") + "-IODD1.1"; }

    /// <summary>
    /// Unlike IoddFileName, starts from the view model's IoddFileName rather than vendor name plus
    /// device-name part, and ends in "-IODD1.0.1".
    /// </summary>
    public string LegacyIoddFileName { get => _deviceInfoViewModel.IoddFileName + "-" + _deviceInfoViewModel.ReleaseDate.ToString("yyyyMMdd") + "-IODD1.0.1"; }

    public DocumentInfo_t DocumentInfo
    {
      get
      {
        lock (this._lockObject)
        {
          return new DocumentInfo_t
          {
            Version = this._deviceInfoViewModel.Version,
            ReleaseDate = this._deviceInfoViewModel.ReleaseDate,
            CopyRight = this._deviceInfoViewModel.Copyright
          };
        }
      }
    }

    /// <summary>
    /// Builds a new DeviceIdentity_t on every call: vendor name and IDs come from the view model,
    /// text references come from the text boxes (device name may be null through ?.), and variant
    /// models and additional IDs are appended from the view model's collections.
    /// </summary>
    public DeviceIdentity_t DeviceIdentity
    {
      get
      {
        lock (_lockObject)
        {
          DeviceIdentity_t deviceIdentity = new DeviceIdentity_t
          {
            VendorName = this._deviceInfoViewModel.VendorName,
            VendorId = this._deviceInfoViewModel.DeviceIdentity.VendorId,
            DeviceId = this._deviceInfoViewModel.DeviceIdentity.DeviceId,
            VendorText = this.TextBoxVendorText.TextRef.Clone(),
            VendorUrl = this.TextBoxVendorURL.TextRef.Clone(),
            VendorLogo = this._deviceInfoViewModel.DeviceIdentity.VendorLogo,
            DeviceName = this.TextBoxDeviceName.TextRef?.Clone(),
            DeviceFamily = this.TextBoxDeviceFamily.TextRef.Clone()
          };

          foreach (DeviceVariantViewModel_t variant in this._deviceInfoViewModel.DeviceVariantCollection)
          {
            // Variant models are added without Clone, unlike the text references above.
            deviceIdentity.DeviceVariantCollection.DeviceVariants.Add(variant.DeviceVariantModel);
          }

          foreach (DeviceIdViewModel_t id in this._deviceInfoViewModel.AdditionalDeviceIds)
          {
            deviceIdentity.AdditionalDeviceIds.Add(id.Id);
          }

          return deviceIdentity;
        }
      }
    }

    /// <summary>
    /// The getter first writes a fresh DeviceIdentity snapshot into the view model, so callers see
    /// the text boxes' current references; the setter ignores null and only swaps DataContext,
    /// leaving ExecuteChecker wiring and the text boxes to SetDeviceInfoViewModel.
    /// </summary>
    public DeviceInfoViewModel_t DeviceInfoViewModel
    {
      get
      {
        this._deviceInfoViewModel.DeviceIdentity = this.DeviceIdentity;

        return this._deviceInfoViewModel;
      }
      set
      {
        if (value != null)
        {
          this._deviceInfoViewModel = value;
          this.DataContext = this._deviceInfoViewModel;
        }
      }
    }

    /// <summary>
    /// Vendor logo is listed first and only when both image and name are set; then, per variant in
    /// collection order, its icon before its symbol, each only when its flag says it exists.
    /// </summary>
    public List<ImageViewModel_t> Images
    {
      get
      {
        List<ImageViewModel_t> imageViewModels = new List<ImageViewModel_t>();

        if (this._deviceInfoViewModel.VendorLogo != null && !string.IsNullOrEmpty(this._deviceInfoViewModel.VendorLogoName))
        {
          imageViewModels.Add(new ImageViewModel_t(_deviceInfoViewModel.VendorLogo, _deviceInfoViewModel.VendorLogoName, ImageType.Logo));
        }

        foreach (DeviceVariantViewModel_t deviceVariantViewModel in this._deviceInfoViewModel.DeviceVariantCollection)
        {
          if (deviceVariantViewModel.IconExists)
            imageViewModels.Add(deviceVariantViewModel.Icon);

          if (deviceVariantViewModel.SymbolExists)
            imageViewModels.Add(deviceVariantViewModel.Symbol);
        }

        return imageViewModels;
      }
    }
    /// <summary>
    /// The thread culture is set before the XAML components are created, and Reset runs before the
    /// DeviceNameChanged handler is attached, so Reset's own DeviceNameChanged raise does not touch
    /// the file-name part.
    /// </summary>
    public DeviceInfoView()
    {
      SetCultureInfo();
      this.InitializeComponent();
      this.Reset();
      this.DeviceNameChanged += (sender, e) => this._deviceInfoViewModel.IoddFileNameDeviceNamePart = e.Name.LatinizeGermanCharacters();
      // Binds the search box to the variants grid; SetDefaultFilter then supplies the match
      // predicate it uses.
      SearchTextBoxDeviceVariants.SetDataGrid(ListViewDeviceVariants);
      SetDefaultFilter();
    }

    /// <summary>
    /// Attached to the current view model's ExecuteChecker; forwards each view-model change as
    /// TextRefCollectionUpdateNeeded followed by TypeChanged.
    /// </summary>
    private void PropertyHasChanged(object sender, EventArgs eventArgs)
    {
      this.TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
      this.TypeChanged?.Invoke(new object(), CheckerEventArgs.DeviceInfoChangedEventArgs);
    }

    private void SetDefaultFilter()
    {
      // Case-insensitive substring match on ProductId or Name; e.g. search "ab" keeps ProductId
      // "XAB-1", and an empty search keeps every row because IndexOf("") returns 0.
      this.SearchTextBoxDeviceVariants.ModelFilter = (x, s) => ((x as DeviceVariantViewModel_t).ProductId).IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 || (x as DeviceVariantViewModel_t).Name.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    private void SetCultureInfo()
    {
      // Copies the current culture and overrides only its short date pattern, so dates format as
      // yyyy-MM-dd; only the current thread's culture is changed.
      CultureInfo culture = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);

      culture.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";

      System.Threading.Thread.CurrentThread.CurrentCulture = culture;
    }

    /// <summary>
    /// Replaces the old id in every reference that carries it, so several matches are all renamed;
    /// vendor text, URL and family are expected to have references, while device name and variant
    /// texts are null-checked. Bindings refresh only if something matched.
    /// </summary>
    public void OnTextIdChanged(string textId, string newValue)
    {
      bool changed = false;

      if (this.TextBoxVendorText.TextRef.TextId.Equals(textId))
      {
        this.TextBoxVendorText.TextRef.TextId = newValue;
        changed = true;
      }

      if (this.TextBoxVendorURL.TextRef.TextId.Equals(textId))
      {
        this.TextBoxVendorURL.TextRef.TextId = newValue;
        changed = true;
      }

      if (this.TextBoxDeviceFamily.TextRef.TextId.Equals(textId))
      {
        this.TextBoxDeviceFamily.TextRef.TextId = newValue;
        changed = true;
      }

      if (this.TextBoxDeviceName.TextRef != null && this.TextBoxDeviceName.TextRef.TextId.Equals(textId))
      {
        this.TextBoxDeviceName.TextRef.TextId = newValue;
        changed = true;
      }

      foreach (DeviceVariantViewModel_t variant in _deviceInfoViewModel.DeviceVariantCollection)
      {
        DeviceVariant_t deviceVariant = variant.DeviceVariantModel;
        if (deviceVariant != null)
        {
          if (deviceVariant.Name != null && deviceVariant.Name.TextId.Equals(textId))
          {
            deviceVariant.Name.TextId = newValue;
            changed = true;
          }

          if (deviceVariant.Description != null && deviceVariant.Description.TextId.Equals(textId))
          {
            deviceVariant.Description.TextId = newValue;
            changed = true;
          }
        }
      }

      if (changed)
      {
        this.UpdateBinding();
      }
    }

    /// <summary>
    /// Same matching as OnTextIdChanged but sets Value; a device-name match also raises
    /// DeviceNameChanged so the file-name part follows the new text.
    /// </summary>
    public void OnTextChanged(string textId, string newValue)
    {
      bool changed = false;

      if (this.TextBoxVendorText.TextRef.TextId.Equals(textId))
      {
        this.TextBoxVendorText.TextRef.Value = newValue;
        changed = true;
      }

      if (this.TextBoxVendorURL.TextRef.TextId.Equals(textId))
      {
        this.TextBoxVendorURL.TextRef.Value = newValue;
        changed = true;
      }

      if (this.TextBoxDeviceFamily.TextRef.TextId.Equals(textId))
      {
        this.TextBoxDeviceFamily.TextRef.Value = newValue;
        changed = true;
      }

      if (this.TextBoxDeviceName.TextRef != null && this.TextBoxDeviceName.TextRef.TextId.Equals(textId))
      {
        this.TextBoxDeviceName.TextRef.Value = newValue;
        this.DeviceNameChanged?.Invoke(EventArgs.Empty, new NameChangedEventArgs(this.GetDeviceName()));
        changed = true;
      }

      foreach (DeviceVariantViewModel_t variant in _deviceInfoViewModel.DeviceVariantCollection)
      {
        DeviceVariant_t deviceVariant = variant.DeviceVariantModel;
        if (deviceVariant != null)
        {
          if (deviceVariant.Name != null && deviceVariant.Name.TextId.Equals(textId))
          {
            deviceVariant.Name.Value = newValue;
            changed = true;
          }

          if (deviceVariant.Description != null && deviceVariant.Description.TextId.Equals(textId))
          {
            deviceVariant.Description.Value = newValue;
            changed = true;
          }
        }
      }

      if (changed)
      {
        this.UpdateBinding();
      }
    }

    /// <summary>
    /// Strips every "V", splits on dots, parses each part and increments only the last, e.g.
    /// "V1.2.9" gives [1,2,10] and "V1.2.10". A part that fails to parse throws before the
    /// assignment, and the exception is dropped, so Version stays as it was.
    /// </summary>
    public void IncreaseDocumentVersion()
    {
      try
      {
        string[] splittedVersion = this._deviceInfoViewModel.Version.Replace("V", string.Empty).Split(new char[] { '.' });

        int[] versionAsIntegerArray = new Int32[splittedVersion.Length];

        for (int i = 0; i < splittedVersion.Length; i++)
        {
          versionAsIntegerArray[i] = Int32.Parse(splittedVersion[i]);
          if (i == splittedVersion.Length - 1)
          {
            versionAsIntegerArray[i]++;
          }
        }

        this._deviceInfoViewModel.Version = $"V{string.Join(".", versionAsIntegerArray)}";
      }
      catch
      {

      }
    }

    public void UpdateBinding()
    {
      // The search is cleared first so the variants grid shows all rows before the view model and
      // the four text boxes refresh.
      this.SearchTextBoxDeviceVariants.ClearSearch();

      this._deviceInfoViewModel.Update();

      TextBoxVendorText.UpdateBinding();
      TextBoxVendorURL.UpdateBinding();
      TextBoxDeviceName.UpdateBinding();
      TextBoxDeviceFamily.UpdateBinding();
    }

    /// <summary>
    /// Sequence matters: unhook the old view model's ExecuteChecker so it stops raising events,
    /// build and hook the new one, load the four text boxes, then set DataContext and raise
    /// DeviceNameChanged and CollectionChanged with the new variant models.
    /// </summary>
    public void SetDeviceInfo(string ioddFileName, DocumentInfo_t documentInfo, DeviceIdentity_t deviceIdentity, ImageDatabase imageDatabase)
    {

      lock (this._lockObject)
      {
        if (this._deviceInfoViewModel != null)
        {
          this._deviceInfoViewModel.ExecuteChecker -= PropertyHasChanged;
        }

        this._deviceInfoViewModel = new DeviceInfoViewModel_t(ioddFileName,
                                                                documentInfo,
                                                                deviceIdentity,
                                                                imageDatabase);

        this._deviceInfoViewModel.ExecuteChecker += PropertyHasChanged;

        this.TextBoxVendorURL.InitializeDataContext(deviceIdentity.VendorUrl);

        this.TextBoxVendorText.InitializeDataContext(deviceIdentity.VendorText);

        this.TextBoxDeviceName.InitializeDataContext(deviceIdentity.DeviceName);

        this.TextBoxDeviceFamily.InitializeDataContext(deviceIdentity.DeviceFamily);      

        this.DataContext = this._deviceInfoViewModel;

        // The logo field is enabled here when a logo exists; this method does not disable it.
        if (this._deviceInfoViewModel.VendorLogo != null)
        {
          this.TextBoxVendorLogo.IsEnabled = true;
        }

        this.SearchTextBoxDeviceVariants.ClearSearch();

        this.DeviceNameChanged?.Invoke(EventArgs.Empty, new NameChangedEventArgs(this.GetDeviceName()));

        this.CollectionChanged?.Invoke(EventArgs.Empty, this._deviceInfoViewModel.DeviceVariantCollection.Select(o => o.DeviceVariantModel));
      }
    }

    /// <summary>
    /// A null argument falls back to Reset. Otherwise it rewires ExecuteChecker around the
    /// DeviceInfoViewModel setter, without the lock, and unlike SetDeviceInfo raises no
    /// CollectionChanged.
    /// </summary>
    public void SetDeviceInfoViewModel(DeviceInfoViewModel_t deviceInfoViewModel)
    {
      if (deviceInfoViewModel == null)
      {
        this.Reset();
        return;
      }

      if (this._deviceInfoViewModel != null)
      {
        this._deviceInfoViewModel.ExecuteChecker -= PropertyHasChanged;
      }

      this.DeviceInfoViewModel = deviceInfoViewModel;

      this._deviceInfoViewModel.ExecuteChecker += PropertyHasChanged;

      // Any exception while loading the text boxes is logged as a notification in the main
      // window's message logger, and the remaining steps still run.
      try
      {
        this.TextBoxVendorText.InitializeDataContext(deviceInfoViewModel.DeviceIdentity.VendorText);

        this.TextBoxVendorURL.InitializeDataContext(deviceInfoViewModel.DeviceIdentity.VendorUrl);


        // The device-name box is loaded only when the identity has a name; otherwise it keeps its
        // previous reference.
        if (deviceInfoViewModel.DeviceIdentity.DeviceName != null)
        {
          this.TextBoxDeviceName.InitializeDataContext(deviceInfoViewModel.DeviceIdentity.DeviceName);
        }

        this.TextBoxDeviceFamily.InitializeDataContext(deviceInfoViewModel.DeviceIdentity.DeviceFamily);
      }
      catch(Exception ex)
      {
        global::IODD_Editor.MainWindow.MessageLogger.AddNotification(new UnhandledExceptionNotification_t(ex));
      }

      if (this._deviceInfoViewModel.VendorLogo != null)
      {
        this.TextBoxVendorLogo.IsEnabled = true;
      }

      this.SearchTextBoxDeviceVariants.ClearSearch();

      this.DeviceNameChanged?.Invoke(EventArgs.Empty, new NameChangedEventArgs(this.GetDeviceName()));
    }

    /// <summary>
    /// Same wiring as SetDeviceInfo but with an empty view model and no CollectionChanged; the
    /// constructor relies on it to make _deviceInfoViewModel non-null.
    /// </summary>
    public void Reset()
    {
      lock (this._lockObject)
      {
        if (this._deviceInfoViewModel != null)
        {
          this._deviceInfoViewModel.ExecuteChecker -= PropertyHasChanged;
        }

        this._deviceInfoViewModel = new DeviceInfoViewModel_t();

        this._deviceInfoViewModel.ExecuteChecker += PropertyHasChanged;

        this.TextBoxVendorURL.InitializeDataContext(this._deviceInfoViewModel.DeviceIdentity.VendorUrl);

        this.TextBoxVendorText.InitializeDataContext(this._deviceInfoViewModel.DeviceIdentity.VendorText);

        this.TextBoxDeviceName.InitializeDataContext(this._deviceInfoViewModel.DeviceIdentity.DeviceName);

        this.TextBoxDeviceFamily.InitializeDataContext(this._deviceInfoViewModel.DeviceIdentity.DeviceFamily);

        this.DataContext = this._deviceInfoViewModel;

        this.SearchTextBoxDeviceVariants.ClearSearch();

        this.DeviceNameChanged?.Invoke(EventArgs.Empty, new NameChangedEventArgs(this.GetDeviceName()));
      }
    }

    /// <summary>
    /// Each time focus leaves, resyncs the date picker's SelectedDate with the view model's
    /// ReleaseDate.
    /// </summary>
    private void Control_LostFocus(object sender, RoutedEventArgs e)
    {
      if (this.DataContext != null)
      {
        DeviceInfoViewModel_t dataContext = this.DataContext as DeviceInfoViewModel_t;
        if (dataContext != null)
        {
          this.TextBoxDocumentReleaseDate.SelectedDate = dataContext.ReleaseDate;
        }
      }
    }

    /// <summary>
    /// The logo must be exactly 160x90 px: a matching image is stored as is, another size is stored
    /// only after the user agrees to a resize, and a cancelled selector or a No answer leaves the
    /// logo unchanged. VendorLogoName is not set here.
    /// </summary>
    private void ButtonOpenVendorLogo_Click(object sender, RoutedEventArgs e)
    {
      System.Drawing.Image vendorLogo = null;

      int requiredWidth = 160;
      int requiredHeight = 90;


      if (Utility.ShowImageSelector(ref vendorLogo))
      {
        if (vendorLogo.Width == requiredWidth && vendorLogo.Height == requiredHeight)
        {
          this._deviceInfoViewModel.VendorLogo = vendorLogo;
          this.TextBoxVendorLogo.IsEnabled = true;
        }
        else
        {
          if (System.Windows.MessageBox.Show($"The logo's size must be {requiredWidth.ToString()}x{requiredHeight.ToString()}px, do you allow to resize it?.", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
          {
            this._deviceInfoViewModel.VendorLogo = Utility.ResizeImage(vendorLogo, requiredWidth, requiredHeight);
            this.TextBoxVendorLogo.IsEnabled = true;
          }
        }
      }
    }

    /// <summary>
    /// Clearing both image and name drops the logo from Images, which needs both.
    /// </summary>
    private void ButtonRemoveClearLogo_Click(object sender, RoutedEventArgs e)
    {
      this._deviceInfoViewModel.VendorLogo = null;
      this._deviceInfoViewModel.VendorLogoName = string.Empty;
      this.TextBoxVendorLogo.IsEnabled = false;
    }

    /// <summary>
    /// Reading the DeviceInfoViewModel property (rather than the field) for VendorName also
    /// rebuilds its DeviceIdentity as a side effect of the getter.
    /// </summary>
    private void ButtonNewDeviceVariant_Click(object sender, RoutedEventArgs e)
    {
      DeviceVariantDialog deviceVariantDialog = new DeviceVariantDialog(this._deviceInfoViewModel.DeviceVariantCollection, this.DeviceInfoViewModel.VendorName);
      if (deviceVariantDialog.ShowDialog() == true)
      {
        // After a confirmed dialog, the variant returned by the dialog is selected and the three
        // change events are raised.
        ListViewDeviceVariants.SelectedItem = deviceVariantDialog.DeviceVariantViewModel;
        this.TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.DeviceInfoChangedEventArgs);
        this.CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, this._deviceInfoViewModel.DeviceVariantCollection.Select(o => o.DeviceVariantModel));
        this.TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);

      }
    }

    /// <summary>
    /// Selected rows are copied to a list first, because removing items from the collection changes
    /// SelectedItems during the loop.
    /// </summary>
    private void ButtonRemoveDeviceVariant_Click(object sender, RoutedEventArgs e)
    {
      List<DeviceVariantViewModel_t> selectedItems = ListViewDeviceVariants.SelectedItems.Cast<DeviceVariantViewModel_t>().ToList();

      if (selectedItems.Count > 0)
      {
        for (int i = 0; i < selectedItems.Count; i++)
        {
          this._deviceInfoViewModel.DeviceVariantCollection.RemoveEx(selectedItems[i]);
        }

        // The default view is refreshed after the removals so the grid and its filter re-evaluate
        // the collection.
        CollectionViewSource.GetDefaultView(this._deviceInfoViewModel.DeviceVariantCollection).Refresh();
        this.TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.DeviceInfoChangedEventArgs);
        this.CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, this._deviceInfoViewModel.DeviceVariantCollection.Select(o => o.DeviceVariantModel));
        this.TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
      }
    }

    private void ButtonEditDeviceVariant_Click(object sender, RoutedEventArgs e)
    {
      object selectedItem = ListViewDeviceVariants.SelectedItem;
      if (selectedItem is DeviceVariantViewModel_t)
      {
        // Same flow as adding, but the dialog receives the selected variant; nothing is raised if
        // the selection is not a variant or the dialog is not confirmed.
        DeviceVariantDialog deviceVariantDialog = new DeviceVariantDialog(this._deviceInfoViewModel.DeviceVariantCollection, (DeviceVariantViewModel_t)selectedItem, this.DeviceInfoViewModel.VendorName);
        if (deviceVariantDialog.ShowDialog() == true)
        {
          ListViewDeviceVariants.SelectedItem = deviceVariantDialog.DeviceVariantViewModel;
          this.TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.DeviceInfoChangedEventArgs);
          this.CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, this._deviceInfoViewModel.DeviceVariantCollection.Select(o => o.DeviceVariantModel));
          this.TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
        }
      }
    }

    private void ButtonVendorSelector_Click(object sender, RoutedEventArgs e)
    {
      VendorIdSelector vendorIdSelector = new VendorIdSelector();
      if (vendorIdSelector.ShowDialog() == true)
      {
        // The selector's vendor ID is stored as text, together with the vendor name.
        this._deviceInfoViewModel.VendorId = vendorIdSelector.VendorId.ToString();
        this._deviceInfoViewModel.VendorName = vendorIdSelector.VendorName;
        this.TypeChanged?.Invoke(new object(), CheckerEventArgs.DeviceInfoChangedEventArgs);
      }
    }

    /// <summary>
    /// The dialog is shown before the sender's Name is read; the Name picks which text box gets the
    /// chosen reference. An unmatched name changes no box, but TypeChanged and
    /// TextRefCollectionUpdateNeeded are still raised after a confirmed dialog.
    /// </summary>
    private void TextRefSelectorButton_Click(object sender, RoutedEventArgs e)
    {

      TextRefSelectorWindow textRefSelectorWindow = new TextRefSelectorWindow();

      bool? dialogResult = textRefSelectorWindow.ShowDialog();
      string buttonName = ((Button)sender).Name;

      if (dialogResult == true)
      {
        switch (buttonName)
        {
          case "ButtonSelectVendorText":
            this.TextBoxVendorText.SetTextRef(textRefSelectorWindow.SelectedTextReference);
            break;

          case "ButtonSelectVendorUrl":
            this.TextBoxVendorURL.SetTextRef(textRefSelectorWindow.SelectedTextReference);
            break;

          case "ButtonSelectDeviceName":
            this.TextBoxDeviceName.SetTextRef(textRefSelectorWindow.SelectedTextReference);
            this.DeviceNameChanged?.Invoke(sender, new NameChangedEventArgs(this.GetDeviceName()));
            break;

          case "ButtonSelectDeviceFamily":
            this.TextBoxDeviceFamily.SetTextRef(textRefSelectorWindow.SelectedTextReference);
            break;
        }

        this.TypeChanged?.Invoke(new object(), CheckerEventArgs.DeviceInfoChangedEventArgs);
        this.TextRefCollectionUpdateNeeded?.Invoke(new object(), EventArgs.Empty);
      }
    }

    /// <summary>
    /// Shared by the text boxes: any text change raises all three events, including
    /// DeviceNameChanged, even when the box edited was not the device name.
    /// </summary>
    private void ObservableControl_TextValueChanged(object sender, EventArgs e)
    {
      this.TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
      this.TypeChanged?.Invoke(new object(), CheckerEventArgs.DeviceInfoChangedEventArgs);
      this.DeviceNameChanged?.Invoke(sender, new NameChangedEventArgs(this.GetDeviceName()));
    }

    /// <summary>
    /// Returns an empty string when the device-name box has no value, so subscribers and the
    /// file-name part get "" rather than null.
    /// </summary>
    private string GetDeviceName()
    {

      if (!TextBoxDeviceName.HasValue)
      {
        return string.Empty;
      }

      return this.TextBoxDeviceName.TextRef.Value;
    }

    /// <summary>
    /// Handles commits only. For ProductId, Name or Description it compares the edited text with
    /// the variant's current value, pushes the binding itself and raises TypeChanged, plus
    /// TextRefCollectionUpdateNeeded for Name or Description, only when the text differs.
    /// </summary>
    private void ListViewDeviceVariants_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
      bool typeChanged = false;
      bool textRefChanged = false;

      System.Windows.Data.BindingExpression bindingExpression = null;

      if (e.EditAction == DataGridEditAction.Commit)
      {
        DataGridBoundColumn column = e.Column as DataGridBoundColumn;

        if (column != null)
        {
          // The column's binding path names the edited property; the row index picks the variant
          // from the grid's items.
          string prop = ((column.Binding as Binding).Path).Path;
          int row = e.Row.GetIndex();
          DeviceVariantViewModel_t deviceVariantViewModel = ListViewDeviceVariants.Items[row] as DeviceVariantViewModel_t;

          if (prop == "ProductId")
          {
            TextBox editingElement = e.EditingElement as TextBox;
            bindingExpression = editingElement.GetBindingExpression(TextBox.TextProperty);
            typeChanged = !editingElement.Text.Equals(deviceVariantViewModel.ProductId);
          }
          else if (prop == "Name")
          {
            TextBox editingElement = e.EditingElement as TextBox;
            bindingExpression = editingElement.GetBindingExpression(TextBox.TextProperty);
            typeChanged = !editingElement.Text.Equals(deviceVariantViewModel.Name);

            if (typeChanged)
            {
              // When the edited name's TextId is referenced elsewhere, the variant gets a fresh
              // "T_" id first, so the new text applies to this variant alone and the other users
              // keep theirs.
              if (!string.IsNullOrEmpty(editingElement.Text) && deviceVariantViewModel.DeviceVariantModel.Name != null && TextRefCounter.HasMultiReference(deviceVariantViewModel.DeviceVariantModel.Name.TextId))
              {
                deviceVariantViewModel.DeviceVariantModel.Name.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
              }

              textRefChanged = true;
            }
          }
          else if (prop == "Description")
          {
            TextBox editingElement = e.EditingElement as TextBox;
            bindingExpression = editingElement.GetBindingExpression(TextBox.TextProperty);
            typeChanged = !editingElement.Text.Equals(deviceVariantViewModel.Description);

            if (typeChanged)
            {
              if (!string.IsNullOrEmpty(editingElement.Text) && deviceVariantViewModel.DeviceVariantModel.Description != null && TextRefCounter.HasMultiReference(deviceVariantViewModel.DeviceVariantModel.Description.TextId))
              {
                deviceVariantViewModel.DeviceVariantModel.Description.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
              }

              textRefChanged = true;
            }
          }
        }
      }

      // The editing text is pushed to the view model here, before TypeChanged and
      // TextRefCollectionUpdateNeeded are raised below.
      if (bindingExpression != null)
      {
        bindingExpression.UpdateSource();
      }

      if (typeChanged)
      {
        TypeChanged?.Invoke(new object(), CheckerEventArgs.DeviceInfoChangedEventArgs);
      }

      if (textRefChanged)
      {
        TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
      }
    }

    private void ButtonCloneDeviceVariant_Click(object sender, RoutedEventArgs e)
    {
      DeviceVariantViewModel_t selectedItem = ListViewDeviceVariants.SelectedItem as DeviceVariantViewModel_t;

      if (selectedItem != null)
      {
        // The clone is appended at the end and the last index is then selected.
        DeviceVariantViewModel_t deviceVariantViewModel = SolvoTra.IOLink.IODD.Helper.Utility.Clone<DeviceVariantViewModel_t>(selectedItem);

        this._deviceInfoViewModel.DeviceVariantCollection.Add(deviceVariantViewModel);
        this.ListViewDeviceVariants.SelectedIndex = this._deviceInfoViewModel.DeviceVariantCollection.Count - 1;

        this.TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.DeviceInfoChangedEventArgs);
        this.CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, this._deviceInfoViewModel.DeviceVariantCollection.Select(o => o.DeviceVariantModel));
        this.TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
      }
    }

    private void ButtonNewDeviceId_Click(object sender, RoutedEventArgs e)
    {
      // The dialog receives the whole view model; only a confirmed dialog raises TypeChanged.
      DeviceIdDialogWindow deviceIdDialogWindow = new DeviceIdDialogWindow(this._deviceInfoViewModel);
      if (deviceIdDialogWindow.ShowDialog() == true)
      {
        this.TypeChanged?.Invoke(new object(), CheckerEventArgs.DeviceInfoChangedEventArgs);
      }
    }

    private void ButtonEditDeviceId_Click(object sender, RoutedEventArgs e)
    {
      DeviceIdViewModel_t selectedItem = ListViewAdditionalDeviceIds.SelectedItem as DeviceIdViewModel_t;
      if (selectedItem != null)
      {
        DeviceIdDialogWindow deviceIdDialogWindow = new DeviceIdDialogWindow(this._deviceInfoViewModel, selectedItem);

        if (deviceIdDialogWindow.ShowDialog() == true)
        {
          this.TypeChanged?.Invoke(new object(), CheckerEventArgs.DeviceInfoChangedEventArgs);
        }
      }
    }

    private void ButtonRemoveDeviceId_Click(object sender, RoutedEventArgs e)
    {

      DeviceIdViewModel_t selectedItem = ListViewAdditionalDeviceIds.SelectedItem as DeviceIdViewModel_t;
      if (selectedItem != null)
      {
        // Removes the selected ID from the view model's AdditionalDeviceIds, which DeviceIdentity
        // reads on its next call.
        this._deviceInfoViewModel.AdditionalDeviceIds.Remove(selectedItem);
        this.TypeChanged?.Invoke(new object(), CheckerEventArgs.DeviceInfoChangedEventArgs);
      }
    }

    private void ListViewAdditionalDeviceIds_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
      // Any committed cell edit counts as a change; the edited value is not compared here.
      if (e.EditAction == DataGridEditAction.Commit)
      {
        this.TypeChanged?.Invoke(new object(), CheckerEventArgs.DeviceInfoChangedEventArgs);
      }
    }


    /// <summary>
    /// Only the Id column is sorted here; other columns keep DataGrid's default sorting. The new
    /// direction is the reverse of the current one, and an unsorted column (null) becomes
    /// Ascending, e.g. null, then Ascending, then Descending.
    /// </summary>
    private void ListViewAdditionalDeviceIds_Sorting(object sender, DataGridSortingEventArgs e)
    {
      DataGridColumn column = e.Column;
      if (column == this.DataGridTextColumnId)
      {
        e.Handled = true;

        IComparer comparer = new CustomGridColumnSorter<DeviceIdViewModel_t>(column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending, (a, b) => a.Id.CompareTo(b.Id));

        column.SortDirection = column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
        ListCollectionView dataView = (ListCollectionView)CollectionViewSource.GetDefaultView(ListViewAdditionalDeviceIds.ItemsSource);
        // The custom comparer on the ListCollectionView orders rows by Id.CompareTo in the chosen
        // direction.
        dataView.CustomSort = comparer;
      }
    }
  }
}
