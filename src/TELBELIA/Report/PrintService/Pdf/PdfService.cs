/*
 * Turns a list of page images into a PDF in which each image fills one page sized to match it at
 * its own resolution. SaveWithDialog asks for a target path through a save dialog and then hands
 * the images to Save. Save builds the document with PdfSharp, re-encodes each image as PNG so it
 * can be drawn onto its page, and writes the file once all pages are added.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace TELBELIA.Report.PrintService.Pdf
{
    // printed pages saved as one PDF of page images instead of going to the printer
    public static class PdfService
    {
        public static bool SaveReportsToPdf = false;

        // dpi: the images' resolution when they carry none
        public static bool SaveWithDialog(List<Image> pageImages, string name, int dpi, bool overwritePrompt)
        {
            SaveFileDialog dl = new SaveFileDialog();
            dl.Filter = "PDF files | *.pdf";
            dl.FileName = name + ".pdf";
            dl.OverwritePrompt = overwritePrompt;
            // Cancel or closing the dialog returns false and writes nothing; only OK passes the
            // chosen path on.
            if (dl.ShowDialog() != DialogResult.OK)
                return false;
            Save(pageImages, dl.FileName, dpi);
            return true;
        }

        public static void Save(List<Image> pageImages, string file, int dpi)
        {
            using (PdfDocument pdf = new PdfDocument())
            {
                foreach (Image image in pageImages)
                {
                    // A horizontal resolution of 1 or less counts as missing and dpi is used
                    // instead; the same value sizes the height too.
                    float res = image.HorizontalResolution > 1 ? image.HorizontalResolution : dpi;
                    PdfPage page = pdf.AddPage();
                    // Pixels divided by dots per inch gives inches, and times 72 gives points: a
                    // 1700 by 2200 image at 200 dpi becomes a 612 by 792 point page, 8.5 by 11
                    // inches.
                    page.Width = XUnit.FromPoint(image.Width * 72.0 / res);
                    page.Height = XUnit.FromPoint(image.Height * 72.0 / res);
                    MemoryStream png = new MemoryStream();
                    image.Save(png, ImageFormat.Png);
                    // Rewind so XImage reads the PNG from its start rather than from the end where
                    // Save left the stream.
                    png.Position = 0;
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    using (XImage xi = XImage.FromStream(png))
                        gfx.DrawImage(xi, 0, 0, page.Width.Point, page.Height.Point);
                }
                pdf.Save(file);
            }
        }
    }
}
