/*
 * Records which kind of special value a setting uses by matching its text against the
 * SpecialValues names, with UNKNOWN as the fallback.
 */
using System;

namespace SolvoTra.Common.WPF.CommunicationServerConfigurationParser
{
    [Serializable]
    public class SpecialValue_t
        : ValueBase_t
    {
        #region ENUM
        public enum SpecialValues
        {
            UNKNOWN,
            FTDI_Channels,
            COMPORTS,
            AVAILABLE_PORT,
            HOST_IPADDRESS,
            FILE
        }
        #endregion ENUM

        #region PROPERTIES
        public SpecialValues SpecialValue { get; private set; }
        #endregion PROPERTIES

        #region INSTANCE INITIALIZING
        public SpecialValue_t(
            SpecialValues specialValue)
        {
            SpecialValue = specialValue;
        }

        public SpecialValue_t(
            string specialValue)
        {
            // The match is case-sensitive, so "comports" becomes UNKNOWN, and null also gives
            // UNKNOWN. Numeric text also parses: "2" yields COMPORTS.
            SpecialValue = Enum.TryParse(specialValue, out SpecialValues specialVal) ? specialVal : SpecialValues.UNKNOWN;
        }
        #endregion INSTANCE INITIALIZING
    }
}
