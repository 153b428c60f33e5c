/*
 * Two printable reports. DischargeReport loads one row per client operation of type 2 in the
 * filter's date range. Its PrintPage draws a header and as many numbered rows as fit, keeps its
 * position in currentClient between calls, and sets HasMorePages until every row is printed.
 * SummaryBalanceReport reloads pay info for the clients it is given. Its Create then totals
 * invoices per invoice date inside the range, adds a total row and lays the rows out 50 per page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using static Sql;
using System.Drawing;
using System.Drawing.Printing;
using TELBELIA.Report.PrintService.Common;

namespace Reports
{
    public class DischargeReport : PrintReport
    {
        /// <summary>
        /// Set to the date part of the filter bounds in PreloadData; the query itself uses the full
        /// filter values.
        /// </summary>
        protected DateTime from_, to_;
        /// <summary>
        /// One entry per matching operation, so a client with several such operations appears
        /// several times, ordered by last then first name.
        /// </summary>
        protected Sql.BaseObject<DBObject>.List_t clients_ = new Sql.BaseObject<DBObject>.List_t();
        /// <summary>
        /// Index into clients_ of the first row on the page being printed.
        /// </summary>
        protected int currentClient;
        private string styleTitle = "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center";
        private string styleBold = "fontFamily:Arial;fontSize:12;fontStyle:bold";
        private string styleData = "fontFamily:Arial;fontSize:12";
        private Pen pen = new Pen(Brushes.Black, 0.01f);

        private float rowHeight = 0.2f;
        private float sepWidth = 0.3f;

        public DischargeReport() : base("Discharge Report")
        {
            // Landscape gives room for the five data columns across one row.
            doc_.DefaultPageSettings.Landscape = true;
        }

        public override bool PreloadData(IDbConnection conn)
        {
            // Cleared so that a second preload does not append to rows from an earlier run.
            clients_.Clear();
            from_ = Filter.DateFrom.Date;
            to_ = Filter.DateTo.Date;

            // The date bounds go through SqlMacros.SqlValue before being joined into the query,
            // and "between" keeps both ends. The result is whatever LoadList reports.
            return
                BaseObject<DBObject>.LoadList(SqlMacros.QueryCommand("select o.comment as reason, o.date as dcdate,c.* from clients c inner join operations o on o.client = c.id where o.type = 2 and o.date between " +
                    SqlMacros.SqlValue(Filter.DateFrom) + " and " + SqlMacros.SqlValue(Filter.DateTo) + " order by c.lastname,c.firstname", conn),
                clients_);
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            float y = page.Top;
            RepTable.Table t = new RepTable.Table();
            t.Location = new PointF(page.Left, y + 0.1f);
            t.Width = page.Width;
            t.margin = 0;
            RectangleF rf = new RectangleF();
            // Header row pairs the fixed provider caption with the upper-cased company name, then
            // fits column 1 to that row's text.
            t.AddObjectRow(0, t.Rows.Count,
                new object[] { "Example Provider Group", styleTitle, Company.Name.ToUpper(), styleTitle },
                e.Graphics).Columns[1].AdjustWidthByCell(0, e.Graphics);
            t.Add(0, "Cease  Desist  Report", styleTitle);
            t.Add(0, " ", "");
            t.Add(0, " ", "");

            // This first print renders the header and fills rf with its bounds, which size the
            // body below.
            t.Print(e.Graphics, ref rf);

            y += rf.Height + rf.Location.Y;

            // Body gets 90% of the page minus the header. With a page height of 7.5 and a header
            // of 1.0 this is 5.75.
            float height = page.Height * 0.9f - rf.Height;

            // Starting from zero on page 1 lets a repeated print job begin again at the first row.
            if (currentPage_ == 1)
            {
                currentClient = 0;
            }

            float h = 0.24f;
            // One row height is reserved for the column headings. Continuing the example, (5.75 -
            // 0.24) / 0.24 = 22.96, truncated to 22 rows.
            int rows = (int)((height - h) / h);

            // Clamped to what is left: 30 rows with currentClient at 22 leaves 8.
            if (rows > clients_.Count - currentClient) rows = clients_.Count - currentClient;
            RepTable.Table table = t.AddTable(0,16, rows);
            table.Width = t.Width;

            // Data sits in columns 0, 2, 5, 8, 11 and 14. The columns between them stay empty and
            // act as spacing.
            table.Add(0, 0, "", styleBold);
            table.Add(2, 0, "Last Name", styleBold);
            table.Add(5, 0, "First Name", styleBold);
            table.Add(8, 0, "Medicaid", styleBold);
            table.Add(11, 0, "D/C Date", styleBold);
            table.Add(14, 0, "Reason", styleBold);

            table.Rows[0].Height = h;

            // Only columns 0 and 1 and those with index % 3 == 2 are fitted to the heading text.
            // That covers every data column except 14.
            for(int i = 0; i < table.Columns.Count; i++)
            {
                if(i%3 == 2 || i == 1 || i == 0)
                {
                    table.Columns[i].AdjustWidthByCell(0, e.Graphics);
                }
            }

            for(int i = 0; i < rows; i++)
            {
                DBObject c = clients_[currentClient + i];

                // Numbering continues across pages: with currentClient 22 the first row shows 23.
                table.Add(0, i+1, (currentClient + i + 1).ToString(), styleData + ";align:center");
                table.Add(2, i+1, c.getString("lastname"), styleData + ";align:center");
                table.Add(5, i+1, c.getString("firstname"), styleData + ";align:center");
                table.Add(8, i+1, c.getString("medicaid"), styleData + ";align:center");
                table.Add(11, i + 1, DTime.ToMMddyyyy(c.getDate("dcdate"), "/"), styleData + ";align:center");
                table.Add(14, i + 1, c.getString("reason"), styleData);

                table.Rows[i + 1].Height = h;

                for (int j = 0; j < table.Columns.Count; j++)
                {
                    // Blank cells are filled with a space so that GetCell returns a cell whose
                    // borders can be set.
                    if(table.GetCell(j,i+1) == null)
                    {
                        table.Add(j, i + 1, " ", "");
                    }
                    table.GetCell(j, i+1).topBorderWidth = 0.01f;
                    table.GetCell(j, i+1).bottomBorderWidth = 0.01f;
                    // Left borders go on column 0 and on columns 1, 4, 7, 10 and 13, the start of
                    // each three-column group. The last column gets a right border, closing each
                    // row.
                    if (j % 3 == 1 || j == 0)
                    {
                        table.GetCell(j, i+1).leftBorderWidth = 0.01f;
                    }
                    if (j == table.Columns.Count - 1)
                    {
                        table.GetCell(j, i+1).rightBorderWidth = 0.01f;
                    }

                    if (j % 3 == 2 || j == 1 || j == 0)
                    {
                        // Refitting after every data row lets the widest value in the fitted
                        // columns set their width.
                        table.Columns[j].AdjustWidthByCell(i+1, e.Graphics);
                    }
                }
            }

            // The second print draws the header table again, now holding the client table added to
            // it.
            t.Print(e.Graphics, ref rf);

            // When rows remain, the page advances the index and asks for another page. Otherwise
            // HasMorePages stays false and printing ends.
            if(clients_.Count - currentClient > rows)
            {
                currentClient += rows;
                e.HasMorePages = true;
            }
        }
    }

    public class SummaryBalanceReport : TELBELIA.Report.PrintService.Common.Document
    {
        protected DateTime from_, to_;
        public override string Name
        {
            get
            {
                return "Summary Balance Report";
            }
        }

        /// <summary>
        /// Holds one ClientPayInfo per client, in the order of clients_.
        /// </summary>
        private List<WeeklyInvoice.ClientPayInfo> list_ = new List<WeeklyInvoice.ClientPayInfo>();
        private Sql.BaseObject<ClientOld>.List_t clients_ = new Sql.BaseObject<ClientOld>.List_t();

        Style styleTitle = new Style("fontFamily:Arial;fontSize:12;fontStyle:bold;align:center");
        Style style = new Style("fontFamily:Arial;fontSize:10");
        Style styleSmall = new Style("fontFamily:Arial;fontSize:8;align:center");
        Style styleBold = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold");
        Style styleData = new Style("fontFamily:Arial;fontSize:10;fontStyle:bold");
        Style styleCheck = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold;align:right");

        public SummaryBalanceReport(Sql.BaseObject<ClientOld>.List_t clients, DateTime from, DateTime to)
        {
            from_ = from;
            to_ = to;
            clients_ = clients;
            list_ = new List<WeeklyInvoice.ClientPayInfo>();
            foreach (ClientOld c in clients_)
            {
                WeeklyInvoice.ClientPayInfo ci = new WeeklyInvoice.ClientPayInfo();

                ci.client = c;
                // Each client's info is reloaded here, so Create works on data fetched at
                // construction time.
                ci.Reload();
                list_.Add(ci);
            }
        }

        public override void Create()
        {
            List<List<string>> list = new List<List<string>>();
            List<DateTime> dates = new List<DateTime>();

            // Gathers the distinct invoice dates across all clients, then sorts them so that rows
            // run in date order.
            foreach(WeeklyInvoice.ClientPayInfo c in list_)
            {
                foreach(DateTime dt in c.Invoices.Keys.ToList())
                {
                    if(!dates.Contains(dt))
                    {
                        dates.Add(dt);
                    }
                }
            }

            dates.Sort();
            // debt is never reset per date, so the Balance column is a running sum. For example,
            // balances of 10 and then 5 show as 10 and 15. The total row reuses the final value.
            float debt = 0;
            float pays = 0;
            float totalDue = 0;
            float totalPlan = 0;
            float totalCheck = 0;
            float totalCard = 0;
            float totalCash = 0;

            int visits = 0;

            foreach(DateTime dt in dates)
            {
                // Dates outside from_..to_, both ends included, produce no row and add nothing to
                // the totals.
                if (dt < from_ || dt>to_) continue;

                float due = 0;
                float plan = 0;
                float check = 0;
                float card = 0;
                float credit = 0;
                float cash = 0;
                int visitCount = 0;
                float paidClient = 0;

                foreach (WeeklyInvoice.ClientPayInfo c in list_)
                {
                    WeeklyInvoice inv = c.Invoices.ContainsKey(dt) ? c.Invoices[dt] : null;

                    // A client with no invoice on this date adds nothing to the row.
                    if (inv == null) continue;

                    // Payments from every payment date are scanned, and each one whose period
                    // overlaps the invoice's Date..DateTo counts for this date. A payment is
                    // classed by the first test that matches: a non-empty cheque, then card, then
                    // credit, else cash.
                    foreach(DateTime dtp in c.Invoices.Payments.Keys)
                    {
                        foreach(WeeklyPayment p in c.Invoices.Payments[dtp])
                        {
                            if (inv != null && DTime.HasIntersection(p.DateFrom, p.DateTo, new DTime(inv.Date), new DTime(inv.DateTo)))
                            {
                                if (p.Cheque.Length > 0)
                                {
                                    check += p.Amount;
                                }
                                else if (p.Card)
                                {
                                    card += p.Amount;
                                }
                                else if (p.Credit)
                                {
                                    credit += p.Amount;
                                }
                                else
                                {
                                    cash += p.Amount;
                                }
                            }
                        }
                    }

                    debt += inv.BalanceClient;
                    // Plan adds the registration plan and the weekly plan amounts where each is
                    // present.
                    if(inv.RegistrationPlan != null)
                    {
                        plan += inv.RegistrationPlan.Amount;
                    }
                    if (inv.WeekPlan != null)
                    {
                        plan += inv.WeekPlan.Amount;
                    }
                    visitCount += inv.Visits.Count;
                    due += inv.DueClient;
                    paidClient += inv.PaidClient;
                }

                totalPlan += plan;
                totalDue += due;
                totalCheck += check;
                totalCard += card;
                totalCash += cash;

                visits += visitCount;
                pays += paidClient;

                // Cell order matches the heading row: period, plan, visits, due, paid, check,
                // card, cash, balance. Only due and paid get a "$" prefix.
                List<string> row = new List<string>();

                row.Add(DTime.ToMMddyyyy(dt, "/"));
                row.Add(plan.ToString());
                row.Add(visitCount.ToString());
                row.Add("$" + due.ToString());
                row.Add("$" + paidClient.ToString());
                row.Add(check.ToString());
                row.Add(card.ToString());
                row.Add(cash.ToString());
                row.Add(debt.ToString());

                list.Add(row);
            }

            List<string> totalRow = new List<string>();

            // Totals are the sums over included dates, except balance, which is the running debt
            // at the last date.
            totalRow.AddRange(new string[] { "Total", totalPlan.ToString(), visits.ToString(), totalDue.ToString(), pays.ToString(), totalCheck.ToString(), totalCard.ToString(), totalCash.ToString(), debt.ToString() });
            list.Add(totalRow);

            int pagedata = 50;
            int pages = list.Count/pagedata;

            if (list.Count % pagedata > 0) pages++;

            // Each page takes the next slice of up to 50 rows. With 101 rows the slices start at
            // 0, 50 and 100, and the total row sits last on the last page.
            for (int i = 0; i < list.Count; i += pagedata)
            {
                Page page = AddPage();

                Table table = page.Table.AppendTable();

                table.Append(new object[] { Company.Name, styleTitle.Resize(3) });
                table = page.Table.AppendTable();
                // Pages.Count is read after AddPage, so it gives this page's number.
                table.Append(new object[] { "Payment Balance on " + DTime.IntervalText(from_, to_) + "  for all clients", styleTitle, "Page " + Pages.Count, styleTitle.Italic });
                table.SetColumnWidth(Table.Column.SizePolicy.MANUAL, 0);

                table = page.Table.AppendTable();
                { 
                    table.Append(new object[] { "Period", styleBold, "Plan", styleBold, "Visits", styleBold, "Due", "Paid", "Check", "Card", "Cash", "Balance", styleBold });

                    for(int j = i;j < i + pagedata && j < list.Count;j++)
                    {
                        List<string> cells = list[j];
                        // Reading Rows.Count before adding the cells places each list row below
                        // the heading and the rows before it.
                        int row = table.Rows.Count;

                        for(int k = 0; k < cells.Count; k++)
                        {
                            table.Add(k, row, cells[k], style);
                        }
                    }

                    // Every cell, the heading included, gets a thin outer border. This relies on
                    // GetItem finding a cell at each position.
                    for (int j = 0; j < table.Rows.Count; j++)
                    {
                        for (int k = 0; k < table.Columns.Count; k++)
                        {
                            table.GetItem(k, j).CellStyle.outerBorderWidth_ = 0.01f;
                        }
                    }

                    // Columns 0, 1, 2 and 5 are given manual sizing.
                    table.SetColumnWidth(Table.Column.SizePolicy.MANUAL, 0,1,2, 5);
                }
            }
        }
    }
}
