using System;
using System.Linq;
using SolvoTra.Common.Utility.Extensions;

namespace SolvoTra.Common.Utility.Builders
{
    /// <summary>
    ///     A to-string builder for building a string easier.
    /// </summary>
    public class ToStringBuilder_t
    {
        /// <summary>
        ///     Key-value separator string what will be used in the class. It is inserted between a key and value.
        /// </summary>
        public string KeyValueSeparator { get; }

        /// <summary>
        ///     Enum separator string what will be used in the class. It is inserted after the enum description and before its number
        ///     value.
        /// </summary>
        public string EnumSeparator { get; }

        /// <summary>
        ///     Comment separator string what will be used in the class. It is inserted after key, value and enum if there is a
        ///     comment.
        /// </summary>
        public string CommentSeparator { get; }

        /// <summary>
        ///     Indent string what will be used in the class. It is repeated by the amount of indent parameter given.
        /// </summary>
        public string IndentString { get; }

        // string for building phase
        private string _builtString = "";

        /// <summary>
        ///     Constructor of the to-string builder class.
        /// </summary>
        /// <param name="keyValueSeparator">
        ///     Key-value separator string what will be used in the class. It is inserted between a key and
        ///     value. ": " is set by default when this parameter is omitted.
        /// </param>
        /// <param name="enumSeparator">
        ///     Enum separator string what will be used in the class. It is inserted after the enum description
        ///     and before its number value. " || " is set by default when this parameter is omitted.
        /// </param>
        /// <param name="commentSeparator">
        ///     Comment separator string what will be used in the class. It is inserted after key, value and
        ///     enum if there is a comment. " - " is set by default when this parameter is omitted.
        /// </param>
        /// <param name="indentString">
        ///     Indent string what will be used in the class. It is repeated by the amount of indent parameter
        ///     given. "    " is set by default when this parameter is omitted.
        /// </param>
        public ToStringBuilder_t(string keyValueSeparator = ": ", string enumSeparator = " || ",
                                 string commentSeparator = " - ", string indentString = "    ")
        {
            // Only null is rejected; empty strings are accepted. For example, an empty
            // IndentString makes every indent level add nothing, and an empty KeyValueSeparator
            // joins key and value directly.
            KeyValueSeparator = keyValueSeparator ?? throw new ArgumentNullException(nameof(keyValueSeparator));
            EnumSeparator = enumSeparator ?? throw new ArgumentNullException(nameof(enumSeparator));
            CommentSeparator = commentSeparator ?? throw new ArgumentNullException(nameof(commentSeparator));
            IndentString = indentString ?? throw new ArgumentNullException(nameof(indentString));
        }

        /// <summary>
        ///     Getter of the built string.
        /// </summary>
        /// <returns>
        ///     Built string.
        /// </returns>
        public string Build()
        {
            // Returns the text built so far. Strings are immutable, so later appends never change
            // a value already returned, and the builder can keep appending after Build.
            return _builtString;
        }

        /// <summary>
        ///     Methot to append a new byte number like 0x4D and automatically inserts a separator and a comment after it.
        /// </summary>
        /// <param name="key">
        ///     "key" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="value">
        ///     "value" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="comment">
        ///     "comment" string what is being appended after a comment separator. This string is empty by default when this parameter
        ///     is omitted.
        /// </param>
        /// <param name="indent">
        ///     "indent" integer what is being appended at the beggining of a new line. The default value is 0 when this parameter is
        ///     omitted.
        /// </param>
        /// <returns>
        ///     ToStringBuilder_t object itself for chaining.
        /// </returns>
        public ToStringBuilder_t AppendNumber(string key, byte value, string comment = "", int indent = 0)
        {
            // key is null
            if (key == null)
            {
                // Each entry is written as indent, key, KeyValueSeparator and the converter's text
                // for value. If comment is not empty, CommentSeparator and the comment follow.
                // With the defaults, key "Id", indent 1 and comment "note", the line reads "
                // Id: " then the value text, then " - note".
                throw new ArgumentNullException("key");
            }

            // comment is null
            if (comment == null)
            {
                throw new ArgumentNullException(nameof(comment));
            }

            // we have no previous stored data, it is the first line, so do not start a new line
            if (_builtString != string.Empty)
            {
                // The first entry is recognised only by the built text being empty. If an earlier
                // append wrote no characters at all, the next entry still starts without a
                // newline.
                AppendNewLine();
            }

            // first we append indent so that we can visualize data in a dictionary type
            AppendIndent(indent);

            // appending key value with appropriate separator
            AppendKeyValue(key, Converters.NumberToHexDecString(value));

            // appending comment with comment separator
            AppendText(comment != string.Empty ? CommentSeparator + comment : string.Empty);

            return this;
        }

