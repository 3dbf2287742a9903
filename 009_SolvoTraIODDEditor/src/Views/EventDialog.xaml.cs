/*
 * Shows an event editing page inside this window's frame and turns the page's close request into
 * the dialog result. Each constructor builds the page from the event and standard event
 * collections, subscribes to its close event and then navigates the frame to it. The second
 * constructor also passes an existing event to the page.
 */
using System.Collections.ObjectModel;
using System.Windows;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Views.Pages;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for EventDialog.xaml
    /// </summary>
    public partial class EventDialog
    {
        private readonly EventDialogPage _eventDialogPage;

        /// <summary>
        /// Reads straight through to the page, so callers get the page's current event model.
        /// </summary>
        public EventViewModel_t EventModel => _eventDialogPage.EventModel;

        public EventDialog(ObservableCollection<EventViewModel_t> eventCollection,
                           ObservableCollection<EventViewModel_t> stdEventCollection)
        {
            InitializeComponent();

            _eventDialogPage = new EventDialogPage(eventCollection, stdEventCollection);
            // Without this subscription the page's close request would never end the dialog.
            _eventDialogPage.OnClose += EventDialogPageOnOnClose;

            MainFrame.Navigate(_eventDialogPage);

        }

        public EventDialog(ObservableCollection<EventViewModel_t> eventCollection,
                           ObservableCollection<EventViewModel_t> stdEventCollection,
                           EventViewModel_t originalEventViewModel)
        {
            InitializeComponent();

            _eventDialogPage = new EventDialogPage(eventCollection, stdEventCollection, originalEventViewModel);
            _eventDialogPage.OnClose += EventDialogPageOnOnClose;

            MainFrame.Navigate(_eventDialogPage);
        }

        private void EventDialogPageOnOnClose(object sender, bool? b)
        {
            // The page's true, false or null value becomes what ShowDialog returns to the caller.
            DialogResult = b;
            Close();
        }
    }
}
