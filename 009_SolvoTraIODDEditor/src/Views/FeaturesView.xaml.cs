/*
 * Edits a device's features through a FeaturesViewModel_t that is bound as the DataContext, and
 * reads them back as an IOLink Features_t. SetFeatures loads a features object by replacing the
 * view model, and a null argument falls back to Reset. The Features getter builds a new Features_t
 * from the current view model on every call. Each user edit (sensor type radio buttons,
 * checkboxes, profile dialogs, profile grid cells) updates the view model and then raises
 * TypeChanged with the features-changed arguments. The profile grid also sorts its PID column
 * numerically and accepts PID edits in decimal or hexadecimal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for FeaturesView.xaml
    /// </summary>
    public partial class FeaturesView : UserControl, ICheckable
    {
        #region Public properties and member
        /// <summary>
        /// Built fresh on each read, so changes to the returned object do not flow back into the
        /// view model.
        /// </summary>
        public IOLink.IODD.Types.Features_t Features
        {
            get
            {
                IOLink.IODD.Types.Features_t features = new IOLink.IODD.Types.Features_t
                {
                    BlockParameter = this._featuresViewModel.BlockParametrization,
                    DataStorage = this._featuresViewModel.DataStorage
                };

                // Access locks are only emitted when enabled. Otherwise the property is nulled,
                // and any individual lock flags still set in the view model are dropped from the
                // result.
                if (this._featuresViewModel.EnableAccessLocks)
                {
                    features.SupportedAccessLocks = new IOLink.IODD.Types.SupportedAccessLocks_t
                    {
                        LocalParametrization = this._featuresViewModel.LocalParametrizationAccessLock,
                        LocalUserInterface = this._featuresViewModel.LocalUserInterfaceAccessLock,
                        DataStorage = this._featuresViewModel.DataStorageAccessLock,
                        Parameter = this._featuresViewModel.ParameterAccessLock
                    };
                }
                else
                {
                    features.SupportedAccessLocks = null;
                }


                // Add supported profile characteristics
                foreach (ProfileId_t profileItem in this._featuresViewModel.ProfileCharacteristic)
                {
                    // Only the numeric profile identifier is copied; the display name held by
                    // ProfileId_t does not reach the Features_t.
                    features.ProfileCharacteristic.Add(profileItem.Id);
                }

                return features;
            }
        }

        /// <summary>
        /// Initialised eagerly so that the constructor's binding and the Features getter have a
        /// view model before SetFeatures or the setter is ever called.
        /// </summary>
        private FeaturesViewModel_t _featuresViewModel = new FeaturesViewModel_t();

        public FeaturesViewModel_t FeaturesViewModel
        {
            set
            {
                // A null assignment is ignored, so the view keeps its previous view model and
                // binding.
                if (value != null)
                {
                    // The field and the DataContext are swapped together so that bindings and
                    // code-behind always work on the same instance.
                    this._featuresViewModel = value;
                    base.DataContext = this._featuresViewModel;
                }
            }
            get { return _featuresViewModel; }
        }
        #endregion

        #region Public member functions
        public void AddProfileSupport(Profile profile)
        {
            this.FeaturesViewModel.AddProfileSupport(profile);
        }

        public void UpdateBinding()
        {
            this._featuresViewModel.Update();
        }

        /// <summary>
        /// Replaces the whole view model instead of copying into it. References obtained earlier
        /// through FeaturesViewModel then point at the discarded instance.
        /// </summary>
        public void SetFeatures(IOLink.IODD.Types.Features_t features)
        {
            if (features != null)
            {
                this._featuresViewModel = new FeaturesViewModel_t(features);
                base.DataContext = this._featuresViewModel;
            }
            else
            {
                this.Reset();
            }
        }

        /// <summary>
        /// Only FE_007 is handled here; every other issue id is silently ignored.
        /// </summary>
        internal void FixIssue(IssueId issueId)
        {
            if (issueId == IssueId.FE_007)
            {
                this._featuresViewModel.RemoveAlreadyIncorporatedFunctionClasses();
            }
        }

        /// <summary>
        /// Discards all current feature values by binding a new default view model.
        /// </summary>
        public void Reset()
        {

            this._featuresViewModel = new FeaturesViewModel_t();
            base.DataContext = this._featuresViewModel;
        }
        #endregion

        #region Public event functions

        public delegate void OnIsduSupportChanged(bool isSupported);

        /// <summary>
        /// Event fired when the features have been modified
        /// </summary>
        public event EventHandler<CheckerEventArgs> TypeChanged;

        public event OnIsduSupportChanged IsduSupportChanged;
        #endregion

        #region Constructors
        public FeaturesView()
        {
            InitializeComponent();
            this.DataContext = this._featuresViewModel;
        }
        #endregion

        #region Private member functions
        /// <summary>
        /// Keeps the three sensor-type flags mutually exclusive. The two others are cleared before
        /// the chosen one is set. Any radio button other than Analog or Binary is treated as the
        /// combined analog/binary choice.
        /// </summary>
        private void RadioButtonSmartSensorType_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            if (radioButton == RadioButtonAnalog)
            {
                this._featuresViewModel.BinarySensor = false;
                this._featuresViewModel.AnalogBinarySensor = false;
                this._featuresViewModel.AnalogSensor = true;
            }
            else if (radioButton == RadioButtonBinary)
            {
                this._featuresViewModel.AnalogSensor = false;
                this._featuresViewModel.AnalogBinarySensor = false;
                this._featuresViewModel.BinarySensor = true;
            }
            else
            {
                this._featuresViewModel.AnalogSensor = false;
                this._featuresViewModel.BinarySensor = false;
                this._featuresViewModel.AnalogBinarySensor = true;
            }
            this.TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.FeaturesChangedEventArgs);
        }

        private void ButtonRemoveProfile_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Does nothing when no row is selected or the selection is not a ProfileId_t.
            ProfileId_t profileIndex = this.ListViewProfileIds.SelectedItem as ProfileId_t;
            if (profileIndex != null)
            {
                this._featuresViewModel.RemoveProfileId(profileIndex);
                this.TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.FeaturesChangedEventArgs);
            }
        }

        private void ButtonNewProfile_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ProfileWindow profileWindow = new ProfileWindow();
            bool? dialogResult = profileWindow.ShowDialog();
            bool accepted = true;
            // Because == binds tighter than &, this is true only when the dialog returned true.
            // Both false and a null result leave the list unchanged.
            if (dialogResult.GetValueOrDefault() == accepted & dialogResult.HasValue)
            {
                this._featuresViewModel.AddProfileId(profileWindow.Profile.Id);
                this.TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.FeaturesChangedEventArgs);
            }
        }

        private void ButtonEditProfile_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ProfileId_t selectedItem = this.ListViewProfileIds.SelectedItem as ProfileId_t;
            if (selectedItem != null)
            {
                ProfileWindow profileWindow = new ProfileWindow(selectedItem);
                bool? dialogResult = profileWindow.ShowDialog();
                bool accepted = true;
                if (dialogResult.GetValueOrDefault() == accepted & dialogResult.HasValue)
                {
                    // The edited entry is replaced by removing the dialog's original profile and
                    // then adding the new id.
                    this._featuresViewModel.RemoveProfileId(profileWindow.OriginalProfile);
                    this._featuresViewModel.AddProfileId(profileWindow.Profile.Id);
                    this.TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.FeaturesChangedEventArgs);
                }
            }
        }

        /// <summary>
        /// Any checkbox bound to this handler counts as a features change, in both directions.
        /// </summary>
        private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.FeaturesChangedEventArgs);
        }

        private void CheckBox_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.FeaturesChangedEventArgs);
        }

        private void ListViewProfileIds_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            bool typeHasChanged = false;
            // Only committed edits of bound columns are examined; cancelled edits leave
            // typeHasChanged false, so no event is raised.
            if (e.EditAction == DataGridEditAction.Commit)
            {
                int itemIndex;
                DataGridBoundColumn boundColumn = e.Column as DataGridBoundColumn;
                if (boundColumn != null)
                {
                    string bindingPath = (boundColumn.Binding as System.Windows.Data.Binding).Path.Path;
                    itemIndex = e.Row.GetIndex();
                    ProfileId_t tag = this.ListViewProfileIds.Items[itemIndex] as ProfileId_t;

                    // Only the profile identifier column triggers name lookup and change
                    // detection; edits to other columns raise nothing here.
                    if (bindingPath == "ProfileIdentifier")
                    {
                        ushort pid;
                        System.Windows.Controls.TextBox textBox = e.EditingElement as System.Windows.Controls.TextBox;
                        // Decimal is tried first, then hexadecimal after stripping "0x". For
                        // example, "A000" fails as decimal and parses as hex to 40960. "4000" is
                        // taken as decimal 4000, not 0x4000. An uppercase "0X" prefix is not
                        // stripped, so the hex parse fails for it.
                        if (ushort.TryParse(textBox.Text, out pid) ||
                            ushort.TryParse(textBox.Text.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber,
                            System.Globalization.CultureInfo.InvariantCulture, out pid))
                        {
                            typeHasChanged = pid != tag.Id;
                            if (typeHasChanged)
                            {
                                // When the new PID matches a known profile in the UI language
                                // catalogue, the row takes that profile's name; an unknown PID
                                // clears the name.
                                List<ProfileId_t> allProfiles = ProfileCharacteristicCollection_t.GetAllProfile(ApplicationSettings_t.GetInstance().UserSettings.UILanguage);
                                if (allProfiles.Exists(x => x.Id.Equals(pid)))
                                {
                                    ProfileId_t profile = allProfiles.Find(x => x.Id.Equals(pid));
                                    if (profile != null)
                                    {
                                        tag.Name = profile.Name;
                                    }
                                }
                                else
                                {
                                    tag.Name = string.Empty;
                                }
                            }
                        }
                        // Pushes the typed text into the bound property whether or not it parsed
                        // as a PID.
                        textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                    }

                }
            }

            // The view model is refreshed and listeners are notified only when a valid PID
            // actually differs from the row's previous id.
            if (typeHasChanged)
            {
                this._featuresViewModel.Update();
                this.TypeChanged?.Invoke(new object(), CheckerEventArgs.FeaturesChangedEventArgs);
            }
        }

        private void ListViewProfileIds_Sorting(object sender, System.Windows.Controls.DataGridSortingEventArgs e)
        {
            var column = e.Column;
            if (column == this.DataGridTextColumnPid)
            {
                // Marking the event handled suppresses the grid's default sort for the PID column;
                // other columns still use it.
                e.Handled = true;
                ListSortDirection direction;
                IComparer comparator;
                // Toggles the direction: an unsorted or descending column becomes ascending, and
                // an ascending one becomes descending.
                direction = column.SortDirection != ListSortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
                comparator = new CustomGridColumnSorter<ProfileId_t>(direction, (a, b) => a.Id.CompareTo(b.Id));
                //Set the sort order on the column
                column.SortDirection = direction;
                //Use a ListCollectionView to do the sort.
                var listCollectionView =
                    (System.Windows.Data.ListCollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(this.ListViewProfileIds.ItemsSource);
                // Setting CustomSort re-sorts the default view of the grid's items source by
                // comparing profile Id values.
                listCollectionView.CustomSort = comparator;
            }

        }
        #endregion
    }
}
