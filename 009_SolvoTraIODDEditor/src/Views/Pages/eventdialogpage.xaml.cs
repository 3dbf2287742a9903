/*
 * Dialog page that creates a new event or edits an existing one, puts it into an event collection
 * and tells the host through OnClose. The add constructor binds a fresh empty event. The edit
 * constructor binds a clone, so the original stays untouched until Save. Save copies the event
 * type and text references onto the working model, validates it and refuses codes found among the
 * standard events. It can also generate text IDs, then adds or replaces the entry and closes with
 * true. Cancel closes with false and drops the working model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Collections.ObjectModel;

using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.User_Controls;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;
using MahApps.Metro.Controls;
using SolvoTra.IODD_Editor.Views.Pages;


namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaction logic for EventDialogPage.xaml
    /// </summary>
    /// 

    public partial class EventDialogPage : Page
    {
        // this flag is used to temporarily deactivate sorting of collections
        // e.g. to improve performance when parsing/importing an Iodd document
        // BE CAREFUL!!!!
        public static bool SortCollection = true;

        /// <summary>
        /// Target collection that Save adds to or replaces in; it comes from the caller, so changes
        /// appear there directly.
        /// </summary>
        private readonly ObservableCollection<EventViewModel_t> _eventCollection;
        /// <summary>
        /// Standard events; only read, to refuse an event that ContainsItem matches against one of
        /// them.
        /// </summary>
        private readonly ObservableCollection<EventViewModel_t> _stdEventCollection;

        /// <summary>
        /// Working copy bound as DataContext; every edit in the dialog lands here, not in the
        /// collection, until Save succeeds.
        /// </summary>
        private readonly EventViewModel_t _eventViewModel;
        /// <summary>
        /// Null when adding; when editing, the entry that ReplaceItem swaps out for the working
        /// copy.
        /// </summary>
        private readonly EventViewModel_t _originalEventViewModel;

        private bool _isEditing;

        /// <summary>
        /// Raised with true after a successful save and with false on Cancel; the subscriber
        /// decides what closing means.
        /// </summary>
        public event EventHandler<Boolean?> OnClose;

       
        public EventViewModel_t EventModel
        {
            get
            {
                return _eventViewModel;
            }
        }

        public bool IsEditing
        {
            get
            {
                return _isEditing;
            }
        }

        // public constructor
        public EventDialogPage(ObservableCollection<EventViewModel_t> eventCollection, ObservableCollection<EventViewModel_t> stdEventCollection)
        {
            InitializeComponent();
            this._stdEventCollection = stdEventCollection;
            this._eventCollection = eventCollection;
            this._eventViewModel = new EventViewModel_t(new Event_t());
            this._originalEventViewModel = null;

            _isEditing = false;

            this.DataContext = _eventViewModel;

            // The text-reference boxes are seeded from the event's Name and Description references
            // so they start from those values.
            TextBoxEventName.InitializeDataContext(_eventViewModel.EventModel.Name);
            TextBoxEventDescription.InitializeDataContext(_eventViewModel.EventModel.Description);

        }

        public EventDialogPage(ObservableCollection<EventViewModel_t> eventCollection, ObservableCollection<EventViewModel_t> stdEventCollection, EventViewModel_t originalEventViewModel)
        {
            InitializeComponent();
            this._eventCollection = eventCollection;
            this._stdEventCollection = stdEventCollection;

            // Cloned so that edits made and then cancelled never reach the entry still held in the
            // collection.
            this._eventViewModel = SolvoTra.IOLink.IODD.Helper.Utility.Clone(originalEventViewModel);
            this._originalEventViewModel = originalEventViewModel;

            _isEditing = true;
            this.DataContext = _eventViewModel;

            TextBoxEventName.InitializeDataContext(_eventViewModel.EventModel.Name);
            TextBoxEventDescription.InitializeDataContext(_eventViewModel.EventModel.Description);

        }

        /// <summary>
        /// With no subscriber nothing happens; the page itself never navigates away here.
        /// </summary>
        private void CloseWindow(Boolean? dialogResult)
        {
            if (OnClose != null)
            {
                OnClose(this, dialogResult);
            }
        }

        /// <summary>
        /// Needs a non-empty code text and a name reference; the description is optional. If either
        /// is missing, the result is false.
        /// </summary>
        private bool ValidateInput()
        {
            bool res = false;

            if (String.IsNullOrEmpty(TextBoxEventCode.Text) == false)
            {
                if (TextBoxEventName.HasValue)
                { 
                    res = true;
                }

            }

            return res;
        }

        #region EventHandlers

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Taken from the combo box text before validation, so it is written to the working
            // copy even if the save is then refused.
            _eventViewModel.EventType = ComboBoxEventType.Text;

            if (!ValidateInput())
            {
                MessageBox.Show("The event name and code must be specified.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Receives the match from ContainsItem; only the true or false result is used below.
            EventViewModel_t evModel;

            // first check if the std event collection already contains an event with this code
            if (Utility.ContainsItem(_stdEventCollection, _eventViewModel, out evModel))
            {
                MessageBox.Show("There is a standard event with this code.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }


            // The chosen text references are copied onto the model only after both checks pass.
            _eventViewModel.EventModel.Name = TextBoxEventName.TextRef;
            _eventViewModel.EventModel.Description = TextBoxEventDescription.TextRef;

            if (_eventViewModel.AutogenerateTextRefIds == true)
            {
                // Example: an event with Code 5 gets TextId "TN_Event_5" for its name and
                // "TD_Event_5" for its description; the null check skips a missing description.
                _eventViewModel.EventModel.Name.TextId = String.Format("TN_Event_{0}", _eventViewModel.EventModel.Code);
                if (_eventViewModel.EventModel.Description != null)
                {
                    _eventViewModel.EventModel.Description.TextId = String.Format("TD_Event_{0}", _eventViewModel.EventModel.Code);
                }
            }

            if (IsEditing)
            {
                // A changed code may collide with another entry in the target collection, so it is
                // checked and the list is re-sorted when SortCollection is set.
                if (_eventViewModel.Code != _originalEventViewModel.Code)   // the code has been modified
                {
                    if (Utility.ContainsItem(_eventCollection, _eventViewModel, out evModel))
                    {
                        // Answering Yes stores the event despite the clash; No leaves the dialog
                        // open with the edits intact.
                        if (MessageBox.Show("The collection already contains an event with this code.\nDo you want to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            Utility.ReplaceItem(_eventCollection, _originalEventViewModel, _eventViewModel);
                            if (EventDialogPage.SortCollection)
                            {
                                Utility.Sort(_eventCollection);  // sort collection

                            }
                            CloseWindow(true);
                        }
                    }
                    else
                    {
                        Utility.ReplaceItem(_eventCollection, _originalEventViewModel, _eventViewModel);
                        if (EventDialogPage.SortCollection)
                        {
                            Utility.Sort(_eventCollection);  // sort collection
                        }
                        CloseWindow(true);
                    }
                }
                else
                {
                    // Code unchanged: the entry is swapped in place and no re-sort follows.
                    Utility.ReplaceItem(_eventCollection, _originalEventViewModel, _eventViewModel);
                    CloseWindow(true);
                }
            }
            else
            {
                // New event: the same clash question as in edit mode, then the event is appended
                // and re-sorted when SortCollection is set.
                if (Utility.ContainsItem(_eventCollection, _eventViewModel, out evModel))
                {
                    if (MessageBox.Show("The collection already contains an event with this code.\nDo you want to add it?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        _eventCollection.Add(_eventViewModel);                        
                        if (EventDialogPage.SortCollection)
                        {
                            Utility.Sort(_eventCollection);  // sort collection
                        }
                        CloseWindow(true);
                    }
                }
                else
                {
                    _eventCollection.Add(_eventViewModel);
                    if (EventDialogPage.SortCollection)
                    {
                        Utility.Sort(_eventCollection);  // sort collection
                    }
                    CloseWindow(true);

                }
            }

        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }

        private void TextRefSelectorButton_Click(object sender, RoutedEventArgs e)
        {
            // Any button other than ButtonSelectEventName targets the description box.
            TextRefTextBox txtRef = ((Button)sender).Name.Equals("ButtonSelectEventName") ? TextBoxEventName : TextBoxEventDescription;

            // The selector page gets the chosen box to work on; without a navigation host nothing
            // happens.
            NavigationService?.Navigate(new TextRefSelectorPage(txtRef));
        }

        #endregion
    }
}