        /// <summary>
        ///     Methot to append a new ushort number like 0x4D and automatically inserts a separator and a comment after it.
        /// </summary>
        /// <param name="key">
        ///     "key" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="value">
        ///     "value" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="comment">
        ///     "comment" string what is being appended after a comment separator. This string is empty by default when this parameter
        ///     is omitted.
        /// </param>
        /// <param name="indent">
        ///     "indent" integer what is being appended at the beggining of a new line. The default value is 0 when this parameter is
        ///     omitted.
        /// </param>
        /// <returns>
        ///     ToStringBuilder_t object itself for chaining.
        /// </returns>
        public ToStringBuilder_t AppendNumber(string key, ushort value, string comment = "", int indent = 0)
        {
            // key is null
            if (key == null)
            {
                // Same layout and null rules as the byte overload; only the value type passed to
                // Converters.NumberToHexDecString differs.
                throw new ArgumentNullException("key");
            }

            // comment is null
            if (comment == null)
            {
                throw new ArgumentNullException(nameof(comment));
            }

            // we have no previous stored data, it is the first line, so do not start a new line
            if (_builtString != string.Empty)
            {
                AppendNewLine();
            }

            // first we append indent so that we can visualize data in a dictionary type
            AppendIndent(indent);

            // appending key value with appropriate separator
            AppendKeyValue(key, Converters.NumberToHexDecString(value));

            // appending comment with comment separator
            AppendText(comment != string.Empty ? CommentSeparator + comment : string.Empty);

            return this;
        }

        /// <summary>
        ///     Methot to append a new uint number like 0x4D and automatically inserts a separator and a comment after it.
        /// </summary>
        /// <param name="key">
        ///     "key" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="value">
        ///     "value" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="comment">
        ///     "comment" string what is being appended after a comment separator. This string is empty by default when this parameter
        ///     is omitted.
        /// </param>
        /// <param name="indent">
        ///     "indent" integer what is being appended at the beggining of a new line. The default value is 0 when this parameter is
        ///     omitted.
        /// </param>
        /// <returns>
        ///     ToStringBuilder_t object itself for chaining.
        /// </returns>
        public ToStringBuilder_t AppendNumber(string key, uint value, string comment = "", int indent = 0)
        {
            // key is null
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // comment is null
            if (comment == null)
            {
                throw new ArgumentNullException(nameof(comment));
            }

            // we have no previous stored data, it is the first line, so do not start a new line
            if (_builtString != string.Empty)
            {
                AppendNewLine();
            }

            // first we append indent so that we can visualize data in a dictionary type
            AppendIndent(indent);

            // appending key value with appropriate separator
            AppendKeyValue(key, Converters.NumberToHexDecString(value));

            // appending comment with comment separator
            AppendText(comment != string.Empty ? CommentSeparator + comment : string.Empty);

            return this;
        }

