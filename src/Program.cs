using System;
using System.Windows.Forms;

namespace ChildCare
{
    static class Program
    {
        // reads config.cfg and settings.xml from the working folder and opens the database
        [STAThread]
        static void Main()
        {
            Global.Config.Reconfig();
            Company.Init();
            Application.EnableVisualStyles();
            var conn = CMN.Adapt.Open;
        }
    }
}
