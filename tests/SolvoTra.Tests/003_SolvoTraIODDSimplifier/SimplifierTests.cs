/*
 * Tests IODDExtensions: Simplify on a file, on text with a given id list, SimplifyXml on a loaded
 * document, and refusal of inputs it does not accept as IODDs. Text ids are replaced by TI_n,
 * where n is the id's position in the order used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using SolvoTra.IODDSimplifier;
using Xunit;

namespace SolvoTra.Tests.IODDSimplifier
{
    public class SimplifierTests
    {
        private static readonly string Iodd = TestPaths.Data("003", "Mini-Device-IODD1.1.xml");

        [Fact]
        public void SimplifyFileReplacesTheTextIdsInTheirOrder()
        {
            string result = IODDExtensions.Simplify(Iodd);

            // TI_0 goes to the vendor text and TI_1 to the device name, so numbering follows the
            // order in which the ids are taken from the file.
            Assert.Contains("<VendorText textId=\"TI_0\" />", result);
            Assert.Contains("<Text id=\"TI_1\" value=\"Mini device\" />", result);
            Assert.DoesNotContain("TN_DeviceName", result);
        }

        [Fact]
        public void SimplifyTextAndXmlUseTheGivenIds()
        {
            var ids = new List<string> { "TN_DeviceName" };

            Assert.Equal("<DeviceName textId=\"TI_0\" />", IODDExtensions.Simplify("<DeviceName textId=\"TN_DeviceName\" />", (IEnumerable<string>)ids));
            // TN_DeviceName_Long becomes TI_1, its index in the list, and is not treated as a
            // TN_DeviceName prefix match that would give TI_0.
            Assert.Equal("<DeviceName textId=\"TI_1\" />", IODDExtensions.Simplify("<DeviceName textId=\"TN_DeviceName_Long\" />", (IEnumerable<string>)new List<string> { "TN_DeviceName", "TN_DeviceName_Long" }));

            var doc = new XmlDocument();
            doc.Load(Iodd);
            // SimplifyXml changes the document in place, so the asserts read doc.OuterXml. With
            // one listed id, TI_0 is the only number it can assign.
            IODDExtensions.SimplifyXml(doc, ids);
            Assert.Contains("textId=\"TI_0\"", doc.OuterXml);
            Assert.Contains("TI_VendorText", doc.OuterXml);
        }

        [Fact]
        public void SimplifyRejectsWhatIsNotAnIodd()
        {
            // Copies of a valid IODD named without the IODD suffix, as .xml and as .txt, are
            // rejected with ArgumentException, so the decision depends on the file name. A missing
            // file whose name is accepted gives FileNotFoundException instead.
            string folder = TestPaths.TempFolder();
            string notIodd = Path.Combine(folder, "Mini-Device.xml");
            File.Copy(Iodd, notIodd);
            File.Copy(Iodd, Path.ChangeExtension(notIodd, ".txt"));

            Assert.Throws<ArgumentException>(() => IODDExtensions.Simplify(notIodd));
            Assert.Throws<ArgumentException>(() => IODDExtensions.Simplify(Path.ChangeExtension(notIodd, ".txt"), new List<string>()));
            Assert.Throws<FileNotFoundException>(() => IODDExtensions.Simplify(Path.Combine(folder, "missing-IODD1.1.xml")));
        }
    }
}
