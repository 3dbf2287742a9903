/*
 * Validates parts of an IO-Link device description model: item names, text references, single
 * values, value ranges, default values, record bit layouts and availability conditions. Each
 * finding is reported as an Issue_t carrying an IssueId, the tree-view path and a message. Every
 * check method builds and returns a fresh list that is empty when nothing is wrong, so callers can
 * merge results with AddRange, as ValidateDefaultValue and CheckCondition do internally. Length
 * limits and name patterns are looked up by PropertyId in the shared static CheckerSettings on
 * each call, so replacing the settings changes all later checks. Datatypes given by reference are
 * resolved through a DatatypeCollection_t before their limits, value ranges and single values are
 * compared.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.Schema;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Checkers {
    /// <summary>
    /// Represents a class which collects the elements that are used by the IODD Checker extension (IODD-Extensions-Release).
    /// </summary>
    public static class GenericChecker {
        /// <summary>
        /// Gets or sets the tailored checker settings. 
        /// </summary>
        public static CheckerSettings CheckerSettings { get; set; } = new CheckerSettings();

        /// <summary>
        /// Resolves the actual process data datatype from the referenced datatype.
        /// </summary>
        /// <param name="processDataInOutModel">The process data in out model.</param>
        /// <param name="datatypeCollection">The datatype collection.</param>
        /// <returns></returns>
        public static Datatype_t ResolveProcessDataDatatype(ProcessDataInOut_t processDataInOutModel, DatatypeCollection_t datatypeCollection) {
            // A DatatypeRef takes precedence. When it is set, the inline Datatype is ignored and
            // the type is looked up by id in the collection. Otherwise the inline Datatype is
            // returned as is, and it may itself be null.
            return processDataInOutModel.DatatypeRef != null ? datatypeCollection.GetDatatype(processDataInOutModel.DatatypeRef.DatatypeId) : processDataInOutModel.Datatype;
        }

        /// <summary>
        /// Resolves the actual process data datatype from the referenced datatype.
        /// </summary>
        /// <param name="datatypeRef">The datatype ref.</param>
        /// <param name="datatypeCollection">The datatype collection.</param>
        /// <returns></returns>
        public static Datatype_t ResolveProcessDataDatatype(this DatatypeRef_t datatypeRef, DatatypeCollection_t datatypeCollection) {
            // Does the same lookup as the other overload, but starts from a bare reference; the
            // result is whatever GetDatatype returns for the id.
            return datatypeCollection.GetDatatype(datatypeRef.DatatypeId);
        }

        /// <summary>
        /// Returns true if this instance and other has any intersection in their binary representation (example: bitLength = 2, bitOffset = 2).
        /// </summary>
        /// <param name="recordItem"></param>
        /// <param name="other"></param>
        /// <param name="datatypeCollection"></param>
        /// <returns></returns>
        public static bool LengthIntersect(this RecordItem_t recordItem, RecordItem_t other, DatatypeCollection_t datatypeCollection) {
            // The other item's datatype must be resolved first, because its bit length defines the
            // span being tested. If no datatype can be found, the result stays false.
            Datatype_t otherDt = null;
            bool returnValue = false;

            if (other.DatatypeRef != null) {
                // List.Find returns null for an unknown id rather than throwing, so a dangling
                // reference simply makes the method return false.
                otherDt = datatypeCollection.Items.Find(x => x.Id.Equals(other.DatatypeRef.DatatypeId));
            }
            else {
                // With no reference, the inline simple datatype is used, and it may also be null.
                otherDt = other.SimpleDatatype;
            }

            if (otherDt != null) {
                // The three clauses together hold exactly when this item's start offset lies
                // inside the other item's span [other.BitOffset .. other.BitOffset + length - 1].
                // Only this item's start is tested; its own length is not read. Example: an item
                // at offset 2 with a length of 2 bits spans bits 2..3, so an item starting at
                // offset 3 intersects it and one starting at offset 4 does not.
                returnValue = (recordItem.BitOffset <= other.BitOffset && recordItem.BitOffset >= other.BitOffset) ||
                              (recordItem.BitOffset <= (other.BitOffset + otherDt.GetBitLength() - 1) && recordItem.BitOffset >= (other.BitOffset + otherDt.GetBitLength() - 1)) ||
                              ((recordItem.BitOffset >= other.BitOffset) && recordItem.BitOffset <= (other.BitOffset + otherDt.GetBitLength() - 1));
            }

            return returnValue;
        }

        /// <summary>
        /// Validates if the single value has a name defintion or not.
        /// </summary>
        /// <param name="singleValue">The single value.</param>
        /// <param name="path">The location in the root tree view.</param>
        /// <returns>List of issues.</returns>
        public static List<Issue_t> ValidateSingleValueName(SingleValue_t singleValue, string path) {
            // The checks run in sequence and do not stop at the first finding, so one name can
            // yield several issues. A null single value returns an empty list.
            var issues = new List<Issue_t>();

            if (singleValue != null) {
                // A missing name is reported on its own as SV_001, and none of the length or
                // pattern checks below run.
                if (singleValue.Name == null) {
                    issues.Add(new Issue_t(IssueId.SV_001,
                                           path,
                                           $"The name for the single value ({singleValue.Value}) is not specified."));
                }
                else {
                    // An empty name falls through to the length and pattern checks rather than
                    // returning, so it can also raise SV_004 when the configured pattern requires
                    // at least one character.
                    if (singleValue.Name.Value.Length == 0) {
                        issues.Add(new Issue_t(IssueId.SV_002,
                                               path,
                                               $"The name for the single value ({singleValue.Value}) is empty."));
                    }

                    // The limit is read from the current CheckerSettings on every call, keyed by
                    // MaximumSingleValueNameLength. This lookup sits outside the try block below.
                    MaximumValueProperty_t max = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumSingleValueNameLength));

                    // The comparison is strictly greater than, so a name exactly at the limit
                    // passes. With a limit of 32, a 33-character name raises SV_003.
                    if (singleValue.Name.Value.Length > max.MaximumValue) {
                        issues.Add(new Issue_t(IssueId.SV_003,
                                               path,
                                               $"The name for the single value ({singleValue.Value}) exceeds the maximum allowed length ({max.MaximumValue})."));
                    }

                    // The empty catch swallows any exception from the settings lookup, from the
                    // Regex constructor (for example an invalid pattern) or from matching. A
                    // broken pattern setting therefore skips SV_004 silently, while the earlier
                    // findings are kept.
                    try {
                        RegularExpressionProperty_t reg = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.SingleValueNamePattern));
                        Regex regex = new Regex(reg.RegularExpression);

                        // IsMatch succeeds if the pattern matches anywhere in the name, so the
                        // whole name is constrained only when the configured pattern is anchored.
                        if (!regex.IsMatch(singleValue.Name.Value)) {
                            issues.Add(new SolvoTra.IODD_Editor.Checkers.Issue_t(SolvoTra.IODD_Editor.Checkers.IssueId.SV_004,
                                                                                  path,
                                                                                  $"The name for the single value ({singleValue.Value}) does not " +
                                                                                  $"matches with the specified regular expression ({reg.RegularExpression})."));
                        }
                    }
                    catch { }
                }
            }

            // The list holds zero to three issues: SV_001 alone, or any combination of SV_002,
            // SV_003 and SV_004.
            return issues;
        }

        /// <summary>
        /// Validates the value range's name.
        /// </summary>
        /// <param name="valueRange">The value range.</param>
        /// <param name="path">The location in the root tree view.</param>
        /// <returns>List of issues.</returns>
        public static List<Issue_t> ValidateValueRangeName(ValueRange_t valueRange, string path) {
            // Follows the same steps as ValidateSingleValueName, using ids VR_004 to VR_007 and
            // the value-range limit and pattern. The bounds are only echoed in the messages here;
            // ValidateValueRange checks their values.
            var issues = new List<Issue_t>();

            if (valueRange != null) {
                // A missing name is reported once as VR_004, and the remaining checks are skipped.
                if (valueRange.Name == null) {
                    issues.Add(new Issue_t(IssueId.VR_004,
                                           path,
                                           $"The name for the value range [{valueRange.LowerValue} .. {valueRange.UpperValue}] is not specified."));
                }
                else {

                    // An empty name continues to the length and pattern checks, so VR_005 and
                    // VR_007 can appear together.
                    if (valueRange.Name.Value.Length == 0) {
                        issues.Add(new Issue_t(IssueId.VR_005,
                                               path,
                                               $"The name for the value range [{valueRange.LowerValue} .. {valueRange.UpperValue}] is empty."));
                    }

                    // The length limit is keyed by MaximumValueRangeNameLength. A name of equal
                    // length passes; only longer names raise VR_006.
                    MaximumValueProperty_t max = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumValueRangeNameLength));

                    if (valueRange.Name.Value.Length > max.MaximumValue) {
                        issues.Add(new Issue_t(IssueId.VR_006,
                                               path,
                                               $"The name for the value range [{valueRange.LowerValue} .. {valueRange.UpperValue}] exceeds the maximum allowed length ({max.MaximumValue})."));
                    }

                    // Exceptions are swallowed here as for single value names: a missing or
                    // malformed ValueRangeNamePattern setting skips only VR_007.
                    try {
                        RegularExpressionProperty_t reg = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.ValueRangeNamePattern));
                        Regex regex = new Regex(reg.RegularExpression);

                        // The match is unanchored unless the pattern itself is anchored, so a
                        // pattern without ^ and $ accepts any name that contains a matching part.
                        if (!regex.IsMatch(valueRange.Name.Value)) {
                            issues.Add(new Issue_t(IssueId.VR_007,
                                                   path,
                                                   $"The name for the value range [{valueRange.LowerValue} .. {valueRange.UpperValue}] does not " +
                                                   $"matches with the specified regular expression ({reg.RegularExpression})."));
                        }
                    }
                    catch { }
                }
            }

            return issues;
        }

        /// <summary>
        /// Checks the name text reference of the object.
        /// </summary>
        /// <param name="textRef">The text reference.</param>
        /// <param name="path">The location in the root tree view.</param>
        /// <param name="attributeName">The attribute name of the text reference i.e. name or title.</param>
        /// <returns>List of issues.</returns>
        public static List<Issue_t> CheckNameTextRef(TextRef_t textRef, string path, string attributeName = "name") {
            // A null reference is not an error; it yields an empty list, so optional name or title
            // references can be passed in without a guard. attributeName changes only the message
            // wording, not which checks run.
            var issues = new List<Issue_t>();

            if (textRef == null) {
                return issues;
            }

            //Check the pattern
            try {
                // Only the pattern check is inside the try block. The two length checks below
                // still run when the pattern lookup or the Regex construction fails.
                RegularExpressionProperty_t reg;
                reg = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.TextRefIdExpressionPattern));
                Regex regex = new Regex(reg.RegularExpression);

                // The pattern is taken from the TextRefIdExpressionPattern setting, the same one
                // used for description references, so names and descriptions share one textId
                // rule.
                if (!regex.IsMatch(textRef.TextId)) {
                    issues.Add(new Issue_t() {
                        Id = IssueId.TR_001,
                        Module = path,
                        Message = $"The {attributeName}'s textId ({textRef.TextId}) does not matches with the specified regular expression: {reg.RegularExpression}."
                    });
                }
            }
            catch { }

            //Check the length of the textId.
            MaximumValueProperty_t max;
            // The textId limit and the text value limit are separate settings. The id check raises
            // TR_002 and the value check raises TR_003.
            max = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumTextIdLength));
            // Length counts UTF-16 chars. An id exactly at MaximumTextIdLength passes.
            if (textRef.TextId.Length > max.MaximumValue) {
                issues.Add(new Issue_t() {
                    Id = IssueId.TR_002,
                    Module = path,
                    Message = $"The {attributeName} textId's ({textRef.TextId}) length exceeds the maximum length allowed ({max.MaximumValue} character)."
                });
            }

            //Check the length of the text value.
            max = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumTextRefValueLength));

            // The text value is limited by MaximumTextRefValueLength, not by the description
            // limit. With a limit of 64 characters, a 65-character text raises TR_003.
            if (textRef.Value.Length > max.MaximumValue) {
                issues.Add(new Issue_t() {
                    Id = IssueId.TR_003,
                    Module = path,
                    Message = $"The {attributeName} text length ({textRef.Value.Length} character) exceeds the maximum length allowed ({max.MaximumValue} character)."
                });
            }

            return issues;
        }

        /// <summary>
        /// Checks the description that is in the form of a text reference.
        /// </summary>
        /// <param name="textRef">The text reference.</param>
        /// <param name="path">The location in the root tree view.</param>
        /// <returns>List of issues.</returns>
        public static List<Issue_t> CheckDescrptionTextRef(TextRef_t textRef, string path) {
            // Has the same structure as CheckNameTextRef, with the same TR_001 and TR_002 checks
            // on the textId. The text itself is measured against MaximumDescriptionLength and
            // reported as TR_004. A null reference gives an empty list.
            var issues = new List<Issue_t>();

            if (textRef != null) {
                //Check the pattern
                try {
                    RegularExpressionProperty_t reg;
                    reg = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.TextRefIdExpressionPattern));
                    Regex regex = new Regex(reg.RegularExpression);

                    // A pattern lookup or construction failure is swallowed, so only TR_001 is
                    // lost; the length checks below still run.
                    if (!regex.IsMatch(textRef.TextId)) {
                        issues.Add(new Issue_t() {
                            Id = IssueId.TR_001,
                            Module = path,
                            Message = $"The description's textId ({textRef.TextId}) does not matches with the specified regular expression: {reg.RegularExpression}."
                        });
                    }
                }
                catch { }

                //Check the length of the textId.
                MaximumValueProperty_t max;
                max = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumTextIdLength));
                // Uses the same MaximumTextIdLength setting as name references, so ids of both
                // kinds share one limit.
                if (textRef.TextId.Length > max.MaximumValue) {
                    issues.Add(new Issue_t() {
                        Id = IssueId.TR_002,
                        Module = path,
                        Message = $"The description's textId's ({textRef.TextId}) length exceeds the maximum length allowed ({max.MaximumValue} character)."
                    });
                }

                //Check the length of the text value. 
                max = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumDescriptionLength));

                // The description limit is usually separate from and larger than the name text
                // limit, which lets long descriptions pass where a name of the same length would
                // raise TR_003.
                if (textRef.Value.Length > max.MaximumValue) {
                    issues.Add(new Issue_t() {
                        Id = IssueId.TR_004,
                        Module = path,
                        Message = $"The description text's length exceeds the maximum length allowed for the description ({max.MaximumValue} character)."
                    });
                }
            }

            return issues;
        }

        /// <summary>
        /// Validates the single value.
        /// </summary>
        /// <param name="singleValue">The single value.</param>
        /// <param name="numericType">Type of the numeric.</param>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static List<Issue_t> ValidateSingleValue(SingleValue_t singleValue, NumericType_t numericType, string path) {
            // The comparison domain is chosen from the runtime type of numericType: Int64 for
            // Integer_t, UInt64 for UInteger_t and double for Float32_t. Any other numeric type
            // gets no checks and an empty list.
            var issues = new List<Issue_t>();

            // The range check and the overlap check are independent, so one single value can raise
            // SV_005 and any number of SV_006 issues together.
            if (numericType is Integer_t) {
                Int64 ivalue = singleValue.ToInt64();
                Int64 imin = ((Integer_t)numericType).MinValue;
                Int64 imax = ((Integer_t)numericType).MaxValue;

                // The test is inclusive at both ends. If the type's limits are -128 and 127, then
                // 127 passes and 128 raises SV_005.
                if (ivalue < imin || ivalue > imax) {
                    issues.Add(new Issue_t(IssueId.SV_005,
                                           path,
                                           $"The single value ({ivalue.ToString()}) exceeds the allowed value range of the data type [{imin.ToString()} - {imax.ToString()}]."));
                }

                //Check whether the single value is overlapping with a value range or not.
                var vrs = ((Integer_t)numericType).ValueRanges.FindAll(singleValueParam => {
                    // The bounds are inclusive, so a single value sitting on a range edge counts
                    // as overlapping. Each overlapping range produces its own SV_006; for example,
                    // value 10 with ranges [0..10] and [10..20] gives two issues.
                    return ivalue >= singleValueParam.LowerValueToInt64() && ivalue <= singleValueParam.UpperValueToInt64();
                });

                if (vrs.Count > 0) {
                    foreach (ValueRange_t vr in vrs) {
                        issues.Add(new Issue_t(IssueId.SV_006,
                                               path,
                                               $"The single value: {singleValue.Value.ToString()} is overlapping with the specified value range [{vr.LowerValue} - {vr.UpperValue}]."));
                    }
                }
            }
            else if (numericType is UInteger_t) {
                // Runs the same checks as the signed branch, but in UInt64, so values above
                // Int64.MaxValue still compare correctly.
                UInt64 uimax = ((UInteger_t)numericType).MaxValue;
                UInt64 uimin = ((UInteger_t)numericType).MinValue;
                UInt64 uvalue = singleValue.ToUInt64();

                if (uvalue < uimin || uvalue > uimax) {
                    issues.Add(new Issue_t(IssueId.SV_005,
                                           path,
                                           $"The single value ({uvalue.ToString()}) exceeds the allowed value range of the data type [{uimin.ToString()} - {uimax.ToString()}]."));
                }

                //Check whether the single value is overlapping with a value range or not.
                var vrs = ((UInteger_t)numericType).ValueRanges.FindAll(singleValueParam => {
                    // The unsigned overlap test is inclusive in the same way as the signed one.
                    return uvalue >= singleValueParam.LowerValueToUInt64() && uvalue <= singleValueParam.UpperValueToUInt64();
                });

                if (vrs.Count > 0) {
                    foreach (ValueRange_t vr in vrs) {
                        issues.Add(new Issue_t(IssueId.SV_006,
                                               path,
                                               $"The single value: {singleValue.Value.ToString()} is overlapping with the specified value range [{vr.LowerValue} - {vr.UpperValue}]."));
                    }
                }
            }
            else if (numericType is Float32_t) {
                // These literals are float.MaxValue and float.MinValue widened to double, so the
                // test flags values that a 32-bit float cannot hold. The message prints the float
                // constants in invariant culture.
                double max = 3.4028234663852886E+38;
                double min = -3.4028234663852886E+38;
                // The value is converted to double so that magnitudes beyond the float range can
                // be compared at all, instead of being lost in the conversion.
                double fvalue = singleValue.ToDouble();

                if (fvalue < min || fvalue > max) {
                    issues.Add(new Issue_t(IssueId.SV_005,
                                           path,
                                           $"The single value ({fvalue.ToString(CultureInfo.InvariantCulture)}) exceeds the allowed value range of the data type [{float.MinValue.ToString(CultureInfo.InvariantCulture)} - {float.MaxValue.ToString(CultureInfo.InvariantCulture)}]."));
                }

                //Check whether the single value is overlapping with a value range or not.
                var vrs = ((Float32_t)numericType).ValueRanges.FindAll(singleValueParam => {
                    // The overlap test on the range bounds is done in double and is inclusive, as
                    // in the integer branches.
                    return fvalue >= singleValueParam.LowerValueToDouble() && fvalue <= singleValueParam.UpperValueToDouble();
                });

                if (vrs.Count > 0) {
                    foreach (ValueRange_t vr in vrs) {
                        issues.Add(new Issue_t(IssueId.SV_006,
                                               path,
                                               $"The single value: {singleValue.Value.ToString()} is overlapping with the specified value range [{vr.LowerValue} - {vr.UpperValue}]."));
                    }
                }
            }
            return issues;
        }

        /// <summary>
        /// Validates the value range.
        /// </summary>
        /// <param name="valueRange">The value range.</param>
        /// <param name="numericType">Type of the numeric.</param>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static List<Issue_t> ValidateValueRange(ValueRange_t valueRange, NumericType_t numericType, string path) {
            // Runs four independent checks in order: lower bound, upper bound, overlap with
            // sibling ranges, and ordering. Every failure is reported. The numeric domain again
            // follows the runtime type of numericType, and other types give an empty list.
            List<Issue_t> issues = new List<Issue_t>();

            if (numericType is Integer_t) {
                Int64 lower = valueRange.LowerValueToInt64();
                Int64 upper = valueRange.UpperValueToInt64();
                Integer_t iDt = numericType as Integer_t;

                // Both ends are checked separately, so a range lying wholly outside the type's
                // limits raises VR_001 and VR_002 together.
                if (lower < iDt.MinValue || lower > iDt.MaxValue) {
                    issues.Add(new Issue_t(IssueId.VR_001,
                                           path,
                                           $"The value range's [{lower.ToString()} .. {upper.ToString()}] lower value exceeds the allowed value range of the data type [{iDt.MinValue.ToString()} - {iDt.MaxValue.ToString()}]."));
                }

                // An upper bound beyond the type's limits raises VR_002 even when the lower bound
                // is valid.
                if (upper < iDt.MinValue || upper > iDt.MaxValue) {
                    issues.Add(new Issue_t(IssueId.VR_002,
                                           path,
                                           $"The value range's [{lower.ToString()}..{upper.ToString()}] upper value exceeds the allowed value range of the data type [{iDt.MinValue.ToString()} - {iDt.MaxValue.ToString()}]."));
                }

                // Compares against the other ranges of the same datatype, skipping the range under
                // test through the x != valueRange filter. One VR_008 is raised for each range
                // found to intersect.
                var ivrsWithSameParentInt = iDt.ValueRanges.FindAll(x => x != valueRange && x.ValueRangeIntersect(valueRange, numericType));

                foreach (ValueRange_t vr in ivrsWithSameParentInt) {
                    issues.Add(new Issue_t() {
                        Id = IssueId.VR_008,
                        Module = path,
                        Message = $"The value range [{lower.ToString()} .. {upper.ToString()}] intersects with the value range [{vr.LowerValue} .. {vr.UpperValue}]."
                    });
                }
                // Equal bounds also count as invalid: both [5..5] and [7..3] raise VR_003.
                if (lower >= upper) {
                    issues.Add(new Issue_t() {
                        Id = IssueId.VR_003,
                        Module = path,
                        Message = $"The value range's [{lower.ToString()} .. {upper.ToString()}] lower value must be less than the upper value."
                    });
                }
            }
            else if (numericType is UInteger_t) {
                // The unsigned branch converts both bounds to UInt64, so the comparisons are never
                // affected by sign.
                UInt64 lower = valueRange.LowerValueToUInt64();
                UInt64 upper = valueRange.UpperValueToUInt64();
                UInteger_t uiDt = numericType as UInteger_t;

                if (lower < uiDt.MinValue || lower > uiDt.MaxValue) {
                    issues.Add(new Issue_t(IssueId.VR_001,
                                           path,
                                           $"The value range's [{lower.ToString()}..{upper.ToString()}] lower value exceeds the allowed value range of the data type [{uiDt.MinValue.ToString()} - {uiDt.MaxValue.ToString()}]."));
                }

                if (upper < uiDt.MinValue || upper > uiDt.MaxValue) {
                    issues.Add(new Issue_t(IssueId.VR_002,
                                           path,
                                           $"The value range's [{lower.ToString()}..{upper.ToString()}] upper value exceeds the allowed value range of the data type [{uiDt.MinValue.ToString()} - {uiDt.MaxValue.ToString()}]."));
                }

                var uivrsWithSameParent = uiDt.ValueRanges.FindAll(x => x != valueRange && x.ValueRangeIntersect(valueRange, numericType));

                foreach (ValueRange_t vr in uivrsWithSameParent) {
                    issues.Add(new Issue_t() {
                        Id = IssueId.VR_008,
                        Module = path,
                        Message = $"The value range [{lower.ToString()} .. {upper.ToString()}] intersects with the value range [{vr.LowerValue} .. {vr.UpperValue}]."
                    });
                }

                // The same strict rule applies: lower must be below upper, with no single-point
                // ranges.
                if (lower >= upper) {
                    issues.Add(new Issue_t() {
                        Id = IssueId.VR_003,
                        Module = path,
                        Message = $"The value range's [{lower.ToString()}..{upper.ToString()}] lower value must be less than the upper value."
                    });
                }
            }
            else if (numericType is Float32_t) {
                // The float branch compares in double against the float limits widened to double,
                // as ValidateSingleValue does.
                double lower = valueRange.LowerValueToDouble();
                double upper = valueRange.UpperValueToDouble();
                Float32_t fDt = numericType as Float32_t;

                // The check is against the float type's own limits, not against limits stored on
                // fDt.
                if (lower < -3.4028234663852886E+38 || lower > 3.4028234663852886E+38) {
                    issues.Add(new Issue_t(IssueId.VR_001,
                                           path,
                                           $"The value range's [{lower.ToString(CultureInfo.InvariantCulture)}..{upper.ToString(CultureInfo.InvariantCulture)}] lower value exceeds the allowed value range of the data type [{float.MinValue.ToString(CultureInfo.InvariantCulture)} - {float.MaxValue.ToString(CultureInfo.InvariantCulture)}]."));
                }

                if (upper < -3.4028234663852886E+38 || upper > 3.4028234663852886E+38) {
                    issues.Add(new Issue_t(IssueId.VR_002,
                                           path,
                                           $"The value range's [{lower.ToString(CultureInfo.InvariantCulture)}..{upper.ToString(CultureInfo.InvariantCulture)}] upper value exceeds the allowed value range of the data type [{float.MinValue.ToString(CultureInfo.InvariantCulture)} - {float.MaxValue.ToString(CultureInfo.InvariantCulture)}]."));
                }

                // Sibling ranges are collected as in the integer branches, one VR_008 for each
                // intersecting range.
                var fvrsWithSameParent = fDt.ValueRanges.FindAll(x => x != valueRange && x.ValueRangeIntersect(valueRange, numericType));

                foreach (ValueRange_t vr in fvrsWithSameParent) {
                    issues.Add(new Issue_t() {
                        Id = IssueId.VR_008,
                        Module = path,
                        Message = $"The value range [{lower.ToString()} .. {upper.ToString()}] intersects with the value range [{vr.LowerValue} .. {vr.UpperValue}]."
                    });
                }

                // Ordering is checked in double, so [1.5..1.5] raises VR_003.
                if (lower >= upper) {
                    issues.Add(new Issue_t() {
                        Id = IssueId.VR_003,
                        Module = path,
                        Message = $"The value range's [{lower.ToString()}..{upper.ToString()}] lower value must be less than the upper value."
                    });
                }
            }
            return issues;
        }

        /// <summary>
        /// Validates the default value.
        /// </summary>
        /// <param name="path">The location in the root tree view.</param>
        /// <param name="datatype">The datatype of the variable.</param>
        /// <param name="datatypeCollection">The datatype collection to manipulate and to check against other datatypes.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>List of issues.</returns>
        public static List<Issue_t> ValidateDefaultValue(string path, Datatype_t datatype, DatatypeCollection_t datatypeCollection, string defaultValue) {
            // A null datatype or a null default value returns an empty list. An empty string is
            // still checked and fails, for example, boolean and integer parsing. The checks
            // applied depend on the runtime datatype matched by the switch, and datatypes without
            // a case produce no issues.
            List<Issue_t> issues = new List<Issue_t>();

            if (datatype != null && defaultValue != null) {
                switch (datatype) {
                    // Only the exact, case-sensitive strings "0", "false", "1" and "true" are
                    // accepted. "True" or "01" fall through to VAR_035.
                    case Boolean_t booleanDatatype:
                        if (defaultValue.Equals("0") || defaultValue.Equals("false")) {
                            // The membership test applies only when the boolean type defines
                            // single values; when it defines none, any accepted literal passes.
                            if (booleanDatatype.SingleValues.Count > 0) {
                                // A false default must match a single value whose ToBoolean()
                                // result is 0x00.
                                if (!booleanDatatype.SingleValues.Exists(x => x.ToBoolean() == 0x00)) {
                                    issues.Add(new Issue_t() {
                                        Id = IssueId.VAR_036,
                                        Module = path,
                                        Message = $"The default value: '" + defaultValue + "' is not defined in the single value collection. " +
                                                  $"If single value(s) is/are defined the default value must be an existing single value."
                                    });
                                }
                            }
                        }
                        else if (defaultValue.Equals("1") || defaultValue.Equals("true")) {
                            // A true default must match a single value whose ToBoolean() result is
                            // 0xFF; "1" and "true" are treated the same.
                            if (booleanDatatype.SingleValues.Count > 0) {
                                if (!booleanDatatype.SingleValues.Exists(x => x.ToBoolean() == 0xFF)) {
                                    issues.Add(new Issue_t() {
                                        Id = IssueId.VAR_036,
                                        Module = path,
                                        Message = $"The default value: '" + defaultValue + "' is not defined in the single value collection. " +
                                                  $"If single value(s) is/are defined the default value must be an existing single value."
                                    });
                                }
                            }
                        }
                        else {
                            // Any other spelling is rejected outright, without looking at the
                            // single values.
                            issues.Add(new Issue_t() {
                                Id = IssueId.VAR_035,
                                Module = path,
                                Message = $"The default value: '" + defaultValue + "' is invalid for the boolean data type, " +
                                          $"the value must be either '0', 'false', '1' or 'true'."
                            });
                        }
                        break;
                    case UInteger_t uintDatatype:
                        // UInt64.TryParse without a culture uses the current culture and integer
                        // style. Negative numbers such as "-1", decimals such as "1.5" and hex
                        // strings fail and raise VAR_037.
                        if (UInt64.TryParse(defaultValue, out var uvalue)) {
                            // The type's limits are checked first. Only an in-range value is then
                            // tested against value ranges and single values, so an out-of-range
                            // value gets VAR_038 alone.
                            if (uintDatatype.MinValue <= uvalue && uvalue <= uintDatatype.MaxValue) {
                                // When both value ranges and single values exist, membership in
                                // either suffices. With only one kind, the value must belong to
                                // it; with neither, any value within the type's limits passes.
                                // Example: ranges [0..10] plus single value 20 accept 5 and 20 but
                                // reject 15 with VAR_039.
                                if (uintDatatype.ValueRanges.Count > 0 && uintDatatype.SingleValues.Count > 0) {
                                    bool isInValueRange = uintDatatype.ValueRanges.Exists(vr => uvalue >= vr.LowerValueToUInt64() && uvalue <= vr.UpperValueToUInt64());
                                    bool isInSingleValue = uintDatatype.SingleValues.Exists(sv => uvalue == sv.ToUInt64());

                                    if (!(isInValueRange || isInSingleValue)) {
                                        issues.Add(new Issue_t() {
                                            Id = IssueId.VAR_039,
                                            Module = path,
                                            Message = $"The default value: '" + defaultValue + "' is not in a valid value range and / or not defined as a valid single value."
                                        });
                                    }
                                }
                                else if (uintDatatype.ValueRanges.Count > 0) {
                                    // With only value ranges defined, the value must fall inside
                                    // one of them, bounds included.
                                    bool isInValueRange = uintDatatype.ValueRanges.Exists(vr => uvalue >= vr.LowerValueToUInt64() && uvalue <= vr.UpperValueToUInt64());

                                    if (!isInValueRange) {
                                        issues.Add(new Issue_t() {
                                            Id = IssueId.VAR_039,
                                            Module = path,
                                            Message = $"The default value: '" + defaultValue + "' is not in a valid value range and / or not defined as a valid single value."
                                        });
                                    }
                                }
                                else if (uintDatatype.SingleValues.Count > 0) {
                                    // With only single values defined, the value must equal one of
                                    // them exactly.
                                    bool isInSingleValue = uintDatatype.SingleValues.Exists(sv => uvalue == sv.ToUInt64());

                                    if (!isInSingleValue) {
                                        issues.Add(new Issue_t() {
                                            Id = IssueId.VAR_039,
                                            Module = path,
                                            Message = $"The default value: '" + defaultValue + "' is not in a valid value range and / or not defined as a valid single value."
                                        });
                                    }
                                }
                            }
                            else {
                                // VAR_038 is raised for a parsed value outside MinValue..MaxValue,
                                // for example 300 for a type whose maximum is 255.
                                issues.Add(new Issue_t() {
                                    Id = IssueId.VAR_038,
                                    Module = path,
                                    Message = $"The default value: '{defaultValue}' is out of the range [{uintDatatype.MinValue.ToString()}..{uintDatatype.MaxValue.ToString()}] defined by the unsigned integer data type."
                                });
                            }
                        }
                        else {
                            // VAR_037 covers any text that cannot be parsed as UInt64, including
                            // values larger than UInt64.MaxValue.
                            issues.Add(new Issue_t() {
                                Id = IssueId.VAR_037,
                                Module = path,
                                Message = $"The default value: '" + defaultValue + "' is invalid for the unsigned integer data type."
                            });
                        }
                        break;
                    case Integer_t intDatatype:
                        // Runs the same three-level check as the unsigned case, with VAR_040,
                        // VAR_041 and VAR_042, parsing as Int64 in the current culture, so "-5" is
                        // accepted here.
                        if (Int64.TryParse(defaultValue, out var value)) {
                            if (intDatatype.MinValue <= value && value <= intDatatype.MaxValue) {
                                if (intDatatype.ValueRanges.Count > 0 && intDatatype.SingleValues.Count > 0) {
                                    // Either kind of membership suffices when both kinds are
                                    // defined, as in the unsigned branch.
                                    bool isInValueRange = intDatatype.ValueRanges.Exists(vr => value >= vr.LowerValueToInt64() && value <= vr.UpperValueToInt64());
                                    bool isInSingleValue = intDatatype.SingleValues.Exists(sv => value == sv.ToInt64());

                                    if (!(isInValueRange || isInSingleValue)) {
                                        issues.Add(new Issue_t() {
                                            Id = IssueId.VAR_042,
                                            Module = path,
                                            Message = $"The default value: '" + defaultValue + "' is not in a valid value range and / or not defined as a valid single value."
                                        });
                                    }
                                }
                                else if (intDatatype.ValueRanges.Count > 0) {
                                    bool isInValueRange = intDatatype.ValueRanges.Exists(vr => value >= vr.LowerValueToInt64() && value <= vr.UpperValueToInt64());

                                    if (!isInValueRange) {
                                        issues.Add(new Issue_t() {
                                            Id = IssueId.VAR_042,
                                            Module = path,
                                            Message = $"The default value: '" + defaultValue + "' is not in a valid value range and / or not defined as a valid single value."
                                        });
                                    }
                                }
                                else if (intDatatype.SingleValues.Count > 0) {
                                    bool isInSingleValue = intDatatype.SingleValues.Exists(sv => value == sv.ToInt64());

                                    if (!isInSingleValue) {
                                        issues.Add(new Issue_t() {
                                            Id = IssueId.VAR_042,
                                            Module = path,
                                            Message = $"The default value: '" + defaultValue + "' is not in a valid value range and / or not defined as a valid single value."
                                        });
                                    }
                                }
                            }
                            else {
                                // VAR_041 is raised when the parsed value lies outside the integer
                                // type's own limits; the ranges and single values are not
                                // examined.
                                issues.Add(new Issue_t() {
                                    Id = IssueId.VAR_041,
                                    Module = path,
                                    Message = $"The default value: '{defaultValue}' is out of the range [{intDatatype.MinValue.ToString()}..{intDatatype.MaxValue.ToString()}] defined by the integer data type."
                                });
                            }
                        }
                        else {
                            issues.Add(new Issue_t() {
                                Id = IssueId.VAR_040,
                                Module = path,
                                Message = $"The default value: '" + defaultValue + "' is invalid for the integer data type."
                            });
                        }
                        break;
                    case Float32_t floatDatatype:
                        // Parses with the invariant culture and NumberStyles.Float, so "1.5e3" and
                        // "-0.25" are accepted but a comma decimal separator or a thousands
                        // separator is not. Unlike the integer cases, there is no check against
                        // the type's own limits, only against the defined value ranges and single
                        // values.
                        if (Single.TryParse(defaultValue, NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var fvalue)) {
                            if (floatDatatype.ValueRanges.Count > 0 && floatDatatype.SingleValues.Count > 0) {
                                // Range bounds and single values are converted to float before
                                // comparing. Single values must be exactly equal as floats, and
                                // ranges include their bounds.
                                bool isInValueRange = floatDatatype.ValueRanges.Exists(vr => fvalue >= vr.LowerValueToFloat() && fvalue <= vr.UpperValueToFloat());
                                bool isInSingleValue = floatDatatype.SingleValues.Exists(sv => fvalue == sv.ToFloat());

                                if (!(isInValueRange || isInSingleValue)) {
                                    issues.Add(new Issue_t() {
                                        Id = IssueId.VAR_044,
                                        Module = path,
                                        Message = $"The default value: '" + defaultValue + "' is not in a valid value range and / or not defined as a valid single value."
                                    });
                                }
                            }
                            else if (floatDatatype.ValueRanges.Count > 0) {
                                // With only value ranges defined, a default outside every range
                                // raises VAR_044.
                                bool isInValueRange = floatDatatype.ValueRanges.Exists(vr => fvalue >= vr.LowerValueToFloat() && fvalue <= vr.UpperValueToFloat());

                                if (!isInValueRange) {
                                    issues.Add(new Issue_t() {
                                        Id = IssueId.VAR_044,
                                        Module = path,
                                        Message = $"The default value: '" + defaultValue + "' is not in a valid value range and / or not defined as a valid single value."
                                    });
                                }
                            }
                            else if (floatDatatype.SingleValues.Count > 0) {
                                bool isInSingleValue = floatDatatype.SingleValues.Exists(sv => fvalue == sv.ToFloat());

                                if (!isInSingleValue) {
                                    issues.Add(new Issue_t() {
                                        Id = IssueId.VAR_044,
                                        Module = path,
                                        Message = $"The default value: '" + defaultValue + "' is not in a valid value range and / or not defined as a valid single value."
                                    });
                                }
                            }
                        }
                        else {
                            // VAR_043 covers any text that the invariant float parse rejects, such
                            // as "abc" or "1,5".
                            issues.Add(new Issue_t() {
                                Id = IssueId.VAR_043,
                                Module = path,
                                Message = $"The default value: '" + defaultValue + "' is invalid for the float data type."
                            });
                        }
                        break;
                    case String_t stringDatatype:
                        // The fixed length is a byte count, so the string is measured in encoded
                        // bytes. In UTF-8 a character such as 'é' takes two bytes, which makes the
                        // four-character "café" five bytes long. Every encoding other than UTF8 is
                        // handled by the US-ASCII branch below.
                        if (stringDatatype.Encoding == StringEncoding.UTF8) {
                            // Only defaults longer than FixedLength raise VAR_045; shorter strings
                            // pass.
                            if (Encoding.UTF8.GetByteCount(defaultValue) > stringDatatype.FixedLength) {
                                issues.Add(new Issue_t() {
                                    Id = IssueId.VAR_045,
                                    Module = path,
                                    Message = $"The length (UTF8 encoded) of the default value: '{defaultValue}' " +
                                              $"({Encoding.UTF8.GetByteCount(defaultValue)} byte) exceeds the fixed length defined by the data type: {stringDatatype.FixedLength} byte."
                                });
                            }
                        }
                        else {
                            // Check the length of the default value.
                            if (Encoding.ASCII.GetByteCount(defaultValue) > stringDatatype.FixedLength) {
                                issues.Add(new Issue_t() {
                                    Id = IssueId.VAR_045,
                                    Module = path,
                                    Message = $"The length (US-ASCII encoded) of the default value: '{defaultValue}' " +
                                              $"({Encoding.UTF8.GetByteCount(defaultValue)} byte) exceeds the fixed length defined by the data type: {stringDatatype.FixedLength} byte."
                                });
                            }

                            // Check the encoding.
                            bool isOutOfRange = defaultValue.Any(c => c > 0x7f);

                            // Any char above 0x7F lies outside US-ASCII. The length check above
                            // and this character check are independent, so both can fire for one
                            // value.
                            if (isOutOfRange) {
                                // All offending characters, repeats included, are listed
                                // comma-separated in a single VAR_050 issue. For example, "Maß"
                                // lists ß.
                                var invalidChars = defaultValue.ToList().FindAll(c => c > 0x7f);
                                issues.Add(new Issue_t() {
                                    Id = IssueId.VAR_050,
                                    Module = path,
                                    Message = $"The default value: " + defaultValue + ", contains invalid characters according to the encoding (US-ASCII). " +
                                              $"The invalid characters are: " + String.Join(",", invalidChars) + "."
                                });
                            }
                        }
                        break;
                    case OctetString_t octetStringDatatype:
                        // TryParse rejects text that is not a valid octet string, and that raises
                        // VAR_048 instead of a length check.
                        if (OctetString_t.TryParse(defaultValue, out var ocResult)) {
                            // The parsed byte count must equal FixedLength exactly, so a default
                            // shorter than the fixed length also raises VAR_049.
                            if (ocResult.Length != octetStringDatatype.FixedLength) {
                                issues.Add(new Issue_t() {
                                    Id = IssueId.VAR_049,
                                    Module = path,
                                    Message = $"The length of the default value: '{defaultValue}' " +
                                              $"({ocResult.Length} byte) does not equals to the fixed length defined by the data type: {octetStringDatatype.FixedLength} byte."
                                });
                            }
                        }
                        else {
                            issues.Add(new Issue_t() {
                                Id = IssueId.VAR_048,
                                Module = path,
                                Message = $"The default value: '" + defaultValue + "' is invalid for the OctetString data type."
                            });
                        }
                        break;
                    case Time_t time:
                        // The pattern comes from the datatype instance itself, not from
                        // CheckerSettings. Time and time-span failures share VAR_046.
                        if (!time.TimeRegex.IsMatch(defaultValue)) {
                            issues.Add(new Issue_t() {
                                Id = IssueId.VAR_046,
                                Module = path,
                                Message = $"The default value: '" + defaultValue + "' does not follow the regular expression: " + time.TimeRegex.ToString() + "."
                            });
                        }
                        break;
                    case TimeSpan_t timeSpan:
                        // Uses the time-span pattern of this instance and the same VAR_046 id as
                        // the time case.
                        if (!timeSpan.TimeSpanRegex.IsMatch(defaultValue)) {
                            issues.Add(new Issue_t() {
                                Id = IssueId.VAR_046,
                                Module = path,
                                Message = $"The default value: '" + defaultValue + "' does not follow the regular expression: " + timeSpan.TimeSpanRegex.ToString() + "."
                            });
                        }
                        break;
                    case Array_t arrayDatatype:
                        // Starts as null so that an unresolvable element type skips validation
                        // instead of raising an issue.
                        SimpleDatatype_t simpleDatatype = null;

                        // The element type comes from the referenced datatype when a reference is
                        // set, and otherwise from BaseType.
                        if (arrayDatatype.DatatypeRef != null) {
                            Datatype_t datatypeResult = datatypeCollection.GetDatatype(arrayDatatype.DatatypeRef.DatatypeId);

                            // A reference that resolves to a non-simple type, or to nothing,
                            // leaves simpleDatatype null, and the array default goes unchecked.
                            if (datatypeResult is SimpleDatatype_t dtRes) {
                                simpleDatatype = dtRes;
                            }
                        }
                        else {
                            simpleDatatype = arrayDatatype.BaseType;
                        }

                        if (simpleDatatype != null) {
                            // Recurses with the same default string against the element type, so
                            // the whole default is validated as one element value. The path gains
                            // "Array" and "SimpleDatatype" segments so that issues point at the
                            // element type.
                            issues.AddRange(ValidateDefaultValue(Utility.Combine(path, "Array", "SimpleDatatype"), simpleDatatype, datatypeCollection, defaultValue));
                        }
                        break;
                    // The remaining datatypes get no default-value checks and contribute nothing
                    // to the list.
                    default:

                        break;
                }
            }

            return issues;
        }

        /// <summary>
        /// Because this list is static, it is shared by all callers and keeps growing across calls.
        /// CheckCondition appends the id of each variable it resolves, before any datatype checks
        /// and including repeats, and no method of this class clears it.
        /// </summary>
        private static List<string> _conditionalVariables = new List<string>();

        /// <summary>
        /// Checks the condition of the IsAvailable element.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="variableCollection">The variable collection.</param>
        /// <param name="datatypeCollection">The datatype collection.</param>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static List<Issue_t> CheckCondition(IOLinkCondition_t condition, VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection, string path) {
            // A missing variable id is the only case that returns early. Otherwise the method
            // resolves the variable, then its datatype, and branches on whether a subindex is
            // given. A condition whose variable resolves but whose datatype reference cannot be
            // found yields no issues at all.
            List<Issue_t> issues = new List<Issue_t>();

            // IsNullOrEmpty treats both null and "" as missing, and both give CON_006.
            if (String.IsNullOrEmpty(condition.VariableId)) {
                issues.Add(new Issue_t() {
                    Id = IssueId.CON_006,
                    Module = path,
                    Message = $"The variable id is mandatory for the condition element."
                });
                return issues;
            }

            // An unknown id leaves variableResult null, which leads to CON_007 at the end.
            Variable_t variableResult = variableCollection.GetVariable(condition.VariableId);

            if (variableResult != null) {
                Datatype_t assignedDatatype = variableResult.Datatype;

                // A datatype reference overrides the inline type. An unknown referenced id makes
                // assignedDatatype null and skips every later check.
                if (variableResult.DatatypeRef != null) {
                    assignedDatatype = datatypeCollection.Items.Find(x => x.Id.Equals(variableResult.DatatypeRef.DatatypeId));
                }

                // The id is recorded as soon as the variable resolves, even if its datatype later
                // turns out to be unusable.
                _conditionalVariables.Add(condition.VariableId);

                if (assignedDatatype != null) {
                    // Subindex 0 means the whole variable is the condition, so it must be a plain
                    // numeric type other than Float32_t. Records need a subindex (CON_008), and
                    // arrays are never allowed (CON_010).
                    if (condition.Subindex == 0) {
                        if (assignedDatatype is Record_t) {
                            issues.Add(new Issue_t() {
                                Id = IssueId.CON_008,
                                Module = path,
                                Message = $"The used variable ({condition.VariableId}) as condition has a record data type, subindex must be specified (subindex > 0 is expected)."
                            });
                        }
                        else if (assignedDatatype is Array_t) {
                            issues.Add(new Issue_t() {
                                Id = IssueId.CON_010,
                                Module = path,
                                Message = $"The variable's ({condition.VariableId}) data type is array, it can not be used as condition."
                            });
                        }
                        else if (assignedDatatype is NumericType_t && assignedDatatype.GetType() != typeof(Float32_t)) {
                            // The exact-type test excludes Float32_t while admitting the other
                            // numeric types, which CheckConditionValue then checks type by type.
                            issues.AddRange(CheckConditionValue(condition, (NumericType_t)assignedDatatype, path));
                        }
                        else {
                            // Everything else raises CON_005, including Float32_t and every
                            // non-numeric type.
                            issues.Add(new Issue_t() {
                                Id = IssueId.CON_005,
                                Module = path,
                                Message = $"The used variable's ({condition.VariableId}) data type is {assignedDatatype.GetTypeInfo()}, only UInteger, Integer or Boolean type is allowed as condition."
                            });
                        }
                    }
                    else {
                        // With a non-zero subindex, only records are valid, because the subindex
                        // selects a record item. Arrays still raise CON_010, and any other type
                        // raises CON_009.
                        if (assignedDatatype is Record_t recordType) {
                            // Missing subindex access is reported as CON_011 but does not stop the
                            // item lookup below, so further issues can follow for the same
                            // condition.
                            if (!recordType.SubindexAccessSupported) {
                                issues.Add(new Issue_t() {
                                    Id = IssueId.CON_011,
                                    Module = path,
                                    Message = $"The variable's ({condition.VariableId}) record item is used as a condition, the subindex access supported should be set to true."
                                });
                            }

                            // Record items are matched by their Subindex value, not by list
                            // position, and the first match wins.
                            RecordItem_t subvarReferenced = recordType.RecordItems.Find(x => x.Subindex == condition.Subindex);

                            // A subindex that no item carries raises CON_012.
                            if (subvarReferenced != null) {
                                Datatype_t subvarFinalDatatype = subvarReferenced.SimpleDatatype;

                                if (subvarReferenced.DatatypeRef != null) {
                                    // The as cast yields null when the referenced type is missing
                                    // or is not a simple type, and then no issue is raised for the
                                    // item.
                                    subvarFinalDatatype = datatypeCollection.Items.Find(x => x.Id.Equals(subvarReferenced.DatatypeRef.DatatypeId)) as SimpleDatatype_t;
                                }

                                if (subvarFinalDatatype != null) {
                                    // Applies the same rule as for whole variables: numeric, but
                                    // not exactly Float32_t.
                                    if (subvarFinalDatatype is NumericType_t && subvarFinalDatatype.GetType() != typeof(Float32_t)) {
                                        issues.AddRange(CheckConditionValue(condition, (NumericType_t)subvarFinalDatatype, path));
                                    }
                                    else {
                                        issues.Add(new Issue_t() {
                                            Id = IssueId.CON_005,
                                            Module = path,
                                            Message = $"The used record item's ({condition.VariableId} - subindex: {condition.Subindex.ToString()}) data type is {subvarFinalDatatype.ToString()}, only UInteger, Integer or Boolean type is allowed as condition."
                                        });
                                    }
                                }
                            }
                            else {
                                issues.Add(new Issue_t() {
                                    Id = IssueId.CON_012,
                                    Module = path,
                                    Message = $"The used subindex ({condition.Subindex.ToString()}) as condition is not exists in the variable ({condition.VariableId})."
                                });
                            }
                        }
                        else if (assignedDatatype is Array_t) {
                            issues.Add(new Issue_t() {
                                Id = IssueId.CON_010,
                                Module = path,
                                Message = $"The variable's ({condition.VariableId}) data type is array, it can not be used as condition."
                            });
                        }
                        else {
                            // A subindex on a scalar variable is rejected with CON_009, whatever
                            // its numeric type.
                            issues.Add(new Issue_t() {
                                Id = IssueId.CON_009,
                                Module = path,
                                Message = $"The subindex ({condition.Subindex.ToString()}) is not allowed, the variable's ({condition.VariableId}) data type is not complex."
                            });
                        }
                    }
                }
            }
            else {
                // CON_007 is the only issue raised when the variable id does not resolve; no
                // datatype checks run.
                issues.Add(new Issue_t() {
                    Id = IssueId.CON_007,
                    Module = path,
                    Message = $"The variable id ({condition.VariableId}) specified in the condition element does not exists in the variable collection."
                });
            }

            return issues;
        }

        /// <summary>
        /// Checks the condition value of the isAvailable element.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="numericType">Type of the numeric.</param>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static List<Issue_t> CheckConditionValue(IOLinkCondition_t condition, NumericType_t numericType, string path) {
            // The value is parsed as a byte, so only decimal 0..255 is accepted; anything else,
            // such as "256", "-1" or "1.0", raises CON_002. A parsed value is then checked against
            // the type's limits and, if the type defines single values or value ranges, must match
            // one of them.
            List<Issue_t> issues = new List<Issue_t>();

            // Both null and empty condition values raise CON_001, and no parsing is attempted.
            if (String.IsNullOrEmpty(condition.ConditionValue)) {
                issues.Add(new Issue_t() {
                    Id = IssueId.CON_001,
                    Module = path,
                    Message = $"The condition ({condition.ToString()}) value is not set. The condition value is mandatory."
                });
            }
            else {
                //The condition value can only be between 0 .. 255.
                byte bvalue;

                if (Byte.TryParse(condition.ConditionValue, out bvalue)) {
                    if (numericType is UInteger_t) {
                        // A value outside the type's limits raises CON_003; for a type whose
                        // limits are [0..3], "5" is rejected. Only a value within the limits goes
                        // on to the single-value and range test.
                        if (((UInteger_t)numericType).MinValue > bvalue || bvalue > ((UInteger_t)numericType).MaxValue) {
                            issues.Add(new Issue_t() {
                                Id = IssueId.CON_003,
                                Module = path,
                                Message = $"The condition ({condition}) value is out of the allowed range by the data type ([{((UInteger_t)numericType).MinValue}..{((UInteger_t)numericType).MaxValue}])."
                            });
                        }
                        else {
                            // The membership rule applies only when at least one single value or
                            // range is defined. The value must then equal a single value or lie
                            // inside a range, bounds included. Example: single values {0, 1} plus
                            // range [10..20] accept 1 and 15 but reject 5 with CON_004.
                            if ((((UInteger_t)numericType).SingleValues.Count > 0 || ((UInteger_t)numericType).ValueRanges.Count > 0) &&
                                 !(((UInteger_t)numericType).SingleValues.Exists(x => x.ToUInt64() == bvalue) || ((UInteger_t)numericType).ValueRanges.Exists(x => x.LowerValueToUInt64() <= bvalue && x.UpperValueToUInt64() >= bvalue))
                                  ) {
                                issues.Add(new Issue_t() {
                                    Id = IssueId.CON_004,
                                    Module = path,
                                    Message = $"The condition value (" + condition.ConditionValue + ") is not defined as a single value and it is not in a defined value range."
                                });
                            }
                        }
                    }
                    else if (numericType is Integer_t) {
                        // The byte is widened for the signed comparison. Negative conditions
                        // cannot be expressed, because only 0..255 parses.
                        if (((Integer_t)numericType).MinValue > bvalue || bvalue > ((Integer_t)numericType).MaxValue) {
                            issues.Add(new Issue_t() {
                                Id = IssueId.CON_003,
                                Module = path,
                                Message = $"The condition({condition}) value is out of the allowed range by the data type ([{((Integer_t)numericType).MinValue}..{((Integer_t)numericType).MaxValue}])."
                            });
                        }
                        else {
                            // This signed membership test mirrors the unsigned one, using Int64
                            // conversions of single values and range bounds.
                            if ((((Integer_t)numericType).SingleValues.Count > 0 || ((Integer_t)numericType).ValueRanges.Count > 0) &&
                                 !(((Integer_t)numericType).SingleValues.Exists(x => x.ToInt64() == bvalue) || ((Integer_t)numericType).ValueRanges.Exists(x => x.LowerValueToInt64() <= bvalue && x.UpperValueToInt64() >= bvalue))
                                ) {
                                issues.Add(new Issue_t() {
                                    Id = IssueId.CON_004,
                                    Module = path,
                                    Message = $"The condition value (" + condition.ConditionValue + ") is not defined as a single value and it is not in a defined value range."
                                });
                            }
                        }
                    }
                    // This is a separate test, not part of the if-else chain above. A Boolean_t
                    // condition value above 1, such as "2", raises CON_003, while 0 and 1 pass.
                    if ((numericType is Boolean_t) && (bvalue > 1)) {
                        issues.Add(new Issue_t() {
                            Id = IssueId.CON_003,
                            Module = path,
                            Message = $"The condition({condition}) value is out of the allowed range by the data type ([0 (false) .. 1 (true)])."
                        });
                    }
                }
                else {
                    // CON_002 covers any text that Byte.TryParse rejects, whether it is too large,
                    // negative or not an integer.
                    issues.Add(new Issue_t() {
                        Id = IssueId.CON_002,
                        Module = path,
                        Message = $"The condition ({condition}) value can only hold values between 0..255."
                    });
                }
            }

            return issues;
        }
    }
}
