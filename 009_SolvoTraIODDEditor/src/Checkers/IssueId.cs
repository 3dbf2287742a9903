/*
 * Defines the issues the IODD editor's checkers can report. Each issue has a fixed integer code,
 * and most also carry a readable message attached through DescriptionAttribute, which this using
 * directive brings into scope. Members are grouped by the part of the device description they
 * concern: datatypes, single values, value ranges, events, errors, test configurations, device
 * identity, text references, features, menus, variables, external checks, safety, the
 * communication interface, process data, conditions, wireless, BLOB and firmware download. Each
 * group starts at its own multiple of 0x100, so a code's upper bits name the group and its lowest
 * byte gives the position inside it. The type holds no state and no logic, and reading a message
 * means reflecting over the member's field.
 */
using System.ComponentModel;

namespace SolvoTra.IODD_Editor.Checkers
{
    /// <summary>
    /// Every member's value is written out, so adding, removing or moving a line leaves every other
    /// member's number unchanged. Only editing a value itself changes what a stored or compared
    /// code means.
    /// </summary>
    [System.Serializable]
    public enum IssueId
    {
        #region Datatype Issues

        // Basic Datatype Issues
        [Description("The Datatype Id does not satisfy the given regular expression.")]
        DT_001 = 0x0000,
        /// <summary>
        /// Datatype codes start at 0x0000, so DT_001 is 0, which is also default(IssueId), the
        /// value of any IssueId field never assigned. This message expects exactly two SingleValues
        /// for a Boolean, while SV_B_001 in the next block covers more than two.
        /// </summary>
        [Description("The Boolean type's SingleValues are either not set or there is only one set. It should have two SingleValue set.")]
        DT_002 = 0x0001,
        /// <summary>
        /// The finding depends on references elsewhere in the document rather than on the
        /// datatype's own fields. DT_009 is the opposite case: a reference whose target does not
        /// exist.
        /// </summary>
        [Description("The Datatype is not referenced or used anywhere.")]
        DT_003 = 0x0002,
        /// <summary>
        /// DT_004 concerns two datatypes with equivalent content, while DT_008 (0x0007) concerns
        /// two datatypes sharing one Id. Having separate codes lets both findings exist for the
        /// same pair.
        /// </summary>
        [Description("The Datatype has an equivalent defined. No duplicates are allowed.")]
        DT_004 = 0x0003,
        /// <summary>
        /// Worded as a possibility rather than an error. It describes a RecordItem whose own
        /// datatype matches an entry that is already in the collection.
        /// </summary>
        [Description("The RecordItem's datatype could reference an already defined Datatype.")]
        DT_005 = 0x0004,
        [Description("The Datatype Collection has too many elements defined and it exceeds the allowed maximum value.")]
        DT_006 = 0x0005,
        [Description("The Datatype Id has exceeded the maximum value allowed.")]
        DT_007 = 0x0006,
        /// <summary>
        /// Uniqueness of the Id is separate from its format (DT_001) and its size limit (DT_007).
        /// One Id can therefore fail several of these codes at once.
        /// </summary>
        [Description("The Datatype's Id is already used elsewhere. The Id must be unique.")]
        DT_008 = 0x0007,
        /// <summary>
        /// This is the reference-side counterpart of DT_003: a reference with no target instead of
        /// a target with no reference.
        /// </summary>
        [Description("The Datatype referenced does not exists in the Datatype Collection.")]
        DT_009 = 0x0008,

        // Unsigned Integer
        [Description("The BitLength of the unsigned integer datatype is out of the allowed range [2 - 64].")]
        DT_010 = 0x0009,

        // Signed Integer
        [Description("The BitLength of the signed integer datatype is out of the allowed range [2 - 64].")]
        DT_011 = 0x000A,

        // String
        [Description("The fixed length of the string datatype exceeds the maximum value allowed for the String_t type. ")]
        DT_012 = 0x000B,

        // Octet String
        [Description("The fixed length of the octet string datatype exceeds the maximum value allowed for the OctetString_t type. ")]
        DT_013 = 0x000C,

        // Array
        [Description("The Array datatype's count is exceeding the maximum value allowed.")]
        DT_014 = 0x000D,
        /// <summary>
        /// The 232-octet ceiling matches the record limit in DT_016: 232 × 8 = 1856 bits, the top
        /// of its [1..1856] range. DT_014 limits the element count, while this code limits the
        /// total size. For example, 30 elements of 64 bits make 30 × 8 = 240 octets, which exceeds
        /// 232.
        /// </summary>
        [Description("The overall length of the array exceeds the maximum allowed (232 octet).")]
        DT_015 = 0x000E,

        // Record
        [Description("The BitLength of the record it not in the allowed range [1..1856].")]
        DT_016 = 0x000F,
        /// <summary>
        /// Subindex uniqueness here is judged within one record. VAR_025 is the variable-level
        /// message for the same kind of duplicate.
        /// </summary>
        [Description("The Record has multiple record items with the same subindex. Subindexes must be unique.")]
        DT_017 = 0x0010,
        /// <summary>
        /// An empty record is reported on its own, so it is separate from any BitLength finding
        /// under DT_016.
        /// </summary>
        [Description("The Record has no record items given. A Record must not be empty.")]
        DT_018 = 0x0011,
        /// <summary>
        /// A record item's subindex must therefore be 1 or greater. A record whose items use 0, 1
        /// and 2 is reported for the first item only.
        /// </summary>
        [Description("The Record has a record item with 0 as subindex.")]
        DT_019 = 0x0012,
        /// <summary>
        /// Overlap concerns the bits that items occupy inside the record. DT_021 is the related
        /// case of an item not fitting the record at all, for example a 32-bit item inside a 24-bit
        /// record.
        /// </summary>
        [Description("The Record's RecordItems are overlapping.")]
        DT_020 = 0x0013,
        [Description("The RecordItem's BitLength is outside of the record's BitLength.")]
        DT_021 = 0x0014,
        /// <summary>
        /// DT_022 and DT_023 pair the two texts a record item needs. The same name-and-description
        /// pairing recurs for events (E_003/E_004), errors (ER_002/ER_003) and variables
        /// (VAR_004/VAR_005).
        /// </summary>
        [Description("The RecordItem's name is not specified.")]
        DT_022 = 0x0015,
        [Description("The RecordItem's description is not specified.")]
        DT_023 = 0x0016,

        /// <summary>
        /// This is a placement rule rather than a content rule. An Id is permitted only on
        /// datatypes held in the DatatypeCollection.
        /// </summary>
        [Description("The Datatype's Id attribute is only allowed in the DatatypeCollection.")]
        DT_024 = 0x0017,
        /// <summary>
        /// Paired with DT_024: that code covers an Id where none may appear, and this one covers an
        /// Id that is absent where it must be set.
        /// </summary>
        [Description("The Datatype's Id attribute must be set.")]
        DT_025 = 0x0018,
        /// <summary>
        /// The excluded band is 58 to 63 bits inclusive. Element sizes of 57 bits and exactly 64
        /// bits remain acceptable, so a check needs both bounds, ≥ 58 and &lt; 64, not a single
        /// comparison.
        /// </summary>
        [Description("In the array UInteger and Integer with a length of ≥ 58 bit and < 64 bit are not permitted as the array element's type.")]
        DT_026 = 0x0019,
        /// <summary>
        /// Order is separate from uniqueness. Subindexes 1, 3, 2 are all distinct, so DT_017 does
        /// not apply, but they are not ascending and fall under this code.
        /// </summary>
        [Description("The subindexes within the IODD shall have ascending order.")]
        DT_027 = 0x001A,
        DT_028 = 0x001B,
        /// <summary>
        /// VAR_058 states a related write-only rule for records and arrays at the variable level.
        /// </summary>
        [Description("The attribute Access Right Restriction shall not be set to write-only.")]
        DT_029 = 0x001C,
        /// <summary>
        /// DT_030 is the last datatype entry, at 0x001D, which is 29. The datatype block uses 30 of
        /// the 256 values its range allows.
        /// </summary>
        [Description("The array elements are crossing the octet boundaries.")]
        DT_030 = 0x001D,

        #endregion

