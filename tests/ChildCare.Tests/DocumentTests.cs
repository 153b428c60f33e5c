/*
 * Seeds one client's enrollment, plan, visits, payment, ratio row and signs, then builds each
 * Document report from them and checks the texts its tables hold. Build runs Create, draws every
 * page onto a bitmap so layout and painting run as in printing, and flattens all cell texts,
 * nested tables included. Most tests assert texts and cell positions from that list or from
 * GetItem(column, row). The later tests need no database and pin the Document engine itself: style
 * parsing, spans, column and row sizing policies, image sizing, page scaling and printing through
 * a preview controller. Seed must run before a database-backed report is built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Reports;
using TELBELIA.DomainModel.ChildCare;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.Report.Excel;
using TELBELIA.Report.PrintService.Common;
using Xunit;

namespace ChildCare.Tests
{
    // the Document-based reports on database rows, then the rules of the Document engine
    public class DocumentTests
    {
        /// <summary>
        /// Nov 1 2026 is a Sunday and Nov 2 the Monday after it, so Nov starts the paid week and
        /// Mon the enrollment.
        /// </summary>
        static readonly DateTime Nov = new DateTime(2026, 11, 1), Mon = new DateTime(2026, 11, 2);

        /// <summary>
        /// A blank 120 by 40 PNG in Base64, stored as the signature of each seeded pick-up.
        /// </summary>
        static string Signature()
        {
            using (var bmp = new Bitmap(120, 40))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        // Jane Doe (id 1, group 4, girl): enrolled Nov 2, $150 a week, visits Nov 2-6, a $150 check for that week,
        // staff of group 4 on Nov 2, 12 pick-ups (by her mother) and a drop-off
        static ClientOld.List_t Seed()
        {
            TestDb.Reset();
            string sql = "insert into clients(id,firstname,lastname,d_birth,sex,schedule,FatherName,address,city,state,zip) " +
                "values(1,'Jane','Doe','2022-03-10',2,'0111110','John Doe','1 Elm St','Springfield','ST','00001');" +
                "insert into operations(client,type,date) values(1,1,'2026-11-02');" +
                "insert into ingroupinfo(client,gr,date) values(1,4,'2026-11-02');" +
                "insert into plans(client,date,type,amount,coamount) values(1,'2026-11-01',0,150,0);" +
                "insert into visits(client,date,meals) values(1,'2026-11-02','11110'),(1,'2026-11-03','11110'),(1,'2026-11-04','11110'),(1,'2026-11-05','11110'),(1,'2026-11-06','11110');" +
                "insert into pays(client,date,datefrom,dateto,amount,cheque) values(1,'2026-11-02','2026-11-01','2026-11-07',150,'123');" +
                "insert into ratio(date,gr,staff10,staff12) values('2026-11-02',4,2,3);" +
                "insert into pickuppersons(id,client,name,isparent) values(1,1,'Mary Doe',1);" +
                "insert into signs(client,daterec,kind,signature,pickupperson) values(1,'2026-11-02 08:00:00',1,null,1)";
            // Twelve pick-ups, Nov 2 through Nov 13 at 17:00, all by person 1; {d:00} pads the day
            // to two digits so the dates stay valid SQL strings.
            for (int d = 2; d <= 13; ++d)
                sql += $";insert into signs(client,daterec,kind,signature,pickupperson) values(1,'2026-11-{d:00} 17:00:00',0,'{Signature()}',1)";
            TestDb.Exec(sql);
            var list = new ClientOld.List_t();
            Assert.True(ClientOld.LoadAllClients(CMN.Adapt.Open, list));
            return list;
        }

        // every text of a table and of the tables it holds
        static List<string> Texts(Table t)
        {
            var texts = new List<string>();
            // Null cells are skipped and nested tables are walked recursively, so the list holds
            // leaf texts in row order.
            foreach (Item it in t.Rows.SelectMany(r => r.items_).Where(x => x != null))
                if (it is Table) texts.AddRange(Texts((Table)it)); else texts.Add(it.ToString());
            return texts;
        }

        // builds the pages, draws each onto a bitmap and gives their texts
        static List<string> Build(Document d)
        {
            // Create fills Pages; an empty result fails here rather than passing every Contains
            // check below vacuously.
            d.Create();
            Assert.NotEmpty(d.Pages);
            foreach (Page p in d.Pages)
                using (var bmp = new Bitmap(1100, 1100))
                using (Graphics g = Graphics.FromImage(bmp))
                    p.PrintPage(g).Print(g);
            return d.Pages.SelectMany(p => Texts(p.Table)).ToList();
        }

        /// <summary>
        /// Nov plus 29 days is Nov 30, so the visits cover the whole month.
        /// </summary>
        static ClientVisitStorage Visits() { return new ClientVisitStorage(ClientVisitFacade.Instance.Load(CMN.Adapt.Open, Nov, Nov.AddDays(29))); }

        [Fact]
        public void Receipt()
        {
            Seed();
            var texts = Build(new ReceiptForm(Mon, CMN.Adapt.Open));
            Assert.Contains("Doe, Jane", texts);
            Assert.Contains("$150", texts);
            Assert.Contains("Check #123", texts);
            Assert.Contains("from 11/01/2026 to 11/07/2026", texts);
        }

        [Fact]
        public void DailyReport()
        {
            Seed();
            var texts = Build(new DailyReport(Mon, CMN.Adapt.Open));
            // "$150" appears twice in the daily report for the single $150 check.
            Assert.Equal(2, texts.Count(x => x == "$150"));
            Assert.Contains("11/30/2026", texts);
        }

        [Fact]
        public void BalanceReports()
        {
            var clients = Seed();
            var all = Build(new BalanceReport(clients, Nov, Nov.AddDays(29)));
            Assert.Contains("1. Doe, Jane", all);
            Assert.Contains("11/02/2026 - #123", all);
            var one = new BalanceReport(clients[0], Nov, Nov.AddDays(29));
            var texts = Build(one);
            // The single-client balance report spans two pages.
            Assert.Equal(2, one.Pages.Count);
            Assert.Contains("\n\nTo: John Doe", texts);
            // The $150 total is also written out in words at the end of a text.
            Assert.Contains(texts, x => x.EndsWith(" (One hundred fifty dollars and 00 cents)."));
            var summary = Build(new SummaryBalanceReport(clients, Nov, Nov.AddDays(29)));
            Assert.Contains("11/01/2026", summary);
            Assert.Contains("Total", summary);
        }

        [Fact]
        public void ExcelExport()
        {
            // GetTempFileName creates an empty file; appending .xlsx gives a different, new path
            // for the export.
            string file = Path.GetTempFileName() + ".xlsx";
            ExcelService.ExportToExcel(new[] { new BalanceReport.BalanceReportExcelModel { IDX = "1", Client = "Doe, Jane", Due = 150 } }, file);
            using (var book = new XLWorkbook(file))
            {
                var sheet = book.Worksheet(1);
                Assert.Equal("Client", sheet.Cell(1, 2).GetString());
                // The C# literal "Cach\\Check" is the header Cach\Check.
                Assert.Equal("Cach\\Check", sheet.Cell(1, 7).GetString());
                Assert.Equal("Doe, Jane", sheet.Cell(2, 2).GetString());
                // Column 2 holds the client and column 5 the due amount, row 1 being the header.
                Assert.Equal(150, sheet.Cell(2, 5).GetDouble());
            }
        }

        [Fact]
        public void OwnsStatisticReport()
        {
            var clients = Seed();
            // The report's fields are filled directly, and its pays_ entry comes from
            // ClientPayInfo for Nov 8.
            var rep = new OwnsStatisticReport { dt_ = Nov.AddDays(7), groupText_ = "Pre-K" };
            rep.clients_.Add(clients[0]);
            rep.pays_[clients[0]] = WeeklyInvoice.ClientPayInfo.OnDate(clients[0], rep.dt_);
            var texts = Build(rep);
            Assert.Contains("Payment Balance on 11/08/2026 for Pre-K", texts);
            Assert.Contains("Doe, Jane", texts);
        }

        [Fact]
        public void ChildInformationReports()
        {
            Seed();
            TestDb.Exec("update clients set FatherPhoneC = '(555)301-1001', FatherPhoneExtC = '5'");
            var c = ClientFacade.GetById(1, CMN.Adapt.Open);
            var texts = Build(new ChildInformationReport(c));
            Assert.Contains("Doe, Jane", texts);
            // The extension follows the cell phone number in square brackets.
            Assert.Contains("(555)301-1001[5]", texts);
            // Exactly two boolean texts appear, False then True, in table order.
            Assert.Equal(new[] { "False", "True" }, texts.Where(x => x == "True" || x == "False"));
            texts = Build(new EmergencyInformationReport(c));
            Assert.Contains("EMERGENCY INFORMATION", texts);
            Assert.Contains("John Doe", texts);
            Assert.Contains("Springfield, ST, 00001", texts);
        }

        [Fact]
        public void PickupAndDropOff()
        {
            Seed();
            // Renumbering the Nov 2 pick-up gives it the highest id, yet it is still expected
            // first, so rows follow the date, not the stored order.
            TestDb.Exec("update signs set id = 1000 where daterec = '2026-11-02 17:00:00'");   // the first day stored last
            var rep = new MonthlyPickupReport(CMN.Adapt.Open, Nov, 1, true);
            var texts = Build(rep);
            // The twelve pick-ups are laid out over two pages.
            Assert.Equal(2, rep.Pages.Count);
            Assert.Equal("2", ((Table)rep.Pages[0].Table.GetItem(0, 1)).GetItem(0, 1).ToString());
            Assert.Equal(12, texts.Count(x => x == "Mary Doe"));
            foreach (Page p in rep.Pages)
                Assert.Equal(0.01f, ((Table)p.Table.GetItem(0, 1)).GetItem(0, 1).CellStyle.outerBorderWidth_);
            texts = Build(new MonthlyDropOffReport(CMN.Adapt.Open, Nov, 1, false));
            // The drop-off report finds only the one morning sign, by the person flagged as
            // parent.
            Assert.Single(texts, x => x == "Mary Doe");
            Assert.Contains("Parent", texts);
        }

        [Fact]
        public void ClientScheduleReport()
        {
            var rep = new ClientScheduleReport(GroupFacade.NullValue, Seed(), Mon);
            rep.Preload(CMN.Adapt.Open, Nov, Mon.AddDays(7));
            var texts = Build(rep);
            Assert.Contains("Doe, Jane", texts);
            // "1\nX" puts a count and an X mark on two lines of one cell.
            Assert.Contains("1\nX", texts);
            // averages over the interval's Mondays (2), Tuesdays (1), ...
            Assert.Equal("0", rep.Pages[0].Table.GetItem(2, 2).ToString());
            Assert.Equal("1", rep.Pages[0].Table.GetItem(3, 2).ToString());
        }

        [Fact]
        public void RatioReport()
        {
            var clients = Seed();
            var ratios = new RatioOld.Daily();
            RatioOld.Load(CMN.Adapt.Open, Nov, Nov.AddDays(29), ratios);
            var rep = new RatioReport(Nov, Nov.AddDays(29), ratios, Visits(), clients);
            Build(rep);
            var am = (Table)rep.Pages[0].Table.GetItem(0, 1);
            // Each group takes two rows after three header rows, so group 4's first row is 3 + 2 ×
            // its position among groups with ids up to 4.
            int row = 3 + 2 * GroupFacade.Groups.Where(g => g.Id <= 4).ToList().FindIndex(g => g.Id == 4);
            // Column 3 is Nov 2, since column 31 shows day 30. The group row shows the one child,
            // and the next row the seeded staff10 of 2.
            Assert.Equal("1", am.GetItem(3, row).ToString());
            Assert.Equal("2", am.GetItem(3, row + 1).ToString());
            // The second nested table shows the seeded staff12 of 3 on the same row.
            Assert.Equal("3", ((Table)rep.Pages[0].Table.GetItem(0, 2)).GetItem(3, row + 1).ToString());
            Assert.Equal("30", am.GetItem(31, 2).ToString());       // the last day, Nov 30
        }

        [Fact]
        public void AttendanceReport()
        {
            var rep = new AttendanceReport();
            rep.Init(GroupFacade.NullValue, 2026, 11, Seed().ToList(), Visits());
            var texts = Build(rep);
            Assert.True(rep.Landscape);
            // One X per visit, Nov 2 to Nov 6.
            Assert.Equal(5, texts.Count(x => x == "X"));
            Assert.Equal(3, texts.Count(x => x == "5"));
            Assert.Contains("Doe", texts);
        }

        /// <summary>
        /// A 10 by 10 bitmap's graphics at scale 1, enough for measuring text without drawing a
        /// page.
        /// </summary>
        static Canvas Canvas() { return new Canvas(Graphics.FromImage(new Bitmap(10, 10)), 1); }

        [Fact]
        public void StyleParsing()
        {
            // Style strings are key:value pairs split by ';', and fontStyle takes a comma list.
            var s = new Style("fontFamily:Arial;fontSize:12;fontStyle:bold,italic;align:center");
            Assert.True(s.FontAt(1).Bold && s.FontAt(1).Italic);
            Assert.Equal(12, s.FontAt(1).Size);
            Assert.Equal(StringAlignment.Center, s.align_);
            var plain = new Style("fontName:Arial;fontSize:8;");
            Assert.False(plain.FontAt(1).Bold);
            // Each modifier returns a new style: Resize(2) turns size 8 into 10, while plain keeps
            // its size, weight and alignment, as checked below.
            var r = plain.Right.VCenter.Bold.Resize(2);
            Assert.Equal(10, r.FontSize);
            Assert.True(r.FontAt(1).Bold);
            Assert.Equal(StringAlignment.Far, r.align_);
            Assert.Equal(StringAlignment.Center, r.valign_);
            Assert.Equal(8, plain.FontSize);
            Assert.False(plain.FontAt(1).Bold);
            Assert.Equal(StringAlignment.Near, plain.align_);
            Assert.Equal(14, plain.Size(14).FontSize);
            r.FontSize = 9;
            Assert.Equal(9, r.FontAt(1).Size);
            // FontAt scales the font size: 9 × 0.5 = 4.5.
            Assert.Equal(4.5f, r.FontAt(0.5f).Size);
            Assert.Equal(Color.Pink, plain.BackColor(Color.Pink).back_);
        }

        [Fact]
        public void ItemsAndSpans()
        {
            var t = new Table();
            // Only the text cells become columns: "a", the bool as "True", and "wide", whose
            // trailing 3 becomes its ColSpan, giving 1 + 1 + 3 = 5 columns. The style and size
            // policy apply to the first column.
            t.Append("a", new Style().Bold, Table.Column.SizePolicy.Optimal, true, "wide", 3);
            Assert.Equal(5, t.Columns.Count);
            Assert.Equal("True", t.GetItem(1, 0).ToString());
            Assert.Equal(3, t.GetItem(2, 0).ColSpan);
            Assert.Equal(Table.Column.SizePolicy.Optimal, t.Columns[0].policy_);
            // Adding at row 2 creates row 1 as well, so the table has 3 rows.
            t.Add(1, 2, "x", "y");
            Assert.Equal(3, t.Rows.Count);
            Assert.Equal("y", t.GetItem(2, 2).ToString());
            // AppendRow returns a nested table placed in column 0 of a new row.
            Table nested = t.AppendRow("n");
            Assert.Same(nested, t.GetItem(0, 3));
            Assert.Equal("n", nested.GetItem(0, 0).ToString());
            // Column 3 of row 0 lies under "wide"'s span over columns 2 to 4, so Cells() leaves it
            // out.
            t.Add(3, 0, "hidden");
            // A RowSpan of 3 on (0,0) hides the cells beneath it in rows 1 and 2.
            t.GetItem(0, 0).RowSpan = 3;
            Assert.DoesNotContain(t.Cells(), c => c.Item1 == 0 && (c.Item2 == 1 || c.Item2 == 2));
            Assert.DoesNotContain(t.Cells(), c => c.Item1 == 3 && c.Item2 == 0);

            var s = new Table();
            s.Append("a", "b");
            s.Add(0, 1, "a much longer text that spans both columns", 2);
            s.ColumnsAutosize();
            s.Layout(Canvas(), 7.5f);
            // The spanning text alone sets the width, so the two columns add up to its preferred
            // width.
            Assert.Equal(s.GetItem(0, 1).PrefWidth(Canvas()), s.colW_.Sum(), 2);
            Assert.True(s.colW_[1] > 1);
            Assert.Equal(2, s.rowH_.Length);
            Assert.Equal(s.rowH_[0], s.rowH_[1], 2);
        }

        [Fact]
        public void SizePolicies()
        {
            var c = Canvas();
            var t = new Table();
            t.Append("Name", "x", "y", "z", "w");
            t.SetColumnWidth(2f, Table.Column.SizePolicy.Fixed, 0);
            // 2.54 cm lays out as 1, so widths are in inches.
            t.SetColumnWidth(2.54f, Table.Column.SizePolicy.CM, 1);
            // The REMAINDER column is left only a sliver once Fixed, CM and Dynamic widths are
            // taken, and all columns sum to the 7.5 given.
            t.SetColumnWidth(Table.Column.SizePolicy.REMAINDER, 2);
            t.SetColumnWidth(1.5f, Table.Column.SizePolicy.Dynamic, 4);
            t.Layout(c, 7.5f);
            Assert.Equal(new[] { 2f, 1f, 1.5f }, new[] { t.colW_[0], t.colW_[1], t.colW_[4] }.Select(x => (float)Math.Round(x, 3)));
            Assert.True(t.colW_[2] < 0.3f);
            Assert.Equal(7.5f, t.colW_.Sum(), 3);
            // FILLPARENT moves the spare width to column 2, leaving column 3 narrow.
            t.SetColumnWidth(Table.Column.SizePolicy.FILLPARENT, 2);
            t.Layout(c, 7.5f);
            Assert.True(t.colW_[3] < 0.3f && t.colW_[2] > 2.5f);
            Assert.Equal(7.5f, t.colW_.Sum(), 3);

            // a long text wraps in its column; rows are at least as high as set, FIXED ones exactly
            var w = new Table();
            w.Append(string.Join(" ", Enumerable.Repeat("word", 60)), "b");
            w.Append("c");
            w.SetColumnWidth(1f, Table.Column.SizePolicy.Fixed, 1);
            w.SetRowHeight(0.5f);
            w.Layout(c, 4f);
            // Column 1 is fixed at 1 inch, so the long text gets 4 - 1 = 3 and wraps, making row 0
            // taller than its 0.5 minimum.
            Assert.Equal(3f, w.colW_[0], 3);
            Assert.True(w.rowH_[0] > 0.5f);
            Assert.Equal(0.5f, w.rowH_[1], 3);
            // With FIXED the row is exactly 0.2, even though its text needs more.
            w.SetRowHeight(0.2f, Table.Row.SizePolicy.FIXED, 0);
            w.Layout(c, 4f);
            Assert.Equal(0.2f, w.rowH_[0], 3);

            // images: FIXED their own size, FILLPARENT as wide as the cell, Free what the cell gives
            var img = new Img(new Bitmap(96, 48));
            // 48 pixels lay out as 0.5 inch, plus padding above and below.
            Assert.Equal(0.5f + 2 * Item.PadY, img.HeightAt(c, 3), 3);
            img.WidthPolicy = Item.SizePolicy.FILLPARENT;
            // FILLPARENT fits the cell's 2 inches inside its padding, and the 2:1 image is then 1
            // inch high.
            Assert.Equal(1f + 2 * Item.PadY, img.HeightAt(c, 2 + 2 * Item.PadX), 3);
            img.HeightPolicy = Item.SizePolicy.Free;
            Assert.Equal(0, img.HeightAt(c, 3));
        }

        class TwoPages : Document
        {
            public override string Name => "Two pages";

            public override void Create()
            {
                AddPage().Table.Append("first");
                Page last = AddPage();
                // Pages.Count is read after the second page is added, so every row carries "Page
                // 2"; 120 rows overflow one page.
                for (int i = 0; i < 120; ++i) last.Table.Append("row " + i, "Page " + Pages.Count);
            }
        }

        [Fact]
        public void Paging()
        {
            var doc = new TwoPages();
            var texts = Build(doc);
            Assert.Equal(2, doc.Pages.Count);
            Assert.Contains("Page 2", texts);
            using (var bmp = new Bitmap(850, 1100))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // The one-row first page prints unscaled, while the second is shrunk to fit.
                Assert.Equal(1f, doc.Pages[0].PrintPage(g).scale_);
                float scale = doc.Pages[1].PrintPage(g).scale_;
                Assert.InRange(scale, 0.3f, 0.99f);
                // Laying out at the page width divided by the scale and multiplying the height
                // back by it must fit the page bounds.
                doc.Pages[1].Table.Layout(new Canvas(g, scale), doc.Pages[1].Bounds.Width / scale);
                Assert.True(doc.Pages[1].Table.LaidHeight * scale <= doc.Pages[1].Bounds.Height + 0.001f);
                // PrintPage leaves the graphics' page unit set to Display.
                Assert.Equal(GraphicsUnit.Display, g.PageUnit);
            }
            PrintDocument pd = doc.Printing();
            // A preview controller renders the print job into pages without a printer, so the
            // count can be checked.
            var preview = new PreviewPrintController();
            pd.PrintController = preview;
            pd.Print();
            Assert.Equal(2, preview.GetPreviewPageInfo().Length);
        }
    }
}
