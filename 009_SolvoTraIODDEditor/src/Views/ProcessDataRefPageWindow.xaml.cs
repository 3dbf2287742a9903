using System.Collections.Generic;
using System.Collections.ObjectModel;

using SolvoTra.IODD_Editor.Views.Pages;
using SolvoTra.IODD_Editor.ViewModels;

using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for ProcessDataRefPageWindow.xaml
    /// </summary>
    public partial class ProcessDataRefPageWindow
    {
        /// <summary>
        /// The window only hosts this page and passes on its close result.
        /// </summary>
        private readonly ProcessDataRefPage _processDataRefPage;

        /// <summary>
        /// Construktor for adding new records
        /// </summary>
        /// <param name="processDataRefCollection">The collection of this particular ProcessDataXX.</param>
        /// <param name="processDataCollection">Collection of all process data.</param>
        /// <param name="datatypeCollection">Collection of all datatypes.</param>
        public ProcessDataRefPageWindow(ObservableCollection<ProcessDataRefViewModel_t> processDataRefCollection,
                                List<ProcessDataInOut_t> processDataCollection = null,
                                List<Datatype_t> datatypeCollection = null)
        {
            // Without an original view model the page starts in add mode. The two optional lists
            // may be null and are passed on as given.
            InitializeComponent();

            _processDataRefPage = new ProcessDataRefPage(processDataRefCollection, processDataCollection, datatypeCollection);
            _processDataRefPage.OnClose += MenuEditorPageOnOnClose;
            MainFrame.Navigate(_processDataRefPage);
        }

        /// <summary>
        /// Creator function for modifying records.
        /// </summary>
        /// <param name="processDataRefCollection">The collection of this particular ProcessDataXX.</param>
        /// <param name="processDataCollection">Collection of all process data.</param>
        /// <param name="datatypeCollection">Collection of all datatypes.</param>
        public ProcessDataRefPageWindow(ObservableCollection<ProcessDataRefViewModel_t> processDataRefCollection,
                                List<ProcessDataInOut_t> processDataCollection,
                                List<Datatype_t> datatypeCollection,
                                ProcessDataRefViewModel_t originalViewModel)
        {
            InitializeComponent();

            // Passing originalViewModel opens the page on that existing record for modification.
            _processDataRefPage = new ProcessDataRefPage(processDataRefCollection, processDataCollection, datatypeCollection, originalViewModel);
            _processDataRefPage.OnClose += MenuEditorPageOnOnClose;
            MainFrame.Navigate(_processDataRefPage);
        }


        /// <summary>
        /// Any close request from the page ends the window, and the page's result becomes its
        /// DialogResult.
        /// </summary>
        private void MenuEditorPageOnOnClose(object sender, bool? dialogResult)
        {
            this.DialogResult = dialogResult;
            this.Close();
        }
    }
}
