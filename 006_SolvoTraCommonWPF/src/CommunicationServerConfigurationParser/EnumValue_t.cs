/*
 * Parses one enum entry into a stored value, a label to show and an optional description. The
 * entry is split on commas that lie outside double quotes. A missing label falls back to the
 * stored value, and a missing description stays null.
 */
using System;
using System.Collections.Generic;

namespace SolvoTra.Common.WPF.CommunicationServerConfigurationParser
{
    [Serializable]
    public class EnumValue_t
    {
        #region PROPERTIES
        public string ActualValue { get; }
        public string DisplayValue { get; }
        public string AdditionalDescription { get; }
        #endregion PROPERTIES

        #region INSTANCE INITIALIZING
        public EnumValue_t(
            string actualValue,
            string displayValue,
            string additionalDescription)
        {
            ActualValue = actualValue;
            DisplayValue = displayValue;
            AdditionalDescription = additionalDescription;
        }

        public EnumValue_t(string enumValue)
        {
            var list = new List<string>();
            // The flag flips at each double quote, so a comma inside quotes stays part of its
            // field.
            var insideQuotes = false;
            var startIndex = 0;
            for (var i = 0; i < enumValue.Length; i++)
            {
                if (enumValue[i] == '"')
                {
                    insideQuotes = !insideQuotes;
                }
                else if (enumValue[i] == ',' && !insideQuotes)
                {
                    var subString = enumValue.Substring(startIndex, i - startIndex).Trim();
                    list.Add(subString);
                    startIndex = i + 1;
                }
            }
            // The text after the last comma is always added, so the list has at least one item and
            // list[0] is safe even for an empty string.
            var lastSubString = enumValue.Substring(startIndex).Trim();
            list.Add(lastSubString);

            ActualValue = list[0].Trim();
            // Example: A, "Mode A", "first" gives ActualValue A, DisplayValue Mode A and
            // AdditionalDescription first. Quotes are stripped from the label and description, not
            // from ActualValue.
            DisplayValue = list.Count > 1 ? list[1].Trim().Trim('"') : ActualValue;
            AdditionalDescription = list.Count > 2 ? list[2].Trim().Trim('"') : null;
        }
        #endregion INSTANCE INITIALIZING
    }
}