        #region SingleValue Issues
        /// <summary>
        /// The SingleValue block starts at 0x0100 (256). SV_001 to SV_004 check one name step by
        /// step: absent, present but empty, too long, then not matching the pattern. ValueRange
        /// names follow the same sequence in VR_004 to VR_007.
        /// </summary>
        [Description("The name of the SingleValue is not found issue.")]
        SV_001 = 0x0100,
        [Description("The name of the SingleValue is empty.")]
        SV_002 = 0x0101,
        [Description("The name of the SingleValue exceeds the maximum allowed length.")]
        SV_003 = 0x0102,
        [Description("The name of the SingleValue does not match with the regular expression specified.")]
        SV_004 = 0x0103,
        /// <summary>
        /// The bit boundaries are the numeric span the datatype's BitLength can hold. An 8-bit
        /// unsigned type holds 0 to 255, so a SingleValue of 256 falls outside.
        /// </summary>
        [Description("The SingleValue is outside of the Datatype's bit boundaries.")]
        SV_005 = 0x0104,
        /// <summary>
        /// This code compares a SingleValue with ValueRanges. VR_008 covers one range meeting
        /// another, so overlap between the two kinds and overlap within one kind are reported under
        /// different codes.
        /// </summary>
        [Description("The SingleValue overlaps with a defined ValueRange.")]
        SV_006 = 0x0105,
        /// <summary>
        /// SV_007 limits the number of SingleValues and SV_008 the number of ValueRanges. Both are
        /// collection-size limits, unlike the per-value checks around them.
        /// </summary>
        [Description("The number of the defined SingleValues exceeds the allowed maximum.")]
        SV_007 = 0x0106,
        [Description("The number of defined ValueRanges exceeds the allowed maximum.")]
        SV_008 = 0x0107,
        /// <summary>
        /// A duplicate here is a repeated SingleValue within one definition. SV_006 and VR_008 are
        /// the overlap codes for ranges.
        /// </summary>
        [Description("There are duplicated SingleValues.")]
        SV_009 = 0x0108,
        /// <summary>
        /// SV_B_001 is numbered directly after SV_009, at 0x0109, and sits in the SingleValue block
        /// like the others. DT_002 covers the opposite Boolean case, fewer than two.
        /// </summary>
        [Description("The Boolean type has more than 2 SingleValue. The maximum value allowed is 2.")]
        SV_B_001 = 0x0109,
        #endregion

        #region ValueRange Issues
        /// <summary>
        /// ValueRange codes start at 0x0200 (512). Each bound has its own code: VR_001 for the
        /// lower end and VR_002 for the upper end.
        /// </summary>
        [Description("The ValueRange's lower value exceeds the bit boundaries of the Datatype.")]
        VR_001 = 0x0200,
        [Description("The ValueRange's upper value exceeds the bit boundaries of the data type.")]
        VR_002 = 0x0201,
        /// <summary>
        /// The message requires the lower value to be strictly below the upper one. A range such as
        /// 5..5 falls under VR_003, while 5..6 does not.
        /// </summary>
        [Description("The ValueRange's lower value must be less than the upper value.")]
        VR_003 = 0x0202,
        /// <summary>
        /// VR_004 covers a name that is not given at all, and VR_005 a name that is given but
        /// empty. The two codes let a missing element be told apart from an empty one.
        /// </summary>
        [Description("The name for the ValueRange is not specified. The ValueRange must always have their name defined.")]
        VR_004 = 0x0203,
        [Description("The name for the ValueRange is empty.")]
        VR_005 = 0x0204,
        [Description("The name of the ValueRange exceeds the maximum length allowed.")]
        VR_006 = 0x0205,
        [Description("The ValueRange name does not matches with the specified regular expression.")]
        VR_007 = 0x0206,
        /// <summary>
        /// Intersection includes a shared endpoint if both ranges contain it. For example, 0..10
        /// and 10..20 both hold the value 10.
        /// </summary>
        [Description("The ValueRange intersects with an already defined ValueRange.")]
        VR_008 = 0x0207,
        #endregion

        #region Event Issues
        /// <summary>
        /// Event codes start at 0x0300 (768). E_001 concerns two events in the document sharing one
        /// code, not the values of this enumeration.
        /// </summary>
        [Description("There are multiple Events defined with the same event code.")]
        E_001 = 0x0300,
        /// <summary>
        /// E_002 is for a generally reserved range and E_005 for a range reserved for profiles. The
        /// two are reported separately.
        /// </summary>
        [Description("The Event's code is defined in an already reserved range.")]
        E_002 = 0x0301,
        [Description("The Event's name is not specified.")]
        E_003 = 0x0302,
        [Description("The Event's description is not specified.")]
        E_004 = 0x0303,
        [Description("The Event is in a range which is reserved for profiles.")]
        E_005 = 0x0304,
        /// <summary>
        /// The message itself lists the vendor and device ranges. 0x1800–0x18FF is 256 codes, and
        /// 0x8CA0–0x8DFF is 0x160, i.e. 352 codes. A code such as 0x1900 lies outside both.
        /// </summary>
        [Description("Vendor or device specific codes are: 0x1800-0x18FF and 0x8CA0-0x8DFF.")]
        E_006 = 0x0305,
        /// <summary>
        /// E_007 narrows E_004: the description is still the missing part, but this message ties
        /// the requirement to backward compatibility being set.
        /// </summary>
        [Description("The description for the event is not specified, the description of the event is mandatory when backward compatibility is set.")]
        E_007 = 0x0306,
        #endregion

        #region Error Issues
        /// <summary>
        /// From here the literals drop the leading zero (0x400 rather than 0x0400), which is the
        /// same value, 1024. The required vendor-specific code 129 is 0x81.
        /// </summary>
        [Description("The error code is not 129 as specified for the vendor specific errors.")]
        ER_001 = 0x400,
        [Description("The name is not specified for the error type.")]
        ER_002 = 0x401,
        [Description("The description for the error type is not given.")]
        ER_003 = 0x402,
        /// <summary>
        /// A duplicated error type is reported apart from the missing name and description codes
        /// ER_002 and ER_003.
        /// </summary>
        [Description("There is a duplicated error type.")]
        ER_004 = 0x403,
        #endregion

        #region Test Config Issues
        /// <summary>
        /// Test Configuration 1 accepts indices up to 255, while TC_003 requires Configuration 2 to
        /// be at least 256. The two use disjoint index spaces: 255 suits only the first and 256
        /// only the second.
        /// </summary>
        [Description("The index of the Test Configuration 1 exceeds the allowed maximum(255).")]
        TC_001 = 0x500,
        /// <summary>
        /// The 12-octet limit applies to Configuration 1's data. Configuration 2 and Configuration
        /// 3 have their own limits in TC_019 and TC_006.
        /// </summary>
        [Description("The Data length in Test Configuration 1 is exceeding the allowed maximum(12 octet).")]
        TC_002 = 0x501,
        [Description("The index of the Test Configuration 2 is less than 256.")]
        TC_003 = 0x502,
        [Description("???")]
        TC_004 = 0x503,
        /// <summary>
        /// This code is the reverse of TC_003: Configuration 3 must stay at 255 or below, like
        /// Configuration 1.
        /// </summary>
        [Description("The index of the Test Configuration 3 is greater than 255.")]
        TC_005 = 0x504,
        /// <summary>
        /// The range is at least 14 and below 232 octets, so 14 and 231 pass and 232 fails. TC_019
        /// gives Configuration 2 only the upper bound.
        /// </summary>
        [Description("The specified data for the Config3 must be at least 14 octet and less than 232 octet.")]
        TC_006 = 0x505,
        /// <summary>
        /// TC_007 to TC_010 each tie one configuration's index to an existing variable, one code
        /// per configuration: 1, 2, 3 and 7.
        /// </summary>
        [Description("The index used in the Test Configuration 1 is not found in the variable collection.")]
        TC_007 = 0x506,
        [Description("The index used in the Test Configuration 2 is not found in the variable collection.")]
        TC_008 = 0x507,
        [Description("The index used in the Test Configuration 3 is not found in the variable collection.")]
        TC_009 = 0x508,
        [Description("TThe index used in the Test Configuration 7 is not found in the variable collection.")]
        TC_010 = 0x509,
        /// <summary>
        /// TC_011 to TC_013 apply only when ISDU is supported. Without ISDU, a missing
        /// Configuration 1, 2 or 3 is not reported under these codes.
        /// </summary>
        [Description("The Test Configuration1 is mandatory if ISDU is supported.")]
        TC_011 = 0x50A,
        [Description("The Test Configuration2 is mandatory if ISDU is supported.")]
        TC_012 = 0x50B,
        [Description("The Test Configuration3 is mandatory if ISDU is supported.")]
        TC_013 = 0x50C,
        /// <summary>
        /// TC_014 requires at least one event trigger. TC_015 applies when the event mechanism is
        /// supported and makes Configuration 7 mandatory.
        /// </summary>
        [Description("There are no event triggers defined. At least one event trigger must be defined.")]
        TC_014 = 0x50D,
        [Description("The Test Configuration 7 is mandatory if the event mechanism is supported.")]
        TC_015 = 0x50E,
        /// <summary>
        /// TC_016 and TC_017 concern the variable a configuration uses. The length check compares
        /// the test value with the variable's own length, so 3 octets of test data against a
        /// 4-octet variable are reported.
        /// </summary>
        [Description("The variable used in the Config is not writable.")]
        TC_016 = 0x50F,
        [Description("The test value's length does not correspond with the length of the used variable.")]
        TC_017 = 0x510,
        /// <summary>
        /// An 8-bit unsigned integer limits Configuration 7's parameter to values 0 to 255.
        /// </summary>
        [Description("The parameter used for the Test Config 7 must be an 8bit unsigned integer.")]
        TC_018 = 0x511,
        [Description("The specified data for the Config2 must be less than 232 octet.")]
        TC_019 = 0x512,
        #endregion

