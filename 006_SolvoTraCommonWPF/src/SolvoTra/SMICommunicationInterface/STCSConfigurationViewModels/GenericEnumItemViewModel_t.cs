/*
 * Holds one choice of an enum-style option: the raw value that goes on the command line and the
 * text shown to the user. Each property raises a change notification when set, so bound lists and
 * combo boxes refresh.
 */
using System;
using SolvoTra.Common.WPF.ViewModels;
namespace SolvoTra.SMICommunicationInterface.STCSConfigurationViewModels
{
    [Serializable]
    public class GenericEnumItemViewModel_t : AbstractViewModelBase_t
    {
        #region Fields

        private string _value;

        private string _description;

        #endregion

        #region Properties

        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Assigns through the properties, so building an item also raises both notifications.
        /// </summary>
        public GenericEnumItemViewModel_t(string value, string description)
        {
            Value = value;
            Description = description;
        }
        /// <summary>
        /// Left empty because the item has no state to return to a default.
        /// </summary>
        public override void Reset()
        {

        }
        #endregion Methods
    }
}
