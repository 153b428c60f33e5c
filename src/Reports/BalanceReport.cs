/*
 * Builds a payment-balance report over an inclusive date range in two modes, chosen by which
 * constructor ran: a numbered table covering many clients (which can also be exported to Excel),
 * or one client's weekly statement followed by a letter page. Create checks whether the
 * multi-client dictionary is set. The table builder and the Excel builder each reload every
 * client's pay info and walk that client's invoices in date order. For each invoice they gather
 * the payments whose period overlaps the invoice week and keep a running balance. Rows are then
 * split across pages made with AddPage, with the page title and header repeated on each page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELBELIA.Report.Excel;
using TELBELIA.Report.PrintService.Common;
using System.Windows.Forms;
using System.ComponentModel;
using static WeeklyInvoice;

namespace Reports
{
    /// <summary>
    /// Document subclass whose Create fills Pages. ExportExcel writes the multi-client rows to a
    /// spreadsheet instead.
    /// </summary>
    public class BalanceReport : Document
    {
        public override string Name
        {
            get
            {
                return "Balance Report";
            }
        }
        /// <summary>
        /// Shared cell styles; Resize and Italic derive variants from styleTitle where headings
        /// need them.
        /// </summary>
        private Style styleTitle = new Style("fontFamily:Arial;fontSize:12;fontStyle:bold;align:center");
        private Style style = new Style("fontFamily:Arial;fontSize:10");
        private Style styleSmall = new Style("fontFamily:Arial;fontSize:8;align:center");
        private Style styleMiddle = new Style("fontFamily:Arial;fontSize:12");
        private Style styleBold = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold");
        private Style styleBigBold = new Style("fontFamily:Arial;fontSize:14;fontStyle:bold");
        private Style styleBig = new Style("fontFamily:Arial;fontSize:14;");
        private Style styleData = new Style("fontFamily:Arial;fontSize:10;fontStyle:bold");
        private Style styleCheck = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold;align:right");
        /// <summary>
        /// Inclusive bounds: an invoice keyed exactly on from_ or to_ is kept.
        /// </summary>
        private DateTime from_;
        private DateTime to_;
        /// <summary>
        /// Set only by the single-client constructor; stays null in multi-client mode.
        /// </summary>
        private ClientPayInfo info_;
        private ClientOld client_;
        /// <summary>
        /// Set only by the multi-client constructor, and Create uses its null check to pick the
        /// mode.
        /// </summary>
        private Dictionary<ClientOld, ClientPayInfo> all_;

        public BalanceReport(IEnumerable<ClientOld> clients, DateTime from, DateTime to)
        {
            from_ = from;
            to_ = to;

            // ToDictionary throws if the same client appears twice; pay info is only created here
            // and is loaded later, when a report is built.
            all_ = clients.ToDictionary(x => x, x => new ClientPayInfo { client = x });
        }
        public BalanceReport(ClientOld client, DateTime from, DateTime to)
        {
            from_ = from;
            to_ = to;
            client_ = client;
            info_ = new ClientPayInfo();
            info_.client = client_;
            // The single client's invoices and payments load at construction, so Create reads
            // info_ without reloading.
            info_.Reload();
        }

        /// <summary>
        /// One row per invoice week plus a final row labelled Total whose plan, visits and
        /// cash/check cells stay null.
        /// </summary>
        public class BalanceReportExcelModel
        {
            public string IDX { get; set; }
            public string Client { get; set; }
            public string Plan { get; set; }
            public string Visits { get; set; }
            public float Due { get; set; }
            public float Paid { get; set; }
            [Description("Cach\\Check")]
            public string CashCheck { get; set; }
            public float Balance { get; set; }
        }

        private void CreateAll()
        {
            // Reloading first makes the figures current each time the report is built; CreateExcel
            // repeats this so either path works on its own.
            foreach (var all in all_)
            {
                all.Value.Reload();
            }

            List<List<string>> items = new List<List<string>>();
            List<BalanceReportExcelModel> excel = new List<BalanceReportExcelModel>();
            // Grand totals across all clients; per-client sums below are added in after each
            // client finishes.
            float total = 0;
            float totalp = 0;
            float totald = 0;
            int n = 0;
            foreach (KeyValuePair<ClientOld, ClientPayInfo> all in all_)
            {
                ClientPayInfo inf = all.Value;
                // Reset for each client so the Balance column is cumulative within one client
                // only, e.g. weekly BalanceClient values 10 then -5 give rows showing 10 then 5.
                float balance = 0;
                float paid = 0;
                float due = 0;

                // Ascending order makes the running balance build up chronologically; ToList takes
                // a snapshot of the keys before the loop.
                foreach (DateTime date in inf.Invoices.Keys.OrderBy(x => x).ToList())
                {
                    if (date < from_ || date > to_) continue;
                    WeeklyInvoice inv = inf.Invoices[date];
                    // Payments are listed newest first, and every payment is tested against each
                    // invoice, so one payment covering several weeks appears on each of those
                    // rows.
                    var pkeys = inf.Invoices.Payments.Keys.OrderByDescending(x => x).ToList();
                    List<string> checks = new List<string>();
                    List<string> plans = new List<string>();
                    foreach (DateTime dt in pkeys)
                    {
                        foreach (WeeklyPayment item in inf.Invoices.Payments[dt])
                        {
                            // A payment belongs to the row when its DateFrom..DateTo period
                            // intersects the invoice's Date..DateTo week.
                            if (inv != null && DTime.HasIntersection(
                                item.DateFrom, item.DateTo,
                                new DTime(inv.Date), new DTime(inv.DateTo)))
                            {
                                // Label is the payment date plus the first matching kind, in
                                // order: cheque number, card, CAPS, direct text, credit, else
                                // nothing; a cheque numbered 123 yields the date followed by " -
                                // #123".
                                checks.Add(DTime.ToMMddyyyy(item.Date, "/") +
                                (item.Cheque.Length > 0 ? " - #" + item.Cheque :
                                item.Card ? "card" :
                                    item.CAPS ? "CAPS" :
                                    item.Direct.Length > 0 ? " - " + item.Direct :
                                    item.Credit ? "DORVOLIA Credit" : "")
                                );
                            }
                        }
                    }
                    balance += inv.BalanceClient;
                    // Registration plan comes before the week plan; the lines are joined with CRLF
                    // so one cell holds both.
                    if (inv.RegistrationPlan != null)
                    {
                        plans.Add(inv.RegistrationPlan.FullText);
                    }
                    if (inv.WeekPlan != null)
                    {
                        plans.Add(inv.WeekPlan.FullText);
                    }
                    // IDX uses n + 1 because n is only incremented when the printed row is built
                    // just below, so both carry the same number.
                    excel.Add(new BalanceReportExcelModel
                    {
                        IDX = (n + 1).ToString(),
                        Client = all.Key.FullName,
                        Plan = string.Join("\r\n", plans.ToArray()),
                        Visits = inv.Visits.Count > 0 ? inv.Visits.Count.ToString() : "",
                        Due = inv.DueClient,
                        Paid = inv.PaidClient,
                        CashCheck = string.Join("\r\n", checks.ToArray()),
                        Balance = balance,
                    });
                    // ++n numbers rows across all clients, not per client; Due and Paid get a "$"
                    // prefix with default float formatting, while the total row uses currency
                    // format.
                    List<string> row = new List<string> {
                        $"{++n}. {all.Key.FullName}",
                        string.Join("\r\n", plans.ToArray()),
                        inv.Visits.Count > 0 ? inv.Visits.Count.ToString() : "",
                        "$" + inv.DueClient,
                        "$" + inv.PaidClient,
                        string.Join("\r\n", checks.ToArray()),
                        balance.ToString()
                    };
                    items.Add(row);

                    // Per-client sums of the weekly figures, later added to the grand totals.
                    paid += inv.PaidClient;
                    due += inv.DueClient;
                }

                total += balance;
                totalp += paid;
                totald += due;
            }

            List<string> totalitem = new List<string>();
            // Seven cells matching the seven header columns: "Total:" sits under Visits, then the
            // Due and Paid totals, an empty Cash/Check cell, and the balance total, formatted as
            // currency in the current culture.
            totalitem.AddRange(new string[]{
                        "","","Total:", totald.ToString("C"), totalp.ToString("C"),"",total.ToString("C") });

            items.Add(totalitem);
            excel.Add(new BalanceReportExcelModel
            {
                IDX = "Total",
                Client = "",
                Due = totald,
                Paid = totalp,
                Balance = total
            });

            // Fifty rows per page, and the total row counts as a row.
            int onpage = 50;
            int count = items.Count / onpage;
            if (items.Count % onpage > 0) count++;
            // idx advances by onpage at the end of each pass, so 120 rows give pages of 50, 50 and
            // 20.
            for (int idx = 0; idx < items.Count;)
            {
                Page page = AddPage();

                Table tbl;
                tbl = page.Table.AppendTable();
                tbl.Append(Company.Name, styleTitle.Resize(3));

                tbl = page.Table.AppendTable();
                // AddPage has already added this page, so Pages.Count is its 1-based number.
                tbl.Append(
                    "Payment Balance on " + DTime.IntervalText(from_, to_),
                    "Page " + Pages.Count.ToString(),
                    styleTitle.Italic);
                tbl.SetColumnWidth(Table.Column.SizePolicy.FILLPARENT, 0);

                tbl = page.Table.AppendTable();
                tbl.Append("Client", "Plan", styleBold, "Visits", styleBold, "Due", "Paid", "Cash/Check", "Balance", styleBold);
                for (int i = idx; i < idx + onpage && i < items.Count; i++)
                {
                    List<string> item = items[i];
                    // Each item goes into the next free row, below the header row appended just
                    // before.
                    int cr = tbl.Rows.Count;
                    for (int j = 0; j < item.Count; j++)
                    {
                        tbl.Add(j, cr, item[j], style);
                    }
                }
                // Every cell, header included, gets a thin outer border.
                for (int i = 0; i < tbl.Rows.Count; i++)
                {
                    for (int j = 0; j < tbl.Columns.Count; j++)
                    {
                        tbl.GetItem(j, i).CellStyle.outerBorderWidth_ = 0.01f;
                    }
                }
                // Columns 0, 1, 2 and 5 (Client, Plan, Visits, Cash/Check) fill the remaining
                // width.
                tbl.SetColumnWidth(Table.Column.SizePolicy.FILLPARENT, 0, 1, 2, 5);
                idx += onpage;
            }
        }

        /// <summary>
        /// Same walk over clients and invoices as CreateAll, but it returns model rows only and
        /// rounds the amounts for the spreadsheet.
        /// </summary>
        private List<BalanceReportExcelModel> CreateExcel()
        {
            foreach (var all in all_)
            {
                all.Value.Reload();
            }

            var model = new List<BalanceReportExcelModel>();
            float total = 0;
            float totalp = 0;
            float totald = 0;
            int n = 0;
            foreach (KeyValuePair<ClientOld, ClientPayInfo> all in all_)
            {
                ClientPayInfo inf = all.Value;

                float balance = 0;
                float paid = 0;
                float due = 0;

                foreach (DateTime date in inf.Invoices.Keys.OrderBy(x => x).ToList())
                {
                    if (date < from_ || date > to_) continue;

                    WeeklyInvoice inv = inf.Invoices[date];
                    var pkeys = inf.Invoices.Payments.Keys.OrderByDescending(x => x).ToList();
                    List<string> checks = new List<string>();
                    List<string> plans = new List<string>();
                    foreach (DateTime dt in pkeys)
                    {
                        foreach (WeeklyPayment item in inf.Invoices.Payments[dt])
                        {
                            if (inv != null && DTime.HasIntersection(
                                item.DateFrom, item.DateTo,
                                new DTime(inv.Date), new DTime(inv.DateTo)))
                            {
                                checks.Add(DTime.ToMMddyyyy(item.Date, "/") +
                                (item.Cheque.Length > 0 ? " - #" + item.Cheque :
                                item.Card ? "card" :
                                    item.CAPS ? "CAPS" :
                                    item.Direct.Length > 0 ? " - " + item.Direct :
                                    item.Credit ? "DORVOLIA Credit" : "")
                                );
                            }
                        }
                    }
                    // Running balance per client; the sums use unrounded values and rounding
                    // happens only on output, so a total can differ by a cent from the sum of the
                    // rounded rows.
                    balance += inv.BalanceClient;
                    if (inv.RegistrationPlan != null)
                    {
                        plans.Add(inv.RegistrationPlan.FullText);
                    }
                    if (inv.WeekPlan != null)
                    {
                        plans.Add(inv.WeekPlan.FullText);
                    }
                    // The rounded float is widened to double, rounded to 2 places, then narrowed
                    // back, e.g. 10.456 becomes 10.46.
                    model.Add(
                        new BalanceReportExcelModel
                        {
                            IDX = (++n).ToString(),
                            Client = all.Key.FullName,
                            Plan = string.Join("\r\n", plans.ToArray()),
                            Visits = inv.Visits.Count > 0 ? inv.Visits.Count.ToString() : "",
                            Due = (float)Math.Round(inv.DueClient, 2),
                            Paid = (float)Math.Round(inv.PaidClient, 2),
                            CashCheck = string.Join("\r\n", checks.ToArray()),
                            Balance = (float)Math.Round(balance, 2),
                        }
                    );
                    paid += inv.PaidClient;
                    due += inv.DueClient;
                }

                total += balance;
                totalp += paid;
                totald += due;
            }

            model.Add(
                new BalanceReportExcelModel
                {
                    IDX = "Total",
                    Client = "",
                    Due = (float)Math.Round(totald, 2),
                    Paid = (float)Math.Round(totalp, 2),
                    Balance = (float)Math.Round(total, 2)
                }
            );

            return model;
        }

        /// <summary>
        /// Works only in multi-client mode; in single-client mode the method does nothing.
        /// </summary>
        public override void ExportExcel()
        {
            if (all_ != null)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Excel files | *.xlsx";
                sfd.RestoreDirectory = false;
                // File name is the interval text plus a MMddyyyyHHmm timestamp, with every "/"
                // removed because slashes can't appear in a file name.
                sfd.FileName = string.Format("Payment Balance on {0}_{1:MMddyyyyHHmm}.xlsx", DTime.IntervalText(from_, to_), DateTime.Now).Replace("/", "");
                // Cancelling the dialog skips the export entirely.
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    ExcelService.ExportToExcel(CreateExcel(), sfd.FileName);
                    // Opens the folder holding the saved file rather than the file itself.
                    System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(sfd.FileName));
                }
            }
        }

        /// <summary>
        /// Multi-client mode returns after the table pages; the rest builds the single-client
        /// statement and letter.
        /// </summary>
        public override void Create()
        {
            if (all_ != null)
            {
                CreateAll();
                return;
            }

            // Addressee for the letter comes from the recorded parent names; it stays empty when
            // neither name is set or the user cancels the choice.
            string name = "";
            List<KeyItem> parent = new List<KeyItem>();
            if (!string.IsNullOrEmpty(client_.FatherName)) parent.Add(new KeyItem(client_.Id, client_.FatherName));
            if (!string.IsNullOrEmpty(client_.MotherName)) parent.Add(new KeyItem(client_.Id, client_.MotherName));

            // With both parents named, the user picks one; with one named, that name is used
            // directly.
            if (parent.Count > 1)
            {
                var ask = new Utils.Dialog.AskItem(parent.ToArray(), "Id", "Name")
                {
                    Value = KeyItem.FindById((int)client_.Id, parent)
                };
                if (ask.ShowDialog() == DialogResult.OK)
                {
                    name = ask.KeyItemValue.Name;
                }
            }
            else if (parent.Count == 1)
            {
                name = parent[0].Name;
            }

            // Running balance across this client's weeks, printed in the last column.
            float total = 0;
            List<DateTime> keys = info_.Invoices.Keys.ToList();
            keys.Sort();

            List<List<string>> items = new List<List<string>>();
            float paid = 0;
            foreach (DateTime date in keys)
            {
                if (date < from_ || date > to_) continue;
                WeeklyInvoice inv = info_.Invoices[date];
                // Sort then Reverse puts payment dates newest first, the same order the
                // multi-client paths get with OrderByDescending.
                List<DateTime> pkeys = info_.Invoices.Payments.Keys.ToList();
                pkeys.Sort();
                pkeys.Reverse();
                List<string> checks = new List<string>();
                List<string> plans = new List<string>();
                foreach (DateTime dt in pkeys)
                {
                    foreach (WeeklyPayment item in info_.Invoices.Payments[dt])
                    {
                        if (inv != null && DTime.HasIntersection(
                                item.DateFrom, item.DateTo,
                                new DTime(inv.Date), new DTime(inv.DateTo)))
                        {
                            checks.Add(DTime.ToMMddyyyy(item.Date, "/") +
                                (item.Cheque.Length > 0 ? " - #" + item.Cheque:
                                item.Card ? "card":
                                    item.CAPS ? "CAPS":
                                    item.Direct.Length > 0 ? " - " + item.Direct:
                                    item.Credit ? "DORVOLIA Credit":""));
                        }
                    }
                }
                total += inv.BalanceClient;
                if (inv.RegistrationPlan != null)
                {
                    plans.Add(inv.RegistrationPlan.FullText);
                }
                if (inv.WeekPlan != null)
                {
                    plans.Add(inv.WeekPlan.FullText);
                }
                List<string> row = new List<string>();
                // The first column shows the invoice week's period in place of a client name.
                row.Add(DTime.IntervalText(new DTime(inv.Date), new DTime(inv.DateTo)));
                row.Add(string.Join("\r\n", plans.ToArray()));
                row.Add(inv.Visits.Count > 0 ? inv.Visits.Count.ToString() : "");
                row.Add("$" + inv.DueClient);
                row.Add("$" + inv.PaidClient);
                row.Add(string.Join("\r\n", checks.ToArray()));
                row.Add(total.ToString());
                items.Add(row);
                // Sum of payments within the range; it feeds both the total row and the amount
                // stated in the letter.
                paid += inv.PaidClient;
            }
            List<string> totalitem = new List<string>();
            // Only the paid sum appears, under the Paid column, with "Total:" under Due.
            totalitem.AddRange(new string[]{
                        "","","","Total:",paid.ToString(),"", ""});
            items.Add(totalitem);

            // Forty rows per page here; the title also carries the client's name.
            int onpage = 40;
            int count = items.Count / onpage;
            if (items.Count % onpage > 0) count++;
            for (int idx = 0; idx < items.Count;)
            {
                Page page = AddPage();

                Table tbl;
                tbl = page.Table.AppendTable();
                tbl.Append(Company.Name, styleTitle.Resize(3));

                tbl = page.Table.AppendTable();
                tbl.Append(
                    "Payment Balance on " + DTime.IntervalText(from_, to_) + "  for " + client_.FullName,
                    styleTitle,
                    "Page " + Pages.Count.ToString(),
                    styleTitle.Italic);
                tbl.SetColumnWidth(Table.Column.SizePolicy.FILLPARENT, 0);

                tbl = page.Table.AppendTable();
                tbl.Append("Period", styleBold, "Plan", styleBold, "Visits", styleBold, "Due", "Paid", "Cash/Check", "Balance", styleBold);
                for(int i = idx; i < idx + onpage && i < items.Count; i++)
                {
                    List<string> item = items[i];
                    int cr = tbl.Rows.Count;
                    for (int j = 0; j < item.Count; j++)
                    {
                        tbl.Add(j, cr, item[j], style);
                    }
                }
                for(int i=0;i < tbl.Rows.Count; i++)
                {
                    for(int j = 0; j < tbl.Columns.Count; j++)
                    {
                        tbl.GetItem(j, i).CellStyle.outerBorderWidth_ = 0.01f;
                    }
                }
                tbl.SetColumnWidth(Table.Column.SizePolicy.FILLPARENT, 0, 1, 2, 5);
                idx += onpage;
            }

            // After the table pages comes a letter page: logo and company contact block, the
            // addressee, the paid amount in figures and words, then the signature block.
            Page letterPage = AddPage();
            Img logo = new Img(ChildCare.Properties.Resources.logo);
            logo.WidthPolicy = Item.SizePolicy.FILLPARENT;
            Table table = letterPage.Table.AppendTable();
            table.Add(0, 0, logo);
            string Address,
                CityLn,
                PhoneLabel,
                FaxLabel;
            Address = Company.Address;
            CityLn = string.Format("{0}, {1} {2}",
                Company.City, Company.State, Company.Zip);
            PhoneLabel = string.Format("Phone: {0}",
                 Company.Phone);
            FaxLabel = string.Format("Fax: {0}",
                 Company.Fax);

            // The amount is also spelled out in words; an empty result is kept empty because
            // First() would throw on an empty string, otherwise only the first letter is
            // capitalized.
            string txt = Utils.text.MoneyToText(paid);
            string amounttxt = string.IsNullOrEmpty(txt) ? "" : txt.First().ToString().ToUpper() + txt.Substring(1).ToLower();
            // Placed in column 1 beside the logo; the leading line breaks push the contact block
            // down.
            table.Add(1, 0, "\n\n\n" + Company.Name.ToUpper() + "\n"
                + Address + " " + CityLn + "\n"
                + PhoneLabel + " " + FaxLabel, styleMiddle);

            (new List<string>
            {
                $"\n\nTo: {name}",
                $"\n\nThis information is regarding {name} whose child {client_.FullName}",
                $"attended \"Sunny Meadow School\" from {from_.ToString("MMMM dd, yyyy")} to {to_.ToString("MMMM dd, yyyy")}.",
                $"The total amount paid to \"Sunny Meadow School\" for the child care services is",
                $"{paid.ToString("C")} ({amounttxt}).",
            }).ForEach(m =>
            {
                // Each sentence is appended as its own row in the large style.
                table.Append(m, styleBig);
            });

            table.Append("\n\nSunny Meadow School  Tax ID is 00-0000000.", styleBigBold);
            table.Append("\nFor any additional information call at 000-000-0000.\n\n", styleBig);

            Table sgn = letterPage.Table.AppendTable();
            // Signature text ends with today's date in MM/dd/yyyy form.
            sgn.Add(0, 0, "Sincerely,\nJane Sample\nChild Day Care Director\n" + DateTime.Today.Date.ToString("MM/dd/yyyy"), styleBig);

            // The signature image is sized with fixed policies and placed in row 1, beneath the
            // signature text.
            Img directorSign = new Img(ChildCare.Properties.Resources.DirectorSign);
            directorSign.WidthPolicy = Item.SizePolicy.FIXED;
            directorSign.HeightPolicy = Item.SizePolicy.FIXED;

            sgn.SetRowHeight(1, Table.Row.SizePolicy.FIXED, 0);
            sgn.SetColumnWidth(4, Table.Column.SizePolicy.FIXED, 0);
            sgn.Add(1, 0, directorSign);
        }
    }
}