        #region DeivceIdentity Issues
        /// <summary>
        /// Device identity codes start at 0x600 (1536). DI_001 covers a product id repeated across
        /// device variants, while DI_021 covers a variant with no product id at all.
        /// </summary>
        [Description("There are multiple device variants in the variant collection with the same product id.")]
        DI_001 = 0x600,
        /// <summary>
        /// Format and length of the product id have separate codes (DI_002 and DI_003), so one id
        /// can produce both.
        /// </summary>
        [Description("The Product Id does not match the given regular expression.")]
        DI_002 = 0x601,
        [Description("The Product Id's length exceeds the maximum allowed length.")]
        DI_003 = 0x602,
        [Description("The Device Symbol does not match the given regular expression")]
        DI_004 = 0x603,
        [Description("The Device Icon does not match the given regular expression")]
        DI_005 = 0x604,
        [Description("The device variant has no name given.")]
        DI_006 = 0x605,
        [Description("The device variant does not contain a description.")]
        DI_007 = 0x606,
        [Description("The Document info's version does not match with the specified regular expression.")]
        DI_008 = 0x607,
        /// <summary>
        /// DI_009 checks the format of the release date and DI_015 its value against the current
        /// day. A well-formed date from any earlier day passes DI_009 but falls under DI_015.
        /// </summary>
        [Description("The document info's release date does not matches with the specified regular expression.")]
        DI_009 = 0x608,
        [Description("The document info's copyright is empty.")]
        DI_010 = 0x609,
        /// <summary>
        /// DI_011 treats a missing vendor name and a missing vendor id as one finding. DI_024 is
        /// the narrower code for the vendor id alone.
        /// </summary>
        [Description("The vendor name or vendor id is not specified.")]
        DI_011 = 0x60A,
        [Description("The vendor name text length exceeds the maximum value allowed.")]
        DI_012 = 0x60B,
        [Description("The copyright text exceeds the maximum allowed length.")]
        DI_013 = 0x60C,
        [Description("The vendor logo does not match with the specified regular expression.")]
        DI_014 = 0x60D,
        [Description("The release date is not set to the current day.")]
        DI_015 = 0x60E,
        [Description("The vendor text is not specified.")]
        DI_016 = 0x60F,
        [Description("The vendor URL is not specified.")]
        DI_017 = 0x610,
        [Description("The device name is not specified.")]
        DI_018 = 0x611,
        [Description("The device family is not specified.")]
        DI_019 = 0x612,
        [Description("The document info's version is missing.")]
        DI_020 = 0x613,
        [Description("There is a device variant without product id.")]
        DI_021 = 0x614,
        /// <summary>
        /// The requirement begins once there is more than one device variant. With exactly one
        /// variant, V_ProductID is not demanded by this code, though DI_023 still requires at least
        /// one variant.
        /// </summary>
        [Description("There are multiple device variants defined, the standard variable 'V_ProductID' must be included.")]
        DI_022 = 0x615,
        [Description("At least one device variant must be defined.")]
        DI_023 = 0x616,
        [Description("The Vendor Id must be specified.")]
        DI_024 = 0x617,
        /// <summary>
        /// DI_025 to DI_028 cover the additional device id collection: at most 255 entries, no
        /// repeats, no zero, and not the device's own current id.
        /// </summary>
        [Description("The maximum number of additional device ids is 255.")]
        DI_025 = 0x618,
        [Description("The device id appears multiple times in the additional device id collection.")]
        DI_026 = 0x619,
        [Description("Zero is not a valid device id, can not be in the additional device id collection.")]
        DI_027 = 0x61A,
        [Description("The currently set device id can not be present in the additional device id collection.")]
        DI_028 = 0x61B,
        #endregion

        #region TextReference Issues
        /// <summary>
        /// Text reference codes start at 0x700 (1792). TR_001 and TR_002 concern the id's pattern
        /// and length, while TR_003 and TR_004 concern the length of the referenced text.
        /// </summary>
        [Description("The Text Reference's id does not match with the regular expression.")]
        TR_001 = 0x700,
        [Description("The TextId's length exceeds the maximum value allowed.")]
        TR_002 = 0x701,
        [Description("The referenced Text's length exceeds the maximum value allowed.")]
        TR_003 = 0x702,
        [Description("The description text's length exceeds the maximum length allowed.")]
        TR_004 = 0x703,
        #endregion

        #region Featurtes Issues
        /// <summary>
        /// Feature codes start at 0x800 (2048). FE_001 limits the number of implemented profiles
        /// and FE_002 forbids repeating a profile id.
        /// </summary>
        [Description("The number of implemented profile exceeds the maximum value allowed.")]
        FE_001 = 0x800,
        [Description("There are duplicated Profile Ids. The Ids must be unique.")]
        FE_002 = 0x801,
        [Description("SupportedAccessLocks - shall be present if the standard variable V_DeviceAccessLocks is supported.")]
        FE_003 = 0x802,
        /// <summary>
        /// FE_004 and FE_005 are worded as recommendations, not prohibitions, and differ only in
        /// which lock they name.
        /// </summary>
        [Description("According IO-Link Interface and System Specification Version 1.1.3, it is highly recommended, that parameter lock shall not be implemented in the devices.")]
        FE_004 = 0x803,
        [Description("According IO-Link Interface and System Specification Version 1.1.3, it is highly recommended, that dataStorage lock shall not be implemented in the devices.")]
        FE_005 = 0x804,
        /// <summary>
        /// 0x4000 is 16384 in decimal, the same number that BLOB_016 and FWDL_016 require in the
        /// profile characteristic.
        /// </summary>
        [Description("According IO-Link Interface and System Specification Version 1.1.3, Identification and Diagnosis profile (0x4000) is mandatory.")]
        FE_006 = 0x805,
        [Description("Already incorporated Function Classes by higher Profile ID shall not be listed in the Profile Characteristic.")]
        FE_007 = 0x806,
        #endregion

