/*
 * Prints a landscape phone list of active clients with up to four contacts for each: mother,
 * father and two emergency contacts, each shown as a name with its relationship and a phone
 * string. On the first page, PrintPage converts clients_ into records_. Each client yields exactly
 * two rows: the child's name with the mother and father pairs, then a blank cell with the
 * emergency pairs. currentClient counts rows in records_, not clients, and it carries over between
 * PrintPage calls, so one client's two rows can fall on different pages. The clients come from the
 * constructor's filter or from PreloadData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using TELBELIA.DomainModel.ChildCare;

namespace Reports
{
    public class ClientsPhoneList : PrintReport
    {
        public ClientsPhoneList(Group g, ClientOld.List_t clients, DateTime day) : this()
        {
            dt_ = day;
            group_ = g;
            ClientOld.FilterActive(clients, clients_ , dt_);
            doc_.DefaultPageSettings.Landscape = true;
        }

        ClientOld.List_t clients_ = new ClientOld.List_t();
        DateTime dt_;

        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
        Pen pen = new Pen(Brushes.Black, 0.01f);
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;
        Group group_;

        /// <summary>
        /// Each inner list is one printed row: cell 0 holds the child's name or "", followed by
        /// name/phone cell pairs.
        /// </summary>
        List<List<string>> records_ = new List<List<string>>();

        public ClientsPhoneList() : base("Client's phones") { doc_.DefaultPageSettings.Landscape = true; }

        /// <summary>
        /// Replaces the day with the filter day and loads the clients active on it; the loader's
        /// result is returned.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            dt_ = Filter.Day.Date;
            return ClientOld.LoadActiveClients(dt_, conn, clients_);
        }

        /// <summary>
        /// Index in records_ of the next row to print; page 1 resets it to 0.
        /// </summary>
        int currentClient;
        public override void PrintPage(PrintPageEventArgs e)
        {
            

            // The rows are rebuilt only on the first page, so printing again from page 1 starts
            // from fresh data.
            if (currentPage_ == 1)
            {
                // The blank phone mask is removed from every number, so a field holding only the
                // mask counts as empty.
                var zero_ph = "(   )   -";

                currentClient = 0;
                records_.Clear();
                foreach (var client in clients_)
                {
                    // Parallel arrays indexed by contact: 0 mother, 1 father, 2 and 3 emergency
                    // contacts. The emergency contacts have no work or cell numbers, so only their
                    // home numbers can print.
                    string[] nms = new string[] { client.getString("MotherName"), client.getString("FatherName"), client.getString("EmName1"), client.getString("EmName2") };

                    string[] phs = new string[] { client.getString("MotherPhoneH"), client.getString("FatherPhoneH"),
                                                  client.getString("EmPhone1H"), client.getString("EmPhone2H") };

                    string[] phsW = new string[] { client.getString("MotherPhoneW"), client.getString("FatherPhoneW"),
                                                   "", "" };
                    string[] phsC = new string[] { client.getString("MotherPhoneC"), client.getString("FatherPhoneC"),
                                                   "", "" };

                    string[] exts = new string[] { client.getString("MotherPhoneExtH"), client.getString("FatherPhoneExtH"),
                                                   client.getString("EmPhoneExt1H"), client.getString("EmPhoneExt2H") };

                    string[] extsW = new string[] { client.getString("MotherPhoneExtW"), client.getString("FatherPhoneExtW"),
                                                    client.getString("EmPhoneExt1W"), client.getString("EmPhoneExt2W") };


                    string[] extsC = new string[] { client.getString("MotherPhoneExtC"), client.getString("FatherPhoneExtC"),
                                                    "", "" };

                    // Parents get fixed relationship labels and emergency contacts take theirs
                    // from the record; an empty label leaves out the parentheses.
                    string[] rels = new string[] { "mother", "father", client.getString("EmRel1"), client.getString("EmRel2") };

                    var list = new List<string>();
                    list.Add(client.FullName);

                    for (int i = 0; i < nms.Length; i++)
                    {
                        var ph = phs[i].Replace(zero_ph, "");
                        var phw = phsW[i].Replace(zero_ph, "");
                        var phc = phsC[i].Replace(zero_ph, "");

                        // A contact with no number at all still fills two blank cells, so later
                        // contacts stay in their columns.
                        if (ph.Length > 0 || phw.Length > 0 || phc.Length > 0)
                        {
                            list.Add(nms[i] + (rels[i].Length > 0 ? " (" + rels[i] + ")" : ""));
                            // Extensions are written in brackets and removed later when empty:
                            // home "A" with no extension and cell "B" with extension "12" give
                            // "A[], B[12]", which becomes "A, B[12]".
                            var str = ph.Length > 0 ? ph + "[" + exts[i] + "]" : "";
                            if(phc.Length > 0)
                            {
                                str += ", " + phc + "[" + extsC[i] + "]";
                            }
                            if (phw.Length > 0)
                            {
                                // The work number is added only when the home or cell number is
                                // missing, so a contact with both home and cell numbers never
                                // shows a work number.
                                if(phc.Length == 0 || ph.Length == 0)
                                {
                                    str += ", " + phw + "[" + extsW[i] + "]";
                                }
                            }
                            str = str.Replace("[]", "");
                            // The trim removes the leading ", " that remains when there is no home
                            // number, so ", B" becomes "B".
                            list.Add(str.Trim(new char[] { ' ', '[', ',' }));
                        }
                        else
                        {
                            list.Add(" ");
                            list.Add(" ");
                        }

                        // The row closes after the father (i == 1), and the next row starts with
                        // an empty child-name cell. The last emergency contact closes the second
                        // row.
                        if (i == 1) // continue on a second row
                        {
                            records_.Add(list);
                            list = new List<string>();
                            list.Add("");
                        }
                        else if (i == nms.Length - 1)
                        {
                            records_.Add(list);
                        }
                    }

                }
            }

            var t = new RepTable.Table();
            t.Location = new PointF(page.Left, page.Top);
            t.Width = page.Width;
            t.margin = 0.0f;

            RectangleF rect;
            rect = new RectangleF();

            // Rows that fit the page, less 2 for the title and the column headers; e.g. a height
            // of 7.5 with rowHeight 0.2 gives 37 - 2 = 35.
            var rows = ((int)(page.Height / rowHeight)) - 2;

            // The title names the group, or "All Groups" when no group is set.
            t.AddObjectRow(0, t.Rows.Count, new object[] { "PHONES", "fontFamily:Arial;fontSize:14;fontStyle:bold", (group_ == null ? "All Groups" : group_.Name), "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center" }, e.Graphics);
            RepTable.Table phoneTable = t.AddTable(0, 9, 1);
            phoneTable.Width = t.Width;

            phoneTable.Add(0, 0, "Child's Name", styleBold);
            phoneTable.Add(1, 0, "Name", styleBold);
            phoneTable.Add(2, 0, "Phone", styleBold);
            phoneTable.Add(3, 0, "Name", styleBold);
            phoneTable.Add(4, 0, "Phone", styleBold);

            // rows is reused as the end index, min(currentClient + rows, records_.Count). After
            // the loop, currentClient points at the first row that has not been printed.
            for (rows = currentClient + rows < records_.Count ? currentClient + rows : records_.Count;
                    currentClient < rows;
                    currentClient++)
            {
                List<string> list = records_[currentClient];
                int j = phoneTable.Rows.Count;

                phoneTable.Add(0, j, list[0], styleBold);
                for (int k = 1; k < list.Count; k++)
                {
                    phoneTable.Add(k, j, list[k], style);
                }
            }
            // Every row gets the fixed height, each column widens to fit each of its cells, and
            // only cells that exist get a border.
            for (int i = 0; i < phoneTable.Rows.Count; ++i)
            {
                phoneTable.Rows[i].Height = rowHeight;
                for (int j = 0; j < phoneTable.Columns.Count; ++j)
                {
                    phoneTable.Columns[j].AdjustWidthByCell(i, e.Graphics);
                    var c = phoneTable.GetCell(j, i);
                    if (c != null)
                    {
                        c.outerBorderWidth = 0.01f;
                    }
                }
            }

            t.Print(e.Graphics, ref rect);

            // Asks for another page while rows remain; PrintPage then continues from
            // currentClient.
            if (currentClient < records_.Count)
            {
                e.HasMorePages = true;
            }

        }

    }
}
