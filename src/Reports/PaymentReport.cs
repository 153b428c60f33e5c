/*
 * Prints a landscape grid of what each client owed and paid, week by week, over a span of whole
 * weeks that starts on a Sunday. PreloadData turns the group filter into a caption and works out
 * the week span. It also collects the matching active clients and each client's weekly invoices,
 * keeping all of these in fields, so it must run before PrintPage. PrintPage prints as many client
 * rows as fit on each page and keeps its position and running totals in fields between calls. It
 * adds the grand total on the page that prints the last client.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

using RepTable;

using static Sql;

using TELBELIA.Persistence.ChildCare;

namespace Reports
{
	/// <summary>
	/// Summary description for PaymentReport.
	/// </summary>
	public class PaymentReport : PrintReport
	{
        /// <summary>
        /// First day of the report, a Sunday once PreloadData has run; every day and week column is
        /// an offset from it.
        /// </summary>
        DateTime dt_;
        /// <summary>
        /// Index in clients_ of the next client to print; it and the two totals carry over between
        /// pages and are reset on page 1.
        /// </summary>
        Int32 currentClient;
        double totalPaid;
        double totalNeed;
        
        public override bool PreloadData(IDbConnection conn)
        {
            // generate group names
            UInt32[] group_ids = Filter.Groups;
            // Group names are joined with commas for the page title, or "All Groups" is used when
            // the filter names no group.
            groupText_ = "";
            if (group_ids.Length == 0) groupText_ = "All Groups";
            foreach (UInt32 id in group_ids)
            {
                if (groupText_.Length > 0) groupText_ += ", " ;
                groupText_ += GroupFacade.FindName(id);
            }

            dt_ = Filter.DateFrom.Date;
            // Steps back to the Sunday on or before DateFrom, because Sunday is DayOfWeek 0; a
            // Wednesday start moves back three days.
            dt_ = dt_.AddDays(-(int)dt_.DayOfWeek);
            // Counts whole weeks so that DateTo falls inside the span: if DateTo is 17 days after
            // dt_, 17/7 is 2, plus 1 gives 3 weeks, ending 21 days after dt_.
            weeks_ = (Filter.DateTo.Date - dt_).Days / 7 + 1;
            // Both dictionaries are emptied so a repeat preload starts fresh; invoices_.Add would
            // throw on a client id left from an earlier run.
            invoices_.Clear();
            paidAmount.Clear();
            

            BaseObject<ClientOld>.List_t wl = new BaseObject<ClientOld>.List_t();
            bool sel = ClientOld.LoadActiveClients(
                dt_,
                dt_.AddDays(7 * weeks_),
                conn, wl);
            clients_.Clear();
            foreach (ClientOld c in wl)
            {
                // With no group filter every active client is kept; otherwise a client is kept if
                // it is in any selected group during the span, and the break stops it being added
                // once per matching group.
                if (group_ids.Length == 0)
                {
                    clients_.Add(c);
                }
                else
                {
                    foreach (UInt32 id in group_ids)
                    {
                        if (c.InGroup(id, dt_, dt_.AddDays(7 * weeks_)))
                        {
                            clients_.Add(c);
                            break;
                        }
                    }
                }
            }
            // Invoices are built only when the client load reports success; otherwise invoices_
            // stays empty and every week cell prints blank and gray.
            if (sel)
            {
                foreach (ClientOld c in clients_)
                {
                    WeeklyInvoice.DateDict_t invs = WeeklyInvoice.DateDict_t.Generate(dt_.AddDays(7 * weeks_), c);
                    // paidAmount starts at zero and ends as the negative sum of the client's
                    // invoice amounts; invoices of 50 and 30 leave -80.
                    paidAmount[c.Id] = 0;
                    invoices_.Add(c.Id, invs);
                    foreach (WeeklyInvoice inv in invs.Values)
                    {
                        paidAmount[c.Id] -= inv.Amount;
                    }
                }
            }
            return sel;
        }

        /// <summary>
        /// Four weeks is only the starting value until PreloadData computes the span.
        /// </summary>
        Int32 weeks_ = 4;
        BaseObject<ClientOld>.List_t clients_ = new BaseObject<ClientOld>.List_t();

        protected Dictionary<UInt32, WeeklyInvoice.DateDict_t> invoices_ = new Dictionary<UInt32, WeeklyInvoice.DateDict_t>();
		private Dictionary<UInt32, double> paidAmount = new Dictionary<uint, double>();
		private string groupText_ = "";

        private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
		private string style = "fontFamily:Arial;fontSize:10";
		private string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
		private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
		private Pen pen = new Pen(Brushes.Black, .01f);
		private float rowHeight = 0.3f;
		private float sepWidth = 0.3f;

        public PaymentReport() : base("Payment Report")
		{
			doc_.DefaultPageSettings.Landscape = true;
		}
        /// <summary>
        /// Turns a 1-based day number into a date: day 1 is dt_ itself and day 8 is the next
        /// Sunday.
        /// </summary>
        private DateTime DayDate(int day)
        {
            return dt_.AddDays(day-1);
        }
        private bool IsWeekEnd(int day)
        {
            DayOfWeek wk = DayDate(day).DayOfWeek;
            return ((wk == DayOfWeek.Saturday)||(wk == DayOfWeek.Sunday));
        }
        public override void PrintPage(PrintPageEventArgs e)
		{
			if(currentPage_ == 1)
			{
				// reset all
				currentClient = 0;
				totalPaid = 0;
				totalNeed = 0;
			}

			Table t = new Table();
			t.Location = new PointF(page.Left, page.Top);
			t.Width = page.Width;
			t.margin = 0f;
			RectangleF unprinted = new RectangleF();
			
			float hh = 0;

			// The page-number row and the title row below it add their heights to hh, the space
			// used above the grid.
			Table r = t.AddObjectRow(0, t.Rows.Count, new object[]{
					"Page "+currentPage_,
					style+";align:right"
				}, e.Graphics);
			r.Rows[0].AdjustHeightByCell(0, e.Graphics);
			hh += r.Rows[0].Height;

			r = t.AddObjectRow(0, t.Rows.Count, new object[]{
				Company.Name,
				"fontFamily:Arial;fontSize:14;fontStyle:bold",
				"PAYMENTS",
				"fontFamily:Arial;fontSize:14;fontStyle:bold",
				groupText_,
				"fontFamily:Arial;fontSize:14;fontStyle:bold;align:center",
				DTime.ToMMddyyyy(dt_,"/")+"-"+DTime.ToMMddyyyy(dt_.AddDays(7*weeks_),"/"),
				"fontFamily:Arial;fontSize:14;fontStyle:bold;align:right"
			}, e.Graphics);
			r.Rows[0].AdjustHeightByCell(1, e.Graphics);
			r.Rows[0].Height += rowHeight;
			hh += r.Rows[0].Height;

			// hf is the height left for the grid, with one rowHeight held back below it.
			float hf = page.Height-hh-rowHeight;

            // The grid starts with three columns: 0 for the row number, 1 for the last name and 2
            // for the first name.
            Table rr = t.AddTable(0, t.Rows.Count, 3, 1);
            rr.Width = t.Width;
            float hy=0;
			rr.Add(1, 0, "Child's name", styleBold);
			rr.GetCell(1, 0).ColSpan = 2;
			// Adds one header cell per day at column day number + 2, so the first Sunday lands in
			// column 3; weekend days are tinted pink.
			for (DateTime d = dt_; d < dt_.AddDays(7*weeks_); d = d.AddDays(1))
			{
				string sty = style+";align:center";
				Int32 dd = (d - dt_).Days+1;
				if (d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday)
				{
					sty += ";cellBackColor:pink";
				}
				rr.Add(dd + 2, 0, d.Day.ToString(), sty);
			}

			// Read after the day cells are added, so the total column lands just right of the last
			// day; with 4 weeks the days fill columns 3 to 30 and the total is column 31.
			int totalColumn = rr.Columns.Count;
			rr.Add(totalColumn, 0, "Total", styleBold);
			rr.Columns[totalColumn].AdjustWidthByCell(0, e.Graphics);

            rr.Rows[0].Height = rowHeight;
			hy += rowHeight;
			rr.Columns[1].AdjustWidthByCell(0, e.Graphics);

            // hy starts at the header row height and grows by rowHeight per client; rows stop once
            // hy reaches hf or no clients are left.
            while(hy<hf && currentClient < clients_.Count)
			{
				int rr_row = rr.Rows.Count;
                ClientOld c = clients_[currentClient];
                rr.Add(0, rr_row, (currentClient+1).ToString(), style);
                rr.Add(1, rr_row, c.LastName, style);
                rr.Add(2, rr_row, c.FirstName, style);
                rr.GetCell(1, rr_row).outerBorderWidth = 0.01f;
                rr.GetCell(2, rr_row).outerBorderWidth = 0.01f;
                rr.Columns[1].AdjustWidthByCell(rr_row, e.Graphics);
                rr.Columns[2].AdjustWidthByCell(rr_row, e.Graphics);
                rr.Rows[rr_row].Height = rowHeight;

				double amountPaid = 0;
				double amountDue = 0;
				for (int xx = 0; xx < weeks_; xx++)
				{
					DateTime from = dt_.AddDays(7 * xx);
					// Null when the client has no invoice for the week starting at from, or has no
					// invoices at all.
					WeeklyInvoice invoice = invoices_.ContainsKey(c.Id) && invoices_[c.Id].ContainsKey(from) ? invoices_[c.Id][from]: null;
					string v=" ";
					string sty = "align:left";
					if (invoice != null)
					{
						// Both due and paid add the client share and the payer share together.
						v = "due: "+(invoice.DueClient+invoice.DuePayer);
						amountPaid += invoice.PaidClient + invoice.PaidPayer; amountDue += invoice.DueClient + invoice.DuePayer;
                        v += ", paid: "+(invoice.PaidClient+invoice.PaidPayer);
                        // The cell is tinted by combined balance: green when positive, yellow when
                        // negative, gray when zero and nothing is due; a zero balance with an
                        // amount due stays untinted.
                        if(invoice.BalancePayer+invoice.BalanceClient>0) sty += ";cellBackColor:lightgreen";
						else if(invoice.BalancePayer+invoice.BalanceClient<0) sty += ";cellBackColor:yellow";
						else if(!(invoice.DuePayer+invoice.DueClient > 0))
						{
							sty += ";cellBackColor:lightgray";
						}
					}
					else
					{
						sty += ";cellBackColor:lightgray";
					}
					// Each week is one cell spanning its seven day columns, starting at 3 + 7 ×
					// week index.
					rr.Add(3+xx*7, rr_row, v, sty);
					rr.GetCell(3+xx*7, rr_row).outerBorderWidth = 0.01f;
					rr.GetCell(3+xx*7, rr_row).ColSpan = 7;
				}

				// Shows a single figure when paid equals due, otherwise paid/due, for example
				// 80/100.
				rr.Add(totalColumn, rr_row, (amountPaid==amountDue) ? amountDue.ToString():String.Format("{0}/{1}", amountPaid, amountDue), styleBold);
				rr.Columns[totalColumn].AdjustWidthByCell(rr_row, e.Graphics);

				currentClient++;
				hy += rowHeight;
				totalNeed += amountDue;
				totalPaid += amountPaid;
			}
			// The grand total row is added only on the page that prints the last client.
			if (currentClient >= clients_.Count)
			{
				int p = rr.Rows.Count;
				rr.Add(2, p, "Total", styleBold);
				rr.Add(totalColumn, p, (totalPaid==totalNeed) ? totalNeed.ToString():String.Format("{0}/{1}", totalPaid, totalNeed), styleBold);
				rr.Columns[totalColumn].AdjustWidthByCell(p, e.Graphics);
			}

			t.Print(e.Graphics, ref unprinted);

			// Asks for another page while clients remain; the next call picks up at currentClient.
			if (currentClient < clients_.Count)
			{
				e.HasMorePages = true;
			}
		}
	}
}
