/*
 * Checks the text tables of an IODD, language by language, and returns the problems found as
 * Issue_t entries. For each language it reports text ids with no value. The Id and message for
 * that issue differ depending on whether the language is defined. It also reports any text value
 * that several ids share. Nothing is thrown for a missing collection; the returned list is simply
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.Common.Utility.Extensions;

namespace SolvoTra.IODD_Editor.Checkers
{
    public static class ExternalTextChecker
    {
        public static CheckerSettings CheckerSettings { get; set; } = new CheckerSettings();

        /// <summary>
        /// Builds a new list on every call. Issue order follows the order of Languages, and within
        /// a language the empty-value issues come before the duplicate-value issues.
        /// </summary>
        public static List<Issue_t> Validate(ExternalTextCollection_t externalTextCollection)
        {
            List<Issue_t> issueList = new();
            // Resolves to the literal "Languages". It is the prefix of every issue's Module.
            string moduleName = nameof(ExternalTextCollection_t.Languages);

            // No langues → nothing to check
            if (externalTextCollection is null || externalTextCollection.PrimaryLanguage is null)
            {
                // Also exits when PrimaryLanguage is null, even if Languages holds entries, so
                // none of them are checked.
                return issueList;
            }
            // Check empty and duplicated texts per language
            foreach (var textCollection in externalTextCollection.Languages)
            {
                // Appends the language enum name, so each issue is attributed to the single
                // language it was found in.
                var detailName = Classes.Utility.Combine(moduleName, textCollection.Language.ToString());

                // Defined language → ensure no empty values
                if (textCollection.Language != Languages.Undefined)
                {
                    foreach (var textItem in textCollection.TextCollection)
                    {
                        // Both null and "" count as missing. A whitespace-only value passes.
                        if (string.IsNullOrEmpty(textItem.Value))
                        {
                            issueList.Add(new Issue_t
                            {
                                Id = IssueId.EXT_001,
                                Module = detailName,
                                Message = $"The textId: \"{textItem.Key}\", does not have a value in the language: {textCollection.Language.GetEnumDescription()}.",
                            });
                        }
                    }
                }
                else
                {
                    // Undefined language → ensure no empty values
                    foreach (var textItem in textCollection.TextCollection)
                    {
                        // Same test as for a defined language, but it reports EXT_004 and the
                        // message carries no language name.
                        if (string.IsNullOrEmpty(textItem.Value))
                        {
                            issueList.Add(new Issue_t
                            {
                                Id = IssueId.EXT_004,
                                Module = detailName,
                                Message = $"The textId: \"{textItem.Key}\", does not have a value.",
                            });
                        }
                    }
                }

                // Groups by value, so each shared value is reported once however many ids use it.
                // For example, ids a="On", b="On", c="Off" give a single EXT_002 for "On".
                var duplicateValues = textCollection.TextCollection.GroupBy(x => x.Value)
                                                            .Where(x => x.Count() > 1)
                                                            .Select(x => x.Key);
                foreach (string duplicateValue in duplicateValues)
                {
                    issueList.Add(new Issue_t
                    {
                        Id = IssueId.EXT_002,
                        Module = detailName,
                        Message = $"There are different text ids for the same text: \"{duplicateValue}\", consider reusing the existing text.",
                    });
                }
            }

            return issueList;
        }


    }
}
