/*
 * Builds a one-page table of payment totals for each day of one calendar month, split into six
 * payment-method columns. The constructor turns the given date into the first and last day of its
 * month and loads that range's WeeklyPayment records into pays_. Create then adds each payment's
 * Amount to one of six slots, both in a grand total and in a per-date array keyed by wp.Date. It
 * then prints one row per calendar day and a bold total row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TELBELIA.Report.PrintService.Common;


public class DailyReport : Document
{
    public override string Name
    {
        get { return "Daily Report"; }
    }

    Sql.BaseObject<WeeklyPayment>.List_t pays_ = new Sql.BaseObject<WeeklyPayment>.List_t();

    DateTime from, to;

    public DailyReport(DateTime date, IDbConnection conn)
    {
        // Moves back to day 1 of the same month, e.g. the 17th plus (1 - 17) days gives the 1st.
        from = date.AddDays(1 - date.Day);
        // Last day of the month: the 1st of March plus one month is the 1st of April, minus one
        // day is March 31.
        to = from.AddMonths(1).AddDays(-1);
        WeeklyPayment.LoadList(conn, from, to, pays_);
    }

    public override void Create()
    {
        Page page = AddPage();
        Style style = new Style();

        // Slot order matches the header columns: 0 check, 1 direct deposit, 2 cash, 3 card, 4
        // credit, 5 CAPS.
        float[] total = new float[6];

        Dictionary<DateTime, float[]> totals = new Dictionary<DateTime, float[]>();

        foreach (WeeklyPayment wp in pays_)
        {
            if (!totals.ContainsKey(wp.Date))
                totals[wp.Date] = new float[6];

            // Cash is the default slot, and the checks run in a fixed order. A non-empty cheque
            // number wins over everything, then a direct deposit value, then Credit, then CAPS,
            // and Card comes last. So a payment with both Card and Credit set is counted as
            // credit.
            int pos = 2;
            if (wp.Cheque.Length > 0)
                pos = 0;
            else if (wp.Direct.Length > 0)
                pos = 1;
            else if (wp.Credit == true)
                pos = 4;
            else if (wp.CAPS == true)
                pos = 5;
            else if (wp.Card)
                pos = 3;

            total[pos] += wp.Amount;
            totals[wp.Date][pos] += wp.Amount;
        }

        Table table = page.Table.AppendTable();
        table.Append("Date", "Check", "Direct Deposit", "Cash", "Card", "DORVOLIA Credit", "CAPS");
        for (DateTime day = from; day <= to; day = day.AddDays(1))
        {
            // A day with no payments reads as zero in every column, so it prints a dated row with
            // empty cells.
            float check = totals.ContainsKey(day) ? totals[day][0] : 0;
            float direct = totals.ContainsKey(day) ? totals[day][1] : 0;
            float cash = totals.ContainsKey(day) ? totals[day][2] : 0;
            float card = totals.ContainsKey(day) ? totals[day][3] : 0;
            float credit = totals.ContainsKey(day) ? totals[day][4] : 0;
            float caps = totals.ContainsKey(day) ? totals[day][5] : 0;

            // Only positive amounts are shown, using float's default text form, e.g. 12.5 prints
            // as "$12.5". Zero and negative sums leave the cell blank.
            table.Append(DTime.ToMMddyyyy(day, "/"), check > 0 ? "$" + check.ToString() : "",
                                                     direct > 0 ? "$" + direct.ToString() : "",
                                                     cash > 0 ? "$" + cash.ToString() : "",
                                                     card > 0 ? "$" + card.ToString() : "",
                                                     credit > 0 ? "$" + credit.ToString() : "",
                                                     caps > 0 ? "$" + caps.ToString() : "");

            // Draws a thin bottom border under the row just appended, which is the last row of the
            // table.
            table.SetBorder(table.Rows.Count - 1, RectangleStyle.Border.BOTTOM, 0.01f);
        }

        // The grand totals follow the same positive-only rule as the daily cells.
        table.Append("Total:",
            style.Bold, (total[0] > 0 ? "$" + total[0].ToString() : ""),
            style.Bold, (total[1] > 0 ? "$" + total[1].ToString() : ""),
            style.Bold, (total[2] > 0 ? "$" + total[2].ToString() : ""),
            style.Bold, (total[3] > 0 ? "$" + total[3].ToString() : ""),
            style.Bold, (total[4] > 0 ? "$" + total[4].ToString() : ""),
            style.Bold, (total[5] > 0 ? "$" + total[5].ToString() : ""),
            style.Bold);
    }
}