        #region Menu Issues
        /// <summary>
        /// Menu codes start at 0x900 (2304). ME_001 counts elements inside the menu collection,
        /// while ME_020, declared at the end of this block, counts the menus themselves.
        /// </summary>
        [Description("The elements inside the menu collection exceeds the allowed maximum.")]
        ME_001 = 0x900,
        [Description("There are duplicated Menu Ids. Menu Ids must always be unique.")]
        ME_002 = 0x901,
        [Description("There are menus defined which aren't referenced anywhere.")]
        ME_003 = 0x902,
        [Description("There are Menus without their Ids defined.")]
        ME_004 = 0x903,
        [Description("The menu id does not match with the specified regular expression.")]
        ME_005 = 0x904,
        [Description("There are empty Menus. Menus must contain at least one element.")]
        ME_006 = 0x905,
        /// <summary>
        /// A cross reference here means menus referring to one another. ME_008 separately limits
        /// how deep nesting may go.
        /// </summary>
        [Description("There are cross references between menus. Cross references are not allowed.")]
        ME_007 = 0x906,
        /// <summary>
        /// The stated maximum is three levels, so a fourth nested level is reported.
        /// </summary>
        [Description("The menu levels exceeds the allowed value (3 level).")]
        ME_008 = 0x907,
        [Description("The menu role does not have a referenced menu by the identification menu.")]
        ME_009 = 0x908,
        [Description("The menu in the menu role does not exists.")]
        ME_010 = 0x909,
        [Description("The menu references a sub-menu with empty id.")]
        ME_011 = 0x90A,
        [Description("The menu's item count exceeds the maximum allowed item count.")]
        ME_012 = 0x90B,
        /// <summary>
        /// ME_013 is 0x90C and ME_021 is the next value, 0x90D. The numbers in the names and the
        /// values are independent here; the values remain consecutive.
        /// </summary>
        [Description("The referenced menu id does not exist in the menu collection.")]
        ME_013 = 0x90C,
        [Description("The referenced parameter in the Observer menu has write access set.")]
        ME_021 = 0x90D,
        [Description("The Menu is empty. The Menu must contain at least one element.")]
        ME_022 = 0x90E,
        /// <summary>
        /// Button is limited to Boolean_t, UInteger_t and Integer_t. ME_042 is the general code for
        /// any display format that does not suit the referenced datatype.
        /// </summary>
        [Description("The display format 'Button' is only allowed for variable / record item with data type: Boolean_t, UInteger_t or Integer_t.")]
        ME_023 = 0x90F,
        [Description("The gradient and/or offset is not allowed to this type of data.")]
        ME_024 = 0x910,
        [Description("The unit code can't be used with the following datatype.")]
        ME_025 = 0x911,
        /// <summary>
        /// A subindex of zero is the only one accepted when the menu references an array. Any other
        /// subindex on an array falls under this code.
        /// </summary>
        [Description("An array cannot be referenced with subindex other than zero.")]
        ME_026 = 0x912,
        [Description("The referenced record item's variable should support individual subindex access.")]
        ME_027 = 0x913,
        [Description("The referenced subindex does not exist.")]
        ME_028 = 0x914,
        [Description("The referenced parameter does not exist.")]
        ME_029 = 0x915,
        [Description("The referenced parameter has empty Id.")]
        ME_030 = 0x916,
        [Description("The Button has an invalid value set.")]
        ME_031 = 0x917,
        /// <summary>
        /// ME_032, ME_038 and ME_043 all concern write-only access. A Button needs write-only both
        /// as the menu's restriction and on the referenced item, while ME_043 covers references
        /// where write-only should not be set.
        /// </summary>
        [Description("The applied access right restriction is invalid, the display format 'Button' can only be applied to write-only rights.")]
        ME_032 = 0x918,
        [Description("The referenced process data input / output id does not exist in the process data collection as a process data input or output element.")]
        ME_033 = 0x919,
        [Description("The ProcessData reference has a duplicated Id.")]
        ME_034 = 0x91A,
        /// <summary>
        /// ME_035 is raised when the process data collection has no elements at all. ME_033 is for
        /// a reference to an id that is missing from a non-empty collection.
        /// </summary>
        [Description("Process data reference can not be defined, the process data collection is empty.")]
        ME_035 = 0x91B,
        [Description("The Subindex is set to a Simple Datatype.")]
        ME_036 = 0x91C,
        [Description("The defined access right restriction is invalid according to the referenced variable / record item.")]
        ME_037 = 0x91D,
        [Description("The referenced variable / record item must have write - only access right when the display format 'Button' is used.")]
        ME_038 = 0x91E,
        [Description("Invalid UnitCode given.")]
        ME_039 = 0x91F,
        [Description("Invalid Condition set.")]
        ME_040 = 0x920,
        [Description("Records should have subindex access turned on.")]
        ME_041 = 0x921,
        [Description("The used display format is invalid according to the data type of the parameter / record item.")]
        ME_042 = 0x922,
        [Description("The access right restriction should not be set to write-only for the referenced variable  / record item.")]
        ME_043 = 0x923,
        /// <summary>
        /// The message lists four system commands, 128 to 131. Buttons for these omit
        /// ActionStartedMessages, and ME_045 requires a Description element for the same four.
        /// </summary>
        [Description("ActionStartedMessages shall be omitted for buttons referencing the System Command: Device Reset (128) or Application Reset (129) or Restore Factory Settings (130) or Back-to-Box (131).")]
        ME_044 = 0x924,
        [Description("The Description element is mandatory for System Commands (128, 129, 130 and 131) and it must follow the value defined in the file: IODD-SystemCommandDefinitions_V113.xml.")]
        ME_045 = 0x925,
        [Description("IODD Menu shall not contain reference to V_DeviceAccessLocks subindex=1 (Parameter Access Lock).")]
        ME_046 = 0x926,
        [Description("IODD Menu shall not contain reference to V_DeviceAccessLocks subindex=1 (Data Storage Lock).")]
        ME_047 = 0x927,
        /// <summary>
        /// This finding combines several conditions: read-write access, not excluded from data
        /// storage, and then either unused in the specialist role or restricted to read-only.
        /// </summary>
        [Description("Standard Variable 'V_DeviceAccessLocks' with read-write access right and not excluded from data storage is not used in specialist role or has access right restriction read-only.")]
        ME_048 = 0x928,
        /// <summary>
        /// ME_020 is declared after ME_048 and holds 0x929, one above ME_048's 0x928.
        /// Enum.GetValues sorts by value, so ME_020 also comes last in this block when listed.
        /// </summary>
        [Description("The number of defined menus exceeds the allowed maximum.")]
        ME_020 = 0x929,

        #endregion

