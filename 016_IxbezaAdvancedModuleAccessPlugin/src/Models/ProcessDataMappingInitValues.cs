/*
 * Keeps a snapshot of a PQI flag, a toggle-bit interval and port mappings, and compares a later
 * configuration against that snapshot to tell whether anything changed.
 */
using System.Collections.Generic;
using System.Linq;
using Ixbeza.AdvancedModuleAccessPlugin.ViewModels;
namespace Ixbeza.AdvancedModuleAccessPlugin.Models
{
    internal class ProcessDataMappingInitValues
    {
        /// <summary>
        /// The list reference is stored as given, so later changes made to that same list also show
        /// up in Mappings.
        /// </summary>
        public ProcessDataMappingInitValues(bool isPQIEnabled, uint toggleBitInterval, List<PortMappingViewModel> mappings)
        {
            IsPQIEnabled = isPQIEnabled;
            ToggleBitInterval = toggleBitInterval;
            Mappings = mappings;
        }

        public bool IsPQIEnabled { get; }
        public uint ToggleBitInterval { get; }

        public List<PortMappingViewModel> Mappings { get; }

        /// <summary>
        /// Returns true only when the flag, the interval and every mapping's offsets and lengths
        /// all match; mappings are paired by port number, not by list position.
        /// </summary>
        public bool IsConfigurationEqual(bool isPQIEnabled, uint toggleBitInterval, IList<PortMappingViewModel> mappings)
        {
            if (IsPQIEnabled != isPQIEnabled)
            {
                return false;
            }
            if (ToggleBitInterval != toggleBitInterval)
            {
                return false;
            }

            // A null list on either side counts as unequal, even when both are null.
            if (Mappings == null || mappings == null)
            {
                return false;
            }
            if (mappings.Count != Mappings.Count)
            {
                return false;
            }
            for (int i = 0; i < Mappings.Count; i++)
            {
                // The lookup takes the first incoming mapping with the stored port number.
                var portMappingViewModel = mappings.FirstOrDefault(m => m.PortNumber == Mappings[i].PortNumber);

                // Only the input and output offsets and lengths are compared.
                if (portMappingViewModel == null || Mappings[i].InputOffset != portMappingViewModel.InputOffset ||
                    Mappings[i].InputLength != portMappingViewModel.InputLength || Mappings[i].OutputOffset != portMappingViewModel.OutputOffset ||
                    Mappings[i].OutputLength != portMappingViewModel.OutputLength)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
