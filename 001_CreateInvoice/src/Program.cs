/*
 * Builds a one-page invoice PDF and saves it to the path from the first argument. Main installs
 * the Carlito font resolver, then reads the company and licence settings, then has DrawInvoice lay
 * out the page. It applies the licence only when both the company and the key are set, then saves
 * and returns 0. Any exception inside the try block is printed and turns into exit code 1. The ini
 * is read before the try, so a failure there is not caught by this handler.
 */
using System;
using System.Globalization;
using PdfEdit.Drawing;
using PdfEdit.Drawing.Layout;
using PdfEdit.Fonts;
using PdfEdit.Pdf;

namespace CreateInvoice
{
    /// <summary>
    /// Writes a one-page invoice drawn with the four Carlito faces. The company and licence come
    /// from pdfeditdemo.ini in the current directory; the output path is the first argument
    /// (Invoice.pdf when none is given).
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string outputPath = args.Length > 0 ? args[0] : "Invoice.pdf";

            // Set before DrawInvoice creates its XFont objects, so that the face names used there
            // are looked up through this resolver.
            GlobalFontSettings.FontResolver = new CarlitoFontResolver();

            ConfigFile configFile = new ConfigFile();
            ConfigFile.SetConfigFromIni(configFile);

            try
            {
                PdfDocument document = new PdfDocument();
                DrawInvoice(document.AddPage(), configFile.Company);

                // The licence needs both values; if either is missing or empty, the document is
                // saved without licence info.
                if (string.IsNullOrEmpty(configFile.Company) == false && string.IsNullOrEmpty(configFile.LicenseKey) == false)
                {
                    document.SetLicenseInfo(configFile.Company, configFile.LicenseKey);
                }

                document.Save(outputPath);
                Console.WriteLine("Invoice written to {0}", outputPath);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Error creating invoice: {0}", ex.Message);
                return 1;
            }
        }

        static void DrawInvoice(PdfPage page, string company)
        {
            XFont title = new XFont("Carlito Bold", 26);
            XFont bold = new XFont("Carlito Bold", 11);
            XFont regular = new XFont("Carlito Regular", 11);
            XFont italic = new XFont("Carlito Italic", 11);
            XFont total = new XFont("Carlito Bold Italic", 13);
            XBrush black = XBrushes.Black;
            CultureInfo culture = CultureInfo.InvariantCulture;

            using (XGraphics gfx = XGraphics.FromPdfPage(page))
            {
                // Coordinates are in points with y growing downward. The margins are 50 on each
                // side, so width is the page width minus 100.
                double left = 50, right = page.Width - 50, width = right - left;

                gfx.DrawString(company, new XFont("Carlito Bold", 18), black, new XRect(left, 50, width, 24), XStringFormats.TopLeft);
                gfx.DrawString("INVOICE", title, black, new XRect(left, 46, width, 30), XStringFormats.TopRight);
                gfx.DrawString("Invoice no. 2026-0001", italic, black, new XRect(left, 82, width, 14), XStringFormats.TopRight);
                // The invariant culture with a fixed yyyy-MM-dd pattern gives the same date text
                // whatever the machine's locale is.
                gfx.DrawString("Date: " + DateTime.Today.ToString("yyyy-MM-dd", culture), italic, black, new XRect(left, 96, width, 14), XStringFormats.TopRight);

                gfx.DrawString("Bill to:", bold, black, new XRect(left, 140, width, 14), XStringFormats.TopLeft);
                gfx.DrawString("Example Customer Ltd.", regular, black, new XRect(left, 155, width, 14), XStringFormats.TopLeft);
                gfx.DrawString("1 Sample Road, Sample Town", regular, black, new XRect(left, 169, width, 14), XStringFormats.TopLeft);

                // Item table: description, quantity, unit price, amount.
                double[] columns = { left, left + 270, left + 340, left + 420 };
                // Top of the table. The header band and each item row are 20 high, and y always
                // marks the top of the next row.
                double y = 210;
                gfx.DrawRectangle(XBrushes.LightGray, left, y, width, 20);
                string[] headers = { "Description", "Quantity", "Unit price", "Amount" };
                for (int i = 0; i < headers.Length; i++)
                {
                    // Each cell ends 10 before the next column starts; the last one ends 5 inside
                    // the right margin. With left = 50, the Quantity cell runs from 325 to 380, a
                    // width of 55.
                    double columnRight = i + 1 < columns.Length ? columns[i + 1] - 10 : right - 5;
                    // The description column is left-aligned; the number columns are right-aligned
                    // against their cell's right edge.
                    gfx.DrawString(headers[i], bold, black, new XRect(columns[i] + 5, y + 4, columnRight - columns[i] - 5, 14), i == 0 ? XStringFormats.TopLeft : XStringFormats.TopRight);
                }
                y += 20;

                string[] items = { "Consulting services", "PDF processing licence", "Support (hours)" };
                int[] quantities = { 10, 1, 4 };
                decimal[] prices = { 95m, 450m, 60m };
                decimal sum = 0;
                for (int row = 0; row < items.Length; row++)
                {
                    // int times decimal gives an exact decimal. The rows give 950, 450 and 240, so
                    // sum ends at 1640 and prints as "1,640.00".
                    decimal amount = quantities[row] * prices[row];
                    sum += amount;
                    string[] cells = { items[row], quantities[row].ToString(culture), prices[row].ToString("N2", culture), amount.ToString("N2", culture) };
                    for (int i = 0; i < cells.Length; i++)
                    {
                        double columnRight = i + 1 < columns.Length ? columns[i + 1] - 10 : right - 5;
                        gfx.DrawString(cells[i], regular, black, new XRect(columns[i] + 5, y + 4, columnRight - columns[i] - 5, 14), i == 0 ? XStringFormats.TopLeft : XStringFormats.TopRight);
                    }
                    y += 20;
                    // The separator is drawn at the already advanced y, so it sits under the row
                    // just written.
                    gfx.DrawLine(XPens.LightGray, left, y, right, y);
                }

                // Rule above the total spans from the unit price column to the right margin, 6
                // below the last row line.
                gfx.DrawLine(XPens.Black, columns[2], y + 6, right, y + 6);
                // The total box ends at width - 5, which lines its right edge up with the Amount
                // column's right edge (right - 5).
                gfx.DrawString("Total: " + sum.ToString("N2", culture) + " EUR", total, black, new XRect(left, y + 12, width - 5, 18), XStringFormats.TopRight);

                XTextFormatter formatter = new XTextFormatter(gfx);
                // The formatter wraps this text at 300 wide and starts a new line at the \n. Lines
                // that would pass the 80-high box are dropped.
                formatter.DrawString("Thank you for your business.\nPayment is due within 30 days of the invoice date. Please quote the invoice number with your payment so that it can be matched to this invoice.",
                    italic, black, new XRect(left, y + 60, 300, 80), XStringFormats.TopLeft);

                // Footer rule 60 above the bottom edge, with the company name centred just below
                // it.
                gfx.DrawLine(XPens.Black, left, page.Height - 60, right, page.Height - 60);
                gfx.DrawString(company, regular, black, new XRect(left, page.Height - 55, width, 14), XStringFormats.Center);
            }
        }
    }
}