        /// <summary>
        ///     Methot to append a new ulong number like 0x4D and automatically inserts a separator and a comment after it.
        /// </summary>
        /// <param name="key">
        ///     "key" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="value">
        ///     "value" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="comment">
        ///     "comment" string what is being appended after a comment separator. This string is empty by default when this parameter
        ///     is omitted.
        /// </param>
        /// <param name="indent">
        ///     "indent" integer what is being appended at the beggining of a new line. The default value is 0 when this parameter is
        ///     omitted.
        /// </param>
        /// <returns>
        ///     ToStringBuilder_t object itself for chaining.
        /// </returns>
        public ToStringBuilder_t AppendNumber(string key, ulong value, string comment = "", int indent = 0)
        {
            // key is null
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // comment is null
            if (comment == null)
            {
                throw new ArgumentNullException(nameof(comment));
            }

            // we have no previous stored data, it is the first line, so do not start a new line
            if (_builtString != string.Empty)
            {
                AppendNewLine();
            }

            // first we append indent so that we can visualize data in a dictionary type
            AppendIndent(indent);

            // appending key value with appropriate separator
            AppendKeyValue(key, Converters.NumberToHexDecString(value));

            // appending comment with comment separator
            AppendText(comment != string.Empty ? CommentSeparator + comment : string.Empty);

            return this;
        }

        /// <summary>
        ///     Methot to append a new enum value like 0x4D and automatically inserts a separator and a comment after it.
        /// </summary>
        /// <param name="key">
        ///     "key" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="value">
        ///     "value" enum that gets its description and its number that is being appended to the end of builder string.
        /// </param>
        /// <param name="comment">
        ///     "comment" string what is being appended after a comment separator. This string is empty by default when this parameter
        ///     is omitted.
        /// </param>
        /// <param name="indent">
        ///     "indent" integer what is being appended at the beggining of a new line. The default value is 0 when this parameter is
        ///     omitted.
        /// </param>
        /// <param name="defaultValue">
        ///     The default value that is going to be printed on the screen, if the enum value is not defined in the enum description.
        ///     The default value is "Reserved".
        /// </param>
        /// <returns>
        ///     ToStringBuilder_t object itself for chaining.
        /// </returns>
        public ToStringBuilder_t AppendEnum(string key, Enum value, string comment = "", int indent = 0,
                                            string defaultValue = "Reserved")
        {
            // key is null
            if (key == null)
            {
                // With the default separators the entry reads key, ": ", the name text, " || ",
                // the converter's text for the same value, and then the optional comment.
                throw new ArgumentNullException("key");
            }

            // value is null
            if (value == null)
            {
                // value is typed Enum, so a boxed value of any enum type is accepted. Defined
                // values are named through GetEnumDescription. Values with no matching member fall
                // back to the enum's own ToString text.
                throw new ArgumentNullException(nameof(value));
            }

            // comment is null
            if (comment == null)
            {
                throw new ArgumentNullException(nameof(comment));
            }

            // defaultValue is null
            if (defaultValue == null)
            {
                throw new ArgumentNullException(nameof(defaultValue));
            }

            // we have no previous stored data, it is the first line, so do not start a new line
            if (_builtString != string.Empty)
            {
                AppendNewLine();
            }

            // first we append indent so that we can visualize data in a dictionary type
            AppendIndent(indent);

            // appending key value with appropriate separator
            AppendKeyValue(key, (Enum.IsDefined(value.GetType(), value)
                                     ? value.GetEnumDescription()
                                     : value
                                           .ToString()) + EnumSeparator + Converters.NumberToHexDecString(value));

            // appending comment with comment separator
            AppendText(comment != string.Empty ? CommentSeparator + comment : string.Empty);

            return this;
        }

        /// <summary>
        ///     Methot to append a new string value like "test" and automatically inserts a separator and a comment after it.
        /// </summary>
        /// <param name="key">
        ///     "key" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="value">
        ///     "value" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="comment">
        ///     "comment" string what is being appended after a comment separator. This string is empty by default when this parameter
        ///     is omitted.
        /// </param>
        /// <param name="indent">
        ///     "indent" integer what is being appended at the beggining of a new line. The default value is 0 when this parameter is
        ///     omitted.
        /// </param>
        /// <returns>
        ///     ToStringBuilder_t object itself for chaining.
        /// </returns>
        public ToStringBuilder_t AppendString(string key, string value, string comment = "", int indent = 0)
        {
            // key is null
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // value is null
            if (value == null)
            {
                // value is written verbatim. If it contains "\n", the following text continues on
                // a new line without indent, unlike in AppendConstructedString.
                throw new ArgumentNullException(nameof(value));
            }

            // comment is null
            if (comment == null)
            {
                throw new ArgumentNullException(nameof(comment));
            }

            // we have no previous stored data, it is the first line, so do not start a new line
            if (_builtString != string.Empty)
            {
                AppendNewLine();
            }

            // first we append indent so that we can visualize data in a dictionary type
            AppendIndent(indent);

            // appending key value with appropriate separator
            AppendKeyValue(key, value);

            // appending comment with comment separator
            AppendText(comment != string.Empty ? CommentSeparator + comment : string.Empty);

            return this;
        }

