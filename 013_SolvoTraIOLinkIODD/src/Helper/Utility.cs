/*
 * Static helpers for the IODD model. They cover bit-length and byte-array arithmetic, conversion
 * between byte lists and their text forms, deep copies made by serialization, unique id creation,
 * enum description lookup, and merging a standard variable reference with the standard variable it
 * names. Most helpers stand alone and keep no state of their own. MergeWithVariable reads the
 * static StandardDefinitionsParser_t lists, so the standard definitions must be parsed before it
 * is called. It deep-copies the matched standard variable with Clone, narrows and extends that
 * copy using the reference's settings, and stores the result on the reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;

using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Helper
{
    /// <summary>
    /// Provide several helper methods.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Convert a number representing a bit length to a number representing the minimum byte count required to fit the bitlength.
        /// </summary>
        static public int ConvertBitlengthToByte(int bitLength)
        {
            // Adding 7 rounds any partial byte up: 1 to 8 bits give 1, 9 bits give (9 + 7) / 8 =
            // 2, and 0 bits give 0.
            return (bitLength + 7) / 8;
        }


        /// <summary>
        /// Rotates the bytes 1 bit right.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        public static void RotateRight(byte[] bytes)
        {
            // ShiftRight returns the bit that fell off the last byte. Putting it into the top bit
            // of the first byte turns the shift into a rotation of the whole array, read as one
            // number with bytes[0] most significant. For example, {0x00, 0x01} becomes {0x80,
            // 0x00}.
            if (ShiftRight(bytes))
            {
                bytes[0] |= 0x80;
            }
        }


        /// <summary>
        /// Shifts the byte the 1 bit right.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns>The overflow</returns>
        public static bool ShiftRight(byte[] bytes)
        {
            bool returnValue = false;
            int length = bytes.Length - 1;
            // Walks from the last byte back to the first, moving each byte's low bit into the high
            // bit of the byte after it.
            for (int i = length; i >= 0; i--)
            {
                bool overflow = (bytes[i] & 0x01) > 0;
                if (i < length)
                {
                    if (overflow == true)
                    {
                        // The loop runs backward, so bytes[i + 1] has already been shifted when
                        // the carry is ORed into it; a forward loop would push the carry out
                        // again. Example {0x01, 0x02}: byte 1 becomes 0x01, then byte 0's low bit
                        // sets it to 0x81 and byte 0 becomes 0x00, giving {0x00, 0x81} with false
                        // returned.
                        bytes[i + 1] |= 0x80;
                    }
                }
                else
                {
                    // Only the last byte's low bit leaves the array, so it alone is the return
                    // value. An empty array skips the loop and returns false.
                    returnValue = overflow;
                }
                bytes[i] = (byte)(bytes[i] >> 1);
            }
            return returnValue;
        }

        /// <summary>
        /// Clones the given source.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">source</exception>
        public static T Clone<T>(T source)
        {
            // The check is on the static type T, not on the runtime type of source. A
            // non-serializable T throws before the null test, even when source is null.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            // Clone the object
            var formatter = new BinaryFormatter();
            var stream = new System.IO.MemoryStream();
            using (stream)
            {
                // Serializing into memory and reading the data back builds a new object graph, so
                // later edits to the result do not reach the source.
                formatter.Serialize(stream, source);
                // The stream must be rewound to the start before Deserialize can read what was
                // just written.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }


        /// <summary>
        /// Truncates the decimal.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="precision">The precision.</param>
        /// <returns></returns>
        public static decimal TruncateDecimal(decimal value, int precision)
        {
            // Example with precision 2 and value 3.14159: step is 100, 314.159 truncates to 314,
            // and the result is 3.14. Truncation goes toward zero, so -3.149 gives -3.14. Math.Pow
            // works in double, and its result is converted to decimal.
            decimal step = (decimal)Math.Pow(10, precision);
            decimal tmp = Math.Truncate(step * value);
            return tmp / step;
        }

        /// <summary>
        /// Reverses the given array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <returns></returns>
        public static byte[] ReverseArray(byte[] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // Fills a new array and leaves the input unchanged.
            byte[] tmp = new byte[array.Length];

            for (int i = array.Length - 1; i >= 0; i--)
            {
                // Element i lands at Length - 1 - i, so {1, 2, 3} becomes {3, 2, 1}.
                tmp[array.Length - i - 1] = array[i];
            }
            return tmp;
        }


        /// <summary>
        /// Converts the given hexadecimal string to a byte list.
        /// </summary>
        /// <param name="svalues">The hex values. Byte value start with 0x and are separated by commas.</param>
        /// <returns></returns>
        public static List<byte> OctetStringToByteList(string svalues)
        {
            // Example "0x1F, 0x0A": removing spaces and commas gives "0x1F0x0A", and splitting on
            // "0x" gives "", "1F", "0A". The empty leading piece is skipped, producing {0x1F,
            // 0x0A}. A null input throws at Replace, and a piece that is not hex or is larger than
            // FF makes Convert.ToByte throw.
            string[] chars = Regex.Split(svalues.Replace(" ", string.Empty).Replace(",", string.Empty), "0x");
            List<byte> returnValue = new List<byte>();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] != string.Empty)
                {
                    returnValue.Add(Convert.ToByte(chars[i], 16));
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Convert the given string to a byte list.
        /// </summary>
        /// <param name="svalues">The byte values. Byte value are separated by commas or white spaces.</param>
        /// <returns></returns>
        public static List<byte> StringToByteList(string svalues)
        {
            // Example "1, 2,300 x": commas become spaces, and splitting on single spaces gives
            // "1", "", "2", "300", "x".
            string[] chars = Regex.Split(svalues.Replace(",", " "), " ");
            List<byte> returnValue = new List<byte>();
            byte b = 0;
            for (int i = 0; i < chars.Length; i++)
            {
                // TryParse drops the empty piece, 300 (above 255) and "x", so the example yields
                // {1, 2}. Invalid pieces are skipped silently, whereas OctetStringToByteList
                // throws on them.
                if (byte.TryParse(chars[i], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out b))
                {
                    returnValue.Add(b);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Converts the given byte list into an hexadecimal string .
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns></returns>
        public static string ByteListToOctetString(List<byte> values)
        {
            if (values != null && values.Count > 0)
            {
                // The "X" format has no fixed width, so values below 16 get a single digit: {10,
                // 255} gives "0xA, 0xFF". OctetStringToByteList reads that text back to the same
                // bytes.
                List<string> chars = values.Select(o => string.Format("0x{0}", o.ToString("X"))).ToList();
                return string.Join(", ", chars);
            }
            // A null list and an empty list both give an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Creates a random unique ID for a new object to be added to the IODD.
        /// </summary>
        /// <returns></returns>
        public static string CreateUniqueId(string prefix = "T_")
        {
            // A null, empty or whitespace prefix is dropped, so the id is then the bare GUID text.
            if (String.IsNullOrWhiteSpace(prefix))
            {
                prefix = string.Empty;
            }
            // Guid.ToString() gives the hyphenated 32-digit form, uppercased here and placed after
            // the prefix ("T_" by default). DatatypeRef_t uses this default when a datatypeId
            // attribute is missing and missing attributes are tolerated.
            return prefix + Guid.NewGuid().ToString().ToUpper();
        }

        /// <summary>
        /// Gets the enum description.
        /// </summary>
        /// <param name="enumValue">The enum value.</param>
        /// <returns></returns>
        public static string GetEnumDescription(Enum enumValue)
        {
            // The field is looked up by the name that ToString returns, so the value must name
            // exactly one declared member. A combined flags value or an undeclared number finds no
            // field.
            var fi = enumValue.GetType().GetField(enumValue.ToString());

            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // Falls back to the member name when the member has no DescriptionAttribute.
            return (attributes.Length > 0) ? attributes[0].Description : enumValue.ToString();
        }


        /// <summary>
        /// Merges the variable definition with the standard variable definition pointed by it's stdVariableRef.
        /// </summary>
        /// <param name="stdVariableRef">The standard variable ref.</param>
        /// <param name="ioddVersion">The iodd version.</param>
        /// <exception cref="System.Exception">The standard definitions are not parsed or the referenced variable is not found.</exception>
        public static void MergeWithVariable(StdVariableRef_t stdVariableRef, IODDVersion ioddVersion)
        {
            if (StandardDefinitionsParser_t.StandardVariables != null)
            {
                string tmp = string.Empty;
                Variable_t stdVariable = null;
                
                // V11 documents search StandardVariables, and every other version searches
                // StandardLegacyVariables. Ids are matched with ordinal, case-sensitive
                // comparison.
                if (ioddVersion == IODDVersion.V11)
                {
                    // Clone copies the matched entry, so the edits below do not change the shared
                    // standard list. When nothing matches, Find yields null, Clone returns null,
                    // and the else branch below throws.
                    stdVariable = Clone(StandardDefinitionsParser_t.StandardVariables.Find(x => x.Id.Equals(stdVariableRef.Id, StringComparison.Ordinal)));
                }
                else
                {
                    stdVariable = Clone(StandardDefinitionsParser_t.StandardLegacyVariables.Find(x => x.Id.Equals(stdVariableRef.Id, StringComparison.Ordinal)));
                }

                if (stdVariable != null)
                {
                    // Default value.
                    if (!string.IsNullOrEmpty(stdVariableRef.DefaultValue))
                    {
                        stdVariable.DefaultValue = stdVariableRef.DefaultValue;
                        // SetDefaultValue is called after DefaultValue is assigned, so the
                        // variable applies the reference's string instead of the standard one. Its
                        // out text goes into tmp.
                        stdVariable.SetDefaultValue(out tmp);
                    }

                    // Excluded from datastorage flag.
                    stdVariable.ExcludedFromDataStorage = stdVariableRef.ExcludedFromDataStorage;

                    // Restrict the fixed length of the variable.
                    if (stdVariableRef.FixedLengthRestriction.HasValue)
                    {
                        // The fixed-length restriction applies only to string, octet string and
                        // array datatypes; arrays take it as their element count. Other datatypes
                        // ignore it.
                        if (stdVariable.Datatype is String_t)
                        {
                            ((String_t)stdVariable.Datatype).FixedLength = stdVariableRef.FixedLengthRestriction.Value;
                        }
                        else if (stdVariable.Datatype is OctetString_t)
                        {
                            ((OctetString_t)stdVariable.Datatype).FixedLength = stdVariableRef.FixedLengthRestriction.Value;
                        }
                        else if (stdVariable.Datatype is Array_t)
                        {
                            ((Array_t)stdVariable.Datatype).SetArrayCount(stdVariableRef.FixedLengthRestriction.Value);
                        }
                    }

                    // Restrict allowed values on the variable.
                    if (stdVariable.Datatype is Boolean_t)
                    {
                        var datatype = (Boolean_t)stdVariable.Datatype;

                        // Keeps only the standard single values whose Value is listed in
                        // StdSingleValueRefs, then appends the reference's own single values.
                        // Removal must come first, or appended values not also listed as
                        // references would be dropped. Example: standard values 0, 1, 2, a
                        // reference to 1 and an own value 5 give 1, 5. An empty StdSingleValueRefs
                        // removes every standard value.
                        datatype.SingleValues.RemoveAll(x => !stdVariableRef.StdSingleValueRefs.Exists(y => y.Value == x.Value));
                        datatype.SingleValues.AddRange(stdVariableRef.SingleValues);
                    }
                    else if (stdVariable.Datatype is UInteger_t)
                    {
                        var datatype = (UInteger_t)stdVariable.Datatype;

                        datatype.SingleValues.RemoveAll(x => !stdVariableRef.StdSingleValueRefs.Exists(y => y.Value == x.Value));
                        // A range survives only when a referenced range has both the same lower
                        // and the same upper value; a partial overlap does not count.
                        datatype.ValueRanges.RemoveAll(x => !stdVariableRef.StdValueRangeRefs.Exists(y => y.LowerValue == x.LowerValue && y.UpperValue == x.UpperValue));
                        datatype.SingleValues.AddRange(stdVariableRef.SingleValues);
                        datatype.ValueRanges.AddRange(stdVariableRef.ValueRanges);
                    }
                    else if (stdVariable.Datatype is Integer_t)
                    {
                        var datatype = (Integer_t)stdVariable.Datatype;

                        datatype.SingleValues.RemoveAll(x => !stdVariableRef.StdSingleValueRefs.Exists(y => y.Value == x.Value));
                        datatype.ValueRanges.RemoveAll(x => !stdVariableRef.StdValueRangeRefs.Exists(y => y.LowerValue == x.LowerValue && y.UpperValue == x.UpperValue));
                        datatype.SingleValues.AddRange(stdVariableRef.SingleValues);
                        datatype.ValueRanges.AddRange(stdVariableRef.ValueRanges);
                    }
                    else if (stdVariable.Datatype is Record_t)
                    {
                        var datatype = (Record_t)stdVariable.Datatype;
                        foreach (var stdRecordItemref in stdVariableRef.StdRecordItemRefs)
                        {
                            // Each record item reference is matched to the item with the same
                            // Subindex. References with no matching item are skipped without
                            // error, and items with no reference keep their standard settings.
                            var recordItem = datatype.RecordItems.FirstOrDefault(x => x.Subindex == stdRecordItemref.Subindex);
                            if (recordItem != null)
                            {
                                // Default value.
                                if (!string.IsNullOrEmpty(stdRecordItemref.DefaultValue))
                                {
                                    // The default reaches the item through a new RecordItemInfo_t
                                    // that carries only the subindex and the value, and
                                    // SetDefaultValue then applies it.
                                    recordItem.SetRecordItemInfo(new RecordItemInfo_t() { Subindex = recordItem.Subindex, DefaultValue = stdRecordItemref.DefaultValue });
                                    recordItem.SetDefaultValue(out tmp);
                                }

                                // Restrict allowed values on the record item.
                                if (recordItem.SimpleDatatype is Boolean_t)
                                {
                                    var recordItemDatatype = (Boolean_t)recordItem.SimpleDatatype;

                                    // Applies the same keep-then-append narrowing as on the
                                    // variable, here to the record item's simple datatype. Other
                                    // simple datatypes are left unchanged.
                                    recordItemDatatype.SingleValues.RemoveAll(x => !stdRecordItemref.StdSingleValueRefs.Any(y => y.Value == x.Value));
                                    recordItemDatatype.SingleValues.AddRange(stdRecordItemref.SingleValues);
                                }
                                else if (recordItem.SimpleDatatype is UInteger_t)
                                {
                                    var recordItemDatatype = (UInteger_t)recordItem.SimpleDatatype;

                                    recordItemDatatype.SingleValues.RemoveAll(x => !stdRecordItemref.StdSingleValueRefs.Any(y => y.Value == x.Value));
                                    recordItemDatatype.ValueRanges.RemoveAll(x => !stdRecordItemref.StdValueRangeRefs.Exists(y => y.LowerValue == x.LowerValue && y.UpperValue == x.UpperValue));
                                    recordItemDatatype.SingleValues.AddRange(stdRecordItemref.SingleValues);
                                    recordItemDatatype.ValueRanges.AddRange(stdRecordItemref.ValueRanges);
                                }
                                else if (recordItem.SimpleDatatype is Integer_t)
                                {
                                    var recordItemDatatype = (Integer_t)recordItem.SimpleDatatype;

                                    recordItemDatatype.SingleValues.RemoveAll(x => !stdRecordItemref.StdSingleValueRefs.Any(y => y.Value == x.Value));
                                    recordItemDatatype.ValueRanges.RemoveAll(x => !stdRecordItemref.StdValueRangeRefs.Exists(y => y.LowerValue == x.LowerValue && y.UpperValue == x.UpperValue));
                                    recordItemDatatype.SingleValues.AddRange(stdRecordItemref.SingleValues);
                                    recordItemDatatype.ValueRanges.AddRange(stdRecordItemref.ValueRanges);
                                }
                                recordItem.DatatypeRef = null;
                            }
                        }
                    }
                    stdVariable.DatatypeRef = null;
                    // The merged copy is stored on the reference, which is the method's only
                    // output; nothing is returned.
                    stdVariableRef.Variable = stdVariable;
                }
                else
                {
                    // Raised when the id has no entry in the list chosen for the IODD version.
                    throw new Exception(string.Format("Can't merge the StdvariableRef (id: {0}) with the original variable read from the StandardDefinitions.xml", stdVariableRef.Id));
                }
            }
            else
            {
                // A null StandardVariables means the standard definitions have not been parsed
                // yet.
                throw new Exception("StandardDefinitions.xml is not parsed, can't resolve the Standard variable references.");
            }
        }

    }
}
