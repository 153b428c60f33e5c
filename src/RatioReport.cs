/*
 * Builds a landscape printed report that compares, for each day in a range, how many children were
 * present in each group with the staff counts recorded for that day and group. The constructor
 * tallies visits into a per-date, per-group count. Create then reads those tallies and the
 * supplied ratios to lay out two tables, one for 10 o'clock staff and one for 12 o'clock staff.
 * Group 6 has no column of its own and is shown appended to group 1's count.
 */
using System;
using System.Collections.Generic;

using CMN;
using DataModel;
using TELBELIA.DomainModel.ChildCare;
using TELBELIA.Persistence.ChildCare;

using Page = TELBELIA.Report.PrintService.Common.Page;
using Style = TELBELIA.Report.PrintService.Common.Style;
using Table = TELBELIA.Report.PrintService.Common.Table;
using Document = TELBELIA.Report.PrintService.Common.Document;
using RectangleStyle = TELBELIA.Report.PrintService.Common.RectangleStyle;

public class RatioReport : Document
{
    private DateTime from_;
    private DateTime to_;

    private RatioOld.Daily ratios_ = new RatioOld.Daily();

    /// <summary>
    /// Child counts keyed by visit date and then group id (1 to 6). Only dates inside from_..to_
    /// are ever incremented.
    /// </summary>
    private Dictionary<DateTime, Dictionary<UInt32, int>> total = new Dictionary<DateTime, Dictionary<UInt32, int>>();
    private Sql.BaseObject<ClientOld>.List_t clients_ = new Sql.BaseObject<ClientOld>.List_t();

    public override string Name { get { return "Ratio Report"; } }

    public RatioReport(DateTime from, DateTime to, RatioOld.Daily ratios, TELBELIA.Persistence.ChildCare.ClientVisitStorage visits, Sql.BaseObject<ClientOld>.List_t clients)
    {
        from_ = from;
        to_ = to;
        ratios_ = ratios;
        clients_ = clients;

        foreach (ClientOld client in clients_)
        { if (!client.IsActive(from_, to_) || !visits.HasClient(client.Id)) continue;
          foreach (DateTime date in visits.Dates(client.Id))
          { 
            if (!total.ContainsKey(date)) 
            { total[date] = new Dictionary<UInt32, int>();
              // All six group slots start at zero, so the increment below can use ++ without
              // checking for the key. A date outside the range still gets this zeroed entry.
              for (UInt32 i = 1; i <= 6; i++) total[date][i] = 0; 
            }
            if (date < from_ || date > to_) continue;
            // A visit is counted only when a non-null record exists for that client and date. A
            // client in several groups on that date counts once in each group.
            if (visits.Get(client.Id, date) != null)
                for (UInt32 i = 1; i <= 6; i++) 
                { if (client.InGroup(i, date)) total[date][i]++; }
        }}
        Landscape = true;
    }

    public override void Create()
    {
        Style def = new Style();
        Page page = AddPage();
        page.Table.AppendRow(new object[] { "Daily Ratio Check on " + DTime.IntervalText(from_, to_) });
        for (int j = 0; j < 2; j++)
        {
            Table t = page.Table.AppendTable();
            // j selects the time slot. j = 0 gives 10:00 and Staff10, and j = 1 gives 12:00 and
            // Staff12, as used again further down.
            t.Add(0, 0, new object[] { DTime.ToPM_AM_Time(TimeSpan.FromHours(10 + j * 2)) });
            t.Add(0, 1, new object[] { " ", 2 });
            // Rows 0 and 1 hold headers, so day rows start at row 2. Column 1 holds the weekday
            // abbreviation and column 2 the day number.
            int i = 2;
            for (DateTime day = from_; day <= to_; day = day.AddDays(1))
            {
                t.Add(i, 1, new object[] { day.DayOfWeek.ToString().Substring(0, 3) });
                t.Add(i, 2, new object[] { day.Day.ToString() });
                i++;
            }
            t.SetBorder(1, RectangleStyle.Border.Bottom, 0.01f);
            t.SetBorder(2, RectangleStyle.Border.Bottom, 0.01f);
            // Column 0 holds the time, and columns 1 and 2 hold the date. Each shown group then
            // takes two columns: children, then staff.
            int lCol = 3;
            foreach (Group group in GroupFacade.Groups)
            {
                // Only groups with id 4 or lower get columns. Group 6's count is merged into group
                // 1 below.
                if (group.Id <= 4)
                {
                    t.Add(0, lCol, new object[] { group.Name });
                    t.Add(1, lCol, new object[] { "#Children" });
                    t.Add(1, lCol + 1, new object[] { "#Staff" });
                    // The row index restarts for each group, so every group's rows line up with
                    // the day rows written above.
                    i = 2;
                    t.SetBorder(lCol, RectangleStyle.Border.Bottom, 0.01f);
                    t.SetBorder(lCol+1, RectangleStyle.Border.Bottom, 0.01f);
                    for (DateTime day = from_; day <= to_; day = day.AddDays(1))
                    {
                        // A day or group with no tally counts as 0, and a count of 0 prints as an
                        // empty cell.
                        int children = total.ContainsKey(day) && total[day].ContainsKey(group.Id)? total[day][group.Id] : 0;
                        string tot = children == 0 ? "": children.ToString();
                        // For example, 5 children in group 1 and 2 in group 6 print as "5+2". If
                        // group 1 has none, the cell shows "+2".
                        if (group.Id == 1 && total.ContainsKey(day) && total[day].ContainsKey(6) && total[day][6] > 0) tot += "+" + total[day][6].ToString();
                        t.Add(i, lCol, new object[] { tot, def.Center });
                        RatioOld r = ratios_.Get(day, group.Id);
                        if (r == null) t.Add(i, lCol + 1, new object[] { "", def.Center });
                        else
                            t.Add(i, lCol + 1, new object[] { j == 0? r.Staff10.ToString().TrimStart(new char [] {'0'}): r.Staff12.ToString().TrimStart(new char[] { '0' }), def.Center });
                        t.SetBorder(lCol, new int[] { i }, new RectangleStyle.Border[] { 0, RectangleStyle.Border.Left, RectangleStyle.Border.LeftStrong }, 0.01f);
                        t.SetBorder(lCol + 1, new int[] { i }, new RectangleStyle.Border[] { 0, RectangleStyle.Border.Left, RectangleStyle.Border.Right }, 0.01f);
                        i++;
                    }
                    lCol += 2;
                }
            }
            // Only the time and date columns are shrunk to fit. Group columns keep the table's
            // default sizing.
            t.SetColumnWidth(Table.Column.SizePolicy.MinFit, new int[] { 0, 1 });
        }
         
    }   
}