        /// <summary>
        ///     Method to append multi-lined string. "indent" is inserted indent each time before appending each line of text.
        /// </summary>
        /// <param name="value">
        ///     New string that multi-lined string is appended to current builder string.
        /// </param>
        /// <param name="indent">
        ///     "indent" integer what is being appended at the beggining of a new line. The default value is 0 when this parameter is
        ///     omitted.
        /// </param>
        /// <returns>
        ///     ToStringBuilder_t object itself for chaining.
        /// </returns>
        public ToStringBuilder_t AppendConstructedString(string value, int indent = 0)
        {
            // value is null
            if (value == null)
            {
                // Unlike the other Append methods there is no key and no comment. Each line of
                // value becomes its own line with the given indent.
                throw new ArgumentNullException(nameof(value));
            }

            // we have no previous stored data, it is the first line, so do not start a new line
            if (_builtString != string.Empty)
            {
                // This newline separates the block from earlier text. The loop adds one more
                // newline before every line after the first.
                AppendNewLine();
            }

            // split constructed string by new-lines
            var splittedLines = value.Split('\n');

            // Split is on '\n' only, so a '\r' from "\r\n" input stays at the end of each line.
            // For "a\nb\n" with indent 1 this writes "    a", "\n", "    b", "\n". The final empty
            // piece gets no indent, but the newline before it is still written.
            for (var i = 0; i < splittedLines.Length; i++)
            {
                // do not add new line before first line
                if (i != 0)
                {
                    AppendNewLine();
                }

                // if this if the last line and it is empty, do not add last
                if (i == splittedLines.Length - 1 &&
                    splittedLines[i]
                        == string.Empty)
                {
                    // The newline for this piece was already added above, so a trailing newline in
                    // value is kept while no trailing indent is written. An empty value on an
                    // empty builder adds nothing at all. Empty lines in the middle still get the
                    // indent.
                    continue;
                }

                // first we append indent so that we can visualize data in a dictionary type
                AppendIndent(indent);

                AppendText(splittedLines[i]);
            }

            return this;
        }

        /// <summary>
        ///     Method to append an array of objects. "indent" is inserted indent each time before appending each array value.
        /// </summary>
        /// <param name="key">
        ///     "key" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="value">
        ///     Array with values that is being appended to the end of builder string.
        /// </param>
        /// <param name="indent">
        ///     "indent" integer what is being appended at the beggining of a new line. The default value is 0 when this parameter is
        ///     omitted.
        /// </param>
        /// <returns>
        ///     ToStringBuilder_t object itself for chaining.
        /// </returns>
        public ToStringBuilder_t AppendArray(string key, Array value, int indent = 0)
        {
            // key is null
            if (key == null)
            {
                // The key is written alone, with no KeyValueSeparator. Each element then follows
                // on its own line, one indent level deeper, with its index as the key.
                throw new ArgumentNullException("key");
            }

            // value is null
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // we have no previous stored data, it is the first line, so do not start a new line
            if (_builtString != string.Empty)
            {
                AppendNewLine();
            }

            // first we append indent so that we can visualize data in a dictionary type
            AppendIndent(indent);

            // An empty array writes only the key line. A non-empty value must be one-dimensional,
            // because GetValue with a single index throws ArgumentException for arrays of higher
            // rank.
            AppendText(key);

            // loop values to append value
            for (var i = 0; i < value.Length; i++)
            {
                // automatically check types to append shorter
                switch (value.GetValue(i))
                {
                    // The element type decides the format. byte, ushort and uint go through
                    // AppendNumber, bool through AppendBool, and enums through AppendEnum. Any
                    // other type, including ulong and signed integers, is printed with ToString,
                    // and a null element prints as "null".
                    case byte valueByte:
                        AppendNumber(i.ToString(), valueByte, "", indent + 1);
                        break;
                    case ushort valueUInt16:
                        AppendNumber(i.ToString(), valueUInt16, "", indent + 1);
                        break;
                    case uint valueUInt32:
                        AppendNumber(i.ToString(), valueUInt32, "", indent + 1);
                        break;
                    case bool valueBool:
                        AppendBool(i.ToString(), valueBool, "", indent + 1);
                        break;
                    case Enum valueEnum:
                        AppendEnum(i.ToString(), valueEnum, "", indent + 1);
                        break;
                    default:
                        AppendString(i.ToString(), value.GetValue(i)?.ToString() ?? "null", "", indent + 1);

                        break;
                }
            }

            return this;
        }

