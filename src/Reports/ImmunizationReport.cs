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
		private int currentClient;

		private BaseObject<ClientOld>.List_t clients_ = new BaseObject<ClientOld>.List_t();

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
			BaseObject<ClientOld>.List_t list_t = new BaseObject<ClientOld>.List_t();
			BaseObject<ClientOld>.LoadList(SqlMacros.QueryCommand("select * from clients", conn), list_t, ClientOld.ClientMemberInitializer.Initializer);
			ClientOld.FilterActive(list_t, clients_, DateTime.Now.Date);
			records_.Clear();
			int num = 0;
			foreach (ClientOld item in clients_)
			{
				DTime dTime = item.getDate("immdate");
				if (dTime != null && dTime.Date >= DateTime.Now.Date.AddDays(14.0))
				{
					continue;
				}
				List<string> list = new List<string>();
				num++;
				list.Add(num + "");
				list.Add(item.FullName);
				list.Add(" " + DTime.ToMMddyyyy(dTime) + " ");
				records_.Add(list);
			}
			return true;
		}

		public override void PrintPage(PrintPageEventArgs e)
		{
			float num = page.Top;
			Table table = new Table();
			table.Location = new PointF(page.Left, num + 0.1f);
			table.Width = page.Width;
			table.margin = 0f;
			RectangleF layoutRectangle = default(RectangleF);
			table.AddObjectRow(0, table.Rows.Count, new object[4]
			{
				"CERTIFICATE OF IMMUNIZATION REPORT on " + DTime.ToMMddyyyy(DateTime.Now.Date),
				styleBold,
				"page " + currentPage_,
				style
			}, e.Graphics);
			table.Print(e.Graphics, ref layoutRectangle);
			num = layoutRectangle.Bottom;
			float num2 = page.Height - num;
			if (currentPage_ == 1)
			{
				currentClient = 0;
			}
			float num3 = 0.2f;
			int num4 = (int)((num2 - num3) / num3);
			if (num4 > records_.Count - currentClient)
			{
				num4 = records_.Count - currentClient;
			}
			Table table2 = table.AddTable(0, 3, num4 + 1);
			table2.Width = table.Width;
			table2.Add(0, 0, "#", styleBold);
			table2.Add(1, 0, "Client's Name", styleBold);
			table2.Add(2, 0, "Expiration Date", styleBold);
			table2.Rows[0].Height = num3;
			for (int i = 0; i < table2.Columns.Count; i++)
			{
				table2.GetCell(i, 0).outerBorderWidth = 0.01f;
				table2.Columns[i].AdjustWidthByCell(0, e.Graphics);
			}
			for (int j = 0; j < num4; j++)
			{
				List<string> list = records_[currentClient + j];
				for (int k = 0; k < list.Count; k++)
				{
					table2.Add(k, j + 1, list[k], style);
					table2.GetCell(k, j + 1).outerBorderWidth = 0.01f;
					table2.Columns[k].AdjustWidthByCell(j + 1, e.Graphics);
				}
				table2.Rows[j + 1].Height = num3;
			}
			table.Print(e.Graphics, ref layoutRectangle);
			if (records_.Count - currentClient > num4)
			{
				currentClient += num4;
				e.HasMorePages = true;
			}
		}
	}
}
