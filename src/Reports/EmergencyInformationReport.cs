/*
 * Builds a one-page printable emergency form for one child from the ClientOld record passed to the
 * constructor. Create adds rows to the page's table from top to bottom: a heading, the child's
 * name, birthday and address, each parent's name and contact details, two alternate contacts,
 * medical and doctor details, a consent paragraph, and signature lines. Values are read from the
 * client by string key through getString and getDate. Most of them pass through NA, so an empty
 * field prints as N/A.
 */
using TELBELIA.Report;
using TELBELIA.Report.PrintService.Common;
using PrintService = TELBELIA.Report.PrintService;
		


namespace Reports
{
    public class EmergencyInformationReport : PrintService.Common.Document
	{
        /// <summary>
        /// Holds every value the form prints. It is set once in the constructor and only read in
        /// Create.
        /// </summary>
        private ClientOld client_;

		public override string Name
		{
			get
			{
                return "Child Information Report";
			}
		}

        /// <summary>
        /// styleTitle is used for the heading, styleSimple for labels, and styleData for filled-in
        /// client values.
        /// </summary>
        PrintService.Common.Style styleTitle = new PrintService.Common.Style(
            "fontName:Arial;fontSize:16;fontStyle:bold,italic");
		PrintService.Common.Style styleAddress = new PrintService.Common.Style(
			"fontName:Arial;fontSize:10;fontStyle:bold,italic");
		PrintService.Common.Style styleSimple = new PrintService.Common.Style(
			"fontName:Arial;fontSize:11");
        PrintService.Common.Style styleData = new PrintService.Common.Style(
            "fontName:Arial;fontSize:12;fontStyle:bold,italic");

        System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.Black, 0.01f);

        public EmergencyInformationReport(ClientOld c)
		{
            client_ = c;
			// Sets the document to single-sided printing.
			Duplex = System.Drawing.Printing.Duplex.Simplex;
		}

		/// <summary>
		/// Only an exactly empty string becomes N/A. Null and whitespace-only strings are returned
		/// unchanged.
		/// </summary>
		public string NA( string s )
		{
			if (s == "")
				return "N/A";
			return s;
		}

		#region Document Members

		public override void Create()
		{
            TELBELIA.Report.PrintService.Common.Page page = AddPage();

            // Each array passed to AppendRow lists the row's cells in order. A Style entry is
            // placed right after the text it formats, for example a label followed by styleSimple
            // and a value followed by styleData.
            page.Table.AppendRow(new object[] { "EMERGENCY INFORMATION", styleTitle.Center });
            // The birthday is read as a date and printed as month, day and year with slash
            // separators.
            page.Table.AppendRow(new object[] { "Child's Name:", styleSimple, client_.FullName, styleData, "Birthday:",
                styleSimple.Right, DTime.ToMMddyyyy(client_.getDate("DBirth"), "/"), styleData});
            // City, state and zip are joined with commas and, unlike most other fields, do not
            // pass through NA. When all three are empty the cell prints just ", , ".
            page.Table.AppendRow(new object[] { "Home Address:", styleSimple, client_.getString("Address"), styleData, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.Optimal, 
                " ", "Room#", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.Optimal, " ", 
                client_.getString("City") + ", " + client_.getString("State") + ", " + client_.getString("Zip"), styleData, 
                TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.Optimal});
            // ColumnsAutosize is called on each row that holds several label and value pairs so
            // its columns fit their contents. Single-cell heading rows such as the one below are
            // left as appended.
            page.Table.AppendRow(new object[] { "Father's Name:", styleSimple, NA(client_.getString("FatherName")), styleData }).ColumnsAutosize();
            page.Table.AppendRow(new object[] { "Contact Information:", styleSimple.Bold });
            page.Table.AppendRow(new object[] { "Father:", "home:", NA(client_.getString("FatherPhoneH")), styleData, 
                    "mobile:", NA(client_.getString("FatherPhoneC")), styleData }).ColumnsAutosize();
            page.Table.AppendRow(new object[] { " ", "work:", NA(client_.getString("FatherPhoneW")), styleData, 
                    "e-mail:", NA(client_.getString("FatherEmail")), styleData }).ColumnsAutosize();
            page.Table.AppendRow(new object[] { "Mother's Name:", styleSimple, NA(client_.getString("MotherName")), styleData }).ColumnsAutosize();
            page.Table.AppendRow(new object[] { "Mother:", "home:", NA(client_.getString("MotherPhoneH")), styleData, 
                    "mobile:", NA(client_.getString("MotherPhoneC")), styleData }).ColumnsAutosize();
            page.Table.AppendRow(new object[] { " ", "work:", NA(client_.getString("MotherPhoneW")), styleData, 
                    "e-mail:", NA(client_.getString("MotherEmail")), styleData }).ColumnsAutosize();
            page.Table.AppendRow(new object[] { "Alternate Emergency Contact Person(s):", styleSimple.Bold });
            page.Table.AppendRow(new object[] { "Name:", styleSimple, NA(client_.getString("EmName1")), styleData, 
                    ", PHONE (H):", styleSimple, NA(client_.getString("EmPhone1H")), styleData }).ColumnsAutosize();
            page.Table.AppendRow(new object[] { "Name:", styleSimple, NA(client_.getString("EmName2")), styleData, 
                    ", PHONE (H):", styleSimple, NA(client_.getString("EmPhone2H")), styleData }).ColumnsAutosize();
            page.Table.AppendRow(new object[] { "Medical Information (allergies to medication, food, other substances, etc):", styleSimple });
            page.Table.AppendRow(new object[] { NA(client_.getString("allergies")), styleData });
            page.Table.AppendRow(new object[] { "Hospital Preference:", styleSimple, NA(client_.getString("hospital")), styleData });
            page.Table.AppendRow(new object[] { "Child's Doctor:", styleSimple, NA(client_.getString("pcp")), styleData, "Phone:", NA(client_.getString("pcp_phone")), styleData });
            // The consent text is a single cell with an embedded newline. It gets a fixed 6.5
            // width instead of being autosized like the rows above.
            page.Table.AppendRow(new object[] { "I agree that the operator may authorize the physician of his/her choice to provide emergency medical care in the event\n" + 
                "that neither I, my spouse, alternate contact(s), nor my child's doctor can be located immediately." }).SetColumnWidth( 6.5f, Table.Column.SizePolicy.Fixed );
            // A cell of two line breaks adds vertical space before the signature lines.
            page.Table.AppendRow(new object[] { "\n\n" });
            page.Table.AppendRow(new object[] { "Parent's Signature:", styleSimple, "________________________", 
                    "Date:", "____________________" }).ColumnsAutosize();
            page.Table.AppendRow(new object[] { "Operator's Signature:", styleSimple, "______________________", 
                    "Date:", "____________________" }).ColumnsAutosize();
            // This call comes after every row has been appended, so it acts on the finished table.
            page.Table.SetRowHeight(0.4f);
            

			
		}

        #endregion
    }
}
