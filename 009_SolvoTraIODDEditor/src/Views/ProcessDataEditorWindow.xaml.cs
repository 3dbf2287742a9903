/*
 * Hosts a ProcessDataEditorPage in MainFrame and acts as the modal shell around it. The page does
 * the editing, while the window exposes the page's original and edited view models and reports
 * whether either process data ID was changed. Page events drive the frame: a sub-page is shown on
 * request, NavigateBack returns to the same page instance, and a close request ends the window
 * with the page's dialog result. Callers read the exposed properties after the dialog has closed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using SolvoTra.IODD_Editor.Views.Pages;
using SolvoTra.IODD_Editor.ViewModels;
using System.Collections.ObjectModel;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for ProcessDataEditorWindow.xaml
    /// </summary>
    public partial class ProcessDataEditorWindow
    {
        /// <summary>
        /// Single page instance created by either constructor. Every property reads through it, so
        /// they rely on construction having completed.
        /// </summary>
        private ProcessDataEditorPage _mainPage;

        /// <summary>
        /// False whenever the page is not editing an existing entry, because there is then no
        /// original ID to compare against. Otherwise it is true when the edited ProcessDataInId
        /// differs from the original by Equals.
        /// </summary>
        public bool ProcessDataInIdChanged
        {
            get
            {
                if (!_mainPage.IsEditing)
                {
                    return false;
                }
                return !_mainPage.OriginalProcessDataViewModel.ProcessDataInId.Equals(_mainPage.ProcessDataViewModel.ProcessDataInId);
            }
        }


        /// <summary>
        /// Same rule as ProcessDataInIdChanged, applied to ProcessDataOutId.
        /// </summary>
        public bool ProcessDataOutIdChanged
        {
            get
            {
                if (!_mainPage.IsEditing)
                {
                    return false;
                }
                return !_mainPage.OriginalProcessDataViewModel.ProcessDataOutId.Equals(_mainPage.ProcessDataViewModel.ProcessDataOutId);
            }
        }


        public ProcessDataViewModel_t OriginalProcessDataViewModel
        {
            get { return _mainPage.OriginalProcessDataViewModel; }
        }


        public ProcessDataViewModel_t ProcessDataViewModel
        {
            get { return _mainPage.ProcessDataViewModel; }
        }

        /// <summary>
        /// Creates the edit window
        /// </summary>
        public ProcessDataEditorWindow(ObservableCollection<ProcessDataViewModel_t> processDataCollection, List<Datatype_t> datatypeCollection, VariableCollection_t variableCollection)
        {
            // A null collection is replaced by an empty one so the page always receives a
            // collection to work on.
            if (null == processDataCollection) processDataCollection = new ObservableCollection<ProcessDataViewModel_t>();
            InitializeComponent();

            // No existing view model is passed here, unlike in the other constructor. The trailing
            // null is passed as the page's last argument.
            _mainPage = new ProcessDataEditorPage(processDataCollection
                                          , datatypeCollection
                                          , variableCollection
                                      , null);
            _mainPage.OnClose += OnClose;
            _mainPage.NavigateRequested += MainPage_NavigateRequested;
            _mainPage.NavigateBack += MainPage_NavigateBack;
            MainFrame.Navigate(_mainPage);
        }


        /// <summary>
        /// Creates the edit window
        /// </summary>
        public ProcessDataEditorWindow(ObservableCollection<ProcessDataViewModel_t> processDataCollection, ProcessDataViewModel_t processDataViewModel, List<Datatype_t> datatypeCollection, VariableCollection_t variableCollection)
        {
            if (null == processDataCollection) processDataCollection = new ObservableCollection<ProcessDataViewModel_t>();
            InitializeComponent();

            // The existing entry is handed to the page so editing starts from it. The change
            // properties then compare against whatever the page keeps as its original.
            _mainPage = new ProcessDataEditorPage(processDataCollection
                                                , processDataViewModel
                                                , datatypeCollection
                                                , variableCollection
                                                , null);

            _mainPage.OnClose += OnClose;
            _mainPage.NavigateRequested += MainPage_NavigateRequested;
            _mainPage.NavigateBack += MainPage_NavigateBack;
            MainFrame.Navigate(_mainPage);

        }

        private void MainPage_NavigateRequested(object sender, System.Windows.Controls.Page e)
        {
            // A null page is ignored, so the frame keeps its current content.
            if (e is object)
            {
                MainFrame.Navigate(e);
            }
        }

        private void MainPage_NavigateBack(object sender, System.EventArgs e)
        {
            // Navigates to the stored page instance rather than a new one, so edits made before
            // the sub-page was opened are still there.
            MainFrame.Navigate(_mainPage);
        }

        private void OnClose(object sender, bool? dialogResult)
        {
            // The page's result (true, false or null) becomes the window's DialogResult, which is
            // what ShowDialog returns to the caller.
            this.DialogResult = dialogResult;
            this.Close();
        }
    }
}
