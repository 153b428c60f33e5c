/*
 * Prints a paged weekly schedule grid of active clients. Each page has a plain header and a title
 * row with the date and page number. The table below has a name column, program, start and
 * days-per-week columns, one cell for each day from Sunday to Saturday, and a note column, and
 * ends with a legend row. Apart from the client's name, every cell gets a blank or empty text, so
 * only the names and the layout print. currentClient keeps the index of the first client on the
 * current page across PrintPage calls.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using TELBELIA.DomainModel.ChildCare;
using TELBELIA.Persistence.ChildCare;

namespace Reports
{
    public class ClientsSchedule : PrintReport
    {
        DateTime dt_;

        /// <summary>
        /// Sets the report day from the filter and loads the clients active on that day; the
        /// loader's result is returned.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            dt_ = Filter.Day.Date;
            return ClientOld.LoadActiveClients(dt_, conn, clients_);
        }

        ClientOld.List_t clients_ = new ClientOld.List_t();

        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
        Pen pen = new Pen(Brushes.Black, 0.01f);
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;

        public ClientsSchedule() : base("Client's Schedule") { }

        public ClientsSchedule(ClientOld.List_t clients, DateTime dt) : this()
        {
            dt_ = dt;
            // Copies into clients_ only the given clients that are active on dt.
            ClientOld.FilterActive(clients, clients_, dt);
        }
        int currentClient;
        public override void PrintPage(PrintPageEventArgs e)
        {
            

            float y = page.Top;

            // Draws the standard header and moves y below it, so the title row starts under it.
            PrintPlainHeader(e, ref y);

            RepTable.Table t = new RepTable.Table();
            t.Location = new PointF(page.Left, y + 0.1f);
            t.Width = page.Width;
            t.margin = 0.0f;

            RectangleF rect;
            rect = new RectangleF();

            t.AddObjectRow(0, t.Rows.Count, new object[] { "Client's Week Schedule", styleBold, DTime.ToMMddyyyy(this.dt_, "/"), styleBold, "Page " + currentPage_.ToString(), style }, e.Graphics);
            t.Print(e.Graphics, ref rect);
            y += rect.Height + rect.Location.Y;

            // The space for the grid is 90% of the page height, less the height of the title row.
            float hleft = page.Height * 0.9f - rect.Height;

            if (currentPage_ == 1)
            {
                currentClient = 0;
            }

            float rowHeight = 0.2f;
            // Four row heights are kept for the double-height column header and the double-height
            // legend. E.g. 9.0 of space gives (9.0 - 0.8) / 0.2 = 41 client rows, capped at the
            // number of clients left.
            int rows = (int)((hleft - rowHeight * 4) / rowHeight);
            if (rows > clients_.Count - currentClient) rows = clients_.Count - currentClient;


            // Twelve columns: name, program, start, days per week, seven day columns and a note
            // column.
            RepTable.Table scheduleTable = t.AddTable(0, 12, rows);
            scheduleTable.Width = t.Width;
            scheduleTable.Add(0, 0, "Client's Name", styleBold);
            scheduleTable.Add(1, 0, "Program/\nLevel", styleBold);
            scheduleTable.Add(2, 0, "Schedule\nstart at", styleBold);
            scheduleTable.Add(3, 0, "Days/\nweek", styleBold);
            scheduleTable.Add(4, 0, "Sun", styleBold);
            scheduleTable.Add(5, 0, "Mon", styleBold);
            scheduleTable.Add(6, 0, "Tue", styleBold);
            scheduleTable.Add(7, 0, "Wed", styleBold);
            scheduleTable.Add(8, 0, "Thu", styleBold);
            scheduleTable.Add(9, 0, "Fri", styleBold);
            scheduleTable.Add(10, 0, "Sat", styleBold);
            scheduleTable.Add(11, 0, " ", styleBold);
            scheduleTable.Rows[0].Height = rowHeight * 2;

            for (int i = 0; i < scheduleTable.Columns.Count; ++i)
            {
                scheduleTable.GetCell(i, 0).outerBorderWidth = 0.01f;
                scheduleTable.Columns[i].AdjustWidthByCell(0, e.Graphics);
            }

            for (int i = 0; i < rows; i++)
            {
                ClientOld client = clients_[currentClient + i];

                scheduleTable.Add(0, i + 1, client.FullName, style + ";align:center");
                scheduleTable.Add(1, i + 1, " ", style + ";align:center");
                scheduleTable.Add(2, i + 1, " ", style + ";align:center");

                string daysPerWeek = "";
                scheduleTable.Add(3, i + 1, daysPerWeek, style + ";align:center");
                for (int j = 0; j <= 6; ++j)
                {
                    var dayText = " ";
                    

                    var fmt = style + ";align:center";

                    // A cell whose text is longer than one character turns red. Otherwise the
                    // Sunday (j=0) and Saturday (j=6) columns are pink.
                    if (dayText.Length > 1) // more than 1
                    {
                        fmt += ";cellBackColor:red";
                    }
                    else if (j == 0 || j == 6)
                        fmt += ";cellBackColor:pink";

                    scheduleTable.Add(4 + j, i + 1, dayText, fmt);
                }

                string note = "";

                scheduleTable.Add(11, i + 1, note, styleBold);

                scheduleTable.Rows[i + 1].Height = rowHeight;

                for (int j = 0; j < scheduleTable.Columns.Count; ++j)
                {
                    scheduleTable.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                    scheduleTable.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);
                }

            }


            // The legend row goes after the last client row, and its cell spans every column.
            scheduleTable.Add(0, scheduleTable.Rows.Count, "'H' - PSS, '1' - 9am-2pm, '2' - 10am-3pm, '3' - 12pm-5pm\n'S' - Sunday Service, 'L'-Last Sunday Service, 'B' - Birthday Party Service", style);
            scheduleTable.GetCell(0, scheduleTable.Rows.Count - 1).ColSpan = scheduleTable.Columns.Count;
            scheduleTable.Rows[scheduleTable.Rows.Count - 1].Height = 2 * rowHeight;

            t.Print(e.Graphics, ref rect);

            // currentClient advances only when clients remain, so the next page starts at the
            // first client not yet printed.
            if (clients_.Count - currentClient > rows)
            {
                currentClient += rows;
                e.HasMorePages = true;
            }
        }

    }
}
