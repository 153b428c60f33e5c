/*
 * Builds a landscape monthly attendance grid: each client gets a row and each day of the month
 * gets a column, marked with visits, holds and scheduled days. Init must run first, through the
 * constructor or directly, because Create relies on the month bounds, clients, group and visit
 * store it sets. Create sorts the clients by name and splits them into pages of 30. For each
 * client and day it asks the visit store, the hold facade and the group facade over one open
 * connection. Per-day counts collect in daycounts across every page and become a totals row on the
 * last page's table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Data.SqlTypes;

using TELBELIA.DomainModel.ChildCare;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.Report.PrintService.Common;
using PrintService = TELBELIA.Report.PrintService;
using Client = ClientOld;

namespace Reports
{
    public class AttendanceReport : PrintService.Common.Document
    {
        int month_, year_;
        System.DateTime firstDay, lastDay;
        Group group_;
        bool afterschool;
        int currentClient = 0;

        List<Client> clients_ = new List<Client>();
        ClientVisitStorage visits_ = new ClientVisitStorage();

        public override string Name => "Attendance";

        /// <summary>
        /// Day of month mapped to the number of in-group visits that day, summed over every client
        /// on every page; Create reads it at the end for the totals row.
        /// </summary>
        Dictionary<int, int> daycounts = new Dictionary<int, int>();

        public AttendanceReport()
        {
        }

        public AttendanceReport(Group g, int year, int month, List<Client> clients, ClientVisitStorage visits, bool showAfterschool = false)
        {
            Init(g, year, month, clients, visits, showAfterschool);
        }

        /// <summary>
        /// Stores the report inputs and derives the month bounds; with showAfterschool set, only
        /// visits flagged Afterschool are counted later.
        /// </summary>
        public void Init(Group g, int year, int month, List<Client> clients, ClientVisitStorage visits, bool showAfterschool = false)
        {
            afterschool = showAfterschool;
            month_ = month;
            year_ = year;
            group_ = g;
            visits_ = visits;
            firstDay = new System.DateTime(year, month, 1);
            // First day of the next month minus one day gives the month's last day, so a 30-day
            // month gets lastDay on day 30.
            lastDay = firstDay.AddMonths(1).AddDays(-1);

            clients_ = clients;
        }

        public void PreloadData(List<Client> clients)
        {
        }

        System.DateTime DayDate(int day)
        {
            // Day 1 maps to the first of the month, so DayDate(day) is that day of the month.
            return new System.DateTime(year_, month_, 1).AddDays(day - 1);
        }

        bool IsWeekEnd(int day)
        {
            System.DayOfWeek d = DayDate(day).DayOfWeek;
            return (d == System.DayOfWeek.Saturday || d == System.DayOfWeek.Sunday);
        }

        public override void Create()
        {
            Landscape = true;

            // One connection serves every hold and group lookup made inside the per-day loop
            // below.
            IDbConnection conn = CMN.Adapt.Open;

            Style s = new Style();

            Style st1 = s.VCenter;
            Style title1 = s.Center.Bold.Resize(4).VCenter;
            Style title = s.Bold.Center.VCenter;
            Style style = s.Right.VCenter;
            Style style_ = s.Center.VCenter;
            var stPink = st1.Center.BackColor(Color.Pink);
            var stGray = st1.Center.BackColor(Color.LightGray);

            style_.FontSize = 8;

            int clients_per_page = 30;
            // Clients are ordered by last name and then first name before paging, so numbering
            // follows that order.
            var sorted_clients = clients_.OrderBy(l => l.LastName).ThenBy(x => x.FirstName).ToList();
            var client_arrays = new List<Client[]>();

            // Splits the sorted list into blocks of clients_per_page; for example, 65 clients give
            // blocks of 30, 30 and 5, one page each.
            while (sorted_clients.Any())
            {
                var block = sorted_clients.Take(clients_per_page).ToArray();
                client_arrays.Add(block);
                sorted_clients.RemoveRange(0, block.Length);
            }

            Table p = null;
            int page_count = 1;
            // Starts at 1 and is never reset per page, so client numbers keep counting across
            // pages.
            int client_count = 1;

            foreach (var chunked_clients_array in client_arrays)
            {
                var page = AddPage();

                int row = 0;

                p = page.Table.AppendTable();
                p.Append(" ", " ", "Page " + page_count.ToString(), st1.Right);
                p.Append("Maple Grove Kids Center ", title, "ATTENDANCE", title, firstDay.ToString("Y", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")), title.Right);
                p.Append("\n");

                // zaglavlje datuma
                p = page.Table.AppendTable();
                page_count++;
                // Columns 0 to 2 hold number, last name and first name, and day columns start at
                // 3.
                int col = 3;
                p.Add(1, row, "Child's name", title);
                p.GetItem(1, row).ColSpan = 2;
                for (var dt = firstDay; dt <= lastDay; dt = dt.AddDays(1))
                    p.Add(col++, row, (col - 3).ToString(), st1.Center);
                // After the loop, col is 3 plus the number of days, so a 31-day month puts Total
                // in column 34.
                p.Add(col, row, "Total", title);

                foreach (var c in chunked_clients_array)
                {
                    row++;
                    col = 3;
                    int count = 0;
                    string schedule = c.Schedule;

                    // The value and style pairs fill columns 0, 1 and 2 of the row, matching the
                    // two-column-wide name header.
                    p.Add(0, row, client_count.ToString(), style.Center, c.LastName, style.Left, c.FirstName, style.Left);

                    for (var dt = firstDay; dt <= lastDay; dt = dt.AddDays(1))
                    {
                        if (!daycounts.ContainsKey(dt.Day))
                            daycounts[dt.Day] = 0;
                        var visit = visits_.Get(c.Id, dt);
                        // In afterschool mode, a visit without the Afterschool flag is treated as
                        // no visit.
                        if (afterschool && visit != null && !visit.Afterschool)
                        {
                            visit = null;
                        }

                        var onHold = ClientHoldFacade.Instance.OnHold(conn, c.Id, dt);

                        // A missing group or group Id 0 counts every client as in the group;
                        // otherwise membership is checked for that date.
                        var inGroup = (group_ == null || group_.Id == 0 || ClientGroupFacade.Instance.InGroup(conn, c.Id, group_.Id, dt));

                        string cell_value = " ";

                        // Out-of-group days stay blank. In-group days show "X" for a visit, which
                        // also adds to the client and day counts, or "G" when the client is on
                        // hold without a visit.
                        if (inGroup)
                            if (visit != null)
                            {
                                count++;
                                daycounts[dt.Day]++;

                                cell_value = "X";
                            }
                            else
                            {
                                if (onHold)
                                    cell_value = "G";
                            }
                        // Weekends are pink whatever the schedule. A 7-character schedule is
                        // indexed by DayOfWeek (Sunday 0 to Saturday 6), so a '1' at a weekday's
                        // index shades that day gray.
                        if (dt.DayOfWeek == System.DayOfWeek.Saturday || dt.DayOfWeek == System.DayOfWeek.Sunday)
                            p.Add(col, row, cell_value, stPink);
                        else
                        if (schedule.Length == 7 && schedule[((int)dt.DayOfWeek)] == '1')
                            p.Add(col, row, cell_value, stGray);
                        else
                            p.Add(col, row, cell_value, st1.Center);

                        col++;
                    }
                    p.Add(col, row, count.ToString(), title.Center);
                    client_count++;
                }

                p.SetBorder(RectangleStyle.Border.All, null, 0.01f);

                p.SetColumnWidth(0.3f, Table.Column.SizePolicy.Dynamic, 0);
                p.SetColumnWidth(1.1f, Table.Column.SizePolicy.Dynamic, 1);
                p.SetColumnWidth(1.3f, Table.Column.SizePolicy.Dynamic, 2);
                // Here col is the Total column, since it advanced past the last day.
                p.SetColumnWidth(0.6f, Table.Column.SizePolicy.Dynamic, col);
                p.SetRowHeight(0.23f, Table.Row.SizePolicy.Dynamic);
                p.SetRowHeight(0.18f, Table.Row.SizePolicy.Dynamic, 0);
            }

            // p stays null only when there were no clients, so no page and no totals row are made.
            if (p == null)
                return;

            // The totals row goes below the last page's table only, at index Rows.Count.
            int rows = p.Rows.Count;
            int cols = p.Columns.Count;

            p.Add(2, rows, "Total", title);
            int total = 0;
            foreach (int day in daycounts.Keys)
            {
                // Day d sits in column 2 + d, the same column as its header, so day 1 lands in
                // column 3.
                p.Add(2 + day, rows, daycounts[day] <= 0 ? " " : daycounts[day].ToString(), title.Center);
                total += daycounts[day];
            }

            // The last column is the Total column, which holds the sum of all daily counts.
            p.Add(cols - 1, rows, total > 0 ? total.ToString() : " ", title.Center);

            p.SetBorder(RectangleStyle.Border.All, null, 0.01f);
        }
    }
}
