/*
 * Builds the child information report as a single page through the print-service Document model.
 * Create adds one page and fills a header table with the company's name and contact lines. When a
 * stored picture exists for the client, it adds a picture cell beside them. It then appends row
 * after row of fields read from the ClientOld passed to the constructor. Each AppendRow call takes
 * label text, value text and style objects in sequence, with single-space spacer cells that give
 * the row its slack.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using TELBELIA.Report.PrintService.Common;

namespace Reports
{
	public class ChildInformationReport : TELBELIA.Report.PrintService.Common.Document
	{
		/// <summary>
		/// Client whose fields fill every data row; set once by the constructor and read throughout
		/// Create.
		/// </summary>
		private ClientOld client_;

		public override string Name => "Child Information Report";

		/// <summary>
		/// Style strings are parsed by the Style constructor; title and data share the same
		/// 12-point bold italic settings, address lines use 10 point, and labels use plain 11
		/// point.
		/// </summary>
		private TELBELIA.Report.PrintService.Common.Style styleTitle = new TELBELIA.Report.PrintService.Common.Style("fontName:Arial;fontSize:12;fontStyle:bold,italic");

		private TELBELIA.Report.PrintService.Common.Style styleAddress = new TELBELIA.Report.PrintService.Common.Style("fontName:Arial;fontSize:10;fontStyle:bold,italic");

		private TELBELIA.Report.PrintService.Common.Style styleSimple = new TELBELIA.Report.PrintService.Common.Style("fontName:Arial;fontSize:11");

		private TELBELIA.Report.PrintService.Common.Style styleData = new TELBELIA.Report.PrintService.Common.Style("fontName:Arial;fontSize:12;fontStyle:bold,italic");

		private Pen pen = new Pen(Brushes.Black, 0.01f);

		public ChildInformationReport(ClientOld c)
		{
			client_ = c;
			// Forces single-sided printing for this document.
			base.Duplex = Duplex.Simplex;
		}

		public override void Create()
		{
			TELBELIA.Report.PrintService.Common.Page page = AddPage();
			TELBELIA.Report.PrintService.Common.Table table = page.Table.AppendTable();
			// The five company lines go into index 0 at positions 0 to 4, and the blank entry at
			// index 1 separates them from the optional picture.
			table.Add(0, 0, Company.Name.ToUpper(), styleTitle);
			table.Add(0, 1, Company.Address, styleAddress);
			table.Add(0, 2, Company.City + ", " + Company.State + " " + Company.Zip, styleAddress);
			table.Add(0, 3, "Phone: " + Company.Phone, styleAddress);
			table.Add(0, 4, "Fax: " + Company.Fax, styleAddress);
			table.Add(1, 0, "");
			// When no image comes back (null), the header keeps only the company lines and the
			// blank entry.
			Image image = ChildPicture.Get(client_.Id);
			if (image != null)
			{
				// Dividing pixel counts by each axis's own resolution gives physical inches, so
				// the ratio below stays right even when horizontal and vertical DPI differ.
				float heightInches = image.Height / image.VerticalResolution;
				float widthInches = image.Width / image.HorizontalResolution;
				float pictureWidth = 2f;
				TELBELIA.Report.PrintService.Common.Img img = new TELBELIA.Report.PrintService.Common.Img(image);
				img.WidthPolicy = TELBELIA.Report.PrintService.Common.Item.SizePolicy.PIXELS;
				img.HeightPolicy = TELBELIA.Report.PrintService.Common.Item.SizePolicy.PIXELS;
				TELBELIA.Report.PrintService.Common.Table pictureTable = table.AddTable(2, 0);
				pictureTable.Add(0, 0, img);
				pictureTable.Width = pictureWidth;
				pictureTable.SetColumnWidth(pictureWidth, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.CM, 0);
				// The height keeps the picture's aspect ratio at a fixed width of 2: for a 600 by
				// 900 pixel image at 300 DPI, widthInches is 2 and heightInches is 3, so the
				// height becomes 2 * 3 / 2 = 3.
				pictureTable.Height = pictureWidth * heightInches / widthInches;
				pictureTable.SetRowHeight(pictureWidth * heightInches / widthInches, TELBELIA.Report.PrintService.Common.Table.Row.SizePolicy.CM, 0);
				// Spanning five rows lets the picture cell sit beside all five company lines at
				// positions 0 to 4.
				table.GetItem(2, 0).RowSpan = 5;
				// Blank entry at index 3, given a fixed 1 cm column width on the next line, to the
				// right of the picture.
				table.Add(3, 0, "");
				table.SetColumnWidth(1f, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.CM, 3);
			}
			// Index 0 takes whatever width remains after the fixed picture and gap columns, so the
			// company text gets the widest column.
			table.SetColumnWidth(TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, 0);
			page.Table.AppendRow("INFORMATION", styleTitle);
			page.Table.AppendRow(" ");
			page.Table.AppendRow(" ");
			page.Table.AppendRow("CLIENT'S NAME:", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, client_.FullName, styleData, " ");
			// EnrollDates is called twice for the same day; element 0 feeds the enroll date and
			// element 1 the discharge date.
			page.Table.AppendRow("ENROLL DATE:", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, DTime.ToMMddyyyy(client_.EnrollDates(DateTime.Now.Date)[0]), styleData, " ", "DISCHARGE DATE:", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, DTime.ToMMddyyyy(client_.EnrollDates(DateTime.Now.Date)[1]), styleData, " ");
			// The two bool arguments are true only for a Sex value of 1 or 2 respectively; any
			// other value leaves both false, so neither Male nor Female is marked.
			page.Table.AppendRow("AGE: ", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, client_.AgeOnDate(DateTime.Now) + "", styleData, "  ", "   SEX: ", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, client_.getUInt("Sex") == 1, styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " Male", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " ", client_.getUInt("Sex") == 2, styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " Female", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " ", "  RACE: ", styleSimple, client_.RaceName, styleData, " ");
			OperationOld eligibility = client_.EligibilityOperation(DateTime.Now.Date);
			DTime immunizationDate = client_.getDate("immdate");
			// With no eligibility operation for today a single space is printed; otherwise the
			// "Eligibility " prefix is removed from the type name.
			page.Table.AppendRow("CERTIFICATE OF IMMUNIZATION:", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, DTime.ToMMddyyyy(immunizationDate), styleData, " ", "ELIGIBILITY:", styleSimple, (eligibility == null) ? " " : eligibility.TypeName.Replace("Eligibility ", ""), styleData, " ");
			page.Table.AppendRow(" ").BorderBottom(0.01f);
			page.Table.AppendRow("CLIENT'S ADDRESS:", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, client_.getString("Address"), styleData, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " ", "Room#", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, client_.getString("Room"), styleData, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " ");
			// Counting only text values as cells, the autosized indexes 0, 1, 3, 4, 5, 6, 8 and 9
			// are the labels and values, leaving the single-space spacer cells at 2, 7 and 10 to
			// absorb the rest of the row.
			page.Table.AppendRow("CITY:", styleSimple, client_.getString("City"), styleData, " ", "STATE:", styleSimple, client_.getString("State"), styleData, "  ZIP:", styleSimple, client_.getString("Zip"), styleData, " ", "COUNTY:", styleSimple, client_.CountyName, styleData, " ").ColumnsAutosize(0, 1, 3, 4, 5, 6, 8, 9);
			string ssn = client_.SSNReport;
			// Only strings longer than four characters are masked: "123456789" becomes
			// "***-**-6789", while shorter values print unchanged.
			if (ssn.Length > 4)
			{
				ssn = "***-**-" + ssn.Substring(ssn.Length - 4);
			}
			// Autosizing 0, 1, 3 and 4 fits the date and SSN labels and values and leaves the
			// spacers at 2 and 5 free.
			page.Table.AppendRow("DATE OF BIRTH:", styleSimple, DTime.ToMMddyyyy(client_.getDate("DBirth")), styleData, " ", "SSN:", styleSimple, ssn, styleData, " ").ColumnsAutosize(0, 1, 3, 4);
			page.Table.AppendRow(" ").BorderBottom(0.01f);
			page.Table.AppendRow(" ");
			page.Table.AppendRow("ALLERGIES:", styleSimple, client_.getString("allergies"), styleData, " ").ColumnsAutosize(0, 1);
			page.Table.AppendRow(" ");
			page.Table.AppendRow("EMERGENCY CONTACTS", styleTitle);
			// Each phone is built as the number followed by its extension in square brackets.
			string fatherCellPhone = client_.getString("FatherPhoneC") + "[" + client_.getString("FatherPhoneExtC") + "]";
			string fatherHomePhone = client_.getString("FatherPhoneH") + "[" + client_.getString("FatherPhoneExtH") + "]";
			string fatherWorkPhone = client_.getString("FatherPhoneW") + "[" + client_.getString("FatherPhoneExtW") + "]";
			string motherCellPhone = client_.getString("MotherPhoneC") + "[" + client_.getString("MotherPhoneExtC") + "]";
			string motherHomePhone = client_.getString("MotherPhoneH") + "[" + client_.getString("MotherPhoneExtH") + "]";
			string motherWorkPhone = client_.getString("MotherPhoneW") + "[" + client_.getString("MotherPhoneExtW") + "]";
			string emergencyPhone1 = client_.getString("EmPhone1H") + "[" + client_.getString("EmPhoneExt1H") + "]";
			string emergencyPhone2 = client_.getString("EmPhone2H") + "[" + client_.getString("EmPhoneExt2H") + "]";
			// An empty extension leaves "[]", which Replace removes; Trim then strips spaces,
			// commas and hyphens from both ends. For "555-1234" with no extension the result is
			// "555-1234", with extension "12" it is "555-1234[12]", and with both empty it is an
			// empty string.
			fatherCellPhone = fatherCellPhone.Replace("[]", "").Trim(' ', ',', '-');
			fatherHomePhone = fatherHomePhone.Replace("[]", "").Trim(' ', ',', '-');
			fatherWorkPhone = fatherWorkPhone.Replace("[]", "").Trim(' ', ',', '-');
			motherCellPhone = motherCellPhone.Replace("[]", "").Trim(' ', ',', '-');
			motherHomePhone = motherHomePhone.Replace("[]", "").Trim(' ', ',', '-');
			motherWorkPhone = motherWorkPhone.Replace("[]", "").Trim(' ', ',', '-');
			emergencyPhone1 = emergencyPhone1.Replace("[]", "").Trim(' ', ',', '-');
			emergencyPhone2 = emergencyPhone2.Replace("[]", "").Trim(' ', ',', '-');
			page.Table.AppendRow("Father:", styleSimple, client_.getString("FatherName"), styleData, ", EMAIL:", styleSimple, client_.getString("FatherEmail"), styleData).ColumnsAutosize();
			page.Table.AppendRow("PHONE (C):", styleSimple, fatherCellPhone, styleData, ", PHONE (H):", styleSimple, fatherHomePhone, styleData, ", PHONE (W):", styleSimple, fatherWorkPhone, styleData).ColumnsAutosize();
			page.Table.AppendRow("Mother:", styleSimple, client_.getString("MotherName"), styleData, ", EMAIL:", styleSimple, client_.getString("MotherEmail"), styleData).ColumnsAutosize();
			page.Table.AppendRow("PHONE (C):", styleSimple, motherCellPhone, styleData, ", PHONE (H):", styleSimple, motherHomePhone, styleData, ", PHONE (W):", styleSimple, motherWorkPhone, styleData).ColumnsAutosize();
			page.Table.AppendRow("NAME:", styleSimple, client_.getString("EmName1"), styleData, ", PHONE (H):", styleSimple, emergencyPhone1, styleData, ", EMAIL:", styleSimple, client_.getString("EmEmail1"), styleData).ColumnsAutosize();
			page.Table.AppendRow("NAME:", styleSimple, client_.getString("EmName2"), styleData, ", PHONE (H):", styleSimple, emergencyPhone2, styleData, ", EMAIL:", styleSimple, client_.getString("EmEmail2"), styleData).ColumnsAutosize();
			page.Table.AppendRow(" ");
			page.Table.AppendRow("Child's Living Arrangements:", styleSimple, client_.LivingArrangementText, styleData).ColumnsAutosize();
			page.Table.AppendRow(" ");
			// Center gives a centered variant of the data style for this heading.
			page.Table.AppendRow("INFORMATION UPDATES/REVIEWS:", styleData.Center).ColumnsAutosize();
			// Four underlined blanks leave space for handwritten update or review entries.
			page.Table.AppendRow("_______________", styleData, "_______________", styleData, "_______________", styleData, "_______________", styleData);
		}
	}
}
