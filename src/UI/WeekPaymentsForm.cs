/*
 * Lists, adds and removes the payments of seven days starting at a given date, and opens receipts
 * and balance reports from them. LoadWeek sets the shown week and refills the client list, the
 * payment grid and the input fields. Every add or remove goes through Run, which commits or rolls
 * back and then reloads the week whatever the result. The toolbar reports take the selected
 * payment, its day, or an interval asked for in a dialog.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CMN;
using Reports;

namespace UI
{
    // the payments of a week (Sunday to Saturday): listed, added and removed; receipts, the daily report and the balance reports
    public class WeekPaymentsForm : Form
    {
        /// <summary>
        /// The chosen index is the method AddPayment receives: 0 (Cash) sets no field, and 1 to 5
        /// each set one, so this order must match those checks.
        /// </summary>
        static readonly string[] Methods = { "Cash", "Check", "Card", "Credit", "CAPS", "Direct deposit" };

        DateTime from_;
        /// <summary>
        /// Filled by LoadWeek; each grid row keeps its payment in Tag, which Selected reads.
        /// </summary>
        WeeklyPayment.List_t pays_ = new WeeklyPayment.List_t();
        ClientOld.List_t clients_ = new ClientOld.List_t();
        DataGridView grid_ = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
        ToolStripLabel week_ = new ToolStripLabel();
        ComboBox client_ = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "FullName", Width = 180 };
        DateTimePicker date_ = Picker(), dateFrom_ = Picker(), dateTo_ = Picker();
        NumericUpDown amount_ = new NumericUpDown { DecimalPlaces = 2, Maximum = 100000, Width = 80 };
        ComboBox method_ = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };
        TextBox number_ = new TextBox { Width = 90 };
        CheckBox payer_ = new CheckBox { Text = "Payer", AutoSize = true };

        public WeekPaymentsForm(DateTime weekStart)
        {
            Size = new Size(1200, 600);
            StartPosition = FormStartPosition.CenterParent;
            foreach (string c in new[] { "Client", "Date", "Amount", "Method", "Service" }) grid_.Columns.Add(c, c);
            method_.Items.AddRange(Methods);
            method_.SelectedIndex = 0;

            var tools = new ToolStrip();
            tools.Items.Add("< Week", null, (s, e) => LoadWeek(from_.AddDays(-7)));
            tools.Items.Add(week_);
            tools.Items.Add("Week >", null, (s, e) => LoadWeek(from_.AddDays(7)));
            tools.Items.Add(new ToolStripSeparator());
            tools.Items.Add("Receipt", null, (s, e) => { var p = Selected; if (p != null) { p.Services = true; new ReceiptForm(p).Preview(); } });
            tools.Items.Add("Day Receipts", null, (s, e) => new ReceiptForm(Day, Adapt.Open).Preview());
            tools.Items.Add("Daily Report", null, (s, e) => new DailyReport(Day, Adapt.Open).Preview());
            tools.Items.Add(new ToolStripSeparator());
            tools.Items.Add("Balance", null, (s, e) => Balance((c, f, t) => new BalanceReport(c, f, t).Preview()));
            tools.Items.Add("Balance to Excel", null, (s, e) => Balance((c, f, t) => new BalanceReport(c, f, t).ExportExcel()));
            tools.Items.Add("Summary Balance", null, (s, e) => Balance((c, f, t) => new SummaryBalanceReport(c, f, t).Preview()));

            var add = new Button { Text = "Add", AutoSize = true };
            add.Click += (s, e) => AddPayment(client_.SelectedItem as ClientOld, date_.Value.Date, (float)amount_.Value, method_.SelectedIndex, number_.Text.Trim(), dateFrom_.Value.Date, dateTo_.Value.Date, payer_.Checked);
            var remove = new Button { Text = "Remove", AutoSize = true };
            remove.Click += (s, e) => { var p = Selected; if (p != null) RemovePayment(p); };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 64 };
            bar.Controls.AddRange(new Control[] { Label("Client"), client_, Label("Date"), date_, Label("Amount"), amount_, Label("Method"), method_, payer_,
                Label("Check / deposit #"), number_, Label("Service from"), dateFrom_, Label("to"), dateTo_, add, remove });
            Controls.AddRange(new Control[] { grid_, bar, tools });
            // Runs last because it fills the controls built above.
            LoadWeek(weekStart);
        }

        static DateTimePicker Picker()
        {
            return new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 100 };
        }

        static Label Label(string text)
        {
            return new Label { Text = text, AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
        }

        WeeklyPayment Selected { get { return grid_.CurrentRow == null ? null : grid_.CurrentRow.Tag as WeeklyPayment; } }

        // the selected payment's day, else the date field's
        DateTime Day { get { return Selected != null ? Selected.Date : date_.Value.Date; } }

        static string MethodText(WeeklyPayment p)
        {
            // Read back in the order cheque, card, credit, CAPS, direct deposit, with cash when
            // none is set, and prefixed when a payer paid.
            return (p.PayerId > 0 ? "Payer: " : "") + (p.Cheque.Length > 0 ? "Check #" + p.Cheque : p.Card ? "Card" : p.Credit ? "Credit" : p.CAPS ? "CAPS" : p.Direct.Length > 0 ? "Direct deposit " + p.Direct : "Cash");
        }

        public void LoadWeek(DateTime weekStart)
        {
            // The week is always seven days, e.g. a start of Jan 4 gives Jan 4 to Jan 10.
            from_ = weekStart.Date;
            DateTime to = from_.AddDays(6);
            Text = "Payments " + DTime.IntervalText(from_, to);
            week_.Text = DTime.IntervalText(from_, to);
            ClientOld.LoadActiveClients(from_, to, Adapt.Open, clients_);
            client_.Items.Clear();
            client_.Items.AddRange(clients_.ToArray());
            // Cleared first, so the list holds only this week's payments.
            pays_.Clear();
            WeeklyPayment.LoadList(Adapt.Open, from_, to, pays_);
            grid_.Rows.Clear();
            foreach (WeeklyPayment p in pays_.OrderBy(x => x.Date))
                grid_.Rows[grid_.Rows.Add(p.ClientName, p.PayDateText, p.Amount.ToString("0.00"), MethodText(p), DTime.IntervalText(p.DateFrom, p.DateTo))].Tag = p;
            // New entries default to today when it falls within the week, else to its first day,
            // and their service period to the whole week.
            date_.Value = DateTime.Today >= from_ && DateTime.Today <= to ? DateTime.Today : from_;
            dateFrom_.Value = from_;
            dateTo_.Value = to;
        }

        // method: an index of Methods; number: the check number or the direct deposit's reference; payer: paid by the payer of the plan in force at from
        public bool AddPayment(ClientOld client, DateTime date, float amount, int method, string number, DateTime from, DateTime to, bool payer = false)
        {
            // With no client chosen nothing is saved and no message is shown.
            if (client == null)
                return false;
            // The payer is taken from the plan for the service start date, not the payment date.
            PayPlanOld plan = client.Plans.WeekPlan(from);
            // A payer payment needs that plan to name a payer; otherwise nothing is saved.
            if (payer && (plan == null || plan.PayerId == 0))
            {
                MessageBox.Show(this, "The plan of " + client.FullName + " has no payer");
                return false;
            }
            var p = new WeeklyPayment();
            p.set("client", client.Id);
            p.set("date", new DTime(date));
            p.set("amount", amount);
            p.set("datefrom", new DTime(from));
            p.set("dateto", new DTime(to));
            if (method == 1) p.set("cheque", number);
            if (method == 2) p.set("card", 1);
            if (method == 3) p.set("credit", 1);
            if (method == 4) p.set("caps", 1);
            // With no reference, the method name itself is stored, so Direct is not empty and
            // MethodText does not read the payment back as cash.
            if (method == 5) p.set("direct", number.Length > 0 ? number : Methods[5]);
            if (payer) p.set("payer", plan.PayerId);
            return Run((IDbConnection conn, IDbTransaction tran, ref string err) => p.Save(conn, tran, ref err));
        }

        public bool RemovePayment(WeeklyPayment p)
        {
            return Run((IDbConnection conn, IDbTransaction tran, ref string err) => p.Remove(conn, tran, ref err));
        }

        delegate bool Job(IDbConnection conn, IDbTransaction tran, ref string err);

        bool Run(Job job)
        {
            IDbConnection conn = Adapt.Open;
            IDbTransaction tran = DB.BeginTransaction(conn);
            string err = "";
            bool ok = job(conn, tran, ref err);
            if (ok) tran.Commit();
            else tran.Rollback();
            if (!ok) MessageBox.Show(this, err);
            // The week is reloaded even after a failure, so the grid shows what the database
            // holds.
            LoadWeek(from_);
            return ok;
        }

        // the active clients of an asked interval
        void Balance(Action<ClientOld.List_t, DateTime, DateTime> report)
        {
            // The dialog starts on the shown week; Cancel skips the report.
            using (var ask = new Utils.Dialog.AskDateInterval { From = from_, To = from_.AddDays(6) })
            {
                if (ask.ShowDialog(this) != DialogResult.OK)
                    return;
                var clients = new ClientOld.List_t();
                // Clients are loaded for the chosen interval, not the shown week, and handed with
                // that interval to the report action.
                ClientOld.LoadActiveClients(ask.From, ask.To, Adapt.Open, clients);
                report(clients, ask.From, ask.To);
            }
        }
    }
}