        #region Variable Issues
        /// <summary>
        /// Variable codes start at 0x1000, which is 4096. Block values jump from 0x9xx straight to
        /// 0x1000, so the hex digits of each block read like group numbers 10, 11 and so on, up to
        /// 0x1800 for group 18.
        /// </summary>
        [Description("There are multiple Variables with the same index. Indexes must be unique within the Variable Collection.")]
        VAR_001 = 0x1000,
        [Description("The number of defined variables exceeds the allowed maximum.")]
        VAR_002 = 0x1001,
        [Description("The variable id is defined more than once.")]
        VAR_003 = 0x1002,
        [Description("The name for the variable is missing.")]
        VAR_004 = 0x1003,
        [Description("The description for the variable is missing.")]
        VAR_005 = 0x1004,
        /// <summary>
        /// VAR_006 names the profile-reserved index range and VAR_016 the generally reserved one.
        /// VAR_054 and VAR_055 later list the actual bounds.
        /// </summary>
        [Description("The Variable is defined in the reserved index range for profile.")]
        VAR_006 = 0x1005,
        /// <summary>
        /// VAR_007 to VAR_009 tie flags to access: Dynamic needs read, modifies-other-variables
        /// needs write, and exclusion from data storage needs both.
        /// </summary>
        [Description("The Dynamic attribute should not be set if the variable is not readable.")]
        VAR_007 = 0x1006,
        [Description("The 'Modifies other variables' attribute should not set if the variable is not writable.")]
        VAR_008 = 0x1007,
        [Description("The 'Excluded from data storage' attribute should not set if the variable is not readable and writable.")]
        VAR_009 = 0x1008,
        [Description("The Variable Collection is empty.")]
        VAR_010 = 0x1009,
        /// <summary>
        /// Both direct parameter pages are always expected. VAR_017 limits a device without ISDU to
        /// these two, and VAR_059 and SFT_004 advise against page 2.
        /// </summary>
        [Description("The Direct Parameters Page 1 and Direct Parameters Page 2 must be always added")]
        VAR_011 = 0x100A,
        [Description("Illegal use of the excluded from data storage flag in case of standard variable")]
        VAR_012 = 0x100B,
        [Description("The Variable's id is not specified.")]
        VAR_013 = 0x100C,
        [Description("The Variable's id does not match with the defined regular expression.")]
        VAR_014 = 0x100D,
        [Description("The Variable's id length exceeds the maximum allowed.")]
        VAR_015 = 0x100E,
        [Description("The variable is defined in the reserved index range.")]
        VAR_016 = 0x100F,
        [Description("Only the Direct Parameters Page 1 and Direct Parameters Page 2 variables are allowed if ISDU is not supported")]
        VAR_017 = 0x1010,
        /// <summary>
        /// VAR_018 applies when the restriction exceeds the datatype's length and VAR_020 when it
        /// equals it, so only a strictly smaller value passes both. For a 32-octet string, 32 and
        /// 40 are reported but 20 is not.
        /// </summary>
        [Description("The Fixed length restriction is greater than the fixed length defined by the variable.")]
        VAR_018 = 0x1011,
        /// <summary>
        /// This code adds a lower bound for one named variable. V_ApplicationSpecificTag needs a
        /// fixed length restriction of at least 16 octets.
        /// </summary>
        [Description("The Fixed length restriction is less than 16 octet for the variable: V_ApplicationSpecificTag.")]
        VAR_019 = 0x1012,
        [Description("The Fixed length restriction is equal to the length of the parameter's data type, the fixed length restriction definition is redundant.")]
        VAR_020 = 0x1013,
        /// <summary>
        /// V_ProductName here and V_SystemCommand in VAR_062 are both mandatory only when ISDU is
        /// supported.
        /// </summary>
        [Description("The Variable 'V_ProductName' is mandatory for devices with ISDU support.")]
        VAR_021 = 0x1014,
        [Description("The Datatype referenced by the variable does not exists in the data type collection.")]
        VAR_022 = 0x1015,
        [Description("The V_ProcessDataInput/V_ProcessDataOutput is set but the ProcessDataCollection is empty.")]
        VAR_023 = 0x1016,
        [Description("The Fixed length restriction is set to the wrong datatype.")]
        VAR_024 = 0x1017,
        [Description("There are multiple elements with the same subindex. Subindexes shall be unique within the Variable.")]
        VAR_025 = 0x1018,
        [Description("The Record has no additional information set.")]
        VAR_026 = 0x1019,
        [Description("The attributes: StdSingleValueRef, SingleValue, ValueRange are invalidly set.")]
        VAR_027 = 0x101A,
        [Description("There is a Reference to a non existing SingleValue.")]
        VAR_028 = 0x101B,
        [Description("Value is out of byte range.")]
        VAR_029 = 0x101C,
        [Description("The subindex reference is invalid.")]
        VAR_030 = 0x101D,
        [Description("An invalid default value is set.")]
        VAR_031 = 0x101E,
        /// <summary>
        /// The direct parameter must be a record, and VAR_033 caps that record at 128 bits, which
        /// is 16 octets.
        /// </summary>
        [Description("The direct parameter shall be of datatype record.")]
        VAR_032 = 0x101F,
        [Description("The direct parameter's record cannot be larger than 128 bits.")]
        VAR_033 = 0x1020,
        /// <summary>
        /// The overlay belongs only to devices without ISDU. VAR_053 and VAR_057 further require it
        /// to be Record_t with subindex access supported.
        /// </summary>
        [Description("The DirectParameterOverlay should be used only if the ISDU is not supported.")]
        VAR_034 = 0x1021,
        [Description("Invalid default value for the 'Boolean' data type.")]
        VAR_035 = 0x1022,
        [Description("Single value(s) is / are defined for the 'Boolean' data type, the default value must exits as a single value.")]
        VAR_036 = 0x1023,
        /// <summary>
        /// Default-value checks are split by datatype. UInteger and Integer each have three codes:
        /// unparsable, out of range, and matching no SingleValue or ValueRange. Float32 has only
        /// the first and third of these.
        /// </summary>
        [Description("Invalid default value for the 'UInteger' data type.")]
        VAR_037 = 0x1024,
        [Description("The default value for the 'UInteger' data type is out of the defined value range.")]
        VAR_038 = 0x1025,
        /// <summary>
        /// Example: for a UInteger with SingleValue 0 and ValueRange 10..20, a default of 15 or 0
        /// passes, while 5 is reported.
        /// </summary>
        [Description("The data type 'UInteger' defines single value(s) and / or value ranges(s) the defined default value is not a single value and is not in a valid value range.")]
        VAR_039 = 0x1026,
        [Description("Invalid default value for the 'Integer' data type.")]
        VAR_040 = 0x1027,
        [Description("The default value for the 'Integer' data type is out of the defined value range.")]
        VAR_041 = 0x1028,
        [Description("The data type 'Integer' defines single value(s) and / or value ranges(s) the defined default value is not a single value and is not in a valid value range.")]
        VAR_042 = 0x1029,
        [Description("Invalid default value for the 'Float32' data type.")]
        VAR_043 = 0x102A,
        [Description("The data type 'Float32' defines single value(s) and / or value ranges(s) the defined default value is not a single value and is not in a valid value range.")]
        VAR_044 = 0x102B,
        /// <summary>
        /// String defaults are measured against the datatype's maximum length. VAR_060 is a
        /// separate code for exceeding the maximum string length in general.
        /// </summary>
        [Description("The default value for the 'String' data type exceeds the maximum length defined by the data type.")]
        VAR_045 = 0x102C,
        [Description("The default value for the 'Time' data type does not follow the regular expression.")]
        VAR_046 = 0x102D,
        [Description("The default value for the 'TimeSpan' data type does not follow the regular expression.")]
        VAR_047 = 0x102E,
        [Description("Invalid default value for the 'OctetString' data type.")]
        VAR_048 = 0x102F,
        /// <summary>
        /// The OctetString default must be exactly the fixed length, not merely within it. With a
        /// fixed length of 4, both 3 and 5 octets are reported.
        /// </summary>
        [Description("The default value for the 'OctetString' data type is not equal to the fixed length defined by the data type.")]
        VAR_049 = 0x1030,
        [Description("The default value contains invalid characters according to the set encoding.")]
        VAR_050 = 0x1031,
        [Description("The reserved Id of an StdVariable is used as a normal variable.")]
        VAR_051 = 0x1032,
        [Description("The default value is invalidly set to a reference of the V_ProcessDataInput/Output.")]
        VAR_052 = 0x1033,
        [Description("The DirectParameterOverlay shall be Record_t.")]
        VAR_053 = 0x1034,
        /// <summary>
        /// The listed ranges are 2–63, 255 alone, and 16384–65535. The profile ranges in VAR_055,
        /// 49–63 and 16384–20479, lie inside them, so an index such as 50 is in both sets.
        /// </summary>
        [Description("The variable's index is in not allowed range [(2-63), (255-255), (16384-65535)].")]
        VAR_054 = 0x1035,
        [Description("The variable's index is in a reserved range for profiles [(49 - 63), (16384-20479)].")]
        VAR_055 = 0x1036,
        [Description("The RecordItemInfo referring a non existing recordItem.")]
        VAR_056 = 0x1037,
        [Description("The DirectParameterOverlay must have the subindexAccessSupported flag set to true.")]
        VAR_057 = 0x1038,
        [Description("For record and array data type the write-only access right is not permitted.")]
        VAR_058 = 0x1039,
        [Description("It is recommended not to use the variable 'V_DirectParameters_2'.")]
        VAR_059 = 0x103A,
        [Description("The default value's length exceeds the maximum allowed string length.")]
        VAR_060 = 0x103B,
        /// <summary>
        /// The text holds a {0} composite-format placeholder. It stays literal unless it is passed
        /// through string.Format with an argument such as the default value.
        /// </summary>
        [Description("The default value ({0}) defined for the 'V_ProductID' is not found in the device variant collection.")]
        VAR_061 = 0x103C,
        [Description("The Variable 'V_SystemCommand' is mandatory for devices with ISDU support.")]
        VAR_062 = 0x103D,
        #endregion 

