/*
 * Groups the plugin's enums as nested types of one static class, so other files import them with
 * using static, as the logger contract does.
 */
using System;
using System.ComponentModel;

namespace Ixbeza.AdvancedModuleAccessPlugin.Models
{
    public static class Enumerations
    {
        #region Public Enums

        /// <summary>
        /// Byte-backed command codes starting at 1, so a zeroed byte matches no member.
        /// </summary>
        public enum MasterParameterCmd : byte
        {
            Start = 1,
            Finish = 2,
            Cancel = 3
        }

        internal enum StreamRectangleFlag
        {
            None = 0,
            MaybePQI = 1,
            VerifiedPQI = 2
        }

        /// <summary>
        /// Each member is a distinct bit, so several validation failures combine in one value; for
        /// example, PDIn_Overlap | PDOut_Overlap is 0x18, and each bit's Description attribute
        /// holds its readable text.
        /// </summary>
        [Flags]
        public enum ValidateMappingsBranchFlags
        {
            [Description("None")]
            None = 0,
            [Description("PDIn reservation on byte reserved for PQI")]
            PDIn_On_Byte_0 = 0x1,
            [Description("PDIn exceeds maximum range")]
            PDIn_Exceeds_Maximum_Offset = 0x2,
            [Description("PDOut exceeds maximum range")]
            PDOut_Exceeds_Maximum_Offset = 0x4,
            [Description("PDIn overlap")]
            PDIn_Overlap = 0x8,
            [Description("PDOut overlap")]
            PDOut_Overlap = 0x10,
            [Description("Length beyond maximum limits")]
            Length_beyond_maximum = 0x20,
            [Description("Offset beyond maximum limits")]
            Offset_beyond_maximum = 0x40,
        }

        #endregion
    }
}
