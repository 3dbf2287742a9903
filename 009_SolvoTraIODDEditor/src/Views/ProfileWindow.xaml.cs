/*
 * Dialog for choosing a profile ID from the known profiles, listed in the user's UI language. It
 * either starts blank or works on a copy of an existing profile. Selecting a list entry fills the
 * text box and replaces Profile with a new ID built from that entry. Save checks the text box
 * binding before closing with true, while a double-click accepts the entry directly.
 * OriginalProfile is null when no profile was passed in.
 */
using System.Windows;


using System.Collections.Generic;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Classes;
using System;
using SolvoTra.IOLink.IODD.Helper;
using System.Windows.Input;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for ProfileWindow.xaml
    /// </summary>
    public partial class ProfileWindow
    {
        private ProfileId_t _profile;

        private ProfileId_t _originalProfile;
        public ProfileId_t Profile { get { return _profile; } }
        public ProfileId_t OriginalProfile { get { return _originalProfile; } }

        private List<ProfileId_t> _knownProfiles = new List<ProfileId_t>();

        public ProfileWindow()
        {
            InitializeComponent();

            LoadKnownProfiles();

            // A new profile starts with ID 0 and an empty name, and it has no original.
            this._profile = new ProfileId_t(0, string.Empty);
            this._originalProfile = null;
            this.DataContext = this._profile;
        }

        public ProfileWindow(ProfileId_t profileId)
        {
            // Editing needs an existing profile. Because of the clone below, Profile can change
            // while OriginalProfile still holds the object passed in.
            if (profileId is null) throw new ArgumentNullException("profileId");

            InitializeComponent();

            LoadKnownProfiles();

            this._profile = SolvoTra.IOLink.IODD.Helper.Utility.Clone<ProfileId_t>(profileId);
            this._originalProfile = profileId;
            this.DataContext = this._profile;

        }


        private void LoadKnownProfiles()
        {

            // The list is rebuilt from the profile characteristics each time a window opens, using
            // the UI language from the user settings.
            _knownProfiles = ProfileCharacteristicCollection_t.GetAllProfile(ApplicationSettings_t.GetInstance().UserSettings.UILanguage);
            ListViewProfiles.ItemsSource = _knownProfiles;

        }

        private void CloseWindow(bool? dialogResult)
        {
            DialogResult = dialogResult;
            Close();
        }

        private void ListViewProfiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ProfileId_t profileId = ListViewProfiles.SelectedItem as ProfileId_t;
            if (!(profileId is null))
            {
                TextBoxSelectedProfile.Text = profileId.Pid;
                // A fresh ID with the entry's Id and Name is stored, so later changes to Profile
                // do not touch the list entry.
                this._profile = new ProfileId_t(profileId.Id, profileId.Name);
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Save is refused while the selected-profile text box reports a binding error.
            if (!SolvoTra.IODD_Editor.Classes.Utility.IsBindingValid(TextBoxSelectedProfile))
            {
                MessageBox.Show("The selected profile value is invalid.");
                return;
            }

            CloseWindow(true);
        }

        private void ListViewProfiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            ProfileId_t profileId = ListViewProfiles.SelectedItem as ProfileId_t;
            if (!(profileId is null))
            {
                // Unlike a single click, a double-click stores the list entry itself, not a copy,
                // and then closes with true.
                _profile = profileId;
                CloseWindow(true);
            }
        }

    }
}
