/*
 * Lists active clients whose immunization certificate date is missing or falls within the next two
 * weeks, numbered in a three-column table that runs across as many printed pages as needed.
 * PreloadData must run first to build records_. PrintPage then reads those records in slices, with
 * currentClient as the cursor shared between pages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using RepTable;
using static Sql;

namespace Reports
{
	public class ImmunizationReport : PrintReport
	{
		/// <summary>
		/// Index in records_ of the first record for the next page; reset to 0 on page 1.
		/// </summary>
		private int currentClient;

		private BaseObject<ClientOld>.List_t clients_ = new BaseObject<ClientOld>.List_t();

		/// <summary>
		/// One entry per listed client: sequence number, full name and space-padded expiry date.
		/// </summary>
		private List<List<string>> records_ = new List<List<string>>();

		private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";

		private string style = "fontFamily:Arial;fontSize:10";

		private string styleSmall = "fontFamily:Arial;fontSize:8;align:center";

		private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";

		private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";

		private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

		private Pen pen = new Pen(Brushes.Black, 0.01f);

		private float rowHeight = 0.2f;

		private float sepWidth = 0.3f;

		public ImmunizationReport()
			: base("Immunization Report")
		{
		}

		public override bool PreloadData(IDbConnection conn)
		{
			clients_.Clear();
			BaseObject<ClientOld>.List_t allClients = new BaseObject<ClientOld>.List_t();
			BaseObject<ClientOld>.LoadList(SqlMacros.QueryCommand("select * from clients", conn), allClients, ClientOld.ClientMemberInitializer.Initializer);
			ClientOld.FilterActive(allClients, clients_, DateTime.Now.Date);
			records_.Clear();
			int count = 0;
			foreach (ClientOld client in clients_)
			{
				DTime immunizationDate = client.getDate("immdate");
				// Clients whose date is 14 or more days ahead are skipped, while a missing date
				// keeps the client in the list. A date 13 days out is listed and one 14 days out
				// is not.
				if (immunizationDate != null && immunizationDate.Date >= DateTime.Now.Date.AddDays(14))
				{
					continue;
				}
				List<string> record = new List<string>();
				// count rises only for listed clients, so the numbers run 1, 2, 3 without gaps.
				count++;
				record.Add(count + "");
				record.Add(client.FullName);
				record.Add(" " + DTime.ToMMddyyyy(immunizationDate) + " ");
				records_.Add(record);
			}
			return true;
		}

		public override void PrintPage(PrintPageEventArgs e)
		{
			float y = page.Top;
			Table table = new Table();
			table.Location = new PointF(page.Left, y + 0.1f);
			table.Width = page.Width;
			table.margin = 0f;
			RectangleF layoutRectangle = default(RectangleF);
			table.AddObjectRow(0, table.Rows.Count, new object[]
			{
				"CERTIFICATE OF IMMUNIZATION REPORT on " + DTime.ToMMddyyyy(DateTime.Now.Date),
				styleBold,
				"page " + currentPage_,
				style
			}, e.Graphics);
			table.Print(e.Graphics, ref layoutRectangle);
			// Data rows go below the bottom of the printed title, so only the height left under it
			// is counted.
			y = layoutRectangle.Bottom;
			float hleft = page.Height - y;
			if (currentPage_ == 1)
			{
				currentClient = 0;
			}
			float rowHeight = 0.2f;
			// One row height is reserved for the header row: with 9.5 left, (9.5 - 0.2) / 0.2 =
			// 46.5 truncates to 46 data rows.
			int rows = (int)((hleft - rowHeight) / rowHeight);
			// The last page is capped at the records still unprinted.
			if (rows > records_.Count - currentClient)
			{
				rows = records_.Count - currentClient;
			}
			Table recordTable = table.AddTable(0, 3, rows + 1);
			recordTable.Width = table.Width;
			recordTable.Add(0, 0, "#", styleBold);
			recordTable.Add(1, 0, "Client's Name", styleBold);
			recordTable.Add(2, 0, "Expiration Date", styleBold);
			recordTable.Rows[0].Height = rowHeight;
			for (int i = 0; i < recordTable.Columns.Count; i++)
			{
				recordTable.GetCell(i, 0).outerBorderWidth = 0.01f;
				recordTable.Columns[i].AdjustWidthByCell(0, e.Graphics);
			}
			for (int j = 0; j < rows; j++)
			{
				List<string> record = records_[currentClient + j];
				for (int k = 0; k < record.Count; k++)
				{
					recordTable.Add(k, j + 1, record[k], style);
					recordTable.GetCell(k, j + 1).outerBorderWidth = 0.01f;
					recordTable.Columns[k].AdjustWidthByCell(j + 1, e.Graphics);
				}
				recordTable.Rows[j + 1].Height = rowHeight;
			}
			table.Print(e.Graphics, ref layoutRectangle);
			// Advances the cursor and asks for another page only when records remain beyond this
			// page.
			if (records_.Count - currentClient > rows)
			{
				currentClient += rows;
				e.HasMorePages = true;
			}
		}
	}
}
