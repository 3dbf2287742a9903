/*
 * Checks the IOLFW metadata model IoLinkFwDataT against a sample XML file. Reading the file and
 * writing it back must give the same root element text. Checker.ValidateIolfw must follow the
 * model's Crc value, a malformed hardware id pattern must make parsing throw, and vendor ids are
 * limited to decimal text from 1 to 65535. Each test loads its own XmlDocument from the sample, so
 * the attribute one test edits does not reach the others.
 */
using System;
using System.Xml;
using SolvoTra.IOLFWLibrary.Metadata_types;
using SolvoTra.IOLFWLibrary.Utility;
using Xunit;

namespace SolvoTra.Tests.IolfwMetadata
{
    public class IolfwMetadataTests
    {
        /// <summary>
        /// Path of the sample metadata file in the test data folder of this project; the CRC test
        /// passes the path itself to Checker.ValidateIolfw.
        /// </summary>
        private static readonly string Sample = TestPaths.Data("012_SolvoTraIOLFWLibraryMetadatatype", "Acme-Sensor1-20240105-IOLFW1.0.xml");

        private static XmlDocument LoadSample()
        {
            return Helper.LoadXml(Sample);
        }

        [Fact]
        public void MetadataIsReadAndWrittenBackUnchanged()
        {
            XmlDocument source = LoadSample();

            IoLinkFwDataT data = new IoLinkFwDataT(source.DocumentElement);
            XmlDocument written = new XmlDocument();
            written.AppendChild(data.ToXmlNode(written));

            Assert.Equal(new DateTime(2024, 1, 5), data.DocumentInfo.ReleaseDate);
            Assert.True(data.MetaInfo.PasswordRequired);
            Assert.Equal("de", data.MetaInfo.FwDescriptionCollection[1].Language);
            Assert.Equal(source.DocumentElement.OuterXml, written.DocumentElement.OuterXml);
        }

        [Fact]
        public void CrcOfTheMetadataFileIsChecked()
        {
            IoLinkFwDataT data = new IoLinkFwDataT(LoadSample().DocumentElement);
            // The unmodified model's Crc matches the file, so the check passes; any other decimal
            // string stored in Crc must make the same file fail.
            Assert.True(Checker.ValidateIolfw(Sample, data));

            data.Crc = "305419896";
            Assert.False(Checker.ValidateIolfw(Sample, data));
        }

        [Fact]
        public void HardwareIdKeyWithInvalidPatternIsRefused()
        {
            XmlDocument source = LoadSample();
            // Index 1 is the second HardwareIdKey element in document order, so the sample must
            // hold at least two.
            XmlElement key = (XmlElement)source.GetElementsByTagName(HardwareIdKeyT.NodeName)[1];
            key.SetAttribute("idPattern", "3Acme-");

            Assert.Throws<FormatException>(() => new IoLinkFwDataT(source.DocumentElement));
        }

        [Theory]
        [InlineData("65535", true)]
        [InlineData("0", false)]
        [InlineData("65536", false)]
        [InlineData("0x378", false)]
        [InlineData("", false)]
        public void VendorIdMustBeADecimalFrom1To65535(string vendorId, bool valid)
        {
            // Only "65535" passes: "0" and "65536" fall outside the range, "0x378" is hex rather
            // than decimal, and empty text is refused.
            Assert.Equal(valid, MetaInfoT.ValidateVendorId(vendorId));
        }
    }
}
