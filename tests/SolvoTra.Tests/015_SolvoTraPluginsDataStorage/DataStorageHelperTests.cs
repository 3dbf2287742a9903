/*
 * Converts a data storage content byte list into objects and back, and rejects content whose
 * lengths don't add up. Each object is encoded as a two-byte big-endian index, a subindex byte, a
 * length byte and then that many data bytes: 0x00 0x10 gives index 16 and 0x40 0x01 gives index
 * 16385. The source name passed in ("Master") heads the error the logger records.
 */
using System.Collections.Generic;
using SolvoTra.Plugins.DataStorage.Models;
using Xunit;

namespace SolvoTra.Tests.PluginsDataStorage
{
    public class DataStorageHelperTests
    {
        [Fact]
        public void ContentBecomesObjectsAndBack()
        {
            var content = new List<byte> { 0x00, 0x10, 0x00, 0x02, 0xAB, 0xCD, 0x40, 0x01, 0x03, 0x01, 0x07 };

            Assert.True(DataStorageHelper.ProcessDataStorageContent(content, "Master", out List<DataStorageObject_t> objects, new RecordingLogger()));

            Assert.Equal(2, objects.Count);
            Assert.Equal("16/0: AB-CD", $"{objects[0].Index}/{objects[0].Subindex}: {System.BitConverter.ToString(objects[0].Data)}");
            Assert.Equal("16385/3: 07", $"{objects[1].Index}/{objects[1].Subindex}: {System.BitConverter.ToString(objects[1].Data)}");
            // Re-encoding the two objects must give back the exact input bytes, header layout and
            // order included.
            Assert.Equal(content, DataStorageHelper.CreateDataStorageContent(objects));
        }

        [Theory]
        [InlineData(new byte[] { 0x00, 0x10, 0x00 })]                               // shorter than index, subindex and length
        [InlineData(new byte[] { 0x00, 0x10, 0x00, 0x03, 0xAB, 0xCD })]             // length beyond the content
        [InlineData(new byte[] { 0x00, 0x10, 0x00, 0x01, 0xAB, 0x00, 0x11 })]       // a header cut short after an object
        public void ContentOfAWrongLengthIsRefused(byte[] content)
        {
            var logger = new RecordingLogger();

            // Each malformed content returns false and logs an error headed with the given name.
            Assert.False(DataStorageHelper.ProcessDataStorageContent(new List<byte>(content), "Master", out _, logger));
            Assert.Contains(logger.Errors, e => e.Contains("Master: Can't process the received data storage content"));
        }
    }
}
