using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

namespace Reports
{
    public class FreeEligibilityCheck : PrintReport
    {
        public FreeEligibilityCheck() : base("Free Eligibility Check")
        {
        }

        int currentClient;
        ClientOld.List_t clients_ = new ClientOld.List_t();
        List<List<string>> records_ = new List<List<string>>();

        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
        Pen pen = new Pen(Brushes.Black, 0.01f);
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;

        public override bool PreloadData(IDbConnection conn)
        {
            clients_.Clear();
            var list = new ClientOld.List_t();
            ClientOld.LoadList(SqlMacros.QueryCommand("select * from clients", conn), list, ClientOld.ClientMemberInitializer.Initializer);
            ClientOld.FilterActive(list, clients_, DateTime.Now.Date);

            records_.Clear();
            int i = 0;
            foreach (var client in clients_)
            {
                var op = client.EligibilityOperation(DateTime.Now.Date);
                if (op == null || op.OperationType != OperationOld.Type.EligibilityF) continue;
                if (op.Date >= DateTime.Now.Date.AddDays(-40)) continue; // still with free eligible

                var list2 = new List<string>();
                ++i;
                list2.Add(i.ToString());
                list2.Add(client.FullName);
                list2.Add(" " + DTime.ToMMddyyyy(op.Date) + " ");

                records_.Add(list2);
            }
            return true;
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            float y = page.Top;

            RepTable.Table t = new RepTable.Table();
            t.Location = new PointF(page.Left, y + 0.1f);
            t.Width = page.Width;
            t.margin = 0.0f;

            RectangleF rect;
            rect = new RectangleF();
            t.AddObjectRow(0, t.Rows.Count, new object[]
            {
                    "ELIGIBILITY FREE REPORT on "+DTime.ToMMddyyyy(DateTime.Now.Date, "/"),
                      styleBold,
                      "page " + currentPage_.ToString(),
                      style
            }, e.Graphics);
            t.Print(e.Graphics, ref rect);

            y = rect.Bottom;
            float hleft = page.Height - y;

            if (currentPage_ == 1)
            {
                currentClient = 0;
            }

            float rowHeight = 0.2f;
            int rows = (int)((hleft - rowHeight) / rowHeight);
            if (rows > records_.Count - currentClient) rows = records_.Count - currentClient;

            RepTable.Table table2 = t.AddTable(0, 3, rows + 1);
            table2.Width = t.Width;
            table2.Add(0, 0, "#", styleBold);
            table2.Add(1, 0, "Client's Name", styleBold);
            table2.Add(2, 0, "Eligibility F Date", styleBold);

            table2.Rows[0].Height = rowHeight;

            for (int i = 0; i < table2.Columns.Count; ++i)
            {
                table2.GetCell(i, 0).outerBorderWidth = 0.01f;
                table2.Columns[i].AdjustWidthByCell(0, e.Graphics);
            }

            for (int i = 0; i < rows; i++)
            {
                List<string> list = records_[currentClient + i];
                for (int j = 0; j < list.Count; j++)
                {
                    table2.Add(j, i + 1, list[j], style);
                    table2.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                    table2.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);
                }
                table2.Rows[i + 1].Height = rowHeight;
            }

            t.Print(e.Graphics, ref rect);

            if (records_.Count - currentClient > rows)
            {
                currentClient += rows;
                e.HasMorePages = true;
            }
        }
    }
}
