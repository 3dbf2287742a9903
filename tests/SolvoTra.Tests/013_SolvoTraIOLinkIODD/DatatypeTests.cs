/*
 * Builds an IODD DatatypeCollection from inline XML and checks three things: parsing, encoding
 * values to raw bytes and back, and refusing values a datatype does not allow. ParseCollection
 * first sets the static ExternalTextCollection so that textId references such as TI_Level resolve
 * to English texts, then parses five datatypes. Each test parses its own collection. The expected
 * bytes show raw values as big-endian arrays in which a record item's bitOffset counts from the
 * last bit of the record, so offset 0 is the final byte.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.Resources;
using Xunit;

namespace SolvoTra.Tests.IOLinkIODD
{
    /// <summary>
    /// The static ExternalTextCollection set in ParseCollection is shared with the other IODD
    /// tests, which is why this class joins that collection.
    /// </summary>
    [Collection(IoddCollection.Name)]
    public class DatatypeTests
    {
        /// <summary>
        /// Default IODD namespace plus the xsi prefix; without the prefix declaration the xsi:type
        /// attributes in the fragments would not load.
        /// </summary>
        private const string Namespaces = "xmlns=\"http://www.io-link.com/IODD/2010/10\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"";

        /// <summary>
        /// Loads the text into a new XmlDocument and returns its root element; LoadXml throws
        /// XmlException on malformed text.
        /// </summary>
        private static XmlNode Fragment(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        /// <summary>
        /// Returns a collection of five datatypes: a 24-bit record, a 16-bit unsigned level, a
        /// 4-character US-ASCII string, an array of two TimeSpanT values and a TimeT.
        /// </summary>
        private static DatatypeCollection_t ParseCollection()
        {
            // Must run before the collection is parsed, since Name elements look up their textId
            // in this static collection; the texts are given under the English primary language.
            IOLinkDeviceDescriptionBase_t.ExternalTextCollection = new ExternalTextCollection_t(Fragment(
                "<ExternalTextCollection " + Namespaces + "><PrimaryLanguage xml:lang=\"en\">" +
                "<Text id=\"TI_Off\" value=\"Off\"/><Text id=\"TI_Level\" value=\"Level\"/><Text id=\"TI_Trim\" value=\"Trim\"/>" +
                "</PrimaryLanguage></ExternalTextCollection>"), Languages.EN);

            // The record comes first: it references D_Level, which is defined after it.
            return new DatatypeCollection_t(Fragment(
                "<DatatypeCollection " + Namespaces + ">" +
                "<Datatype id=\"D_Setting\" xsi:type=\"RecordT\" bitLength=\"24\">" +
                "<RecordItem subindex=\"1\" bitOffset=\"8\"><DatatypeRef datatypeId=\"D_Level\"/><Name textId=\"TI_Level\"/></RecordItem>" +
                "<RecordItem subindex=\"2\" bitOffset=\"0\"><SimpleDatatype xsi:type=\"IntegerT\" bitLength=\"8\"/><Name textId=\"TI_Trim\"/></RecordItem>" +
                "</Datatype>" +
                "<Datatype id=\"D_Level\" xsi:type=\"UIntegerT\" bitLength=\"16\">" +
                "<SingleValue value=\"0\"><Name textId=\"TI_Off\"/></SingleValue><ValueRange lowerValue=\"10\" upperValue=\"4000\"/>" +
                "</Datatype>" +
                "<Datatype id=\"D_Text\" xsi:type=\"StringT\" fixedLength=\"4\" encoding=\"US-ASCII\"/>" +
                "<Datatype id=\"D_Spans\" xsi:type=\"ArrayT\" count=\"2\"><SimpleDatatype xsi:type=\"TimeSpanT\"/></Datatype>" +
                "<Datatype id=\"D_Stamp\" xsi:type=\"TimeT\"/>" +
                "</DatatypeCollection>"));
        }

        [Fact]
        public void DatatypeCollectionIsParsedFromTheIoddXml()
        {
            DatatypeCollection_t collection = ParseCollection();

            // D_Level has one named single value 0 ("Off") and one range 10 to 4000, so both
            // Single calls expect exactly one entry.
            var level = Assert.IsType<UInteger_t>(collection.GetDatatype("D_Level"));
            Assert.Equal(16, level.BitLength);
            Assert.Equal("Off", Assert.Single(level.SingleValues).Name.Value);
            Assert.Equal(4000UL, Assert.Single(level.ValueRanges).UpperValueToUInt64());

            var text = Assert.IsType<String_t>(collection.GetDatatype("D_Text"));
            Assert.Equal(4, text.FixedLength);
            Assert.Equal(StringEncoding.USACII, text.Encoding);

            var record = Assert.IsType<Record_t>(collection.GetDatatype("D_Setting"));
            // Subindexes come out in document order, 1 then 2, even though item 1 sits at the
            // higher bit offset.
            Assert.Equal(new byte[] { 1, 2 }, record.RecordItems.ConvertAll(x => x.Subindex).ToArray());
            Assert.Equal("D_Level", record.RecordItems[0].DatatypeRef.DatatypeId);
            // The DatatypeRef is resolved to a UInteger_t equivalent to D_Level, although D_Level
            // is parsed after the record.
            Assert.True(((UInteger_t)record.RecordItems[0].SimpleDatatype).EquivalentTo(level));
            Assert.Equal("Trim", record.RecordItems[1].Name.Value);

            var array = Assert.IsType<Array_t>(collection.GetDatatype("D_Spans"));
            Assert.Equal(2, array.Count);
            Assert.IsType<TimeSpan_t>(array.BaseType);
            // Two TimeSpanT items of 64 bits each give 2 × 64 = 128 bits.
            Assert.Equal(128, array.GetBitLength());
        }

        [Fact]
        public void ValuesAreEncodedToRawBytesAndDecodedBack()
        {
            DatatypeCollection_t collection = ParseCollection();

            var record = (Record_t)collection.GetDatatype("D_Setting");
            record.SetValue(1, "1000", out string error);
            record.SetValue(2, "-2", out error);
            // Item 1 (16 bits at bitOffset 8) takes the first two bytes: 1000 = 0x03E8. Item 2
            // (8-bit integer at bitOffset 0) takes the last byte: -2 as two's complement is 0xFE.
            Assert.Equal(new byte[] { 0x03, 0xE8, 0xFE }, record.GetRawValue());
            // Decoding follows the same layout: 0x0FA0 = 4000 for item 1, 0x05 = 5 for item 2.
            record.SetRawValue(new byte[] { 0x0F, 0xA0, 0x05 });
            Assert.Equal("4000", record.GetValue(1));
            Assert.Equal("5", record.GetValue(2));

            var text = (String_t)collection.GetDatatype("D_Text");
            Assert.True(text.TrySetValue("AB", out error));
            // A fixed-length string is padded with zero bytes up to its 4 characters.
            Assert.Equal(new byte[] { 0x41, 0x42, 0, 0 }, text.GetRawValue());
            // A raw value shorter than the fixed length is accepted and decodes to just the
            // characters given.
            text.SetRawValue(new byte[] { 0x43, 0x44 });
            Assert.Equal("CD", text.GetValue());

            var spans = (Array_t)collection.GetDatatype("D_Spans");
            spans.SetValue(1, "00:00:01.5000000", out error);
            spans.SetValue(2, "-00:01:00", out error);
            byte[] raw = spans.GetRawValue();
            // Only the first item's 8 bytes are checked: whole seconds 1 in the first four bytes
            // and 0x80000000, half of 2^32, in the next four, which is the half second.
            Assert.Equal(new byte[] { 0, 0, 0, 1, 0x80, 0, 0, 0 }, raw[0..8]);
            // The clone starts from the parsed type and takes its value only from the raw bytes,
            // so reading item 2 proves that the negative span round-trips.
            var copy = (Array_t)collection.GetDatatype("D_Spans").Clone();
            copy.SetRawValue(raw);
            Assert.Equal("-00:01:00", copy.GetValue(2));

            var stamp = (Time_t)collection.GetDatatype("D_Stamp");
            Assert.True(stamp.TrySetValue("2024-01-31 12:00:00", out error));
            // The four fraction bytes are zero because the time has no sub-second part.
            Assert.Equal(new byte[] { 0xE9, 0x64, 0xB4, 0xC0, 0, 0, 0, 0 }, stamp.GetRawValue());
        }

        [Fact]
        public void SubOctetArrayItemsArePackedAndLongRecordItemsDecoded()
        {
            // Eight booleans take one byte. 0x81 sets bits 0 and 7, which decode as items 1 and 8
            // true and the rest false; encoding gives the same byte back.
            var flags = new Array_t(8, new Boolean_t());
            flags.SetRawValue(new byte[] { 0x81 });
            Assert.Equal(new[] { "true", "false", "true" }, new[] { flags.GetValue(1), flags.GetValue(2), flags.GetValue(8) });
            Assert.Equal(new byte[] { 0x81 }, flags.GetRawValue());

            // 264 bits is 33 bytes. The 32-character string at bitOffset 8 fills bytes 0 to 31 and
            // the 8-bit item at offset 0 fills byte 32, so an item longer than 8 bytes must still
            // decode.
            var record = new Record_t(Fragment(
                "<Datatype " + Namespaces + " id=\"D_Long\" xsi:type=\"RecordT\" bitLength=\"264\">" +
                "<RecordItem subindex=\"1\" bitOffset=\"8\"><SimpleDatatype xsi:type=\"StringT\" fixedLength=\"32\" encoding=\"US-ASCII\"/><Name textId=\"TI_Level\"/></RecordItem>" +
                "<RecordItem subindex=\"2\" bitOffset=\"0\"><SimpleDatatype xsi:type=\"UIntegerT\" bitLength=\"8\"/><Name textId=\"TI_Trim\"/></RecordItem>" +
                "</Datatype>"), ParseCollection());
            byte[] raw = new byte[33];
            Array.Fill(raw, (byte)0x41, 0, 32);
            raw[32] = 7;
            record.SetRawValue(raw);
            Assert.Equal(new string('A', 32), record.GetValue(1));
            Assert.Equal("7", record.GetValue(2));
        }

        [Fact]
        public void ValuesOutsideTheDatatypeAreRefused()
        {
            DatatypeCollection_t collection = ParseCollection();

            var level = (UInteger_t)collection.GetDatatype("D_Level");
            // 0 is allowed because it is a declared single value, even though it lies outside the
            // range 10 to 4000.
            Assert.True(level.TrySetValue("0", out string error));
            // 5000 fits in 16 bits but matches neither the single value nor the range, so this
            // gives the single-value/range error.
            Assert.False(level.TrySetValue("5000", out error));
            Assert.Equal(TextResource.uintegerSingleValueValueRangeErrorString, error);
            // 70000 exceeds the 16-bit maximum of 65535 and gives the out-of-range error instead.
            Assert.False(level.TrySetValue("70000", out error));
            Assert.Equal(TextResource.valueIsOutOfRangeErrorString, error);
            // Refused values leave the last accepted value, "0", in place.
            Assert.Equal("0", level.GetValue());

            var text = (String_t)collection.GetDatatype("D_Text");
            // Five characters exceed fixedLength 4; "Ä" is outside US-ASCII and fails as a format
            // error.
            Assert.False(text.TrySetValue("ABCDE", out error));
            Assert.Equal(TextResource.givenStringIsTooLongErrorString, error);
            Assert.False(text.TrySetValue("Ä", out error));
            Assert.Equal(TextResource.valueFormatErrorString, error);
        }
    }
}
