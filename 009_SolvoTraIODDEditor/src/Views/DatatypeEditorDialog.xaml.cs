/*
 * Hosts a datatype editor page inside a modal window and turns the page's close event into the
 * dialog result. Both constructors build one editor control, subscribe to its navigation and close
 * events, and show it in MainFrame. The first passes no view model; the second passes an existing
 * one to edit. After ShowDialog returns, callers read DatatypeModel and IsIdChanged, which both
 * read straight through to that control.
 */
using System.Windows;
using SolvoTra.IODD_Editor.User_Controls.DataypeEditors;
using SolvoTra.IODD_Editor.ViewModels;
using System.Collections.ObjectModel;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for DatatypeEditorDialog.xaml
    /// </summary>
    public partial class DatatypeEditorDialog : Window
    {
        /// <summary>
        /// The one editor control for the dialog's lifetime, assigned in either constructor, so the
        /// properties below can always read it after construction.
        /// </summary>
        private readonly DatatypeEditorUserControl _datatypeEditorUserControl;

        /// <summary>
        /// Gets the datatype being edited.
        /// </summary>
        public Datatype_t DatatypeModel
        {
            get
            {
                return _datatypeEditorUserControl.DatatypeModel;
            }
        }

        /// <summary>
        /// Gets whether the datatype id has been changed or not.
        /// </summary>
        public bool IsIdChanged
        {
            get
            {
                // Without an edit there is no original id to compare against, so the id counts as
                // unchanged.
                if (!_datatypeEditorUserControl.IsEditing)
                {
                    return false;
                }
                else
                {
                    // Ids are strings compared exactly; for example, an original "T_A" saved as
                    // "T_B" gives true, and "T_A" saved as "T_A" gives false.
                    return !_datatypeEditorUserControl.OriginalDatatypeModel.Id.Equals(_datatypeEditorUserControl.DatatypeModel.Id);
                }
            }
        }

        public DatatypeEditorDialog(EditorType editorType, ObservableCollection<DatatypeViewModel_t> datatypeCollection)
        {
            InitializeComponent();
            // The casts select the four-parameter overload whose last two parameters are a string
            // and a VariableViewModel_t.
            _datatypeEditorUserControl = new DatatypeEditorUserControl(editorType, datatypeCollection, (string)null, (VariableViewModel_t)null);
            _datatypeEditorUserControl.NavigateRequested += DatatypeEditorUserControl_NavigateRequested;
            _datatypeEditorUserControl.OnClose += DatatypeEditorUserControl_OnClose;
            // Handlers are attached before the page is shown, so events raised from the page reach
            // this window.
            MainFrame.Navigate(_datatypeEditorUserControl);
        }

        public DatatypeEditorDialog(EditorType editorType, ObservableCollection<DatatypeViewModel_t> datatypeCollection, DatatypeViewModel_t datatypeViewModel)
        {
            InitializeComponent();
            _datatypeEditorUserControl = new DatatypeEditorUserControl(editorType, datatypeCollection, datatypeViewModel);
            _datatypeEditorUserControl.NavigateRequested += DatatypeEditorUserControl_NavigateRequested;
            _datatypeEditorUserControl.OnClose += DatatypeEditorUserControl_OnClose;
            MainFrame.Navigate(_datatypeEditorUserControl);
        }

        private void CloseWindow(bool? dialogResult)
        {
            DialogResult = dialogResult;
            Close();
        }

        private void DatatypeEditorUserControl_OnClose(object sender, bool? e)
        {
            // The control's nullable result becomes ShowDialog's return value; setting
            // DialogResult requires that the window was opened with ShowDialog.
            DialogResult = e;
            Close();
        }

        private void DatatypeEditorUserControl_NavigateRequested(object sender, System.Windows.Controls.Page e)
        {
            // Requested pages replace the frame's content, so further editors appear inside this
            // same dialog.
            MainFrame.Navigate(e);
        }
    }
}
