/*
 * Checks the common utility pieces: the byte array and byte list builders against their parsers in
 * both byte orders, the text builder's key-value lines, the bit-range and text extensions, and the
 * detector that compares a project with a stored base. Each test builds its own objects, so the
 * tests share no state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SolvoTra.Common.Utility.Builders;
using SolvoTra.Common.Utility.Extensions;
using SolvoTra.Common.Utility.Features;
using SolvoTra.Common.Utility.Parsers;
using SolvoTra.Common.Utility.Types;
using Xunit;

namespace SolvoTra.Tests.CommonUtility
{
    public class UtilityTests
    {
        /// <summary>
        /// The enum is byte-sized, so the text builder prints its value with two hex digits. Only
        /// Red carries a description, which the fallback cases rely on.
        /// </summary>
        private enum Colour : byte
        {
            [Description("Bright red")] Red = 0x4D,
            Blue = 2
        }

        [Serializable]
        private class Project
        {
            public string Name;
            public List<int> Values = new List<int>();
        }

        [Theory]
        [InlineData(Endianness.BIG, new byte[] { 0xAB, 0x12, 0x34, 0x00, 0x00, 0x00, 0x07, 0, 0, 0, 0, 0, 0, 0x01, 0x02, 0x09, 0x08 })]
        [InlineData(Endianness.LITTLE, new byte[] { 0xAB, 0x34, 0x12, 0x07, 0x00, 0x00, 0x00, 0x02, 0x01, 0, 0, 0, 0, 0, 0, 0x09, 0x08 })]
        public void BuilderAndParserAgree(Endianness endianness, byte[] expected)
        {
            // Big-endian trace: 0xAB, then 0x1234 as 12 34, 7 as 00 00 00 07, 0x0102 as eight
            // bytes ending 01 02, then 09 and 08 copied as they are, 17 bytes in all.
            // Little-endian reverses only the multi-byte numbers.
            byte[] data = new ByteArrayBuilder_t(endianness).AddByte(0xAB).AddUShort(0x1234).AddUInt(7).AddULong(0x0102)
                .AddByteArray(new byte[] { 0x09 }).AddByteList(new List<byte> { 0x08 }).Build();
            Assert.Equal(expected, data);
            Assert.Equal(expected, new ByteListBuilder_t(endianness).AddByte(0xAB).AddUShort(0x1234).AddUInt(7).AddULong(0x0102)
                .AddByteArray(new byte[] { 0x09 }).AddByteList(new List<byte> { 0x08 }).Build().ToArray());

            var parser = new ByteArrayParser_t(data, endianness);
            Assert.Equal(0xAB, parser.GetByte());
            Assert.Equal(0x1234, parser.GetUShort());
            Assert.Equal(7u, parser.GetUInt());
            Assert.Equal(0x0102ul, parser.GetULong());
            Assert.Equal(new byte[] { 0x09, 0x08 }, parser.GetRest());

            var listParser = new ByteListParser_t(new List<byte>(data), endianness);
            // Position 1 skips the leading 0xAB, so the next two bytes read are the ushort 0x1234.
            listParser.SetPosition(1);
            Assert.Equal(0x1234, listParser.GetUShort());
        }

        [Fact]
        public void ParserPastTheEndThrows()
        {
            var parser = new ByteArrayParser_t(new byte[] { 1 });
            // A single byte cannot fill a ushort, so the read must throw; any exception type is
            // accepted.
            Assert.ThrowsAny<Exception>(() => parser.GetUShort());
        }

        [Fact]
        public void ToStringBuilderWritesKeysValuesEnumsAndComments()
        {
            string text = new ToStringBuilder_t()
                .AppendNumber("Index", (ushort)0x10, "comment")
                .AppendEnum("Colour", Colour.Red, indent: 1)
                .AppendEnum("Unknown", (Colour)9)
                .AppendEnum("Order", Endianness.LITTLE)
                .AppendBool("Flag", true)
                .AppendString("Name", "dev")
                .Build();
            string[] lines = text.Split(Environment.NewLine);

            // Numbers print in hex padded to the type's width, four digits for a ushort, then in
            // decimal in brackets, then the comment after a dash.
            Assert.Equal("Index: 0x0010 (16) - comment", lines[0]);
            // Indent level 1 adds four spaces. An enum shows its description if it has one, else
            // its name, else its number. Its underlying value follows, so the int-based Endianness
            // gets eight hex digits.
            Assert.Equal("    Colour: Bright red || 0x4D (77)", lines[1]);
            Assert.Equal("Unknown: 9 || 0x09 (9)", lines[2]);
            Assert.Equal("Order: LITTLE || 0x00000001 (1)", lines[3]);
            Assert.StartsWith("Flag: ", lines[4]);
            Assert.Equal("Name: dev", lines[5]);
            Assert.Throws<ArgumentNullException>(() => new ToStringBuilder_t().AppendString(null, "x"));
        }

        [Fact]
        public void ExtensionsWorkOnBitRangesAndText()
        {
            byte b = 0;
            // The local variable changes, so these extensions take the value by reference. 5 is
            // 101 in binary; placed in bits 4 to 6 it gives 0x50.
            b.SetValueInBitRange(5, 4, 6);
            Assert.Equal(0x50, b);
            Assert.Equal(5, b.GetValueInBitRange(4, 6));
            Assert.True(b.IsBitSet(4));
            Assert.Throws<ArgumentOutOfRangeException>(() => b.GetValueInBitRange(0, 8));

            ushort u = 0;
            u.SetValueInBitRange(3, 8, 9);
            Assert.Equal(0x0300, u);
            uint i = 0xFF;
            i.ResetBit(0);
            Assert.Equal(0xFEu, i);
            ulong l = 0;
            // Bit 40 lies beyond the low 32 bits, which only a 64-bit value holds.
            l.SetBit(40);
            Assert.True(l.IsBitSet(40));

            Assert.Equal("Bright red", Colour.Red.GetEnumDescription());
            Assert.Equal("Blue", Colour.Blue.GetEnumDescription());
            Assert.Equal("9", ((Colour)9).GetEnumDescription());
            Assert.Equal("Strasse Muenchen", "Straße München".LatinizeGermanCharacters());
            Assert.Equal("Cafe", "Café".RemoveDiacritics());
        }

        [Fact]
        public void UnsavedChangesAreDetected()
        {
            var project = new Project { Name = "a" };
            var detector = new UnsavedChangesDetector_t();
            Assert.False(detector.Check(project));

            detector.IndicateBaseProject(project);
            // Check gives true when the project equals the stored base, and false when there is no
            // base or after a change. The same instance is changed later and then detected, so the
            // base must be a snapshot taken at IndicateBaseProject.
            Assert.True(detector.Check(project));   // unchanged: the same as the base

            project.Values.Add(1);
            Assert.False(detector.Check(project));
        }
    }
}
