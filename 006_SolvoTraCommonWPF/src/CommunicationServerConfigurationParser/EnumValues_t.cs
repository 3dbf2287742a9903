/*
 * Turns a list of bracketed enum entries into EnumValue_t items, one per bracket group, with the
 * brackets trimmed off.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SolvoTra.Common.WPF.CommunicationServerConfigurationParser
{
    [Serializable]
    public class EnumValues_t
        :ValueBase_t
    {
        #region PROPERTIES
        public List<EnumValue_t> EnumValues { get; } = new List<EnumValue_t>();
        #endregion PROPERTIES

        #region INSTANCE INITIALIZING
        public EnumValues_t(List<EnumValue_t> enumValues)
        {
            EnumValues = enumValues;
        }

        public EnumValues_t(string enumValues)
        {
            // The lookbehind splits only at a comma plus whitespace right after ']', so commas
            // inside an entry stay put; "[a, b], [c]" gives "[a, b]" and "[c]".
            var arrayEnumValues = Regex.Split(enumValues, @"(?<=]),\s+");
            foreach (var value in arrayEnumValues)
                EnumValues.Add(
                    new EnumValue_t(
                        value.TrimEnd(']').TrimStart('[')));
        }
        #endregion INSTANCE INITIALIZING
    }
}
