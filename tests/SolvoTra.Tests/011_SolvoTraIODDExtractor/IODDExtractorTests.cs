/*
 * Extracts the shared test IODD's parameter table into an HTML file and into a PDF and checks the
 * rows. It also checks that a null IODD writes nothing. The PDF stores glyph ids rather than text,
 * so a helper maps them back to characters through each font's ToUnicode table before comparing.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Content;
using PdfSharpCore.Pdf.Content.Objects;
using PdfSharpCore.Pdf.IO;
using SolvoTra.IODDExtractor;
using SolvoTra.IODDExtractor.DocumentHandlers;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.Tests.IOLinkIODD;
using Xunit;

namespace SolvoTra.Tests.IODDExtractor
{
    [Collection(IoddCollection.Name)]
    public class IODDExtractorTests
    {
        /// <summary>
        /// The words the PDF draws, in order, read back through each font's ToUnicode map.
        /// </summary>
        private static string PdfText(string file)
        {
            var words = new StringBuilder();
            PdfDocument pdf = PdfReader.Open(file, PdfDocumentOpenMode.ReadOnly);
            foreach (PdfPage page in pdf.Pages)
            {
                // The map is rebuilt for each page from that page's fonts. Glyph ids from all
                // fonts share one dictionary, so a later font overwrites an earlier font's entry
                // for the same id.
                var glyphs = new System.Collections.Generic.Dictionary<int, char>();
                PdfDictionary fonts = page.Resources.Elements.GetDictionary("/Font");
                foreach (string key in fonts.Elements.Keys)
                {
                    string cmap = fonts.Elements.GetDictionary(key).Elements.GetDictionary("/ToUnicode").Stream.ToString();
                    // Only bfrange entries of three four-digit hex codes are read: first glyph,
                    // last glyph and the character for the first glyph. Each following glyph maps
                    // to the next character, so <0003><0005><0041> gives 3→A, 4→B and 5→C.
                    foreach (Match range in Regex.Matches(cmap, "<([0-9A-F]{4})><([0-9A-F]{4})><([0-9A-F]{4})>"))
                    {
                        int first = System.Convert.ToInt32(range.Groups[1].Value, 16), last = System.Convert.ToInt32(range.Groups[2].Value, 16);
                        for (int glyph = first; glyph <= last; glyph++)
                        {
                            glyphs[glyph] = (char)(System.Convert.ToInt32(range.Groups[3].Value, 16) + glyph - first);
                        }
                    }
                }
                // Only Tj operators are read, so text drawn with other operators is not collected.
                foreach (COperator op in ContentReader.ReadContent(page).OfType<COperator>().Where(x => x.OpCode.Name == "Tj"))
                {
                    string glyphIds = ((CString)op.Operands[0]).Value;
                    // Each glyph id is two bytes, high byte first, held one per char of the
                    // string; a lone last byte is skipped.
                    for (int i = 0; i + 1 < glyphIds.Length; i += 2)
                    {
                        words.Append(glyphs[glyphIds[i] << 8 | glyphIds[i + 1]]);
                    }
                    // The space added after every drawn string is what separates the words the
                    // assertions look for.
                    words.Append(' ');
                }
            }
            return words.ToString();
        }

        [Fact]
        public void HtmlHoldsTheParameterTable()
        {
            string file = Path.Combine(TestPaths.TempFolder(), "Test-Device.html");

            new IODDExtractor_t(StandardDefinitionsFixture.ParseTestIodd(), new HTMLDocumentHandler_t()).Extract(file);

            string html = File.ReadAllText(file);
            Assert.Contains("<h1>Test Device</h1>", html);
            // Each row holds the name, index, subindex, type, size and default value.
            Assert.Contains("<tr><td>Threshold</td><td>65</td><td>0</td><td>UIntegerT</td><td> (2 byte)</td><td>1000</td></tr>", html);
            Assert.Contains("<tr><td>Offset</td><td>66</td><td>0</td><td>IntegerT</td><td> (2 byte)</td><td>-5</td></tr>", html);
            Assert.Contains("<tr><td>Label</td><td>68</td><td>0</td><td>StringT</td><td> (16 byte)</td><td>Line A</td></tr>", html);
            // A record: its own row, then one row a record item with the item's type and default value.
            Assert.Contains("<tr><td>Configuration</td><td>69</td><td>0</td><td>RecordT</td><td> (2 byte)</td><td></td></tr>"
                + "<tr class='subi'><td>Filter</td><td>69</td><td class='subi'>1</td><td>UIntegerT</td><td> (1 byte)</td><td>3</td></tr>"
                + "<tr class='subi'><td>Inverted</td><td>69</td><td class='subi'>2</td><td>Boolean</td><td> (1 bit)</td><td>false</td></tr>", html);
        }

        [Fact]
        public void PdfHoldsTheParameterTable()
        {
            string file = Path.Combine(TestPaths.TempFolder(), "Test-Device.pdf");

            new IODDExtractor_t(StandardDefinitionsFixture.ParseTestIodd(), new PDFDocumentHandler_t()).Extract(file);

            string text = PdfText(file);
            Assert.StartsWith("Parameter Index Subindex Datatype Bit length Default value ", text);
            Assert.Contains(" Threshold 65 0 UIntegerT (2 byte) 1000 ", text);
            Assert.Contains(" Label 68 0 StringT (16 byte) Line A ", text);
            // In the PDF the record items follow the record row directly, as they do in the HTML.
            Assert.Contains(" Configuration 69 0 RecordT (2 byte) Filter 69 1 UIntegerT (1 byte) 3 Inverted 69 2 Boolean (1 bit) false ", text);
        }

        [Fact]
        public void NothingIsWrittenWithoutAnIodd()
        {
            string file = Path.Combine(TestPaths.TempFolder(), "none.html");

            new IODDExtractor_t(null, new HTMLDocumentHandler_t()).Extract(file);

            // Without an IODD, Extract creates no output file.
            Assert.False(File.Exists(file));
        }
    }
}
