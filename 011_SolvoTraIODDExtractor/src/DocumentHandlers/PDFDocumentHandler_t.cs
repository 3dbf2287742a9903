/*
 * Renders the same parameter rows as a PDF table, using the MigraDoc document model and renderer.
 * AppendVarriable collects rows; Create lays out a six-column table with a shaded header, adds one
 * row per entry, renders it, and saves it to a file. Device info is accepted but not stored, so
 * the PDF has no title. If saving fails, a message box reports the error; failures during layout
 * or rendering are not caught here.
 */
namespace SolvoTra.IODDExtractor.DocumentHandlers
{
    using MigraDocCore.DocumentObjectModel;
    using MigraDocCore.DocumentObjectModel.Tables;
    using MigraDocCore.Rendering;
    using System;
    using System.Collections.Generic;
    using System.Windows;

    public class PDFDocumentHandler_t : IDocumentHandler
    {
        /// <summary>
        /// One table row: a parameter or record item with its index, subindex, type text, formatted
        /// bit length, default value and page marker. The HTML handler uses this type too.
        /// </summary>
        public class Parameters
        {
            public string Name { get; set; }
            public ushort Index { get; set; }
            public byte Subindex { get; set; }
            public string Type { get; set; }
            public string BitLenght { get; set; }
            public string DefaultValue { get; set; }
            public string Page { get; set; }


            public Parameters()
            { }
        }

        /// <summary>
        /// Rows in append order; Create reads them but does not clear them.
        /// </summary>
        public List<Parameters> documentHandlers = new List<Parameters>();

        /// <summary>
        /// Same behaviour as the HTML handler: a null default becomes an empty string, and the
        /// handler is returned for chaining.
        /// </summary>
        public IDocumentHandler AppendVarriable(string name, ushort index, byte subindex, string type, string bitlenght, string defaultValue,string page)
        {
            var parameters = new Parameters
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

        public void Create(string fileName)
        {
            Document document = new MigraDocCore.DocumentObjectModel.Document();
            MigraDocCore.DocumentObjectModel.Tables.Row row = new MigraDocCore.DocumentObjectModel.Tables.Row();

            Section section = document.AddSection();

            // An empty paragraph is placed ahead of the table in the section.
            Paragraph paragraph = section.AddParagraph(); 
            Table tbl = section.AddTable();
            tbl.Borders.Width = 0.75;
            tbl.Format.SpaceAfter = 2;
            tbl.Format.SpaceBefore = 2;

            // Column widths add up to 16cm, one column per header cell below, so Cells[0] to
            // Cells[5] line up with these six columns.
            tbl.AddColumn("4cm");
            tbl.AddColumn("2cm");
            tbl.AddColumn("2cm");
            tbl.AddColumn("3cm");
            tbl.AddColumn("2cm");
            tbl.AddColumn("3cm");

            MigraDocCore.DocumentObjectModel.Tables.Cell cell = new MigraDocCore.DocumentObjectModel.Tables.Cell();

            // Header
            row = tbl.AddRow();

            cell = row.Cells[0];
            paragraph = cell.AddParagraph();
            paragraph.AddFormattedText("Parameter", "Normal");

            cell = row.Cells[1];
            paragraph = cell.AddParagraph();
            paragraph.AddFormattedText("Index", "Normal");

            cell = row.Cells[2];
            paragraph = cell.AddParagraph();
            paragraph.AddFormattedText("Subindex", "Normal");

            cell = row.Cells[3];
            paragraph = cell.AddParagraph();
            paragraph.AddFormattedText("Datatype", "Normal");

            cell = row.Cells[4];
            paragraph = cell.AddParagraph();
            paragraph.AddFormattedText("Bit length", "Normal");

            cell = row.Cells[5];
            paragraph = cell.AddParagraph();
            paragraph.AddFormattedText("Default value", "Normal");
            // Only the header row gets light gray; data rows are shaded separately in the loop.
            row.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.LightGray;
            

            for (int i = 0; i < this.documentHandlers.Count; i++)
            {
                row = tbl.AddRow();
                cell = row.Cells[0];
                paragraph = cell.AddParagraph();
                paragraph.AddFormattedText(this.documentHandlers[i].Name, "Normal");

                cell = row.Cells[1];
                paragraph = cell.AddParagraph();
                paragraph.AddFormattedText(this.documentHandlers[i].Index.ToString(), "Normal");

                cell = row.Cells[2];
                paragraph = cell.AddParagraph();
                paragraph.AddFormattedText(this.documentHandlers[i].Subindex.ToString(), "Normal");

                cell = row.Cells[3];
                paragraph = cell.AddParagraph();
                paragraph.AddFormattedText(this.documentHandlers[i].Type, "Normal");

                cell = row.Cells[4];
                paragraph = cell.AddParagraph();
                paragraph.AddFormattedText(this.documentHandlers[i].BitLenght, "Normal");

                cell = row.Cells[5];
                paragraph = cell.AddParagraph();
                paragraph.AddFormattedText(this.documentHandlers[i].DefaultValue, "Normal");

                // With i counting from zero, rows i = 1, 3, 5 (the 2nd, 4th, 6th data rows) are
                // shaded light blue and the others stay unshaded, giving alternating stripes.
                if ((i + 1) % 2 == 0)
                {
                    row.Shading.Color = MigraDocCore.DocumentObjectModel.Colors.LightBlue; 
                }
            }

            // The document must be rendered before its PdfDocument can be saved.
            PdfDocumentRenderer pdfdocumentrenderer = new PdfDocumentRenderer(true) { Document = document };

            pdfdocumentrenderer.RenderDocument();

            try
            {
                pdfdocumentrenderer.PdfDocument.Save(fileName);
            }
            catch (Exception ex)
            {
                ShowSaveError(ex);
            }
        }

        /// <summary>
        /// Shows why the file could not be saved. A method of its own, so that the WPF message box is only
        /// loaded when saving fails (the rest of Create runs without the desktop framework).
        /// </summary>
        private static void ShowSaveError(Exception ex)
        {
            MessageBox.Show($"Cannot save the file. Message: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Returns the handler without keeping any of the values.
        /// </summary>
        public IDocumentHandler AppendBaseDeviceInfo(string ioddName, ushort vendorId, uint deviceId)
        {
            return this;
        }
    }
}
