/*
 * Checks the helper decoders against IO-Link codings: cycle time codes, offset times in both
 * directions, process data length descriptors, ISDU error texts from the resources, and the CRC
 * over a byte list.
 */
using System.Collections.Generic;
using System.Text;
using SolvoTra.ControlTool.Shared.Classes;
using SolvoTra.ControlTool.Shared.ValueConverters;
using Xunit;

namespace SolvoTra.Tests.ControlToolShared
{
    public class SharedTests
    {
        [Theory]
        [InlineData(0x00, 0u)]
        [InlineData(0x0A, 1000u)]
        [InlineData(0x50, 12800u)]
        [InlineData(0x85, 40000u)]
        public void CycleTimeCodeIsDecodedToMicroseconds(byte code, uint microseconds)
        {
            // Bits 7 to 6 pick the time base and bits 5 to 0 the multiplier. 0x0A is 10 × 0.1 ms,
            // 0x50 is 6.4 ms + 16 × 0.4 ms, and 0x85 is 32 ms + 5 × 1.6 ms.
            Assert.Equal(microseconds, Helper.CalculateCycleTime(code));
        }

        [Theory]
        [InlineData("0", "0")]
        [InlineData("10", "0.1")]
        [InlineData("65", "0.68")]
        [InlineData("130", "4.48")]
        [InlineData("193", "46.72")]
        public void OffsetTimeIsCodedBothWays(string code, string milliseconds)
        {
            var formatter = new OffsetTimeFormatter_t();
            Assert.Equal(milliseconds, formatter.FormatValue(code));
            // The codes 10, 65, 130 and 193 each have a different value in the top two bits, so
            // every time base range is covered in both directions.
            Assert.Equal(code, formatter.ConvertBack(milliseconds));
        }

        [Theory]
        [InlineData(0x09, 2)]
        [InlineData(0x83, 4)]
        public void ProcessDataLengthIsDecodedFromTheDescriptor(byte descriptor, ushort length)
        {
            // 0x09 has bit 7 clear and counts 9 bits, which round up to 2 bytes. 0x83 has bit 7
            // set, so its low bits, 3, mean 3 + 1 = 4 bytes.
            Assert.Equal(length, Helper.CalculateProcessDataLength(descriptor));
        }

        [Theory]
        [InlineData(0x80, 0x11, "Index not available - Attempt to read/write an unknown or unsupported index number.")]
        [InlineData(0x81, 0x42, "Vendor specific errors")]
        [InlineData(0x11, 0x00, "Master ISDU timeout")]
        [InlineData(0x80, 0x99, "Error: undefined error")]
        [InlineData(0x10, 0x01, "Error: undefined error")]
        public void ErrorDescriptionsAreReadFromTheResources(byte errorCode, byte additionalCode, string text)
        {
            Assert.Contains(text, Helper.GetErrorDescription(errorCode, additionalCode));
        }

        [Fact]
        public void BlobCrcOfAKnownInput()
        {
            Assert.Equal(0xA10AC412u, CRC.CalculateCRC(new List<byte>(Encoding.ASCII.GetBytes("123456789"))));
            // An empty list still yields a value, 1, rather than throwing.
            Assert.Equal(1u, CRC.CalculateCRC(new List<byte>()));
        }
    }
}
