/*
 * Validates a collection of vendor-specific error types. Validate first reports every
 * AdditionalCode that more than one error shares, then runs ValidateError on each error, passing
 * the "Errors" root path. ValidateError builds the issue path from the error's name and codes,
 * then checks the fixed code, the name and the description.
 */
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Types;
using static SolvoTra.IODD_Editor.Classes.Utility;
using System.Windows;

namespace SolvoTra.IODD_Editor.Checkers
{
    public static class ErrorChecker
    {
        public static string BaseModuleName = "Errors";
        public static List<Issue_t> ValidateError(ErrorType_t error, string path)
        {
            List<Issue_t> issueCollection = new List<Issue_t>();
            // Read once per call from the application settings singleton and used to format both
            // codes in the path.
            SolvoTra.IOLink.IODD.Types.NumberFormat numberFormat = ApplicationSettings_t.GetInstance().UserSettings.NumberFormat;

            // A named error gets a path like "Overload (Code: …, Additional Code: …)" in the
            // user's number format. An unnamed one always shows decimal and hex: code 129 and
            // additional code 5 become "Error: 129 (0x81) - 5 (0x05)".
            if (error.Name != null && !string.IsNullOrEmpty(error.Name.Value)) { path = Utility.Combine(path, error.Name.Value + " (Code: " + Utility.FormatNumber(error.Code, numberFormat, true) + ", Additional Code: " + Utility.FormatNumber(error.AdditionalCode, numberFormat, true) + ")"); }
            else { path = Utility.Combine(path, $"Error: {error.Code} (0x{error.Code.ToString("X2")}) - {error.AdditionalCode} (0x{error.AdditionalCode.ToString("X2")})"); }

            // Every vendor-specific error must use code 0x81, so only the additional code tells
            // errors apart.
            if (error.Code != 0x81) { issueCollection.Add(new Issue_t() { Id = IssueId.ER_001, Module = path, Message = $"The vendor specific error's code is not 129 (0x81)." }); }
            if (error.Name == null || string.IsNullOrEmpty(error.Name.Value) || string.IsNullOrWhiteSpace(error.Name.Value)) { issueCollection.Add(new Issue_t() { Id = IssueId.ER_002, Module = path, Message = $"The name for the error type is not specified." }); }
            // A non-null name is passed to GenericChecker even when it is blank, so ER_002 and the
            // text checks can both fire.
            if (error.Name != null) { issueCollection.AddRange(GenericChecker.CheckNameTextRef(error.Name, path, "name")); }
            // Only a null description raises ER_003. An existing description, even an empty one,
            // is passed to GenericChecker.
            if (error.Description == null) { issueCollection.Add(new Issue_t() { Id = IssueId.ER_003, Module = path, Message = $"The description for the error type is not specified." }); }
            else { issueCollection.AddRange(GenericChecker.CheckDescrptionTextRef(error.Description, path)); }

            return issueCollection;
        }

        public static List<Issue_t> Validate(IEnumerable<ErrorType_t> errorCollection)
        {
            string path = BaseModuleName;
            List<Issue_t> issueCollection = new List<Issue_t>();

            // Duplicates are grouped by AdditionalCode alone, since Code is expected to be 0x81
            // throughout. Each repeated code gives one issue.
            var unique = from item in errorCollection
                         group item by item.AdditionalCode into g
                         where g.Count() > 1
                         select g.Key;

            foreach (byte errorAdditionalCode in unique)
            { issueCollection.Add(new Issue_t() { Id = IssueId.E_001, Module = path, Message = $"There is multiple vendor specific error with the additional code: {errorAdditionalCode.ToString()} (0x{errorAdditionalCode.ToString("X2")})." }); }

            // The collection is enumerated again after the duplicate query, so it has to support
            // repeated enumeration.
            foreach (var error in errorCollection)
            { issueCollection.AddRange(ValidateError(error, path)); }

            return issueCollection;
        }
    }
}
