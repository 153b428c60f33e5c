using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using TELBELIA.Report.PrintService.Common;

namespace Reports
{
	public class ChildInformationReport : TELBELIA.Report.PrintService.Common.Document
	{
		private ClientOld client_;

		public override string Name => "Child Information Report";

		private TELBELIA.Report.PrintService.Common.Style styleTitle = new TELBELIA.Report.PrintService.Common.Style("fontName:Arial;fontSize:12;fontStyle:bold,italic");

		private TELBELIA.Report.PrintService.Common.Style styleAddress = new TELBELIA.Report.PrintService.Common.Style("fontName:Arial;fontSize:10;fontStyle:bold,italic");

		private TELBELIA.Report.PrintService.Common.Style styleSimple = new TELBELIA.Report.PrintService.Common.Style("fontName:Arial;fontSize:11");

		private TELBELIA.Report.PrintService.Common.Style styleData = new TELBELIA.Report.PrintService.Common.Style("fontName:Arial;fontSize:12;fontStyle:bold,italic");

		private Pen pen = new Pen(Brushes.Black, 0.01f);

		public ChildInformationReport(ClientOld c)
		{
			client_ = c;
			base.Duplex = Duplex.Simplex;
		}

		public override void Create()
		{
			TELBELIA.Report.PrintService.Common.Page page = AddPage();
			TELBELIA.Report.PrintService.Common.Table table = page.Table.AppendTable(Array.Empty<int>());
			table.Add(0, 0, Company.Name.ToUpper(), styleTitle);
			table.Add(0, 1, Company.Address, styleAddress);
			table.Add(0, 2, Company.City + ", " + Company.State + " " + Company.Zip, styleAddress);
			table.Add(0, 3, "Phone: " + Company.Phone, styleAddress);
			table.Add(0, 4, "Fax: " + Company.Fax, styleAddress);
			table.Add(1, 0, "");
			Image image = ChildPicture.Get(client_.Id);
			if (image != null)
			{
				float num = (float)image.Height / image.VerticalResolution;
				float num2 = (float)image.Width / image.HorizontalResolution;
				float num3 = 2f;
				TELBELIA.Report.PrintService.Common.Img img = new TELBELIA.Report.PrintService.Common.Img(image);
				img.WidthPolicy = TELBELIA.Report.PrintService.Common.Item.SizePolicy.PIXELS;
				img.HeightPolicy = TELBELIA.Report.PrintService.Common.Item.SizePolicy.PIXELS;
				TELBELIA.Report.PrintService.Common.Table table2 = table.AddTable(2, 0, Array.Empty<int>());
				table2.Add(0, 0, img);
				table2.Width = num3;
				table2.SetColumnWidth(num3, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.CM, 0);
				table2.Height = num3 * num / num2;
				table2.SetRowHeight(num3 * num / num2, TELBELIA.Report.PrintService.Common.Table.Row.SizePolicy.CM, 0);
				table.GetItem(2, 0).RowSpan = 5;
				table.Add(3, 0, "");
				table.SetColumnWidth(1f, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.CM, 3);
			}
			table.SetColumnWidth(TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, 0);
			page.Table.AppendRow("INFORMATION", styleTitle);
			page.Table.AppendRow(" ");
			page.Table.AppendRow(" ");
			page.Table.AppendRow("CLIENT'S NAME:", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, client_.FullName, styleData, " ");
			page.Table.AppendRow("ENROLL DATE:", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, DTime.ToMMddyyyy(client_.EnrollDates(DateTime.Now.Date)[0]), styleData, " ", "DISCHARGE DATE:", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, DTime.ToMMddyyyy(client_.EnrollDates(DateTime.Now.Date)[1]), styleData, " ");
			page.Table.AppendRow("AGE: ", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, client_.AgeOnDate(DateTime.Now) + "", styleData, "  ", "   SEX: ", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, client_.getUInt("Sex") == 1, styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " Male", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " ", client_.getUInt("Sex") == 2, styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " Female", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " ", "  RACE: ", styleSimple, client_.RaceName, styleData, " ");
			OperationOld operationOld = client_.EligibilityOperation(DateTime.Now.Date);
			DTime dTime = client_.getDate("immdate");
			page.Table.AppendRow("CERTIFICATE OF IMMUNIZATION:", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, DTime.ToMMddyyyy(dTime), styleData, " ", "ELIGIBILITY:", styleSimple, (operationOld == null) ? " " : operationOld.TypeName.Replace("Eligibility ", ""), styleData, " ");
			page.Table.AppendRow(" ").BorderBottom(0.01f);
			page.Table.AppendRow("CLIENT'S ADDRESS:", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, client_.getString("Address"), styleData, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " ", "Room#", styleSimple, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, client_.getString("Room"), styleData, TELBELIA.Report.PrintService.Common.Table.Column.SizePolicy.REMAINDER, " ");
			page.Table.AppendRow("CITY:", styleSimple, client_.getString("City"), styleData, " ", "STATE:", styleSimple, client_.getString("State"), styleData, "  ZIP:", styleSimple, client_.getString("Zip"), styleData, " ", "COUNTY:", styleSimple, client_.CountyName, styleData, " ").ColumnsAutosize(0, 1, 3, 4, 5, 6, 8, 9);
			string text = client_.SSNReport;
			if (text.Length > 4)
			{
				text = "***-**-" + text.Substring(text.Length - 4);
			}
			page.Table.AppendRow("DATE OF BIRTH:", styleSimple, DTime.ToMMddyyyy(client_.getDate("DBirth")), styleData, " ", "SSN:", styleSimple, text, styleData, " ").ColumnsAutosize(0, 1, 3, 4);
			page.Table.AppendRow(" ").BorderBottom(0.01f);
			page.Table.AppendRow(" ");
			page.Table.AppendRow("ALLERGIES:", styleSimple, client_.getString("allergies"), styleData, " ").ColumnsAutosize(0, 1);
			page.Table.AppendRow(" ");
			page.Table.AppendRow("EMERGENCY CONTACTS", styleTitle);
			string text2 = client_.getString("FatherPhoneC") + "[" + client_.getString("FatherPhoneExtC") + "]";
			string text3 = client_.getString("FatherPhoneH") + "[" + client_.getString("FatherPhoneExtH") + "]";
			string text4 = client_.getString("FatherPhoneW") + "[" + client_.getString("FatherPhoneExtW") + "]";
			string text5 = client_.getString("MotherPhoneC") + "[" + client_.getString("MotherPhoneExtC") + "]";
			string text6 = client_.getString("MotherPhoneH") + "[" + client_.getString("MotherPhoneExtH") + "]";
			string text7 = client_.getString("MotherPhoneW") + "[" + client_.getString("MotherPhoneExtW") + "]";
			string text8 = client_.getString("EmPhone1H") + "[" + client_.getString("EmPhoneExt1H") + "]";
			string text9 = client_.getString("EmPhone2H") + "[" + client_.getString("EmPhoneExt2H") + "]";
			text2 = text2.Replace("[]", "").Trim(' ', ',', '-');
			text3 = text3.Replace("[]", "").Trim(' ', ',', '-');
			text4 = text4.Replace("[]", "").Trim(' ', ',', '-');
			text5 = text5.Replace("[]", "").Trim(' ', ',', '-');
			text6 = text6.Replace("[]", "").Trim(' ', ',', '-');
			text7 = text7.Replace("[]", "").Trim(' ', ',', '-');
			text8 = text8.Replace("[]", "").Trim(' ', ',', '-');
			text9 = text9.Replace("[]", "").Trim(' ', ',', '-');
			page.Table.AppendRow("Father:", styleSimple, client_.getString("FatherName"), styleData, ", EMAIL:", styleSimple, client_.getString("FatherEmail"), styleData).ColumnsAutosize();
			page.Table.AppendRow("PHONE (C):", styleSimple, text2, styleData, ", PHONE (H):", styleSimple, text3, styleData, ", PHONE (W):", styleSimple, text4, styleData).ColumnsAutosize();
			page.Table.AppendRow("Mother:", styleSimple, client_.getString("MotherName"), styleData, ", EMAIL:", styleSimple, client_.getString("MotherEmail"), styleData).ColumnsAutosize();
			page.Table.AppendRow("PHONE (C):", styleSimple, text5, styleData, ", PHONE (H):", styleSimple, text6, styleData, ", PHONE (W):", styleSimple, text7, styleData).ColumnsAutosize();
			page.Table.AppendRow("NAME:", styleSimple, client_.getString("EmName1"), styleData, ", PHONE (H):", styleSimple, text8, styleData, ", EMAIL:", styleSimple, client_.getString("EmEmail1"), styleData).ColumnsAutosize();
			page.Table.AppendRow("NAME:", styleSimple, client_.getString("EmName2"), styleData, ", PHONE (H):", styleSimple, text9, styleData, ", EMAIL:", styleSimple, client_.getString("EmEmail2"), styleData).ColumnsAutosize();
			page.Table.AppendRow(" ");
			page.Table.AppendRow("Child's Living Arrangements:", styleSimple, client_.LivingArrangementText, styleData).ColumnsAutosize();
			page.Table.AppendRow(" ");
			page.Table.AppendRow("INFORMATION UPDATES/REVIEWS:", styleData.Center).ColumnsAutosize();
			page.Table.AppendRow("_______________", styleData, "_______________", styleData, "_______________", styleData, "_______________", styleData);
		}
	}
}
