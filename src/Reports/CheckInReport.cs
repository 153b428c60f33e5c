/*
 * Prints a blank weekly check-in/out sheet through the print-page event: PreloadData snaps the
 * filter day to a Monday and keeps the active clients of that Monday-to-Friday week that match the
 * report type. Each PrintPage call draws the heading and a two-row date header, then fills as many
 * client rows as the page height allows. The currentClient position carries the paging from one
 * call to the next. Each client row gets empty cells for check-in, check-out and a signature on
 * each of the five days.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

using TELBELIA.DomainModel.ChildCare;

namespace Reports
{
    public class CheckInReport : PrintReport
    {
        protected DateTime dt_;
        protected Sql.BaseObject<ClientOld>.List_t clients_ = new Sql.BaseObject<ClientOld>.List_t();
        /// <summary>
        /// Chooses which loaded clients PreloadData keeps; type_ starts at the first member, PreK.
        /// </summary>
        public enum Types { PreK, Caps, OtherThenPreK };

        Types type_;

        string styleTitle = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string style = "fontFamily:Arial;fontSize:8";
        string styleSmall = "fontFamily:Arial;fontSize:7";
        string styleBold = "fontFamily:Arial;fontSize:7;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:8";
        string styleCheck = "fontFamily:Arial;fontSize:8;fontStyle:bold";
        Pen pen;

        /// <summary>
        /// Index of the next client to print; it survives between PrintPage calls so each page
        /// resumes where the previous one stopped.
        /// </summary>
        int currentClient = 0;
        float rowHeight = 0.22f;
        float sepWidth = 0.05f;
        public CheckInReport() : base("Check In/Out") { doc_.DefaultPageSettings.Landscape = true; }


        public override bool PreloadData(IDbConnection conn)
        {
            dt_ = Filter.Day.Date;
            // Moves the day back to that week's Monday: Wednesday (3) adds -2, while Sunday (0)
            // adds +1 and so lands on the following Monday.
            dt_ = dt_.AddDays(1 - (int)dt_.DayOfWeek);

            var clients = new Sql.BaseObject<ClientOld>.List_t();
            // Loads clients active from Monday to Friday; when the load fails, the list stays
            // empty and false is returned.
            var res = ClientOld.LoadActiveClients(dt_, dt_.AddDays(4), conn, clients);

            clients_.Clear();
            if (res)
            {
                foreach (var c in clients)
                {
                    // PreK keeps clients in group 4 on that Monday, OtherThenPreK keeps everyone
                    // else, and Caps keeps IsCaps clients.
                    switch (type_)
                    {
                        case Types.Caps:
                            if (!c.IsCaps)
                                continue;
                            break;
                        case Types.PreK:
                            if (!c.InGroup(4, dt_))
                                continue;
                            break;
                        case Types.OtherThenPreK:
                            if (c.InGroup(4, dt_))
                                continue;
                            break;
                    }

                    clients_.Add(c);
                }
            }

            return res;
        }

        DateTime DayDate(int day)
        {
            return dt_.AddDays(day - 1);
        }

        bool IsWeekEnd(int day)
        {
            DayOfWeek d = DayDate(day).DayOfWeek;
            return (d == DayOfWeek.Saturday || d == DayOfWeek.Sunday);
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            // A new print job starts at page 1, so the client position is rewound there.
            if (currentPage_ == 1)
                currentClient = 0;

            RepTable.Table table = new RepTable.Table();
            table.Location = new PointF(page.Left, page.Top);
            table.Width = page.Width;
            table.margin = 0;
            RectangleF bbox = new RectangleF();

            float usedHeight = 0f;

            #region Header
            RepTable.Table t = table.AddObjectRow(0, table.Rows.Count, new object[] { Company.Name.ToUpper(), "fontFamily:Arial;fontSize:14;fontStyle:bold" }, e.Graphics);
            t.Rows[0].AdjustHeightByCell(1, e.Graphics);
            // The company-name row gets one extra rowHeight as spacing under it.
            t.Rows[0].Height = t.Rows[0].Height + rowHeight;

            usedHeight += t.Rows[0].Height;

            // Page space left for the grid, minus one spare row; the two date header rows are
            // taken off after they are built.
            float maxHeight = page.Height - usedHeight - rowHeight;
            #endregion

            // 18 columns: 0 to 2 for number, last name and first name, then three columns for each
            // of five days.
            t = table.AddTable(0, table.Rows.Count, 18, 2);
            t.Width = table.Width;

            #region Dates
            for (int i = 0; i <= 4; i++)
            {
                var d = dt_.AddDays(i);
                // Day i uses columns 3(i+1) to 3(i+1)+2: month name, day and year in row 0, and
                // the check in, check out and signature labels in row 1. For example, i = 4 uses
                // columns 15 to 17.
                t.Add(3 * (i + 1), 0, DataModel.Months.MonthNames[d.Month - 1], styleSmall);
                t.Columns[3 * (i + 1)].AdjustWidthByCell(0, e.Graphics);
                t.Add(3 * (i + 1) + 1, 0, d.Day.ToString(), styleSmall);
                t.Add(3 * (i + 1) + 2, 0, d.Year.ToString(), styleSmall);
                t.GetCell(3 * (i + 1), 0).leftBorderWidth = 0.02f;
                t.GetCell(3 * (i + 1), 0).topBorderWidth = 0.02f;
                t.GetCell(3 * (i + 1), 0).bottomBorderWidth = 0.02f;
                t.GetCell(3 * (i + 1) + 1, 0).topBorderWidth = 0.02f;
                t.GetCell(3 * (i + 1) + 1, 0).bottomBorderWidth = 0.02f;
                t.GetCell(3 * (i + 1) + 2, 0).topBorderWidth = 0.02f;
                t.GetCell(3 * (i + 1) + 2, 0).bottomBorderWidth = 0.02f;
                t.GetCell(3 * (i + 1) + 2, 0).rightBorderWidth = 0.02f;
                t.Add(3 * (i + 1), 1, "Check in", styleSmall);
                t.Add(3 * (i + 1) + 1, 1, "Check out", styleSmall);
                t.Add(3 * (i + 1) + 2, 1, "Signature", styleSmall);
                for (int j = 0; j < 3; j++)
                    t.GetCell(3 * (i + 1) + j, 1).outerBorderWidth = 0.01f;
                t.Columns[3 * (i + 1)].AdjustWidthByCell(1, e.Graphics);
                t.Columns[3 * (i + 1) + 1].AdjustWidthByCell(1, e.Graphics);
                t.Columns[3 * (i + 1) + 2].AdjustWidthByCell(1, e.Graphics);
            }

            t.Rows[0].Height = rowHeight;
            t.Rows[1].Height = rowHeight;
            maxHeight -= 2 * rowHeight;
            #endregion

            #region Clients
            // The number of client rows that fit, truncated; the loop also stops when the clients
            // run out.
            int maxCount = (int)(maxHeight / rowHeight);
            while (maxCount > 0 && currentClient < clients_.Count)
            {
                int row = t.Rows.Count;
                t.Add(0, row, (currentClient + 1).ToString(), style);
                t.Add(2, row, clients_[currentClient].FirstName.Trim(), style);
                t.Add(1, row, clients_[currentClient].LastName.Trim(), style);
                t.Columns[0].AdjustWidthByCell(row, e.Graphics);
                t.Columns[1].AdjustWidthByCell(row, e.Graphics);
                t.Columns[2].AdjustWidthByCell(row, e.Graphics);

                for (int k = 0; k < t.Columns.Count; k++)
                {
                    // Columns 0 to 2 already hold text, and the day columns get a blank cell so
                    // every cell can carry a border.
                    if (k > 2)
                        t.Add(k, row, " ", "");
                    t.GetCell(k, row).outerBorderWidth = 0.01f;
                }

                t.Rows[row].Height = rowHeight;

                maxCount--;
                currentClient++;
            }
            #endregion

            // k = 0 to 5 outlines the name block (columns 0 to 2) and each day's three-column
            // group with thicker left and right edges; missing cells are skipped.
            for (int k = 0; k < 6; k++)
                for (int j = 0; j < t.Rows.Count; j++)
                {
                    if (t.GetCell(k * 3, j) != null)
                        t.GetCell(k * 3, j).leftBorderWidth = 0.02f;
                    if (t.GetCell((k * 3) + 2, j) != null)
                        t.GetCell((k * 3) + 2, j).rightBorderWidth = 0.02f;
                }

            table.Print(e.Graphics, ref bbox);

            // Asks for another page while clients remain, and the next call continues from
            // currentClient.
            if (currentClient < clients_.Count)
                e.HasMorePages = true;
        }
    }
}
