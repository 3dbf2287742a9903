/*
 * Holds a letter and value pair, given directly or parsed from text of the form letter=value with
 * surrounding double quotes stripped.
 */
using System;

namespace SolvoTra.Common.WPF.CommunicationServerConfigurationParser
{
    [Serializable]
    public class Dependency_t
    {
        #region PROPERTIES
        public string Letter { get; private set; }
        public string Value { get; private set; }
        #endregion PROPERTIES

        #region INSTANCE INITIALIZING
        public Dependency_t(
            string letter,
            string value)
        {
            Letter = letter;
            Value = value;
        }

        public Dependency_t(
            string dependencyValue)
        {
            // Only the first two parts are read: text with no '=' makes parts[1] throw, and
            // anything after a second '=' is dropped.
            var parts = dependencyValue.Split('=');
            Letter = parts[0].Trim('"');
            Value = parts[1].Trim('"').TrimEnd(',');
        }
        #endregion INSTANCE INITIALIZING
    }
}
