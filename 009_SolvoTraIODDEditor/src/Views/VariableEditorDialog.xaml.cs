/*
 * Hosts a VariableEditorPage inside the dialog's MainFrame and relays the page's events: a
 * navigation request swaps the frame's page, and a close request ends the dialog with the result
 * the page supplies. The page is built once in a constructor, subscribed, then shown, so the event
 * wiring must happen before the first navigation. Callers read VariableModel and
 * IsVariableIdChanged from the page after the dialog returns.
 */
using MahApps.Metro.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Views.Pages;
using Datatype_t = SolvoTra.IOLink.IODD.Datatypes.Datatype_t;
using Page = System.Windows.Controls.Page;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for VariableEditorDialog.xaml
    /// </summary>
    public partial class VariableEditorDialog
    {
        private readonly VariableEditorPage _variableEditorPage;

        /// <summary>
        /// True only when the page reports IsEditing and the Id of its current model no longer
        /// equals the Id of OriginalVariableModel; for a page that is not editing it is always
        /// false.
        /// </summary>
        public bool IsVariableIdChanged
        {
            get
            {
                if (!_variableEditorPage.IsEditing)
                    return false;
                return !_variableEditorPage.OriginalVariableModel.Id.Equals(_variableEditorPage.VariableModel.Id);
            }
        }

        public VariableViewModel_t VariableModel => _variableEditorPage.VariableModel;

        /// <summary>
        /// Builds the page without a variable to edit, so it starts from the page's own empty
        /// model.
        /// </summary>
        public VariableEditorDialog(ObservableCollection<VariableViewModel_t> variables,
                                    List<Datatype_t> datatypeCollection,
                                    List<string>     standardVariableIndexes)
        {
            InitializeComponent();

            _variableEditorPage = new VariableEditorPage(variables, datatypeCollection, standardVariableIndexes);
            _variableEditorPage.NavigateRequested += VariableEditorPage_NavigateRequested;
            _variableEditorPage.OnClose           += VariableEditorPage_OnClose;
            MainFrame.Navigate(_variableEditorPage);
        }

        /// <summary>
        /// Passes variableEdited to the page, which keeps it alongside the working model;
        /// IsVariableIdChanged compares the two.
        /// </summary>
        public VariableEditorDialog(ObservableCollection<VariableViewModel_t> variables,
                                    List<Datatype_t>                          datatypeCollection,
                                    VariableViewModel_t                       variableEdited,
                                    List<string>                              standardVariableIndexes)
        {
            InitializeComponent();

            _variableEditorPage = new VariableEditorPage(variables, datatypeCollection, variableEdited, standardVariableIndexes);
            _variableEditorPage.NavigateRequested += VariableEditorPage_NavigateRequested;
            _variableEditorPage.OnClose           += VariableEditorPage_OnClose;
            MainFrame.Navigate(_variableEditorPage);
        }

        private void CloseWindow(bool? dialogResult = true)
        {
            // The result is stored before Close so the caller sees it once the dialog returns; a
            // null result is passed through as-is.
            DialogResult = dialogResult;
            Close();
        }

        private void VariableEditorPage_OnClose(object sender, bool? e)
        {
            CloseWindow(e);
        }

        private void VariableEditorPage_NavigateRequested(object sender, Page e)
        {
            // A null page is ignored, leaving the frame on its current page.
            if (e != null) MainFrame.Navigate(e);
        }
    }
}
