using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Types;
using static SolvoTra.IODD_Editor.Classes.Utility;
using System.Windows;

namespace SolvoTra.IODD_Editor.Checkers
{
    public static class DocumentInfoChecker
    {
        public static string BaseModuleName = "IODD Document Information";
        public static CheckerSettings CheckerSettings { get; set; } = new CheckerSettings();


        public static List<Issue_t> Validate(DocumentInfo_t documentInfo)
        {
            List<Issue_t> issueCollection = new List<Issue_t>();

            if (documentInfo != null)
            {

                // The version pattern is applied only when a version is present, so a missing
                // version gives DI_020 and nothing else.
                if (String.IsNullOrEmpty(documentInfo.Version)) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_020, Module = BaseModuleName, Message = $"The document info's version is not specified." }); }
                else
                {
                    RegularExpressionProperty_t regexPattern = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.VersionIdRegularExpressionPattern));
                    // An empty pattern turns the check off. A pattern that fails to compile is
                    // caught, so no DI_008 is added. IsMatch accepts a match anywhere in the
                    // version unless the pattern is anchored.
                    if (!string.IsNullOrEmpty(regexPattern.RegularExpression))
                    {
                        try
                        {
                            var regex = new Regex(regexPattern.RegularExpression);
                            if (!regex.IsMatch(documentInfo.Version)) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_008, Module = BaseModuleName, Message = $"The version ({documentInfo.Version}) does not matches with the specified regular expression: {regex}." }); }
                        }
                        catch { }
                    }

                }

                if (String.IsNullOrEmpty(documentInfo.CopyRight) || String.IsNullOrWhiteSpace(documentInfo.CopyRight))
                { issueCollection.Add(new Issue_t() { Id = IssueId.DI_010, Module = BaseModuleName, Message = $"The copy right in the document info is not specified." }); }
                else
                {
                    MaximumValueProperty_t maxVal = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumCopyrightLength));
                    // The length is counted in UTF-16 characters, not bytes.
                    if (documentInfo.CopyRight.Length > maxVal.MaximumValue) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_013, Module = BaseModuleName, Message = $"The copy right text length ({documentInfo.CopyRight.Length.ToString()} character) exceeds the maximum allowed length ({maxVal.MaximumValue.ToString()} character)." }); }
                }
                // Equals compares the full DateTime, and DateTime.Today is midnight, so a release
                // date that carries a time of day also differs. Any other day, past or future,
                // raises DI_015: a document dated today and validated the next day reports it.
                if (!documentInfo.ReleaseDate.Equals(DateTime.Today)) { issueCollection.Add(new Issue_t() { Id = IssueId.DI_015, Module = BaseModuleName, Message = $"The document info's release date ({documentInfo.ReleaseDateToString()}) is not today ({DateTime.Today.ToString("yyyy-MM-dd")})." }); }
            }

            return issueCollection;
        }
    }
}
