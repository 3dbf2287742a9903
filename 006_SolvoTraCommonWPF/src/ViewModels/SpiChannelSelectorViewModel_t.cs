using System.Collections.ObjectModel;
using SolvoTra.SMICommunicationInterface.STCSConfigurationViewModels;

namespace SolvoTra.Common.WPF.ViewModels
{
    /// <summary>
    /// Helper class for communication selection. 
    /// </summary>
    public class SpiChannelSelectorViewModel_t : GenericEnumViewModel_t
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="name">Name of the configuration file.</param>
        public SpiChannelSelectorViewModel_t(string name) 
            : base(name, new ObservableCollection<GenericEnumItemViewModel_t>()
            {
                new GenericEnumItemViewModel_t("0", "Channel A"),
                new GenericEnumItemViewModel_t("1", "Channel B"),
            },
            "0")
        {
        }
    }
}
