using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace TELBELIA.Report.PrintService.Common
{
    // Mono's print preview only writes "do print here" for its print button: there it prints the document to the printer
    public static class MonoPreview
    {
        public static void HookPrint(PrintPreviewDialog dlg)
        {
            if (Type.GetType("Mono.Runtime") == null) return;
            foreach (Control c in dlg.Controls)
                if (c is ToolBar) ((ToolBar)c).ButtonClick += (s, e) =>
                {
                    if (!0.Equals(e.Button.Tag)) return;
                    PrintDocument doc = dlg.Document;
                    PrintController preview = doc.PrintController;
                    doc.PrintController = new StandardPrintController();
                    try { doc.Print(); }
                    finally { doc.PrintController = preview; }
                };
        }
    }
}
