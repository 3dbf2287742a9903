/*
 * Turns the option list parsed from the server executable into one editable view model per option
 * and keeps a command-line argument string in step with them. The constructor maps each
 * Configuration_t to a view model according to its type and value kind. It keeps the pair in a
 * dictionary and in an ordered list, and listens for SelectedValue changes. Every such change
 * rebuilds the argument string, first recomputing which options are visible from their
 * dependencies. Setting CSArgument goes the other way: it splits the text into -letter value
 * pairs, pushes each value into the matching view model, and rebuilds the string.
 * GetConfiguredPort reads the visible available-port option so that the parent can use it as the
 * connection port.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using SolvoTra.Common.WPF.CommunicationServerConfigurationParser;
using SolvoTra.SMICommunicationInterface.STCSConfigurationViewModels;

namespace SolvoTra.Common.WPF.ViewModels
{
    [Serializable]
    public class DynamicConfigurationsViewModel_t : AbstractViewModelBase_t
    {
        #region Properties
        /// <summary>
        /// The constructor fills this in the same order as _configurations.
        /// </summary>
        public ObservableCollection<GenericConfigurationViewModelBase_t> ConfigurationViewModels
        {
            get
            {
                return _configurationViewModels;
            }

            set
            {
                _configurationViewModels = value;
                OnPropertyChanged("ConfigurationViewModels");
            }
        }

        /// <summary>
        /// The setter parses and then rebuilds, so the stored string is regenerated from the view
        /// model values and not kept as given. Example: "-p   5000 -x y", where x is no known
        /// letter, yields "-p 5000" followed by any other visible options that have values.
        /// CSArgument is raised even when the text is unchanged.
        /// </summary>
        public string CSArgument
        {
            get
            {
                return _csArgument;
            }
            set
            {
                ParseCSArguments(value);
                BuildCSArguments();
                OnPropertyChanged("CSArgument");
            }
        }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Iterating a null list throws NullReferenceException.
        /// </summary>
        public DynamicConfigurationsViewModel_t(List<Configuration_t> configurations)
        {
            foreach (Configuration_t configuration in configurations)
            {
                GenericConfigurationViewModelBase_t viewModel = null;
                // A VALUE option with a RangeValue_t becomes a range view model whose Min and Max
                // are passed as strings. Any other VALUE option becomes a plain value view model.
                if (configuration.Type == ConfigurationTypes.VALUE)
                {
                    RangeValue_t rangeValue = configuration.Values as RangeValue_t;
                    if (rangeValue != null)
                    {
                        viewModel = new GenericRangeViewModel_t(configuration.Name, configuration.DefaultValue, rangeValue.Min.ToString(), rangeValue.Max.ToString());
                    }
                    else
                    {
                        viewModel = new GenericValueViewModel_t(configuration.Name, configuration.DefaultValue);
                    }
                }
                else if (configuration.Type == ConfigurationTypes.ENUM)
                {
                    EnumValues_t enumValues = configuration.Values as EnumValues_t;
                    if (enumValues != null)
                    {
                        // Each description is DisplayValue plus " - " and AdditionalDescription
                        // when that is present. For example, "Fast" and "115200 baud" give "Fast -
                        // 115200 baud"; without an additional description the text is just "Fast".
                        List<GenericEnumItemViewModel_t> enums = enumValues.EnumValues.Select(enumValue => new GenericEnumItemViewModel_t(enumValue.ActualValue,
                            enumValue.DisplayValue + (!string.IsNullOrEmpty(enumValue.AdditionalDescription) ? " - " + enumValue.AdditionalDescription : ""))).ToList();
                        // The default is used only if it equals some item's value; otherwise null
                        // is passed as the default.
                        var defaultValue = enums.FirstOrDefault(item => item.Value == configuration.DefaultValue);
                        viewModel = new GenericEnumViewModel_t(configuration.Name, new ObservableCollection<GenericEnumItemViewModel_t>(enums), defaultValue?.Value);
                    }
                }
                else if (configuration.Type == ConfigurationTypes.SPECIAL)
                {
                    SpecialValue_t specialValue = configuration.Values as SpecialValue_t;
                    if (specialValue != null)
                    {
                        // Each special kind gets its own selector view model, and any other kind
                        // falls back to a plain value field.
                        switch (specialValue.SpecialValue)
                        {
                            case SpecialValue_t.SpecialValues.COMPORTS:
                                viewModel = new ComPortConfiguratorViewModel_t(configuration.Name);
                                break;
                            case SpecialValue_t.SpecialValues.FTDI_Channels:
                                viewModel = new SpiChannelSelectorViewModel_t(configuration.Name);
                                break;
                            case SpecialValue_t.SpecialValues.AVAILABLE_PORT:
                                viewModel = new AvailablePortSelectorViewModel_t(configuration.Name, configuration.DefaultValue);
                                break;
                            case SpecialValue_t.SpecialValues.HOST_IPADDRESS:
                                viewModel = new HostIpAdressConfiguratorViewModel_t(configuration.Name, configuration.DefaultValue);
                                break;
                            case SpecialValue_t.SpecialValues.FILE:
                                viewModel = new FileSelectorViewModel_t(configuration.Name, configuration.DefaultValue);
                                break;
                            default:
                                viewModel = new GenericValueViewModel_t(configuration.Name, configuration.DefaultValue);
                                break;
                        }
                    }
                }

                // An option of an unknown type, or one whose Values object does not match its
                // type, gets no view model. Such an option is left out of the argument string and
                // the visibility checks. If the same configuration appears twice under the
                // dictionary's equality, Add throws ArgumentException.
                if (viewModel != null)
                {
                    _modelViewModelDictionary.Add(configuration, viewModel);
                    _configurations.Add(configuration);
                    ConfigurationViewModels.Add(viewModel);
                    viewModel.PropertyChanged += ViewModel_PropertyChanged;
                }
            }
            // Builds the first string from the default values.
            BuildCSArguments();
        }

        /// <summary>
        /// Any SelectedValue change rebuilds the string, and the rebuild also updates dependent
        /// visibilities.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedValue")
            {
                BuildCSArguments();
            }
        }
        #endregion Constructor

        #region Methods
        public override void Reset()
        {
            BuildCSArguments();
        }

        private void ParseCSArguments(string argument)
        {
            if (argument == null)
            {
                return;
            }
            // Splits at a "-" that is at the start or after whitespace and is followed by one
            // non-space, non-digit character, which is itself followed by whitespace or the end of
            // the text. That character stays at the front of the next piece. Example: "-p 5000 -b
            // -1" gives "", "p 5000" and "b -1". The "-1" is not split because its next character
            // is a digit, and "-abc" is not split because "a" is followed by "b".
            var splitString = Regex.Split(argument, @"(?:^|\s)-(?=[^\s\d](?:\s|$))");

            foreach (string commandLineOption in splitString)
            {
                // Skips the empty piece produced when the text starts with a split point.
                if (commandLineOption.Length == 0)
                {
                    continue;
                }
                // The first character is the letter and the trimmed rest is the value. For
                // example, "b -1" gives letter "b" and value "-1", while a bare "b" gives "".
                var letter = commandLineOption.Substring(0, 1);
                string value = commandLineOption.Substring(1).Trim();

                // Letters that match no option are ignored.
                var configuration = GetConfigurationFromLetter(letter);
                if (configuration != null)
                {
                    GenericConfigurationViewModelBase_t viewModel;
                    _modelViewModelDictionary.TryGetValue(configuration, out viewModel);

                    if (viewModel != null)
                    {
                        //ViewModel is AvailablePortSelectorViewModel_t and value is not a valid port -> do nothing and use default value
                        if (!(viewModel is AvailablePortSelectorViewModel_t) || ushort.TryParse(value, out _))
                        {
                            // An enum option goes through UpdateSelectedItem so that its selection
                            // follows the item list; other options take the raw text.
                            var enumViewModel = viewModel as GenericEnumViewModel_t;
                            if(enumViewModel!= null)
                            {
                                enumViewModel.UpdateSelectedItem(value);
                            }
                            else
                            {
                                viewModel.SelectedValue = value;
                            }
                        }
                    }
                }
            }
            // Rebuilds once all values are applied, which also refreshes visibilities before the
            // setter rebuilds again.
            BuildCSArguments();
        }

        /// <summary>
        /// Walks the options in parsed order, and each visible option with a non-empty value adds
        /// "-L value". Example: p="5000" visible, b="" and c="COM3" visible give "-p 5000 -c COM3".
        /// </summary>
        private void BuildCSArguments()
        {
            UpdateConfigVisibilities();
            var cmdLineArg = "";
            foreach (var r_configuration in _configurations)
            {
                GenericConfigurationViewModelBase_t r_viewModel;
                if (_modelViewModelDictionary.TryGetValue(r_configuration, out r_viewModel))
                {
                    // Options that are collapsed or empty add no flag at all, but their values
                    // stay stored in their view models.
                    if (r_viewModel.Visibility == Visibility.Visible && r_viewModel.SelectedValue != "")
                    {
                        if (cmdLineArg != "")
                        {
                            cmdLineArg += " ";
                        }
                        //Add the value only if it is not empty
                        if (!string.IsNullOrEmpty(r_viewModel.SelectedValue))
                        {
                            cmdLineArg += "-" + r_configuration.Letter + " " + r_viewModel.SelectedValue;
                        }
                    }
                }
            }

            // Raises the notification only when the text differs, so the parent's handler does not
            // run for an identical string.
            if (_csArgument != cmdLineArg)
            {
                _csArgument = cmdLineArg;
                OnPropertyChanged("CSArgument");
            }
        }

        /// <summary>
        /// Update the config dependencies to activate or inactivate one UI item acording to another one.
        /// </summary>
        private void UpdateConfigVisibilities()
        {
            foreach (var configuration in _configurations)
            {
                GenericConfigurationViewModelBase_t genericConfigurationViewModelBase;
                if (_modelViewModelDictionary.TryGetValue(configuration, out genericConfigurationViewModelBase))
                {
                    // An option is visible when it has no dependencies or when any dependency
                    // names an existing option whose current value equals the dependency's value.
                    // Example: b depends on m=1 or m=2, so m="2" shows b and m="0" hides it. The
                    // check compares values only, not whether the option it depends on is itself
                    // visible.
                    Visibility visibility =  configuration.Dependencies.Count == 0 ||
                    configuration.Dependencies.Any(dependency =>
                    {
                        GenericConfigurationViewModelBase_t viewModel;
                        var dependencyConfiguration = GetConfigurationFromLetter(dependency.Letter);
                        return dependencyConfiguration != null && _modelViewModelDictionary.TryGetValue(dependencyConfiguration, out viewModel) && dependency.Value == viewModel.SelectedValue;
                    })
                     ? Visibility.Visible : Visibility.Collapsed;

                    genericConfigurationViewModelBase.Visibility = visibility;
                }
            }
        }

        /// <summary>
        /// Returns the first option with that letter; a later option with the same letter is never
        /// found by letter.
        /// </summary>
        private Configuration_t GetConfigurationFromLetter(String letter)
        {
            return _configurations.FirstOrDefault(configuration => configuration.Letter == letter);
        }

        /// <summary>
        /// Returns the first available-port option that is visible and has a non-empty value,
        /// parsed as UInt16; otherwise it returns 49850. Example: a visible option with "50000"
        /// gives 50000, and a hidden one gives 49850. A value outside 0–65535 or a non-numeric
        /// value makes Parse throw.
        /// </summary>
        internal UInt16 GetConfiguredPort()
        {
            foreach (var configuration in _configurations)
            {
                if (configuration.Type == ConfigurationTypes.SPECIAL && (configuration.Values as SpecialValue_t).SpecialValue == SpecialValue_t.SpecialValues.AVAILABLE_PORT)
                {
                    GenericConfigurationViewModelBase_t viewModel;
                    if (_modelViewModelDictionary.TryGetValue(configuration, out viewModel) && viewModel.Visibility == Visibility.Visible && viewModel.SelectedValue != "")
                        return UInt16.Parse(viewModel.SelectedValue);
                }
            }

            return 49850;
        }
        #endregion Methods

        #region Private fields
        private string _csArgument;

        /// <summary>
        /// The order of this list sets the order of the flags in the argument string and decides
        /// which option wins a letter lookup.
        /// </summary>
        private List<Configuration_t> _configurations = new List<Configuration_t>();
        private ObservableCollection<GenericConfigurationViewModelBase_t> _configurationViewModels = new ObservableCollection<GenericConfigurationViewModelBase_t>();
        /// <summary>
        /// Maps each kept configuration to its view model; options without a view model are not
        /// added.
        /// </summary>
        private Dictionary<Configuration_t, GenericConfigurationViewModelBase_t> _modelViewModelDictionary = new Dictionary<Configuration_t, GenericConfigurationViewModelBase_t>();
        #endregion Private fields
    }
}
