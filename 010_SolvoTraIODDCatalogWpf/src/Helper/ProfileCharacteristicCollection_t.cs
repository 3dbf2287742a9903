using System;
using System.Collections.Generic;
using System.Globalization;
using SolvoTra.IODDCatalogWpf.Resources;

namespace SolvoTra.IODDCatalogWpf.Helper
{
    /// <summary>
    /// The names of the IO-Link profiles a device lists in its profile characteristic.
    /// </summary>
    public static class ProfileCharacteristicCollection_t
    {
        private static readonly Dictionary<ushort, string> Profiles = new Dictionary<ushort, string>();

        /// <summary>
        /// Parses the known IO-Link profiles (one "0xID Name" a line of the IOLinkProfiles text) once.
        /// </summary>
        public static void ParseIOLinkProfiles()
        {
            lock (Profiles)
            {
                if (Profiles.Count > 0)
                {
                    return;
                }
                foreach (string line in TextResources.IOLinkProfiles.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    string[] parts = line.Split(' ', 2);
                    Profiles[ushort.Parse(parts[0].Substring(2), NumberStyles.HexNumber)] = parts[1];
                }
            }
        }

        /// <summary>
        /// Gets the name of the profile, or its id in hex if it is not known.
        /// </summary>
        /// <param name="profileId">The profile id.</param>
        public static string GetProfileName(ushort profileId)
        {
            lock (Profiles)
            {
                return Profiles.TryGetValue(profileId, out string name) ? string.Format("{0} (0x{1:X4})", name, profileId) : string.Format("0x{0:X4}", profileId);
            }
        }
    }
}
