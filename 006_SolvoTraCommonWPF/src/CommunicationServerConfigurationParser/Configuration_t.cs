using System;
using System.Collections.Generic;

namespace SolvoTra.Common.WPF.CommunicationServerConfigurationParser
{
    /// <summary>
    /// One option of the communication server, as its option description gives it.
    /// </summary>
    [Serializable]
    public class Configuration_t
    {
        #region PROPERTIES
        /// <summary>
        /// Name of the option shown to the user.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Value the option has when the user chooses none ("" when the description gives none).
        /// </summary>
        public string DefaultValue { get; private set; }

        /// <summary>
        /// Kind of the option's values.
        /// </summary>
        public ConfigurationTypes Type { get; private set; }

        /// <summary>
        /// Allowed values: EnumValues_t, SpecialValue_t, RangeValue_t or null for a free value.
        /// </summary>
        public ValueBase_t Values { get; private set; }

        /// <summary>
        /// Letter of the option on the command line ("-letter value").
        /// </summary>
        public string Letter { get; private set; }

        /// <summary>
        /// The option is used when one of these options has the given value (always when empty).
        /// </summary>
        public List<Dependency_t> Dependencies { get; private set; }
        #endregion PROPERTIES

        #region INSTANCE INITIALIZING
        public Configuration_t(
            string letter,
            string name,
            ConfigurationTypes type,
            ValueBase_t values,
            string defaultValue,
            List<Dependency_t> dependencies)
        {
            Letter = letter;
            Name = name;
            Type = type;
            Values = values;
            DefaultValue = defaultValue;
            Dependencies = dependencies;
        }
        #endregion INSTANCE INITIALIZING
    }
}