        #region External Check
        /// <summary>
        /// External check codes start at 0x1100 (4352). EXT_001 and EXT_002 concern the mapping
        /// between text ids and texts across languages.
        /// </summary>
        [Description("There is no translation for a TextId.")]
        EXT_001 = 0x1100,
        [Description("The same text appears with multiple text ids.")]
        EXT_002 = 0x1101,
        /// <summary>
        /// The message requires English as the primary language, shown by the attribute xml:lang
        /// with value "en".
        /// </summary>
        [Description("The primary language shall be English (the attribute xml:lang shall have the value “en”) ")]
        EXT_003 = 0x1102,
        EXT_004 = 0x1103,
        #endregion

        #region Safety Issues
        /// <summary>
        /// Every safety message starts with the literal text "[Safety]", so these findings can be
        /// told apart by their text as well as by the 0x12xx value.
        /// </summary>
        [Description("[Safety] The variable id does not follow the naming convention required by the safety specification.")]
        SFT_001 = 0x1200,
        [Description("[Safety] The process data in or out element must be type of Record_t.")]
        SFT_002 = 0x1201,
        [Description("[Safety] Parameters with read / write access right should have a default value.")]
        SFT_003 = 0x1202,
        [Description("[Safety] The direct parameter page 2 should not be included.")]
        SFT_004 = 0x1203,
        [Description("[Safety] The standard variable is mandatory.")]
        SFT_005 = 0x1204,
        [Description("[Safety] The restore factory settings system command is mandatory.")]
        SFT_006 = 0x1205,
        /// <summary>
        /// 0x4200..0x42FF is 16896 to 17151 in decimal, 256 indices in all.
        /// </summary>
        [Description("[Safety] The safety parameter(s) (V_SFP_) should be in range 0x4200..0x42FF.")]
        SFT_007 = 0x1206,
        /// <summary>
        /// Only a single process data definition is accepted here. In a non-safety IODD, multiple
        /// definitions are instead governed by PD_006 and PD_008.
        /// </summary>
        [Description("[Safety] Multiple process data definitions are not allowed for safety IODDs.")]
        SFT_008 = 0x1207,

        #endregion

        #region IOLinkInterface Issues
        /// <summary>
        /// Interface codes start at 0x1300 (4864). COM_001 to COM_005 tie connections to device
        /// variants by product id: at least one, no repeats within or across connections, and only
        /// existing ids.
        /// </summary>
        [Description("There is no connection defined for the device variant.")]
        COM_001 = 0x1300,
        [Description("The connection does not have a single product id referenced.")]
        COM_002 = 0x1301,
        [Description("A product id occurs multiple time in the connection.")]
        COM_003 = 0x1302,
        [Description("A product id occurs multiple time across the defined connections.")]
        COM_004 = 0x1303,
        [Description("The connection references a not existing product id.")]
        COM_005 = 0x1304,
        [Description("If the connection's type is OtherConnection the description must be specified.")]
        COM_006 = 0x1305,
        [Description("The connection's description is not specified.")]
        COM_007 = 0x1306,
        [Description("The connection's symbol name does not matches with the specified regular expression.")]
        COM_008 = 0x1307,
        /// <summary>
        /// COM_009 to COM_011 each name one of the three wire functions a connection must include:
        /// C/Q, L+ and L-. COM_012 and COM_013 forbid repeating a function or a color.
        /// </summary>
        [Description("The connection type does not contain wire with function: C/Q")]
        COM_009 = 0x1308,
        [Description("The connection type does not contain wire with function: L+")]
        COM_010 = 0x1309,
        [Description("The connection type does not contain wire with function: L-")]
        COM_011 = 0x130A,
        [Description("There are duplicated functions (for wires) in the connection.")]
        COM_012 = 0x130B,
        [Description("There are duplicated colors (for wires) in the connection.")]
        COM_013 = 0x130C,
        [Description("The name for the wire must be specified.")]
        COM_014 = 0x130D,
        /// <summary>
        /// COM_015 to COM_024 fix function and color per wire: Wire1 L+ brown, Wire2 NC or Other
        /// white, Wire3 L- blue, Wire4 C/Q black, Wire5 NC or N24. COM_025 and COM_026 give Wire2
        /// its M12-5 variant.
        /// </summary>
        [Description("The WIRE1's function must be L+.")]
        COM_015 = 0x130E,
        [Description("The WIRE1's color must be brown.")]
        COM_016 = 0x130F,
        [Description("The name is not allowed for the wire.")]
        COM_017 = 0x1310,
        [Description("The wire's (Wire2) function must be NC (Not Connected) or Other.")]
        COM_018 = 0x1311,
        [Description("The wire's (Wire2) color must be white (WH).")]
        COM_019 = 0x1312,
        [Description("The wire's (Wire3) function must be L-.")]
        COM_020 = 0x1313,
        [Description("The wire's (Wire3) color must be blue (BU).")]
        COM_021 = 0x1314,
        [Description("The wire's (Wire4) function must be C/Q.")]
        COM_022 = 0x1315,
        [Description("The wire's (Wire4) color must be black (BK).")]
        COM_023 = 0x1316,
        [Description("The wire's (Wire5) function must be NC (Not Connected) or N24.")]
        COM_024 = 0x1317,
        [Description("The wire's (Wire2 - M12-5Connection) function must be NC (Not Connected) or Other or P24.")]
        COM_025 = 0x1318,
        [Description("The wire's (Wire2 - M12-5Connection) color must be white (WH) if the function is I/Q.")]
        COM_026 = 0x1319,
        [Description("The wire is not allowed for this communication type.")]
        COM_027 = 0x131A,
        /// <summary>
        /// COM_028 compares the cycle time with the minimum derived for the M-sequence type, and
        /// COM_029 and COM_030 with fixed lower and upper limits. COM_033 is advisory only.
        /// </summary>
        [Description("The specified cycle time is shorter than the shortest possible cycle time calculated for the actual M-sequence Type.")]
        COM_028 = 0x131B,
        [Description("The specified cycle time is shorter than the shortest possible minimum cycle time.")]
        COM_029 = 0x131C,
        [Description("The specified cycle time is longer than the longest possible minimum cycle time.")]
        COM_030 = 0x131D,
        [Description("Invalid process data configuration according to the used M-sequence Type.")]
        COM_031 = 0x131E,
        [Description("The specified minimum cycle time could be shorter.")]
        COM_033 = 0x131F,
        /// <summary>
        /// COM_034 and COM_039 give the same TYPE_0 advice, one for OPERATE mode and one for
        /// PREOPERATE mode.
        /// </summary>
        [Description("It is highly recommended for Devices not to use TYPE_0 in OPERATE mode.")]
        COM_034 = 0x1320,
        [Description("Interleaved OPERATE M-sequence mode type is for legacy Devices only.")]
        COM_035 = 0x1321,
        [Description("The IO-Link Wireless Revision is mandatory.")]
        COM_036 = 0x1322,
        [Description("The Document IO-Link Wireless Revision does not match with the specified regular expression.")]
        COM_037 = 0x1323,
        [Description("The specified maximum TX power is invalid.")]
        COM_038 = 0x1324,
        [Description("It is highly recommended for Devices not to use TYPE_0 in PREOPERATE mode.")]
        COM_039 = 0x1325,
        /// <summary>
        /// A wireless bridge must use OtherConnection, and COM_006 then requires a description for
        /// it. COM_041 adds that no wires with function and color should be defined under the
        /// wireless profile.
        /// </summary>
        [Description("The defined connection type for wireless (Bridge) Device must be 'OtherConnection'.")]
        COM_040 = 0x1326,
        [Description("Wires with specific function and color should not be defined when wireless profile is used.")]
        COM_041 = 0x1327,
        [Description("Invalid minimum cycle time specified according to the range.")]
        COM_042 = 0x1328,
        #endregion

