/*
 * Builds the value object for a configuration type from its raw text, using one Create call per
 * setting.
 */
using System;

namespace SolvoTra.Common.WPF.CommunicationServerConfigurationParser
{
    public enum ConfigurationTypes : byte
    {
        ENUM, SPECIAL, VALUE
    }

    public class ValueFactory_t
    {
        public ValueBase_t Create(
            ConfigurationTypes type,
            string value)
        {
            switch(type)
            {
                case ConfigurationTypes.ENUM:
                    // The text is wrapped in brackets so the first and last entries match the
                    // groups EnumValues_t expects. The second index is value.Length + 1 because
                    // the string has already grown by one.
                    return new EnumValues_t(value.Insert(0, "[").Insert(value.Length + 1, "]"));
                case ConfigurationTypes.SPECIAL:
                    return new SpecialValue_t(value);
                case ConfigurationTypes.VALUE:
                    // Blank text yields null instead of a parse failure in RangeValue_t.
                    return value.Trim() == string.Empty ? null : new RangeValue_t(value);
                default:
                    return null;
            }
        }
    }
}
