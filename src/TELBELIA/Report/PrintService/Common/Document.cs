using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ChildCare.Tests")]

namespace TELBELIA.Report.PrintService.Common
{
    // a report made of the pages that its Create() adds; Preview() shows them in a print preview that prints them
    public abstract class Document
    {
        public abstract string Name { get; }
        public abstract void Create();

        public List<Page> Pages { get; } = new List<Page>();
        public bool Landscape { get; set; }
        public Duplex Duplex { get; set; } = Duplex.Default;

        public Page AddPage()
        {
            Page page = new Page();
            Pages.Add(page);
            return page;
        }

        public virtual void ExportExcel()
        {
        }

        // the pages, built anew, as a PrintDocument
        internal PrintDocument Printing()
        {
            // Pages are rebuilt on every call, so Create must add them afresh through AddPage.
            Pages.Clear();
            Create();
            PrintDocument doc = new PrintDocument();
            doc.DocumentName = Name;
            doc.DefaultPageSettings.Landscape = Landscape;
            // Margins are in hundredths of an inch: 50 is half an inch.
            doc.DefaultPageSettings.Margins = new Margins(50, 50, 50, 50);
            doc.PrinterSettings.Duplex = Duplex;
            // Mono draws a landscape preview on a portrait image and has CUPS turn the landscape pages it prints once more: the paper turned instead
            PaperSize paper = doc.DefaultPageSettings.PaperSize;
            if (Landscape && Type.GetType("Mono.Runtime") != null)
            {
                doc.DefaultPageSettings.Landscape = false;
                doc.DefaultPageSettings.PaperSize = new PaperSize(paper.PaperName, paper.Height, paper.Width);
            }
            int current = 0;
            // Reset on each print run, because the preview renders the document and printing from
            // the dialog runs it again.
            doc.BeginPrint += (s, e) => current = 0;
            doc.PrintPage += (s, e) =>
            {
                if (current < Pages.Count)
                {
                    Rectangle m = e.MarginBounds;
                    // MarginBounds is in hundredths of an inch. Letter at 850 by 1100 with these
                    // margins gives 0.5, 0.5, 7.5, 10, the default Bounds.
                    Pages[current].Bounds = new RectangleF(m.X / 100f, m.Y / 100f, m.Width / 100f, m.Height / 100f);
                    Pages[current].PrintPage(e.Graphics).Print(e.Graphics);
                }
                // With no pages, one blank sheet is still produced, since PrintPage is called at
                // least once.
                e.HasMorePages = ++current < Pages.Count;
            };
            return doc;
        }

        public void Preview()
        {
            PrintPreviewDialog dlg = new PrintPreviewDialog();
            dlg.Document = Printing();
            MonoPreview.HookPrint(dlg);
            dlg.Text = Name;
            dlg.Width = 1000;
            dlg.Height = 800;
            dlg.ShowDialog();
            dlg.Document.Dispose();
            dlg.Dispose();
        }
    }

    // a sheet: its table laid out within Bounds (inches), shrunk as a whole when it does not fit
    public class Page
    {
        public Table Table { get; } = new Table();
        public RectangleF Bounds { get; set; } = new RectangleF(0.5f, 0.5f, 7.5f, 10f);

        // whether the table, shrunk by scale, fits into Bounds
        bool Fits(Graphics g, float scale)
        {
            Table.Layout(new Canvas(g, scale), Bounds.Width / scale);
            // The 0.001 allows for float rounding at an exact fit. Laying out at Bounds.Width /
            // scale gives a shrunk table more room.
            return Table.LaidWidth * scale <= Bounds.Width + 0.001f && Table.LaidHeight * scale <= Bounds.Height + 0.001f;
        }

        // lays the page out: shrunk as little as it needs to fit into Bounds
        public Printout PrintPage(Graphics g)
        {
            GraphicsUnit unit = g.PageUnit;
            float low = 1, high = 1;
            while (!Fits(g, low) && low > 0.05f) low = (high = low) / 1.25f;
            // Five halvings narrow the gap, e.g. from 0.8..1 to 0.00625 wide. low stays the
            // largest scale known to fit.
            for (int i = 0; i < 5 && low < high; ++i)
            {
                float mid = (low + high) / 2;
                if (Fits(g, mid)) low = mid; else high = mid;
            }
            // The page unit is restored so the caller's Graphics comes back as it was, even if
            // layout changed it.
            g.PageUnit = unit;
            return new Printout(this, low);
        }
    }

    // a laid out page, ready to be drawn
    public class Printout
    {
        Page page_;
        internal float scale_;

        internal Printout(Page page, float scale)
        {
            page_ = page;
            scale_ = scale;
        }

        public void Print(Graphics g)
        {
            GraphicsUnit unit = g.PageUnit;
            RectangleF b = page_.Bounds;
            // Bounds are divided by the scale to match the layout width used in Fits.
            page_.Table.Draw(new Canvas(g, scale_), new RectangleF(b.X / scale_, b.Y / scale_, b.Width / scale_, b.Height / scale_));
            g.PageUnit = unit;
        }
    }
}
