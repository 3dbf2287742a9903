/*
 * Hosts an ErrorDialogPage in MainFrame and closes itself when the page raises OnClose, passing
 * the page's result through as DialogResult. The two-argument constructor also gives the page an
 * existing error view model. ErrorModel hands the page's view model to the caller after ShowDialog
 * returns.
 */
using System.Collections.ObjectModel;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Views.Pages;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for ErrorDialog.xaml
    /// </summary>
    public partial class ErrorDialog
    {
        private readonly ErrorDialogPage _errorDialogPage;

        public ErrorViewModel_t ErrorModel => _errorDialogPage.ErrorModel;

        public ErrorDialog(ObservableCollection<ErrorViewModel_t> errorCollection)
        {
            this.InitializeComponent();
            _errorDialogPage = new ErrorDialogPage(errorCollection);
            _errorDialogPage.OnClose += ErrorDialogPageOnOnClose;
            MainFrame.Navigate(_errorDialogPage);
        }

        public ErrorDialog(ObservableCollection<ErrorViewModel_t> errorCollection, ErrorViewModel_t originalErrorViewModel)
        {
            this.InitializeComponent();
            _errorDialogPage = new ErrorDialogPage(errorCollection , originalErrorViewModel);
            _errorDialogPage.OnClose += ErrorDialogPageOnOnClose;
            MainFrame.Navigate(_errorDialogPage);
        }


        /// <summary>
        /// Setting DialogResult is only valid on a window shown with ShowDialog; b becomes that
        /// call's return value.
        /// </summary>
        private void ErrorDialogPageOnOnClose(object o, bool? b)
        {
            DialogResult = b;
            Close();
        }
    }
}
