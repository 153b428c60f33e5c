/*
 * Prints a blank schedule-change form, one page per client, headed with the client's name. Below
 * the name are a line for the first visit and a 20-row grid for date, times-per-week frequency and
 * days of the week. The clients come from the constructor, or from PreloadData when the filter is
 * set to selected clients. PrintPage prints clients_[currentClient] and moves that index itself
 * from page to page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

using static Sql;
using RepTable;

namespace Reports
{
	public class ScheduleChanges : PrintReport
	{
		Int32 currentClient;
		Int32 currentRecord;

		BaseObject<ClientOld>.List_t clients_ = new BaseObject<ClientOld>.List_t();
	
		Pen pen = new Pen(Brushes.Black, .01f);
		float dy = 0.2f;

		string styleTitle = "fontFamily:Arial;fontSize:14;";
		string styleSimple = "fontFamily:Arial;fontSize:12";
		string styleData = "fontFamily:Arial;fontSize:12;fontStyle:bold";

		public ScheduleChanges() : base("Schedule Changes")
		{
		}
		public ScheduleChanges(ClientOld c)
		{
			clients_.Add(c);
		}

		public override bool PreloadData(IDbConnection conn)
		{
			// Replaces the list only in selected-client mode, so a list given to the constructor
			// stays otherwise; the connection is not used and the result is always true.
			if (Filter.GetClientDepend == ReportFilter.ClientDepend.Selected)
				clients_ = Filter.SelectedClients;
			return true;
		}

		public override void PrintPage(PrintPageEventArgs e)
		{
			float y = page.Top;

			// The grid rows use this local height of .25.
			float dy = .25f;

			if (currentPage_ == 1)
			{
				// reset all
				currentClient = 0;
			}

			if (currentClient < clients_.Count)
			{
				ClientOld c = clients_[currentClient];

				RepTable.Table t = new RepTable.Table();
				t.Location = new PointF(page.Left, y+.1f);
				t.Width = page.Width;
				t.margin = 0f;
				RectangleF unprinted = new RectangleF();

				// each report column have 6 cells
				t.Add(0, " ", "");
				t.Add(0, " ", "");
				t.Add(0, " ", "");
				t.Add(0, " ", "");
				t.Add(0, " ", "");
				t.Add(0, " ", "");

				t.Add(0, "Schedule changes", styleTitle+";align:center");
				t.Add(0, " ", "");
				t.Add(0, " ", "");

				// Puts the client name in a table 80% of the page width, then a blank table whose
				// bottom border forms an underline.
				Table r = t.AddTable(0, 1, 1);
				r.Width = t.Width * .8f;
				r.Add(0, 0, c.FullName, styleData);

				r = t.AddTable(0, 1, 1);
				r.Width = t.Width;
				r.Add(0, 0, " ", "");
				r.Width = t.Width * .8f;
				r.bottomBorderWidth = .01f;

				t.Add(0, " ", "");

				r = t.AddTable(0, 2, 1);
				r.Width = t.Width * .8f;
				r.Add(0, 0, "First visit to ADH service is scheduled for", styleSimple);
				r.Add(1, 0, "      ", styleSimple);
				r.Columns[0].AdjustWidthByCell(0, e.Graphics);
				r.GetCell(1,0).bottomBorderWidth = .01f;

				t.Add(0, " ", "");
				t.Add(0, " ", "");

				List<List<string>> recs = new List<List<string>>();
				// header
				recs.Add(new List<string>(new string[]{"", "Date", "Frequency", " ", "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat"}));

				Int32 number=0;
				// Builds one header row plus rows numbered 1 to 20, each with 11 entries, one per
				// grid column.
				while(recs.Count<21)
				{
					number++;
					List<string> rec = new List<string>();
					rec.Add(number.ToString());
					rec.AddRange(new string[]{" ", " ", " x Week", " ", " ", " ", " ", " ", " ", " "});
					recs.Add(rec);
				}
				r = t.AddTable(0, 11, recs.Count);
				r.Width = t.Width;
				r.outerBorderWidth = .01f;

				for (Int32 i = 0; i < recs.Count; i++)
				{
					for (Int32 k = 0; k < r.Columns.Count; k++)
					{
						// skip 4th empty column
						if (i==0 && k==3) continue;

						// The header is centered; in data rows, columns 1 and 2 are bold and
						// right-aligned and the day columns centered, while columns 0 and 3 keep
						// the plain style.
						string sty = styleSimple;
						if (i == 0)
						{
							sty += ";align:center";
						}
						else if (i > 0 && k != 3 && k != 0)
						{
							sty = styleData;
							if (k == 1)
							{
								sty += ";fontStyle:bold;align:right";
							}
							else if(k == 2)
							{
								sty += ";align:right";
							}
							else if(k > 3)
							{
								sty += ";align:center";
							}
						}

						r.Add(k, i, recs[i][k], sty);

						// In data rows columns 2 and 3 get only a bottom line, so the frequency
						// reads as a fill-in blank; every other cell gets a full outline.
						if(i>0 && (k==2 || k==3))
						{
							r.GetCell(k, i).bottomBorderWidth = .01f;
						}
						else
						{
							r.GetCell(k, i).outerBorderWidth = .01f;
						}

						// Only columns 0 to 3 are sized to their content.
						switch (k)
						{
							case 1:
							case 3:
							case 0:
							case 2:
								r.Columns[k].AdjustWidthByCell(i, e.Graphics);
								break;
							default:
								break;
						}
					}
					r.Rows[i].Height = dy;
				}
				// The "Frequency" header spans columns 2 and 3, since no header cell was added at
				// column 3.
				r.GetCell(2, 0).ColSpan = 2;

				t.Print(e.Graphics, ref unprinted);
			}


			// Asks for another page while at least one client follows the current one; the index
			// only moves here, and page 1 sets it back to zero.
			if(clients_.Count-currentClient>1)
			{
				currentClient++;
				e.HasMorePages = true;
			}
		}
	}
}
