/*
 * Lists the clients active today whose agreement date is missing or comes less than 30 days from
 * today, past dates included. Each listed client gets a running number, its name and the agreement
 * date. PreloadData loads every client from the clients table, keeps those active today and builds
 * records_. PrintPage prints records_ as a paged table under a dated title row. currentClient
 * marks the first record of each page and is reset on page 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

namespace Reports
{
    public class ParentalAgreementReport : PrintReport
    {
        public ParentalAgreementReport() : base("Parental Agreement with Child Care Facility")
        {
        }

        int currentClient;
        ClientOld.List_t clients_ = new ClientOld.List_t();
        /// <summary>
        /// Each record is [number, name, padded agreement date].
        /// </summary>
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
            var allClients = new ClientOld.List_t();
            ClientOld.LoadList(SqlMacros.QueryCommand("select * from clients", conn), allClients, ClientOld.ClientMemberInitializer.Initializer);
            ClientOld.FilterActive(allClients, clients_, DateTime.Now.Date);

            records_.Clear();
            int i = 0;
            foreach (var client in clients_)
            {
                // A client whose agreement date is null is not skipped; it is always listed.
                DTime agreementDate = client.getDate("agreementdate");
                // A date 30 or more days from today skips the client, while a date 29 days ahead
                // or already past is listed.
                if (agreementDate != null)
                {
                    // skip records that are not going to expire soon
                    if (agreementDate.Date >= DateTime.Now.Date.AddDays(30)) continue;

                }

                var record = new List<string>();
                // Only listed clients are numbered, so the numbers run on without gaps.
                ++i;
                record.Add(i.ToString());
                record.Add(client.FullName);
                

                record.Add(" " + DTime.ToMMddyyyy(agreementDate) + " ");

                records_.Add(record);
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
                    "PARENTAL AGREEMENTS WITH CHILD CARE FACILITY REPORT on "+DTime.ToMMddyyyy(DateTime.Now.Date, "/"),
                      styleBold,
                      "page " + currentPage_.ToString(),
                      style
            }, e.Graphics);
            t.Print(e.Graphics, ref rect);

            y = rect.Bottom;
            // The space left is measured from the bottom of the printed title row.
            float hleft = page.Height - y;

            if (currentPage_ == 1)
            {
                currentClient = 0;
            }

            float rowHeight = 0.2f;
            // One row height is kept for the column header; the result is capped at the number of
            // records left.
            int rows = (int)((hleft - rowHeight) / rowHeight);
            if (rows > records_.Count - currentClient) rows = records_.Count - currentClient;

            // The header goes in row 0 and each record in the row after it.
            RepTable.Table recordTable = t.AddTable(0, 3, rows + 1);
            recordTable.Width = t.Width;
            recordTable.Add(0, 0, "#", styleBold);
            recordTable.Add(1, 0, "Client's Name", styleBold);
            recordTable.Add(2, 0, "Expiration Date", styleBold);

            recordTable.Rows[0].Height = rowHeight;

            for (int i = 0; i < recordTable.Columns.Count; ++i)
            {
                recordTable.GetCell(i, 0).outerBorderWidth = 0.01f;
                recordTable.Columns[i].AdjustWidthByCell(0, e.Graphics);
            }

            for (int i = 0; i < rows; i++)
            {
                List<string> record = records_[currentClient + i];
                // Each record fills one row, cell by cell, and each column widens to fit its cell.
                for (int j = 0; j < record.Count; j++)
                {
                    recordTable.Add(j, i + 1, record[j], style);
                    recordTable.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                    recordTable.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);
                }
                recordTable.Rows[i + 1].Height = rowHeight;
            }

            t.Print(e.Graphics, ref rect);

            // currentClient advances only when records remain past this page, and the next page
            // starts there.
            if(records_.Count - currentClient > rows)
            {
                currentClient += rows;
                e.HasMorePages = true;
            }
        }

    }
}
