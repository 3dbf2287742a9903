/*
 * Validates a device's test configurations against its variable and datatype collections and
 * reports every problem as an Issue_t in a list instead of throwing. Validate first flags
 * mandatory configurations that are absent, based on ISDU and event support. It then always runs
 * the four per-configuration checkers and appends their results in a fixed order. Each checker
 * looks up the configuration's index, first among the plain variables and then among the standard
 * variable references, and checks write access and the test value's length against that variable's
 * datatype. Config1, Config2 and Config3 share this lookup-and-length logic but differ in allowed
 * index range and value count, while Config7 instead requires a one-octet variable and at least
 * one event trigger.
 */
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Checkers
{
    /// <summary>
    /// Holds no fields, so calls share no state: every method is static and builds a new issue list
    /// on each call, which callers may merge, filter or discard without affecting later checks.
    /// </summary>
    public static class TestConfigChecker
    {
        #region Check Config1
        /// <summary>
        /// Checks Config1 in this order: index within 0..255, at most 12 value octets, index
        /// present in a collection, variable writable, value length matching its datatype. A null
        /// testConfig skips every check and yields an empty list, so Validate can call this for an
        /// absent Config1 without producing a duplicate issue.
        /// </summary>
        public static List<Issue_t> CheckTestConfig1(Config_t testConfig, VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection)
        {
            // Issues are appended in check order, and no check stops the method early, so one bad
            // Config1 can yield several issues at once (for example TC_001 and TC_007 together).
            List<Issue_t> issues = new List<Issue_t>();
            // Both lookup results start null; the branches after the lookup test them in this
            // order to tell which collection supplied the match.
            Variable_t tmpVariable = null;
            StdVariableRef_t refVariable = null;

            // Null collections are replaced with empty ones so the lookups below need no null
            // checks. With an empty variable collection every index then ends up reported as
            // TC_007, and with an empty datatype collection no DatatypeRef can be resolved. Only
            // the Config1 checker substitutes like this.
            if (variableCollection == null)
                variableCollection = new VariableCollection_t();

            if (datatypeCollection == null)
                datatypeCollection = new DatatypeCollection_t();

            if (testConfig != null)
            {
                // 0xFF is 255, so 255 passes and 256 yields TC_001. The index is then still
                // searched for in the collections, so an out-of-range index can also produce a
                // not-found or length issue.
                if (testConfig.Index > 0xFF)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_001,
                        Module = "Test Config\\Config1",
                        Message = $"The used index ({testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) " +
                            $"in the Config1 must be between 0..255."
                    });
                }

                // Values.Count is taken as the number of octets in the test value: 12 passes, and
                // 13 or more yields TC_002. An empty value list passes this check but may still
                // fail the length check further down.
                if (testConfig.Values.Count > 12)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_002,
                        Module = "Test Config\\Config1",
                        Message = $"The specified data for the Config1 must be less than 13 octet."
                    });
                }

                // Plain variables are searched first and standard variable references only when
                // that search reports no match, so a plain variable with the same index takes
                // precedence over a standard one.
                bool found = variableCollection.Variables.FindItem(x => x.Index == testConfig.Index, out tmpVariable);
                if (!found)
                    found = variableCollection.StandardVariables.FindItem(x => x.Variable.Index == testConfig.Index, out refVariable);

                // When neither collection matches, only TC_007 is added; the access and length
                // checks below need a variable and are skipped.
                if (!found)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_007,
                        Module = "Test Config\\Config1",
                        Message = $"The used index ({testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config1 is not found in the variable collection."
                    });
                }
                else if (tmpVariable != null)
                {
                    // Only the Write flag of the access rights is consulted. A read-only variable
                    // gets TC_016, but its length is still checked below, so both issues can
                    // appear for the same variable.
                    if (!tmpVariable.AccessRights.Write)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.TC_016,
                            Module = "Test Config\\Config1",
                            Message = $"The used variable (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config1 is not writable."
                        });
                    }

                    // A DatatypeRef takes precedence over an inline Datatype; the inline one is
                    // examined only when no reference is set.
                    if (tmpVariable.DatatypeRef != null)
                    {
                        // List<T>.Find returns the first datatype whose Id equals the referenced
                        // id, or null. When the id is not in the collection, no length check runs
                        // and no issue is reported for it.
                        Datatype_t datatype = datatypeCollection.Items.Find(x => x.Id.Equals(tmpVariable.DatatypeRef.DatatypeId));
                        if (datatype != null)
                        {
                            // For String_t the datatype length is an upper bound, so shorter test
                            // values are accepted. Example: a string of length 16 accepts 10
                            // values, while 20 values yields TC_017 with the "exceeds the maximum
                            // length" message.
                            if (datatype is String_t)
                            {
                                if (datatype.GetLength() < testConfig.Values.Count)
                                {
                                    issues.Add(new Issue_t
                                    {
                                        Id = IssueId.TC_017,
                                        Module = "Test Config\\Config1",
                                        Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) exceeds the maximum length " +
                                            $"({datatype.GetLength().ToString()}byte) allowed by the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                    });
                                }
                            }
                            else
                            {
                                // Every other datatype requires an exact match. Example: a type
                                // with GetLength() of 4 rejects both 2 and 6 values with TC_017,
                                // and only exactly 4 passes.
                                if (datatype.GetLength() != testConfig.Values.Count)
                                {
                                    issues.Add(new Issue_t
                                    {
                                        Id = IssueId.TC_017,
                                        Module = "Test Config\\Config1",
                                        Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) does not corresponds with the length " +
                                            $"({datatype.GetLength().ToString()}byte) of the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                    });
                                }
                            }
                        }
                    }
                    else if (tmpVariable.Datatype != null)
                    {
                        // The inline datatype follows the same rule as a referenced one: a maximum
                        // length for String_t and an exact length for all other types.
                        if (tmpVariable.Datatype is String_t)
                        {
                            if (tmpVariable.Datatype.GetLength() < testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config1",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) exceeds the maximum length " +
                                        $"({tmpVariable.Datatype.GetLength().ToString()}byte) allowed by the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                        else
                        {
                            // Example: an inline datatype with GetLength() of 2 and a 1-octet test
                            // value yields TC_017 with the "does not corresponds" message.
                            if (tmpVariable.Datatype.GetLength() != testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config1",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) does not corresponds with the length " +
                                        $"({tmpVariable.Datatype.GetLength().ToString()}byte) of the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                    }
                }
                else if (refVariable != null)
                {
                    // For a standard variable reference, write access is read from the wrapped
                    // Variable, not from the reference itself.
                    if (!refVariable.Variable.AccessRights.Write)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.TC_016,
                            Module = "Test Config\\Config1",
                            Message = $"The used variable (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config1 is not writable."
                        });
                    }

                    // For standard references only the wrapped Variable's inline Datatype is
                    // consulted; no DatatypeRef lookup in datatypeCollection happens on this path.
                    // A null Datatype skips the length check silently.
                    if (refVariable.Variable.Datatype != null)
                    {
                        int length = refVariable.Variable.Datatype.GetLength();
                        // A FixedLengthRestriction, when set, replaces the datatype's own length
                        // for both the string and non-string comparisons. Example: a datatype
                        // length of 32 with a restriction of 8 compares against 8, so a string
                        // then accepts at most 8 values.
                        if (refVariable.FixedLengthRestriction.HasValue)
                            length = refVariable.FixedLengthRestriction.Value;

                        // The string-or-not decision still comes from the datatype's runtime type,
                        // even when the length itself came from the restriction.
                        if (refVariable.Variable.Datatype is String_t)
                        {
                            if (length < testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config1",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) exceeds the maximum length ({length.ToString()}byte) " +
                                        $"allowed by the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                        else
                        {
                            // Example: a non-string datatype with a restriction of 3 and 4 test
                            // values yields TC_017 reporting 3 byte as the expected length.
                            if (length != testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config1",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) does not corresponds with the length " +
                                        $"({length.ToString()}byte) of the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                    }
                }
            }

            // The result is never null; an empty list means Config1 passed every check or was
            // null.
            return issues;
        }
        #endregion

        #region Check Config2
        /// <summary>
        /// Checks Config2 with the same lookup, access and length rules as Config1. Here the index
        /// must be above 255 and the value may hold at most 232 octets. Null collections are not
        /// replaced here, so variableCollection must be non-null whenever testConfig is non-null.
        /// </summary>
        public static List<Issue_t> CheckTestConfig2(Config_t testConfig, VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection)
        {
            List<Issue_t> issues = new List<Issue_t>();
            Variable_t tmpVariable = null;
            StdVariableRef_t refVariable = null;

            if (testConfig != null)
            {
                // Only the lower bound is tested by this condition: 255 yields TC_003 and 256
                // passes.
                if (testConfig.Index <= 0xFF)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_003,
                        Module = "Test Config\\Config2",
                        Message = $"The used index ({testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) " +
                            $"in the Config2 must be between 256..65535."
                    });
                }

                // Example: 232 values pass and 233 yield TC_019.
                if (testConfig.Values.Count > 232)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_019,
                        Module = "Test Config\\Config2",
                        Message = $"The specified data for the Config2 must be less than 232 octet."
                    });
                }

                // variableCollection is dereferenced without a null check here, unlike in the
                // Config1 checker. Plain variables are again searched before standard references.
                bool found = variableCollection.Variables.FindItem(x => x.Index == testConfig.Index, out tmpVariable);
                if (!found)
                    found = variableCollection.StandardVariables.FindItem(x => x.Variable.Index == testConfig.Index, out refVariable);

                // An index matched by neither collection yields TC_008, and the access and length
                // checks are skipped.
                if (!found)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_008,
                        Module = "Test Config\\Config2",
                        Message = $"The used index ({testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config2 is not found in the variable collection."
                    });
                }
                else if (tmpVariable != null)
                {
                    // A non-writable variable yields TC_016 under the Config2 module, and its
                    // length is still checked.
                    if (!tmpVariable.AccessRights.Write)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.TC_016,
                            Module = "Test Config\\Config2",
                            Message = $"The used variable (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config2 is not writable."
                        });
                    }

                    // As in Config1, a DatatypeRef wins over an inline Datatype, and an id that
                    // cannot be resolved skips the length check without an issue.
                    if (tmpVariable.DatatypeRef != null)
                    {
                        Datatype_t datatype = datatypeCollection.Items.Find(x => x.Id.Equals(tmpVariable.DatatypeRef.DatatypeId));
                        if (datatype != null)
                        {
                            // Strings use their length as a maximum, while every other type needs
                            // an exact octet count; both outcomes report TC_017.
                            if (datatype is String_t)
                            {
                                if (datatype.GetLength() < testConfig.Values.Count)
                                {
                                    issues.Add(new Issue_t
                                    {
                                        Id = IssueId.TC_017,
                                        Module = "Test Config\\Config2",
                                        Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) exceeds the maximum length " +
                                            $"({datatype.GetLength().ToString()}byte) allowed by the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                    });
                                }
                            }
                            else
                            {
                                if (datatype.GetLength() != testConfig.Values.Count)
                                {
                                    issues.Add(new Issue_t
                                    {
                                        Id = IssueId.TC_017,
                                        Module = "Test Config\\Config2",
                                        Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) does not corresponds with the length " +
                                            $"({datatype.GetLength().ToString()}byte) of the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                    });
                                }
                            }
                        }
                    }
                    else if (tmpVariable.Datatype != null)
                    {
                        // The inline datatype path repeats the referenced-datatype rules for
                        // variables that declare their type in place.
                        if (tmpVariable.Datatype is String_t)
                        {
                            if (tmpVariable.Datatype.GetLength() < testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config2",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) exceeds the maximum length " +
                                        $"({tmpVariable.Datatype.GetLength().ToString()}byte) allowed by the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                        else
                        {
                            if (tmpVariable.Datatype.GetLength() != testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config2",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) does not corresponds with the length " +
                                        $"({tmpVariable.Datatype.GetLength().ToString()}byte) of the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                    }
                }
                else if (refVariable != null)
                {
                    // A standard variable reference's write access comes from its wrapped
                    // Variable.
                    if (!refVariable.Variable.AccessRights.Write)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.TC_016,
                            Module = "Test Config\\Config2",
                            Message = $"The used variable (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config2 is not writable."
                        });
                    }

                    if (refVariable.Variable.Datatype != null)
                    {
                        int length = refVariable.Variable.Datatype.GetLength();
                        // The fixed-length restriction overrides the datatype length when present,
                        // as in Config1.
                        if (refVariable.FixedLengthRestriction.HasValue)
                            length = refVariable.FixedLengthRestriction.Value;

                        if (refVariable.Variable.Datatype is String_t)
                        {
                            if (length < testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config2",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) exceeds the maximum length " +
                                        $"({length.ToString()}byte) allowed by the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                        else
                        {
                            // Example: a length of 2 from the restriction with 2 values passes,
                            // while 1 or 3 values yield TC_017.
                            if (length != testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config2",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) does not corresponds with the length " +
                                        $"({length.ToString()}byte) of the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                    }
                }
            }

            // Returns an empty list when testConfig is null or all of its checks pass.
            return issues;
        }
        #endregion

        #region Check Config3
        /// <summary>
        /// Checks Config3, which shares Config1's 0..255 index range but requires a longer value of
        /// 14 to 232 octets. Lookup, access and length rules match the other two checkers, and
        /// variableCollection must be non-null when testConfig is non-null.
        /// </summary>
        public static List<Issue_t> CheckTestConfig3(Config_t testConfig, VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection)
        {
            List<Issue_t> issues = new List<Issue_t>();
            Variable_t tmpVariable = null;
            StdVariableRef_t refVariable = null;

            if (testConfig != null)
            {
                // An index of 256 or more yields TC_005; 255 passes.
                if (testConfig.Index > 0xFF)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_005,
                        Module = "Test Config\\Config3",
                        Message = $"The used index ({testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) " +
                            $"in the Config3 must be between 0..255."
                    });
                }

                // Both bounds are enforced in one condition and reported as a single issue.
                // Example: 13 values (and also an empty list) yield TC_006, 14 and 232 pass, and
                // 233 yields TC_006.
                if (testConfig.Values.Count <= 13 || testConfig.Values.Count > 232)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_006,
                        Module = "Test Config\\Config3",
                        Message = $"The specified data for the Config3 must be at least 14 octet and less than 232 octet."
                    });
                }

                // Plain variables are searched first, then standard variable references.
                bool found = variableCollection.Variables.FindItem(x => x.Index == testConfig.Index, out tmpVariable);
                if (!found)
                    found = variableCollection.StandardVariables.FindItem(x => x.Variable.Index == testConfig.Index, out refVariable);

                // An unknown index yields TC_009 and ends the checks for this configuration.
                if (!found)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_009,
                        Module = "Test Config\\Config3",
                        Message = $"The used index ({testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config3 is not found in the variable collection."
                    });
                }
                else if (tmpVariable != null)
                {
                    // Write access is required here as well; a read-only variable yields TC_016
                    // tagged with the Config3 module.
                    if (!tmpVariable.AccessRights.Write)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.TC_016,
                            Module = "Test Config\\Config3",
                            Message = $"The used variable (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config3 is not writable."
                        });
                    }

                    // A referenced datatype takes precedence over an inline one; an unresolved id
                    // produces no length issue.
                    if (tmpVariable.DatatypeRef != null)
                    {
                        Datatype_t datatype = datatypeCollection.Items.Find(x => x.Id.Equals(tmpVariable.DatatypeRef.DatatypeId));
                        if (datatype != null)
                        {
                            // Strings accept any value length up to their maximum, so a string of
                            // 20 with 14 values passes both this check and the 14..232 range
                            // check.
                            if (datatype is String_t)
                            {
                                if (datatype.GetLength() < testConfig.Values.Count)
                                {
                                    issues.Add(new Issue_t
                                    {
                                        Id = IssueId.TC_017,
                                        Module = "Test Config\\Config3",
                                        Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) exceeds the maximum length " +
                                            $"({datatype.GetLength().ToString()}byte) allowed by the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                    });
                                }
                            }
                            else
                            {
                                // Non-string types must match exactly. Because of the range check
                                // above, a type shorter than 14 octets can never satisfy both
                                // conditions, so such a variable always produces TC_006 or TC_017.
                                if (datatype.GetLength() != testConfig.Values.Count)
                                {
                                    issues.Add(new Issue_t
                                    {
                                        Id = IssueId.TC_017,
                                        Module = "Test Config\\Config3",
                                        Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) does not corresponds with the length " +
                                            $"({datatype.GetLength().ToString()}byte) of the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                    });
                                }
                            }
                        }
                    }
                    else if (tmpVariable.Datatype != null)
                    {
                        // The inline datatype path applies the same maximum-or-exact rule.
                        if (tmpVariable.Datatype is String_t)
                        {
                            if (tmpVariable.Datatype.GetLength() < testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config3",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) exceeds the maximum length " +
                                        $"({tmpVariable.Datatype.GetLength().ToString()}byte) allowed by the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                        else
                        {
                            if (tmpVariable.Datatype.GetLength() != testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config3",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) does not corresponds with the length " +
                                        $"({tmpVariable.Datatype.GetLength().ToString()}byte) of the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                    }
                }
                else if (refVariable != null)
                {
                    // Standard references take write access from their wrapped Variable.
                    if (!refVariable.Variable.AccessRights.Write)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.TC_016,
                            Module = "Test Config\\Config3",
                            Message = $"The used variable (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config3 is not writable."
                        });
                    }

                    if (refVariable.Variable.Datatype != null)
                    {
                        int length = refVariable.Variable.Datatype.GetLength();
                        // A set FixedLengthRestriction replaces the datatype length before the
                        // comparison.
                        if (refVariable.FixedLengthRestriction.HasValue)
                            length = refVariable.FixedLengthRestriction.Value;

                        if (refVariable.Variable.Datatype is String_t)
                        {
                            if (length < testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config3",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) exceeds the maximum length " +
                                        $"({length.ToString()}byte) allowed by the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                        else
                        {
                            // Example: a restriction of 16 with 16 values passes, while 15 values
                            // yield TC_017.
                            if (length != testConfig.Values.Count)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_017,
                                    Module = "Test Config\\Config3",
                                    Message = $"The test value's length ({testConfig.Values.Count.ToString()}byte) does not corresponds with the length " +
                                        $"({length.ToString()}byte) of the parameter (index: {testConfig.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)})."
                                });
                            }
                        }
                    }
                }
            }

            // Returns an empty list for a null Config3.
            return issues;
        }
        #endregion

        #region Check Config7
        /// <summary>
        /// Checks Config7, which has no index range or value count check. The looked-up variable
        /// must be writable and exactly one octet long, and at least one of the two event triggers
        /// must be set. variableCollection must be non-null when testConfig7 is non-null.
        /// </summary>
        public static List<Issue_t> CheckTestConfig7(Config7_t testConfig7, VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection)
        {
            List<Issue_t> issues = new List<Issue_t>();
            Variable_t tmpVariable = null;
            StdVariableRef_t refVariable = null;

            if (testConfig7 != null)
            {
                // The same two-stage lookup is used: plain variables first, then standard
                // references.
                bool found = variableCollection.Variables.FindItem(x => x.Index == testConfig7.Index, out tmpVariable);
                if (!found)
                    found = variableCollection.StandardVariables.FindItem(x => x.Variable.Index == testConfig7.Index, out refVariable);

                // An unknown index yields TC_010 and skips the access and length checks, but the
                // event trigger check at the end still runs.
                if (!found)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_010,
                        Module = "Test Config\\Config7",
                        Message = $"The used index ({testConfig7.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config7 is not found in the variable collection."
                    });
                }
                else if (tmpVariable != null)
                {
                    // A read-only variable yields TC_016, and its length is still checked.
                    if (!tmpVariable.AccessRights.Write)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.TC_016,
                            Module = "Test Config\\Config7",
                            Message = $"The used variable (index: {testConfig7.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config7 is not writable."
                        });
                    }

                    // A DatatypeRef is resolved first; an id that is not in datatypeCollection
                    // skips the length check, so no TC_018 is reported for it.
                    if (tmpVariable.DatatypeRef != null)
                    {
                        Datatype_t datatype = datatypeCollection.Items.Find(x => x.Id.Equals(tmpVariable.DatatypeRef.DatatypeId));
                        if (datatype != null)
                        {
                            // The datatype must have a GetLength() of exactly 1, the one octet the
                            // message asks for. Example: a type with length 2 yields TC_018, and
                            // so does one with length 0.
                            if (datatype.GetLength() != 1)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.TC_018,
                                    Module = "Test Config\\Config7",
                                    Message = $"The used variable's (index: {testConfig7.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) " +
                                        $"data type should be an 8bit unsigned integer."
                                });
                            }
                        }
                    }
                    else if (tmpVariable.Datatype != null)
                    {
                        // The inline datatype gets the same single-octet requirement, only with
                        // differently worded message text.
                        if (tmpVariable.Datatype.GetLength() != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.TC_018,
                                Module = "Test Config\\Config7",
                                Message = $"The used variable's (index: {testConfig7.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) " +
                                    $"data type's length should be 8bit."
                            });
                        }
                    }
                }
                else if (refVariable != null)
                {
                    if (!refVariable.Variable.AccessRights.Write)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.TC_016,
                            Module = "Test Config\\Config7",
                            Message = $"The used variable (index: {testConfig7.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) in the Config7 is not writable."
                        });
                    }

                    // A standard reference with no inline Datatype skips the length check without
                    // an issue.
                    if (refVariable.Variable.Datatype != null)
                    {
                        int length = refVariable.Variable.Datatype.GetLength();
                        // The restriction overrides the datatype length, so a restriction of 1
                        // passes even when the underlying datatype is longer, and any other
                        // restriction value fails.
                        if (refVariable.FixedLengthRestriction.HasValue)
                            length = refVariable.FixedLengthRestriction.Value;

                        // Any length other than 1 yields TC_018.
                        if (length != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.TC_018,
                                Module = "Test Config\\Config7",
                                Message = $"The used variable's (index: {testConfig7.Index.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}) " +
                                    $"data type's length should be 8bit."
                            });
                        }
                    }
                }

                // This check runs whether or not the variable was found. Setting either trigger is
                // enough, and only when both are null is TC_014 added.
                if (testConfig7.EventATrigger == null && testConfig7.EventBTrigger == null)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_014,
                        Module = "Test Config\\Config7",
                        Message = $"At least one event trigger must be specified (Event \"A\" Trigger or Event \"B\" Trigger)."
                    });
                }
            }

            // Returns an empty list for a null Config7.
            return issues;
        }
        #endregion

        #region Validate
        /// <summary>
        /// Runs the full test configuration validation; both support flags default to true, so
        /// calling this with only three arguments treats Config1, Config2, Config3 and Config7 as
        /// mandatory. testConfiguration is dereferenced directly and must be non-null.
        /// </summary>
        public static List<Issue_t> Validate(Test_t testConfiguration, VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection, bool isduSupported = true, bool eventSupported = true)
        {
            List<Issue_t> issues = new List<Issue_t>();

            // With ISDU support, each missing Config1, Config2 or Config3 adds its own issue
            // (TC_011, TC_012, TC_013), so all three can be reported together.
            if (isduSupported)
            {
                if (testConfiguration.Config1 == null)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_011,
                        Module = "Test Config",
                        Message = $"The test Config1 is mandatory because ISDU is supported."
                    });
                }

                if (testConfiguration.Config2 == null)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_012,
                        Module = "Test Config",
                        Message = $"The test Config2 is mandatory because ISDU is supported."
                    });
                }

                if (testConfiguration.Config3 == null)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_013,
                        Module = "Test Config",
                        Message = $"The test Config3 is mandatory because ISDU is supported."
                    });
                }
            }

            // With event support, a missing Config7 adds TC_015.
            if (eventSupported)
            {
                if (testConfiguration.Config7 == null)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.TC_015,
                        Module = "Test Config",
                        Message = $"The test Config7 is mandatory if the Device supports event mechanism."
                    });
                }
            }

            // The checkers run regardless of the support flags, so a configuration that is present
            // is validated even when it is not mandatory. A null configuration yields an empty
            // list from its checker, so an absent one is reported only by the mandatory checks
            // above. Only the Config1 checker tolerates a null variableCollection.
            issues.AddRange(CheckTestConfig1(testConfiguration.Config1, variableCollection, datatypeCollection));
            issues.AddRange(CheckTestConfig2(testConfiguration.Config2, variableCollection, datatypeCollection));
            issues.AddRange(CheckTestConfig3(testConfiguration.Config3, variableCollection, datatypeCollection));
            issues.AddRange(CheckTestConfig7(testConfiguration.Config7, variableCollection, datatypeCollection));

            // Issues come out in a fixed order: the mandatory-configuration issues first, then
            // those from Config1, Config2, Config3 and Config7.
            return issues;
        }
        #endregion
    }
}
