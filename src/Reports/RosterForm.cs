/*
 * Prints a monthly roster form for a food program. Each page has a fixed block of titles, facility
 * details and instructions, then a nine-column grid of 25 participant rows and numbered footnotes.
 * On the first page PrintPage turns each client's enrollment and discharge history into rows of
 * text in records_. Each call then prints the next 25 rows, moves currentRecord forward, and asks
 * for another page while rows remain. The month comes from dt_, and the clients come either from
 * the constructor or from PreloadData.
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
	public class RosterForm : PrintReport
	{
        /// <summary>
        /// Takes a ready client list and month; chaining to the parameterless constructor gives the
        /// report its title.
        /// </summary>
        public RosterForm(BaseObject<ClientOld>.List_t clients, DateTime day):this()
        {
            dt_ = day;
            clients_ = clients;
        }
        DateTime dt_;
        
        public override bool PreloadData(IDbConnection conn)
        {
			// set date
			dt_ = Filter.Month.Date;

			// Loads every client into clients_ and returns the load result as the success flag.
			return ClientOld.LoadAllClients(conn, clients_);
        }

		BaseObject<ClientOld>.List_t clients_ = new BaseObject<ClientOld>.List_t();
		/// <summary>
		/// One row of nine strings for each enrollment period shown, in grid column order; built on
		/// page 1 and read page by page.
		/// </summary>
		List<List<string>> records_ = new List<List<string>>();
		/// <summary>
		/// Index of the next record to print; it grows by 25 on every page, counting blank rows
		/// too.
		/// </summary>
		private Int32 currentRecord;

		private string styleRef = "fontFamily:Arial;fontSize:8;fontStyle:bold";

		private string a14b = "fontFamily:Arial;fontSize:14;fontStyle:bold";
		private string tnr14b = "fontFamily:Times New Roman;fontSize:14;fontStyle:bold";
		private string tnr12 = "fontFamily:Times New Roman;fontSize:12";
		private string a11b = "fontFamily:Arial;fontSize:11;fontStyle:bold";
		private string a11 = "fontFamily:Arial;fontSize:11";
		private string a9 = "fontFamily:Arial;fontSize:9";
		private string a9b = "fontFamily:Arial;fontSize:9;fontStyle:bold";
		private string a10bi = "fontFamily:Arial;fontSize:10;fontStyle:bold,italic";
		private string a10b = "fontFamily:Arial;fontSize:10;fontStyle:bold";
		private string a10 = "fontFamily:Arial;fontSize:10";
		private string a12b = "fontFamily:Arial;fontSize:12;fontStyle:bold";
		private string a12 = "fontFamily:Arial;fontSize:12";
		/// <summary>
		/// Added after a font style to center the cell text.
		/// </summary>
		private string center = ";align:center";

		private Pen pen = new Pen(Brushes.Black, .01f);
		private float rowHeight = 0.2f;
		private float sepWidth = 0.3f;

        public RosterForm() : base("Roster Form")
		{}
        
        public override void PrintPage(PrintPageEventArgs e)
		{
			if(currentPage_ == 1)
			{
				// reset all
				currentRecord = 0;
				records_.Clear();
				
				// find school year begin date
				DateTime schoolYearBegin = dt_.Date;
				// Steps back one month at a time until reaching August, keeping the day of month:
				// a March date reaches the previous August in seven steps, and an August date
				// stays as it is.
				while(schoolYearBegin.Month != 8)
				{
					schoolYearBegin = schoolYearBegin.AddMonths(-1);
				}

				// find roster date
				DateTime rosterDate = dt_.AddMonths(1).AddDays(-1);
				foreach(ClientOld client in clients_)
				{
					// Eligibility is read once per client at the roster date and repeated on each
					// of that client's rows.
					OperationOld.Type eligibility = client.Eligibility(rosterDate);

					bool isFirst = true;

					List<DTime[]> dates = new List<DTime[]>();
					// Pairs enrollments with discharges in the order Operations lists them. Each
					// Enrolled starts a period with no end, and each Discharged sets the end of
					// the latest period, replacing any end already set. A discharge before any
					// enrollment is ignored.
					foreach(OperationOld operation in client.Operations)
					{
						if(operation.OperationType == OperationOld.Type.Enrolled)
						{
							dates.Add(new DTime[]{new DTime(operation.Date), null});
						}
						if(operation.OperationType == OperationOld.Type.Discharged)
						{
							if(dates.Count>0)
							{
								dates[dates.Count-1][1] = new DTime(operation.Date);
							}
						}
					}

					// find appropriate dates
					foreach(DTime[] dat in dates)
					{
						DTime datef = null;
						DTime datet = null;
						// check intersection with month
						if (dat[0].Date <= schoolYearBegin && (dat[1]==null || dat[1].Date >= schoolYearBegin))
						{
							datef = dat[0];
							datet = dat[1];
						}
						else if (dat[0].Date <= rosterDate  && (dat[1]==null || dat[1].Date >= rosterDate))
						{
							datef = dat[0];
							datet = dat[1];
						}
												
						if(datef != null)
						{
							List<string> row = new List<string>();
							// Only a client's first row shows the name; later periods get a blank
							// name cell.
							row.Add(isFirst ? client.FullName : " ");
							row.Add(DTime.ToMMddyyyy(client.getDate("DBirth"), "/"));
							// Columns 2 and 3, the Title XX and Pre-K check columns, are left
							// blank.
							row.Add(" ");
							row.Add(" ");
							row.Add(DTime.ToMMddyyyy(datef, "/"));
							row.Add(DTime.ToMMddyyyy(datet, "/"));
							// Columns 6 to 8 put "V" under F, R or P to match the eligibility
							// type; any other type leaves all three blank.
							row.Add(eligibility == OperationOld.Type.EligibilityF ? "V":" ");
							row.Add(eligibility == OperationOld.Type.EligibilityR ? "V":" ");
							row.Add(eligibility == OperationOld.Type.EligibilityP ? "V":" ");
							records_.Add(row);
							isFirst = false;
						}
					}
				}
			}
			Table t = new Table();
			// The table starts at half the left margin and a third of the top margin.
			t.Location = new PointF(page.Left/2, page.Top/3);
			t.Width = page.Width;
			t.margin = 0f;
			RectangleF unprinted = new RectangleF();
			
			// Records per page; the grid always has this many data rows.
			Int32 maxRecords = 25;

			string title = "Child Care Center Roster of Food Program Participants";
			string title2 = DataModel.Months.MonthNames[dt_.Month-1]+" "+dt_.Year.ToString();

			string progName = "Child and Adult Care Food Program";

			string types = "Please check the type of program for this roster:";

			string facilityName = "Facility Name: "+Company.Name;

			string instr = "Instructions:  When preparing for the new fiscal year, which begins in October of each year, each facility must create a new roster.  The names of participants on the initial roster for each fiscal year should be in alphabetical order of last name for all participants that are enrolled for care as of the date that the roster is created.  After the initial roster is created, newly enrolled participants should be added to the end of the roster.  Each facility MUST maintain the roster by exiting participants when they disenroll and entering new participants as they enroll.  The roster at a minimum MUST be updated at the first of every month prior to claim submission since the roster is used to establish the number of participants in each income category, and if a for profit facility, to establish if the facility qualifies to claim for the month. ";
			
			t.AddObjectRow(0, t.Rows.Count, new object[]{
				title,
				a14b+center
				}, e.Graphics);

			Table r = t.AddObjectRow(0, t.Rows.Count, new object[]{
				progName,
				tnr14b+center,
				title2,
				tnr14b+center
				}, e.Graphics);

			t.AddObjectRow(0, t.Rows.Count, new object[]{
				types,
				a11b}, e.Graphics);

			t.AddObjectRow(0, t.Rows.Count, new object[]{
				  "__ Child Care Center  \t __ Outside School Hours Center    __ Emergency/Homeless Shelter",
				 a11}, e.Graphics);
			t.AddObjectRow(0, t.Rows.Count, new object[]{
				  "__ Head Start \t\t     __ At Risk After School Care Snack Program",
				  a11}, e.Graphics);

			t.AddObjectRow(0, t.Rows.Count, new object[]{
					  "Facility Name: ", a11b,
                      Company.Name,
					  a14b
					  }, e.Graphics, true);

			t.AddObjectRow(0, t.Rows.Count, new object[]{
					  "Address: ", a11b,
                      Company.Address + ", "  + Company.City + ", " + Company.State + ", " + Company.Zip,
					  a14b
					  }, e.Graphics, true);

			r = t.AddObjectRow(0, t.Rows.Count, new object[]{
				  instr,
				  a9b}, e.Graphics);
			// The instruction paragraph spans the full table width, and its row height grows to
			// fit the wrapped text.
			r.Columns[0].Width = t.Width;
			r.Rows[0].AdjustHeightByCell(0, e.Graphics);

            // The grid has 9 columns and 29 rows: row 0 holds only borders, rows 1 to 3 the
            // headers, and rows 4 to 28 the records.
            Table rr = t.AddTable(0, t.Rows.Count, 9, 4+maxRecords);
			rr.Width = t.Width;
			// Columns 1 to 8 get fixed widths; the nested headers below are sized to match columns
			// 2, 3 and 6 to 8 (3 × .37667 ≈ 1.13).
			rr.Columns[1].Width = .95f;
			rr.Columns[2].Width = .6f;
			rr.Columns[3].Width = .90000004f;
			rr.Columns[4].Width = .95f;
			rr.Columns[5].Width = .95f;
			rr.Columns[6].Width = .37666666666666666666666666666667f;
			rr.Columns[7].Width = .37666666666666666666666666666667f;
			rr.Columns[8].Width = .37666666666666666666666666666667f;
			rr.Add(0, 1, "Name of Adult", a12b+center);
			// The name, age, entry and exit headers each span rows 1 to 3; the category headers
			// use nested tables instead.
			rr.GetCell(0, 1).RowSpan = 3;			
			rr.Add(1, 1, "Age", a12b+center);
			rr.GetCell(1, 1).RowSpan = 3;
			rr.Add(2, 1, "Check only one", a10bi+center);
			rr.GetCell(2, 1).ColSpan = 2;
			// Nested header with a small reference number beside its text that points to footnote
			// 1; t22 and t23 do the same for footnotes 2 and 3.
			Table t21 = rr.AddTable(2, 2, 3, 2);
			rr.GetCell(2, 2).RowSpan = 2;
			t21.Width = .6f;
			t21.Add(1, 0, "Title", a10b);
			t21.GetCell(1, 0).ColSpan = 2;
			t21.Add(1, 1, "XX", a10b);
			t21.Add(2, 1, "1", styleRef);
			t21.Rows[0].AdjustHeightByCell(1, e.Graphics);
			t21.Rows[1].AdjustHeightByCell(1, e.Graphics);
			t21.Columns[0].Width = .1f;
			t21.Columns[1].AdjustWidthByCell(1, e.Graphics);
			Table t22 = rr.AddTable(3, 2, 3, 2);
			rr.GetCell(3, 2).RowSpan = 2;
			t22.Width = .90000004f;
			t22.Add(1, 0, "Pre-K", a10b);
			t22.GetCell(1, 0).ColSpan = 2;
			t22.Add(1, 1, "Category", a10b);
			t22.Add(2, 1, "2", styleRef);
			t22.Rows[0].AdjustHeightByCell(1, e.Graphics);
			t22.Rows[1].AdjustHeightByCell(1, e.Graphics);
			t22.Columns[0].Width = .0f;
			t22.Columns[1].AdjustWidthByCell(1, e.Graphics);
			rr.Add(4, 1, "Date\nEntered", a12b+center);
			rr.GetCell(4, 1).RowSpan = 3;
			rr.Add(5, 1, "Date\nExited", a12b+center);
			rr.GetCell(5, 1).RowSpan = 3;
			Table t23 = rr.AddTable(6, 1, 3, 2);
			rr.GetCell(6, 1).RowSpan = 2;
			rr.GetCell(6, 1).ColSpan = 3;
			t23.Width = 1.13f;
			t23.Add(1, 0, "Category of", a10b);
			t23.GetCell(1, 0).ColSpan = 2;
			t23.Add(1, 1, "Eligibility", a10b);
			t23.Add(2, 1, "3", styleRef);
			t23.Rows[0].AdjustHeightByCell(1, e.Graphics);
			t23.Rows[1].AdjustHeightByCell(1, e.Graphics);
			t23.Columns[0].Width = .0f;
			t23.Columns[1].AdjustWidthByCell(1, e.Graphics);

			// Row 3, under the eligibility header, labels the three mark columns.
			rr.Add(6, 3, "F", a12b+center);
			rr.Add(7, 3, "R", a12b+center);
			rr.Add(8, 3, "P", a12b+center);

			// make full date column for mdy borders
			List<int> fulldatecos = new List<int>(new int[]{0,1,2,3,4,5});
			// Fills row 0 with blank cells and draws heavy borders on header rows 0 to 3; any
			// position where GetCell returns null is skipped.
			for(int i=0; i<rr.Columns.Count; i++)
			{
				rr.Add(i, 0, " ", "");
				
				for(int r2i = 0; r2i<4; r2i++)
				{
					Table.Cell cell = rr.GetCell(i, r2i);
					if(cell!=null)
					{
						if(r2i>0)
						{
							cell.bottomBorderWidth = .03f;
							cell.rightBorderWidth = .03f;
							cell.leftBorderWidth = .03f;
						}
						else
						{
							cell.topBorderWidth = .03f;
							// In row 0 the left border is drawn on every column except column 3
							// and the last two, and the right border on the cell whose span
							// reaches the last column.
							if(i!=3 && i<rr.Columns.Count - 2)
							{
								cell.leftBorderWidth = .03f;
							}
							if(i+cell.ColSpan == rr.Columns.Count)
							{
								cell.rightBorderWidth = .03f;
							}
						}
					}
				}
			}
			rr.Rows[0].Height = .2f;
			rr.Rows[1].Height = .18f;
			rr.Rows[2].Height = .23f;
			rr.Rows[3].Height = .23f;
			// Always prints 25 rows: once records run out the cells are blank but currentRecord
			// still grows, so page n starts at record 25 × (n − 1).
			for(int rownum=0; rownum<maxRecords; rownum++)
			{
				for(int i=0; i<rr.Columns.Count; i++)
				{
					string val = " ";
					string sty = a12;
					if(currentRecord < records_.Count)
					{
						val = records_[currentRecord][i];
						// Rows whose exit-date column (index 5) is not empty are shaded gray.
						if (records_[currentRecord][5].Length > 0) sty += ";cellBackColor:lightgray";
					}
					rr.Add(i, rownum+4, val, sty);
					rr.GetCell(i, rownum+4).outerBorderWidth = 0.01f;
				}
				rr.Rows[rownum+4].Height = .23f;
				currentRecord++;
			}
			// Rounds records over 25 upward: 60 records give 2 with remainder 10, so 3 pages.
			long pageCount = records_.Count / maxRecords;
			if (records_.Count % maxRecords > 0) pageCount++;
			// Footnotes 1 to 3 follow the grid; the third carries on into the next row, which also
			// holds the page number.
			r = rr.AddObjectRow(0, rr.Rows.Count, new object[] {"1", styleRef, "For-profit centers must maintain documentation for all children that receive Title XX funds.",
																"fontFamily:Arial;fontSize:9"}, e.Graphics);
			r.Columns[0].AdjustWidthByCell(0, e.Graphics);
			r.Rows[0].Height = .16f;
			r = rr.AddObjectRow(0, rr.Rows.Count, new object[] {"2", styleRef, "Children that qualify for Pre-K Category I, but are not on DFCS Form 69 or 77.",
																"fontFamily:Arial;fontSize:9"}, e.Graphics);
			r.Columns[0].AdjustWidthByCell(0, e.Graphics);
			r.Rows[0].Height = .16f;
			r = rr.AddObjectRow(0, rr.Rows.Count, new object[] {"3", styleRef, "Resident children in Emergency Shelters and children enrolled in an eligible At Risk After School Snack Program are automatically",
																"fontFamily:Arial;fontSize:9"}, e.Graphics);
			r.Columns[0].AdjustWidthByCell(0, e.Graphics);
			r.Rows[0].Height = .16f;
			r = rr.AddObjectRow(0, rr.Rows.Count,
                                new object[] { "in the \u201CFree\u201D eligibility category.", styleRef,
                                               String.Format("Page ___{0}__of__{1}",currentPage_, pageCount), a9+";align:right" }, e.Graphics);
			r.Rows[0].Height = .16f;
			rr.AddRowSpace(.1f);
			// The footer's revised date is the day before dt_.
			r = rr.AddObjectRow(0, rr.Rows.Count,
				new object[]{"Child Care Center Roster (Nutrition Form 8) ", tnr12+";fontColor:gray",
								"Revised "+DTime.ToMMddyyyy(dt_.AddDays(-1),"/"), tnr12+";align:right;fontColor:gray"}, 
				e.Graphics);


			t.Print(e.Graphics, ref unprinted);

			// Asks for another page while some records are still unprinted.
			if (currentRecord < records_.Count)
			{
				e.HasMorePages = true;
			}
		}
	}
}
