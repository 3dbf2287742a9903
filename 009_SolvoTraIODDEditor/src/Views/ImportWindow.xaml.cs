/*
 * Lets the user pick an IODD XML file, parses it off the UI thread, and lists its variables,
 * events, errors, datatypes, process data and menus in separate grids for selection. Checking or
 * unchecking a row's checkbox adds or removes that row's view model in the matching ToImport list.
 * Import closes the window with IsSaving true. Close first empties every ToImport list and sets
 * IsSaving false, so those lists together with IsSaving are the window's result. The last chosen
 * path is kept in a static field and parsed again when the next window opens.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for ImportWindow.xaml
    /// </summary>
    public partial class ImportWindow : Window
    {
        #region <<<<<<<<<< Members: >>>>>>>>>>
        /// <summary>
        /// The parsed description of the current file; it is replaced on every parse and is null
        /// when the last parse failed.
        /// </summary>
        public IOLink.IODD.Types.IOLinkDeviceDescriptionBase_t Iodd;
        /// <summary>
        /// Set to true only by the Import button; read it together with the ToImport lists after
        /// the window closes.
        /// </summary>
        public bool IsSaving = false;
        /// <summary>
        /// Rows the user has checked; each of these lists is emptied whenever a new file is parsed
        /// or the window is closed with Close.
        /// </summary>
        public List<VariableViewModel_t> VariablesToImport = new List<VariableViewModel_t>();
        public List<DatatypeViewModel_t> DatatypesToImport = new List<DatatypeViewModel_t>();
        public List<ProcessDataViewModel_t> ProcessDatasToImport = new List<ProcessDataViewModel_t>();
        public List<ErrorViewModel_t> ErrorsToImport = new List<ErrorViewModel_t>();
        public List<EventViewModel_t> EventsToImport = new List<EventViewModel_t>();
        public List<MenuViewModel_t> MenusToImport = new List<MenuViewModel_t>();

        /// <summary>
        /// Every row shown in the grids for the current file; these lists are the ItemsSource of
        /// the data grids and are refilled in place by each parse.
        /// </summary>
        public List<VariableViewModel_t> Variables = new List<VariableViewModel_t>();
        public List<EventViewModel_t> Events = new List<EventViewModel_t>();
        public List<ErrorViewModel_t> Errors = new List<ErrorViewModel_t>();
        public List<DatatypeViewModel_t> Datatypes = new List<DatatypeViewModel_t>();
        public List<ProcessDataViewModel_t> ProcessDatas = new List<ProcessDataViewModel_t>();
        public List<MenuViewModel_t> Menus = new List<MenuViewModel_t>();
        /// <summary>
        /// Static, so the path is shared by every ImportWindow and outlives a single window.
        /// </summary>
        public static string LastIodd = null;
        #endregion
        #region <<<<<<<<<< Methods: >>>>>>>>>>
        /// <summary>
        /// The mode string selects which expander is shown; any value not matched below, including
        /// the default "All", shows all six expanders collapsed.
        /// </summary>
        public ImportWindow(string mode = "All")
        {
            this.InitializeComponent();
            if (!string.IsNullOrEmpty(ImportWindow.LastIodd))
            {
                this.TextBoxIoddPath.Text = ImportWindow.LastIodd;
                // The returned task is not awaited, so the constructor carries on while the file
                // is parsed; the grids are filled later when the parse completes.
                ParseIodd(ImportWindow.LastIodd).ConfigureAwait(false);
            }
            // Hide everything first so that a named mode only has to reveal its one expander.
            MenuExpander.Visibility = Visibility.Collapsed;
            ErrorsExpander.Visibility = Visibility.Collapsed;
            EventsExpander.Visibility = Visibility.Collapsed;
            VariablesExpander.Visibility = Visibility.Collapsed;
            DatatypesExpander.Visibility = Visibility.Collapsed;
            ProcessDataExpander.Visibility = Visibility.Collapsed;

            switch (mode)
            {
                case "Variables":
                    {
                        VariablesExpander.Visibility = Visibility.Visible;
                        break;
                    }
                case "ProcessDatas":
                    {
                        ProcessDataExpander.Visibility = Visibility.Visible;
                        break;
                    }
                case "Datatypes":
                    {
                        DatatypesExpander.Visibility = Visibility.Visible;
                        break;
                    }
                case "Events":
                    {
                        EventsExpander.Visibility = Visibility.Visible;
                        break;
                    }
                case "Errors":
                    {
                        ErrorsExpander.Visibility = Visibility.Visible;
                        break;
                    }
                case "Menus":
                    {
                        MenuExpander.Visibility = Visibility.Visible;
                        break;
                    }
                default:
                    {
                        MenuExpander.Visibility = Visibility.Visible;
                        // When all sections are shown they start collapsed; a single-section mode
                        // keeps the expansion state set in the markup.
                        MenuExpander.IsExpanded = false;
                        ErrorsExpander.Visibility = Visibility.Visible;
                        ErrorsExpander.IsExpanded = false;
                        EventsExpander.Visibility = Visibility.Visible;
                        EventsExpander.IsExpanded = false;
                        VariablesExpander.Visibility = Visibility.Visible;
                        VariablesExpander.IsExpanded = false;
                        DatatypesExpander.Visibility = Visibility.Visible;
                        DatatypesExpander.IsExpanded = false;
                        ProcessDataExpander.Visibility = Visibility.Visible;
                        ProcessDataExpander.IsExpanded = false;
                        break;
                    }
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // Dropping the selections here means a closed window reports nothing to import, even
            // if rows were checked.
            this.VariablesToImport.Clear();
            this.DatatypesToImport.Clear();
            this.ProcessDatasToImport.Clear();
            this.ErrorsToImport.Clear();
            this.EventsToImport.Clear();
            this.MenusToImport.Clear();
            this.IsSaving = false;

            this.Close();
        }

        private void ButtonImport_Click(object sender, RoutedEventArgs e)
        {
            this.IsSaving = true;
            this.Close();
        }

        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "IO-Link Device Description File (*.xml)|*.xml";
            // FileName is cleared before showing the dialog, so an empty name afterwards means no
            // file was chosen and nothing changes.
            openFileDialog.FileName = string.Empty;
            openFileDialog.Title = "Import IODD";
            openFileDialog.ShowDialog();

            if (!string.IsNullOrEmpty(openFileDialog.FileName))
            {
                this.TextBoxIoddPath.Text = openFileDialog.FileName;
                ParseIodd(openFileDialog.FileName).ConfigureAwait(false);
                // The path is remembered as soon as parsing starts, whether or not the parse later
                // succeeds.
                ImportWindow.LastIodd = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Runs on the UI thread up to the await; the parser itself runs on a pool thread, and the
        /// rest resumes on the caller's context so the grids can be updated directly.
        /// </summary>
        async System.Threading.Tasks.Task ParseIodd(string fileName)
        {
            // The grids are bound to the same list instances that are refilled below; List<T>
            // sends no change notices, so unbinding first makes the later reassignment an actual
            // change that the grid reloads.
            this.VariablesDataGrid.ItemsSource = null;
            this.DatatypesDataGrid.ItemsSource = null;
            this.ProcessDataGrid.ItemsSource = null;
            this.ErrorsDataGrid.ItemsSource = null;
            this.EventsDataGrid.ItemsSource = null;
            this.MenuDataGrid.ItemsSource = null;

            // Earlier selections point at view models of the previous file, so they are discarded
            // before the new file is read.
            this.VariablesToImport.Clear();
            this.DatatypesToImport.Clear();
            this.ProcessDatasToImport.Clear();
            this.ErrorsToImport.Clear();
            this.EventsToImport.Clear();
            this.MenusToImport.Clear();

            string errorMsg = null;

            Action action = () =>
            {
                // The parser reports failure through errorMsg; the lambda captures it so the value
                // is visible after the await.
                this.Iodd = IOLink.IODD.IODDHandler_t.Parse(fileName, out errorMsg);
            };

            await Task.Run(action);

            // Iodd was already overwritten by the parse, so after a failure it stays null and the
            // grids stay empty.
            if (this.Iodd == null)
            {
                MessageBox.Show(string.Format("Can't parse the IODD, error message: {0}.", errorMsg ?? System.String.Empty), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Called once on the parsed description before any view models are built from it.
            this.Iodd.FixDatatypeRefDatatypeProperties();

            #region <<<<<<<<<< Variables: >>>>>>>>>>
            this.Variables.Clear();

            foreach (IOLink.IODD.Types.Variable_t variable in this.Iodd.VariableCollection.Variables)
            {
                // A variable counts as standard when its Id matches one in the file's
                // StandardVariables; only the others are listed.
                bool isStd = this.Iodd.VariableCollection.StandardVariables.Exists(x => x.Id.Equals(variable.Id));

                if (!isStd)
                {
                    this.Variables.Add(new ViewModels.VariableViewModel_t(variable));
                }
            }

            this.VariablesDataGrid.ItemsSource = this.Variables;
            #endregion
            #region <<<<<<<<<< Events: >>>>>>>>>>
            this.Events.Clear();

            foreach (IOLink.IODD.Types.Event_t anEvent in this.Iodd.EventCollection.Events)
            {
                // Events are compared against the parser's shared standard-event dictionary by its
                // value equality, not by Id as variables are.
                bool isStd = IOLink.IODD.StandardDefinitionsParser_t.StandardEvents.ContainsValue(anEvent);

                if (!isStd)
                {
                    this.Events.Add(new EventViewModel_t(anEvent));
                }
            }

            this.EventsDataGrid.ItemsSource = this.Events;
            #endregion
            #region <<<<<<<<<< Errors: >>>>>>>>>>
            this.Errors.Clear();

            foreach (IOLink.IODD.Types.ErrorType_t error_Type in this.Iodd.ErrorCollection.ErrorTypes)
            {
                // Error types whose Code is 80 are left out of the list; every other error type is
                // shown.
                if (error_Type.Code == 80)
                {
                    continue;
                }

                this.Errors.Add(new ErrorViewModel_t(error_Type));
            }

            this.ErrorsDataGrid.ItemsSource = this.Errors;
            #endregion
            #region <<<<<<<<<< Datatypes: >>>>>>>>>>
            this.Datatypes.Clear();

            // Datatypes and process data are listed without any filtering.
            foreach (IOLink.IODD.Datatypes.Datatype_t datatype in this.Iodd.DatatypeCollection.Items)
            {
                this.Datatypes.Add(new DatatypeViewModel_t(datatype));
            }

            this.DatatypesDataGrid.ItemsSource = this.Datatypes;
            #endregion
            #region <<<<<<<<<< ProcessData: >>>>>>>>>>
            this.ProcessDatas.Clear();

            foreach (IOLink.IODD.Types.ProcessData_t processData in this.Iodd.ProcessDataCollection.Items)
            {
                this.ProcessDatas.Add(new ProcessDataViewModel_t(processData));
            }

            this.ProcessDataGrid.ItemsSource = this.ProcessDatas;
            #endregion
            #region <<<<<<<<<< Menus: >>>>>>>>>>
            this.Menus.Clear();

            foreach (IOLink.IODD.Types.Menu_t menu in this.Iodd.UserInterface.MenuCollection.Items)
            {
                // Each menu is wrapped in an IOLinkMenu_t before a view model is created for it.
                this.Menus.Add(new MenuViewModel_t(new Classes.IOLinkMenu_t(menu)));
            }

            this.MenuDataGrid.ItemsSource = this.Menus;
            #endregion
        }


        /// <summary>
        /// The sender must be a DataGridCell; the cell's DataContext type decides which ToImport
        /// list receives the row, and any other type is ignored.
        /// </summary>
        private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is DataGridCell cell)
            {
                switch (cell.DataContext)
                {
                    case VariableViewModel_t variable:
                        {
                            this.VariablesToImport.Add(variable);
                        }
                        break;
                    case DatatypeViewModel_t datatype:
                        {
                            this.DatatypesToImport.Add(datatype);
                        }
                        break;
                    case ProcessDataViewModel_t processData:
                        {
                            this.ProcessDatasToImport.Add(processData);
                        }
                        break;
                    case ErrorViewModel_t error:
                        {
                            this.ErrorsToImport.Add(error);
                        }
                        break;
                    case EventViewModel_t anEvent:
                        {
                            this.EventsToImport.Add(anEvent);
                        }
                        break;
                    case MenuViewModel_t menu:
                        {
                            this.MenusToImport.Add(menu);
                        }
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Mirror of CheckBox_Checked; List.Remove drops the first matching entry and does nothing
        /// if the row was not in the list.
        /// </summary>
        private void CheckBox_UnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is DataGridCell cell)
            {
                switch (cell.DataContext)
                {
                    case VariableViewModel_t variable:
                        {
                            this.VariablesToImport.Remove(variable);
                        }
                        break;
                    case DatatypeViewModel_t datatype:
                        {
                            this.DatatypesToImport.Remove(datatype);
                        }
                        break;
                    case ProcessDataViewModel_t processData:
                        {
                            this.ProcessDatasToImport.Remove(processData);
                        }
                        break;
                    case ErrorViewModel_t error:
                        {
                            this.ErrorsToImport.Remove(error);
                        }
                        break;
                    case EventViewModel_t anEvent:
                        {
                            this.EventsToImport.Remove(anEvent);
                        }
                        break;
                    case MenuViewModel_t menu:
                        {
                            this.MenusToImport.Remove(menu);
                        }
                        break;
                    default:
                        return;
                }
            }
        }
        #endregion
    }
}
