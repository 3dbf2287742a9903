using System;

namespace SolvoTra.Common.WPF.ViewModels
{
    /// <summary>
    /// Class that represents value setting.
    /// </summary>
    [Serializable]
    public class GenericValueViewModel_t : GenericConfigurationViewModelBase_t
    {
        protected string _defaultValue;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the setting</param>
        /// <param name="defaultValue">Default value.</param>
        public GenericValueViewModel_t(string name, string defaultValue = "")
        {
            Name = name;
            // The default is an empty string unless the caller supplies one.
            _defaultValue = defaultValue;

            // Reset is virtual. A derived override runs here, before the derived constructor body.
            Reset();
        }

        /// <summary>
        /// Method to reset selected value to its default state.
        /// </summary>
        public override void Reset()
        {
            SelectedValue = _defaultValue;
        }
    }
}
