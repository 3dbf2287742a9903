/*
 * Lists the settings a checker can be configured with, and gives each one a readable Description
 * attribute that reflection-based code such as TypeDescriptor or a property grid can show. The
 * members fall into four groups: regular-expression patterns, maximum values for lengths and
 * counts, allowed event ranges, and one wireless revision pattern. No member is given an explicit
 * value, so each member's number is its position in the declaration order, starting at 0.
 */
using System;
using System.ComponentModel;

namespace SolvoTra.IODD_Editor.Checkers
{
    /// <summary>
    /// The type is marked Serializable, so binary serialization stores each member as its
    /// underlying integer. Inserting, removing or reordering members shifts the number of every
    /// later member and changes the meaning of values that were stored earlier.
    /// </summary>
    [Serializable]
    public enum PropertyId
    {
        #region Patterns
        /// <summary>
        /// The pattern members take the values 0 to 16. SingleValueNamePattern is 0, and
        /// DeviceIconRegularExpressionPattern, the seventeenth member, is 16. Each description
        /// names the element whose id or text the pattern checks.
        /// </summary>
        [Description("The regular expression used to validate the SingleValues.")]
        SingleValueNamePattern,
        [Description("The regular expression used to validate the ValueRanges.")]
        ValueRangeNamePattern,
        [Description("The regular expression used to validate the Version Id.")]
        VersionIdRegularExpressionPattern,
        [Description("The regular expression used to validate the Vendor name.")]
        VendorNamePattern,
        [Description("The regular expression used to validate the Release Date.")]
        ReleaseDatePattern,
        [Description("The regular expression used to validate the TextRef Ids.")]
        TextRefIdExpressionPattern,
        [Description("The regular expression used to validate the Datatype Ids.")]
        DatatypeIdRegularExpressionPattern,
        [Description("The regular expression used to validate the Product Id.")]
        ProductIdRegularExpressionPattern,
        [Description("The regular expression used to validate the ProcessData Ids.")]
        ProcessDataIdRegularExpressionPattern,
        [Description("The regular expression used to validate the ProcessDataIn Ids.")]
        ProcessDataInIdRegularExpressionPattern,
        [Description("The regular expression used to validate the ProcessDataOut Ids.")]
        ProcessDataOutIdRegularExpressionPattern,
        [Description("The regular expression used to validate the Menu Ids.")]
        MenuIdRegularExpressionPattern,
        [Description("The regular expression used to validate the Variable Ids.")]
        VariableIdRegularExpressionPattern,
        [Description("The regular expression used to validate the Vendor Logo.")]
        VendorLogoRegularExpressionPattern,
        [Description("The regular expression used to validate the Connection Symbol.")]
        ConnectionSymbolRegularExpressionPattern,
        [Description("The regular expression used to validate the Device Symbol.")]
        DeviceSymbolRegularExpressionPattern,
        [Description("The regular expression used to validate the Device Icon.")]
        DeviceIconRegularExpressionPattern,
        #endregion Patterns

        #region MaximumValues
        /// <summary>
        /// The maximum-value members carry on the numbering, running from 17 for
        /// MaximumSingleValueNameLength to 41 for MaximumProductIdLength, twenty-five members in
        /// all. As their descriptions say, some of them bound the length of a text and others bound
        /// a count of elements.
        /// </summary>
        [Description("The maximum value used to validate the SingleValue names' length.")]
        MaximumSingleValueNameLength,
        [Description("The maximum value used to validate the Value Ranges' length.")]
        MaximumValueRangeNameLength,
        [Description("The maximum value used to validate the String's fixed length.")]
        MaximumStringFixedLength,
        [Description("The maximum value used to validate the Octet String's fixed length.")]
        MaximumOctetStringFixedLength,
        [Description("The maximum value used to validate the Arrays' count.")]
        MaximumArrayCount,
        [Description("The maximum value used to validate the Records' bitlength.")]
        MaximumRecordBitlength,
        [Description("The maximum value used to validate the number of implemented profiles.")]
        MaximumNumberOfImplementedProfiles,
        [Description("The maximum value used to validate the number of defined Variables.")]
        MaximumNumberOfVariables,
        [Description("The maximum value used to validate the ISDU's length.")]
        MaximumISDULength,
        [Description("The maximum value used to validate the Datatype. (Ref: IO-Device-Desc-Spec_10012_V11_20110809.pdf - Table 8 – IODD quantity structure)")]
        MaximumDatatypeAllowed,
        [Description("The maximum value used to validate the number of Menus.")]
        MaximumMenusAllowed,
        [Description("The maximum value used to validate the number of Device Variants.")]
        MaximumDeviceVariantAllowed,
        [Description("The maximum value used to validate the number of Value Ranges.")]
        MaximumNumberOfValueRanges,
        [Description("The maximum value used to validate the number of Process Data elements.")]
        MaximumNumberOfProcessDataElements,
        [Description("The maximum value used to validate the number of SingleValues.")]
        MaximumNumberOfSingleValues,
        [Description("The maximum value used to validate the Menu Levels.")]
        MaximumNumberOfMenuLevels,
        [Description("The maximum value used to validate the Datatype Ids' length.")]
        MaximumDatatypeIdLength,
        [Description("The maximum value used to validate the Descriptions' length.")]
        MaximumDescriptionLength,
        [Description("The maximum value used to validate the Vendor URL's length.")]
        MaximumVendorURLLength,
        [Description("The maximum value used to validate the Copyright's length.")]
        MaximumCopyrightLength,
        [Description("TThe maximum value used to validate the number of Menu Elements.")]
        MaximumNumberOfMenuElements,
        [Description("The maximum value used to validate the TextRef Values' length.")]
        MaximumTextRefValueLength,
        [Description("The maximum value used to validate the Variable Ids' length.")]
        MaximumVariableIdLength,
        [Description("The maximum value used to validate the Text Ids' length.")]
        MaximumTextIdLength,
        [Description("The maximum value used to validate the Product Id's length.")]
        MaximumProductIdLength,
        #endregion MaximumValues

        #region Ranges
        /// <summary>
        /// AllowedEventRanges is 42 and AllowedEventRangesWithProfile is 43. Both have the same
        /// description text, so wherever the descriptions are shown, only the member name tells
        /// them apart.
        /// </summary>
        [Description("The allowed ranges which are used for validating given ranges.")]
        AllowedEventRanges,
        [Description("The allowed ranges which are used for validating given ranges.")]
        AllowedEventRangesWithProfile,
        #endregion Ranges

        #region WirelessExtensionProperties
        /// <summary>
        /// WirelessRevisionRegularExpressionPattern is 44, the last member. It is a pattern but
        /// comes after the ranges, so moving it up beside the other patterns would raise the value
        /// of every maximum-value and range member by one.
        /// </summary>
        [Description("The IO-Link wireless revision's regular expression.")]
        WirelessRevisionRegularExpressionPattern
        #endregion WirelessExtensionProperties
    }
}
