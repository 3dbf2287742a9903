/*
 * Hosts the editor for one IODD project, keeping the section views as the live copy and writing
 * them back into the model whenever it is checked, saved or built. Each change restarts a
 * one-second timer, and its tick collects every view into the model and runs the checker.
 * Cross-view events are wired once: renamed ids travel to the views that refer to them, and
 * collection changes redistribute the current lists. Text references are gathered for the language
 * view. A loading flag mutes these reactions while views are being filled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IODDCheckerWrapper.Types;
using Microsoft.Win32;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.User_Controls;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Views;
using SolvoTra.IOLink.IODD.Types;

namespace IODD_Editor
{
    /// <summary>
    /// The editor's main window: the sections of the open IODD in tabs (in the order of <see cref="EditorTabPages"/>),
    /// the menus to open, save, build and check it, the settings and the tools, the issue list and the message log.
    /// The views' events are joined here: a change checks the IODD again, renamed ids reach the views that refer to
    /// them, and the texts of all views go to the language view.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The folder of the open IODD.
        /// </summary>
        public static string FolderPath;

        /// <summary>
        /// The message log the views write their notifications to.
        /// </summary>
        public static ILogger MessageLogger;

        private readonly MainWindowViewModel_t _viewModel = new MainWindowViewModel_t();
        private readonly IoddProject_t _project;
        private readonly ObservableCollection<INotification> _messages = new ObservableCollection<INotification>();
        private readonly CheckerSettingsView _checkerSettingsView;
        /// <summary>
        /// Debounce: every change restarts this timer, so a burst of edits leads to a single check
        /// one second after the last of them.
        /// </summary>
        private readonly DispatcherTimer _checkTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        /// <summary>
        /// True while the views are filled from a newly opened model; ScheduleCheck,
        /// RefreshCollections and UpdateTexts return early then, so filling the views neither marks
        /// the IODD as changed nor starts checks.
        /// </summary>
        private bool _loading;

        private static ApplicationSettings_t Settings => ApplicationSettings_t.GetInstance();

        public MainWindow()
        {
            // Assigned first because the standard definitions loaded just below may already log;
            // the log only queues the entry on the dispatcher, so it shows once the list is bound.
            MessageLogger = new MessageLog_t(this);
            // The settings directory has to exist before settings or checker files are read from
            // or written to it.
            Directory.CreateDirectory(ApplicationSettings_t.SettingsDirectory);
            if (!IoddProject_t.LoadStandardDefinitions(Settings.Standards, out string error))
            {
                Log("Standard definitions", error);
            }

            InitializeComponent();
            // The project reports into the same view model the window binds to.
            _project = new IoddProject_t(_viewModel);
            DataContext = _viewModel;
            ListBoxMessages.ItemsSource = _messages;
            foreach (string file in Settings.UserSettings.RecentFiles)
            {
                _viewModel.AddRecentFile(new RecentFile_t(file));
            }

            _checkerSettingsView = new CheckerSettingsView();
            LoadCheckerSettings();
            JoinViews();
            _checkTimer.Tick += (sender, e) => RunCheck();
        }

        #region Open, check, save, build

        private void OpenIodd(string path)
        {
            // Standard definitions are read again before each open; a failure here is not reported
            // again, because the constructor already logged it.
            IoddProject_t.LoadStandardDefinitions(Settings.Standards, out _);
            // On failure the views keep their previous content and only the recent-files list is
            // refreshed.
            if (!_project.Open(path, Settings.Standards, out string error))
            {
                MessageBox.Show(this, error, "Open IODD", MessageBoxButton.OK, MessageBoxImage.Error);
                _viewModel.RefreshRecentlyUsedQueue();
                return;
            }

            FolderPath = Path.GetDirectoryName(_project.FilePath);
            // The finally block clears the flag even if a view throws; otherwise every later
            // change would be ignored.
            _loading = true;
            try
            {
                LoadViews(_project.Iodd);
            }
            finally
            {
                _loading = false;
            }
            // The refresh must come after the flag is cleared, since it returns early while
            // loading. The IODD is marked as saved last, so the newly opened file counts as
            // unchanged.
            RefreshCollections();
            Log("IODD opened", _project.FilePath);
            RunCheck();
            _viewModel.WasSavedBefore = true;
        }

        private void LoadViews(IOLinkDeviceDescription_t iodd)
        {
            // One image database serves both the device info view and the communication view.
            ImageDatabase imageDatabase = new ImageDatabase(FolderPath, iodd.DeviceIdentity, iodd.CommNetworkProfile);
            DeviceInfoView.SetDeviceInfo(Path.GetFileName(_project.FilePath), iodd.DocumentInfo, iodd.DeviceIdentity, imageDatabase);
            FeaturesView.SetFeatures(iodd.Features);
            // The communication view is reset before its new profile is set. It also receives the
            // process data input and output lengths.
            CommunicationView.Reset();
            CommunicationView.SetCommunicationNetworkProfile(iodd.CommNetworkProfile, iodd.ProcessDataCollection.GetProcessDataInLength(), iodd.ProcessDataCollection.GetProcessDataOutLength(), imageDatabase);
            EventsView.SetEventCollection(iodd.EventCollection);
            ErrorsView.SetErrorCollection(iodd.ErrorCollection);
            DatatypeView.SetDatatypeCollection(iodd.DatatypeCollection, iodd.VariableCollection, iodd.ProcessDataCollection);
            // ISDU support comes from the physical layer of the communication profile; the
            // features and communication views can change it later.
            VariableView.SetVariableCollection(iodd.VariableCollection, iodd.DatatypeCollection, iodd.CommNetworkProfile.TransportLayers.PhysicalLayer.IsduSupported);
            ProcessDataView.SetProcessDataCollection(iodd.ProcessDataCollection, iodd.VariableCollection, iodd.DatatypeCollection);
            MenuView.SetCollections(iodd.VariableCollection, iodd.DatatypeCollection, iodd.ProcessDataCollection);
            MenuView.SetUserInterface(iodd.UserInterface, iodd.ProcessDataCollection);
            LanguageView.SetExternalTextCollection(_project.Texts);
            TestConfigView.SetVariableCollection(iodd.VariableCollection);
            TestConfigView.SetTestConfig(iodd.CommNetworkProfile.Test);
        }

        /// <summary>
        /// Writes the views' sections back into the IODD model.
        /// </summary>
        private void CollectModel()
        {
            IOLinkDeviceDescription_t iodd = _project.Iodd;
            iodd.DocumentInfo = DeviceInfoView.DocumentInfo;
            iodd.DeviceIdentity = DeviceInfoView.DeviceIdentity;
            iodd.Features = FeaturesView.Features;
            // The test configuration is placed into the profile before the profile is stored. When
            // the view's profile is not a CommNetworkProfile_t, the model keeps its previous
            // profile and test configuration.
            if (CommunicationView.CommNetworkProfileBase is CommNetworkProfile_t commNetworkProfile)
            {
                commNetworkProfile.Test = TestConfigView.TestConfig;
                iodd.CommNetworkProfile = commNetworkProfile;
            }
            iodd.DatatypeCollection = DatatypeView.DatatypeCollection;
            // Standard variables are merged in here so the model sees them as ordinary variables.
            iodd.VariableCollection = EditorVariables();
            iodd.ProcessDataCollection = ProcessDataView.ProcessDataCollection.ToProcessDataCollection();
            iodd.ErrorCollection = ErrorsView.ErrorTypeCollection;
            iodd.EventCollection = EventsView.EventCollection;
            _project.Texts = LanguageView.ExternalTextCollection;
            _project.SetUserInterface(MenuView.UserInterface);
        }

        /// <summary>
        /// The variables of the variable view as the parsed model holds them: the standard variables among the variables too.
        /// </summary>
        private VariableCollection_t EditorVariables()
        {
            VariableCollection_t variables = VariableView.VariableCollection;
            // Inserts the standard variables that are set and not already listed at the front,
            // keeping their order; for example, Variables [A] with standard [S1, null, S2] becomes
            // [S1, S2, A]. The collection is changed in place, and the Contains test keeps a
            // variable from being added twice.
            variables.Variables.InsertRange(0, variables.StandardVariables.Select(x => x.Variable).Where(x => x != null && !variables.Variables.Contains(x)));
            return variables;
        }

        private void ScheduleCheck()
        {
            // No check runs during loading or when no IODD is open.
            if (_loading || _project.Iodd == null)
            {
                return;
            }
            // Any change marks the IODD as unsaved. Stop then Start restarts the full interval
            // rather than keeping the remaining time.
            _viewModel.WasSavedBefore = false;
            _checkTimer.Stop();
            _checkTimer.Start();
        }

        private void RunCheck()
        {
            // Stopping first means a manual check also cancels a pending timed one.
            _checkTimer.Stop();
            if (_project.Iodd == null)
            {
                return;
            }
            // Failures are logged rather than thrown, because this also runs from the timer tick,
            // where nothing would catch them.
            try
            {
                CollectModel();
                _project.Check();
            }
            catch (Exception ex)
            {
                MessageLogger.AddNotification(new UnhandledExceptionNotification_t(ex));
            }
        }

        private bool SaveIodd(string path)
        {
            try
            {
                CollectModel();
                _project.Save(path);
                // The folder follows the project's file path after the save, so Save As moves
                // later dialogs to the new folder.
                FolderPath = Path.GetDirectoryName(_project.FilePath);
                Log("IODD saved", _project.FilePath);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Save IODD", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

        private async Task BuildIodd()
        {
            // The model is collected and checked before the error count is read, so the prompt
            // below refers to the current edits.
            RunCheck();
            if (Settings.UserSettings.AskBuildWithErrors && _viewModel.ErrorCount > 0
                && MessageBox.Show(this, $"The IODD has {_viewModel.ErrorCount} errors. Build it anyway?", "Build", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            // After the document version is raised the model is collected again, so the built file
            // carries the new version.
            if (Settings.UserSettings.AutoIncreaseDocumentVersion)
            {
                DeviceInfoView.IncreaseDocumentVersion();
                CollectModel();
            }

            // IO-Link revision V10 documents use the legacy file name; all others use the current
            // one.
            string fileName = _project.Iodd.CommNetworkProfile.IoLinkRevision == IODDVersion.V10 ? DeviceInfoView.LegacyIoddFileName : DeviceInfoView.IoddFileName;
            string outputDirectory = Settings.UserSettings.OutputDirectory;
            _viewModel.ProcessLabelContent = "Building the IODD...";
            // The user interface stays disabled while the build runs on a worker thread; the
            // finally block re-enables it even when the build throws.
            _viewModel.UserInterfaceEnabled = false;
            try
            {
                (CheckerResult? result, string report) = await Task.Run(() => (_project.Build(outputDirectory, fileName, Settings, out string output), output));
                // The path shown in the notification is formed from the output directory and the
                // file name plus ".xml".
                string path = Path.Combine(outputDirectory, fileName + ".xml");
                // A null checker result means the file was written without a checker result.
                string title = result == null ? "IODD written" : $"IODD built, checker result: {result}";
                MessageLogger.AddNotification(new IoddBuiltNotification_t(title, report, path));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Build", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                _viewModel.UserInterfaceEnabled = true;
                _viewModel.ProcessLabelContent = null;
            }
        }

        #endregion

        #region Joining the views

        private void JoinViews()
        {
            // A section change in any of these views schedules a debounced check.
            foreach (ICheckable view in new ICheckable[] { DeviceInfoView, FeaturesView, CommunicationView, EventsView, ErrorsView, DatatypeView, VariableView, ProcessDataView, MenuView, LanguageView, TestConfigView })
            {
                view.TypeChanged += (sender, e) => ScheduleCheck();
            }

            // These views report that their text references changed, so the language view's list
            // is rebuilt.
            DeviceInfoView.TextRefCollectionUpdateNeeded += (sender, e) => UpdateTexts();
            CommunicationView.TextRefCollectionUpdateNeeded += (sender, e) => UpdateTexts();
            EventsView.TextRefCollectionUpdateNeeded += (sender, e) => UpdateTexts();
            ErrorsView.TextRefCollectionUpdateNeeded += (sender, e) => UpdateTexts();
            DatatypeView.TextRefCollectionUpdateNeeded += (sender, e) => UpdateTexts();
            VariableView.TextRefCollectionUpdateNeeded += (sender, e) => UpdateTexts();
            ProcessDataView.TextRefCollectionUpdateNeeded += (sender, e) => UpdateTexts();
            MenuView.TextRefCollectionUpdateNeeded += (sender, e) => UpdateTexts();

            // These views change the lists other views pick from, so the current lists are handed
            // out again.
            DeviceInfoView.CollectionChanged += (sender, e) => RefreshCollections();
            DatatypeView.CollectionChanged += (sender, e) => RefreshCollections();
            VariableView.CollectionChanged += (sender, e) => RefreshCollections();
            ProcessDataView.CollectionChanged += (sender, e) => RefreshCollections();

            DeviceInfoView.DeviceNameChanged += (sender, e) => StatusBarItemDeviceName.Content = e.Name;
            // A renamed datatype id is passed on to the variable and process data views, which
            // refer to datatypes by id.
            DatatypeView.DatatypeIdChanged += (id, newId) =>
            {
                VariableView.DatatypeIdChanged(id, newId);
                ProcessDataView.DatatypeIdChanged(id, newId);
            };
            DatatypeView.ReferencedDatatypeChanged += VariableView.ReferencedDatatypeRef_Changed;
            DatatypeView.ReferencedDatatypeDeleted += VariableView.ReferencedDatatypeRef_Deleted;
            VariableView.DatatypeStoreRequest += DatatypeView.InsertDatatype;
            VariableView.DatatypeChanged += ScheduleCheck;
            // A renamed variable id is passed on to the process data and menu views.
            VariableView.VariableIdChanged += (id, newId) =>
            {
                ProcessDataView.VariableIdChanged(id, newId);
                MenuView.ChangeVariableId(id, newId);
            };
            ProcessDataView.ProcessDataIdChanged += MenuView.ChangeProcessDataIn;
            // ISDU support can be switched from two views; the last report wins.
            FeaturesView.IsduSupportChanged += isSupported => VariableView.IsIsduSupported = isSupported;
            CommunicationView.IsduSupportChanged += isSupported => VariableView.IsIsduSupported = isSupported;
            CommunicationView.NetworkTypeChanged += CommunicationView_NetworkTypeChanged;
            LanguageView.TextIdChanged += LanguageView_TextIdChanged;
            LanguageView.TextChanged += LanguageView_TextChanged;
        }

        /// <summary>
        /// Hands the current datatypes, variables, process data and product ids to the views that refer to them.
        /// </summary>
        private void RefreshCollections()
        {
            // Like ScheduleCheck, this does nothing while loading or with no IODD open.
            if (_loading || _project.Iodd == null)
            {
                return;
            }

            DatatypeCollection_t datatypes = DatatypeView.DatatypeCollection;
            // EditorVariables includes the standard variables, so the menu and test configuration
            // views can offer them too.
            VariableCollection_t variables = EditorVariables();
            IOLinkProcessDataCollection_t processData = ProcessDataView.ProcessDataCollection;
            VariableView.DatatypeCollection = datatypes.Items;
            ProcessDataView.DatatypeCollection = datatypes.Items;
            ProcessDataView.OperateModeType = CommunicationView.OperateModeType;
            DatatypeView.UpdateDatatypeReferences(variables, processData);
            MenuView.SetCollections(variables, datatypes, processData);
            TestConfigView.SetVariableCollection(variables);
            // The communication view can only refer to product ids of the device variants defined
            // in the device info view.
            CommunicationView.AvailableProductids = DeviceInfoView.DeviceIdentity.DeviceVariantCollection.DeviceVariants.Select(x => new ProductRef_t(x.ProductId)).ToList();
        }

        /// <summary>
        /// Gives the language view the texts all views refer to.
        /// </summary>
        private void UpdateTexts()
        {
            if (_loading || _project.Iodd == null)
            {
                return;
            }

            // an import parses another IODD, which replaces the shared texts
            IOLinkDeviceDescriptionBase_t.ExternalTextCollection = _project.Texts;
            // Text references of all the views that hold texts, in a fixed order; the features and
            // test configuration views are not included.
            IEnumerable<TextRef_t> textRefs = DeviceInfoView.TextRefs.Concat(CommunicationView.TextRefs).Concat(EventsView.TextRefs).Concat(ErrorsView.TextRefs)
                .Concat(DatatypeView.TextRefs).Concat(VariableView.TextRefs).Concat(ProcessDataView.TextRefs).Concat(MenuView.TextRefs);
            // Null references and references without a text id are dropped, and the first
            // reference per id is kept; refs A, B, A give A, B.
            LanguageView.UpdateExternalTextCollection(textRefs.Where(x => x != null && !string.IsNullOrEmpty(x.TextId)).GroupBy(x => x.TextId).Select(x => x.First()).ToList());
            // The language view works on the shared static collection, so the project takes its
            // texts back from there.
            _project.Texts = IOLinkDeviceDescriptionBase_t.ExternalTextCollection;
        }

        private void LanguageView_TextIdChanged(string textId, string newValue)
        {
            // A renamed text id is passed to every view that holds text references, so none keeps
            // the old id.
            DeviceInfoView.OnTextIdChanged(textId, newValue);
            CommunicationView.OnTextIdChanged(textId, newValue);
            EventsView.OnTextIdChanged(textId, newValue);
            ErrorsView.OnTextIdChanged(textId, newValue);
            DatatypeView.OnTextIdChanged(textId, newValue);
            VariableView.OnTextIdChanged(textId, newValue);
            ProcessDataView.OnTextIdChanged(textId, newValue);
            MenuView.OnTextIdChanged(textId, newValue);
        }

        private void LanguageView_TextChanged(string textId, string newValue)
        {
            // An edited text is passed to every view that holds text references, so the texts they
            // show stay current.
            DeviceInfoView.OnTextChanged(textId, newValue);
            CommunicationView.OnTextChanged(textId, newValue);
            EventsView.OnTextChanged(textId, newValue);
            ErrorsView.OnTextChanged(textId, newValue);
            DatatypeView.OnTextChanged(textId, newValue);
            VariableView.OnTextChanged(textId, newValue);
            ProcessDataView.OnTextChanged(textId, newValue);
            MenuView.OnTextChanged(textId, newValue);
        }

        private void CommunicationView_NetworkTypeChanged(Enums.NetworkType networkType)
        {
            // Wireless devices add parameters to variables and events, and wireless bridges add
            // them to variables and process data. Any other network type removes the wireless
            // parameters from the variables.
            if (networkType == Enums.NetworkType.Wireless)
            {
                VariableView.SetupWirelessDevice();
                EventsView.SetupWirelessDevice();
            }
            else if (networkType == Enums.NetworkType.WirelessBridge)
            {
                VariableView.SetupWirelessBridge();
                ProcessDataView.SetupWirelessBridge();
            }
            else
            {
                VariableView.RemoveWirelessParameters();
            }
        }

        /// <summary>
        /// Called when the build settings dialog asks for a refresh, so the views re-read their
        /// bindings.
        /// </summary>
        private void UpdateBindings()
        {
            DeviceInfoView.UpdateBinding();
            FeaturesView.UpdateBinding();
            CommunicationView.UpdateBinding();
            EventsView.UpdateBinding();
            ErrorsView.UpdateBinding();
            DatatypeView.UpdateBinding();
            VariableView.UpdateBinding();
            ProcessDataView.UpdateBinding();
            MenuView.UpdateBinding();
            TestConfigView.UpdateBinding();
        }

        private void LoadCheckerSettings()
        {
            // The defaults are set first; a settings file, if present, then overrides them. A read
            // error is logged and the defaults are kept.
            _checkerSettingsView.SetNewCheckerSettings();
            string path = Settings.UserSettings.CheckerSettingsPath;
            try
            {
                if (File.Exists(path))
                {
                    _checkerSettingsView.DeserializeSettings(path);
                }
            }
            catch (Exception ex)
            {
                Log("Checker settings", $"'{path}' could not be read, the default rules are used: {ex.Message}");
            }
            _checkerSettingsView.UpdateSettings();
            // The handler is attached after loading, so loading the settings itself does not
            // schedule a check.
            _checkerSettingsView.CheckerSettingsChanged += (sender, e) => ScheduleCheck();
        }

        private static void Log(string title, string description)
        {
            MessageLogger.AddNotification(new Notification_t { Title = title, Description = description });
        }

        /// <summary>
        /// The message log: notifications from any thread, the newest first.
        /// </summary>
        private sealed class MessageLog_t : ILogger
        {
            private readonly MainWindow _window;

            public MessageLog_t(MainWindow window)
            {
                _window = window;
            }

            public void AddNotification(INotification notification)
            {
                AddNotifications(new[] { notification });
            }

            public void AddNotifications(IEnumerable<INotification> notifications)
            {
                // The notifications are copied on the calling thread, so a lazy sequence is not
                // enumerated later on the UI thread.
                List<INotification> list = notifications.ToList();
                // Each item goes to the top, so within one batch the last ends up first: [a, b]
                // shows b above a. BeginInvoke lets background threads log too.
                _window.Dispatcher.BeginInvoke(new Action(() => list.ForEach(x => _window._messages.Insert(0, x))));
            }
        }

        #endregion

        #region Menus

        private void MenuOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog
            {
                Filter = "IODD (*-IODD1.1.xml;*-IODD1.0.1.xml)|*-IODD1.1.xml;*-IODD1.0.1.xml|XML files (*.xml)|*.xml",
                InitialDirectory = FolderPath ?? string.Empty
            };
            // Unsaved changes are settled before the dialog opens; cancelling that question skips
            // the dialog.
            if (ConfirmUnsavedChanges() && dialog.ShowDialog(this) == true)
            {
                OpenIodd(dialog.FileName);
            }
        }

        private void MenuRecentFile_Click(object sender, RoutedEventArgs e)
        {
            // The clicked menu item's data context carries the recent file.
            if (((FrameworkElement)sender).DataContext is RecentFile_t recentFile && ConfirmUnsavedChanges())
            {
                OpenIodd(recentFile.FilePath);
            }
        }

        private void MenuSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves to the current file path with no dialog.
            SaveIodd(_project.FilePath);
        }

        private void MenuSaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = "IODD (*.xml)|*.xml",
                InitialDirectory = FolderPath ?? string.Empty,
                FileName = DeviceInfoView.IoddFileName + ".xml"
            };
            if (dialog.ShowDialog(this) == true)
            {
                SaveIodd(dialog.FileName);
            }
        }

        private async void MenuBuild_Click(object sender, RoutedEventArgs e)
        {
            await BuildIodd();
        }

        private void MenuExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MenuCheck_Click(object sender, RoutedEventArgs e)
        {
            RunCheck();
        }

        private void MenuProfile_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's Tag must hold the exact name of a profile, otherwise Enum.Parse
            // throws.
            Enums.Profile profile = Enum.Parse<Enums.Profile>((string)((MenuItem)sender).Tag);
            FeaturesView.AddProfileSupport(profile);
            VariableView.AddProfileSupport(profile);
            EventsView.AddProfileSupport(profile);
            ErrorsView.AddProfileSupport(profile);
            // The collections are refreshed between the variable and menu steps, so the menu view
            // sees the variables the profile just added. The texts are then updated and a check is
            // scheduled.
            RefreshCollections();
            MenuView.AddProfileSupport(profile);
            UpdateTexts();
            ScheduleCheck();
        }

        private void MenuIoddFinder_Click(object sender, RoutedEventArgs e)
        {
            // The finder downloads into this directory, so it must exist first.
            Directory.CreateDirectory(Settings.UserSettings.DownloadDirectory);
            IODDFinderControl control = new IODDFinderControl();
            // The finder's callbacks may come from other threads, so each is marshalled onto the
            // dispatcher.
            control.FeedbackAvailable += (s, text) => Dispatcher.BeginInvoke(new Action(() => _viewModel.ProcessLabelContent = text));
            control.IODDDownloaded += (path, import) => Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageLogger.AddNotification(new IoddDownloadedNotification_t("IODD downloaded", path, path));
                // The download is opened only when import was asked for and unsaved changes were
                // settled.
                if (import && ConfirmUnsavedChanges())
                {
                    OpenIodd(path);
                }
            }));
            ShowToolWindow("IODDfinder", control, false);
        }

        private void MenuIolfwPackage_Click(object sender, RoutedEventArgs e)
        {
            ShowToolWindow("IOLFW package", new IolfwPackagerControl(), false);
        }

        private void MenuImages_Click(object sender, RoutedEventArgs e)
        {
            new ImageManagerView(DeviceInfoView.DeviceInfoViewModel.DeviceVariantCollection, Enums.ImageType.Icon) { Owner = this }.ShowDialog();
        }

        private void MenuBuildSettings_Click(object sender, RoutedEventArgs e)
        {
            // Build settings can require the views to re-read their bindings; the settings are
            // saved after the dialog closes.
            BuildSettingsWindow window = new BuildSettingsWindow { Owner = this };
            window.ViewModel.UserInterfaceRefreshRequired += (s, a) => UpdateBindings();
            window.ShowDialog();
            SaveSettings();
        }

        private void MenuCheckerSettings_Click(object sender, RoutedEventArgs e)
        {
            ShowToolWindow("Checker settings", _checkerSettingsView, true);
        }

        private void MenuAbout_Click(object sender, RoutedEventArgs e)
        {
            new AboutBox { Owner = this }.ShowDialog();
        }

        private void ShowToolWindow(string title, UIElement content, bool modal)
        {
            Window window = new Window { Title = title, Content = content, Owner = this, Width = 1000, Height = 700, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            // Clearing the content on close frees the control, because a WPF element can have only
            // one parent and the checker settings view is shown again in a new window each time.
            window.Closed += (sender, e) => window.Content = null;
            if (modal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }

        private void DataGridIssues_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double-clicked issue is passed to the features and menu views, the views here that
            // fix issues by id.
            if (((DataGrid)sender).SelectedItem is Issue_t issue)
            {
                FeaturesView.FixIssue(issue.Id);
                MenuView.FixIssue(issue.Id);
            }
        }

        private void ListBoxMessages_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (ListBoxMessages.SelectedItem as INotification)?.OnClick(sender, e);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled when the user cancels or the save fails; the settings are saved
            // only when the window really closes.
            if (!ConfirmUnsavedChanges())
            {
                e.Cancel = true;
                return;
            }
            SaveSettings();
        }

        /// <summary>
        /// Asks whether to save the changes of the open IODD, and saves it; false when the user cancels or the save fails.
        /// </summary>
        private bool ConfirmUnsavedChanges()
        {
            // With no IODD open, or no change since the last open or save, there is nothing to
            // ask.
            if (_project.Iodd == null || _viewModel.WasSavedBefore)
            {
                return true;
            }
            MessageBoxResult answer = MessageBox.Show(this, "Save the changes of the IODD?", _viewModel.ProjectName, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            // Yes saves, and continues only if the save succeeds; No continues without saving;
            // Cancel or closing the box stops.
            return answer == MessageBoxResult.No || answer == MessageBoxResult.Yes && SaveIodd(_project.FilePath);
        }

        private void SaveSettings()
        {
            try
            {
                // The recent files are stored in the user settings before the settings are saved.
                Settings.UserSettings.RecentFiles = _viewModel.GetRecentFiles().Select(x => x.FilePath).ToList();
                Settings.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Settings", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion
    }
}
