/*
 * Checks the report classes against a database that TestDb rebuilds for each test, seeded with
 * four clients. Each report test builds a ReportFilter from WinForms controls in Bind and runs
 * PreloadData. It then reads the report's private fields by reflection and prints its doc_
 * PrintDocument, either into a preview controller to count pages or onto bitmaps to look for ink.
 * The later tests drive RepTable.Table, the row and column elements and LineString directly, on a
 * 100 dpi bitmap measured in inches, so a point x inches across is pixel x*100. The last test
 * checks how ReportFilter reads its controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ChildCare.Tests
{
    // the PrintReport reports on rows of their own, the RepTable engine and ReportFilter
    public class PrintReportTests
    {
        /// <summary>
        /// A quoted SQL date literal, a number of days away from today; D(-365) gives today's date
        /// a year back as 'yyyy-MM-dd'.
        /// </summary>
        static string D(int days) { return "'" + DateTime.Today.AddDays(days).ToString("yyyy-MM-dd") + "'"; }

        /// <summary>
        /// Sunday is day 0 of DayOfWeek, so subtracting it lands on this week's Sunday, and 28 more
        /// days land four Sundays earlier; on a Wednesday (3) that is 31 days back, always a Sunday
        /// in the past.
        /// </summary>
        static readonly DateTime Sunday = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek - 28);

        // clients 1..4 enrolled a year ago; 1 and 2 in group 4, 3 and 4 in group 2
        static void Seed()
        {
            // Each test starts from the bare schema, so rows left by another test never leak in.
            TestDb.Reset();
            string[] names = { "Adams", "Baker", "Clark", "Davis" };
            for (int i = 1; i <= 4; i++)
            {
                // The birth dates are 2021-05-01 to 2021-05-04 by id, and the phones end in the
                // id; only client 3 gets caps 1, the others null.
                TestDb.Exec(string.Format("insert into clients (id, firstName, lastName, d_birth, MotherName, MotherPhoneH, caps) values ({0}, 'Kid{0}', '{1}', '2021-05-0{0}', 'Mom{0}', '(555)100-000{0}', {2})", i, names[i - 1], i == 3 ? "1" : "null"));
                // The seeded operation of type 1 is the one every test builds on; tests add types
                // 2, 3 and 4 on top of it.
                TestDb.Exec(string.Format("insert into operations (client, type, date) values ({0}, 1, {1})", i, D(-365)));
                TestDb.Exec(string.Format("insert into ingroupinfo (client, gr, date) values ({0}, {1}, {2})", i, i <= 2 ? 4 : 2, D(-365)));
            }
        }

        /// <summary>
        /// The three time modes are set in the order day, month, interval, and the filter reports
        /// the last one set, so a report reading the interval sees Sunday to Sunday+14. The panel
        /// has no group check boxes, and the list box holds only the clients passed, none if none
        /// are given. A false PreloadData fails the test here.
        /// </summary>
        static T Bind<T>(T r, params ClientOld[] clients) where T : PrintReport
        {
            r.Filter.SetTimeDepend(ReportFilter.TimeDepend.Day, new DateTimePicker { Value = DateTime.Today });
            r.Filter.SetTimeDepend(ReportFilter.TimeDepend.Month, new DateTimePicker { Value = DateTime.Today });
            r.Filter.SetTimeDepend(new DateTimePicker { Value = Sunday }, new DateTimePicker { Value = Sunday.AddDays(14) });
            r.Filter.SetGroupDepend(new FlowLayoutPanel());
            ListBox lb = new ListBox();
            foreach (ClientOld c in clients) lb.Items.Add(c);
            r.Filter.SetClientDepend(lb);
            Assert.True(r.PreloadData(CMN.Adapt.Open));
            return r;
        }

        /// <summary>
        /// GetField with Instance does not return private fields declared on a base class, so the
        /// loop climbs the base types; that way doc_ or records_ is found from a subclass. A name
        /// that no type in the chain declares throws MissingFieldException.
        /// </summary>
        static object Get(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null) return f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        // the report's own PrintDocument printed into a preview controller: the number of pages
        static int Pages(PrintReport r)
        {
            // The preview controller keeps the pages instead of sending them to a printer, and
            // GetPreviewPageInfo returns one entry per page.
            PrintDocument doc = (PrintDocument)Get(r, "doc_");
            PreviewPrintController ctl = new PreviewPrintController();
            doc.PrintController = ctl;
            doc.Print();
            return ctl.GetPreviewPageInfo().Length;
        }

        static List<string> Names(object records)
        {
            // Takes column 1 of each records_ row, which holds the "Last, First" name in the
            // reports this is used on.
            return ((List<List<string>>)records).Select(x => x[1]).ToList();
        }

        static ClientOld.List_t All()
        {
            // All clients in load order; ScheduleChanges indexes them, with all[2] being Clark.
            ClientOld.List_t l = new ClientOld.List_t();
            ClientOld.LoadAllClients(CMN.Adapt.Open, l);
            return l;
        }

        [Fact]
        public void ImmunizationReport_lists_missing_and_expiring_certificates()
        {
            Seed();
            // Client 1's date is 5 days ahead and client 2's is 100 days ahead; 3 and 4 have none.
            // The expected list keeps 1, 3 and 4, so 5 days counts as expiring while 100 days does
            // not.
            TestDb.Exec("update clients set immdate = " + D(5) + " where id = 1; update clients set immdate = " + D(100) + " where id = 2");
            var r = Bind(new Reports.ImmunizationReport());
            Assert.Equal(new[] { "Adams, Kid1", "Clark, Kid3", "Davis, Kid4" }, Names(Get(r, "records_")));
            // The date column, index 2, is padded with one space on each side.
            Assert.Equal(" " + DTime.ToMMddyyyy(DateTime.Today.AddDays(5)) + " ", ((List<List<string>>)Get(r, "records_"))[0][2]);
            Assert.Equal(1, Pages(r));
            // With PrintToImage set, the drawing goes to a jpg named from the prefix in the save
            // path; the old file is deleted first so the check below reads this run's output.
            r.PrintToImage = true;
            r.ImageSavePath = Path.GetTempPath();
            r.ImagePrefixe = "immunization-test";
            File.Delete(Path.Combine(Path.GetTempPath(), "immunization-test.jpg"));
            // The page the print controller hands out stays blank.
            Assert.False(Inked(Printed(r)[0])); // drawn on the image instead of the printer's page
            // The saved jpg has dark pixels, so the report was drawn there.
            using (var saved = new Bitmap(Path.Combine(Path.GetTempPath(), "immunization-test.jpg")))
                Assert.True(Inked(saved));
        }

        // a printer of bitmaps, a page each
        class BitmapPrinter : PrintController
        {
            /// <summary>
            /// One bitmap for each page the document starts.
            /// </summary>
            public List<Bitmap> Pages = new List<Bitmap>();

            /// <summary>
            /// Each page is 850x1100 pixels at 100 dpi, an 8.5 by 11 inch page, cleared white so
            /// Inked sees only what the report drew.
            /// </summary>
            public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
            {
                Bitmap page = new Bitmap(850, 1100);
                page.SetResolution(100, 100);
                Pages.Add(page);
                Graphics g = Graphics.FromImage(page);
                g.Clear(Color.White);
                return g;
            }
        }

        static List<Bitmap> Printed(PrintReport r)
        {
            // Same as Pages, but keeps the drawn bitmaps.
            PrintDocument doc = (PrintDocument)Get(r, "doc_");
            var printer = new BitmapPrinter();
            doc.PrintController = printer;
            doc.Print();
            return printer.Pages;
        }

        /// <summary>
        /// Samples every second pixel in each direction and counts a red value below 128 as ink, so
        /// a white page alone gives false.
        /// </summary>
        static bool Inked(Bitmap page)
        {
            for (int x = 0; x < page.Width; x += 2)
                for (int y = 0; y < page.Height; y += 2)
                    if (page.GetPixel(x, y).R < 128) return true;
            return false;
        }

        [Fact]
        public void Eligibility_reports_pick_expired_and_old_free_ones()
        {
            Seed();
            // Client 1 has a type 3 operation 400 days old, client 2 type 4 ten days old, client 3
            // type 3 sixty days old, and client 4 none. The expired report keeps Adams and Davis,
            // with "F" and "NONE" in column 2. The free report keeps Adams and Clark, the two with
            // type 3.
            TestDb.Exec("insert into operations (client, type, date) values (1, 3, " + D(-400) + "), (2, 4, " + D(-10) + "), (3, 3, " + D(-60) + ")");
            var ex = Bind(new Reports.ExpiredEligibilityCheck());
            var rec = (List<List<string>>)Get(ex, "records_");
            Assert.Equal(new[] { "Adams, Kid1", "Davis, Kid4" }, Names(rec));
            Assert.Equal("F", rec[0][2]);
            Assert.Equal("NONE", rec[1][2]);
            Assert.Equal(1, Pages(ex));
            var free = Bind(new Reports.FreeEligibilityCheck());
            Assert.Equal(new[] { "Adams, Kid1", "Clark, Kid3" }, Names(Get(free, "records_")));
            Assert.Equal(1, Pages(free));
        }

        [Fact]
        public void ParentalAgreementReport_lists_agreements_ending_soon()
        {
            Seed();
            // Clients 1 and 2 end in 100 days, client 3 in 10, and client 4 has no date; the
            // report keeps 3 and 4.
            TestDb.Exec("update clients set agreementdate = " + D(100) + " where id in (1, 2); update clients set agreementdate = " + D(10) + " where id = 3");
            var r = Bind(new Reports.ParentalAgreementReport());
            Assert.Equal(new[] { "Clark, Kid3", "Davis, Kid4" }, Names(Get(r, "records_")));
            Assert.Equal(1, Pages(r));
        }

        [Fact]
        public void ClientsPhoneList_and_ClientsSchedule_print_the_active_clients()
        {
            Seed();
            // Client 9 has no operations and no group, so it is not among the active clients; the
            // extension 12 goes to client 1.
            TestDb.Exec("insert into clients (id, firstName, lastName) values (9, 'Never', 'Enrolled'); update clients set MotherPhoneExtH = '12' where id = 1");
            var ph = Bind(new Reports.ClientsPhoneList());
            Assert.Equal(1, Pages(ph));
            var rec = (List<List<string>>)Get(ph, "records_");
            // 8 rows for the four seeded clients, client 9 left out.
            Assert.Equal(8, rec.Count);
            // The extension follows the phone in brackets.
            Assert.Equal(new[] { "Adams, Kid1", "Mom1 (mother)", "(555)100-0001[12]" }, rec[0].Take(3));
            var sc = Bind(new Reports.ClientsSchedule());
            Assert.Equal(4, ((ClientOld.List_t)Get(sc, "clients_")).Count);
            Assert.Equal(1, Pages(sc));
        }

        [Fact]
        public void CheckInReport_takes_the_PreK_group()
        {
            Seed();
            var r = Bind(new Reports.CheckInReport());
            // Only the group 4 clients, Adams and Baker, in that order.
            Assert.Equal(new[] { "Adams", "Baker" }, ((Sql.BaseObject<ClientOld>.List_t)Get(r, "clients_")).Select(c => c.LastName));
            Assert.Equal(1, Pages(r));
        }

        [Fact]
        public void PaymentReport_sums_the_weeks_by_their_Sunday()
        {
            Seed();
            // Client 1 gets a type 0 plan of 100 from a year back. It gets visits on the Mondays
            // of the first two weeks, and one payment of 100 covering the first week, Sunday to
            // Saturday.
            TestDb.Exec("insert into plans (client, date, type, amount) values (1, " + D(-365) + ", 0, 100)");
            TestDb.Exec(string.Format("insert into visits (client, date, meals) values (1, '{0:yyyy-MM-dd}', '11110'), (1, '{1:yyyy-MM-dd}', '11110')", Sunday.AddDays(1), Sunday.AddDays(8)));
            TestDb.Exec(string.Format("insert into pays (client, date, datefrom, dateto, amount) values (1, '{0:yyyy-MM-dd}', '{0:yyyy-MM-dd}', '{1:yyyy-MM-dd}', 100)", Sunday, Sunday.AddDays(6)));
            var r = Bind(new Reports.PaymentReport());
            Assert.Equal(1, Pages(r));
            // Invoices by client id, here client 1, then by the Sunday of each week.
            var inv = ((Dictionary<uint, WeeklyInvoice.DateDict_t>)Get(r, "invoices_"))[1];
            double due = 0, paid = 0;
            for (int w = 0; w < 3; w++) // Sunday to the Sunday two weeks on: the week of each
            {
                // A week without an invoice throws KeyNotFoundException, so all three weeks must
                // have one.
                WeeklyInvoice wi = inv[Sunday.AddDays(7 * w)];
                due += wi.DueClient + wi.DuePayer;
                paid += wi.PaidClient + wi.PaidPayer;
            }
            Assert.Equal(100, paid);
            Assert.True(due > 0);
            // The report's totals match the sums of its own weekly invoices.
            Assert.Equal(due, (double)Get(r, "totalNeed"));
            Assert.Equal(paid, (double)Get(r, "totalPaid"));
            // Narrowing to the first week and reloading leaves only the payment of that week; the
            // total is read after a print, as above.
            r.Filter.SetTimeDepend(new DateTimePicker { Value = Sunday }, new DateTimePicker { Value = Sunday.AddDays(6) });
            Assert.True(r.PreloadData(CMN.Adapt.Open));
            Pages(r);
            Assert.Equal(100, (double)Get(r, "totalPaid")); // one week, Sunday to Saturday
        }

        [Fact]
        public void RosterForm_marks_the_eligibility()
        {
            Seed();
            // Client 2 gets a type 4 operation 30 days old.
            TestDb.Exec("insert into operations (client, type, date) values (2, 4, " + D(-30) + ")");
            var r = Bind(new Reports.RosterForm());
            Assert.Equal(1, Pages(r));
            // Here the name is in column 0.
            var row = ((List<List<string>>)Get(r, "records_")).Single(x => x[0] == "Baker, Kid2");
            // The last three columns, from index 6, mark only the middle one.
            Assert.Equal(new[] { " ", "V", " " }, row.Skip(6));
            // Column 1 holds the birth date from 2021-05-02 as MM/dd/yyyy.
            Assert.Equal("05/02/2021", row[1]);
        }

        [Fact]
        public void ScheduleChanges_prints_a_page_per_selected_client()
        {
            Seed();
            var all = All();
            // Two clients in the filter's list box give two pages.
            Assert.Equal(2, Pages(Bind(new Reports.ScheduleChanges(), all[0], all[1])));
            // Built around one client, with no filter controls set.
            var one = new Reports.ScheduleChanges(all[2]);
            Assert.True(one.PreloadData(CMN.Adapt.Open)); // a filter with no client list keeps the given client
            Assert.Equal("Clark", ((Sql.BaseObject<ClientOld>.List_t)Get(one, "clients_")).Single().LastName);
            // Printed without PreloadData, one page.
            Assert.Equal(1, Pages(new Reports.ClientEmergencyInformation(all[0])));
        }

        [Fact]
        public void DischargeReport_lists_the_discharges_of_the_interval()
        {
            Seed();
            // Type 2 operations: client 2's falls on Sunday+3, inside the interval; client 3's
            // falls on Sunday-3, before it, so only Baker is listed.
            TestDb.Exec(string.Format("insert into operations (client, type, date, comment) values (2, 2, '{0:yyyy-MM-dd}', 'Moved away'), (3, 2, '{1:yyyy-MM-dd}', 'Too early')", Sunday.AddDays(3), Sunday.AddDays(-3)));
            var r = Bind(new Reports.DischargeReport());
            // Rows come back as DBObject, read by column name.
            var c = ((Sql.BaseObject<DBObject>.List_t)Get(r, "clients_")).Single();
            Assert.Equal("Baker", c.getString("lastname"));
            Assert.Equal("Moved away", c.getString("reason"));
            Assert.Equal(1, Pages(r));
        }

        [Fact]
        public void OwnsReport_and_SignInReport_take_their_clients()
        {
            Seed();
            var owns = Bind(new Reports.OwnsReport());
            // The report's rep_ holds its own OwnsStatisticReport, whose clients_ has all four
            // clients; the page count is not fixed, only at least one.
            Assert.Equal(4, ((Reports.OwnsStatisticReport)Get(owns, "rep_")).clients_.Count);
            Assert.True(Pages(owns) >= 1);
            // Only the day is set and Bind is not used; the PreK type yields the group 4 clients,
            // as in CheckInReport.
            var sign = new Reports.SignInReport(SignInReportType.PreK);
            sign.Filter.SetTimeDepend(ReportFilter.TimeDepend.Day, new DateTimePicker { Value = DateTime.Today });
            Assert.True(sign.PreloadData(CMN.Adapt.Open));
            Assert.Equal(new[] { "Adams", "Baker" }, ((Sql.BaseObject<ClientOld>.List_t)Get(sign, "clients_")).Select(c => c.LastName));
        }

        // --- the table engine, on an inch page of a bitmap ---

        static Graphics Page(out Bitmap bmp)
        {
            // At 100 dpi with PageUnit Inch, one drawing unit is one inch and 100 pixels, which is
            // what px below multiplies by.
            bmp = new Bitmap(850, 1100);
            bmp.SetResolution(100, 100);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.White);
            g.PageUnit = GraphicsUnit.Inch;
            return g;
        }

        static RepTable.Table New(float width)
        {
            // With margin 0, positions follow the cell sizes alone, starting at one inch in from
            // the top left.
            return new RepTable.Table { Location = new PointF(1, 1), Width = width, margin = 0 };
        }

        [Fact]
        public void Table_grows_and_adds_rows()
        {
            var t = New(6);
            // The arguments are column then row, from 0, so cell (2, 3) grows the table to 3
            // columns and 4 rows.
            t.Add(2, 3, "x", "");
            Assert.Equal(4, t.Rows.Count);
            Assert.Equal(3, t.Columns.Count);
            // Appends a row with text only in column 0; the other cells stay null.
            t.Add(0, "new row", "");
            Assert.Equal(5, t.Rows.Count);
            Assert.Equal("new row", t.GetCell(0, 4).Text.Text);
            Assert.Null(t.GetCell(1, 4));
            // Adds a row whose column 1 holds a nested table of 3 columns and 2 rows. Six inches
            // over 3 columns gives 2 each, so the nested table gets 4.
            var n = t.AddTable(1, 3, 2);
            Assert.Equal(6, t.Rows.Count);
            Assert.Equal(3, n.Columns.Count);
            Assert.Equal(2, n.Rows.Count);
            Assert.Same(n, t.GetCell(1, 5).Table);
            Assert.Equal(4, n.Width, 3); // its cell and the empty one right of it
        }

        [Fact]
        public void Table_shares_the_width_left_by_sized_columns()
        {
            Bitmap bmp;
            Graphics g = Page(out bmp);
            var t = New(6);
            // Cell (3, 0) makes four columns; column 0 takes 1.5 and the other three share the
            // remaining 4.5, 1.5 each.
            t.Add(3, 0, "x", "");
            t.Columns[0].Width = 1.5f;
            RectangleF rf = new RectangleF();
            t.Print(g, ref rf);
            Assert.Equal(1.5f, t.Columns[1].Width, 3);
            // The printed area is returned through rf: at (1, 1), the table's full width and its
            // rows' height.
            Assert.Equal(new RectangleF(1, 1, 6, rf.Height), rf);
        }

        [Fact]
        public void Table_measures_texts()
        {
            Bitmap bmp;
            Graphics g = Page(out bmp);
            var t = New(6);
            t.Add(0, 0, "ii", "fontSize:10");
            t.Add(0, 1, "WWW WWW WWW", "fontSize:10");
            t.Add(0, 2, "WWWWWWWWWW", "fontSize:20;fontStyle:bold");
            // AdjustWidthByCell takes a row index and widens the column to fit that row's text; it
            // never narrows it.
            t.Columns[0].AdjustWidthByCell(0, g);
            float narrow = t.Columns[0].Width;
            t.Columns[0].AdjustWidthByCell(1, g);
            float wide = t.Columns[0].Width;
            t.Columns[0].AdjustWidthByCell(0, g);
            Assert.True(narrow < 0.3f && wide > 1f && wide < 2.5f);
            Assert.Equal(wide, t.Columns[0].Width); // adjusting keeps the widest
            t.Rows[1].AdjustHeightByCell(0, g);
            t.Rows[2].AdjustHeightByCell(0, g);
            // The 20 pt bold row is more than 1.8 times as high as the 10 pt one.
            Assert.True(t.Rows[2].Height > 1.8f * t.Rows[1].Height);
            // Three words that no longer fit in 0.5 inch wrap onto three lines, so the row grows
            // past 2.5 times its height.
            t.Columns[0].Width = 0.5f; // a set width wraps the text
            float line = t.Rows[1].Height;
            t.Rows[1].AdjustHeightByCell(0, g);
            Assert.True(t.Rows[1].Height > 2.5f * line);
            // The objects come in pairs of value and style, so four objects give two cells; with
            // the last argument true the widths follow the texts.
            var fit = t.AddObjectRow(0, t.Rows.Count, new object[] { "a", "", "a much longer text", "" }, g, true);
            Assert.True(fit.Columns[1].Width > 3 * fit.Columns[0].Width);
            // Without it, the columns are made equal at print time, and a bool value becomes a
            // check cell holding that value.
            var even = t.AddObjectRow(0, t.Rows.Count, new object[] { "a", "", "a much longer text", "", true, "" }, g);
            RectangleF rf = new RectangleF();
            t.Print(g, ref rf);
            Assert.Equal(even.Columns[0].Width, even.Columns[1].Width);
            Assert.True(even.GetCell(2, 0).Check.Value);
        }

        [Fact]
        public void Table_draws_spans_borders_and_row_space()
        {
            Bitmap bmp;
            Graphics g = Page(out bmp);
            var t = New(3);
            // The black cell spans the first two columns over the red cell; each of the three
            // columns is one inch wide, from x 1 to 4.
            t.Add(0, 0, " ", "cellBackColor:black");
            t.GetCell(0, 0).ColSpan = 2;
            t.Add(1, 0, "covered", "cellBackColor:red");
            t.Add(2, 0, " ", "");
            t.Rows[0].Height = 0.5f;
            // Row 1 is a half inch of empty space, so the rows are 0.5 + 0.5 + 0.5 = 1.5 inch.
            t.AddRowSpace(0.5f);
            t.Add(0, 2, " ", "");
            t.Rows[2].Height = 0.5f;
            t.GetCell(0, 2).outerBorderWidth = 0.03f;
            t.bottomBorderWidth = 0.03f;
            RectangleF rf = new RectangleF();
            t.Print(g, ref rf);
            Assert.Equal(1.5f, rf.Height, 3);
            Func<float, float, int> px = (x, y) => bmp.GetPixel((int)(x * 100), (int)(y * 100)).R;
            // (2.5, 1.25) is in the second column of row 0.
            Assert.Equal(0, px(2.5f, 1.25f)); // the span reaches over the second column, drawn over the covered cell
            Assert.Equal(255, px(3.5f, 1.25f));
            // y 1.75 falls in the space row, from 1.5 to 2.
            Assert.Equal(255, px(1.5f, 1.75f)); // row space
            Assert.True(px(1.5f, 2.0f) < 128); // the cell's top border
            Assert.True(px(1.0f, 2.25f) < 128); // its left border
            Assert.Equal(255, px(1.5f, 2.25f));
            // Row 2 ends at y 2.5, where the table's bottom border runs under the third column.
            Assert.True(px(3.5f, 2.5f) < 128); // the table's bottom border
        }

        [Fact]
        public void Elements_stack_their_texts()
        {
            Bitmap bmp;
            Graphics g = Page(out bmp);
            // The column element stacks its texts: 10 pt and 20 pt lines come to about half an
            // inch.
            var col = new ColumnElement();
            col.Add("first line", "fontSize:10");
            col.Add("second", "fontSize:20");
            // The row element puts "left" beside the column, so it is as high as its tallest part
            // and wider than the column.
            var row = new RowElement();
            row.Add("left");
            row.Add(col);
            SizeF c = col.HintSize(g, new SizeF(6, 9));
            SizeF r = row.HintSize(g, new SizeF(6, 9));
            Assert.True(c.Height > 0.4f && c.Height < 0.6f);
            Assert.Equal(c.Height, r.Height, 3);
            Assert.True(r.Width > c.Width);
            RectangleF rf = new RectangleF();
            // Printed at (1, 1), the area used starts there with the hinted height.
            row.Print(g, new RectangleF(1, 1, 6, 9), ref rf);
            Assert.Equal(new PointF(1, 1), rf.Location);
            Assert.Equal(r.Height, rf.Height, 2);
        }

        [Fact]
        public void LineString_reads_its_style()
        {
            // The style is key:value pairs split by semicolons, with fontStyle taking a comma
            // list.
            var ls = new LineString("Hi", "fontName:Arial;fontSize:14;fontStyle:bold,italic;align:center;fontColor:gray;");
            Assert.Equal("Hi", ls.Text);
            Assert.Equal(14, ls.Font.SizeInPoints);
            Assert.Equal(FontStyle.Bold | FontStyle.Italic, ls.Font.Style);
            Assert.True(ls.Has("align"));
            Assert.Equal("center", ls.getString("align"));
            // A key that is not given reads as an empty string.
            Assert.Equal("", ls.getString("cellBackColor"));
            Assert.Equal(Color.Gray.ToArgb(), ((SolidBrush)ls.DrawBrush).Color.ToArgb());
            // An empty style gives 10 pt.
            Assert.Equal(10, new LineString("x", "").Font.SizeInPoints);
        }

        [Fact]
        public void Filter_reads_its_controls()
        {
            Seed();
            var f = new ReportFilter();
            // A new filter has no day and no groups.
            Assert.Null(f.Day);
            Assert.Empty(f.Groups);
            var panel = new FlowLayoutPanel();
            // Check boxes tagged 1 to 3 with box 2 unchecked give the groups 1 and 3.
            for (uint g = 1; g <= 3; g++) panel.Controls.Add(new CheckBox { Tag = g, Checked = g != 2 });
            f.SetGroupDepend(panel);
            Assert.True(f.GroupDepend);
            Assert.Equal(new uint[] { 1, 3 }, f.Groups);
            var lb = new ListBox();
            foreach (ClientOld c in All().Take(2)) lb.Items.Add(c);
            f.SetClientDepend(lb);
            Assert.Equal(ReportFilter.ClientDepend.Selected, f.GetClientDepend);
            Assert.Equal(new[] { "Adams", "Baker" }, f.SelectedClients.Select(c => c.LastName));
            // The day keeps only the date, and the mode follows the last call: day, then month,
            // then interval.
            f.SetTimeDepend(ReportFilter.TimeDepend.Day, new DateTimePicker { Value = new DateTime(2026, 3, 17, 15, 0, 0) });
            f.SetTimeDepend(ReportFilter.TimeDepend.Month, new DateTimePicker { Value = new DateTime(2026, 3, 17) });
            Assert.Equal(ReportFilter.TimeDepend.Month, f.GetTimeDepend);
            f.SetTimeDepend(new DateTimePicker { Value = new DateTime(2026, 3, 1) }, new DateTimePicker { Value = new DateTime(2026, 3, 31) });
            Assert.Equal(ReportFilter.TimeDepend.Interval, f.GetTimeDepend);
            Assert.Equal(new DateTime(2026, 3, 17), f.Day.Value);
            // The month is read as its first day, while the day, month and interval values all
            // stay readable after the mode changes.
            Assert.Equal(new DateTime(2026, 3, 1), f.Month.Value);
            Assert.Equal(new DateTime(2026, 3, 1), f.DateFrom.Value);
            Assert.Equal(new DateTime(2026, 3, 31), f.DateTo.Value);
        }
    }
}
