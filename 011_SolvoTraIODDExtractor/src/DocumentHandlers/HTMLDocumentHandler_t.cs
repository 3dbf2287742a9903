/*
 * Builds an HTML page listing device parameters: AppendBaseDeviceInfo stores the heading name,
 * each AppendVarriable call adds one table row, and Create writes the page. Rows keep the order
 * they were appended in, so a record's entry and its items stay together. The row type is borrowed
 * from the PDF handler, so both output formats take the same data.
 */
namespace SolvoTra.IODDExtractor.DocumentHandlers
{
    using System.Collections.Generic;

    public class HTMLDocumentHandler_t : IDocumentHandler
    {
        /// <summary>
        /// Rows waiting for Create, in call order; each Append call adds exactly one entry.
        /// </summary>
        public List<PDFDocumentHandler_t.Parameters> documentHandlers = new List<PDFDocumentHandler_t.Parameters>();

        public string IoddName;
        public ushort VendorId;
        public uint DeviceId;

        /// <summary>
        /// A null default value becomes an empty string, so the default-value cell is always
        /// filled. Returns this so calls can be chained.
        /// </summary>
        public IDocumentHandler AppendVarriable(string name, ushort index, byte subindex, string type, string bitlenght, string defaultValue, string page)
        {
            var parameters = new PDFDocumentHandler_t.Parameters
            {
                Name = name,
                Index = index,
                Subindex = subindex,
                Type = type,
                BitLenght = bitlenght,
                DefaultValue = defaultValue == null ? "" : defaultValue,
                Page = page
            };

            this.documentHandlers.Add(parameters);

            return this;
        }

        /// <summary>
        /// Only IoddName reaches the page, as its heading, so this must be called before Create.
        /// </summary>
        public IDocumentHandler AppendBaseDeviceInfo(string ioddName, ushort vendorId, uint deviceId)
        {
            IoddName = ioddName;
            VendorId = vendorId;
            DeviceId = deviceId;

            return this;
        }

        public void Create(string fileName)
        {
            // The page is built as one string: fixed head and styles first, then the heading, the
            // header row, one row per entry, and the closing tags. The subi class sets a 15px left
            // padding and normal weight on item rows, so record items show indented under their
            // record.
            string html = @"<html><head><title>Parameter overview</title><style>table {
    border-collapse: collapse;
    font-family: Tahoma, Geneva, sans-serif;
}
table td {
    padding: 8px;
}
table thead td {
    background-color: #54585d;
    color: #ffffff;
    font-weight: bold;
    font-size: 15px;
    border: 1px solid #54585d;
}
table tbody td {
  font-size: 11px; font-weight: bold;  color: #636363;
    border: 1px solid #dddfe1;
}
table tbody tr {
    background-color: #f9fafb;
}
table tbody tr:nth-child(odd) {
    background-color: #ffffff;
} tr.subi td { padding-left: 15px; font-weight: normal; }</style></head><body>";


            // Text that came from the device description is HTML-encoded so that characters like <
            // or & show as text; Index and Subindex are numbers and need no encoding.
            html += $"<h1>{System.Net.WebUtility.HtmlEncode(IoddName)}</h1>";

            html += "<table border='1'>";
            html += $"<thead><tr><td>Parameter</td><td>Index</td><td>Subindex</td><td>Datatype</td><td>Bit length</td><td>Default value</td></tr></thead>";
            html += "<tbody>";

            for (int i = 0; i < this.documentHandlers.Count; i++)
            {
                // set style if subindex
                if(this.documentHandlers[i].Subindex == 0) {
                    html += @"<tr>";
                }
                else
                {
                    html += @"<tr class='subi'>";
                }
                
                html += "<td>" + System.Net.WebUtility.HtmlEncode(this.documentHandlers[i].Name) + "</td>";
                html += "<td>" + this.documentHandlers[i].Index.ToString() + "</td>";

                // Subindex 0 gets a plain cell; any other value also marks the cell with subi.
                if(this.documentHandlers[i].Subindex == 0) {
                    html += "<td>" + this.documentHandlers[i].Subindex.ToString() + "</td>";
                }
                else
                {
                    html += "<td class='subi'>" + this.documentHandlers[i].Subindex.ToString() + "</td>";
                }

                html += "<td>" + System.Net.WebUtility.HtmlEncode(this.documentHandlers[i].Type) + "</td>";
                html += "<td>" + System.Net.WebUtility.HtmlEncode(this.documentHandlers[i].BitLenght) + "</td>";
                html += "<td>" + System.Net.WebUtility.HtmlEncode(this.documentHandlers[i].DefaultValue) + "</td>";

                html += "</tr>";
            }

            html += "</tbody>";
            html += "</table>";
            html += "</body></html>";

            // WriteAllText replaces any file already at this path.
            System.IO.File.WriteAllText(fileName, html);
        }
    }
}
