/*
 * Static extension helpers for an IO-Link device description editor. They cover parser settings,
 * collection utilities, model cleanup, text reference handling, value range checks and number
 * formatting. SetupParser sets process-wide flags on the static ParserSettings.
 * FixDatatypeRefDatatypeProperties clears inline datatypes wherever a DatatypeRef is present, so
 * each node carries only the reference. GetTextRefs, ChangeTextId and ChangeTextValue walk the
 * same places inside numeric, record and array datatypes, but differ in how they treat referenced
 * types. The ObservableCollection helpers change collections in place through RemoveAt and Move,
 * so bound views get item-level notifications, and the ToUserFormat overloads read the number
 * format from the ApplicationSettings_t singleton on every call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Checkers;
using static SolvoTra.IOLink.IODD.StandardDefinitionsParser_t;

namespace SolvoTra.IODD_Editor.Classes {
    /// <summary>
    /// Custom and general extensions for C# objects
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Make sure all parser settings are what we really want
        /// </summary>
        public static void SetupParser() {
            // All six flags are static, so they apply process-wide: referenced datatypes are
            // resolved, missing references, members, attributes and parse exceptions are
            // tolerated, and input validation is off.
            ParserSettings.TolerateMissingReferencedDatatype = true;
            ParserSettings.TolerateMissingMembers = true;
            ParserSettings.TolerateMissingAttributes = true;
            ParserSettings.ValidateInput = false;
            ParserSettings.ResolveReferencedDatatypes = true;
            ParserSettings.TolerateParsingExceptions = true;
        }

        /// <summary>
        /// Remove an item via reference unlike the old one that uses Compare
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="item"></param>
        public static void RemoveEx<T>(this ObservableCollection<T> items, T item) {
            // Casting both sides to object makes == compare references for reference types, so a
            // distinct item that is merely Equals-equal is not removed; only the first identical
            // position is taken.
            int removeIndex = -1;

            for(int index = 0; index < items.Count; index++) {
                if((object)items[index] == (object)item) {
                    removeIndex = index;
                    break;
                }
            }

            // removeIndex stays -1 when nothing matched, so an absent item leaves the collection
            // and its notifications untouched.
            if(removeIndex > -1 && removeIndex < items.Count) {
                items.RemoveAt(removeIndex);
            }
        }

        /// <summary>
        /// Remove an item via predicate unlike the old one that uses Compare
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="predicate"></param>
        public static void RemoveEx<T>(this ObservableCollection<T> items, Predicate<T> predicate) {
            // Only the first element that satisfies the predicate is removed; later matches stay
            // in the collection.
            int removeIndex = -1;

            for(int index = 0; index < items.Count; index++) {
                if(predicate(items[index])) {
                    removeIndex = index;
                    break;
                }
            }

            if(removeIndex > -1 && removeIndex < items.Count) {
                items.RemoveAt(removeIndex);
            }
        }

        /// <summary>
        /// Fix datatype references
        /// </summary>
        /// <param name="ioddModel"></param>
        public static void FixDatatypeRefDatatypeProperties(this IOLinkDeviceDescriptionBase_t ioddModel) {
            // Clears the inline part wherever a DatatypeRef exists: arrays lose BaseType and
            // record items lose SimpleDatatype. Other datatypes and a null argument fall through
            // both type patterns unchanged.
            Action<Datatype_t> FixDatatypeReference = new Action<Datatype_t>(d => {
                if(d is Array_t arrayDatatype) {
                    if(arrayDatatype.DatatypeRef != null) {
                        arrayDatatype.BaseType = null;
                    }
                } else if(d is Record_t recordDatatype) {
                    foreach(var recordItem in recordDatatype.RecordItems) {
                        if(recordItem.DatatypeRef != null) {
                            recordItem.SimpleDatatype = null;
                        }
                    }
                }
            });

            foreach(var item in ioddModel.DatatypeCollection.Items) {
                FixDatatypeReference(item);
            }

            // A variable with a DatatypeRef loses its Datatype unless its Id matches an entry of
            // StandardVariables, so standard variables keep their datatype; a variable without a
            // ref gets its inline datatype cleaned instead.
            foreach(var variable in ioddModel.VariableCollection.Variables) {
                if(variable.DatatypeRef != null) {
                    if(!StandardVariables.Exists(item => item.Id.Equals(variable.Id))) {
                        variable.Datatype = null;
                    }
                } else {
                    FixDatatypeReference(variable.Datatype);
                }
            }

            // ProcessDataIn and ProcessDataOut are handled independently; a null side is skipped,
            // and a side with a ref loses its Datatype entirely.
            foreach(var processData in ioddModel.ProcessDataCollection.Items) {
                if(processData.ProcessDataIn != null) {
                    if(processData.ProcessDataIn.DatatypeRef != null) {
                        processData.ProcessDataIn.Datatype = null;
                    } else {
                        FixDatatypeReference(processData.ProcessDataIn.Datatype);
                    }
                }

                if(processData.ProcessDataOut != null) {
                    if(processData.ProcessDataOut.DatatypeRef != null) {
                        processData.ProcessDataOut.Datatype = null;
                    } else {
                        FixDatatypeReference(processData.ProcessDataOut.Datatype);
                    }
                }
            }
        }

        /// <summary>
        /// Format an XMLDocument as string
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        public static string AsString(this XmlDocument xmlDoc) {
            // The StringWriter collects what the indented XmlTextWriter produces, and its text is
            // read inside both using blocks before either writer is disposed.
            using(var sw = new StringWriter()) {
                using(var xw = new XmlTextWriter(sw)) {
                    xw.Formatting = Formatting.Indented;
                    xmlDoc.WriteTo(xw);
                    return sw.ToString();
                }
            }
        }

        /// <summary>
        /// Get all In Out data elements in the process data collection
        /// </summary>
        /// <param name="processDataCollection"></param>
        /// <returns></returns>
        public static IEnumerable<ProcessDataInOut_t> GetProcessDataInOutElements(this ProcessDataCollection_t processDataCollection) {
            // Per item, In is added before Out and null sides are skipped, e.g. items (In1, Out1)
            // and (In2, null) give [In1, Out1, In2].
            var retVal = new List<ProcessDataInOut_t>();

            foreach(var item in processDataCollection.Items) {
                if(item.ProcessDataIn != null) {
                    retVal.Add(item.ProcessDataIn);
                }

                if(item.ProcessDataOut != null) {
                    retVal.Add(item.ProcessDataOut);
                }
            }

            // Return
            return retVal;
        }

        /// <summary>
        /// Find equivalent Items within a source
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="equivalentFunc"></param>
        /// <returns></returns>
        public static List<List<T>> FindEquivalentItems<T>(this List<T> source, Func<T, T, bool> equivalentFunc) {
            // For each item, the group of every source element equivalent to it is built; it is
            // kept only if it has more than one element and no stored group has the same size with
            // all elements contained. Example [A, B, C] with A~B: A gives {A, B} (kept), B gives
            // {A, B} (duplicate, skipped), C gives {C} (size 1, skipped), result [[A, B]]. This
            // costs n² calls to equivalentFunc, and Contains uses default equality.
            var equivalents = new List<List<T>>();

            foreach(var item in source) {
                // Return a list of elements which equivalent to item
                var elems = source.FindAll(x => equivalentFunc(item, x));

                // See if we have already added a list which is duplicate of elems
                bool alreadyAdded = equivalents.Exists(x => x.Count == elems.Count && x.All(elems.Contains));

                // If this list of possibly Matching IDs hasnt been added add it
                if(!alreadyAdded && elems.Count > 1) {
                    equivalents.Add(elems);
                }
            }

            // return our big list
            return equivalents;
        }

        /// <summary>
        /// Contains extension that works with predicate unlike the default Contains
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static bool ContainsEx<T>(this IEnumerable<T> source, Predicate<T> predicate) {
            // Stops at the first match; an empty source returns false without calling the
            // predicate.
            foreach(var item in source) {
                if(predicate(item)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sort
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="comparison"></param>
        public static void SortEx<T>(this ObservableCollection<T> collection, Comparison<T> comparison) {
            // A sorted copy is used as the target, and each target element is moved from its
            // current place in the unsorted tail to position i, so the collection raises Move
            // events instead of being cleared. Example [C, A, B]: i=0, tail [C, A, B], A at 1,
            // Move(1,0) gives [A, C, B]; i=1, tail [C, B], B at 1, Move(2,1) gives [A, B, C]; i=2
            // is Move(2,2). IndexOf uses default equality, so among equal items the first one in
            // the tail is taken.
            List<T> targetList = new List<T>(collection);
            targetList.Sort(comparison);
            for(int i = 0; i < targetList.Count; i++) {
                collection.Move(i + collection.Skip(i).ToList().IndexOf(targetList[i]), i);
            }
        }

        /// <summary>
        /// Find all the items that are equivalent to a list of items
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<List<T>> FindEquivalentItems<T>(this List<T> source) 
            where T : IEquivalent<T> 
        {
            // Same grouping as the delegate overload, but equivalence comes from the item's own
            // EquivalentTo, called as item.EquivalentTo(x) with the outer item on the left.
            var equivalents = new List<List<T>>();

            foreach(var item in source) {
                // Return a list of elements which equivalent to item
                var elems = source.FindAll(x => item.EquivalentTo(x));

                // See if we have already added a list which is duplicate of elems
                bool alreadyAdded = equivalents.Exists(x => x.Count == elems.Count && x.All(elems.Contains));

                // If this list of possibly Matching IDs hasnt been added add it
                if(!alreadyAdded && elems.Count > 1) {
                    equivalents.Add(elems);
                }
            }

            // return our big list
            return equivalents;
        }

        /// <summary>
        /// Format a list of bytes to a readable string
        /// </summary>
        /// <param name="source"></param>
        /// <param name="numberFormat"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string ListToString(this List<byte> source, NumberFormat numberFormat, string separator = ", ") {
            // Format: 11, 12, 13, 14 Etc.
            if(numberFormat == NumberFormat.Decimal) {
                // Decimal output is joined with "," directly, e.g. [11, 12] gives "11,12".
                return string.Join(",", source);
            }
            // Hex otherwise
            else {
                // Each byte becomes "0x" plus two uppercase hex digits, with separator after all
                // but the last, e.g. [10, 255] with ", " gives "0x0A, 0xFF"; an empty list gives
                // an empty string.
                string constructed = string.Empty;
                for(int i = 0; i < source.Count; i++) {
                    if((i + 1) == source.Count) {
                        constructed += string.Format("0x{0}", source[i].ToString("X2"));
                    } else {
                        constructed += string.Format("0x{0}{1}", source[i].ToString("X2"), separator);
                    }
                }

                return constructed;
            }
        }

        /// <summary>
        /// Determine if a ValueRange intersects with another value range
        /// </summary>
        /// <param name="valueRange"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public static bool ValueRangeIntersect(this ValueRange_t valueRange, ValueRange_t other, NumericType_t numericType) {
            // A null other counts as no overlap.
            if(other == null) {
                return false;
            }

            // Each branch compares both ranges' bounds in the width of the numeric type. The first
            // clause matches when this range starts at or before other and reaches its start, e.g.
            // [0,10] vs [5,20]: 0<=5 and 10>=5. The last clause matches when this start lies
            // inside other, e.g. [5,20] vs [0,10].
            if(numericType is UInteger_t) {
                return (valueRange.LowerValueToUInt64() <= other.LowerValueToUInt64() && valueRange.UpperValueToUInt64() >= other.LowerValueToUInt64()) ||
                (valueRange.LowerValueToUInt64() <= other.UpperValueToUInt64() && valueRange.LowerValueToUInt64() >= other.UpperValueToUInt64()) || 
                (valueRange.LowerValueToUInt64() >= other.LowerValueToUInt64() && valueRange.LowerValueToUInt64() <= other.UpperValueToUInt64());
            } else if(numericType is Integer_t) {
                return (valueRange.LowerValueToInt64() <= other.LowerValueToInt64() && valueRange.UpperValueToInt64() >= other.LowerValueToInt64()) ||
                (valueRange.LowerValueToInt64() <= other.UpperValueToInt64() && valueRange.LowerValueToInt64() >= other.UpperValueToInt64()) ||
                (valueRange.LowerValueToInt64() >= other.LowerValueToInt64() && valueRange.LowerValueToInt64() <= other.UpperValueToInt64());
            } else if(numericType is Float32_t) {
                return (valueRange.LowerValueToDouble() <= other.LowerValueToDouble() && valueRange.UpperValueToDouble() >= other.LowerValueToDouble()) ||
                (valueRange.LowerValueToDouble() <= other.UpperValueToDouble() && valueRange.LowerValueToDouble() >= other.UpperValueToDouble()) ||
                (valueRange.LowerValueToDouble() >= other.LowerValueToDouble() && valueRange.LowerValueToDouble() <= other.UpperValueToDouble());
            }

            // Numeric types other than UInteger_t, Integer_t and Float32_t, and a null
            // numericType, report no intersection.
            return false;
        }

        /// <summary>
        /// Converts an enumerable collection into an observable collection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> collection) {
            // The source is enumerated once and items keep their enumeration order.
            var observableCollection = new ObservableCollection<T>();
            foreach(var item in collection) {
                observableCollection.Add(item);
            }

            return observableCollection;
        }

        /// <summary>
        /// Converts an enumerable collection of 1 type into a observable collection of another type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="K"></typeparam>
        /// <param name="collection"></param>
        /// <param name="converter"></param>
        /// <returns></returns>
        public static ObservableCollection<K> ToObservableCollection<T, K>(this IEnumerable<T> collection, Func<T, K> converter) {
            // The converter runs once per item in enumeration order, so a throwing converter stops
            // the build with no collection returned.
            var observableCollection = new ObservableCollection<K>(); 
            foreach(var item in collection) {
                observableCollection.Add(converter(item));
            }

            return observableCollection;

        } 

        /// <summary>
        /// Returns a list of all the textrefs in a datatype
        /// </summary>
        /// <param name="datatype"></param>
        /// <returns></returns>
        public static List<TextRef_t> GetTextRefs(this Datatype_t datatype) {
            // Gathers Clone() results of text refs. For numeric types these are single value
            // names, then value range names. For records they are each item's Name and
            // Description, plus the value names of its inline numeric type when it has no ref. For
            // arrays they are the value names of a numeric BaseType when there is no ref. Any
            // other datatype, including null, gives an empty list.
            var retVal = new List<TextRef_t>();
            if(datatype is NumericType_t numericType) {
                foreach(var item in numericType.GetSingleValues()) {
                    if(item.Name != null) {
                        retVal.Add(item.Name.Clone());
                    }
                }

                foreach(var item in numericType.GetValueRanges()) {
                    if(item.Name != null) {
                        retVal.Add(item.Name.Clone());
                    }
                }
            } else if(datatype is Record_t recordDatatype) {
                foreach(var item in recordDatatype.RecordItems) {
                    if(item.Name != null) {
                        retVal.Add(item.Name.Clone());
                    }

                    if(item.Description != null) {
                        retVal.Add(item.Description.Clone());
                    }

                    if(item.DatatypeRef == null && item.SimpleDatatype != null) {
                        if(item.SimpleDatatype is NumericType_t simpleNumericType) {
                            foreach(var x in simpleNumericType.GetSingleValues()) {
                                if(x.Name != null) {
                                    retVal.Add(x.Name.Clone());
                                }
                            }

                            foreach(var x in simpleNumericType.GetValueRanges()) {
                                if(x.Name != null) {
                                    retVal.Add(x.Name.Clone());
                                }
                            }
                        }
                    }
                }
            } else if(datatype is Array_t arrayDatatype) {
                if(arrayDatatype.DatatypeRef == null) {
                    if(arrayDatatype.BaseType is NumericType_t simpleNumericType) {
                        foreach(var x in simpleNumericType.GetSingleValues()) {
                            if(x.Name != null) {
                                retVal.Add(x.Name.Clone());
                            }
                        }

                        foreach(var x in simpleNumericType.GetValueRanges()) {
                            if(x.Name != null) {
                                retVal.Add(x.Name.Clone());
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Change the textid of a textref
        /// </summary>
        /// <param name="datatype"></param>
        /// <param name="textId"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public static bool ChangeTextId(this Datatype_t datatype, string textId, string newValue) {
            // Every matching TextId is renamed, not just the first, and true means at least one
            // changed. Unlike GetTextRefs, record items and arrays are searched through
            // SimpleDatatype and BaseType without checking DatatypeRef.
            bool changed = false;

            if(datatype is NumericType_t numericType) {
                foreach(var item in numericType.GetSingleValues()) {
                    if(item.Name != null && item.Name.TextId.Equals(textId)) {
                        item.Name.TextId = newValue;
                        changed = true;
                    }
                }

                foreach(var item in numericType.GetValueRanges()) {
                    if(item.Name != null && item.Name.TextId.Equals(textId)) {
                        item.Name.TextId = newValue;
                        changed = true;
                    }
                }
            } else if(datatype is Record_t recordDatatype) {
                foreach(var recordItem in recordDatatype.RecordItems) {
                    if(recordItem.Name != null && recordItem.Name.TextId.Equals(textId)) {
                        recordItem.Name.TextId = newValue;
                        changed = true;
                    }

                    if(recordItem.Description != null && recordItem.Description.TextId.Equals(textId)) {
                        recordItem.Description.TextId = newValue;
                        changed = true;
                    }

                    if(recordItem.SimpleDatatype != null) {
                        if(recordItem.SimpleDatatype is NumericType_t numericSimpleDatatype) {
                            foreach(var item in numericSimpleDatatype.GetSingleValues()) {
                                if(item.Name != null && item.Name.TextId.Equals(textId)) {
                                    item.Name.TextId = newValue;
                                    changed = true;
                                }
                            }

                            foreach(var item in numericSimpleDatatype.GetValueRanges()) {
                                if(item.Name != null && item.Name.TextId.Equals(textId)) {
                                    item.Name.TextId = newValue;
                                    changed = true;
                                }
                            }
                        }
                    }
                }
            } else if(datatype is Array_t arrayDatatype) {
                if(arrayDatatype.BaseType is NumericType_t simpleNumericType) {
                    foreach(var item in simpleNumericType.GetSingleValues()) {
                        if(item.Name != null && item.Name.TextId.Equals(textId)) {
                            item.Name.TextId = newValue;
                            changed = true;
                        }
                    }

                    foreach(var item in simpleNumericType.GetValueRanges()) {
                        if(item.Name != null && item.Name.TextId.Equals(textId)) {
                            item.Name.TextId = newValue;
                            changed = true;
                        }
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Change the value of a textref
        /// </summary>
        /// <param name="datatype"></param>
        /// <param name="textId"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public static bool ChangeTextValue(this Datatype_t datatype, string textId, string newValue) {
            // Same traversal and match rule as ChangeTextId, but the text Value is replaced while
            // the TextId stays as it is.
            bool changed = false;

            if(datatype is NumericType_t numericType) {
                foreach(var item in numericType.GetSingleValues()) {
                    if(item.Name != null && item.Name.TextId.Equals(textId)) {
                        item.Name.Value = newValue;
                        changed = true;
                    }
                }

                foreach(var item in numericType.GetValueRanges()) {
                    if(item.Name != null && item.Name.TextId.Equals(textId)) {
                        item.Name.Value = newValue;
                        changed = true;
                    }
                }
            } else if(datatype is Record_t recordDatatype) {
                foreach(var recordItem in recordDatatype.RecordItems) {
                    if(recordItem.Name != null && recordItem.Name.TextId.Equals(textId)) {
                        recordItem.Name.Value = newValue;
                        changed = true;
                    }

                    if(recordItem.Description != null && recordItem.Description.TextId.Equals(textId)) {
                        recordItem.Description.Value = newValue;
                        changed = true;
                    }

                    if(recordItem.SimpleDatatype != null) {
                        if(recordItem.SimpleDatatype is NumericType_t numericSimpleDatatype) {
                            foreach(var item in numericSimpleDatatype.GetSingleValues()) {
                                if(item.Name != null && item.Name.TextId.Equals(textId)) {
                                    item.Name.Value = newValue;
                                    changed = true;
                                }
                            }

                            foreach(var item in numericSimpleDatatype.GetValueRanges()) {
                                if(item.Name != null && item.Name.TextId.Equals(textId)) {
                                    item.Name.Value = newValue;
                                    changed = true;
                                }
                            }
                        }
                    }
                }
            } else if(datatype is Array_t arrayDatatype) {
                if(arrayDatatype.BaseType is NumericType_t simpleNumericType) {
                    foreach(var item in simpleNumericType.GetSingleValues()) {
                        if(item.Name != null && item.Name.TextId.Equals(textId)) {
                            item.Name.Value = newValue;
                            changed = true;
                        }
                    }

                    foreach(var item in simpleNumericType.GetValueRanges()) {
                        if(item.Name != null && item.Name.TextId.Equals(textId)) {
                            item.Name.Value = newValue;
                            changed = true;
                        }
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Merges standard variables into the variable collection
        /// </summary>
        /// <param name="variables"></param>
        /// <returns></returns>
        public static VariableCollection_t MergeVariableCollection(VariableCollection_t variables) {
            // Each standard variable is merged for IODDVersion.V11 and put into the new
            // collection, and its Variable goes into Variables. The original Variables are
            // appended after these, e.g. 2 standard and 3 plain variables give 5 Variables with
            // the standard ones first. The standard variable objects themselves are reused, not
            // rebuilt.
            var finalCollection = new VariableCollection_t();

            foreach(var sv in variables.StandardVariables) {
                SolvoTra.IOLink.IODD.Helper.Utility.MergeWithVariable(sv, IODDVersion.V11);
                finalCollection.StandardVariables.Add(sv);
                finalCollection.Variables.Add(sv.Variable);
            }

            finalCollection.Variables.AddRange(variables.Variables);
            return finalCollection;
        }

        /// <summary>
        /// Returns true if a filename is valid
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsValidFileName(this string name) {
            // True when name has no character from Path.GetInvalidFileNameChars, so an empty
            // string passes; a null name throws NullReferenceException.
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Get the access rights of a variable by a subindex
        /// </summary>
        /// <param name="variable"></param>
        /// <param name="subindex"></param>
        /// <param name="datatypeCollection"></param>
        /// <returns></returns>
        public static AccessRights_t GetAccessRight(this Variable_t variable, byte subindex, DatatypeCollection_t datatypeCollection) {
            // Starts from the variable-level rights. Subindex 0 addresses the whole variable and
            // keeps them.
            var retVal = new AccessRights_t {
                Read = variable.AccessRights.Read,
                Write = variable.AccessRights.Write
            };

            if(subindex > 0) {
                var usedDatatype = variable.Datatype;
                if(variable.DatatypeRef != null) {
                    // With a DatatypeRef the datatype is resolved from the collection, otherwise
                    // the inline one is used; a failed resolve leaves null and the variable rights
                    // stand.
                    usedDatatype = GenericChecker.ResolveProcessDataDatatype(variable.DatatypeRef, datatypeCollection);
                }

                if(usedDatatype != null)
                {
                    if(usedDatatype is Record_t recordDatatype)
                    {
                        var recordItem = recordDatatype.GetRecordItem(subindex);
                        // Only a record item found at that subindex whose restriction IsRestricted
                        // overrides both Read and Write; arrays and other datatypes keep the
                        // variable rights.
                        if(recordItem != null && recordItem.AccessRightRestriction != null && recordItem.AccessRightRestriction.IsRestricted)
                        {
                            retVal.Read = recordItem.AccessRightRestriction.Read;
                            retVal.Write = recordItem.AccessRightRestriction.Write;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Format an value as user defined format 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToUserFormat(this uint value) {
            // The number format is read from the settings singleton on each call, so a changed
            // user setting affects the next formatted value.
            return Utility.FormatNumber(value, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
        }

        /// <summary>
        /// Format an value as user defined format 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToUserFormat(this byte value) {
            return Utility.FormatNumber(value, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
        }

        /// <summary>
        /// Format an value as user defined format 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToUserFormat(this ushort value) {
            return Utility.FormatNumber(value, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
        }

        /// <summary>
        /// True only for a non-null collection whose standard variable with Variable.Index 2 has a
        /// StdSingleValueRef whose Value string equals "131". The match is a plain string
        /// comparison, and every other case returns false.
        /// </summary>
        public static bool IsV113Device(this VariableCollection_t variableCollection) {
            if(variableCollection != null) {
                var index2Variable = variableCollection.StandardVariables.Find(x => x.Variable.Index == 2);
                if(index2Variable != null) {
                    if(index2Variable.StdSingleValueRefs.Exists(v => v.Value.Equals("131"))) {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
