/*
 * Validates a device identity and each of its device variants, returning the problems found as a
 * list of issues instead of throwing. Validate runs the checks in a fixed order: the additional
 * device ids, the vendor fields, the device name and family, then rules across the whole variant
 * collection, and last CheckDeviceVariant for each variant, so per-variant issues come after the
 * others. Length limits and regex patterns are looked up by PropertyId in the static
 * CheckerSettings on every call. Name, description and vendor text references are passed on to
 * GenericChecker, whose issues are appended as they are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Types;
using static SolvoTra.IODD_Editor.Classes.Utility;

namespace SolvoTra.IODD_Editor.Checkers
{
    public static class DeviceIdentityChecker
    {
        /// <summary>
        /// Module value for every issue Validate raises, and the root of the path passed down to
        /// CheckDeviceVariant.
        /// </summary>
        public static string BaseModuleName = "DeviceIdentity";
        /// <summary>
        /// Read on every call, so assigning a different settings object changes the limits and
        /// patterns used by later checks.
        /// </summary>
        public static CheckerSettings CheckerSettings { get; set; } = new CheckerSettings();


        /// <summary>
        /// A null variant or one whose ProductId is blank yields an empty list, because the product
        /// id forms the issue path; Validate reports a blank product id separately as DI_021.
        /// </summary>
        public static List<Issue_t> CheckDeviceVariant(DeviceVariant_t deviceVariant, string path)
        {
            List<Issue_t> issueCollection = new List<Issue_t>();

            // IsNullOrWhiteSpace also covers null and empty, so a product id of only spaces skips
            // every per-variant check.
            if (deviceVariant != null && !String.IsNullOrEmpty(deviceVariant.ProductId) && !String.IsNullOrWhiteSpace(deviceVariant.ProductId))
            {
                // Every issue for this variant uses the parent path combined with its product id,
                // so two variants with the same id share one path.
                string fullPath = Utility.Combine(path, deviceVariant.ProductId);

                MaximumValueProperty_t maxVal = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumProductIdLength));
                // The limit is applied to UTF-8 bytes, not characters: "Ä-100" is 5 characters but
                // 6 bytes, so a non-ASCII id can exceed the limit even when its character count
                // does not.
                int byteCount = Encoding.UTF8.GetByteCount(deviceVariant.ProductId);
                if (byteCount > maxVal.MaximumValue)
                {
                    issueCollection.Add(new Issue_t() { Id = IssueId.DI_003, Module = fullPath, Message = $"The length of the product id: {deviceVariant.ProductId} ({byteCount}byte) exceeds the maximum allowed length ({maxVal.MaximumValue.ToString()} octet)." });
                }

                RegularExpressionProperty_t regexPattern = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.ProductIdRegularExpressionPattern));
                // An empty pattern turns this check off. A pattern that fails to compile throws in
                // the Regex constructor, and the catch means no issue is added. IsMatch succeeds
                // on a match anywhere in the text, so the pattern needs ^ and $ to constrain the
                // whole id.
                if (!string.IsNullOrEmpty(regexPattern.RegularExpression))
                {
                    try
                    {
                        var regex = new Regex(regexPattern.RegularExpression);
                        if (!regex.IsMatch(deviceVariant.ProductId)) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_002, Module = fullPath, Message = $"The product id ({deviceVariant.ProductId}) does not matches with the specified regular expression: {regex}." }); }
                    }
                    catch { }
                }

                RegularExpressionProperty_t regexPatternName = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.DeviceSymbolRegularExpressionPattern));
                if (!string.IsNullOrEmpty(regexPatternName.RegularExpression) && !string.IsNullOrEmpty(deviceVariant.DeviceSymbol))
                {
                    try
                    {
                        var regex = new Regex(regexPatternName.RegularExpression);
                        // The symbol is tested with "-pic.png" appended, so the pattern has to
                        // describe the full file name: a symbol "sensor" is matched as
                        // "sensor-pic.png". An empty symbol is not checked.
                        if (!regex.IsMatch(deviceVariant.DeviceSymbol + "-pic.png")) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_004, Module = fullPath, Message = $"The device symbol name ({deviceVariant.DeviceSymbol + "-pic.png"}) does not matches with the specified regular expression: {regexPatternName.RegularExpression}." }); }
                    }
                    catch { }
                }

                RegularExpressionProperty_t regexPatternIcon = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.DeviceIconRegularExpressionPattern));
                if (!string.IsNullOrEmpty(regexPatternIcon.RegularExpression) && !string.IsNullOrEmpty(deviceVariant.DeviceIcon))
                {
                    try
                    {
                        var regex = new Regex(regexPatternIcon.RegularExpression);
                        // As with the symbol, the icon is tested as a file name, with "-icon.png"
                        // appended.
                        if (!regex.IsMatch(deviceVariant.DeviceIcon + "-icon.png")) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_005, Module = fullPath, Message = $"The device icon name ({deviceVariant.DeviceIcon + "-icon.png"}) does not matches with the specified regular expression: {regexPatternIcon.RegularExpression}." }); }
                    }
                    catch { }
                }

                // Only a name that is not blank reaches GenericChecker, so DI_006 and the name
                // text checks never fire together for one variant.
                if (deviceVariant.Name == null || String.IsNullOrEmpty(deviceVariant.Name.Value) || String.IsNullOrWhiteSpace(deviceVariant.Name.Value)) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_006, Module = fullPath, Message = $"The device variant does not have a defined name (or it is empty)." }); }
                else { issueCollection.AddRange(GenericChecker.CheckNameTextRef(deviceVariant.Name, fullPath, "name")); }

                // The description follows the same rule: a blank one raises DI_007 and is not
                // passed to GenericChecker.
                if (deviceVariant.Description == null || String.IsNullOrEmpty(deviceVariant.Description.Value) || String.IsNullOrWhiteSpace(deviceVariant.Description.Value)) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_007, Module = fullPath, Message = $"The device variant does not have description." }); }
                else { issueCollection.AddRange(GenericChecker.CheckDescrptionTextRef(deviceVariant.Description, fullPath)); }
            }

            return issueCollection;
        }

        /// <summary>
        /// A null identity returns an empty list.
        /// </summary>
        public static List<Issue_t> Validate(DeviceIdentity_t deviceIdentity)
        {
            List<Issue_t> issueCollection = new List<Issue_t>();

            if (deviceIdentity != null)
            {
                // One issue no matter how far the count goes over: 256 or 1000 entries both raise
                // a single DI_025.
                if (deviceIdentity.AdditionalDeviceIds?.Count > 255)
                { issueCollection.Add(new Issue_t() { Id = IssueId.DI_025, Module = BaseModuleName, Message = $"The maximum number of allowed additional Device Id is 255." }); }

                // Grouping by value reports each repeated id once, however often it repeats: {5,
                // 5, 5, 7} gives one DI_026, for 5.
                var duplacteIds = deviceIdentity.AdditionalDeviceIds.GroupBy(x => x).Where(x => x.Count() > 1).Select(x => x.Key);
                if (duplacteIds.Count() > 0)
                {
                    foreach (var item in duplacteIds)
                    { issueCollection.Add(new Issue_t() { Id = IssueId.DI_026, Module = BaseModuleName, Message = $"The device id: {Utility.FormatNumber(item, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}" + " appears more than once in the additional device ids collection." }); }
                }

                // A zero id is reported once even if it appears several times. Repeated zeros also
                // show up among the DI_026 duplicates.
                if (deviceIdentity.AdditionalDeviceIds.Exists(deviceId => deviceId == 0))
                { issueCollection.Add(new Issue_t() { Id = IssueId.DI_027, Module = BaseModuleName, Message = $"The device id: {Utility.FormatNumber((int)0, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}" + " in the additional device id collection is not a valid device identifier." }); }

                // DI_028 when the main DeviceId is also listed among the additional ids.
                if (deviceIdentity.AdditionalDeviceIds.Exists(deviceId => deviceId == deviceIdentity.DeviceId))
                { issueCollection.Add(new Issue_t() { Id = IssueId.DI_028, Module = BaseModuleName, Message = $"The currently set device id ({Utility.FormatNumber(deviceIdentity.DeviceId, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})" + " can not be present in the additional device id collection." }); }


                // A vendor id of 0 counts as not set.
                if (deviceIdentity.VendorId == 0) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_011, Module = BaseModuleName, Message = $"The 'Vendor Id' is not specified." }); }

                // Only null or empty counts as missing here, so a name made only of spaces goes on
                // to the length check. That check counts UTF-16 characters, unlike the byte count
                // used for product ids.
                if (String.IsNullOrEmpty(deviceIdentity.VendorName)) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_011, Module = BaseModuleName, Message = $"The 'Vendor Name' is not specified." }); }
                else
                {
                    MaximumValueProperty_t maxVal = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumTextRefValueLength));
                    if (deviceIdentity.VendorName.Length > maxVal.MaximumValue) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_012, Module = BaseModuleName, Message = $"The vendor name text length exceeds the allowed maximum ({maxVal.MaximumValue.ToString()} character)." }); }
                }

                // Vendor text, URL, device name and device family share one pattern: a null, empty
                // or whitespace value raises its own issue, and only a non-blank value is passed
                // to GenericChecker.
                if (deviceIdentity.VendorText == null || String.IsNullOrEmpty(deviceIdentity.VendorText.Value) || String.IsNullOrWhiteSpace(deviceIdentity.VendorText.Value)) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_016, Module = BaseModuleName, Message = $"The 'Vendor Text' is not specified." }); }
                else { issueCollection.AddRange(GenericChecker.CheckNameTextRef(deviceIdentity.VendorText, BaseModuleName, "Vendor Text")); }

                if (deviceIdentity.VendorUrl == null || String.IsNullOrEmpty(deviceIdentity.VendorUrl.Value) || String.IsNullOrWhiteSpace(deviceIdentity.VendorUrl.Value)) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_017, Module = BaseModuleName, Message = $"The 'Vendor URL' is not specified." }); }
                else { issueCollection.AddRange(GenericChecker.CheckNameTextRef(deviceIdentity.VendorUrl, BaseModuleName, "Vendor URL")); }


                // The pattern lookup sits inside the try as well, so any exception from finding or
                // compiling the pattern skips the logo check without adding an issue. The logo is
                // matched with "-logo.png" appended, e.g. "acme" is tested as "acme-logo.png".
                if (!String.IsNullOrEmpty(deviceIdentity.VendorLogo))
                {
                    try
                    {
                        RegularExpressionProperty_t regexPattern = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.VendorLogoRegularExpressionPattern));
                        var regex = new Regex(regexPattern.RegularExpression);
                        if (!regex.IsMatch(deviceIdentity.VendorLogo + "-logo.png")) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_014, Module = BaseModuleName, Message = $"The vendor logo does not matches with the specified regular expression: {regexPattern.RegularExpression}." }); }
                    }
                    catch { }
                }


                if (deviceIdentity.DeviceName == null || String.IsNullOrEmpty(deviceIdentity.DeviceName.Value) || String.IsNullOrWhiteSpace(deviceIdentity.DeviceName.Value)) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_018, Module = BaseModuleName, Message = $"The 'Device Name' is not specified." }); }
                else { issueCollection.AddRange(GenericChecker.CheckNameTextRef(deviceIdentity.DeviceName, BaseModuleName, "Device Name")); }

                if (deviceIdentity.DeviceFamily == null || String.IsNullOrEmpty(deviceIdentity.DeviceFamily.Value) || String.IsNullOrWhiteSpace(deviceIdentity.DeviceFamily.Value)) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_019, Module = BaseModuleName, Message = $"The 'Device Family' is not specified." }); }
                else { issueCollection.AddRange(GenericChecker.CheckNameTextRef(deviceIdentity.DeviceFamily, BaseModuleName, "Device Family")); }

                // A collection with no variants raises DI_023. The later collection checks then
                // find nothing to report.
                if (deviceIdentity.DeviceVariantCollection.DeviceVariants.Count == 0) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_023, Module = BaseModuleName, Message = $"At least one device variant must be defined." }); }

                // Reported once, however many variants lack a product id.
                if (deviceIdentity.DeviceVariantCollection.DeviceVariants.Exists(x => String.IsNullOrEmpty(x.ProductId) || String.IsNullOrWhiteSpace(x.ProductId))) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_021, Module = BaseModuleName, Message = $"There is a device variant without defined product id." }); }

                // Null and empty product ids form their own groups, so two variants with an empty
                // id raise DI_001 for the empty id as well as DI_021.
                var duplicateProductIds = deviceIdentity.DeviceVariantCollection.DeviceVariants.GroupBy(x => x.ProductId).Where(x => x.Count() > 1).Select(x => x.Key);
                if (duplicateProductIds.Count() > 0)
                {
                    foreach (var item in duplicateProductIds)
                    { issueCollection.Add(new Issue_t() { Id = IssueId.DI_001, Module = BaseModuleName, Message = $"There are multiple device variants with the product id: {item} use a unique identifier." }); }
                }


                // Every variant is checked under the same parent path; CheckDeviceVariant returns
                // nothing for variants with a blank product id.
                foreach (DeviceVariant_t item in deviceIdentity.DeviceVariantCollection.DeviceVariants)
                { issueCollection.AddRange(CheckDeviceVariant(item, Utility.Combine(BaseModuleName, "DeviceVariantCollection"))); }

            }

            return issueCollection;
        }
    }
}
