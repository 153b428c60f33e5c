/*
 * Holds the facility's contact details as static fields with built-in defaults, and Init
 * overwrites them from settings.xml. Init scans every Company element and copies its attributes
 * only when the element's id equals Global.DataBase, so Global.DataBase needs its value (for
 * example from Global.Config.Reconfig) before Init runs.
 */
using System.Xml;
using System.IO;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.DomainModel.ChildCare;


public class Company
{
	public static string Name = "Sample Learning Center";
	public static string Phone = "(555)010-0100";
	public static string Fax = "(555)010-0101";
	public static string Address = "100 Example Street";
	public static string City = "Springfield";
	public static string State = "ST";
	public static string Zip = "00000";
	public static string Facility = "childcare";
	public static string TransportManager = "";			
	public static string TransportManagerPhone = "";
			
	public static void Init()
	{
		string path = "settings.xml";
		if(File.Exists(path)) {
			// The whole file text is parsed as an element fragment, so settings.xml can hold
			// several top-level Company elements side by side without one common root.
			XmlTextReader reader = new XmlTextReader(File.ReadAllText(path), XmlNodeType.Element, null);
			reader.XmlResolver = null;
			while(reader.Read()) {
				if (reader.NodeType==XmlNodeType.Element && reader.Name=="Company") {
					string prefix = reader.GetAttribute("id");
					// A missing attribute comes back as null and replaces the default. When
					// several elements match, the last one read wins.
					if (prefix==Global.DataBase) {
						 Facility = prefix;
						 Name = reader.GetAttribute("name");
						 Phone = reader.GetAttribute("phone");
						 Fax = reader.GetAttribute("fax");
						 Address = reader.GetAttribute("address");
						 City = reader.GetAttribute("city");
						 State = reader.GetAttribute("state");
						 Zip = reader.GetAttribute("zip");
						 TransportManager = reader.GetAttribute("transport_manager");
						 TransportManagerPhone = reader.GetAttribute("transport_manager_phone");
					}
				}
			}
		}
		
	}
}
