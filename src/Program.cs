using System;
using System.Windows.Forms;

namespace ChildCare
{
    static class Program
    {
        // reads config.cfg and settings.xml from the working folder, opens the database and the current month's attendance
        [STAThread]
        static void Main()
        {
            Global.Config.Reconfig();
            Company.Init();
            Application.EnableVisualStyles();
            Application.ThreadException += (s, e) => MessageBox.Show(e.Exception.Message);
            var conn = CMN.Adapt.Open;
            DateTime from = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            Application.Run(new UI.AttendanceForm1(from, from.AddMonths(1).AddDays(-1)));
        }
    }
}