        /// <summary>
        ///     Method to append a boolean value.
        /// </summary>
        /// <param name="key">
        ///     "key" string what is being appended to the end of builder string.
        /// </param>
        /// <param name="value">
        ///     The new boolean value.
        /// </param>
        /// <param name="comment">
        ///     "comment" string what is being appended after a comment separator. This string is empty by default when this parameter
        ///     is omitted.
        /// </param>
        /// <param name="indent">
        ///     "indent" integer what is being appended at the beggining of a new line. The default value is 0 when this parameter is
        ///     omitted.
        /// </param>
        /// <param name="trueValue">
        ///     Value of true. This value is shown if the boolean value is true. Default "true" value is assigned
        ///     when this parameter is omitted.
        /// </param>
        /// <param name="falseValue">
        ///     Value of false. This value is shown if the boolean value is false. Default "false" value is
        ///     assigned when this parameter is omitted.
        /// </param>
        /// <returns>
        ///     ToStringBuilder_t object itself for chaining.
        /// </returns>
        public ToStringBuilder_t AppendBool(string key, bool value, string comment = "", int indent = 0,
                                            string trueValue = "true", string falseValue = "false")
        {
            // key is null
            if (key == null)
            {
                // trueValue and falseValue replace the words shown, for example "on" and "off".
                // They may be empty but not null.
                throw new ArgumentNullException("key");
            }

            // comment is null
            if (comment == null)
            {
                throw new ArgumentNullException(nameof(comment));
            }

            // trueValue is null
            if (trueValue == null)
            {
                throw new ArgumentNullException(nameof(trueValue));
            }

            // falseValue is null
            if (falseValue == null)
            {
                throw new ArgumentNullException(nameof(falseValue));
            }

            // we have no previous stored data, it is the first line, so do not start a new line
            if (_builtString != string.Empty)
            {
                AppendNewLine();
            }

            // first we append indent so that we can visualize data in a dictionary type
            AppendIndent(indent);

            // appending key value with appropriate separator
            AppendKeyValue(key, value ? trueValue : falseValue);

            // appending comment with comment separator
            AppendText(comment != string.Empty ? CommentSeparator + comment : string.Empty);

            return this;
        }

        // private methods

        // utilized in append object methods to append indent before the new text
        private void AppendIndent(int indent)
        {
            // A negative indent makes Enumerable.Repeat throw ArgumentOutOfRangeException, and 0
            // adds nothing. Indent 2 with the default IndentString adds 8 spaces.
            AppendText(string.Concat(Enumerable.Repeat(IndentString, indent)));
        }

        // utilized in append object methods to append new line before the new text
        private void AppendNewLine()
        {
            // Always a bare "\n", whatever the platform's Environment.NewLine is.
            AppendText("\n");
        }

        // utilized in append object methods to append key-value pair of texts
        private void AppendKeyValue(string key, string value)
        {
            // With the default separator, key "Id" and value "5" give "Id: 5". Separator text
            // inside key or value is written unchanged.
            AppendText(key + KeyValueSeparator + value);
        }

        // utilized in append object methods to append new text
        private void AppendText(string value)
        {
            // All output goes through here. Every call builds a new string from the previous text
            // plus value.
            _builtString += value;
        }
    }
}
