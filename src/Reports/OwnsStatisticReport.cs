/*
 * Turns a list of clients and their pay info, both filled in by the caller, into paged tables for
 * one week. Each client becomes one row with seven columns: yearly, owed and weekly figures for
 * the client and the copayer. The caller sets clients_, pays_, groupText_ and dt_ before Create.
 * pays_ must hold every client in clients_, or the lookup throws KeyNotFoundException.
 */
using TELBELIA.Report.PrintService.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using static WeeklyInvoice;

namespace Reports
{
    public class OwnsStatisticReport : Document
    {
        public override string Name
        {
            get
            {
                return "Owns Statistic Report";
            }
        }

        public Dictionary<ClientOld, ClientPayInfo> pays_ = new Dictionary<ClientOld, ClientPayInfo>();
        public ClientOld.List_t clients_ = new ClientOld.List_t();
        public string groupText_ = "";
        /// <summary>
        /// Overwritten to 30 when Create runs.
        /// </summary>
        private int onpage = 20;
        private Style styleTitle = new Style("fontFamily:Arial;fontSize:12;fontStyle:bold;align:center");
        private Style style = new Style("fontFamily:Arial;fontSize:10");
        private Style styleSmall = new Style("fontFamily:Arial;fontSize:8;align:center");
        private Style styleBold = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold");
        private Style styleData = new Style("fontFamily:Arial;fontSize:10;fontStyle:bold");
        private Style styleCheck = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold;align:right");
        public DateTime dt_;

        public override void Create()
        {
            onpage = 30;

            int count = clients_.Count / onpage;
            if (clients_.Count % onpage > 0) count++;
            // Thirty clients per page: 65 clients give pages of 30, 30 and 5.
            for (int idx = 0; idx < clients_.Count;)
            {
                Page page = AddPage();

                Table tbl = page.Table.AppendTable();

                tbl.Append(
                    "Payment Balance on " + DTime.ToMMddyyyy(dt_, "/") + " for " + groupText_,
                    styleTitle,
                    "Page " + Pages.Count.ToString(),
                    styleTitle.Italic);
                tbl = page.Table.AppendTable();
                tbl.Append("Child's Name", styleBold,
                    "Paid By child/per " + dt_.Year.ToString(), styleBold,
                    "Paid by copayer", styleBold,
                    "Own by child", styleBold,
                    "Own by copayer", styleBold,
                    "Weekly Paid by Client", styleBold,
                    "Weekly paid by copayer", styleBold);
                for (int i = idx; i < idx + onpage && i < clients_.Count; i++)
                {
                    ClientOld cl = clients_[i];
                    ClientPayInfo inf = pays_[cl];
                    string weekclient = "";
                    string weekpayer = "";
                    // A weekly cell shows one number when paid equals due, otherwise "paid/due",
                    // e.g. 50 paid of 100 due gives "50/100".
                    if(inf.WeekPayerPaid == inf.WeekPayerDue)
                    {
                        weekpayer = inf.WeekPayerDue.ToString();
                    }
                    else
                    {
                        weekpayer = $"{inf.WeekPayerPaid}/{inf.WeekPayerDue}";
                    }
                    if (inf.WeekClientPaid == inf.WeekClientDue)
                    {
                        weekclient = inf.WeekClientDue.ToString();
                    }
                    else
                    {
                        weekclient = $"{inf.WeekClientPaid}/{inf.WeekClientDue}";
                    }
                    // The second column shows the client's paid amount over the year's paid
                    // amount.
                    tbl.Append(cl.FullName, styleData,
                        $"{inf.ClientPaid}/{inf.ClientYearPaid}", styleData,
                        $"{inf.PayerPaid}", styleData,
                        $"{inf.ClientOwn}", styleData,
                        $"{inf.PayerOwn}", styleData,

                        weekclient, styleData,
                        weekpayer, styleData
                    );
                }
                // Every cell, including the title and header rows, gets a thin border.
                for (int i = 0; i < tbl.Rows.Count; i++)
                {
                    for (int j = 0; j < tbl.Columns.Count; j++)
                    {
                        tbl.GetItem(j, i).CellStyle.outerBorderWidth_ = 0.01f;
                    }
                }
                idx += onpage;
            }
        }
    }
}
