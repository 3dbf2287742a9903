/*
 * Provides the user-interface page of an IODD editor as a WPF control. It keeps observable lists
 * of menu view models and process data reference view models, shows them in data grids, and gives
 * the same menu list to three role controls (observer, maintenance, specialist). Data comes in
 * through SetUserInterface, from either of two model families, and through SetCollections. It is
 * edited through dialogs and in-grid cell edits, and goes back out through the MenuCollection,
 * UserInterface and TextRefs getters, which build new model collections from the view models on
 * each call. Changes are reported through TypeChanged, CollectionChanged and
 * TextRefCollectionUpdateNeeded, and renames of ids are logged to MainWindow.MessageLogger.
 * SetCollections must run before AddProfileSupport reads the variable catalogue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

using ApplicationSettings_t = SolvoTra.IODD_Editor.Classes.ApplicationSettings_t;
using CustomGridColumnSorter = SolvoTra.IODD_Editor.Classes.CustomGridColumnSorter<SolvoTra.IODD_Editor.ViewModels.ParameterRefViewModel_t>;
using IOLinkMenu_t = SolvoTra.IODD_Editor.Classes.IOLinkMenu_t;
using IOLinkMenuCollection_t = SolvoTra.IODD_Editor.Classes.IOLinkMenuCollection_t;
using IOLinkMenuRef_t = SolvoTra.IODD_Editor.Classes.IOLinkMenuRef_t;
using IOLinkParameterRef_t = SolvoTra.IODD_Editor.Classes.IOLinkParameterRef_t;
using IOLinkProcessDataCollection_t = SolvoTra.IODD_Editor.Classes.IOLinkProcessDataCollection_t;
using IOLinkProcessDataRef_t = SolvoTra.IODD_Editor.Classes.IOLinkProcessDataRef_t;
using IOLinkProcessDataRefCollection_t = SolvoTra.IODD_Editor.Classes.IOLinkProcessDataRefCollection_t;
using MainWindow = global::IODD_Editor.MainWindow;
using Menu_t = SolvoTra.IOLink.IODD.Types.Menu_t;
using MenuRef_t = SolvoTra.IOLink.IODD.Types.MenuRef_t;
using MenuRole_t = SolvoTra.IOLink.IODD.Types.MenuRole_t;
using MenuViewModel_t = SolvoTra.IODD_Editor.ViewModels.MenuViewModel_t;
using Notification_t = SolvoTra.IODD_Editor.Classes.Notification_t;
using ParameterRefViewModel_t = SolvoTra.IODD_Editor.ViewModels.ParameterRefViewModel_t;
using ProcessDataRefViewModel_t = SolvoTra.IODD_Editor.ViewModels.ProcessDataRefViewModel_t;
using Utility = SolvoTra.IODD_Editor.Classes.Utility;
using HelperUtility = SolvoTra.IOLink.IODD.Helper.Utility;
using Variable_t = SolvoTra.IOLink.IODD.Types.Variable_t;

namespace SolvoTra.IODD_Editor.Views
{
  /// <summary>
  /// Interaction logic for MenuCollectionView.xaml
  /// </summary>
  public partial class MenuCollectionView :  UserControl, IEditor<IOLinkMenu_t>, ICheckable
  {
    /// <summary>
    /// Variable catalogue passed to the menu dialog and searched by AddProfileSupport. It starts as
    /// null and is filled by SetCollections or the VariableCollection setter.
    /// </summary>
    private SolvoTra.IOLink.IODD.Types.VariableCollection_t _variableCollection;
    /// <summary>
    /// The one menu list of this control. Because it is readonly, the menu grid and the three role
    /// controls that receive it in SetMenuCollection keep the same instance while it is cleared and
    /// refilled.
    /// </summary>
    private readonly ObservableCollection<MenuViewModel_t>    _menuCollection = new ObservableCollection<MenuViewModel_t>();

    /// <summary>
    /// Process data references shown grouped by ProcessDataId. Each ListCollectionView built in
    /// this class wraps this same instance, so Clear and Add calls show up in the list view without
    /// rebinding.
    /// </summary>
    private readonly ObservableCollection<ProcessDataRefViewModel_t> _processDataRefCollection
      = new ObservableCollection<ProcessDataRefViewModel_t>();

    /// <summary>
    /// Lookup lists passed to the menu and process data dialogs. SetCollections replaces them by
    /// reference, so the datatype list becomes the Items list of the collection given there, not a
    /// copy of it.
    /// </summary>
    private List<Datatype_t>         _datatypeCollection    = new List<Datatype_t>();
    private List<ProcessDataInOut_t> _processDataCollection = new List<ProcessDataInOut_t>();
    /// <summary>
    /// Only AddProfileSupport takes this lock; every other method changes _menuCollection without
    /// it.
    /// </summary>
    private object                   _lock                  = new object();
    /// <summary>
    /// SelectedIndex that a combo box had when it got focus, compared again on LostFocus. One field
    /// serves every combo box wired to these handlers, and only the focused box writes it.
    /// </summary>
    private int _displayFormatSelectedIndex;

    /// <summary>
    /// CollectionChanged carries a deferred Select over _menuCollection. A handler that enumerates
    /// it later sees the list as it is at that time, not as it was when the event was raised.
    /// </summary>
    public event EventHandler<IEnumerable<IOLinkMenu_t>> CollectionChanged;
    public event EventHandler<EventArgs>                 TextRefCollectionUpdateNeeded;
    /// <summary>
    /// This event will be fired if any change will happen.
    /// </summary>
    public event EventHandler<CheckerEventArgs> TypeChanged;

    #region IEditor<IOLinkMenu_t> implementation

    public SolvoTra.IOLink.IODD.Types.VariableCollection_t VariableCollection { get => _variableCollection; set => _variableCollection = value; }

    /// <summary>
    /// Gathers every text reference the menus hold: each menu Name, plus the ActionStartedMessage
    /// and Description of each button parameter reference. The list is rebuilt on each get from
    /// Clone() results. OnTextIdChanged and OnTextChanged search the same three places, so a new
    /// text field has to be added to all three.
    /// </summary>
    public List<TextRef_t> TextRefs
    {
      get
      {
        List<TextRef_t> textRefsList = new List<TextRef_t>();

        //iterate through all Menu_t and save the textIds of names, which are not null
        foreach(MenuViewModel_t menuViewModel in _menuCollection) {
          IOLinkMenu_t ioLinkMenu_t = menuViewModel.MenuModel;

          if (ioLinkMenu_t.Name != null)
          {
            textRefsList.Add(ioLinkMenu_t.Name.Clone());
          }

          //iterate through all parameter references
          foreach(IOLinkParameterRef_t parameterRef in ioLinkMenu_t.ParameterRefCollection) {
            // Only button references carry texts. A reference with no Button adds nothing.
            if(parameterRef.Button == null)
              continue;

            if(parameterRef.Button.ActionStartedMessage != null)
            {
              textRefsList.Add(parameterRef.Button.ActionStartedMessage.Clone());
            }
            if(parameterRef.Button.Description != null) {
              textRefsList.Add(parameterRef.Button.Description.Clone());
            }
          }

        }

        return textRefsList;

      }
    }

    /// <summary>
    /// Builds a new IOLinkMenuCollection_t on every get, in list order, holding the MenuModel of
    /// each view model. Adding items to the result or removing them does not change the editor's
    /// own menu list.
    /// </summary>
    public IOLinkMenuCollection_t MenuCollection {
      get
      {
        IOLinkMenuCollection_t ioLinkMenuCollectio_t= new IOLinkMenuCollection_t();

        foreach (MenuViewModel_t menuViewModel in _menuCollection) {
          ioLinkMenuCollectio_t.Items.Add(menuViewModel.MenuModel);
        }

        return ioLinkMenuCollectio_t;
      }
    }

    /// <summary>
    /// Assembles the full user interface model. Menus and process data references are rebuilt from
    /// the view model lists, and the three role menu sets are read from the role controls'
    /// MenuRoleModel at the moment of the call.
    /// </summary>
    public IOLinkUserInterface_t UserInterface {
      get
      {
        IOLinkUserInterface_t ioLinkUserInterface_t= new IOLinkUserInterface_t() {
            MenuCollection = MenuCollection
          , ObserverRoleMenuSet = MenuRoleControlObserver.MenuRoleModel
          , SpecialistRoleMenuSet = MenuRoleControlSpecialist.MenuRoleModel
          , MaintenanceRoleMenuSet = MenuRoleControlMaitenance.MenuRoleModel
          , ProcessDataRefCollection = ProcessDataRefCollection
        };

        return ioLinkUserInterface_t;
      }
    }
    /// <summary>
    /// Get / Set the editors datatype collection.
    /// </summary>
    public List<Datatype_t> DatatypeCollection {
      get => _datatypeCollection;
      set => _datatypeCollection = value;
    }
    /// <summary>
    /// Get / Set the editors process data collection.
    /// </summary>
    public List<ProcessDataInOut_t> ProcessDataCollection {
      get => _processDataCollection;
      set => _processDataCollection = value;
    }

    #endregion

    /// <summary>
    /// Uses the same rebuild pattern for process data references. UserInterface reads it when
    /// assembling its result.
    /// </summary>
    private IOLinkProcessDataRefCollection_t ProcessDataRefCollection {
      get
      {
        IOLinkProcessDataRefCollection_t ioLinkProcessDataRefCollection_t = new IOLinkProcessDataRefCollection_t();
        foreach (ProcessDataRefViewModel_t viewModel in _processDataRefCollection) {
          ioLinkProcessDataRefCollection_t.Items.Add(viewModel.ProcessDataRefModel);
        }

        return ioLinkProcessDataRefCollection_t;
      }
    }
    /// <summary>
    /// Method will search all child elements for a VariableRef with the given id and replace
    /// its references id with the new id.
    /// </summary>
    /// <param name="id"> id The variable reference id which should be replaced. </param>
    /// <param name="newId"> The new variable reference id. </param>
    internal void ChangeVariableId(string id, string newId)
    {
      // A null or empty value on either side leaves everything unchanged.
      if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(newId)) {
        return;
      }

      // Walks every parameter reference of every menu and renames each match in place. Each match
      // is logged on its own, so a variable referenced in two menus gives two notifications, each
      // titled with its menu's Id.
      foreach (MenuViewModel_t vievModel in _menuCollection) {
        foreach (ParameterRefViewModel_t paramRef in vievModel.ParameterReferenceCollection) {
          if (paramRef.VariableId.Equals(id)) {
            paramRef.VariableId = newId;
            Notification_t notification = new Notification_t() {
                Title = Utility.Combine("User Interface", vievModel.Id)
              , Description = $"The referenced variable with id: '{id}' was replaced to: '{newId}'."
            };
            MainWindow.MessageLogger.AddNotification(notification);
          }
        }
      }
    }
    /// <summary>
    /// Renames the ProcessDataId of every process data reference equal to id and logs one
    /// notification per match. Null or empty ids are ignored, as in ChangeVariableId. Menu
    /// parameter references are not searched here.
    /// </summary>
    internal void ChangeProcessDataIn(string id, string newId)
    {
      if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(newId)) {
        return;
      }

      foreach (ProcessDataRefViewModel_t refViewModel in _processDataRefCollection) {
        if (refViewModel.ProcessDataId.Equals(id)) {
          refViewModel.ProcessDataId = newId;
          Notification_t notification = new Notification_t() {
            Title       = Utility.Combine("User Interface", "Process Data Reference")
            , Description = $"The referenced process data input / output with id: '{id}' was replaced to: '{newId}'."
          };
          MainWindow.MessageLogger.AddNotification(notification);
        }
      }
    }
    /// <summary>
    /// Gives a new TextId to every menu name and button text that uses textId; their Value is left
    /// unchanged. It searches the same three places that TextRefs collects from.
    /// </summary>
    public void OnTextIdChanged(string textId, string newValue)
    {
      bool isDirty = false;
      //iterate through all Menu_t to find all text references
      foreach (MenuViewModel_t menuModel in _menuCollection) {
        IOLinkMenu_t ioLinkMenu_t = menuModel.MenuModel;

        if (ioLinkMenu_t.Name != null && ioLinkMenu_t.Name.TextId.Equals(textId)) {
          ioLinkMenu_t.Name.TextId = newValue;
        }

      	//iterate through all parameter references
        foreach (IOLinkParameterRef_t parameterRef in ioLinkMenu_t.ParameterRefCollection) {
          if (parameterRef.Button == null)
            continue;

          if (parameterRef.Button.ActionStartedMessage != null && parameterRef.Button.ActionStartedMessage.TextId.Equals(textId))
          {
            parameterRef.Button.ActionStartedMessage.TextId = newValue;
          }
          if (parameterRef.Button.Description != null && parameterRef.Button.Description.TextId.Equals(textId))
          {
            parameterRef.Button.Description.TextId = newValue;
          }
        }
      }

      if (isDirty) {
        UpdateBinding();
      }
    }
    /// <summary>
    /// Counterpart of OnTextIdChanged. It keeps each TextId and overwrites the Value of every
    /// matching menu name, action message and button description, so they show the edited text
    /// under the same id.
    /// </summary>
    public void OnTextChanged(string textId, string newValue)
    {
      bool isDirty = false;
      //iterate through all Menu_t to find all text references
      foreach (MenuViewModel_t menuModel in _menuCollection) {
        IOLinkMenu_t ioLinkMenu_t = menuModel.MenuModel;

        if (ioLinkMenu_t.Name != null && ioLinkMenu_t.Name.TextId.Equals(textId)) {
          ioLinkMenu_t.Name.Value = newValue;
        }

      	//iterate through all parameter references
        foreach (IOLinkParameterRef_t parameterRef in ioLinkMenu_t.ParameterRefCollection) {
          if (parameterRef.Button == null)
            continue;

          if (parameterRef.Button.ActionStartedMessage != null && parameterRef.Button.ActionStartedMessage.TextId.Equals(textId))
          {
            parameterRef.Button.ActionStartedMessage.Value = newValue;
          }
          if (parameterRef.Button.Description != null && parameterRef.Button.Description.TextId.Equals(textId))
          {
            parameterRef.Button.Description.Value = newValue;
          }
        }
      }

      if (isDirty) {
        UpdateBinding();
      }
    }

    /// <summary>
    /// Update view bindings.
    /// </summary>
    public void UpdateBinding()
    {
      // The only refresh done here is clearing the search box, which resets the menu grid's
      // filter.
      SearchTextBoxMenus.ClearSearch();
    }

    /// <summary>
    /// Reset IODD view to its initial state.
    /// </summary>
    public void Reset()
    {
      // Empties the menu list, the search box and the three role controls. The process data
      // reference list and the lookup collections set by SetCollections are kept.
      ClearItems();
      SearchTextBoxMenus.ClearSearch();
      MenuRoleControlObserver.ResetView();
      MenuRoleControlMaitenance.ResetView();
      MenuRoleControlSpecialist.ResetView();
    }
    /// <summary>
    /// Empties only the menu list. The grid and the role controls see the change because they hold
    /// this same instance.
    /// </summary>
    public void ClearItems()
    {
      _menuCollection.Clear();
    }
    /// <summary>Set the editor user interface to display the given user interface.</summary>
    /// <param name="userInterface">       The user interface.</param>
    /// <param name="processDataCollection">The process data collection of the given device variant.</param>
    public void SetUserInterface(UserInterface_t userInterface, ProcessDataCollection_t processDataCollection)
    {
      // The role menu sets are applied first, then the menus and process data references are
      // loaded. A null userInterface resets the view instead.
      if (userInterface != null) {
        MenuRoleControlObserver.SetMenuRole(userInterface.ObserverRoleMenuSet);
        MenuRoleControlMaitenance.SetMenuRole(userInterface.MaintenanceRoleMenuSet);
        MenuRoleControlSpecialist.SetMenuRole(userInterface.SpecialistRoleMenuSet);
        // SetMenuCollection clears the previous menus first, so a second call replaces the list
        // instead of appending to it.
        SetMenuCollection(userInterface.MenuCollection);
        SetProcessDataRefCollection(userInterface.ProcessDataRefCollection, processDataCollection);
      }
      else {
        Reset();
      }
    }
    /// <summary>Set the editor user interface to display the given user interface.</summary>
    /// <param name="userInterface">       The user interface.</param>
    /// <param name="processDataCollection">The process data collection of the given device variant.</param>
    public void SetUserInterface(IOLinkUserInterface_t userInterface, IOLinkProcessDataCollection_t processDataCollection)
    {
      // Same order as the other overload, for the editor's own model types. Here the menus are
      // wrapped as given instead of being converted from Menu_t.
      if (userInterface != null) {
        MenuRoleControlObserver.SetMenuRole(userInterface.ObserverRoleMenuSet);
        MenuRoleControlMaitenance.SetMenuRole(userInterface.MaintenanceRoleMenuSet);
        MenuRoleControlSpecialist.SetMenuRole(userInterface.SpecialistRoleMenuSet);
        SetMenuCollection(userInterface.MenuCollection);
        SetProcessDataRefCollection(userInterface.ProcessDataRefCollection, processDataCollection);
      }
      else {
        Reset();
      }
    }
    /// <summary>
    /// Stores the lookup data used by dialogs and profile support. datatypeCollection and
    /// processDataCollection must not be null, because their members are read at once. The process
    /// data in/out elements are copied into a new list by ToList, while the datatype list is
    /// shared.
    /// </summary>
    public void SetCollections(SolvoTra.IOLink.IODD.Types.VariableCollection_t variableCollection, SolvoTra.IOLink.IODD.Types.DatatypeCollection_t datatypeCollection, IOLinkProcessDataCollection_t processDataCollection)
    {
      _variableCollection = variableCollection;
      _datatypeCollection    = datatypeCollection.Items;
      _processDataCollection = processDataCollection.GetProcessDataInOutElements().ToList();
    }
    /// <summary>
    /// Overload for the IODD model process data collection. The same rules apply: the datatype
    /// Items list is shared, and the in/out elements are copied by ToList.
    /// </summary>
    public void SetCollections(SolvoTra.IOLink.IODD.Types.VariableCollection_t variableCollection, SolvoTra.IOLink.IODD.Types.DatatypeCollection_t datatypeCollection, SolvoTra.IOLink.IODD.Types.ProcessDataCollection_t processDataCollection)
    {
      _variableCollection = variableCollection;

      _datatypeCollection    = datatypeCollection.Items;
      _processDataCollection = processDataCollection.GetProcessDataInOutElements().ToList();
    }

    /// <summary>
    /// Appends the imported menus without checking for ids that already exist and without raising
    /// any event. ImportButton_Click raises TypeChanged afterwards.
    /// </summary>
    public void ImportMenus(List<MenuViewModel_t> menusToImport)
    {
      foreach (MenuViewModel_t menu in menusToImport) {
        _menuCollection.Add(menu);
      }
    }

    /// <summary>
    /// Add a additional profile support (e.g. Firmware Download).
    /// </summary>
    /// <param name="profile"> profile The IODD profile to add support for. </param>
    public void AddProfileSupport(Profile profile)
    {
      // Appends ready-made menus and role entries for a profile, then raises TypeChanged,
      // CollectionChanged and TextRefCollectionUpdateNeeded in that order. A profile with no case
      // here changes nothing and raises nothing. _variableCollection must be set before the
      // firmware download case, because that case reads it.
      lock (_lock) {
        switch (profile) {
          case Profile.FirmwareDownload: {
            //Menu:ME_FirmwareDownload_Params
            //get HardwareID variable
            Variable_t         fdHardwareIdVariable = _variableCollection.GetVariable("V_HW_ID_Key");
            Menu_t             menu                 = new Menu_t("ME_FirmwareDownload_Params");

            // If the lookup finds no variable, the parameter menu is still added, with no
            // references.
            if (fdHardwareIdVariable != null)
            {
              menu.ReferenceCollection.Add(new VariableRef_t(fdHardwareIdVariable));
            
            }
            MenuViewModel_t menuView0 = new MenuViewModel_t( new IOLinkMenu_t(menu) );
            _menuCollection.Add(menuView0);

            //Menu:ME_MR_SR_Ident
            MenuRef_t menuRef1 = new MenuRef_t("ME_FirmwareDownload_Params");
            // The identification menu refers to the parameter menu only by its id string, so the
            // two literals must stay equal. The parameter menu is added first so that the
            // reference already resolves.
            Menu_t    menu1 = new Menu_t("ME_MR_SR_Ident");
            menu1.ReferenceCollection.Add(menuRef1);
            MenuViewModel_t menuView1 = new MenuViewModel_t( new IOLinkMenu_t(menu1) );
            _menuCollection.Add(menuView1);
            // The specialist role gets a new MenuRole_t in which only IdentificationMenu is set,
            // pointing at ME_MR_SR_Ident.
            MenuRoleControlSpecialist.SetMenuRole(new MenuRole_t() {IdentificationMenu = new MenuRef_t(menu1.Id)});

            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _menuCollection.Select(o => o.MenuModel));
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
            break;
          }

          case Profile.CommonProfileDevice: {
            //Menu: M_Ident
            //observer role
            MenuViewModel_t menuView = CreateCommonProfileIdentificationMenu("M_OR_Ident");
            // The observer role gets its own identification menu, built without the isSpecialist
            // flag, so its three tag variables carry an access restriction.
            _menuCollection.Add(menuView);
            MenuRoleControlObserver.SetIdentificationMenuId(menuView.Id);
            //maintenance and specialist role
            menuView = CreateCommonProfileIdentificationMenu("M_MSR_Ident", true);
            // The maintenance and specialist roles share one identification menu built with
            // isSpecialist true, so its tag variables have no access restriction. Both role
            // controls get the same id.
            MenuRoleControlMaitenance.SetIdentificationMenuId(menuView.Id);
            MenuRoleControlSpecialist.SetIdentificationMenuId(menuView.Id);
            _menuCollection.Add(menuView);

            //Menu: M_Status_Info
            MenuViewModel_t menuViewStatus = CreateDeviceStatusInfoMenu();
            _menuCollection.Add(menuViewStatus);

            //Menu: M_Service_Functions
            MenuViewModel_t menuServFunction = CreateDiagnosisServiceFunctionsMenu();
            _menuCollection.Add(menuServFunction);

            //Menu: M_OR_Diag
            menuView = new MenuViewModel_t(new IOLinkMenu_t("M_OR_Diag") { ReferenceCollection = { new IOLinkMenuRef_t(menuViewStatus.Id) } });
            // M_OR_Diag references only the status information menu, while M_MSR_Diag below also
            // references the service functions menu. Both need the ids of menus built earlier in
            // this case.
            menuView.UpdateModelReferenceCollection();
            _menuCollection.Add(menuView);
            MenuRoleControlObserver.SetDiagnosisMenuId(menuView.Id);

            //Menu: M_MSR_Diag
            menuView = new MenuViewModel_t(new IOLinkMenu_t("M_MSR_Diag") { MenuRefCollection = { new IOLinkMenuRef_t(menuViewStatus.Id), new IOLinkMenuRef_t(menuServFunction.Id) } });
            menuView.UpdateModelReferenceCollection();
            _menuCollection.Add(menuView);
            MenuRoleControlMaitenance.SetDiagnosisMenuId(menuView.Id);
            MenuRoleControlSpecialist.SetDiagnosisMenuId(menuView.Id);

            //Menu: M_OR_Param
            menuView = new MenuViewModel_t(new IOLinkMenu_t("M_OR_Param"));
            // M_OR_Param and M_Observe are created empty, to be filled later. M_Observe is
            // assigned as the observation menu of all three roles.
            _menuCollection.Add(menuView);
            MenuRoleControlObserver.SetParameterMenuMenuId(menuView.Id);

            //Menu: M_Observe
            menuView = new MenuViewModel_t(new IOLinkMenu_t("M_Observe"));
            _menuCollection.Add(menuView);
            MenuRoleControlObserver.SetObservationMenuId(menuView.Id);
            MenuRoleControlMaitenance.SetObservationMenuId(menuView.Id);
            MenuRoleControlSpecialist.SetObservationMenuId(menuView.Id);

            //Menu: M_Param_GeneralSettings
            MenuViewModel_t menuViewGeneralSetting = CreateGeneralSettingsMenu();
            _menuCollection.Add(menuViewGeneralSetting);

            //Menu: M_MSR_Param
            menuView = new MenuViewModel_t(new IOLinkMenu_t("M_MSR_Param") { ReferenceCollection = { new IOLinkMenuRef_t(menuViewGeneralSetting.Id) } });
            // M_MSR_Param references the general settings menu built just above, whose id must be
            // known before this menu can be built. Maintenance and specialist share it as their
            // parameter menu.
            menuView.UpdateModelReferenceCollection();
            _menuCollection.Add(menuView);
            MenuRoleControlMaitenance.SetParameterMenuMenuId(menuView.Id);
            MenuRoleControlSpecialist.SetParameterMenuMenuId(menuView.Id);

            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _menuCollection.Select(o => o.MenuModel));
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
            break;
          }
        }
      }
    }
    /// <summary>
    /// Repairs a checker issue. Only ME_045 is handled; any other id changes nothing and raises
    /// nothing. For ME_045, each button reference on V_SystemCommand whose ButtonValue is a key of
    /// the system command definitions gets a new Description. If at least one is replaced,
    /// TypeChanged and TextRefCollectionUpdateNeeded fire, but CollectionChanged does not.
    /// </summary>
    internal void FixIssue(IssueId issueId)
    {
      // isDirty stays true, so update becomes true as soon as the first description is replaced.
      bool     isDirty = true;
      bool     update  = false;
      switch (issueId) {
        case IssueId.ME_045: {
          foreach (MenuViewModel_t viewModel in _menuCollection) {
            foreach (ParameterRefViewModel_t refModel in viewModel.ParameterReferenceCollection) {
              if (refModel.IsButton &&
                  refModel.VariableId.Equals("V_SystemCommand") &&
                  SystemCommandDefinitionsParser_t.SystemCommandDefinitonDictionary.TryGetValue(refModel.ButtonValue, out TextRef_t definition)) {
                // A new TextRef_t is built from the definition's TextId and Value, so the menu
                // does not hold the dictionary's own instance.
                refModel.ParameterReference.Button.Description = new TextRef_t(definition.TextId, definition.Value);
                update |= isDirty;
              }
            }
          }
          break;
        }
      }

      if (update) {
        TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
        TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Create a SystemCommand application reset menu
    /// </summary>
    private MenuViewModel_t CreateGeneralSettingsMenu()
    {
      // Builds M_Param_GeneralSettings with one button reference on V_SystemCommand, subindex 0,
      // whose button value is "129".
      IOLinkMenu_t menu = new IOLinkMenu_t("M_Param_GeneralSettings");
      menu.Name = new TextRef_t("General Settings");

      // This literal is the fallback description. If the system command definitions contain the
      // key "129", that entry is used instead.
      TextRef_t description = new TextRef_t("TD_STD_SystemCommand_ApplicationReset",
          "The parameter of the technology-specific application are set to default values. Identification parameter remain unchanged. An upload to the data storage of the master will be executed, if activated in the port configuration of the master.");
      if(SystemCommandDefinitionsParser_t.SystemCommandDefinitonDictionary.TryGetValue("129", out TextRef_t textRef))
      {
        description = textRef;
      }
      // In both cases the button stores a Clone() of the chosen description, not the dictionary
      // entry itself.
      IOLinkParameterRef_t parameterRef = new IOLinkParameterRef_t {
        VariableId                       = "V_SystemCommand"
      , Subindex                         = 0
      , DisplayFormat                    = new DisplayFormat_t { Format = DisplayFormats_t.Button }
      , Button                           = new Button_t("129") { Description = description.Clone() }
      };
      menu.ReferenceCollection.Add(parameterRef);

      MenuViewModel_t menuView = new MenuViewModel_t(menu);
      // Each builder in this file calls UpdateModelReferenceCollection on the new view model
      // before returning it.
      menuView.UpdateModelReferenceCollection();
      return menuView;
    }

    /// <summary>
    /// Create a SystemCommand back to box menu
    /// </summary>
    private MenuViewModel_t CreateDiagnosisServiceFunctionsMenu()
    {
      // Builds M_Diag_ServiceFunctions the same way as the general settings menu, using button
      // value and lookup key "131" and its own fallback description.
      IOLinkMenu_t menu = new IOLinkMenu_t("M_Diag_ServiceFunctions");
      menu.Name = new TextRef_t("Service Functions");

      TextRef_t description = new TextRef_t("TD_STD_SystemCommand_BackToBox", "The parameter of the device are set to factory default values and communication will be inhibited until the next power cycle. Note: Directly detach the device from the master port!");
      if (SystemCommandDefinitionsParser_t.SystemCommandDefinitonDictionary.TryGetValue("131", out TextRef_t textRef))
      {
        description = textRef;
      }
      IOLinkParameterRef_t parameterRef = new IOLinkParameterRef_t {
        VariableId                       = "V_SystemCommand"
      , Subindex                         = 0
      , DisplayFormat                    = new DisplayFormat_t { Format = DisplayFormats_t.Button }
      , Button                           = new Button_t("131") { Description = description.Clone() }
      };
      menu.ReferenceCollection.Add(parameterRef);

      MenuViewModel_t menuView = new MenuViewModel_t(menu);
      menuView.UpdateModelReferenceCollection();
      return menuView;
    }

    /// <summary>
    /// Create a standard device status information menu.
    /// </summary>
    private MenuViewModel_t CreateDeviceStatusInfoMenu()
    {
      // Builds the status information menu with one plain reference per variable id, in array
      // order, each at subindex 0, with no display format or button.
      string[] variableToAdd = { "V_DeviceStatus", "V_DetailedDeviceStatus" };
      IOLinkMenu_t menu = new IOLinkMenu_t("M_Diag_DeviceStatusInfo");
      menu.Name = new TextRef_t("Device Status Information");

      foreach(string variable in variableToAdd)
      {
        IOLinkParameterRef_t parameterRef = new IOLinkParameterRef_t() {
            VariableId      = variable
          , Subindex        = 0
        };
        menu.ReferenceCollection.Add(parameterRef);
      }
      MenuViewModel_t menuView = new MenuViewModel_t(menu);
      menuView.UpdateModelReferenceCollection();
      return menuView;
    }

    /// <summary>
    /// Create a default common profile identification menu.
    /// </summary>
    private MenuViewModel_t CreateCommonProfileIdentificationMenu(string menuId, bool isSpecialist = false)
    {
      // Lists eleven identification variables in display order, and each becomes a subindex 0
      // reference. When isSpecialist is false, the last three tag variables get
      // AccessRightsRestriction_t(true, false); when it is true, they get no restriction.
      string[]      variableToAdd  = { "V_VendorName", "V_VendorText", "V_ProductName", "V_ProductText", "V_ProductID", "V_SerialNumber", "V_HardwareRevision", "V_FirmwareRevision", "V_ApplicationSpecificTag", "V_CP_FunctionTag", "V_CP_LocationTag" };
      IOLinkMenu_t menu           = new IOLinkMenu_t(menuId);
      foreach (string variable in variableToAdd) {
        IOLinkParameterRef_t parameterRef = new IOLinkParameterRef_t {
          VariableId = variable
          , Subindex = 0
        };

        if (!isSpecialist) {
          if (variable.Equals("V_ApplicationSpecificTag") || variable.Equals("V_CP_FunctionTag") || variable.Equals("V_CP_LocationTag")) {
            parameterRef.AccessRightRestriction = new AccessRightsRestriction_t(true, false);
          }
        }

        menu.ReferenceCollection.Add(parameterRef);
      }

      MenuViewModel_t menuView = new MenuViewModel_t(menu);
      menuView.UpdateModelReferenceCollection();
      return menuView;
    }

    /// <summary>
    /// Replace all menu references to the menu with the given menu id.
    /// </summary>
    /// <param name="oldId">    The old identifier. </param>
    /// <param name="newId">    The new identifier. </param>
    public void ReplaceMenuId(string oldId, string newId)
    {
      // Rewrites references to oldId in the three role controls and in every menu's reference
      // list. A notification is logged for each role control that reports a replacement and for
      // each menu reference changed. The menus' own ids are not touched, and no event is raised
      // here; callers raise TypeChanged.
      Notification_t notification;
      //do the menu roles menus
      if (MenuRoleControlObserver.ReplaceMenuId(oldId, newId)) {
        notification = new Notification_t {
            Title = Utility.Combine("User Interface", "Observer Role Menu Set")
          , Description = $"The menu id: '{oldId}' was replaced to: '{newId}'."
        };
        MainWindow.MessageLogger.AddNotification(notification);
      }

      if (MenuRoleControlSpecialist.ReplaceMenuId(oldId, newId)) {
        notification = new Notification_t {
            Title = Utility.Combine("User Interface", "Specialist Role Menu Set")
          , Description = $"The menu id: '{oldId}' was replaced to: '{newId}'."
        };
        MainWindow.MessageLogger.AddNotification(notification);
      }

      if (MenuRoleControlMaitenance.ReplaceMenuId(oldId, newId)) {
        notification = new Notification_t {
            Title = Utility.Combine("User Interface", "Maintenance Role Menu Set")
          , Description = $"The menu id: '{oldId}' was replaced to: '{newId}'."
        };
        MainWindow.MessageLogger.AddNotification(notification);
      }

      foreach (MenuViewModel_t viewModel in _menuCollection) {
        foreach(MenuRefViewModel_t menuRef in viewModel.MenuReferenceCollection) {
          // A menu that references oldId twice has both references changed and gives two
          // notifications.
          if (menuRef.MenuId.Equals(oldId)) {
            menuRef.MenuId = newId;
            notification = new Notification_t {
              Title = Utility.Combine("User Interface", viewModel.Id)
              , Description = $"The referenced menu with id: '{oldId}' was replaced to: '{newId}'."
            };
            MainWindow.MessageLogger.AddNotification(notification);
          }
        }
      }
    }

    /// <summary>
    /// Set the given menu collection.
    /// </summary>
    /// <param name="menuCollection">    Collection of menus. </param>
    private void SetMenuCollection(MenuCollection_t menuCollection)
    {
      // Clears the menus and the search box before loading. A null collection leaves the list
      // empty and skips the grid and role control assignments.
      ClearItems();
      SearchTextBoxMenus.ClearSearch();
      if (menuCollection != null) {
        //add all config menus
        foreach (Menu_t menu in menuCollection.Items)
        {
          // Each Menu_t is wrapped in a new IOLinkMenu_t before its view model is created.
          _menuCollection.Add(new MenuViewModel_t(new IOLinkMenu_t(menu)));
        }
        // The role controls and the menu grid get this same list instance, not copies.
        MenuRoleControlObserver.MenuCollection = _menuCollection;
        MenuRoleControlMaitenance.MenuCollection = _menuCollection;
        MenuRoleControlSpecialist.MenuCollection = _menuCollection;
        DataGridMenuCollection.ItemsSource = _menuCollection;
      }
    }
    /// <summary>
    /// Set the given menu collection.
    /// </summary>
    /// <param name="menuCollection">    Collection of menus. </param>
    private void SetMenuCollection(IOLinkMenuCollection_t menuCollection)
    {
      ClearItems();
      SearchTextBoxMenus.ClearSearch();
      if (menuCollection != null) {
        //add all config menus
        foreach (IOLinkMenu_t menu in menuCollection.Items) {
          // Editor model menus are wrapped directly, without conversion.
          _menuCollection.Add(new MenuViewModel_t(menu));
        }
        MenuRoleControlObserver.MenuCollection = _menuCollection;
        MenuRoleControlMaitenance.MenuCollection = _menuCollection;
        MenuRoleControlSpecialist.MenuCollection = _menuCollection;
        DataGridMenuCollection.ItemsSource = _menuCollection;
      }
    }

    /// <summary>
    /// Initializes the process data reference collection.
    /// </summary>
    /// <param name="processDataRefCollection"> Collection of process data references. </param>
    /// <param name="proecssDataCollection"> The process data collection of the given device variant.</param>
    private void SetProcessDataRefCollection(ProcessDataRefCollection_t processDataRefCollection, ProcessDataCollection_t proecssDataCollection)
    {
      // Converts IODD process data references. A reference with ProcessDataInfo gives one row;
      // otherwise each record item info gives its own row under the same in/out id. Name and unit
      // code start as empty strings.
      _processDataRefCollection.Clear();
      if (processDataRefCollection != null) {
        foreach (ProcessDataRef_t processDataRef in processDataRefCollection.Items) {
          if (processDataRef.ProcessDataInfo != null) {
            _processDataRefCollection.Add(new ProcessDataRefViewModel_t(new IOLinkProcessDataRef_t(processDataRef.ProcessDataInOut.Id, processDataRef.ProcessDataInfo), "", ""));
          }
          else {
            foreach (ProcessDataRecordItemInfo_t recordItem in processDataRef.ProcessDataRecordItemInfos) {
              _processDataRefCollection.Add(new ProcessDataRefViewModel_t(new IOLinkProcessDataRef_t(processDataRef.ProcessDataInOut.Id, recordItem), "", ""));
            }
          }
        }
      }

      // A new grouped view replaces the one set in the constructor or by an earlier load. It
      // groups rows by ProcessDataId so that rows from the same in/out element appear together.
      ListCollectionView lcv = new ListCollectionView(_processDataRefCollection);
      lcv.GroupDescriptions.Add(new PropertyGroupDescription("ProcessDataId"));
      ListViewProcessDataRef.ItemsSource = lcv;
    }
    /// <summary>
    /// Initializes the process data reference collection.
    /// </summary>
    /// <param name="processDataRefCollection"> Collection of process data references. </param>
    /// <param name="proecssDataCollection"> The process data collection of the given device variant.</param>
    private void SetProcessDataRefCollection(IOLinkProcessDataRefCollection_t processDataRefCollection, IOLinkProcessDataCollection_t proecssDataCollection)
    {
      // Editor model overload: each reference becomes one row, with an empty name and unit code.
      _processDataRefCollection.Clear();
      if (processDataRefCollection != null) {
        foreach (IOLinkProcessDataRef_t processDataRef in processDataRefCollection.Items)
        {
          string     unitCode         = "";
          string     name             = "";

          _processDataRefCollection.Add(new ProcessDataRefViewModel_t(processDataRef, name, unitCode));
        }
      }
      ListCollectionView lcv = new ListCollectionView(_processDataRefCollection);
      lcv.GroupDescriptions.Add(new PropertyGroupDescription("ProcessDataId"));
      ListViewProcessDataRef.ItemsSource = lcv;
    }

    /// <summary>Sets the default filter delegate; the search will be on menu id property.</summary>
    private void SetDefaultFilter()
    {
      // Keeps menus whose id contains the search text anywhere, ignoring case, so "diag" finds
      // both "M_OR_Diag" and "M_Diag_ServiceFunctions". For an item that is not a MenuViewModel_t
      // the expression is null, and null >= 0 is false, so the item is hidden.
      SearchTextBoxMenus.ModelFilter = (x, s) => (x as MenuViewModel_t)?.Id.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>
    /// Get a list of all dependency menus to the given menu.
    /// </summary>
    /// <param name="menuViewModel"> The menu model to get all dependency menus for. </param>
    /// <returns> All dependency menus for given menu. </returns>
    private List<MenuViewModel_t> GetMenuDependencis(MenuViewModel_t menuViewModel)
    {
      // Returns the menus for which HasMenuReferenced reports the given menu's id, leaving out the
      // menu itself. A null menu gives an empty list.
      List<MenuViewModel_t> dependencyList = new List<MenuViewModel_t>();
      if (menuViewModel != null) {
        foreach (MenuViewModel_t menu in _menuCollection) {
          if (menu != menuViewModel && menu.HasMenuReferenced(menuViewModel.Id)) {
            dependencyList.Add(menu);
          }
        }
      }

      return dependencyList;
    }
    /// <summary>
    /// Removes the all references to the given menu model.
    /// </summary>
    /// <param name="menuViewModel"> The menu model to remove the reference for. </param>
    private void RemoveMenuDependencies(MenuViewModel_t menuViewModel)
    {
      // Calls RemoveMenuRef with the removed menu's id on every menu, the removed menu included,
      // before it is taken out of the list.
      foreach (MenuViewModel_t menu in _menuCollection) {
        menu.RemoveMenuRef(menuViewModel.Id);
      }
    }

    /// <summary>
    /// Binds an empty grouped view to the process data list, connects the search box to the menu
    /// grid with the id filter, and forwards each role control's SelectedMenuChanged as
    /// TypeChanged. The menu grid's ItemsSource is set later, in SetMenuCollection.
    /// </summary>
    public MenuCollectionView()
    {
      InitializeComponent();
      ListCollectionView lcv = new ListCollectionView(_processDataRefCollection);
      lcv.GroupDescriptions.Add(new PropertyGroupDescription("ProcessDataId"));
      ListViewProcessDataRef.ItemsSource = lcv;

      SearchTextBoxMenus.SetDataGrid(DataGridMenuCollection);
      SetDefaultFilter();

      MenuRoleControlObserver.SelectedMenuChanged    += MenuRoleControl_SelectedMenuChanged;
      MenuRoleControlSpecialist.SelectedMenuChanged  += MenuRoleControl_SelectedMenuChanged;
      MenuRoleControlMaitenance.SelectedMenuChanged  += MenuRoleControl_SelectedMenuChanged;
    }

    private void MenuRoleControl_SelectedMenuChanged(object sender, EventArgs e)
    {
      // A change of a role's selected menu counts as a change to the menu collection for the
      // checker.
      TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
    }

    #region Menu_Events
    /// <summary>Event callback for new button click. </summary>
    private void ButtonNewMenu_Click(object sender, RoutedEventArgs e)
    {
      // The dialog gets the live menu list along with the variable and datatype lookups. Nothing
      // is added here; on success, the dialog's Model is selected and scrolled into view, and all
      // three events are raised.
      MenuDialog editorWindow = new MenuDialog(_menuCollection, _variableCollection, _datatypeCollection);
      bool?  dialogSuccess   = editorWindow.ShowDialog();
      if (dialogSuccess.HasValue && dialogSuccess.Value) {
        DataGridMenuCollection.SelectedItem = editorWindow.Model;
        DataGridMenuCollection.ScrollIntoView(editorWindow.Model);
        TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
        CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _menuCollection.Select(o => o.MenuModel));
        TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
      }
    }
    /// <summary>Event callback for edit selected dialog instance.</summary>
    private void ButtonEditMenu_Click(object sender, RoutedEventArgs e)
    {
      if (DataGridMenuCollection.SelectedItem is MenuViewModel_t menuViewModel) {
        // The id is read before the dialog runs, because the dialog may change it and
        // ReplaceMenuId needs the old value.
        string           oldMenuId = menuViewModel.Id;
        MenuDialog editorWindow = new MenuDialog(_menuCollection, menuViewModel, _variableCollection, _datatypeCollection);
        bool?             dialogSuccess   = editorWindow.ShowDialog();
        if (dialogSuccess.HasValue && dialogSuccess.Value) {
          DataGridMenuCollection.SelectedItem = editorWindow.Model;
          DataGridMenuCollection.ScrollIntoView(editorWindow.Model);
          // The two detail grids are rebound to the edited model's menu and parameter reference
          // lists.
          DataGridMenuReferenceCollection.ItemsSource = editorWindow.Model.MenuReferenceCollection;
          DataGridParameterReferenceCollection.ItemsSource = editorWindow.Model.ParameterReferenceCollection;
          //replace the menu id if applicable
          if (editorWindow.IsMenuIdChanged && ApplicationSettings_t.GetInstance().UserSettings.ReplaceMenuId) {
            ReplaceMenuId(oldMenuId, editorWindow.Model.Id);
          }

          TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
          CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _menuCollection.Select(o => o.MenuModel));
          TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
        }
        
      }
    }
    /// <summary>Event callback for delete selected dialog instance.</summary>
    private void ButtonRemoveMenu_Click(object sender, RoutedEventArgs e)
    {
      object selectedItem = DataGridMenuCollection.SelectedItem;
      if (selectedItem != null && selectedItem is MenuViewModel_t) {
        MenuViewModel_t menuViewModel = (MenuViewModel_t) selectedItem;
        // Removing a menu that other menus reference needs the user's Yes, and No leaves
        // everything unchanged. A menu that nothing references is removed at once. Both paths
        // clear the selection and raise the same three events.
        if (GetMenuDependencis(menuViewModel).Count > 0) {
          if (MessageBox.Show("The menu selected to remove is referenced by other menus by deleting it all references to the menu will be removed.\nAre you sure to remove the menu?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes) {
            // References are stripped before removal, so no remaining menu keeps pointing at the
            // removed id.
            RemoveMenuDependencies(menuViewModel);
            _menuCollection.Remove(menuViewModel);
            DataGridMenuCollection.SelectedItem = null;
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
            CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _menuCollection.Select(o => o.MenuModel));
            TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
          }
        }
        else {
          _menuCollection.Remove(menuViewModel);
          DataGridMenuCollection.SelectedItem = null;
          TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
          CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _menuCollection.Select(o => o.MenuModel));
          TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
        }

      }
            
    }
    /// <summary>Event callback for copy selected dialog instance.</summary>
    private void ButtonCloneMenu_Click(object sender, RoutedEventArgs e)
    {
      if (DataGridMenuCollection.SelectedItem is MenuViewModel_t menuViewModel) {
        // The copy wraps a HelperUtility.Clone of the selected menu's model and is appended at the
        // end. Its id is whatever the clone carries, so it may match the original's.
        MenuViewModel_t newMenu = new MenuViewModel_t(HelperUtility.Clone(menuViewModel.MenuModel));
        _menuCollection.Add(newMenu);
        DataGridMenuCollection.SelectedItem = newMenu;
        DataGridMenuCollection.ScrollIntoView(newMenu);
        TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
        CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _menuCollection.Select(o => o.MenuModel));
        TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
      }
    }
    #endregion

    #region ProcessDataRef_Events

    /// <summary>Event callback for delete selected dialog instance.</summary>
    private void ButtonRemoveProcessDataRef_OnClick(object sender, RoutedEventArgs e)
    {
      // Removing a process data reference raises only TypeChanged, not CollectionChanged.
      if (ListViewProcessDataRef.SelectedItem is ProcessDataRefViewModel_t refViewModel) {
        _processDataRefCollection.Remove(refViewModel);
        TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
      }
    }
    /// <summary>Event callback for new button click. </summary>
    private void ButtonNewProcessDataRef_OnClick(object sender, RoutedEventArgs e)
    {
      // The dialog is handed the live reference list together with the process data and datatype
      // lists. This handler adds nothing itself and only raises TypeChanged on success.
      ProcessDataRefPageWindow editorWindow = new ProcessDataRefPageWindow(_processDataRefCollection, _processDataCollection, _datatypeCollection);
      bool? dialogSuccess = editorWindow.ShowDialog();
      if (dialogSuccess.HasValue && dialogSuccess.Value) {
        TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
      }

    }
    /// <summary>Event callback for edit selected dialog instance.</summary>
    private void ButtonEditProcessDataRef_OnClick(object sender, RoutedEventArgs e)
    {
      // Editing also goes through the dialog with the live list, passing the selected row to edit.
      if (ListViewProcessDataRef.SelectedItem is ProcessDataRefViewModel_t refViewModel) {
        ProcessDataRefPageWindow editorWindow = new ProcessDataRefPageWindow(_processDataRefCollection, _processDataCollection, _datatypeCollection, refViewModel);
        bool? dialogSuccess = editorWindow.ShowDialog();
        if (dialogSuccess.HasValue && dialogSuccess.Value) {
          TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
        }
      }
    }

    /// <summary>
    /// On a committed edit of a bound text column, compares the typed text with the current value
    /// to decide whether anything changed, then pushes the text to the source through its binding.
    /// The comparison must happen before UpdateSource, which overwrites the value being compared.
    /// Cancelled edits and columns that are not DataGridBoundColumn do nothing.
    /// </summary>
    private void ListViewProcessDataRef_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
      bool isDirty = false;

      BindingExpression bindingExpression = null;
      if (e.EditAction == DataGridEditAction.Commit) {
        DataGridBoundColumn columnEdited = e.Column as DataGridBoundColumn;
        if (columnEdited != null) {
          string pathName = (columnEdited.Binding as Binding).Path.Path;
          int rowIndex = e.Row.GetIndex();
          // The edited row is found by its index in the list view's Items, matched to the column
          // by its binding path name.
          ProcessDataRefViewModel_t refViewModel = ListViewProcessDataRef.Items[rowIndex] as ProcessDataRefViewModel_t;
          switch (pathName) {
            case "ProcessDataId": {
              TextBox textBox = e.EditingElement as TextBox;
              bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
              isDirty = !textBox.Text.Equals(refViewModel.ProcessDataId);

              break;
            }

            case "Subindex": {
              TextBox textBox = e.EditingElement as TextBox;
              bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
              byte value = 0;
              // Subindex text is parsed as decimal first, then as hex after removing "0x". "10"
              // gives 10, "0x1F" gives 31 and "FF" gives 255. "256" or "xyz" fail both parses,
              // which leaves isDirty false even though the text is still pushed to the binding.
              if (byte.TryParse(textBox.Text, out value) ||
                  byte.TryParse(textBox.Text.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value)) {
                isDirty = value != refViewModel.ProcessDataRefModel.Subindex;
              }

              break;
            }

            case "Gradient": {
              TextBox textBox = e.EditingElement as TextBox;
              bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
              decimal value = default;
              // Gradient and offset accept a comma as the decimal separator: "-1,5" becomes "-1.5"
              // and parses to -1.5 under invariant culture. Only a decimal point and a leading
              // sign are allowed, so "1e3" and "1,000.5" fail.
              if (decimal.TryParse(textBox.Text.Replace(",", "."), System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out value)) {
                isDirty = value != refViewModel.ProcessDataRefModel.Gradient;
              }

              break;
            }
            case "Offset": {
              TextBox textBox = e.EditingElement as TextBox;
              bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
              decimal value = default;
              if (decimal.TryParse(textBox.Text.Replace(",", "."), System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out value)) {
                isDirty = value != refViewModel.ProcessDataRefModel.Offset;
              }

              break;
            }
            case "UnitCode": {
              TextBox textBox = e.EditingElement as TextBox;
              bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
              ushort value = 0;
              // Unit code is parsed like subindex but as a ushort, from 0 to 65535. The change
              // test compares the number, formatted with the user's NumberFormat, to the UnitCode
              // text, so "16" and "0x10" both count as unchanged when UnitCode already shows 16 in
              // that format.
              if (ushort.TryParse(textBox.Text, out value) ||
                  ushort.TryParse(textBox.Text.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value)) {
                
                isDirty = Utility.FormatNumber(value, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true) != refViewModel.UnitCode;
              }
              break;
            }
          }
        }
      }
      // Only the edited cell's binding is updated. For a column with no case here, no binding is
      // touched.
      if (bindingExpression != null) {
        bindingExpression.UpdateSource();
      }
      if (isDirty) {
        TypeChanged?.Invoke(new object(), CheckerEventArgs.MenuCollectionChangedEventArgs);
      }
    }

    private void ComboBox_GotFocus(object sender, RoutedEventArgs e)
    {
      if (sender is ComboBox) {

        // Remembers the selection at focus time so that LostFocus can tell whether the user
        // changed it.
        _displayFormatSelectedIndex = ((ComboBox)sender).SelectedIndex;
      }
    }

    private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
    {
      if (sender is ComboBox) {
        int format = ((ComboBox)sender).SelectedIndex;
        // TypeChanged is raised only when the index differs at LostFocus. Picking another item and
        // then going back to the first counts as no change.
        if(_displayFormatSelectedIndex != format) {
          TypeChanged?.Invoke(new object(), CheckerEventArgs.MenuCollectionChangedEventArgs);
        }
      }
    }

    private void ButtonCloneProcessDataRef_Click(object sender, RoutedEventArgs e)
    {
      if (ListViewProcessDataRef.SelectedItem is ProcessDataRefViewModel_t refViewModel) {

         // The cloned reference is appended to the list and, through the grouped view, appears
         // under its ProcessDataId group.
         ProcessDataRefViewModel_t newModel = new ProcessDataRefViewModel_t(HelperUtility.Clone(refViewModel.ProcessDataRefModel), refViewModel.Name, refViewModel.Description);
        _processDataRefCollection.Add(newModel);
        TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);

      }
    }

    #endregion

    private void MenuCollection_MenuID_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The detail grids follow the menu selection. With no selection, or an item that is not a
      // menu, both are emptied.
      if (DataGridMenuCollection.SelectedItem is MenuViewModel_t viewModel) {
        DataGridMenuReferenceCollection.ItemsSource = viewModel.MenuReferenceCollection;
        DataGridParameterReferenceCollection.ItemsSource = viewModel.ParameterReferenceCollection;
      }
      else
      {
        DataGridMenuReferenceCollection.ItemsSource = null;
        DataGridParameterReferenceCollection.ItemsSource = null;
      }
    }

    /// <summary>Update data model with the changes made in view automaticalls.
    /// Update view binding when a binding update is needed.
    /// </summary>
    /// <param name="sender"> The sender.</param>
    /// <param name="e">      Data grid cell editing ending event arguments.</param>
    private void MenuCollection_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
      // Handles only the Id column. ReplaceMenuId runs before UpdateSource, so menu.Id still holds
      // the old id when it is passed: renaming "M_A" to "M_B" rewrites references to "M_A", and
      // only then is "M_B" stored on the menu.
      bool isDirty = false;
      BindingExpression bindingExpression = null;
      if (e.EditAction == DataGridEditAction.Commit) {
        DataGridBoundColumn columnEdited = e.Column as DataGridBoundColumn;
        if (columnEdited != null) {

          // The binding path must match a case label exactly; edits of other columns are ignored.
          string pathName = (columnEdited.Binding as Binding).Path.Path;

          int rowIndex = e.Row.GetIndex();
          MenuViewModel_t menu = DataGridMenuCollection.Items[rowIndex] as MenuViewModel_t;

          switch (pathName) {
            case "Id": {
              TextBox textBox = e.EditingElement as TextBox;
              bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
              isDirty = !textBox.Text.Equals(menu.Id);
              if (isDirty && ApplicationSettings_t.GetInstance().UserSettings.ReplaceMenuId) {
                //replace id in all menus
                ReplaceMenuId(menu.Id, textBox.Text);
              }
              break;
            }
          }
        }
        if (bindingExpression != null) {
          bindingExpression.UpdateSource();
        }
        if (isDirty) {
          TypeChanged?.Invoke(new object(), CheckerEventArgs.MenuCollectionChangedEventArgs);
          
        }
      }
      
    }
    /// <summary>Update data model with the changes made in view automaticalls.
    /// Update view binding when a binding update is needed.
    /// </summary>
    /// <param name="sender"> The sender.</param>
    /// <param name="e">      Data grid cell editing ending event arguments.</param>
    private void ParamRefCollection_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
      bool isDirty = false;
      BindingExpression bindingExpression = null;
      if (e.EditAction == DataGridEditAction.Commit) {
        DataGridBoundColumn columnEdited = e.Column as DataGridBoundColumn;
        if (columnEdited != null) {
          string pathName = (columnEdited.Binding as Binding).Path.Path;
          int rowIndex = e.Row.GetIndex();

          // A row that is not a ParameterRefViewModel_t gets no handling and no binding update.
          ParameterRefViewModel_t paramRef = DataGridParameterReferenceCollection.Items[rowIndex] as ParameterRefViewModel_t;
          if (paramRef != null) {
            switch (pathName) {
              case "VariableId": {
                  TextBox textBox = e.EditingElement as TextBox;
                  bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                  isDirty = !textBox.Text.Equals(paramRef.VariableId);
                  break;
              }

              case "Subindex": {
                  TextBox textBox = e.EditingElement as TextBox;
                  bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                  byte subindex = 0;
                  // Subindex uses the same decimal-then-hex parsing as the process data grid:
                  // "0x0A" and "10" both give 10. Text that fails both parses leaves isDirty
                  // false.
                  if (byte.TryParse(textBox.Text, out subindex) ||
                      byte.TryParse(textBox.Text.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out subindex)) {
                    isDirty = subindex != paramRef.ParameterReference.Subindex;
                  }
                  break;
                }

                case "Gradient": {
                  TextBox textBox = e.EditingElement as TextBox;
                  bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                  decimal value = default;
                  // Gradient and offset use the same comma-to-dot parsing as the process data
                  // grid, compared against the parameter reference's decimal values.
                  if (decimal.TryParse(textBox.Text.Replace(",", "."), System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out value)) {
                    isDirty = value != paramRef.ParameterReference.Gradient;
                  }

                  break;
                }
                case "Offset": {
                  TextBox textBox = e.EditingElement as TextBox;
                  bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                  decimal value = default;

                  if (decimal.TryParse(textBox.Text.Replace(",", "."), System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out value)) {
                    isDirty = value != paramRef.ParameterReference.Offset;
                  }

                  break;
                }
                case "UnitCode": {
                  TextBox textBox = e.EditingElement as TextBox;
                  bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                  ushort value = 0;
                  // The unit code check compares formatted text with paramRef.UnitCode, so a value
                  // typed in another notation that formats the same counts as unchanged.
                  if (ushort.TryParse(textBox.Text, out value) ||
                      ushort.TryParse(textBox.Text.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value)) {
                    

                    isDirty = Utility.FormatNumber(value,ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true) != paramRef.UnitCode;
                  }
                  break;
                }
            }
          }
        }
        // The binding is updated only after the change check, for the same reason as in the other
        // cell edit handlers.
        if (bindingExpression != null) {
          bindingExpression.UpdateSource();
        }
        if (isDirty) {
          TypeChanged?.Invoke(new object(),  CheckerEventArgs.MenuCollectionChangedEventArgs);
        }
      }
    }

    /// <summary> Update data model with the changes made in view automaticalls.
    /// Update view binding when a binding update is needed.</summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">     Data grid cell editing ending event arguments.</param>
    private void MenuRefCollection_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
      // Menu reference rows handle only MenuId. The new id is stored without checking that a menu
      // with that id exists.
      bool isDirty = false;
      BindingExpression bindingExpression = null;
      if (e.EditAction == DataGridEditAction.Commit) {
        DataGridBoundColumn columnEdited = e.Column as DataGridBoundColumn;
        if (columnEdited != null) {
          string pathName = (columnEdited.Binding as Binding).Path.Path;
          int rowIndex = e.Row.GetIndex();
          MenuRefViewModel_t menuRef = DataGridMenuReferenceCollection.Items[rowIndex] as MenuRefViewModel_t;
          switch (pathName) {
            case "MenuId": {
              TextBox textBox = e.EditingElement as TextBox;
              bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
              isDirty = !textBox.Text.Equals(menuRef.MenuId);
              break;
            }
          }
        }
        if (bindingExpression != null) {
          bindingExpression.UpdateSource();
        }
        if (isDirty) {
          TypeChanged?.Invoke(new object(), CheckerEventArgs.MenuCollectionChangedEventArgs);
        }
      }
    }

    private void MenuItem_Click(object sender, RoutedEventArgs e)
    {
      if (DataGridMenuCollection.SelectedItem is MenuViewModel_t viewModel) {
        // Opens a non-modal dependency graph for the selected menu over the collection
        // MenuCollection returns at that moment. Menus added or removed afterwards are not part of
        // that collection.
        MenuDependencyGraphWindow window = new MenuDependencyGraphWindow(viewModel, this.MenuCollection, MenuDependencyGraphWindow.MenuGraphType.Dependency);
        window.Show();

      }
    }

    private void MenuItemReveal_Click(object sender, RoutedEventArgs e)
    {
      if (DataGridMenuCollection.SelectedItem is MenuViewModel_t viewModel) {
        // Same graph window in Reveal mode, built from a new MenuCollection for the selected menu.
        MenuDependencyGraphWindow window = new MenuDependencyGraphWindow(viewModel, this.MenuCollection, MenuDependencyGraphWindow.MenuGraphType.Reveal);
        window.Show();

      }
    }

    private void ImportButton_Click(object sender, RoutedEventArgs e) {
      ImportWindow editorWindow = new ImportWindow("Menus");
      editorWindow.ShowDialog();
      // Imported menus are appended only when the import window reports IsSaving; afterwards only
      // TypeChanged is raised.
      if (editorWindow.IsSaving) {
        ImportMenus(editorWindow.MenusToImport);
        TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.MenuCollectionChangedEventArgs);
      }
    }

    /// <summary>
    /// Sorts the Subindex column by the numeric ParameterReference.Subindex instead of by the
    /// default sort; other columns keep the default sort. Setting Handled stops the grid from
    /// applying its own sort.
    /// </summary>
    private void DataGridParameterReferenceCollection_Sorting(object sender, DataGridSortingEventArgs e)
    {
      DataGridColumn column = e.Column;
      if (column == DataGridColumnSubindex) {
        e.Handled = true;
        // The direction toggles: Ascending becomes Descending, and anything else, including no
        // sort yet, becomes Ascending.
        ListSortDirection sortDirection = column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
        // Comparing the numeric subindex values puts 2 before 10, where text order would put "10"
        // first. The cast below requires the grid's default view to be a ListCollectionView.
        IComparer comparer = new CustomGridColumnSorter(sortDirection, (a, b) => a.ParameterReference.Subindex.CompareTo(b.ParameterReference.Subindex));
        column.SortDirection = sortDirection;
        ((ListCollectionView)CollectionViewSource.GetDefaultView(DataGridParameterReferenceCollection.ItemsSource)).CustomSort = comparer;
      }
    }
  }
}
