/*
 * Process-wide static state and helpers: connection settings, list colors loaded from a key=value
 * config file, a log file, hashing, the screen work area and number conversion that accepts either
 * decimal mark. Config.Reconfig reads the config file and pushes the access and database values
 * into DBUtils. The database value is also kept in Global.DataBase, which Company.Init compares
 * against each Company id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;

using System.IO;
using CMN;
using System.Data;
using System.Data.SqlClient;
using TELBELIA.Persistence.ChildCare;
using TELBELIA.DomainModel.ChildCare;
using System.Security.Cryptography;



public class Global
{
	public static System.Timers.Timer timer = null;
	public static string DataBase = null;
	public static string Server = null;
	public static string UserId = null;
	public static string Password = null;
	
	private static int ExitCount = 30;
	
	public static DateTime CurrentDate = DateTime.Now;
	
	public class Config
	{
		/// <summary>
		/// An empty or null Path is replaced by "config.cfg" on the first SaveCustomSettings or
		/// Reconfig call, and later calls reuse it.
		/// </summary>
		public static string Path = "";
		public static Color VisitedBGColor = Color.Green;
		public static Color PlannedBGColor = Color.Yellow;
		public static Color CanceledBGColor = Color.LightGray;
		public static Color VisitedFColor = Color.Red;
		public static Color PlannedFColor = Color.Black;
		public static Color CanceledFColor = Color.Black;

		public static void SaveCustomSettings()
		{
			if (Path == null || Path.Length == 0) {
				Path = "config.cfg";
			}
			if (File.Exists(Path)) {
				List<string> list = new List<string>(File.ReadAllLines(Path));
				File.WriteAllLines(Path, list.ToArray());
			}
			
		}
		
		public static void Reconfig()
		{
			if (Path == null || Path.Length == 0) {
				Path = "config.cfg";
			}
			if (File.Exists(Path)) {
				string[] lines = File.ReadAllLines(Path);
				foreach(var line in lines) {
					// Values are taken from pair[1], so a value is cut at its next '='. The access
					// case instead takes everything after the first '=', so its value may contain
					// '='.
					string[] pair = line.Split('=');
					if (pair.Length>=2) {
						// Keys are matched without regard to case. Unknown keys and lines without
						// '=' are skipped, and a later line overrides an earlier one with the same
						// key.
						switch(pair[0].ToLower()) {
							case "visitedbgcolor":  VisitedBGColor = ColorFromString(pair[1]);  break;
							case "plannedbgcolor":  PlannedBGColor = ColorFromString(pair[1]);  break;
							case "canceledbgcolor":  CanceledBGColor = ColorFromString(pair[1]);  break;
							case "visitedfcolor":  VisitedFColor = ColorFromString(pair[1]);  break;
							case "plannedfcolor":  PlannedFColor = ColorFromString(pair[1]);  break;
							case "canceledfcolor":  CanceledFColor = ColorFromString(pair[1]);  break;
							case "access":
								string[] s = DBAccessConfig.AccessString(line.Substring(pair[0].Length+1));
								// Only a three-part result is applied, as server, user id and
								// password in that order. Otherwise DBUtils keeps its previous
								// values.
								if (s.Length==3) {
									DBUtils.Server = s[0];
									DBUtils.UserId = s[1];
									DBUtils.Password = s[2];
								}
								break;
							case "database": DBUtils.DataBase = DataBase = pair[1]; break;
								
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// A value starting with '#' is read as HTML color notation such as "#FF0000". Anything else is
	/// looked up as a color name such as "Green".
	/// </summary>
	public static Color ColorFromString(string color)
	{
		if (color.StartsWith("#")) {
			return ColorTranslator.FromHtml(color);
		} else {
			return Color.FromName(color);
		}
	}
	
	public static void Log(string text)
	{
		// Each entry is a timestamp line, the text, then a blank line, appended to a fixed file on
		// drive C.
		File.AppendAllText("c:\\daycare_log.txt", DTime.ToMMddyyyyHHmmSS(DTime.Now, "/")+"\n"+text+"\n\n");
	}
	
	static void OnExitTimer()
	{
		
	}

	/// <summary>
	/// The SHA-256 hash of the string's UTF-16 bytes is decoded back through UTF-16. The result is
	/// a 16-character string, not hex text.
	/// </summary>
	public static string Sha256Encode(string v)
	{
		SHA256Managed sha = new SHA256Managed();
		byte[] bh = sha.ComputeHash(Encoding.Unicode.GetBytes(v));
		v = Encoding.Unicode.GetString(bh);
		return v;
	}

	public static Rectangle Screen
	{
		get {
			// Returns the work area of the display that contains the point (100,100).
			return System.Windows.Forms.Screen.GetWorkingArea(new Point(100, 100));
		}
	}

	public static bool UseRealStates = true;

	public static System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
	public static double ToDouble(string s)
	{
		if (s == null || s.Length == 0) {
			return 0;
		}
		s = s.Replace(".", nfi.NumberDecimalSeparator);
		s = s.Replace(",", nfi.NumberDecimalSeparator);
		return Convert.ToDouble(s, nfi);
	}

	public static float ToSingle(string s)
	{
		s = s.Replace(".", nfi.NumberDecimalSeparator);
		s = s.Replace(",", nfi.NumberDecimalSeparator);
		return Convert.ToSingle(s, nfi);
	}

	public static string FromDouble(double v)
	{
		return Convert.ToString(v, nfi);
	}
}
