/*
 * Builds a paged table of the clients active on a given day, one row per client with a cell for
 * each weekday from Monday to Sunday, and ends with an Average row. Preload fills two things. It
 * counts how many times each weekday falls in a date range, and it loads per-client visit counts
 * for each weekday. Create reads both, so Preload has to run first, or every count stays empty or
 * zero. Each weekday cell shows the client's visit count and adds an "X" when the client's
 * seven-character schedule string marks that day.
 */
using TELBELIA.DomainModel.ChildCare;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.Report.PrintService.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Reports
{
    public class ClientScheduleReport : TELBELIA.Report.PrintService.Common.Document
    {
        /// <summary>
        /// Maps a client Id to seven visit counts, read at indices 0 to 6 in the same Mon to Sun
        /// order as the table columns.
        /// </summary>
        private Dictionary<uint, int[]> stat_ = new Dictionary<uint, int[]>();
        /// <summary>
        /// Number of times each weekday occurs in the Preload range, with index 0 for Monday and
        /// index 6 for Sunday; it is the divisor for the Average row.
        /// </summary>
        private int[] totalWeeks = new int[7];
        public void Preload(IDbConnection conn, DateTime from, DateTime to)
        {
            // Both ends of the range count; if from is later than to, no day is counted.
            for (var d = from; d <= to; d = d.AddDays(1))
            {
                // DayOfWeek numbers Sunday as 0, so Sunday gives (6+0)%7 = 6 and Monday gives
                // (6+1)%7 = 0.
                var weekday = ((6+(int)d.DayOfWeek) % 7);
                ++totalWeeks[weekday];
            }

            stat_.Clear();
            stat_ = ClientVisitFacade.Instance.LoadWeekdayStatistic(conn, from, to);
        }
        private ClientOld.List_t clients_ = new ClientOld.List_t();
        private DateTime dt_;
        private Group group_;
        private int onpage = 25;

        public override string Name => "Client Schedule Report";

        public ClientScheduleReport(Group g, ClientOld.List_t clients, DateTime day)
        {
            dt_ = day;
            group_ = g;
            // Keeps only the clients that are active on the given day, copied into clients_.
            ClientOld.FilterActive(clients, clients_, dt_);
        }

        public override void Create()
        {
            int i = 0;
            Page page = null;

            Style s = new Style();
            s = s.Center;
            // Sum of the visit counts over all listed clients, per weekday index, for the Average
            // row.
            int[] totalVisits = new int[8];

            foreach (ClientOld c in clients_)
            {
                // Starts a new page with its own header row for the first client and after every
                // 25 rows.
                if (i >= onpage || page == null)
                {
                    page = AddPage();
                    page.Table.Append("Name", "Birthday", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun");
                    page.Table.SetColumnWidth(Table.Column.SizePolicy.Scalable, 0, 1);
                    page.Table.SetBorder(RectangleStyle.Border.Bottom, null, 0.01f);
                    i = 0;
                }

                ++i;
                string[] visits = new string[7];

                string schedule = c.getString("schedule");

                for(int j = 0; j < 7; ++j)
                {
                    visits[j] = "";
                    // A client with no statistics gets an empty count and adds nothing to the
                    // totals.
                    if(stat_.ContainsKey(c.Id))
                    {
                        visits[j] = stat_[c.Id][j].ToString();

                        totalVisits[j] += stat_[c.Id][j];
                    }

                    // The schedule string starts at Sunday while the columns start at Monday, so
                    // the Monday column (j=0) reads schedule[1] and the Sunday column (j=6) reads
                    // schedule[0]; any schedule that is not exactly 7 characters long is ignored.
                    var k = (j+1) % 7;

                    if(schedule.Length == 7 && schedule[k] == '1')
                    {
                        visits[j] += "\nX";
                    }

                }

                page.Table.Append(c.FullName,
                                                        DTime.ToMMddyyyy(c.get("DBirth") as DTime, "/"),
                                                        visits[0],
                                                        s,
                                                        visits[1],
                                                        s,
                                                        visits[2],
                                                        s,
                                                        visits[3],
                                                        s,
                                                        visits[4],
                                                        s,
                                                        visits[5],
                                                        s,
                                                        visits[6],
                                                        s);
                page.Table.SetBorder(page.Table.Rows.Count-1, RectangleStyle.Border.Bottom, .01f);
            }

            if (page == null) return;

            // The Average row is added once, after the last client, on the last page only.
            var averageRow = page.Table.Rows.Count;
            page.Table.Add(0, averageRow, "Average", s.Resize(2.0f).Bold, 2);
            for(int j = 0; j < 7; ++j)
            {                
                // Average of the total visits over the weekday's occurrences in the range, e.g. 30
                // Monday visits over 5 Mondays gives 6. Max(1, …) avoids dividing by zero, and
                // Math.Round rounds halves to even, so 2.5 becomes 2.
                page.Table.Add(2+j, averageRow, Math.Round((totalVisits[j] * 1.0) / Math.Max(1, totalWeeks[j])).ToString(), s.Center.Bold);
            }

            page.Table.SetBorder(averageRow, RectangleStyle.Border.Bottom, 0.03f);

        }
    }
}
