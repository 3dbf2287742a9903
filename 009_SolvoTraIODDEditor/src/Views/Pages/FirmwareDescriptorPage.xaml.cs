using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static SolvoTra.IODD_Editor.User_Controls.IolfwPackagerControl;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaction logic for FirmwareDescriptorPage.xaml
    /// </summary>
    public partial class FirmwareDescriptorPage : Page
    {
        #region Private fields
        /// <summary>
        /// Collection of the FirmwareDescriptorT objects which will contain all the information through the child control.
        /// </summary>
        private ObservableCollection<FirmwareDescriptorViewModel_t> _collection;

        /// <summary>
        /// Collection of the InfoMessageT objects which will contain all the information through the child control.
        /// </summary>
        private ObservableCollection<InfoMessageViewModel_t> _infoCollection;

        /// <summary>
        /// The selected FirmwareDescriptorT object.
        /// </summary>
        private FirmwareDescriptorViewModel_t _firmwareDescriptorViewModel_T;

        /// <summary>
        /// The selected InfoMessageT object.
        /// </summary>
        private InfoMessageViewModel_t _infoMessageViewModel;

        /// <summary>
        /// <code>true</code> if the FirmwareDescriptorT or the InfoMessageT object is being edited, otherwise <code>false</code>.
        /// </summary>
        private bool _isEditing;

        /// <summary>
        /// <code>true</code> if the page handles InfoMessageT objects, <code>false</code> if it handles FirmwareDescriptorT objects.
        /// </summary>
        private bool _isInfo;

        /// <summary>
        /// The available languages in lower case.
        /// </summary>
        private List<string> _languagesInLower
        {
            // Rebuilt from the enum names on every access, so each read returns a new list and
            // later enum changes show up without other edits.
            get
            {
                var languages = new List<string>();
                foreach (var l in _languages)
                {
                    languages.Add(l.ToString().ToLower());
                }
                return languages;
            }
        }

        /// <summary>
        /// Enumerated list of the available languages.
        /// </summary>
        private IEnumerable<Languages> _languages = Enum.GetValues(typeof(Languages)).Cast<Languages>();
        #endregion

        /// <summary>
        /// Constructor for adding a new <c>FirmwareDescriptorT</c>.
        /// </summary>
        /// <param name="collection">The collection of <c>FirmwareDescriptorT</c> objects</param>
        public FirmwareDescriptorPage(ObservableCollection<FirmwareDescriptorViewModel_t> collection)
        {
            _collection = collection;
            _isEditing = false;
            _isInfo = false;
            // InitializeComponent must run before LanguageComboBox or DescriptionTextBox is
            // touched, because those controls do not exist until it creates them.
            InitializeComponent();
            LanguageComboBox.ItemsSource = _languagesInLower;
            LanguageComboBox.Text = "en";
        }

        /// <summary>
        /// Constructor for editing a <c>FirmwareDescriptorT</c>.
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="firmwareDescriptor"></param>
        public FirmwareDescriptorPage(ObservableCollection<FirmwareDescriptorViewModel_t> collection, FirmwareDescriptorViewModel_t firmwareDescriptor)
        {
            // The fields filled in from the passed entry are only shown here; the entry itself
            // stays unchanged until Save.
            InitializeComponent();
            LanguageComboBox.ItemsSource = _languagesInLower;
            _collection = collection;
            _firmwareDescriptorViewModel_T = firmwareDescriptor;
            _isInfo = false;
            DescriptionTextBox.Text = _firmwareDescriptorViewModel_T.Description;
            LanguageComboBox.Text = firmwareDescriptor.Language;
            // Marks this as an edit, so Save replaces the passed entry instead of adding a second
            // one.
            _isEditing = true;
        }

        /// <summary>
        /// Constructor for adding a new <c>InfoMessageT</c>.
        /// </summary>
        /// <param name="collection">The collection of <c>InfoMessageT</c> objects</param>
        public FirmwareDescriptorPage(ObservableCollection<InfoMessageViewModel_t> collection)
        {
            _infoCollection = collection;
            _isEditing = false;
            _isInfo = true;
            InitializeComponent();
            LanguageComboBox.ItemsSource = _languagesInLower;
            LanguageComboBox.Text = "en";
        }

        /// <summary>
        /// Constructor for editing a <c>InfoMessageT</c>.
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="infoMessage"></param>
        public FirmwareDescriptorPage(ObservableCollection<InfoMessageViewModel_t> collection, InfoMessageViewModel_t infoMessage)
        {
            InitializeComponent();
            LanguageComboBox.ItemsSource = _languagesInLower;
            _infoCollection = collection;
            _infoMessageViewModel = infoMessage;
            _isInfo = true;
            DescriptionTextBox.Text = infoMessage.Description;
            LanguageComboBox.Text = infoMessage.Language;
            _isEditing = true;
        }

        /// <summary>
        /// Closes page (content will be invalidate) on Cancel or on Save action.
        /// </summary>
        private void ClosePage(bool? result)
        {
            OnClose?.Invoke(this, result);
        }

        /// <summary>
        /// Event handler for close the page.
        /// </summary>
        public event EventHandler<bool?> OnClose;

        /// <summary>
        /// On Click event for Save button. Compose the description and compare it to the given entities and then add or replace it.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Save refuses to run without a selected list item, but the language written to the
            // new entry is read from the combo box Text.
            if(LanguageComboBox.SelectedValue != null)
            {
                if (_isInfo)
                {
                    if (_isEditing)
                    {
                        // At most two info messages may share a language. Example: with one "en"
                        // entry, i ends at 1 and the save goes ahead; with two, i reaches 2 and
                        // the save is refused.
                        var i = 0;
                        // If the language is unchanged, the limit is not checked, because the
                        // edited entry is swapped out and the count for its language stays the
                        // same.
                        if (_infoMessageViewModel.Language != LanguageComboBox.Text)
                        {
                            foreach (var c in _infoCollection)
                            {
                                if (c.Language == LanguageComboBox.Text)
                                {
                                    i++;
                                }
                                if (i > 1)
                                {
                                    MessageBox.Show("The maximum number of given Additional Information for any language is: 2.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                            }
                        }

                        // The edited entry is replaced by a new object rather than changed in
                        // place, and Add appends it, so it moves to the end of the collection.
                        _infoCollection.Remove(_infoMessageViewModel);
                        _infoCollection.Add(new InfoMessageViewModel_t(new IOLFWLibrary.Metadata_types.InfoMessageT(LanguageComboBox.Text, DescriptionTextBox.Text)));
                    }
                    else
                    {
                        // Same two-per-language limit as when editing, counted over all existing
                        // entries since nothing is being replaced.
                        var i = 0;
                        foreach (var c in _infoCollection)
                        {
                            if (c.Language == LanguageComboBox.Text)
                            {
                                i++;
                            }
                            if (i > 1)
                            {
                                MessageBox.Show("The maximum number of given Additional Information for any language is: 2.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                        }
                        _infoCollection.Add(new InfoMessageViewModel_t(new IOLFWLibrary.Metadata_types.InfoMessageT(LanguageComboBox.Text, DescriptionTextBox.Text)));
                    }
                }
                else
                {
                    if (_isEditing)
                    {
                        // Firmware descriptions allow one entry per language. The edited entry
                        // still has its old language, so it never matches itself here.
                        if (_firmwareDescriptorViewModel_T.Language != LanguageComboBox.Text)
                        {
                            foreach (var c in _collection)
                            {
                                if (c.Language == LanguageComboBox.Text)
                                {
                                    MessageBox.Show("The given language's description already exists. Please select a new language or edit the existing description.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                            }
                            _collection.Remove(_firmwareDescriptorViewModel_T);
                            _collection.Add(new FirmwareDescriptorViewModel_t(new IOLFWLibrary.Metadata_types.FwDescriptionT(LanguageComboBox.Text, DescriptionTextBox.Text)));
                        }
                        else
                        {
                            _collection.Remove(_firmwareDescriptorViewModel_T);
                            _collection.Add(new FirmwareDescriptorViewModel_t(new IOLFWLibrary.Metadata_types.FwDescriptionT(LanguageComboBox.Text, DescriptionTextBox.Text)));
                        }
                    }
                    else
                    {
                        // A new description is refused if any existing entry already uses the
                        // chosen language.
                        foreach(var c in _collection)
                        {
                            if(c.Language == LanguageComboBox.Text)
                            {
                                MessageBox.Show("The given language's description already exists. Please select a new language or edit the existing description.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                        }
                        _collection.Add(new FirmwareDescriptorViewModel_t(new IOLFWLibrary.Metadata_types.FwDescriptionT(LanguageComboBox.Text, DescriptionTextBox.Text)));
                    }
                    
                }
            }
            else
            {
                MessageBox.Show("Please select the language of the description.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Reached only after a successful add or replace; every error above returns early, so
            // the page stays open with its input intact.
            ClosePage(true);
        }

        /// <summary>
        /// Cancel button for the current page, which close the page and not make changes on the given parameter.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching either collection, so the edited entry keeps its earlier
            // values.
            ClosePage(false);
        }
    }
}