        #region Process Data
        /// <summary>
        /// Process data codes start at 0x1400 (5120). PD_001 and PD_002 bound the collection's size
        /// from below and above.
        /// </summary>
        [Description("The Process Data Collection is empty.")]
        PD_001 = 0x1400,
        [Description("The Process Data Collection's elements exceed the maximum limit.")]
        PD_002 = 0x1401,
        [Description("There are multiple process data elements with the same Id.")]
        PD_003 = 0x1402,
        [Description("The process data Id does not match it's regular expression.")]
        PD_004 = 0x1403,
        [Description("The process data Id is empty.")]
        PD_005 = 0x1404,
        /// <summary>
        /// PD_006 and PD_008 are two sides of one rule: with several process data elements each
        /// needs a condition, and with exactly one it must have none.
        /// </summary>
        [Description("The Process Data must contain a condition element when there are multiple process data defined.")]
        PD_006 = 0x1405,
        [Description("The Process Data must have equal variableId and Subindex.")]
        PD_007 = 0x1406,
        [Description("The Process Data cannot have condition element if there is only one process data is set.")]
        PD_008 = 0x1407,
        [Description("The Process Data collection cannot have elements with the same value.")]
        PD_009 = 0x1408,
        /// <summary>
        /// For example, two elements with input lengths of 16 and 24 bits are inconsistent even if
        /// each is valid on its own.
        /// </summary>
        [Description("Inconsistency between process data elements. If multiple process data elements are defined, the input data length (also the output data length) must be the same for all defined element.")]
        PD_010 = 0x1409,
        [Description("The Process Data condition must have the variableId element set.")]
        PD_011 = 0x140A,
        /// <summary>
        /// The accepted types differ by target. A condition on a variable may use Record_t, but a
        /// condition on a record item may not.
        /// </summary>
        [Description("The Process Data condition's recordItem's datatype must be of Boolean_t or Integer_t or UInteger_t.")]
        PD_012 = 0x140B,
        [Description("The Process Data condition's variable's datatype must be of Boolean_t or Integer_t or UInteger_t or Record_t.")]
        PD_013 = 0x140C,
        [Description("The Process Data condition's variable's datatype must have the default value set.")]
        PD_014 = 0x140D,
        [Description("The Process Data condition's value is not set.")]
        PD_016 = 0x140E,
        [Description("The Process Data condition's Id is not set.")]
        PD_017 = 0x140F,
        /// <summary>
        /// PD_018 to PD_020 go from absent to out of range to mismatched: the bitLength is first
        /// required, then bounded, then compared with the record's own bitLength.
        /// </summary>
        [Description("The Process DataInOut bitLength is not set.")]
        PD_018 = 0x1410,
        [Description("The Process DataInOut bitLength is out of range.")]
        PD_019 = 0x1411,
        [Description("The Process DataInOut bitLength is not equal to the record's bitLength.")]
        PD_020 = 0x1412,
        [Description("The Process DataInOut name is not set.")]
        PD_021 = 0x1413,
        /// <summary>
        /// PD_022 and PD_023 split the M-sequence definition into not allowed and mandatory,
        /// depending on context. PD_024 bounds its value.
        /// </summary>
        [Description("The M-Sequence process data input/output definition is not allowed here.")]
        PD_022 = 0x1414,
        [Description("The M-Sequence process data input/output definition is mandatory.")]
        PD_023 = 0x1415,
        [Description("The M-Sequence process data input/output is out of range.")]
        PD_024 = 0x1416,
        [Description("The condition element is set to an invalid type.")]
        PD_025 = 0x1417,
        PD_026 = 0x1418,
        [Description("The process data input or output data type is not found.")]
        PD_027 = 0x1419,
        /// <summary>
        /// PD_028 and PD_029 carry identical text, so only the member value tells which of the two
        /// was raised.
        /// </summary>
        [Description("Multiple process data elements has the same condition (variable id, subindex and value).")]
        PD_028 = 0x141A,
        [Description("Multiple process data elements has the same condition (variable id, subindex and value).")]
        PD_029 = 0x141B,
        #endregion

        #region Condition
        /// <summary>
        /// Condition codes start at 0x1500 (5376). CON_001 covers a missing value, and CON_002 to
        /// CON_004 cover values that fail the limits.
        /// </summary>
        [Description("The condition value is not specified.")]
        CON_001 = 0x1500,
        /// <summary>
        /// The stated span is 0 to 255: 255 is accepted and 256 is not.
        /// </summary>
        [Description("The condition value can only hold values between 0..255.")]
        CON_002 = 0x1501,
        [Description("The condition value is out of the defined range by the data type.")]
        CON_003 = 0x1502,
        /// <summary>
        /// The value is reported only when both tests fail, lying outside the range and also not
        /// being a SingleValue. A value listed as a SingleValue therefore passes even outside the
        /// range.
        /// </summary>
        [Description("The condition value is outside of the value range of the data type and does not appear as a single value.")]
        CON_004 = 0x1503,
        /// <summary>
        /// Only Integer, UInteger and Boolean are accepted. CON_010 separately names arrays.
        /// </summary>
        [Description("The variable used as condition must be type of Integer, UInteger or Boolean.")]
        CON_005 = 0x1504,
        [Description("The variable id is mandatory for the condition element.")]
        CON_006 = 0x1505,
        [Description("The referenced variable by the condition does not exist.")]
        CON_007 = 0x1506,
        /// <summary>
        /// Subindex use must match the datatype. A record needs one (CON_008) and a simple type
        /// must not have one (CON_009).
        /// </summary>
        [Description("The variable used as condition is record but the subindex is not given.")]
        CON_008 = 0x1507,
        [Description("Illegal use of subindex in the condition, the variable's data type is not complex.")]
        CON_009 = 0x1508,
        [Description("The referenced variable's data type is array type which cannot be used as condition.")]
        CON_010 = 0x1509,
        /// <summary>
        /// Even with a correct subindex, a record item can serve as a condition only when the
        /// variable's subindex access flag is true.
        /// </summary>
        [Description("The Variable's record item is used as a condition but the subindex access supported flag is set to false. ")]
        CON_011 = 0x150A,
        [Description("The subindex used in the condition element does not exists within the variable.")]
        CON_012 = 0x150B,
        #endregion

        #region WirelessProfile
        /// <summary>
        /// Wireless profile codes start at 0x1600 (5632). WIR_001 is the general missing-parameter
        /// code, while WIR_013 to WIR_018 and WIR_020 each name one parameter.
        /// </summary>
        [Description("Mandatory parameter for the wireless profile is missing.")]
        WIR_001 = 0x1600,
        [Description("The definition of the parameter 'WDeviceMode' is invalid.")]
        WIR_002 = 0x1601,
        [Description("The definition of the parameter 'WirelessSystemMgmt' is invalid.")]
        WIR_003 = 0x1602,
        [Description("The definition of the parameter 'WirelessSystemCfg' is invalid.")]
        WIR_004 = 0x1603,
        [Description("The definition of the parameter 'WirelessQuality' is invalid.")]
        WIR_005 = 0x1604,
        [Description("The definition of the parameter 'WBridgeInfo' is invalid.")]
        WIR_006 = 0x1605,
        [Description("The definition of the parameter 'WRadioInfo' is invalid.")]
        WIR_007 = 0x1606,
        /// <summary>
        /// 0x5006 is 20486 in decimal. The message reserves this index for the wireless system.
        /// </summary>
        [Description("The index: 0x5006 ('AdaptiveHopTable') is used by wireless system and shall not be used in the IODD.")]
        WIR_008 = 0x1607,
        /// <summary>
        /// WIR_009 to WIR_012 pair mandatory with only-permitted rules. WirelessQuality (0x5003,
        /// 20483) belongs to low power devices and WBridgeInfo (0x5004, 20484) to bridge devices;
        /// each is required for its kind and reported on the other kind.
        /// </summary>
        [Description("The parameter 'WirelessQuality' (0x5003) is mandatory for low power wireless Device.")]
        WIR_009 = 0x1608,
        [Description("The parameter 'WirelessQuality' (0x5003) is only permitted for low power wireless Device.")]
        WIR_010 = 0x1609,
        [Description("The parameter 'WBridgeInfo' (0x5004) is mandatory for wireless bridge Device.")]
        WIR_011 = 0x160A,
        [Description("The parameter 'WBridgeInfo' (0x5004) is only permitted for wireless bridge Device.")]
        WIR_012 = 0x160B,
        [Description("Mandatory parameter ('System Command') for the wireless profile is missing.")]
        WIR_013 = 0x160C,
        [Description("Mandatory parameter ('Serial Number') for the wireless profile is missing.")]
        WIR_014 = 0x160D,
        [Description("Mandatory parameter ('WDeviceMode') for the wireless profile is missing.")]
        WIR_015 = 0x160E,
        [Description("Mandatory parameter ('WirelessSystemMgmt') for the wireless profile is missing.")]
        WIR_016 = 0x160F,
        [Description("Mandatory parameter ('WirelessSystemCfg') for the wireless profile is missing.")]
        WIR_017 = 0x1610,
        [Description("Mandatory parameter ('WRadioInfo') for the wireless profile is missing.")]
        WIR_018 = 0x1611,
        /// <summary>
        /// The process data collection should be empty for a Wireless Bridge. This contrasts with
        /// PD_001, which reports an empty collection.
        /// </summary>
        [Description("Process data collection should be empty, process data is not relevant for Wireless Bridge.")]
        WIR_019 = 0x1612,
        [Description("Mandatory parameter ('WCycleTime') for the wireless profile is missing.")]
        WIR_020 = 0x1613,
        /// <summary>
        /// WIR_020 reports a missing WCycleTime and WIR_021 a wrongly defined one. The same
        /// missing/invalid split runs through the other wireless parameters.
        /// </summary>
        [Description("The definition of the parameter 'WCycleTime' is invalid.")]
        WIR_021 = 0x1614,
        #endregion

