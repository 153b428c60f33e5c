/*
 * Base class for printed reports built on System.Drawing.Printing. The constructor wires one
 * PrintDocument to a print dialog and a preview dialog, hooks the begin, page and end events, and
 * sets half-inch margins. For each page, PrintPage converts the margins to inches in `page` and
 * sends the drawing done by the derived class's PrintPage override to one of four targets. These
 * are a bitmap for PDF, bitmaps saved as JPEG files, a bitmap turned 180 degrees for pages listed
 * in RotatedPages, or the printer directly. After a real, non-preview print, EndPrint saves the
 * collected PrintRecords and, in PDF mode, passes the page images to PdfService. The helper
 * methods measure and draw styled strings, checkboxes and company headers in inch units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Drawing.Text;
using System.Data;
using TELBELIA.Report.PrintService.Common;
using TELBELIA.Report.PrintService.Pdf;

public class PrintReport : IReportWithFilter
{
    /// <summary>
    /// When set, a real print draws each page only onto a bitmap, and the bitmaps are written as
    /// JPEG files after the last page.
    /// </summary>
    public bool PrintToImage = false;
    /// <summary>
    /// Takes its starting value from PdfService.SaveReportsToPdf when the object is created.
    /// </summary>
    public bool PrintToPdf = PdfService.SaveReportsToPdf;
    private List<Image> pageImages_ = new List<Image>();
    /// <summary>
    /// Only passed to PdfService.SaveWithDialog. The page bitmaps themselves are always set to 100
    /// dpi.
    /// </summary>
    public int DPI = 72;
    /// <summary>
    /// File name prefix and folder for the JPEG output. If either one is still null when page 1
    /// prints, a save dialog fills both.
    /// </summary>
    public string ImagePrefixe;
    public string ImageSavePath;


    /// <summary>
    /// Default has nothing to load and reports success. Reports override this to fetch their data.
    /// </summary>
    public virtual bool PreloadData(IDbConnection conn)
    {
        return true;
    }

    /// <summary>
    /// Runs the virtual overload on the connection from CMN.Adapt.Open.
    /// </summary>
    public bool PreloadData()
    {
        return PreloadData(CMN.Adapt.Open);
    }

    ReportFilter filter_ = new ReportFilter();

    public ReportFilter Filter
    {
        get { return filter_; }
        set { filter_ = value; }
    }

    protected string name_ = "";

    public string Name
    {
        get { return name_; }
    }

    protected PrintDocument doc_ = new PrintDocument();
    protected PrintPreviewDialog preview_ = new PrintPreviewDialog();
    protected PrintDialog dialog_ = new PrintDialog();

    public bool Landscape
    {
        get { return doc_.DefaultPageSettings.Landscape; }
        set { doc_.DefaultPageSettings.Landscape = value; }
    }

    public PrintReport()
        : this("")
    {
    }

    protected int currentPage_;
    protected int currentRow_;
    protected float currentY;
    protected float currentX;

    /// <summary>
    /// Filled through AddPrintRecord during a print, cleared in doc__BeginPrint and written to the
    /// database in doc__EndPrint.
    /// </summary>
    Sql.BaseObject<PrintRecord>.List_t printRecords_ = new Sql.BaseObject<PrintRecord>.List_t();

    public PrintReport(string name)
    {
        name_ = name;

        dialog_.Document = doc_;

        preview_.Document = doc_;
        MonoPreview.HookPrint(preview_);

        doc_.PrintPage += new PrintPageEventHandler(doc__PrintPage);

        doc_.BeginPrint += new PrintEventHandler(doc__BeginPrint);
        doc_.EndPrint += new PrintEventHandler(doc__EndPrint);
        // Swapping the size arguments turns, for example, an 850 by 1100 paper into 1100 by 850.
        doc_.QueryPageSettings += (s, e) => { if (e.PageSettings.Landscape) { PaperSize p = e.PageSettings.PaperSize; e.PageSettings.PaperSize = new PaperSize(p.PaperName, p.Height, p.Width); e.PageSettings.Landscape = false; } }; // mono puts landscape pages on portrait paper: turn the paper instead
        dialog_.PrinterSettings.PrintToFile = false;

        // Margins are in hundredths of an inch, so 50 is half an inch. doc__PrintPage divides
        // MarginBounds by 100 to get inches.
        doc_.DefaultPageSettings.Margins.Left = 50;
        doc_.DefaultPageSettings.Margins.Top = 50;
        doc_.DefaultPageSettings.Margins.Right = 50;
        doc_.DefaultPageSettings.Margins.Bottom = 50;
    }

    /// <summary>
    /// Derived reports call this while drawing pages. The record is saved only if the run turns out
    /// to be a real print.
    /// </summary>
    protected void AddPrintRecord(string type, uint printId, string printCode)
    {
        printRecords_.Add(new PrintRecord(type, printId, printCode));
    }

    protected void AddPrintRecord(string type, uint printId)
    {
        AddPrintRecord(type, printId, "");
    }

    public Sql.BaseObject<PrintRecord>.List_t PrintRecords
    {
        get
        {
            return printRecords_;
        }
    }

    /// <summary>
    /// Called at the end of a real print, before the records are saved, so overrides can still add
    /// records.
    /// </summary>
    public virtual void BeforeEndPrint()
    {

    }

    private void doc__EndPrint(object sender, PrintEventArgs e)
    {
        // Print Record Save
        if (!doc_.PrintController.IsPreview)
        {
            // A preview skips this whole block, so previewing never writes print records.
            BeforeEndPrint();

            Sql.BaseObject<PrintRecord>.List_t prl = PrintRecords;
            if (prl.Count > 0)
            {
                IDbConnection conn = CMN.Adapt.Open;
                string error = "";

                foreach (PrintRecord pr in prl)
                {
                    // A record is stored only if it has a type and either a nonzero id or a
                    // non-empty code. Any other record is skipped without a message.
                    if (pr.Type.Length > 0 && (pr.PrintId > 0 || pr.PrintCode.Length > 0))
                    {
                        // Each record gets its own transaction. A failed Create rolls back only
                        // that record, shows its error, and the loop goes on with the next one.
                        IDbTransaction tran = CMN.DB.BeginTransaction(conn);
                        if (pr.Create(conn, tran, ref error))
                            tran.Commit();
                        else
                        {
                            tran.Rollback();
                            System.Windows.Forms.MessageBox.Show(error);
                        }
                    }
                }
            }
        }
    
        // In PDF mode the printer pages got no drawing, because doc__PrintPage returns early, so
        // the bitmaps are the only output of the run.
        if (PrintToPdf && !doc_.PrintController.IsPreview)
        {
            
            // With no collected pages no save dialog appears.
            if (pageImages_.Any())
            {
                PdfService.SaveWithDialog(pageImages_, Name, DPI, true);
            }
            e.Cancel = true;
        }
    }


    private void doc__BeginPrint(object sender, PrintEventArgs e)
    {
        // Resetting here makes each print or preview run start at page 1. The currentPage_ == 1
        // checks in doc__PrintPage depend on this.
        currentPage_ = 0;
        currentRow_ = 0;
        printRecords_.Clear();
    }

    // page image
    List<Bitmap> images_ = new List<Bitmap>();

    /// <summary>
    /// Page numbers start at 1, since currentPage_ is raised before use. Listed pages are printed
    /// turned 180 degrees, but only on a real print, never in preview.
    /// </summary>
    public List<int> RotatedPages = new List<int>();

    /// <summary>
    /// Printable area of the current page in inches, set again at the start of every page.
    /// </summary>
    protected RectangleF page;

    private void doc__PrintPage(object sender, PrintPageEventArgs e)
    {
        currentPage_++;

        e.Graphics.PageUnit = GraphicsUnit.Inch;
        // MarginBounds is in hundredths of an inch. Dividing by 100 matches the inch PageUnit set
        // above, e.g. a 750-wide margin area on 850-wide paper becomes 7.5 inches starting at 0.5.
        page = new RectangleF((float)e.MarginBounds.Left / 100,
             (float)e.MarginBounds.Top / 100,
             (float)e.MarginBounds.Width / 100,
             (float)e.MarginBounds.Height / 100);

        if (PrintToPdf && !doc_.PrintController.IsPreview)
        {
            // On page 1 the previous run's images are released, so the list holds only the current
            // document.
            if (currentPage_ == 1)
            {
                foreach (Image i in pageImages_) i.Dispose();
                pageImages_.Clear();
            }

            // The bitmap's pixel size equals PageBounds in hundredths of an inch. Setting 100 dpi
            // makes one pixel one hundredth of an inch, so 850 by 1100 pixels draws as 8.5 by 11
            // inches.
            var image = new Bitmap(e.PageBounds.Width, e.PageBounds.Height, e.Graphics);
            image.SetResolution(100, 100);
            var graphics = Graphics.FromImage(image);
            graphics.PageUnit = GraphicsUnit.Inch;

            graphics.Clear(Color.White);
            // HasMorePages is copied back from the substitute arguments so the printer keeps
            // asking for further pages.
            PrintPageEventArgs pe = new PrintPageEventArgs(graphics, e.MarginBounds, e.PageBounds, e.PageSettings); PrintPage(pe, graphics); e.HasMorePages = pe.HasMorePages; // the page drawn on the image
            graphics.Save();
            graphics.Dispose();
            pageImages_.Add(image); return; // not once more on the printer
        }

        if (PrintToImage && !doc_.PrintController.IsPreview)
        {
            
            // Releases the bitmaps left over from the previous run before page 1 is drawn.
            if (currentPage_ == 1)
            {
                foreach (Bitmap i in images_) i.Dispose();
                images_.Clear();
            }
           
            // The dialog appears only when the path or prefix was not set beforehand. If it is
            // cancelled both stay null, so no page is drawn or saved in this run.
            if (currentPage_ == 1)
            {

                if (ImageSavePath == null || ImagePrefixe == null)
                {

                    SaveFileDialog dl = new SaveFileDialog();
                    dl.Filter = "JPEG Images | *.jpg";
                    if (dl.ShowDialog() == DialogResult.OK)
                    {
                        FileInfo fi = new FileInfo(dl.FileName);
                        ImageSavePath = fi.Directory.FullName;
                        // For example "report.jpg" gives the prefix "report". Every ".jpg" in the
                        // name is removed.
                        ImagePrefixe = fi.Name.Replace(".jpg", "");
                    }
                }
            }


            if (ImageSavePath != null && ImagePrefixe != null)
            {
                Bitmap image = new Bitmap(e.PageBounds.Width, e.PageBounds.Height, e.Graphics);
                image.SetResolution(100, 100);
                Graphics graphics = Graphics.FromImage(image);
                graphics.PageUnit = GraphicsUnit.Inch;

                graphics.Clear(Color.White);
                PrintPageEventArgs pe = new PrintPageEventArgs(graphics, e.MarginBounds, e.PageBounds, e.PageSettings); PrintPage(pe, graphics); e.HasMorePages = pe.HasMorePages; // the page drawn on the image
                graphics.Dispose();
                images_.Add(image);
            }
        }
        else
        {
            // The page is rendered to a bitmap, turned 180 degrees, and then drawn back onto the
            // printer graphics.
            if (RotatedPages.Contains(currentPage_) && !doc_.PrintController.IsPreview)
            {
                Bitmap image = new Bitmap(e.PageBounds.Width, e.PageBounds.Height, e.Graphics);
                image.SetResolution(100, 100);
                Graphics graphics = Graphics.FromImage(image);
                graphics.PageUnit = GraphicsUnit.Inch;

                graphics.Clear(Color.White);
                PrintPageEventArgs pe = new PrintPageEventArgs(graphics, e.MarginBounds, e.PageBounds, e.PageSettings); PrintPage(pe, graphics); e.HasMorePages = pe.HasMorePages; // the page drawn on the image
                graphics.Dispose();

                image.RotateFlip(RotateFlipType.Rotate180FlipNone);

                // Pixels divided by the 100 dpi resolution give inches, e.g. 850 pixels gives 8.5.
                // The image covers the whole page from its corner.
                RectangleF destination = new RectangleF(0, 0,
                    image.Width / image.HorizontalResolution,
                    image.Height / image.VerticalResolution);

                RectangleF source = new RectangleF(0, 0, image.Width, image.Height);
                e.Graphics.DrawImage(image, destination, source, GraphicsUnit.Pixel);
                e.Graphics.Flush();
                image.Dispose();
            }
            else
                PrintPage(e);
        }

        // page image save
        if (!e.HasMorePages && PrintToImage && !doc_.PrintController.IsPreview && images_.Count > 0)
        {
            // Runs only after the last page. A single page is saved as "prefix.jpg", and several
            // pages as "prefix_page_1.jpg", "prefix_page_2.jpg" and so on.
            for (int i = 0; i < images_.Count; i++)
            {
                images_[i].Save(Path.Combine(ImageSavePath, ImagePrefixe + (images_.Count == 1 ? "" : "_page_" + (i + 1).ToString()) + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
            }
        }
    }

    /// <summary>
    /// Style strings are parsed by LineString as key:value pairs. SHPlain_Title and SHStyle_Address
    /// hold the same text.
    /// </summary>
    protected const string SHStyle_Title = "fontFamily:Arial;fontSize:18;fontStyle:bold";
    protected const string SHStyle_Address = "fontFamily:Arial;fontSize:14;fontStyle:bold";
    protected const string SHPlain_Title = "fontFamily:Arial;fontSize:14;fontStyle:bold";
    protected const string SHPlain_Address = "fontFamily:Arial;fontSize:11;fontStyle:bold";

    /// <summary>
    /// Measures the text with no width limit in the graphics' current unit, which is inches while a
    /// page is printing.
    /// </summary>
    public SizeF GetSize(PrintPageEventArgs e, string text, string style)
    {
        LineString ls = new LineString(text, style);
        StringFormat strFormat = new StringFormat();
        PointF p = new PointF(0, 0);
        return e.Graphics.MeasureString(ls.Text, ls.Font, p, strFormat);
    }

    public virtual void PrintString(PrintPageEventArgs e, string text, string style,
                                    RectangleF rect, ref SizeF size)
    {
        PrintString(e, text, style, rect, ref size, false);
    }

    /// <summary>
    /// Measures the mark plus the text and centres their start within rect, e.g. a rect from 1 to 5
    /// with a 2-wide box starts at 1 + (4 - 2) / 2 = 2.
    /// </summary>
    public void PrintCentralCheckBox(PrintPageEventArgs e, bool check, string text, string style,
                        RectangleF rect,
                     ref RectangleF realRect, bool onlySize, Pen pen)
    {
        string boldStyle = style + ";fontStyle:bold";
        SizeF csize = GetSize(e, "X", boldStyle);
        SizeF tsize = GetSize(e, text, style);
        realRect.Size = new SizeF(csize.Width + tsize.Width, tsize.Height);

        float pos = rect.Left + (rect.Width - realRect.Width) / 2;
        PrintCheckBox(e, pos, check, text, style, rect, ref realRect, onlySize, pen);
    }

    /// <summary>
    /// Always sets realRect.Size, and onlySize limits the call to measuring. A checked box prints a
    /// bold "V" inside a square as tall as the mark, while an unchecked one prints "_". The text
    /// then starts one mark height to the right of x.
    /// </summary>
    public void PrintCheckBox(PrintPageEventArgs e, float x, bool check, string text, string style,
                      RectangleF rect,
                     ref RectangleF realRect, bool onlySize, Pen pen
                     )
    {
        string boldStyle = style + ";fontStyle:bold";
        SizeF csize = GetSize(e, "V", boldStyle);
        SizeF tsize = GetSize(e, text, style);
        realRect.Size = new SizeF(csize.Width + tsize.Width, tsize.Height);
        if (!onlySize)
        {
            string chstr = check ? "V" : "_";
            SizeF sz = new SizeF();
            PrintString(e, chstr, check ? boldStyle : style, new RectangleF(x, rect.Y, csize.Width, csize.Height), ref sz);
            if (check)
                e.Graphics.DrawRectangle(pen, x, rect.Y, csize.Height, csize.Height);

            PrintString(e, text, style, new RectangleF(x + csize.Height, rect.Y, rect.Width, rect.Height), ref sz);
        }


    }

    /// <summary>
    /// Places the checkbox at the left edge of rect.
    /// </summary>
    public void PrintNearCheckBox(PrintPageEventArgs e, bool check, string text, string style,
                      RectangleF rect,
                     ref RectangleF realRect, bool onlySize, Pen pen
                     )
    {
        PrintCheckBox(e, rect.Left, check, text, style, rect, ref realRect, onlySize, pen);
    }

    /// <summary>
    /// The optional "align" key chooses far, near or center, and any other value leaves the default
    /// alignment. The size is measured within rect.Size, so wrapped text reports its wrapped
    /// height. With onlysize set, nothing is drawn.
    /// </summary>
    public virtual void PrintString(PrintPageEventArgs e, string text, string style,
                                                RectangleF rect, ref SizeF size, bool onlysize)
    {

        LineString ls = new LineString(text, style);
        StringFormat strFormat = new StringFormat();
        if (ls.Has("align")) switch (ls.getString("align"))
            {
                case "far":
                    strFormat.Alignment = StringAlignment.Far;
                    break;
                case "near":
                    strFormat.Alignment = StringAlignment.Near;
                    break;
                case "center":
                    strFormat.Alignment = StringAlignment.Center;
                    break;
            }

        PointF textPoint = new PointF(rect.X, rect.Y);
        size = e.Graphics.MeasureString(ls.Text, ls.Font, rect.Size, strFormat);
        if (!onlysize)
            e.Graphics.DrawString(ls.Text, ls.Font, ls.DrawBrush, rect, strFormat);
    }


    /// <summary>
    /// Override point where derived reports draw one page and set e.HasMorePages. The default draws
    /// nothing.
    /// </summary>
    public virtual void PrintPage(PrintPageEventArgs e)
    {

    }

    /// <summary>
    /// Used for bitmap rendering. The caller builds e from g, so the default can just forward to
    /// PrintPage(e) and still draw on the image.
    /// </summary>
    public virtual void PrintPage(PrintPageEventArgs e, Graphics g)
    {
        PrintPage(e);
    }

    // печатная форма
    public void AddStandartHeader(PrintPageEventArgs e, BaseElement main)
    {
        // Adds one row with one column under main, holding the company name in the title style and
        // the address and phone/fax lines below it.
        RowElement bigRow = new RowElement();
        ColumnElement bigColumn = new ColumnElement();
        main.Add(bigRow);
        bigRow.Add(bigColumn);
        bigColumn.Add(Company.Name, SHStyle_Title);
        bigColumn.Add(string.Format("{0} {1}, {2} {3}", Company.Address, Company.City, Company.State, Company.Zip), SHStyle_Address);
        bigColumn.Add(string.Format("Phone: {0}, Fax: {1}", Company.Phone, Company.Fax), SHStyle_Address);
    }

    /// <summary>
    /// Vertical spacing in inches used between header lines and at the footer.
    /// </summary>
    private float dy = 0.2f;

    // печатная форма
    public void PrintPlainHeader(PrintPageEventArgs e, ref float y)
    {
        // The table starts 0.1 inch below y and spans the page width. After printing, y moves to
        // the bottom of the area it used.
        RepTable.Table tb = new RepTable.Table();
        tb.Location = new PointF(page.Left, y + 0.1f);
        tb.Width = page.Width;
        tb.margin = 0;
        RectangleF rt = new RectangleF();
        PlainHeader(tb);
        tb.Print(e.Graphics, ref rt);
        y = rt.Bottom;
    }

    // печатная форма
    public void PlainHeader(RepTable.Table main)
    {
        // Default fonts: 14-point for the name line and 12-point for the others, both bold italic.
        PlainHeader(main, "fontName:Arial;fontSize:14;fontStyle:bold,italic", "fontName:Arial;fontSize:12;fontStyle:bold,italic");
    }

    // печатная форма
    public void PlainHeader(RepTable.Table main, string st1, string st2)
    {
        string address = Company.Address;
        string cityLine = String.Format("{0}, {1} {2}", Company.City, Company.State, Company.Zip);
        string ph = String.Format("Phone: {0}", Company.Phone);
        string fax = String.Format("Fax: {0}", Company.Fax);
        // Three centred rows: the name in upper case, the address with the city line, and phone
        // with fax.
        main.Add(0, Company.Name.ToUpper(), st1 + ";align:center");
        main.Add(0, address + " " + cityLine, st2 + ";align:center");
        main.Add(0, ph + " " + fax, st2 + ";align:center");
    }










    // печатная форма
    public void PrintStandartHeader(PrintPageEventArgs e, ref float y)
    {
        // The four contact lines form a right-hand block and the company name sits on the left in
        // the space that remains.
        SizeF sz = new SizeF();//for measure
        string address = Company.Address;
        string cityLine = String.Format("{0}, {1} {2}", Company.City, Company.State, Company.Zip);
        string ph = String.Format("Phone: {0}", Company.Phone);
        string fax = String.Format("Fax: {0}", Company.Fax);
        string[] all = new string[] { address, cityLine, ph, fax };
        float right_width = 0;
        // The block's width is the widest of the four lines, so every line shares the same left
        // edge.
        for (int i = 0; i < 4; ++i)
        {
            SizeF asize = GetSize(e, all[i], SHPlain_Title);
            if (asize.Width > right_width) right_width = asize.Width;
        }
        float right_y_pos = y;
        for (int i = 0; i < 4; ++i)
        {
            // Each line is placed against the right margin and stacked with a gap of dy / 4, i.e.
            // 0.05 inch.
            PrintString(e, all[i], SHPlain_Title, new RectangleF(page.Width + page.Left - right_width, right_y_pos, right_width, page.Height), ref sz);
            right_y_pos += sz.Height + dy / 4;
        }
        // The name gets the page width minus 1.2 times the block width, e.g. 7.5 - 2.4 = 5.1
        // inches when the block is 2 inches wide.
        PrintString(e, Company.Name, SHStyle_Title, new RectangleF(page.Left, y, (float)(page.Width - right_width * 1.2), page.Height), ref sz);

        // y moves past whichever is lower: the bottom of the contact block or the name's bottom
        // plus dy.
        y = right_y_pos > sz.Height + y + dy ? right_y_pos : sz.Height + y + dy;
    }









    // печатная форма
    public void Preview()
    {
        // Shows the preview maximised and modal. This runs the same print events with IsPreview
        // true.
        preview_.WindowState = FormWindowState.Maximized;
        preview_.ShowDialog();
    }

    public void PrintReviewFooter(PrintPageEventArgs e, string style, Pen pen, ref RectangleF rf)
    {
        ColumnElement visitReview = new ColumnElement();
        visitReview.Add("INFORMATION  UPDATES / REVIEWS:", style + ";align:center");
        visitReview.Add(" ");
        float linewidth = page.Width / 5;
        float deltaX = page.Width / 4;
        float y = page.Top + page.Height - dy / 2;
        for (int i = 0; i < 4; ++i)
        {
            e.Graphics.DrawLine(pen, page.Left + i * deltaX, y, page.Left + i * deltaX + linewidth, y);
        }
        y -= visitReview.HintSize(e.Graphics, page.Size).Height;
        visitReview.Print(e.Graphics, new RectangleF(page.Left, y, page.Width, page.Top + page.Height - y), ref rf);

    }

    /// <summary>
    /// Exposed read-only through IsExternalExport. Export is the matching hook for derived reports.
    /// </summary>
    public bool ExternalExport = false;

    public bool IsExternalExport
    {
        get { return ExternalExport; }
    }

    public virtual void Export()
    {
    }
}
