/*
 * Lays out child-care payment receipts, five to a page, each as its own bordered table. A receipt
 * can be built from one payment or a list, or loaded for a date. The date constructor sets
 * Services on every loaded payment so the service-period line is printed. Create walks pays_ in
 * groups of onpage and adds a page for each group.
 */
using System;
using System.Data;
using TELBELIA.Report.PrintService.Common;


public class ReceiptForm : Document
{
    public override string Name
    {
        get { return "Receipt"; }
    }

    Sql.BaseObject<WeeklyPayment>.List_t pays_ = new Sql.BaseObject<WeeklyPayment>.List_t();

    /// <summary>
    /// Number of receipts placed on each page.
    /// </summary>
    int onpage = 5;

    public ReceiptForm(WeeklyPayment pay)
    {
        pays_.Add(pay);
    }

    public ReceiptForm(Sql.BaseObject<WeeklyPayment>.List_t pays)
    {
        pays_ = pays;
    }

    public ReceiptForm(DateTime date, IDbConnection conn)
    {
        WeeklyPayment.LoadList(conn, date, pays_);

        foreach (WeeklyPayment wp in pays_)
            wp.Services = true;
    }

    public override void Create()
    {
        int count = pays_.Count / onpage;
        if (pays_.Count % onpage > 0) ++count;
        // Each step starts a new page, e.g. 12 payments give pages starting at 0, 5 and 10, and
        // the last page holds 2 receipts.
        for (int i = 0; i < pays_.Count; i += onpage)
        {
            Page page = AddPage();
            Style style = new Style();
            for (int p = i; p < i + onpage && p < pays_.Count; ++p)
            {
                WeeklyPayment pay = pays_[p];
                Table table = page.Table.AppendTable();
                table.CellStyle.outerBorderWidth_ = 0.01f;


                table.Append("RECEIPT FOR CHILD CARE SERVICES", style.Size(14).Bold, 5);


                table.Append("Provider/Business Name:", style.Bold, Company.Name, style, "", "Date Received:", style.Bold.Right, DTime.ToMMddyyyy(pay.Date, "/"), style);




                table.Append("Received From:", style.Bold, pay.ClientName, 4);

                table.Append("Amount:", style.Bold, "$" + pay.Amount.ToString(), 4);

                // Checks the cheque number first, then Card, then Credit, and falls back to Cash.
                // Direct and CAPS are not checked here, so those payments take one of these four
                // labels.
                table.Append("Paid By:", style.Bold, pay.Cheque.Length > 0 ? "Check #" + pay.Cheque : pay.Card ? "Card" : pay.Credit ? "DORVOLIA Credit" : "Cash", 4);

                if (pay.Registration)
                {
                    table.Append("For Child Care Services Registration Fee ", style.Bold, 5);
                }

                if (pay.Services)
                {
                    // Shows the period the payment covers, from DateFrom to DateTo.
                    table.Append("For Child Care Services: ", style.Bold, "from " + DTime.ToMMddyyyy(pay.DateFrom, "/") + " to " + DTime.ToMMddyyyy(pay.DateTo, "/"));
                }

                table.Append("___________________________________________________Provider Signature_______________Date", style, 5);


                table.Append("\n", 5);

                // Columns 0, 1, 3 and 4 are sized to fit their contents.
                table.SetColumnWidth(Table.Column.SizePolicy.Contents, new int[] { 0, 1, 3, 4 });

                // Adds an empty line after each receipt to separate it from the next.
                page.Table.Append("\n");
            }
        }
    }
}