        #region BLOB
        /// <summary>
        /// BLOB codes start at 0x1700 (5888). BLOB_001 and BLOB_017 mirror each other: the profile
        /// requires V_BLOB_ID, and V_BLOB_ID at index 49 without the profile is also reported.
        /// </summary>
        [Description("The parameter 'V_BLOB_ID' is required when the BLOB profile is supported.")]
        BLOB_001 = 0x1700,
        [Description("The 'V_BLOB_ID' variable has invalid index value.")]
        BLOB_002 = 0x1701,
        [Description("The 'V_BLOB_ID' variable has invalid access right restriction set.")]
        BLOB_003 = 0x1702,
        [Description("The 'V_BLOB_ID' variable has invalid data type set.")]
        BLOB_004 = 0x1703,
        [Description("The 'V_BLOB_ID' variable has invalid bit length set. ")]
        BLOB_005 = 0x1704,
        /// <summary>
        /// For V_BLOB_ID's SingleValues, value 0 is mandatory, with text id TN_BLOB_ID_Idle and a
        /// fixed name. Value 1 is forbidden, and every text id must start with TN_BLOB_ID_.
        /// </summary>
        [Description("The 'V_BLOB_ID' variable has an invalid single value set.")]
        BLOB_006 = 0x1705,
        [Description("The 'V_BLOB_ID' variable has an invalid single value set. the single value '0' must have the text id: 'TN_BLOB_ID_Idle'.")]
        BLOB_007 = 0x1706,
        [Description("The 'V_BLOB_ID' variable's single value: '0' (TN_BLOB_ID_Idle) must have the name: 'Idle, no BLOB transfer active'.")]
        BLOB_008 = 0x1707,
        [Description("The single values defined for 'V_BLOB_ID' must have a text id that start with 'TN_BLOB_ID_'.")]
        BLOB_009 = 0x1708,
        [Description("The value '1' can not appear as a single value in the 'V_BLOB_ID' variable.")]
        BLOB_010 = 0x1709,
        [Description("The value '0' must be defined as a single value in the 'V_BLOB_ID' variable.")]
        BLOB_011 = 0x170A,
        /// <summary>
        /// BLOB_012 and BLOB_013 fix both the text id and the resolved name of the parameter
        /// itself, so a correct id with different text is still reported.
        /// </summary>
        [Description("The V_BLOB_ID parameter's name's text id is set to an invalid value. It must be set to 'TN_BLOB_ID'.")]
        BLOB_012 = 0x170B,
        [Description("The 'V_BLOB_ID' parameter's name must be set to: 'ID of BLOB that is currently transferred'.")]
        BLOB_013 = 0x170C,
        [Description("The variable 'V_BLOB_ID' can not appear in a menu.")]
        BLOB_014 = 0x170D,
        /// <summary>
        /// Index 50 is the BLOB channel's index, and it lies inside the profile-reserved 49–63
        /// range named by VAR_055.
        /// </summary>
        [Description("The variable BLOB_CHANNEL (index: 50) exist, can not be present in the IODD.")]
        BLOB_015 = 0x170E,
        /// <summary>
        /// 16384 is 0x4000, the same number FE_006 names in hex.
        /// </summary>
        [Description("The Profile Characteristic does not contain the 16384 value. The value is mandatory.")]
        BLOB_016 = 0x170F,
        [Description("The parameter 'V_BLOB_ID' (index: 49) is defined but the BLOB profile is not supported.")]
        BLOB_017 = 0x1710,
        #endregion

        #region FirmwareDownload
        /// <summary>
        /// Firmware download codes start at 0x1800 (6144), the highest block. FWDL_001 to FWDL_004
        /// concern the System Command variable and the specific command it must contain.
        /// </summary>
        [Description("The 'System Command' standard variable is mandatory when firmware download profile is supported.")]
        FWDL_001 = 0x1800,
        [Description("The system command must have the specified text id.")]
        FWDL_002 = 0x1801,
        [Description("It is mandatory to add the specified system command if firmware download profile is supported.")]
        FWDL_003 = 0x1802,
        [Description("The system command must have the specified name.")]
        FWDL_004 = 0x1803,
        /// <summary>
        /// FWDL_005 to FWDL_012 each check one property of the mandatory firmware download
        /// variable: id, access right, datatype, encoding, fixed length, bit length, name text id
        /// and name.
        /// </summary>
        [Description("The mandatory firmware download variable has invalid id.")]
        FWDL_005 = 0x1804,
        [Description("The mandatory firmware download variable's access right is invalid.")]
        FWDL_006 = 0x1805,
        [Description("The mandatory firmware download variable's data type is invalid.")]
        FWDL_007 = 0x1806,
        [Description("The mandatory firmware download has invalid string encoding set.")]
        FWDL_008 = 0x1807,
        [Description("The mandatory firmware download's data type has invalid fixed length set.")]
        FWDL_009 = 0x1808,
        [Description("The mandatory firmware download's data type has invalid bit length set.")]
        FWDL_010 = 0x1809,
        [Description("The used text id for the mandatory firmware download parameter's name is invalid.")]
        FWDL_011 = 0x180A,
        [Description("The used name is invalid for the mandatory firmware download parameter.")]
        FWDL_012 = 0x180B,
        [Description("The variable is mandatory for the firmware download profile.")]
        FWDL_013 = 0x180C,
        [Description("")]
        FWDL_014 = 0x180D,
        /// <summary>
        /// System commands 80 to 83 may not appear as menu buttons. FWDL_018 additionally forbids
        /// defining command 83 at all.
        /// </summary>
        [Description("The system command: 80 (BM_UNLOCK_S), 81 (BM_UNLOCK_F), 82 (BM_UNLOCK_S) and 83 (BM_ACTIVATE) can not appear in the menu collection as button.")]
        FWDL_015 = 0x180E,
        /// <summary>
        /// The same 16384 (0x4000) requirement appears in BLOB_016, here conditioned on firmware
        /// download support.
        /// </summary>
        [Description("The profile characteristic does not contain the 16384 value. The value is mandatory when firmware download profile is supported.")]
        FWDL_016 = 0x180F,
        [Description("The identification menu used in the Specialist Role must reference the variable: 'V_HW_ID_Key'.")]
        FWDL_017 = 0x1810,
        /// <summary>
        /// FWDL_018, at 0x1811 (6161), is the highest value in the enumeration. The firmware
        /// download block uses 18 of its 256 codes.
        /// </summary>
        [Description("The definition of system command: 83 (BM_ACTIVATE) is not permitted.")]
        FWDL_018 = 0x1811,
        #endregion
    }
}
